using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Management;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Meldemex.Core.Common
{
    public static class Extensions
    {
        #region Constants

        private const string LogName = "Meldemex.Core.Common.Extensions";

        #endregion Constants

        #region Extensions for Collections

        // IEnumerable<T>
        public static void AddIfNotExisting<T>(this IList<T> collection, T item)
        {
            if (!collection.Contains(item))
            {
                collection.Add(item);
            }
        }

        public static void AddItems<T>(this ICollection<T> collection, ICollection<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// If key is already present, it updates its value, otherwise add a new key and its value to the dictionary.
        /// </summary>
        /// <param name="dictionary"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (dictionary != null)
            {
                if (dictionary.ContainsKey(key))
                {
                    dictionary[key] = value;
                }
                else
                {
                    dictionary.Add(key, value);
                }
            }
        }

        /// <summary>
        /// Appends a string to the end of the StringBuilder if it is not empty.
        /// </summary>
        /// <param name="stringBuilder"></param>
        /// <param name="whatToAppend"></param>
        /// <returns></returns>
        public static StringBuilder AppendIfNotEmpty(this StringBuilder stringBuilder, string whatToAppend)
        {
            if (stringBuilder.Length > 0)
            {
                stringBuilder.Append(whatToAppend);
            }
            return stringBuilder;
        }

        /// <summary>
        /// Utility method to format a string with CultureInfo.InvariantCulture and then Append this to the StringBuilder.
        /// </summary>
        /// <param name="stringBuilder"></param>
        /// <param name="format"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static StringBuilder AppendLineFormat(this StringBuilder stringBuilder, string format, params object[] args)
        {
            stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, format, args));
            return stringBuilder;
        }

        /// <summary>
        /// Inserts a new line at the end of the StringBuilder if it is not empty.
        /// </summary>
        /// <param name="stringBuilder"></param>
        /// <returns></returns>
        public static StringBuilder AppendLineIfNotEmpty(this StringBuilder stringBuilder)
        {
            AppendLineIfNotEmpty(stringBuilder, 1);
            return stringBuilder;
        }

        /// <summary>
        /// Inserts a new line at the end of the StringBuilder if it is not empty.
        /// </summary>
        /// <param name="stringBuilder"></param>
        /// <returns></returns>
        public static StringBuilder AppendLineIfNotEmpty(this StringBuilder stringBuilder, int lineCount)
        {
            if (stringBuilder.Length > 0)
            {
                for (var i = 0; i < lineCount; i++)
                {
                    stringBuilder.AppendLine();
                }
            }
            return stringBuilder;
        }

        /// <summary>
        /// For each element in source check for equality with the element in compareTo list with the same
        /// index and return the boolean result.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="compareTo"></param>
        /// <returns></returns>
        public static bool AreListsEqual<T>(this IList<T> source, IList<T> compareTo)
        {
            // If one is null but not both, return false.
            if (compareTo == null && source != null) return false;
            if (source == null && compareTo != null) return false;

            // Both are null.
            if (source == null) return true;

            // Not the same number of elements.
            if (source.Count != compareTo.Count) return false;

            // Match each element on index and return false if any of elements are not the same.
            return !source.Where((t, i) => !t.Equals(compareTo[i])).Any();
        }

        /// <summary>
        /// For each element in source determine if it is contained in compareTo and return the boolean result.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="compareTo"></param>
        /// <returns></returns>
        public static bool AreListsEqualAnyOrder<T>(this IList<T> source, IList<T> compareTo)
        {
            // If one is null but not both, return false.
            if (compareTo == null && source != null) return false;
            if (source == null && compareTo != null) return false;

            // Both are null.
            if (source == null) return true;

            // Not the same number of elements.
            if (source.Count != compareTo.Count) return false;

            // Each element must occur as often in both lists, so [1, 1, 2] differs from [1, 2, 2].
            return source.All(item => source.Count(x => Equals(x, item)) == compareTo.Count(x => Equals(x, item)));
        }

        /// <summary>
        /// Build an Expression that checks list containment (IN sql operator).
        /// Useful for building queries on an unknown number of values at runtime.
        /// </summary>
        /// <typeparam name="TElement">The type of the element in the query.</typeparam>
        /// <typeparam name="TValue">The type of the containers elements.</typeparam>
        /// <param name="valueSelector">An expression selecting the value from the element.</param>
        /// <param name="values">A list of values to check containment of.</param>
        public static Expression<Func<TElement, bool>> BuildContainsExpression<TElement, TValue>(
            Expression<Func<TElement, TValue>> valueSelector, IEnumerable<TValue> values)
        {
            if (null == valueSelector)
            {
                throw new ArgumentNullException("valueSelector");
            }

            if (null == values)
            {
                throw new ArgumentNullException("values");
            }

            var p = valueSelector.Parameters.Single();

            // p => valueSelector(p) == values[0] || valueSelector(p) == ...
            var valueList = values.ToList();
            if (!valueList.Any()) return e => false;

            var equals = valueList.Select(value =>
                (Expression)Expression.Equal(valueSelector.Body, Expression.Constant(value, typeof(TValue))));
            var body = equals.Aggregate(Expression.Or);
            return Expression.Lambda<Func<TElement, bool>>(body, p);
        }

        public static string CapitalizeFirstLetter(this string value)
        {
            // The rest of the string is lowercased, so "hELLO" becomes "Hello".
            if (string.IsNullOrEmpty(value)) return value;

            if (value.Length == 1) return value.ToUpperInvariant();

            return value.Substring(0, 1).ToUpperInvariant() + value.Substring(1).ToLowerInvariant();
        }

        /// <summary>
        /// Extend the functionality of Any that only checks for null and then
        /// check if the IEnumerable is not null AND contains one or more items.
        /// </summary>
        public static bool Contains<T>(this IEnumerable<T> list, Func<T, bool> predicate)
        {
            return list != null && list.Any(predicate);
        }

        /// <summary>
        /// Matches property names with EqualsIgnoreCaseTrim.
        /// </summary>
        public static bool Contains(this PropertyDataCollection collection, string value)
        {
            if (collection == null) return false;
            foreach (PropertyData property in collection)
            {
                if (property.Name.EqualsIgnoreCaseTrim(value)) return true;
            }
            return false;
        }

        public static bool ContainsIgnoreCase(this string string1, string string2)
        {
            return ((string1 != null) && (string2 != null) && (string1.IndexOf(string2, 0, StringComparison.OrdinalIgnoreCase) > -1));
        }

        public static bool ContainsIgnoreCase(this string string1, IEnumerable<string> stringList)
        {
            if (stringList == null || string1 == null) return false;
            return stringList.Any(string2 => ((string2 != null) && (string1.IndexOf(string2, 0, StringComparison.OrdinalIgnoreCase) > -1)));
        }

        public static bool ContainsIgnoreCase(this IEnumerable<string> enumerable, string value)
        {
            return ((enumerable != null) && (enumerable.FirstOrDefault(x => (x.EqualsIgnoreCase(value))) != null));
        }

        public static bool ContainsIgnoreCaseTrim(this IEnumerable<string> enumerable, string value)
        {
            return ((enumerable != null) && (enumerable.FirstOrDefault(x => ((value != null) && (x != null) && (x.Trim().EqualsIgnoreCase(value.Trim())))) != null));
        }

        /// <summary>
        /// Uses the key selector through GenericComparer. The first item with each key is kept.
        /// </summary>
        public static IEnumerable<T> Distinct<T>(this IEnumerable<T> source, Func<T, object> uniqueCheckerMethod)
        {
            return source.Distinct(new GenericComparer<T>(uniqueCheckerMethod));
        }

        /// <summary>
        /// Lazy. The first element seen for each key wins, and the original order is kept.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            var seenKeys = new HashSet<TKey>();
            foreach (var element in source)
            {
                if (seenKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }


        public static string EmptyIfNull(this string string1)
        {
            return (string1 ?? string.Empty);
        }

        public static bool EndsWithIgnoreCaseTrim(this string aString, string value)
        {
            return ((aString != null) && (value != null) && aString.Trim().EndsWith(value.Trim(), StringComparison.InvariantCultureIgnoreCase));
        }

        public static bool EqualsIgnoreCase(this string string1, string string2)
        {
            return string.Compare(string1, string2, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Trims both sides before a case-insensitive compare. Whitespace-only text equals "", but
        /// null equals only null.
        /// </summary>
        public static bool EqualsIgnoreCaseTrim(this string string1, string string2)
        {
            if (!string.IsNullOrEmpty(string1)) string1 = string1.Trim();
            if (!string.IsNullOrEmpty(string2)) string2 = string2.Trim();
            return string.Compare(string1, string2, StringComparison.OrdinalIgnoreCase) == 0;
        }

        public static TValue GetAttributeValue<TAttribute, TValue>(this Type type, Func<TAttribute, TValue> valueSelector)
                            where TAttribute : Attribute
        {
            var att = type.GetCustomAttributes(typeof(TAttribute), true).FirstOrDefault() as TAttribute;
            if (att != null)
            {
                return valueSelector(att);
            }
            return default(TValue);
        }

        public static string GetFileName(this string filePath)
        {
            return Path.GetFileName(filePath);
        }

        /// <summary>
        /// Safe access for the first item in the IList. (null if no items exist)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <returns></returns>
        public static T GetFirstItem<T>(this IList<T> list)
        {
            if (list == null || list.Count == 0) return default(T);
            return list[0];
        }

        /// <summary>
        /// Returns the element at a zero-based index and throws InvalidOperationException when the
        /// source is too short. Lists are indexed directly. Other sequences are enumerated index+1
        /// times.
        /// </summary>
        public static TSource GetIndex<TSource>(this IEnumerable<TSource> source, int index)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            var list = source as IList<TSource>;
            if (list != null)
            {
                if (list.Count > index)
                {
                    return list[index];
                }
            }
            else
            {
                // Fall back to O(N) enumeration
                using (var enumerator = source.GetEnumerator())
                {
                    var movedNext = true;
                    for (var i = 0; i <= index; i++)
                    {
                        movedNext = enumerator.MoveNext();
                    }

                    if (movedNext)
                        return enumerator.Current;
                }
            }

            throw new InvalidOperationException("no elements");
        }

        public static string GetLastPart(this string value, string seperator = ".")
        {
            if (value == null) return null;
            if (!value.Contains(seperator)) return value;
            return value.Split(seperator).Last();
        }

        public static T GetPropValue<T>(this object component, string propertyName)
        {
            return (T)TypeDescriptor.GetProperties(component)[propertyName].GetValue(component);
        }

        /// <summary>
        /// Using the given key, attempt to retrieve the associated value from the dictionary.
        /// If the key is not found, return the given default value.
        /// </summary>
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default(TValue))
        {
            if (dictionary != null)
            {
                if (dictionary.ContainsKey(key))
                {
                    return dictionary[key];
                }
                return defaultValue;
            }
            return default(TValue);
        }

        public static object GetValueOrDefault(this PropertyDataCollection collection, string value, object defaultValue = null)
        {
            if (collection == null) return defaultValue;
            foreach (PropertyData property in collection)
            {
                if (property.Name.EqualsIgnoreCaseTrim(value)) return property.Value;
            }
            return defaultValue;
        }

        public static int IndexOfIgnoreCase(this string string1, string string2, int startIndex = 0)
        {
            if ((string1 == null) || (string2 == null)) return -1;
            return string1.IndexOf(string2, startIndex, StringComparison.OrdinalIgnoreCase);
        }

        public static int IndexOfIgnoreCaseTrim(this IList<string> source, string value)
        {
            if (source == null) return -1;
            for (int i = 0; i < source.Count; i++)
            {
                if (source[i].EqualsIgnoreCaseTrim(value)) return i;
            }
            return -1;
        }

        /// <summary>
        /// The difference must be strictly less than the variance. With the default of
        /// double.Epsilon, only a difference of exactly zero passes.
        /// </summary>
        public static bool IsApproximatelyEqual(this double x, double y, double acceptableVariance = double.Epsilon)
        {
            return ((x > y) ? (x - y) : (y - x)) < acceptableVariance;
        }

        public static bool IsBetween(this int value, int min, int max)
        {
            return (value >= min) && (value <= max);
        }

        public static bool IsNotNullAndAny<T>(this IEnumerable<T> value)
        {
            return ((value != null) && (value.Any()));
        }

        public static bool IsNotNullOrEmpty(this object value)
        {
            return ((value != null) && (!string.IsNullOrEmpty(value.ToString())));
        }

        public static bool IsNotNullOrWhiteSpace(this object value)
        {
            return ((value != null) && (!string.IsNullOrWhiteSpace(value.ToString())));
        }

        /// <summary>
        /// Null, empty and whitespace-only values all give false.
        /// </summary>
        public static bool IsNotNullOrWhiteSpaceTrimmed(this object value)
        {
            return !string.IsNullOrWhiteSpace(value == null ? null : value.ToString().Trim());
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> value)
        {
            return ((value == null) || (value.Any()==false));
        }

        public static bool IsNullOrWhiteSpace(this object value)
        {
            return ((value == null) || (string.IsNullOrWhiteSpace(value.ToString())));
        }

        public static bool IsNullOrWhiteSpaceTrimmed(this object value)
        {
            return string.IsNullOrWhiteSpace(value == null ? null : value.ToString().Trim());
        }

        public static string Join<T>(this IEnumerable<T> list, string separator)
        {
            return Join(list, separator, o => ((o == null) ? string.Empty : o.ToString()));
        }

        /// <summary>
        /// A separator is written only once the builder holds text. Items that convert to an empty
        /// string at the start get no separator. Example: [null,"a"] with "," gives "a".
        /// </summary>
        public static string Join<T>(this IEnumerable<T> list, string separator, Converter<T, string> converter)
        {
            var results = new StringBuilder();
            if (list != null)
            {
                foreach (var t in list)
                {
                    if (results.Length != 0)
                    {
                        results.Append(separator);
                    }
                    results.Append(converter(t));
                }
            }
            return results.ToString();
        }

        public static string Join(this IEnumerable list, string separator)
        {
            var results = new StringBuilder();
            if (list != null)
            {
                foreach (var o in list)
                {
                    if (results.Length != 0)
                    {
                        results.Append(separator);
                    }
                    results.Append(o);
                }
            }
            return results.ToString();
        }

        public static string JoinWithComma(this IEnumerable collection)
        {
            if (collection == null) return null;
            return collection.Join(",");
        }

        public static string JoinWithComma<T>(this IEnumerable<T> collection)
        {
            if (collection == null) return null;
            return collection.Join(",");
        }

        public static string JoinWithCommaAndSpace<T>(this IEnumerable<T> collection)
        {
            if (collection == null) return null;
            return collection.Join(", ");
        }

        /// <summary>
        /// Joins together an enumerable of strings with commas, but specifically with a quote around
        /// each string portion.
        /// </summary>
        /// <typeparam name="T">Must have ToString that returns a string object.  No other exceptions.</typeparam>
        /// <param name="collection">The collection of items to join together, either strings or something
        /// that ToStrings into a string.</param>
        /// <returns></returns>
        public static string JoinCommaSeparatedWithQuotes<T>(this IEnumerable<T> collection, string quote = "\"", string replaceQuote = "\\\"")
        {
            // Each item is wrapped in quote, and any quote inside it is replaced first. Example:
            // a"b becomes "a\"b". A null item or a null collection throws.
            return string.Join(",", collection.Select(f => quote + f.ToString().Replace(quote, replaceQuote) + quote));
        }

        public static string JoinWithNewLine<T>(this IEnumerable<T> collection)
        {
            if (collection == null) return null;
            return collection.Join(Environment.NewLine);
        }

        /// <summary>
        /// Splits a string into a string array based on new line; whether it be \r\n or \n.
        /// </summary>
        /// <param name="source"></param>
        public static string[] Lines(this string source)
        {
            return source.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
        }

        /// <summary>
        /// A limit of 0 gives an empty string even for a null value. Otherwise a null or short
        /// value is returned as it is.
        /// </summary>
        public static string MaxLength(this string value, int stringMaxLength)
        {
            if (stringMaxLength == 0) return string.Empty;
            return ((string.IsNullOrEmpty(value) == false) && (value.Length > stringMaxLength))
                       ? value.Substring(0, stringMaxLength)
                       : value;
        }

        /// <summary>
        /// Assumes there isn't a duplicate values in the list.
        /// Gets the index of the value, adds the index+1, and checks list boundaries for that value.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public static T Next<T>(this IList<T> list, T item)
        {
            var index = list.IndexOf(item);
            return (index >= 0) && (index < list.Count - 1) ? list[index + 1] : default(T);
        }

        /// <summary>
        /// Returns the next item after the value found in the source list.
        /// </summary>
        /// <typeparam name="T">The type of elements in source</typeparam>
        /// <param name="source">A IEnumerable of elements to search</param>
        /// <param name="value">The item to search for in source.</param>
        /// <returns>The element after the value found</returns>
        public static T Next<T>(this IEnumerable<T> source, T value)
            where T : class
        {
            return source.SkipWhile(x => !Equals(x, value)).Skip(1).FirstOrDefault();
        }

        public static bool None<TSource>(this IEnumerable<TSource> source)
        {
            return !(source != null && source.Any());
        }

        /// <summary>
        /// Utility method for checking contains on a collection and works if the collection is null.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <param name="theList"></param>
        /// <returns></returns>
        public static bool NotIn<T>(this T value, IEnumerable<T> theList)
        {
            // An empty or null list contains nothing, so every value is not in it.
            if ((theList == null) || (theList.Any() == false)) return true;
            if (value == null) return false;
            return !theList.Contains(value);
        }

        public static string[] ParseExact(this string data, string format)
        {
            return data.ParseExact(format, false);
        }

        public static string[] ParseExact(this string data, string format, bool ignoreCase)
        {
            string[] values;
            if (data.TryParseExact(format, out values, ignoreCase))
                return values;

            throw new ArgumentException("Format not compatible with value.");
        }

        /// <summary>
        /// Whitespace-only text counts as empty and gives an empty string, not the prefix alone.
        /// </summary>
        public static string PrependStringIfNotNullOrEmpty(this string value, string stringToPrepend)
        {
            return value.IsNullOrWhiteSpace() ? String.Empty : stringToPrepend + value;
        }

        /// <summary>
        /// Returns the item before the value found in the source list.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static T Prev<T>(this IEnumerable<T> source, T value)
            where T : class
        {
            var list = source.ToList();
            list.Reverse();
            return list.SkipWhile(x => !Equals(x, value)).Skip(1).FirstOrDefault();
        }

        /// <summary>
        /// Raises the event handler on the event sender.
        /// This is an extension method designed to replace the if not then pattern, which
        /// can cause rare crashes when accessed from multiple threads, for the cost of an 
        /// extra method call, which is probably negligible for just about every event...
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="event">The event to execute</param>
        /// <param name="sender">The sender of the event</param>
        /// <param name="args">The associated event args for the EventHandler</param>
        public static void Raise<T>(this EventHandler<T> @event, object sender, T args)
          where T : EventArgs
        {
            if (@event != null) @event(sender, args);
        }

        /// <summary>
        /// Lazy. StringReader also splits on a lone '\r' and drops a final empty line, so "a\n"
        /// gives only "a".
        /// </summary>
        public static IEnumerable<string> ReadLines(this String s)
        {
            using (var sr = new StringReader(s))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                    yield return line;
            }
        }
        /// <summary>
        /// Matches are gathered first so the list is not changed while it is being enumerated.
        /// Removing by value takes out the first equal element each time.
        /// </summary>
        public static int RemoveAll<T>(this IList<T> list, Predicate<T> match)
        {
            var itemsToRemove = list.Where(item => match(item)).ToList();
            foreach (var item in itemsToRemove)
            {
                list.Remove(item);
            }
            return itemsToRemove.Count;
        }

        public static IEnumerable<T> RemoveDuplicates<T>(this IEnumerable<T> source)
        {
            return source.RemoveDuplicates((t1, t2) => t1.Equals(t2));
        }

        /// <summary>
        /// Keeps the first of each group of equal items and preserves their order. Each item is
        /// compared against every item already kept.
        /// </summary>
        public static IEnumerable<T> RemoveDuplicates<T>(this IEnumerable<T> source, Func<T, T, bool> equater)
        {
            var newList = new List<T>();
            foreach (var item in source)
            {
                if (newList.All(t => !equater(item, t)))
                    newList.Add(item);
            }
            return newList;
        }

        public static void RemoveIfExisting<T>(this IList<T> collection, T item)
        {
            if (collection.Contains(item))
            {
                collection.Remove(item);
            }
        }

        /// <summary>
        /// Extension method on string to replicate the value given the number of times given.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="numberOfTimes"></param>
        /// <returns></returns>
        public static string Replicate(this string value, int numberOfTimes)
        {
            if (value == null) throw new ArgumentNullException("value");
            var builder = new StringBuilder();
            for (int i = 0; i < numberOfTimes; i++)
            {
                builder.Append(value);
            }
            return builder.ToString();
        }

        public static TSource Second<TSource>(this IEnumerable<TSource> source)
        {
            return source.GetIndex(1);
        }

        /// <summary>
        /// A safe method to set the first item in the list to a new value. (Adds if list is empty)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="value"></param>
        public static void SetFirstItem<T>(this IList<T> list, T value)
        {
            if (list == null) throw new ArgumentException("list cannot be null");
            if (list.Count == 0)
            {
                list.Add(value);
            }
            else
            {
                list[0] = value;
            }
        }

        /// <summary>
        /// A safe method to replace the item at the given index in the list.
        /// If the item does not exist it will add blanks into the list until it reaches a size to
        /// support the index and will fill it with the given value param.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="value"></param>
        public static void SetItemOrAdd<T>(this IList<T> list, int index, T value)
        {
            if (list == null) throw new ArgumentNullException("list");

            if (index < list.Count)
            {
                list[index] = value;
            }
            else
            {
                // Ensure the collection is the same size as the index possition.
                while (list.Count < index)
                {
                    list.Add(default(T));
                }
                list.Add(value);
            }
        }

        /// <summary>
        /// Splits on the whole separator string, and empty entries are kept. A null value gives
        /// null.
        /// </summary>
        public static string[] Split(this string value, string seperator)
        {
            return value == null ? null : value.Split(new[] { seperator }, StringSplitOptions.None);
        }

        public static IList<string> SplitAndTrim(this string value, char separator)
        {
            return value.Split(new char[] { separator }).Select(p => p.Trim()).ToList();
        }

        public static IList<string> SplitAndTrim(this string value, char[] separator)
        {
            return value.Split(separator).Select(p => p.Trim()).ToList();
        }

        /// <summary>
        /// A null value gives an empty list rather than null.
        /// </summary>
        public static IList<string> SplitAndTrim(this string value, string stringToSplit)
        {
            return ((value == null) ? null : value.Split(new string[] { stringToSplit }, StringSplitOptions.None).Select(p => p.Trim()).ToList()) ?? new List<string>();
        }

        public static IList<string> SplitAndTrim(this string value, string[] stringsToSplit)
        {
            return ((value == null) ? null : value.Split(stringsToSplit, StringSplitOptions.None).Select(p => p.Trim()).ToList()) ?? new List<string>();
        }

        /// <summary>
        /// Splits at the first case-insensitive match of splitChar. The second part starts one
        /// character after the match. Example: "a=b" with "=" gives ("a","b"). When there is no
        /// match, it gives (value, null).
        /// </summary>
        public static Tuple<string, string> SplitIntoTwo(this string value, string splitChar)
        {
            var index = value.IndexOfIgnoreCase(splitChar);
            if (index < 0)
            {
                return new Tuple<string, string>(value, null);
            }
            return (index == 0 ? new Tuple<string, string>(string.Empty, value.Substring(1)) : new Tuple<string, string>(value.Substring(0, index), value.Substring(index + 1)));
        }

        /// <summary>
        /// Evaluates a SQL LIKE pattern as an extension method on a string.
        /// Used to mimic the T-SQL functionality available on fields in the database.
        /// </summary>
        /// <param name="pattern">The LIKE pattern to evaluate.</param>
        /// <param name="str">The string to check for existance of the pattern.</param>
        public static bool SqlLike(this string pattern, string str)
        {
            if (str == null) return false;

            bool bMatch = true;
            bool bPercentCheck = false;
            bool bCaretCheck = false;
            bool bBracketCheck = false;
            bool bSpecialCharCheck = false;
            bool bPatternEnd = false;
            int iLastPercentCheck = -1;
            int inPattern = 0;
            List<char> charlist = new List<char>();
            char pChar = '\0';
            //Logic
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                //Check if we are beyond the limit of pattern string
                bPatternEnd = inPattern >= pattern.Length;
                if (!bPatternEnd)
                {
                    pChar = pattern[inPattern];
                    //Special char checks
                    if (!bPercentCheck && pChar.Equals('%'))
                    {
                        iLastPercentCheck = inPattern;
                        bPercentCheck = true;
                        for (; inPattern < pattern.Length; inPattern++)
                        {
                            if (!pattern[inPattern].Equals('%')) break;
                        }
                        if (inPattern >= pattern.Length) pChar = '\0';
                        else pChar = pattern[inPattern];
                    }
                    else if (pChar.Equals('_'))
                    {
                        bSpecialCharCheck = true;
                        inPattern++;
                    }
                    else if (pChar.Equals('['))
                    {
                        if (pattern[++inPattern].Equals('^'))
                        {
                            bCaretCheck = true;
                            inPattern++;
                        }
                        else
                            bBracketCheck = true;
                        charlist.Clear();
                        if (pattern[(inPattern + 1)].Equals('-') && pattern[(inPattern + 3)].Equals(']'))
                        {
                            Char startSeqChar = Char.ToUpper(pattern[inPattern]);
                            inPattern += 2;
                            Char endSeqChar = Char.ToUpper(pattern[inPattern]);
                            if (startSeqChar <= endSeqChar)
                            {
                                for (Char ci = startSeqChar; ci <= endSeqChar; ci++)
                                    charlist.Add(ci);
                            }
                            inPattern++;
                        }
                        else while (pattern[inPattern] != ']')
                            {
                                charlist.Add(Char.ToUpper(pattern[inPattern]));
                                inPattern++;
                                if (inPattern >= pattern.Length) break;
                            }
                        inPattern++;
                    }
                }
                //Check for special characters next
                if (bPercentCheck)
                {
                    if (Char.ToUpper(c).Equals(Char.ToUpper(pChar)))
                    {
                        bPercentCheck = false;
                        inPattern++;
                    }
                }
                else if (bSpecialCharCheck)
                {
                    //Would not be in this block if pattern position is out of boundaries of pattern e.g. pattern end is reached                    
                    bSpecialCharCheck = false;
                }
                else if (bCaretCheck | bBracketCheck)
                {
                    bool bCharFound = charlist.Contains(Char.ToUpper(c));
                    if (bCaretCheck && bCharFound || bBracketCheck && !bCharFound)
                    {
                        if (iLastPercentCheck >= 0)
                            inPattern = iLastPercentCheck;
                        else
                        {
                            bMatch = false;
                            break;
                        }
                    }
                    bCaretCheck = bBracketCheck = false;
                }
                else if (Char.ToUpper(c).Equals(Char.ToUpper(pChar)))
                    inPattern++;
                else if (iLastPercentCheck >= 0)
                    inPattern = iLastPercentCheck;
                else
                {
                    bMatch = false;
                    break;
                }
            }
            //Check for end of pattern and pattern end char
            bPatternEnd = inPattern >= pattern.Length;
            if (bMatch && !bPatternEnd)
            {
                //requires a special check against the usage of multiple '%'
                //e.g. str is john and pattern is %o%% : Should result in success
                bool bMultiPercentCheck = true;
                for (int i = inPattern; i < pattern.Length; i++)
                {
                    if (pattern[i] != '%')
                    {
                        bMultiPercentCheck = false;
                        break;
                    }
                }
                if (bMultiPercentCheck)
                    bPatternEnd = true;
            }

            return bMatch && bPatternEnd;
        }

        public static Stopwatch StartFluent(this Stopwatch stopWatch)
        {
            stopWatch.Start();
            return stopWatch;
        }

        /// <summary>
        /// Each list entry is a prefix tested against value, not the other way round. Both are
        /// trimmed, and the match ignores case.
        /// </summary>
        public static bool StartsWithIgnoreCaseTrim(this IEnumerable<string> enumerable, string value)
        {
            return ((enumerable != null) && (enumerable.FirstOrDefault(x => (value.Trim().StartsWith(x.Trim(), StringComparison.InvariantCultureIgnoreCase))) != null));
        }

        public static bool StartsWithIgnoreCaseTrim(this string aString, string value)
        {
            return ((aString != null) && (value != null) && aString.Trim().StartsWith(value.Trim(), StringComparison.InvariantCultureIgnoreCase));
        }

        public static long StopAndReturnElapsedMilliseconds(this Stopwatch stopWatch)
        {
            stopWatch.Stop();
            return stopWatch.ElapsedMilliseconds;
        }

        public static long StopAndReturnElapsedTicks(this Stopwatch stopWatch)
        {
            stopWatch.Stop();
            return stopWatch.ElapsedTicks;
        }

        public static TSource Third<TSource>(this IEnumerable<TSource> source)
        {
            return source.GetIndex(2);
        }

        public static string ToCsvList<T>(this IEnumerable<T> collection)
        {
            if (collection == null) return null;
            return collection.Join(", ");
        }

        /// <summary>
        /// Casts each element, so an element of the wrong type throws InvalidCastException.
        /// </summary>
        public static List<T> ToTypedList<T>(this IEnumerable value)
        {
            var results = new List<T>();
            if (value != null)
            {
                var enumerator = value.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    results.Add((T)enumerator.Current);
                }
            }
            return results;
        }

        public static List<string> TrimToUpper(this List<string> stringList)
        {
            for (int i = 0; i < stringList.Count; i++)
            {
                stringList[i] = stringList[i].Trim();
            }
            return stringList;
        }

        public static bool TryExtract(this string data, string format, out string[] values)
        {
            return data.TryParseExact(format, out values, false);
        }

        /// <summary>
        /// Turns a format with numbered placeholders into a regex and pulls out the text each
        /// placeholder covers. Example: "{0}-{1}" on "ab-cd" gives ["ab","cd"].
        /// </summary>
        public static bool TryParseExact(this string data, string format, out string[] values, bool ignoreCase)
        {
            // Regex.Escape escapes '{' but not '}'. Removing the backslash before '{' brings back
            // the literal "{0}" tokens so the search below can find them.
            format = Regex.Escape(format).Replace("\\{", "{");
            var i = 0;
            // Placeholders are replaced in order from {0} and stop at the first missing number, so
            // "{0}{2}" only turns {0} into a group. Each one becomes a greedy named group.
            while (true)
            {
                var t = string.Format("{{{0}}}", i);
                if (!format.Contains(t))
                    break;

                // Group names carry the placeholder number, so values are read back by number
                // below rather than by group position.
                format = format.Replace(t, string.Format("(?'group{0}'.*)", i));
                i++;
            }

            var ro = ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None;
            var match = new Regex(format, ro).Match(data);

            // Groups.Count includes the whole-match group 0. So the method succeeds only when the
            // group count is one more than the number of placeholders that were replaced.
            if (i != match.Groups.Count - 1)
            {
                values = new string[0];
                return false;
            }

            values = new string[i];

            for (var j = 0; j < i; j++)
            {
                values[j] = match.Groups[string.Format("group{0}", j)].Value;
            }

            return true;
        }

        /// <summary>
        /// Utilty method fo minor format operations on a string
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string With(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        #endregion Other Extensions
    }

    /// <summary>
    /// Equality and hash both come from the selected key, so the key's Equals and GetHashCode must
    /// agree. Two nulls count as equal without calling the selector.
    /// </summary>
    public class GenericComparer<T> : IEqualityComparer<T>
    {
        #region Constructors

        public GenericComparer(Func<T, object> uniqueCheckerMethod)
        {
            _uniqueCheckerMethod = uniqueCheckerMethod;
        }

        #endregion Constructors

        #region Instance Methods

        bool IEqualityComparer<T>.Equals(T x, T y)
        {
            if ((x == null && y == null)) return true;
            return _uniqueCheckerMethod(x).Equals(_uniqueCheckerMethod(y));
        }

        int IEqualityComparer<T>.GetHashCode(T obj)
        {
            return _uniqueCheckerMethod(obj).GetHashCode();
        }

        #endregion Instance Methods

        #region Instance Fields

        private readonly Func<T, object> _uniqueCheckerMethod;

        #endregion Instance Fields
    }
}
