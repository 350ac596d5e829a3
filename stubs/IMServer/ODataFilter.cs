// Stand-in for the instant messaging server: the OData $filter of an entity set read: comparisons (eq, ne, gt,
// ge, lt, le) of a property path with a literal, joined by "and" / "or", in parentheses as the client writes them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace IMServer
{
    public static class ODataFilter
    {
        public static IEnumerable<T> Apply<T>(IEnumerable<T> items, Dictionary<string, string> query)
        {
            string filter;
            if (!query.TryGetValue("$filter", out filter) || string.IsNullOrWhiteSpace(filter))
            {
                return items;
            }
            return items.Where(item => matches(item, filter.Trim())).ToList();
        }

        public static string Unquote(string literal)
        {
            if (literal.Length >= 2 && literal.StartsWith("'") && literal.EndsWith("'"))
            {
                return literal.Substring(1, literal.Length - 2).Replace("''", "'");
            }
            return literal;
        }

        /// <summary>
        /// Only comparisons joined by and/or are read. OData's not operator, its arithmetic
        /// operators and its functions such as startswith are not evaluated here and end in a
        /// FormatException, either "Unknown property" or "Not a filter".
        /// </summary>
        private static bool matches(object item, string filter)
        {
            filter = stripParentheses(filter);
            int at;
            if ((at = topLevel(filter, " or ")) >= 0)
            {
                return matches(item, filter.Substring(0, at)) || matches(item, filter.Substring(at + 4));
            }
            if ((at = topLevel(filter, " and ")) >= 0)
            {
                return matches(item, filter.Substring(0, at)) && matches(item, filter.Substring(at + 5));
            }
            string[] parts = filter.Split(new[] { ' ' }, 3);
            if (parts.Length != 3)
            {
                throw new FormatException("Not a filter: " + filter);
            }
            object value = property(item, parts[0]);
            return compare(value, parts[1], parts[2].Trim());
        }

        private static string stripParentheses(string filter)
        {
            filter = filter.Trim();
            while (filter.StartsWith("(") && filter.EndsWith(")") && closingOf(filter, 0) == filter.Length - 1)
            {
                filter = filter.Substring(1, filter.Length - 2).Trim();
            }
            return filter;
        }

        private static int closingOf(string text, int open)
        {
            int depth = 0;
            bool quoted = false;
            for (int i = open; i < text.Length; i++)
            {
                if (text[i] == '\'')
                {
                    quoted = !quoted;
                }
                else if (!quoted && text[i] == '(')
                {
                    depth++;
                }
                else if (!quoted && text[i] == ')' && --depth == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Where the word stands outside parentheses and quotes, or -1.
        /// </summary>
        private static int topLevel(string filter, string word)
        {
            int depth = 0;
            bool quoted = false;
            for (int i = 0; i < filter.Length; i++)
            {
                char c = filter[i];
                if (c == '\'')
                {
                    quoted = !quoted;
                }
                else if (!quoted && c == '(')
                {
                    depth++;
                }
                else if (!quoted && c == ')')
                {
                    depth--;
                }
                else if (!quoted && depth == 0 && string.Compare(filter, i, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        private static object property(object item, string path)
        {
            object value = item;
            foreach (string name in path.Split('/'))
            {
                if (value == null)
                {
                    return null;
                }
                PropertyInfo info = value.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (info == null)
                {
                    throw new FormatException("Unknown property " + name);
                }
                value = info.GetValue(value, null);
            }
            return value;
        }

        private static bool compare(object value, string op, string literal)
        {
            int order;
            if (literal == "null")
            {
                order = value == null ? 0 : 1;
            }
            else if (value == null)
            {
                order = -1;
            }
            else if (literal.StartsWith("'"))
            {
                order = string.Compare(Convert.ToString(value, CultureInfo.InvariantCulture), Unquote(literal), StringComparison.Ordinal);
            }
            else if (value is bool)
            {
                order = ((bool)value).CompareTo(bool.Parse(literal));
            }
            else if (value is DateTime)
            {
                order = ((DateTime)value).CompareTo(DateTime.Parse(literal, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal).ToLocalTime());
            }
            else
            {
                // Only the M and L suffixes of an OData numeric literal are stripped. A literal
                // with the d or f suffix fails to parse and ends in a FormatException.
                order = Convert.ToDecimal(value, CultureInfo.InvariantCulture).CompareTo(decimal.Parse(literal.TrimEnd('M', 'm', 'L', 'l'), NumberStyles.Float, CultureInfo.InvariantCulture));
            }
            switch (op.ToLowerInvariant())
            {
                case "eq": return order == 0;
                case "ne": return order != 0;
                case "gt": return order > 0;
                case "ge": return order >= 0;
                case "lt": return order < 0;
                case "le": return order <= 0;
                default: throw new FormatException("Unknown operator " + op);
            }
        }
    }
}
