using System;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Represents a table SQL Server check constraint.
    /// </summary>
    public sealed class Check : DatabaseSubObject, SqlMetaData.IScriptable
    {
        /// <summary>
        /// Initializes a new instance of the Check class.
        /// </summary>
        /// <param name="cc">The ScripterCheckConstraint srriper object that contains the metadata.</param>
        /// <param name="t">The table that owns this constraints.</param>
        internal Check(SqlCheckConstraint cc, Table t)
            : base(t.Database, cc)
        {
            // The base class receives the table's database. The table is kept separately so that
            // Parent and ParentSqlObject point at the table, not the database.
            this.scripterCheck = cc;
            this.table = t;
        }

        /// <summary>
        /// Gets the parent table to this constraint.
        /// </summary>
        public Table Parent
        {
            get { return this.table; }
        }

        /// <summary>
        /// Retrieves the Parent property that is defined by the base SqlSubObject.
        /// </summary>
        protected override RuledObjectBase ParentSqlObject
        {
            get { return this.Parent; }
        }

        internal Microsoft.SqlServer.Management.Smo.Check SmoCheck
        {
            get
            {
                // The constraint is found by Name within the parent table's SMO Checks. A null
                // result is retried on each access.
                if (smoCheck == null)
                    smoCheck = this.Parent.SmoTable.Checks[this.Name];
                return smoCheck;
            }
        }

        /// <summary>
        /// The date the check constraint was created.
        /// </summary>
        public DateTime CreateDate
        {
            // The dates and IsSystemNamed come from SMO, so they trigger the lazy lookup. The
            // other properties read the scripter object.
            get { return this.SmoCheck.CreateDate; }
        }

        /// <summary>
        /// The date the check constraint was last modified.
        /// </summary>
        public DateTime DateLastModified
        {
            get { return this.SmoCheck.DateLastModified; }
        }

        /// <summary>
        /// The collection of extended properties for this check constraint.
        /// </summary>
        public ExtendedPropertyCollection ExtendedProperties
        {
            get
            {
                // The "CONSTRAINT" argument is passed so the extended properties are looked up at
                // constraint level under the table. The collection is built once and reused.
                if (extendedProperties == null)
                    extendedProperties = new ExtendedPropertyCollection(this.scripterCheck, 
                        this, "CONSTRAINT");
                return extendedProperties;
            }
        }

        /// <summary>
        /// A Boolean value that indicates whether the constraint conditions are 
        /// checked during data modification.
        /// </summary>
        public bool IsChecked
        {
            // This inverts WithNoCheck: a constraint created WITH NOCHECK reports false.
            get { return !this.scripterCheck.WithNoCheck; }
        }

        /// <summary>
        /// A Boolean value that indicates whether data in the column is checked during data modification.
        /// </summary>
        public bool IsEnabled
        {
            // This inverts IsDisabled, so a disabled constraint reports false.
            get { return !this.scripterCheck.IsDisabled; }
        }

        /// <summary>
        /// Gets a value indicating whether the constraint had a user-specified
        /// name or if SQL Server assigned the name.
        /// </summary>
        public bool IsSystemNamed
        {
            get { return this.SmoCheck.IsSystemNamed; }
        }

        /// <summary>
        /// A Boolean value that specifies whether the constraint is not for replication.
        /// </summary>
        public bool NotForReplication
        {
            get { return this.scripterCheck.NotForReplication; }
        }

        /// <summary>
        /// The expression that defines the check constraint.
        /// </summary>
        public string Text
        {
            get { return this.scripterCheck.Body; }
        }

        /// <summary>
        /// The type of this SQL Server object as defined by the SqlServerType enumeration.
        /// </summary>
        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.Check; }
        }

        internal SelsaRen.Common.Scripting.SqlCheckConstraint ScripterCheck
        {
            get { return this.scripterCheck; }
        }

        /// <summary>
        /// Generates a script that create this constraint.
        /// </summary>
        /// <returns>Returns a SQL script that creates the constraint.</returns>
        public string Script()
        {
            string sql;
           this.scripterCheck.ScriptCreate(out sql);
            return sql;
        }

        private readonly SqlCheckConstraint scripterCheck;
        private readonly Table table;
        private Microsoft.SqlServer.Management.Smo.Check smoCheck;
        private ExtendedPropertyCollection extendedProperties;
    }
}
