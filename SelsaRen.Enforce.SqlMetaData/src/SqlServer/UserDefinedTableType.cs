/*
 * Exposes SQL Server 2008 user-defined table types. The collection's constructor walks the
 * database scripter's data types and wraps only those that are AS.Sql2008Type with IsTableType
 * set. Each wrapper answers most properties from its scripter type. It fetches the SMO type by
 * name and schema on first use for LastModified, IsUserDefined, MaxLength and IsSchemaOwned, and
 * builds a Table over the type's table definition when asked.
 */
using System;
using Smo = Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using System.Data.SqlClient;
using SelsaRen.Enforce.SqlMetaData;

using AS = SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class UserDefinedTableType:
       SchemaSqlObject, IScriptable
    {
        private readonly AS.Sql2008Type scripterDT;
        private readonly int precision;
        private Smo.UserDefinedTableType smoDT = null;
        private Table table = null;

        internal UserDefinedTableType(AS.Sql2008Type obj, Database db)
            : base(db, obj)
        {
            scripterDT = obj;
            // Computed once at construction from the native type and declared precision through
            // DataType's helper.
            precision = DataType.GetPrecisionFromDataType(scripterDT.NativeType, scripterDT.Precision);
        }

        public string Collation { get { return scripterDT.CollationName; } }
        public DateTime CreateDate { get { return scripterDT.CreateDate; } }
        public DateTime LastModified { get { return SmoDT.DateLastModified; } }
        public int ID { get { return scripterDT.Id; } }
        public bool IsSchemaOwned
        {
            get
            {
                // On servers older than SQL 2005 this returns false without touching SMO.
                if (!Parent.Parent.IsSql2005OrGreater) { return false; }
                return SmoDT.IsSchemaOwned;
            }
        }
        public bool IsUserDefined { get { return SmoDT.IsUserDefined; } }
        public bool Nullable { get { return scripterDT.AllowNulls; } }
        public short MaxLength { get { return SmoDT.MaxLength; } }

        internal Smo.UserDefinedTableType SmoDT
        {
            get
            {
                if (smoDT == null)
                {
                    // Looked up by type name and schema name in the SMO database, then kept for
                    // later reads.
                    smoDT = Database.SmoDatabase.UserDefinedTableTypes[scripterDT.Name, scripterDT.SchemaName];
                }
                return smoDT;
            }
        }

        internal AS.Sql2008Type ScripterType { get { return scripterDT; } }

        internal Table Table
        {
            get
            {
                if (table == null)
                {
                    // Wraps the scripter's table-definition object in a Table, so the type's
                    // columns are read through the same wrapper used for tables.
                    table = new Table(scripterDT.TableTypeObject, Database);
                }
                return table;
            }
        }

        protected override RuledObjectBase ParentSqlObject
        {
            get { return Database; }
        }

        public override SqlMetaData.SqlObjectTypeScope SqlObjectType
        {
            get { return SqlMetaData.SqlObjectTypeScope.UserDefinedTableType; }
        }

        public string Script()
        {
            // Delegates to the base class's DDL scripting with the scripter type.
            return GetDdlScript(scripterDT);
        }
    }

    public sealed class UserDefinedTableTypeCollection : SqlObjectsBase<UserDefinedTableType>
    {
        private readonly Database parent;
        /// <summary>
        /// Starts null; callers assign it through ActiveUserDefinedTableType, and the setter does
        /// not check that the value belongs to this collection.
        /// </summary>
        private UserDefinedTableType current;

        internal UserDefinedTableTypeCollection(Database aDatabase)
        {
            parent = aDatabase;
            foreach (AS.Sql2005Type type in aDatabase.Scripter.DataTypes)
            {
                if (type is AS.Sql2008Type && (type as AS.Sql2008Type).IsTableType)
                {
                    this.Add(new UserDefinedTableType(type as AS.Sql2008Type, aDatabase));
                }
            }
        }

        public Database Parent { get { return parent; } }

        public UserDefinedTableType ActiveUserDefinedTableType
        {
            get { return current; }
            set { current = value; }
        }
    }
}
