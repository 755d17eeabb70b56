using System;

namespace Pelneto.Random
{
    /// <summary>
    /// Generator nasumičnih brojeva koji je siguran za upotrebu u paralelnom programiranju.
    /// </summary>
    public sealed class ConcurrentRandom
    {
        private readonly System.Random _random;

        /// <summary>
        /// Konstruira novu instancu generatora nasumičnih brojeva.
        /// Bez navedenog seeda koristi se zajednički generator.
        /// </summary>
        public ConcurrentRandom(int? seed = null)
        {
            // Without a seed, every instance shares one static generator; with a seed, each
            // instance gets its own repeatable sequence.
            _random = seed.HasValue ? new System.Random(seed.Value) : s_random;
        }

        /// <summary>
        /// Vraća pseudo nasumičan broj između 0.0 inkluzivno i 1.0 eksklusivno.
        /// </summary>
        public double NextDouble()
        {
            // System.Random is not thread-safe. Locking the generator itself also serializes all
            // instances that share it.
            lock (_random)
            {
                return _random.NextDouble();
            }
        }

        /// <summary>
        /// Vraća pseudo nasumičan broj između a i b.
        /// </summary>
        public double Uniform(double a, double b)
        {
            if (a == b)
            {
                return a;
            }
            // The result lies in [a, b), or (b, a] when a > b. Uniform(2, 5) with 0.5 gives 3.5.
            return a + (b - a) * NextDouble();
        }

        private static readonly System.Random s_random = new System.Random();
    }
}
