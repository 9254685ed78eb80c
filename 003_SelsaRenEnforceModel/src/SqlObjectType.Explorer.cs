using System;
using System.Text.RegularExpressions;
using SelsaRen.Enforce.Legacy;

namespace SelsaRen.Enforce.Model
{
    /// <summary>
    /// What the rule explorer and the rules grid show of an object type.
    /// </summary>
    public partial class SqlObjectType
    {
        /// <summary>The scope's name in words: DataManagement is "Data management".</summary>
        public string FullName
        {
            get
            {
                string words = Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " ");
                return words.Substring(0, 1) + words.Substring(1).ToLower();
            }
        }

        /// <summary>The type this one is grouped under in the explorer; object types of a rulebase stand side by side.</summary>
        public SqlObjectType Parent
        {
            get { return null; }
        }

        /// <summary>The explorer group of the type under its parent; none, as types have no parent.</summary>
        public string Category
        {
            get { return null; }
        }

        /// <summary>Index of the type's icon in the 16-pixel image list: OBJECT_TABLE for Table.</summary>
        public int ImageIndex
        {
            get
            {
                Png16 image;
                return Enum.TryParse("OBJECT_" + Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", "_").ToUpper(), out image) ? (int)image : (int)Png16.OBJECT_TABLE;
            }
        }
    }
}
