using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    internal static class EnumerableExtensions
    {
        /// <summary>
        /// The first item with the smallest key; throws InvalidOperationException when there is
        /// none.
        /// </summary>
        public static T MinBy<T, TKey>(IEnumerable<T> items, Func<T, TKey> key)
        {
            return Best(items, key, -1);
        }

        /// <summary>
        /// The first item with the largest key; throws InvalidOperationException when there is
        /// none.
        /// </summary>
        public static T MaxBy<T, TKey>(IEnumerable<T> items, Func<T, TKey> key)
        {
            return Best(items, key, 1);
        }

        /// <summary>Calls the action for each item, in order.</summary>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
                action(item);
        }

        /// <summary>True for a null sequence or one without items.</summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
        {
            if (items == null)
                return true;
            using (var e = items.GetEnumerator())
                return !e.MoveNext();
        }

        private static T Best<T, TKey>(IEnumerable<T> items, Func<T, TKey> key, int sign)
        {
            var comparer = Comparer<TKey>.Default;
            using (var e = items.GetEnumerator())
            {
                if (!e.MoveNext())
                    throw new InvalidOperationException("The sequence is empty.");
                T best = e.Current;
                TKey bestKey = key(best);
                while (e.MoveNext())
                {
                    TKey candidate = key(e.Current);
                    if (sign * comparer.Compare(candidate, bestKey) > 0)
                    {
                        best = e.Current;
                        bestKey = candidate;
                    }
                }
                return best;
            }
        }
    }
}
