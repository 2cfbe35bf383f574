using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TorveNor.Utilities
{
    public static class ArrayUtilities
    {
        /// <summary>True for null or a list without items.</summary>
        public static bool IsEmpty(this IEnumerable items)
        {
            return items == null || !items.GetEnumerator().MoveNext();
        }

        /// <summary>True when both are null or hold equal items in the same order.</summary>
        public static bool AreEqual<T>(IEnumerable<T> a, IEnumerable<T> b)
        {
            if (a == null || b == null) return a == null && b == null;
            return a.SequenceEqual(b, EqualityComparer<T>.Default);
        }

        /// <summary>The items of all the lists, in order; null lists give nothing.</summary>
        public static IEnumerable<T> ExpandLists<T>(this IEnumerable<IEnumerable<T>> lists)
        {
            return lists.Where(l => l != null).SelectMany(l => l);
        }
    }
}
