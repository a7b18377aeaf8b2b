using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace QUADATO.Harness.Common.Extensions
{
    public static class EnumerableExtension
    {
        public static IEnumerable<T> EmptyIfNull<T>(this IEnumerable<T> items)
        {
            return items ?? Enumerable.Empty<T>();
        }

        public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> items) where T : class
        {
            return items.Where(item => item != null);
        }

        public static IEnumerable<T> WhereNot<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            return items.Where(item => !predicate(item));
        }

        /// <summary>
        /// The items up to and including the first that matches; all of them when none matches.
        /// </summary>
        public static IEnumerable<T> AllBefore<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            foreach (var item in items)
            {
                yield return item;
                if (predicate(item))
                    yield break;
            }
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);
        }

        public static TValue TryGet<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.TryGetValue(key, out var value) ? value : default(TValue);
        }

        /// <summary>
        /// Same elements, each as often, in any order.
        /// </summary>
        public static bool ContentEquals<T>(this IEnumerable<T> items, IEnumerable<T> other)
        {
            var counts = new Dictionary<T, int>();
            foreach (var item in items)
            {
                if (item == null) return false;
                counts[item] = counts.TryGet(item) + 1;
            }
            foreach (var item in other)
            {
                if (item == null || counts.TryGet(item) == 0) return false;
                counts[item]--;
            }
            return counts.Values.All(count => count == 0);
        }

        public static Dictionary<TKey, List<TElement>> ToDictionary<TKey, TElement>(this ILookup<TKey, TElement> lookup)
        {
            return lookup.ToDictionary(group => group.Key, group => group.ToList());
        }

        public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(this IEnumerable<Tuple<TKey, TValue>> tuples)
        {
            return tuples.ToDictionary(tuple => tuple.Item1, tuple => tuple.Item2);
        }

        public static T[] ToOneItemArray<T>(this T item)
        {
            return new[] { item };
        }

        public static IEnumerable<T> Enumerate<T>(this T item)
        {
            yield return item;
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
        {
            return items == null || !items.Any();
        }

        public static ReadOnlyCollection<T> AsReadOnly<T>(this T[] items)
        {
            return Array.AsReadOnly(items);
        }

        /// <summary>
        /// Drops the first head and the last tail items.
        /// </summary>
        public static IEnumerable<T> Skip<T>(this IEnumerable<T> items, int head, int tail)
        {
            var list = items.ToList();
            return list.Skip(head).Take(Math.Max(0, list.Count - head - tail));
        }

        public static List<T> ToList<T>(this IEnumerable<T> items, int capacity)
        {
            var list = new List<T>(capacity);
            list.AddRange(items);
            return list;
        }
    }
}
