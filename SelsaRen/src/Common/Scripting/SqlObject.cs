using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Smo = Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Common.Scripting
{
    /// <summary>
    /// Class of a database principal, as sys.database_principals gives it.
    /// </summary>
    public enum SqlObjClass : long
    {
        sbSqlServerRole = 1,
        sbApplicationRole = 512
    }

    /// <summary>
    /// An object that has a name and a quoted, qualified name.
    /// </summary>
    public interface ISqlObject
    {
        string Name { get; }
        string QualifiedName { get; }
    }

    /// <summary>
    /// An object that belongs to a schema.
    /// </summary>
    public interface ISql2005SchemaScopedObject : ISqlObject
    {
        string SchemaName { get; }
        int Id { get; }
        bool IsSystemObject { get; }
        bool ScriptCreate(out string script);
    }

    /// <summary>
    /// A column or parameter typed by a native type.
    /// </summary>
    public interface ISql2005TopObjectColumn
    {
        string NativeTypeName { get; }
        int MaxLength { get; }
    }

    /// <summary>
    /// Locking options of an index.
    /// </summary>
    public interface ISql2005IndexedConstraint
    {
        bool AllowPageLocks { get; }
        bool AllowRowLocks { get; }
    }

    /// <summary>
    /// A top-level object of a database: it has an id and its own extended properties.
    /// </summary>
    public class SqlObject : ISqlObject
    {
        private readonly List<SqlExProperty> exProperties = new List<SqlExProperty>();

        internal SqlObject(string objectClassName, string name, string schemaName)
        {
            ObjectClassName = objectClassName;
            Name = name;
            SchemaName = schemaName;
        }

        public string Name { get; private set; }

        /// <summary>
        /// "[schema].[name]" for a schema-scoped object, else "[name]".
        /// </summary>
        public string QualifiedName
        {
            get { return string.IsNullOrEmpty(SchemaName) ? Quote(Name) : Quote(SchemaName) + "." + Quote(Name); }
        }

        public string SchemaName { get; private set; }

        /// <summary>
        /// The kind of object as extended properties name it (TABLE, VIEW, SCHEMA...).
        /// </summary>
        public string ObjectClassName { get; private set; }

        public int Id { get; internal set; }

        public bool IsSystemObject { get; internal set; }

        /// <summary>
        /// Extended properties of the object and of its columns, constraints, indexes and triggers.
        /// </summary>
        public ICollection ExProperties
        {
            get { return exProperties; }
        }

        /// <summary>
        /// Scripts the object's CREATE statement.
        /// </summary>
        /// <returns>true when a script was made</returns>
        public bool ScriptCreate(out string script)
        {
            StringBuilder sb = new StringBuilder();
            Script(sb);
            script = sb.ToString();
            return script.Length > 0;
        }

        internal virtual void Script(StringBuilder sb)
        {
        }

        /// <summary>
        /// Reads the extended properties of an SMO object into this object's list.
        /// </summary>
        internal void ReadExProperties(Smo.SqlSmoObject obj, string level1Type, string level1Name, string level2Type, string level2Name)
        {
            Smo.IExtendedProperties ep = obj as Smo.IExtendedProperties;
            if (ep == null)
            {
                return;
            }
            bool schemaScoped = !string.IsNullOrEmpty(SchemaName);
            foreach (Smo.ExtendedProperty p in ep.ExtendedProperties)
            {
                exProperties.Add(new SqlExProperty(this, p.Name, p.Value,
                    schemaScoped ? "SCHEMA" : ObjectClassName, schemaScoped ? SchemaName : Name,
                    level1Type, level1Name, level2Type, level2Name));
            }
        }

        internal static string Quote(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        internal static string Literal(object value)
        {
            return value == null ? "NULL" : "N'" + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture).Replace("'", "''") + "'";
        }
    }

    /// <summary>
    /// A part of a top-level object: column, constraint, index, statistics, extended property...
    /// </summary>
    public class SqlSubObject : ISqlObject
    {
        internal SqlSubObject(string objectClassName, string name, object parent)
        {
            ObjectClassName = objectClassName;
            Name = name;
            Parent = parent;
        }

        public string Name { get; private set; }

        public string QualifiedName
        {
            get { return SqlObject.Quote(Name); }
        }

        public string ObjectClassName { get; private set; }

        /// <summary>
        /// The object this one belongs to, mostly an <see cref="SqlObject"/>.
        /// </summary>
        public object Parent { get; private set; }

        public bool ScriptCreate(out string script)
        {
            StringBuilder sb = new StringBuilder();
            Script(sb);
            script = sb.ToString();
            return script.Length > 0;
        }

        internal virtual void Script(StringBuilder sb)
        {
        }

        /// <summary>
        /// Whether the parent is a table type, whose constraints have no names and no file groups.
        /// </summary>
        internal bool InTableType
        {
            get { SqlObject o = Parent as SqlObject; return o != null && o.ObjectClassName == "TYPE"; }
        }

        /// <summary>
        /// Qualified name of the parent object.
        /// </summary>
        internal string ParentName
        {
            get { return ((ISqlObject)Parent).QualifiedName; }
        }
    }

    /// <summary>
    /// An extended property, placed by up to three levels as sp_addextendedproperty takes them.
    /// </summary>
    public class SqlExProperty : SqlSubObject
    {
        private readonly string level0Type;
        private readonly string level0Name;
        private readonly string level1Name;

        internal SqlExProperty(SqlObject parent, string name, object value, string level0Type, string level0Name,
            string level1Type, string level1Name, string level2Type, string level2Name)
            : base("EXTENDED PROPERTY", name, parent)
        {
            Value = value;
            this.level0Type = level0Type;
            this.level0Name = level0Name;
            Level1Type = level1Type;
            this.level1Name = level1Name;
            Level2Type = level2Type;
            Level2Name = level2Name;
        }

        public object Level1Type { get; private set; }
        public object Level2Type { get; private set; }
        public object Level2Name { get; private set; }
        public object Value { get; private set; }

        internal override void Script(StringBuilder sb)
        {
            sb.AppendFormat("EXEC sys.sp_addextendedproperty @name={0}, @value={1}, @level0type={2}, @level0name={3}",
                SqlObject.Literal(Name), SqlObject.Literal(Value), SqlObject.Literal(level0Type), SqlObject.Literal(level0Name));
            if (Level1Type != null)
            {
                sb.AppendFormat(", @level1type={0}, @level1name={1}", SqlObject.Literal(Level1Type), SqlObject.Literal(level1Name));
            }
            if (Level2Type != null)
            {
                sb.AppendFormat(", @level2type={0}, @level2name={1}", SqlObject.Literal(Level2Type), SqlObject.Literal(Level2Name));
            }
        }
    }
}
