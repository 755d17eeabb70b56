/*
 * Turns any IEnumerable<T> into an IReadOnlyCollection<T> with as little copying as possible. A
 * source that already implements the interface is returned as is. An ICollection<T> or a
 * nongeneric ICollection is wrapped in a live view whose Count and items read through to the
 * source. Anything else is enumerated once into a new List<T>.
 */
namespace Pelneto.Core
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Provides supporting functions for <see cref="IEnumerable"/> to <see cref="ICollection"/> to <see cref="IReadOnlyCollection{T}"/> mapping.
    /// </summary>
    internal static class CollectionHelpers
    {
        /// <summary>
        /// Copies the contents of an <see cref="IEnumerable{T}"/> into a <see cref="IReadOnlyCollection{T}"/>.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods.", Justification = "Checked by Requires.NotNull")]
        public static IReadOnlyCollection<T> ReifyCollection<T>(IEnumerable<T> source)
        {
            // A null source is rejected here, before any type test.
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // Checked first, so List<T>, arrays and similar types come back as the same instance
            // with no wrapper or copy.
            if (source is IReadOnlyCollection<T> readonlyCollection)
            {
                return readonlyCollection;
            }

            // Reached only by generic collections that lack the read-only interface; the wrapper
            // copies nothing, so later changes to the source show through.
            if (source is ICollection<T> genericCollection)
            {
                return new CollectionWrapper<T>(genericCollection);
            }

            // Nongeneric collections are cast to T item by item on enumeration, not here.
            if (source is ICollection collection)
            {
                return new NongenericCollectionWrapper<T>(collection);
            }

            // Lazy sequences are enumerated exactly once into a snapshot; an empty source gives an
            // empty list.
            return new List<T>(source);
        }

        /// <summary>
        /// Allows wrapping for any <see cref="ICollection"/> into <see cref="IReadOnlyCollection{T}"/>.
        /// </summary>
        private sealed class NongenericCollectionWrapper<T> : IReadOnlyCollection<T>
        {
            /// <summary>
            /// Holds a reference to the source, not a copy.
            /// </summary>
            private readonly ICollection _collection;

            [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
            public NongenericCollectionWrapper(ICollection collection)
            {
                // The constructor rejects null as well, since the wrapper could otherwise be built
                // with no source.
                if (collection == null)
                {
                    throw new ArgumentNullException(nameof(collection));
                }

                this._collection = collection;
            }

            public IEnumerator<T> GetEnumerator()
            {
                // The foreach over a nongeneric collection casts each element to T, so an element
                // of another type throws InvalidCastException during enumeration rather than when
                // the wrapper is built.
                foreach (T item in this._collection)
                {
                    yield return item;
                }
            }

            [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Don't want to expose to users of API")]
            IEnumerator IEnumerable.GetEnumerator()
            {
                // The nongeneric enumerator hands back the source's enumerator directly, with no
                // cast.
                return this._collection.GetEnumerator();
            }

            [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Just getter")]
            public int Count
            {
                get
                {
                    // Count is read live from the source on each call.
                    return this._collection.Count;
                }
            }
        }

        /// <summary>
        /// Allows wrapping for any <see cref="ICollection{T}"/> into <see cref="IReadOnlyCollection{T}"/>.
        /// </summary>
        private sealed class CollectionWrapper<T> : IReadOnlyCollection<T>
        {
            /// <summary>
            /// Holds a reference to the source, not a copy.
            /// </summary>
            private readonly ICollection<T> _collection;

            [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
            public CollectionWrapper(ICollection<T> collection)
            {
                if (collection == null)
                {
                    throw new ArgumentNullException(nameof(collection));
                }

                this._collection = collection;
            }

            public IEnumerator<T> GetEnumerator()
            {
                // Both enumerators delegate straight to the source, so changing it during
                // enumeration behaves as it would on the source itself.
                return this._collection.GetEnumerator();
            }

            [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Don't want to expose to users of API")]
            IEnumerator IEnumerable.GetEnumerator()
            {
                return this._collection.GetEnumerator();
            }

            [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Just getter")]
            public int Count
            {
                get
                {
                    return this._collection.Count;
                }
            }
        }
    }
}
