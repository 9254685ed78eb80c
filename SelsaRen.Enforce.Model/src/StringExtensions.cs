using System;

namespace SelsaRen.Enforce.Model
{
    /// <summary>
    /// String helpers of the result items.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// The lines of the text, split at any line break; "ab\ncd" gives "ab" and "cd".
        /// </summary>
        public static string[] ToLines(this string text)
        {
            return text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
        }
    }
}
