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
    /// <remarks>
    /// Decimal/Binary (TorneVan CytaviaReview) are input units for HumanReadableIEC, an index into its
    /// suffix list, so they must stay within 0..6: Decimal = a value in bytes (disk sizes),
    /// Binary = a value in KiB (WMI memory figures).
    /// </remarks>
    public enum IEC
    {
        Decimal = B,
        B = 0, // bytes
        KiB, // kibibyte
        Binary = KiB,
        MiB, // mebibyte
        GiB, // gibibyte
        TiB, // tebibyte
        PiB, // pebibyte
        EiB //exbibyte
    }

}
