/*
 * Helpers over sequences: typed filtering of statements, an action run per item, and adding to a
 * list without duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelsaRen.Enforce.SqlScript;

namespace SelsaRen.Enforce.SqlMetaData
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// The statements of type T, subclasses included.
        /// </summary>
        public static IReadOnlyCollection<T> WhereTyped<T>(this IEnumerable<Statement> statements)
        {
            // ToList returns a new list of the matches, so later changes to the source do not show
            // in it.
            return statements.OfType<T>().ToList();
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }

        public static void AddUnique<T>(this List<T> list, T item)
        {
            // Duplicates are judged by Contains, with the default equality of T.
            if (!list.Contains(item))
                list.Add(item);
        }
    }
}
