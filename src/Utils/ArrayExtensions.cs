/*
 * Thin LINQ wrappers under the program's own names. Most forward straight to the LINQ call, while
 * those returning arrays run the query at once and hand back a snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fork
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// Gives default, null for classes, when no item matches.
        /// </summary>
        public static T FirstItem<T>(this IEnumerable<T> items, Func<T, bool> predicate) => items.FirstOrDefault(predicate);

        public static bool AnyItem<T>(this IEnumerable<T> items, Func<T, bool> predicate) => items.Any(predicate);

        public static T[] Filter<T>(this IEnumerable<T> items, Func<T, bool> predicate) => items.Where(predicate).ToArray();

        /// <summary>
        /// Maps each item and leaves out those that map to null.
        /// </summary>
        public static TResult[] CompactMap<T, TResult>(this IEnumerable<T> items, Func<T, TResult> map) where TResult : class
            => items.Select(map).Where(x => x != null).ToArray();

        public static bool ContainsItem<T>(this IEnumerable<T> items, T item) => items.Contains(item);
    }
}
