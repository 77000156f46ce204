using System.Collections.Generic;
using System.Linq;

namespace Prinemex.PCL.Core.Utils
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Indicates whether the specified enumerable is null or has no elements.
        /// </summary>
        /// <param name="enumerable">The enumerable to test.</param>
        /// <returns>True if the enumerable is null or has 0 elements, false otherwise</returns>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> enumerable)
        {
            var retVal = true;
            if (enumerable != null)
            {
                // ICollection exposes Count, which avoids starting an enumeration; other sequences
                // fall back to Any, which reads at most one element.
                var collection = enumerable as ICollection<T>;
                retVal = collection == null ? !enumerable.Any() : collection.Count == 0;
            }
            return retVal;
        }

        /// <summary>
        /// Indicates whether the specified collection is null or has a length of zero.
        /// </summary>
        /// <param name="collection">The collection to test.</param>
        /// <returns>True if the collection is null or has 0 elements, false otherwise</returns>
        public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
        {
            return collection == null || collection.Count == 0;
        }
    }
}
