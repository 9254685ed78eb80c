/*
 * Represents a database default that can be bound to table columns and user-defined data types. It
 * wraps the scripter's default record and, on demand, the matching SMO default. The creation date
 * comes from the scripter record, while the SMO object is fetched lazily by name and schema and
 * handed to the base class through SmoRuleBase. Bound columns and types are found by scanning the
 * database's tables and the parent's user-defined data types for entries whose Default equals this
 * instance.
 */
using System;
using SelsaRen.Common.Scripting;
using System.Collections.Generic;

using SqlObjectTypeScope = SelsaRen.Enforce.SqlMetaData.SqlObjectTypeScope;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Database default object
    /// </summary>
    public sealed class Default : DefaultRuleBase
    {
        private readonly Sql2005Default scripterDefault;
        private Microsoft.SqlServer.Management.Smo.Default smoDefault;

        #region Constructors
        internal Default(Sql2005Default obj, Database db) : base(db, obj)
        {
            this.scripterDefault = obj;
        }
        #endregion

        protected override SelsaRen.Enforce.SqlMetaData.RuledObjectBase ParentSqlObject
        {
            get { return this.Parent; }
        }

        internal Microsoft.SqlServer.Management.Smo.Default SmoDefault
        {
            get
            {
                if (this.smoDefault == null)
                {
                    // Fetched on first use by name and schema from the parent's SMO database and
                    // cached. A null result is not cached, so the lookup runs again on the next
                    // access.
                    this.smoDefault = this.Parent.SmoDatabase.Defaults[this.ScripterDefault.Name, this.ScripterDefault.SchemaName];
                }

                return smoDefault;
            }
        }

        #region Public properties
        /// <summary>
        /// Returns the date on which the default was created.
        /// The datetime of the creation of the default.
        /// </summary>
        public DateTime CreateDate
        {
            get { return scripterDefault.CreateDate;}
        }

        /// <summary>
        /// ID of the object
        /// </summary>
        public int ID
        {
            // Read from the base class's scripter object rather than from scripterDefault.
            get { return scripterSqlObject.Id; }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Enumerate bound columns
        /// </summary>
        public override Column[] EnumBoundColumns()
        {
            List<Column> columns = new List<Column>();
            // Visits every column of every table and compares each column's Default with this
            // instance using ==, so the cost grows with the total column count. An unbound default
            // yields an empty array.
            foreach (Table t in this.Database.Tables)
            {
                foreach (Column col in t.Columns)
                {
                    if (col.Default == this)
                        columns.Add(col);
                }
            }
            return columns.ToArray();
        }

        /// <summary>
        /// Enumerate bound data types
        /// </summary>
        public override UserDefinedDataType[] EnumBoundDataTypes()
        {
            List<UserDefinedDataType> types = new List<UserDefinedDataType>();
            // Applies the same == check to each of the parent's user-defined data types.
            foreach (UserDefinedDataType type in this.Parent.UserDefinedDataTypes)
            {
                if (type.Default == this)
                    types.Add(type);
            }

            return types.ToArray();
        }
        #endregion

        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.Default; }
        }

        internal Sql2005Default ScripterDefault
        {
            get { return scripterDefault; }
        }

        /// <summary>
        /// Gives the base class the lazily loaded SMO default.
        /// </summary>
        internal override Microsoft.SqlServer.Management.Smo.DefaultRuleBase SmoRuleBase
        {
            get { return SmoDefault; }
        }
    }
}
