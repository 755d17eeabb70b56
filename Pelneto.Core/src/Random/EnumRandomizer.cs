using System;

namespace Pelneto.Random
{
    /// <summary>
    /// Represents generator of random values of specified enum.
    /// </summary>
    public static class EnumRandomizer
    {
        /// <summary>
        /// Returns random enum value.
        /// </summary>
        public static T GetRandomValue<T>()    
        {
            // T is unconstrained, so a non-enum type makes Enum.GetValues throw ArgumentException.
            var enumValues = (T[])Enum.GetValues(typeof(T));
            // The upper bound of Next is exclusive, so every index can be picked.
            lock (s_random)
            {
                return enumValues[s_random.Next(0, enumValues.Length)];
            }
        }

        private static readonly System.Random s_random = new System.Random();
    }
}
