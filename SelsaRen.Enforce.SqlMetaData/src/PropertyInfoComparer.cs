using System.Collections;
using System.Reflection;

namespace SelsaRen.Enforce
{
    /// <summary>
    /// Used to comapre to PropertyInfo objects without regards to their case.
    /// </summary>
    class PropertyInfoComparer : IComparer
    {
        /// <summary>
        /// Called to compare x with y.
        /// </summary>
        /// <param name="x">The first object to be compared.</param>
        /// <param name="y">The other object to be compared.</param>
        /// <returns>-1 if x is less than y, 0 if x is equal to y, and a value greater than 0 if x is greater than y.</returns>
        public int Compare(object x, object y)
        {
            // Both arguments must be PropertyInfo instances. Any other type turns into null here,
            // and reading Name below then throws NullReferenceException.
            PropertyInfo p1 = x as PropertyInfo;
            PropertyInfo p2 = y as PropertyInfo;
            // The comparison ignores case, so "Name" and "name" compare as equal (0). This lets
            // the comparer order properties case-insensitively.
            return string.Compare(p1.Name, p2.Name, true);
        }
    }
}
