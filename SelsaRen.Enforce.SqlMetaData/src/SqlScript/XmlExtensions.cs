using System;
using System.Linq;
using System.Xml;

namespace SelsaRen.Enforce.SqlMetaData
{
    /// <summary>
    /// Reads the parse tree ("sticks"): XPath queries relative to a stick, and the source text each element keeps in
    /// its text attribute.
    /// </summary>
    public static class XmlExtensions
    {
        /// <summary>
        /// Source text of the stick; "" for a missing stick or an element without text.
        /// </summary>
        public static string Text(this XmlElement stick)
        {
            return stick?.GetAttribute("text") ?? "";
        }

        /// <summary>
        /// Source text of the first match in document order; "" when nothing matches.
        /// </summary>
        public static string Text(this XmlElement stick, string xpath)
        {
            return stick.SingleStick(xpath).Text();
        }

        /// <summary>
        /// Source text of the n-th match, counted from 1; "" when there are fewer matches.
        /// </summary>
        public static string Text(this XmlElement stick, string xpath, int n)
        {
            var sticks = stick.SubSticks(xpath);
            return n >= 1 && n <= sticks.Length ? sticks[n - 1].Text() : "";
        }

        public static string[] TextArray(this XmlElement stick, string xpath)
        {
            return stick.SubSticks(xpath).Select(s => s.Text()).ToArray();
        }

        public static XmlElement[] SubSticks(this XmlElement stick, string xpath)
        {
            return stick.SelectNodes(xpath).OfType<XmlElement>().ToArray();
        }

        /// <summary>
        /// First match or null.
        /// </summary>
        public static XmlElement SingleStick(this XmlElement stick, string xpath)
        {
            return stick.SelectSingleNode(xpath) as XmlElement;
        }

        public static bool CheckClause(this XmlElement stick, string xpath)
        {
            return stick.SelectSingleNode(xpath) != null;
        }

        public static void ForEachSubStick(this XmlElement stick, string xpath, Action<XmlElement> action)
        {
            foreach (var s in stick.SubSticks(xpath))
                action(s);
        }

        public static string GetStrAttrVal(this XmlElement stick, string name)
        {
            return stick.GetAttribute(name);
        }
    }
}
