// Stand-in for the framework's Belnetor.Framework.Common.Extensions namespace; not the real code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Belnetor.Framework.Common.Extensions
{
    public static class EnumerableExtensions
    {
        public static int IndexOf<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            var index = 0;
            foreach (var item in source)
            {
                if (predicate(item))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        public static int LastIndexOf<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            var list = source.ToList();
            return list.FindLastIndex(item => predicate(item));
        }

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        public static IEnumerable<T> Yield<T>(this T item)
        {
            yield return item;
        }

        /// <summary>
        /// Each item followed by its descendants, depth first.
        /// </summary>
        public static IEnumerable<T> SelectRecursive<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> children)
        {
            foreach (var item in source)
            {
                yield return item;
                foreach (var child in children(item).SelectRecursive(children))
                {
                    yield return child;
                }
            }
        }
    }

    public static class StringExtensions
    {
        public static string CapitalizeFirstLetter(this string text)
        {
            return string.IsNullOrEmpty(text) ? text : char.ToUpperInvariant(text[0]) + text.Substring(1);
        }
    }

    public static class XmlExtensions
    {
        public static XElement ElementOrThrow(this XContainer container, XName name)
        {
            return container.Element(name) ?? throw new InvalidOperationException($"Element '{name}' is missing.");
        }
    }

    public static class ExceptionExtensions
    {
        public static Exception UnwrapIfSingle(this AggregateException exception)
        {
            var flat = exception.Flatten();
            return flat.InnerExceptions.Count == 1 ? flat.InnerExceptions[0] : exception;
        }

        public static bool IsOperationCanceled(this Exception exception)
        {
            return exception is OperationCanceledException
                || (exception is AggregateException aggregate && aggregate.Flatten().InnerExceptions.All(e => e is OperationCanceledException));
        }
    }
}
