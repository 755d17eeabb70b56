/*
 * Helpers for disposing without letting exceptions escape and for copying a sub-range of an array.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Pelneto.Extensions
{
    public static class UsefullExtensions
    {
            /// <summary>
            /// GuardedDispose() - provjera je li IDisposable instanca null prije poziva
            ///                    Dispose() metode
            /// </summary>
            /// <remarks>
            /// http://stackoverflow.com/a/1454816
            /// exceptions se mogu catchati da se unutarnja exception da
            /// https://stackoverflow.com/a/29278421
            /// </remarks>
            public static void GuardedDispose(this IDisposable disposable)
            {
                // A null instance is a no-op.
                if (disposable == null) return;

                try
                {
                    disposable.Dispose();
                }
                catch (Exception exc)
                {
                    // Exceptions from Dispose are traced and swallowed, so the caller continues as
                    // if disposal succeeded.
                    Trace.TraceError(exc.ToString());
                }
            }

            /// <summary>
            /// Slice()
            /// </summary>
            public static T[] Slice<T>(this T[] arr, uint indexFrom, uint indexTo = 0)
            {
                // indexTo is exclusive and 0 means the array's end: on a five-element array
                // Slice(2) copies elements 2 to 4 and Slice(1, 3) copies elements 1 and 2.
                if (indexTo == 0) indexTo = (uint)arr.Length;
                if (indexFrom > indexTo) throw new ArgumentOutOfRangeException("indexFrom is bigger than indexTo!");

                uint length = indexTo - indexFrom;
                T[] result = new T[length];
                // An indexTo past the array's length makes Array.Copy throw ArgumentException.
                Array.Copy(arr, indexFrom, result, 0, length);

                return result;
            }
    }
}
