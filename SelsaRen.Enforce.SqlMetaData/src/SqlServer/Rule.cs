using System.Collections.Generic;
using SelsaRen.Common.Scripting;
using Microsoft.SqlServer.Management.Smo;
using SelsaRen.Enforce.SqlMetaData;
using Microsoft.SqlServer.Management.Common;
using System;
namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// This object encapsulates a Sql2005Rule on a SQL database.
    /// </summary>
    public sealed class Rule : DefaultRuleBase
    {
        /// <summary>
        /// Cached SMO rule, looked up lazily by SmoRule.
        /// </summary>
        private Microsoft.SqlServer.Management.Smo.Rule smoRule;
        private readonly Sql2005Rule scripterRule;
        internal Rule(Sql2005Rule rule, Database db)
            : base(db, rule)
        {
            scripterRule = rule;
        }

        protected override RuledObjectBase ParentSqlObject
        {
            get { return Parent; }
        }

        /// <summary>
        /// The SMO rules collection is indexed by name and schema, because a rule name is only
        /// unique within its schema.
        /// </summary>
        internal Microsoft.SqlServer.Management.Smo.Rule SmoRule
        {
            get
            {
                if (smoRule == null)
                    smoRule = Database.SmoDatabase.Rules[Name, scripterRule.SchemaName];
                return smoRule;
            }
        }

        ///<summary>
        /// Gets the creation date and time of this type object.
        ///</summary>
        public DateTime CreateDate
        {
            get { return scripterRule.CreateDate; }
        }

        ///<summary>
        /// Gets the date and time when this object was last changed.
        ///</summary>
        public DateTime DateLastModified
        {
            get
            {
                // Before SQL Server 2005 no modification date is read, and DateTime.MinValue is
                // returned instead, so callers must treat MinValue as "not available".
                if (Database.Parent.IsSql2005OrGreater == false)
                    return DateTime.MinValue;
                else return SmoRule.DateLastModified;
            }
        }

        /// <summary>
        /// Gets the id of this Rule
        /// </summary>
        public int ID
        {
            get { return scripterRule.Id; }
        }

        /// <summary>
        /// Enumerates all Columns bound to this Rule
        /// </summary>
        /// <returns>The array of bound <see cref="Column"/>s</returns>
        public override Column[] EnumBoundColumns()
        {
            List<Column> result = new List<Column>();
            foreach (Table t in Database.Tables)
                foreach (Column c in t.Columns)
                    if (c.Rule == this)
                        result.Add(c);
            return result.ToArray();
        }

        /// <summary>
        /// Enumerates all UserDefinedDataTypes bound to this Rule
        /// </summary>
        /// <returns>The array of bound <see cref="UserDefinedDataType"/>s</returns>
        public override UserDefinedDataType[] EnumBoundDataTypes()
        {
            List<UserDefinedDataType> result = new List<UserDefinedDataType>();
            foreach (UserDefinedDataType udt in Parent.UserDefinedDataTypes)
                if (udt.Rule == this)
                    result.Add(udt);

            return result.ToArray();
        }

        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.Rule; }
        }

        internal Sql2005Rule ScripterRule
        {
            get { return scripterRule; }
        }

        /// <summary>
        /// Exposes the SMO rule through the shared default/rule base so common code can use either
        /// kind.
        /// </summary>
        internal override Microsoft.SqlServer.Management.Smo.DefaultRuleBase SmoRuleBase
        {
            get { return SmoRule; }
        }
    }
}
