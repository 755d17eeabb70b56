using System;

namespace Pelneto.Converter
{

    /// <summary>
    /// Decimal size units, 1000 per step, ordered by size so the enum value is the power of 1000.
    /// </summary>
    public enum SI
    {
        B, // bytes
        KB, // kilobyte
        MB, // megabyte
        GB, // gigabyte
        TB, // terabyte
        PB, // peta byte
        EB // exa byte
    }

    /// <summary>
    /// Binary size units, 1024 per step; B is 0, KiB is 1, and so on.
    /// </summary>
    public enum IEC
    {
        B, // bytes
        KiB, // kibibyte
        MiB, // mebibyte
        GiB, // gibibyte
        TiB, // tebibyte
        PiB, // pebibyte
        EiB, //exbibyte
        // input units CytaviaReview (015) passes to HumanReadableIEC: disk sizes come from WMI in
        // bytes, memory sizes in kibibytes
        Decimal = B,
        Binary = KiB
    }

}
