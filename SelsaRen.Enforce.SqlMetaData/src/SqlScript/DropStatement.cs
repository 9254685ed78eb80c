/*
 * Exposes the target of a parsed DROP statement. Nothing is cached, so each property read queries
 * the parse tree again. DroppedObjectName returns the object name text in lowercase, and
 * DroppedObjectType maps the lowercased drop-list type word to the enum.
 */
using System;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// Represents T-SQL DROP statements
    /// </summary>
    public sealed class DropStatement : DDLStatement
    {
        public DropStatement(StatementBuilder builder) :
            base(builder)
        {
      
        }

        /// <summary>
        /// Empty, unlike the fixed part names of the CREATE and ALTER classes; the dropped kind is
        /// read per statement instead.
        /// </summary>
        internal override string el_specific_part_name { get { return ""; } }

        /// <summary>
        /// Name of dropped object
        /// </summary>
        public string DroppedObjectName { get { return Stick.Text("./object_name_list/object_name").ToLower(); } }

        /// <summary>
        /// Database object type that is being dropped
        /// </summary>
        public DroppedObjectType DroppedObjectType { get { return LazyLoadedDroppedObjectType(); } }

        private DroppedObjectType LazyLoadedDroppedObjectType()
        {
            // Lowercasing makes the match case-insensitive: "VIEW" becomes "view" and yields View,
            // while any text not listed yields Unknown.
            switch (Stick.Text("./drop_list_type").ToLower())
            {
                case "table": return DroppedObjectType.Table;
                case "procedure": return DroppedObjectType.Procedure;
                case "function": return DroppedObjectType.Function;
                case "view": return DroppedObjectType.View;
                case "trigger": return DroppedObjectType.Trigger;
                case "index": return DroppedObjectType.Index;
                case "type": return DroppedObjectType.Type;

                default: return DroppedObjectType.Unknown;
            }
        }
    }
}
