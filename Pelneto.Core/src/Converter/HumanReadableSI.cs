/*
 * Formats a byte count in 1000-based units from a long or a numeric string; the integer value of
 * the input unit is added to the suffix index.
 */
using Pelneto.Util;
using System;


namespace Pelneto.Converter
{
    public class HumanReadableSI
    {
        private readonly string[] _suffix;

        public HumanReadableSI()
        {
                _suffix = new [] { "B", "KB", "MB", "GB", "TB", "PB", "EB" }; // Longs run out around EB
        }

        public string UnitToString(string v, SI inputUnit = SI.B)
        {
            long in_v;
            // Text that does not parse as a long is returned unchanged.
            if (!long.TryParse(v, out in_v))
                return v;

            return UnitToString(in_v, inputUnit);
        }

        public string UnitToString(long inputSize, SI inputUnit = SI.B)
        {
            if (inputSize == 0)
                return "0" + _suffix[(int)inputUnit];

            long absolute_i = Math.Abs(inputSize);
            // With a unit value of 0, 1500 gives place 1 and a value of 1.5, so "1.5KB"; -1500
            // becomes "-1.5KB".
            int place = Convert.ToInt32(Math.Floor(Math.Log(absolute_i, 1000)));
            double num = Math.Round(absolute_i / Math.Pow(1000, place), 2);
            return (Math.Sign(inputSize) * num) + _suffix[place + (int)inputUnit];
        }
    }
}
