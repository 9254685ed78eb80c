using System;

namespace SelsaRen.Enforce.Model
{
    /// <summary>
    /// String helpers of the result items.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// True when the text holds any of the words, whatever their case.
        /// </summary>
        public static bool ContainsIgnoreCase(this string text, params string[] words)
        {
            foreach (string word in words)
                if (text.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
            return false;
        }

        /// <summary>
        /// The lines of the text, split at any line break; "ab\ncd" gives "ab" and "cd".
        /// </summary>
        public static string[] ToLines(this string text)
        {
            return text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
        }
    }
}
