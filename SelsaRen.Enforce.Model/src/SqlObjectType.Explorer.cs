using System;
using System.Text.RegularExpressions;
using SelsaRen.Enforce.Legacy;
using SelsaRen.Enforce.SqlMetaData;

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

        /// <summary>The explorer's groups, one object each, which stand at the top of the rule explorer.</summary>
        public static readonly SqlObjectType[] Groups = { new SqlObjectType(SqlObjectTypeScope.Objects), new SqlObjectType(SqlObjectTypeScope.DataManagement),
            new SqlObjectType(SqlObjectTypeScope.Execute), new SqlObjectType(SqlObjectTypeScope.Other) };

        /// <summary>
        /// The group the explorer shows the type under: server objects under Objects, data statements under Data
        /// management, calls under Execute, the other script objects under Other. A group has none.
        /// </summary>
        public SqlObjectType Parent
        {
            get
            {
                switch (objectTypeValue)
                {
                    case SqlObjectTypeScope.Objects:
                    case SqlObjectTypeScope.DataManagement:
                    case SqlObjectTypeScope.Execute:
                    case SqlObjectTypeScope.Other:
                        return null;
                    case SqlObjectTypeScope.SelectStatement:
                    case SqlObjectTypeScope.InsertStatement:
                    case SqlObjectTypeScope.UpdateStatement:
                    case SqlObjectTypeScope.DeleteStatement:
                    case SqlObjectTypeScope.MergeStatement:
                    case SqlObjectTypeScope.DMLStatement:
                        return Groups[1];
                    case SqlObjectTypeScope.ExecStatement:
                    case SqlObjectTypeScope.CallProc:
                    case SqlObjectTypeScope.DynamicSQL:
                        return Groups[2];
                }
                return objectTypeValue <= SqlObjectTypeScope.MultiObject ? Groups[0] : Groups[3];
            }
        }

        /// <summary>The explorer groups no type further under its parent.</summary>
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
