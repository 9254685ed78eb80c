/*
 * Represents one column of a table, view or user-defined function by combining a scripting-layer
 * column with an SMO column. Most properties read the scripter column directly. A few (ID,
 * AnsiPaddingStatus, IsForeignKey, IsFullTextIndexed, NotForReplication) go through SmoColumn,
 * which looks the column up by name in the parent's SMO object on first use. Related objects (data
 * type, default, default constraint, extended properties, rule) are built or searched for on first
 * read and kept in fields, so later reads reuse the stored instance once one exists.
 */
using System;
using Smo = Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using SelsaRen.Enforce.SqlMetaData;
using AS = SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class Column : DatabaseSubObject
    {
        /// <summary>
        /// Stays null until SmoColumn is first read. If the parent is not a Table, View or
        /// UserDefinedFunction, no lookup assigns it and it is retried on every read.
        /// </summary>
        private Smo.Column smoColumn = null;
        private readonly RuledObjectBase parent;
        private readonly AS.Sql2005Column scripterColumn;
        private DataType dataType = null;
        private Default dbDefault = null;
        private DefaultConstraint defaultConstraint = null;
        private ExtendedPropertyCollection extendedProperties = null;
        private Rule rule = null;

        /// <summary>
        /// The base class receives the database and scripter column. The parent kept here decides
        /// which SMO collection SmoColumn searches and is what ParentSqlObject returns.
        /// </summary>
        internal Column(AS.Sql2005Column sc, RuledObjectBase aParent, Database db) : base(db, sc)
        {
            parent = aParent;
            scripterColumn = sc;
        }

        public bool AnsiPaddingStatus { get { return SmoColumn.AnsiPaddingStatus; } }
        public string Collation { get { return scripterColumn.Collation; } }

        public bool Computed  { get { return scripterColumn.IsComputed; }}
        public string ComputedText { get { return scripterColumn.ComputedText; } }

        /// <summary>
        /// Built from the scripter column and database on first read, then reused.
        /// </summary>
        public DataType DataType
        {
            get
            {
                //uninitialized?
                if (dataType == null)
                {
                    dataType = new DataType(scripterColumn, Database);
                }
                return dataType;
            }
        }

        public Default Default
        {
            get
            {
                // Only a scripter default of type AS.SqlDefault starts a search. That search
                // compares it with == against each database default's ScripterDefault and stops at
                // the first match. If nothing matches, dbDefault stays null, so the loop runs
                // again on the next read.
                if (dbDefault == null && scripterColumn.Default is AS.SqlDefault)
                {
                    foreach (Default databaseDefault in Database.Defaults)
                    {
                        if (scripterColumn.Default == databaseDefault.ScripterDefault)
                        {
                            dbDefault = databaseDefault;
                            break;
                        }
                    }
                }
                return dbDefault;
            }
        }

        public DefaultConstraint DefaultConstraint
        {
            get
            {
                // A wrapper is created only when the scripter column has a default constraint;
                // otherwise the property returns null. The column passes itself as the
                // constraint's owner.
                if (defaultConstraint == null && scripterColumn.DefaultConstraint != null)
                {
                    defaultConstraint = new DefaultConstraint(scripterColumn.DefaultConstraint, this);
                }
                return defaultConstraint;
            }
        }

        public ExtendedPropertyCollection ExtendedProperties
        {
            get
            {
                if (extendedProperties == null)
                {
                    // Passes this column as the owner and "COLUMN" as the object kind for the
                    // property collection.
                    extendedProperties = new ExtendedPropertyCollection(scripterColumn, this, "COLUMN");
                }
                return extendedProperties;
            }
        }

        public int ID { get { return SmoColumn.ID; } }

        public bool Identity { get { return scripterColumn.IsIdentity; } }
        /// <summary>
        /// Both identity values are explicitly cast to long from the scripter's IdentIncr and
        /// IdentSeed.
        /// </summary>
        public long IdentityIncrement { get { return (long)scripterColumn.IdentIncr; } }
        public long IdentitySeed { get { return (long)scripterColumn.IdentSeed; } }

        public bool InPrimaryKey { get { return scripterColumn.InPrimaryKey; } }

        public bool IsColumnSet
        {
            get
            {
                // Returns false unless the server is SQL 2008 or later and the scripter column is
                // the 2008 subtype. For example, a 2005-style column on a 2008 server yields false
                // here and never reaches the cast on the next line.
                if (!Database.Parent.IsSql2008OrGreater || !(ScripterColumn is AS.Sql2008Column)) { return false; }
                return (ScripterColumn as AS.Sql2008Column).IsColumnSet;
            }
        }

        public bool IsForeignKey { get { return SmoColumn.IsForeignKey; } }
        public bool IsFullTextIndexed { get { return SmoColumn.IsFullTextIndexed; } }

        public bool IsSparse
        {
            get
            {
                if (!Database.Parent.IsSql2008OrGreater || !(ScripterColumn is AS.Sql2008Column)) { return false; }
                return (ScripterColumn as AS.Sql2008Column).IsSparse;
            }
        }

        public bool IsPersisted { get { return scripterColumn.IsPersisted; } }

        public bool NotForReplication { get { return SmoColumn.NotForReplication; } }
        public bool Nullable { get { return scripterColumn.IsNullable; } }

        public RuledObjectBase Parent { get { return parent; } }
        public bool RowGuidCol { get { return scripterColumn.IsRowGuidCol; } }

        public Rule Rule
        {
            get
            {
                // A RuleId of zero or less means no rule is bound, so no search runs. Otherwise
                // the loop looks for the database rule whose scripter Id equals RuleId. If none
                // matches, rule stays null and the search repeats on the next read.
                if (rule == null && scripterColumn.RuleId > 0)
                {
                    foreach (Rule r in Database.Rules)
                    {
                        if (r.ScripterRule.Id == scripterColumn.RuleId)
                        {
                            rule = r;
                            break;
                        }
                    }
                }
                return rule;
            }
        }

        internal Smo.Column SmoColumn
        {
            get
            {
                //uninitialized?
                if (smoColumn == null)
                {
                    //determine parent
                    if (parent is Table)
                    {
                        // Each branch indexes the parent's SMO Columns collection by the scripter
                        // column's name; only the first matching parent type is used.
                        smoColumn = (this.Parent as Table).SmoTable.Columns[scripterColumn.Name];
                    }
                    else if (parent is View)
                    {
                        smoColumn = (this.Parent as View).SmoView.Columns[scripterColumn.Name];
                    }
                    else if (parent is UserDefinedFunction)
                    {
                        smoColumn = (this.Parent as UserDefinedFunction).SmoUserDefinedFunction.Columns[scripterColumn.Name];
                    }
                }
                return smoColumn;
            }
        }

        /// <summary>
        /// Returns the owning table, view or function that was given to the constructor.
        /// </summary>
        protected override RuledObjectBase ParentSqlObject
        {
            get { return Parent; }
        }

        public override SqlMetaData.SqlObjectTypeScope SqlObjectType
        {
            get { return SqlMetaData.SqlObjectTypeScope.Column; }
        }

        internal AS.Sql2005Column ScripterColumn { get { return scripterColumn; } }
    }
}
