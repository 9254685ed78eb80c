using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SelsaRen.Enforce.SqlMetaData
{
    /// <summary>
    /// String helpers for T-SQL text: words, names, quoting.
    /// </summary>
    public static class StringExtensions
    {
        private static readonly Regex word = new Regex(@"[\w@#$]+");

        /// <summary>
        /// Every run of white space becomes one space; leading and trailing space is dropped.
        /// </summary>
        public static string NormalizeSpaces(this string s)
        {
            return Regex.Replace(s ?? "", @"\s+", " ").Trim();
        }

        /// <summary>
        /// Words are identifiers, variables (@v, @@v), temporary names (#t) and numbers.
        /// </summary>
        public static string[] SplitWords(this string s)
        {
            return word.Matches(s ?? "").Cast<Match>().Select(m => m.Value).ToArray();
        }

        public static int WordCount(this string s)
        {
            return s.SplitWords().Length;
        }

        public static void ForEachWord(this string s, Action<string> action)
        {
            foreach (var w in s.SplitWords())
                action(w);
        }

        /// <summary>
        /// The n-th (1-based) part separated by white space; "" if there is none.
        /// </summary>
        public static string Word(this string s, int n)
        {
            var words = (s ?? "").Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            return n >= 1 && n <= words.Length ? words[n - 1] : "";
        }

        /// <summary>
        /// As SQL PARSENAME: part 1 is the object, 2 the schema, 3 the database, 4 the server, without brackets or
        /// quotes; "" when the name has no such part.
        /// </summary>
        public static string ParseName(this string s, uint part)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            char close = '\0';
            foreach (char c in s ?? "")
            {
                if (close != '\0')
                {
                    if (c == close) close = '\0'; else current.Append(c);
                }
                else if (c == '[') close = ']';
                else if (c == '"') close = '"';
                else if (c == '.') { parts.Add(current.ToString().Trim()); current.Clear(); }
                else current.Append(c);
            }
            parts.Add(current.ToString().Trim());
            return part >= 1 && part <= parts.Count ? parts[parts.Count - (int)part] : "";
        }

        /// <summary>
        /// Equal when the texts match with all white space removed, ignoring case.
        /// </summary>
        public static bool IsPackedEqual(this string s, string other)
        {
            return string.Equals(Regex.Replace(s ?? "", @"\s+", ""), Regex.Replace(other ?? "", @"\s+", ""), StringComparison.OrdinalIgnoreCase);
        }

        public static double? ToDouble(this string s)
        {
            double d;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : (double?)null;
        }

        public static int? ToInt(this string s)
        {
            int i;
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : (int?)null;
        }

        public static string Left(this string s, uint n)
        {
            return s.Substring(0, (int)Math.Min(n, (uint)s.Length));
        }

        public static string Right(this string s, uint n)
        {
            return s.Substring(s.Length - (int)Math.Min(n, (uint)s.Length));
        }

        /// <summary>
        /// A string literal's value: 'it''s' and N'it''s' give it's; other text is returned as it is.
        /// </summary>
        public static string Unquoted(this string s)
        {
            var t = (s ?? "").Trim();
            if (t.StartsWith("N'", StringComparison.OrdinalIgnoreCase))
                t = t.Substring(1);
            return t.Length >= 2 && t[0] == '\'' && t[t.Length - 1] == '\'' ? t.Substring(1, t.Length - 2).Replace("''", "'") : s;
        }

        /// <summary>
        /// Drops enclosing parentheses: ((0)) gives 0.
        /// </summary>
        public static string Unbracket(this string s)
        {
            var t = (s ?? "").Trim();
            while (t.Length >= 2 && t[0] == '(' && t[t.Length - 1] == ')')
                t = t.Substring(1, t.Length - 2).Trim();
            return t;
        }

        public static string SquareQuoted(this string s)
        {
            return "[" + s.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Case-insensitive equality with any of the values.
        /// </summary>
        public static bool IsEqual(this string s, params string[] values)
        {
            return values.Any(v => string.Equals(s, v, StringComparison.OrdinalIgnoreCase));
        }

        public static bool IsEmpty(this string s)
        {
            return string.IsNullOrEmpty(s);
        }

        public static bool IsNotEmpty(this string s)
        {
            return !string.IsNullOrEmpty(s);
        }

        /// <summary>
        /// Wildcard match ignoring case: * any text, ? one character.
        /// </summary>
        public static bool Like(this string s, string wildcard)
        {
            return Regex.IsMatch(s ?? "", "^" + Regex.Escape(wildcard).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        /// <summary>
        /// True if the list holds the value, ignoring case.
        /// </summary>
        public static bool ContainsIgnoreCase(this IEnumerable<string> list, string value)
        {
            return list.Any(x => string.Equals(x, value, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// True if the text contains any of the values, ignoring case.
        /// </summary>
        public static bool ContainsIgnoreCase(this string s, params string[] values)
        {
            return values.Any(v => (s ?? "").IndexOf(v, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Trims every item: of the given characters, or of white space when none are given.
        /// </summary>
        public static string[] TrimAll(this string[] items, params char[] chars)
        {
            return items.Select(x => chars.Length > 0 ? x.Trim(chars) : x.Trim()).ToArray();
        }
    }
}
