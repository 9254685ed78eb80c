/*
 * Builds the CREATE text of triggers, DDL triggers, procedures, functions with their parameters,
 * defaults, rules, synonyms, XML schema collections, user-defined types and assemblies from SMO
 * objects. Each wrapper copies what it needs from its SMO object in the constructor, and most also
 * read extended properties there. Script then only appends stored text or assembles a statement
 * from stored fields. T-SQL modules reuse SMO's header and body text through Definition, while CLR
 * modules get a CREATE statement built from their signature and ExternalName. The Sql2008 subclass
 * of the type wrapper adds table types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Smo = Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Common.Scripting
{
    /// <summary>
    /// Definition text of modules: views, procedures, functions, triggers, defaults and rules.
    /// </summary>
    internal static class Sql2005Module
    {
        /// <summary>
        /// Joins SMO's header and body text; a null part counts as empty, so two nulls give the
        /// empty string.
        /// </summary>
        internal static string Definition(string textHeader, string textBody)
        {
            return (textHeader ?? string.Empty) + (textBody ?? string.Empty);
        }

        /// <summary>
        /// Each part is passed through SqlObject.Quote and the parts are joined with dots after "
        /// AS EXTERNAL NAME "; a null method gives only assembly and class.
        /// </summary>
        internal static string ExternalName(string assembly, string className, string method)
        {
            return " AS EXTERNAL NAME " + SqlObject.Quote(assembly) + "." + SqlObject.Quote(className)
                + (method == null ? string.Empty : "." + SqlObject.Quote(method));
        }

        /// <summary>
        /// A parameter list: @a int, @b nvarchar(50) OUTPUT.
        /// </summary>
        internal static string Parameters(List<Sql2005Parameter> parameters)
        {
            // An empty list gives an empty string; two parameters give "name type, name type
            // OUTPUT", with OUTPUT only where IsOutput is set.
            List<string> list = parameters.ConvertAll(p => p.Name + " " + p.TypeText + (p.IsOutput ? " OUTPUT" : string.Empty));
            return string.Join(", ", list.ToArray());
        }
    }

    /// <summary>
    /// A DML trigger of a table or view.
    /// </summary>
    public class Sql2005Trigger : SqlObject
    {
        /// <summary>
        /// Set only for T-SQL triggers; the CLR subclass builds its text in Script instead.
        /// </summary>
        private readonly string definition;

        /// <summary>
        /// The schema comes from the parent table or view, since a DML trigger lives in its
        /// parent's schema.
        /// </summary>
        internal Sql2005Trigger(Sql2005Database db, SqlObject parent, Smo.Trigger t) : base("TRIGGER", t.Name, parent.SchemaName)
        {
            Parent = parent;
            Id = t.ID;
            IsSystemObject = t.IsSystemObject;
            CreateDate = t.CreateDate;
            IsAnsiNullsOn = t.AnsiNullsStatus;
            IsQuotedIdentifierOn = t.QuotedIdentifierStatus;
            IsInsert = t.Insert;
            IsUpdate = t.Update;
            IsDelete = t.Delete;
            IsInsteadOfTrigger = t.InsteadOf;
            IsEnabled = t.IsEnabled;
            IsEncripted = t.IsEncrypted;
            // Only T-SQL triggers keep SMO's module text; for other implementation types the field
            // stays null.
            if (t.ImplementationType == Smo.ImplementationType.TransactSql)
            {
                definition = Sql2005Module.Definition(t.TextHeader, t.TextBody);
            }
            ReadExProperties(t, parent.ObjectClassName, parent.Name, "TRIGGER", t.Name);
        }

        internal static Sql2005Trigger Create(Sql2005Database db, SqlObject parent, Smo.Trigger t)
        {
            // CLR triggers get the subclass, whose Script writes a header plus external name
            // instead of module text.
            return t.ImplementationType == Smo.ImplementationType.SqlClr ? new Sql2005CLRTrigger(db, parent, t) : new Sql2005Trigger(db, parent, t);
        }

        /// <summary>
        /// The table or view the trigger is on.
        /// </summary>
        public SqlObject Parent { get; private set; }
        public DateTime CreateDate { get; private set; }
        public bool IsAnsiNullsOn { get; private set; }
        public bool IsQuotedIdentifierOn { get; private set; }
        public bool IsInsert { get; private set; }
        public bool IsUpdate { get; private set; }
        public bool IsDelete { get; private set; }
        public bool IsInsteadOfTrigger { get; private set; }
        public bool IsEnabled { get; private set; }
        public bool IsEncripted { get; private set; }

        internal override void Script(StringBuilder sb)
        {
            sb.Append(definition);
        }

        /// <summary>
        /// The statement's head up to AS: CREATE TRIGGER ... ON ... AFTER INSERT, ...
        /// </summary>
        internal void ScriptHeader(StringBuilder sb)
        {
            // An INSTEAD OF trigger firing on insert and delete gives "CREATE TRIGGER <name> ON
            // <parent> INSTEAD OF INSERT, DELETE". No AS is written here because ExternalName
            // begins with its own " AS". Events always appear in the order INSERT, UPDATE, DELETE.
            sb.Append("CREATE TRIGGER ").Append(QualifiedName).Append(" ON ").Append(Parent.QualifiedName)
                .Append(IsInsteadOfTrigger ? " INSTEAD OF " : " AFTER ");
            List<string> events = new List<string>();
            if (IsInsert) events.Add("INSERT");
            if (IsUpdate) events.Add("UPDATE");
            if (IsDelete) events.Add("DELETE");
            sb.Append(string.Join(", ", events.ToArray()));
        }
    }

    /// <summary>
    /// A DML trigger written in a CLR assembly.
    /// </summary>
    public class Sql2005CLRTrigger : Sql2005Trigger
    {
        /// <summary>
        /// The base constructor runs first and leaves definition null for a CLR trigger; this
        /// constructor adds the assembly, class and method that Script uses.
        /// </summary>
        internal Sql2005CLRTrigger(Sql2005Database db, SqlObject parent, Smo.Trigger t) : base(db, parent, t)
        {
            AssemblyName = t.AssemblyName;
            AssemblyClass = t.ClassName;
            AssemblyMethod = t.MethodName;
        }

        public string AssemblyName { get; private set; }
        public string AssemblyClass { get; private set; }
        public string AssemblyMethod { get; private set; }

        internal override void Script(StringBuilder sb)
        {
            // Header and external name together form the whole statement, for example "... AFTER
            // UPDATE AS EXTERNAL NAME " followed by the quoted parts.
            ScriptHeader(sb);
            sb.Append(Sql2005Module.ExternalName(AssemblyName, AssemblyClass, AssemblyMethod));
        }
    }

    /// <summary>
    /// A DDL trigger of the database.
    /// </summary>
    public class Sql2005DDLTrigger : SqlObject
    {
        private readonly string definition;

        /// <summary>
        /// DDL triggers belong to the database, so the schema is null.
        /// </summary>
        internal Sql2005DDLTrigger(Smo.DatabaseDdlTrigger t) : base("TRIGGER", t.Name, null)
        {
            Id = t.ID;
            IsSystemObject = t.IsSystemObject;
            CreateDate = t.CreateDate;
            IsEnabled = t.IsEnabled;
            IsEncripted = t.IsEncrypted;
            // For CLR triggers the full statement is built here from the string form of
            // DdlTriggerEvents and ExternalName, so both classes share one Script; T-SQL triggers
            // keep SMO's module text.
            definition = t.ImplementationType == Smo.ImplementationType.SqlClr
                ? "CREATE TRIGGER " + QualifiedName + " ON DATABASE FOR " + t.DdlTriggerEvents
                    + Sql2005Module.ExternalName(t.AssemblyName, t.ClassName, t.MethodName)
                : Sql2005Module.Definition(t.TextHeader, t.TextBody);
            ReadExProperties(t, null, null, null, null);
        }

        internal static Sql2005DDLTrigger Create(Smo.DatabaseDdlTrigger t)
        {
            // The CLR subclass only adds the assembly fields; the scripted text is the same either
            // way.
            return t.ImplementationType == Smo.ImplementationType.SqlClr ? new Sql2005CLRDDLTrigger(t) : new Sql2005DDLTrigger(t);
        }

        public DateTime CreateDate { get; private set; }
        public bool IsEnabled { get; private set; }
        public bool IsEncripted { get; private set; }

        internal override void Script(StringBuilder sb)
        {
            sb.Append(definition);
        }
    }

    /// <summary>
    /// A DDL trigger written in a CLR assembly.
    /// </summary>
    public class Sql2005CLRDDLTrigger : Sql2005DDLTrigger
    {
        internal Sql2005CLRDDLTrigger(Smo.DatabaseDdlTrigger t) : base(t)
        {
            AssemblyName = t.AssemblyName;
            AssemblyClass = t.ClassName;
            AssemblyMethod = t.MethodName;
        }

        public string AssemblyName { get; private set; }
        public string AssemblyClass { get; private set; }
        public string AssemblyMethod { get; private set; }
    }

    /// <summary>
    /// A parameter of a procedure or function.
    /// </summary>
    public class Sql2005Parameter : SqlSubObject, ISql2005TopObjectColumn
    {
        /// <summary>
        /// The parent is the owning procedure or function; type details come from
        /// Sql2005DataTypeInfo, which gets the database.
        /// </summary>
        internal Sql2005Parameter(Sql2005Database db, SqlObject parent, Smo.Parameter p) : base("PARAMETER", p.Name, parent)
        {
            Sql2005DataTypeInfo type = new Sql2005DataTypeInfo(db, p.DataType);
            NativeTypeName = type.NativeTypeName;
            NativeTypeId = type.NativeTypeId;
            UserTypeName = type.UserTypeName;
            UserTypeId = type.UserTypeId;
            MaxLength = type.MaxLength;
            Precision = type.Precision;
            Scale = type.Scale;
            // Table-valued parameters get " READONLY" after their type text, as T-SQL requires for
            // them.
            TypeText = type.Text + (p.DataType.SqlDataType == Smo.SqlDataType.UserDefinedTableType ? " READONLY" : string.Empty);
            Smo.StoredProcedureParameter sp = p as Smo.StoredProcedureParameter;
            // Only procedure parameters can be OUTPUT; function parameters always end up false
            // here.
            IsOutput = sp != null && sp.IsOutputParameter;
        }

        public string NativeTypeName { get; private set; }
        public int NativeTypeId { get; private set; }
        public string UserTypeName { get; private set; }
        public int UserTypeId { get; private set; }
        public int MaxLength { get; private set; }
        public int Precision { get; private set; }
        public int Scale { get; private set; }
        internal string TypeText { get; private set; }
        internal bool IsOutput { get; private set; }
    }

    /// <summary>
    /// A stored procedure.
    /// </summary>
    public class Sql2005Procedure : SqlObject, ISql2005SchemaScopedObject
    {
        private readonly List<Sql2005Parameter> parameters = new List<Sql2005Parameter>();
        private readonly string definition;

        internal Sql2005Procedure(Sql2005Database db, Smo.StoredProcedure p) : base("PROCEDURE", p.Name, p.Schema)
        {
            Id = p.ID;
            IsSystemObject = p.IsSystemObject;
            // Parameters are read before the definition is built because the CLR statement lists
            // them.
            foreach (Smo.StoredProcedureParameter sp in p.Parameters)
            {
                parameters.Add(new Sql2005Parameter(db, this, sp));
                ReadExProperties(sp, "PROCEDURE", Name, "PARAMETER", sp.Name);
            }
            // A CLR procedure gives "CREATE PROCEDURE <name> @a int AS EXTERNAL NAME ..." with the
            // parameter list not in parentheses; T-SQL procedures keep SMO's text.
            definition = p.ImplementationType == Smo.ImplementationType.SqlClr
                ? "CREATE PROCEDURE " + QualifiedName + " " + Sql2005Module.Parameters(parameters) + Sql2005Module.ExternalName(p.AssemblyName, p.ClassName, p.MethodName)
                : Sql2005Module.Definition(p.TextHeader, p.TextBody);
            ReadExProperties(p, "PROCEDURE", Name, null, null);
        }

        public ICollection Parameters { get { return parameters; } }

        internal override void Script(StringBuilder sb)
        {
            sb.Append(definition);
        }
    }

    /// <summary>
    /// A user-defined function; a table-valued or inline one has columns.
    /// </summary>
    public class Sql2005Function : SqlObject, ISql2005SchemaScopedObject
    {
        private readonly List<Sql2005Parameter> parameters = new List<Sql2005Parameter>();
        private readonly ColumnsCollection columns = new ColumnsCollection();
        private readonly string definition;

        internal Sql2005Function(Sql2005Database db, Smo.UserDefinedFunction f) : base("FUNCTION", f.Name, f.Schema)
        {
            Id = f.ID;
            IsSystemObject = f.IsSystemObject;
            foreach (Smo.UserDefinedFunctionParameter fp in f.Parameters)
            {
                parameters.Add(new Sql2005Parameter(db, this, fp));
                ReadExProperties(fp, "FUNCTION", Name, "PARAMETER", fp.Name);
            }
            // Scalar functions have no result columns; table-valued ones read theirs before the
            // CLR definition is built, because that definition scripts them.
            if (f.FunctionType != Smo.UserDefinedFunctionType.Scalar)
            {
                columns.Read(db, this, f.Columns);
            }
            if (f.ImplementationType == Smo.ImplementationType.SqlClr)
            {
                // A scalar CLR function with one parameter gives "CREATE FUNCTION <name> (@a type)
                // RETURNS " plus the return type text from Sql2005DataTypeInfo and then the
                // external name. Table-valued ones return TABLE with the column list in
                // parentheses.
                StringBuilder sb = new StringBuilder("CREATE FUNCTION " + QualifiedName + " (" + Sql2005Module.Parameters(parameters) + ") RETURNS ");
                if (f.FunctionType == Smo.UserDefinedFunctionType.Scalar)
                {
                    sb.Append(new Sql2005DataTypeInfo(db, f.DataType).Text);
                }
                else
                {
                    sb.Append("TABLE (");
                    columns.Script(sb);
                    sb.Append(")");
                }
                definition = sb.Append(Sql2005Module.ExternalName(f.AssemblyName, f.ClassName, f.MethodName)).ToString();
            }
            else
            {
                definition = Sql2005Module.Definition(f.TextHeader, f.TextBody);
            }
            ReadExProperties(f, "FUNCTION", Name, null, null);
        }

        public ICollection Parameters { get { return parameters; } }

        /// <summary>
        /// The columns of the table a table-valued function returns.
        /// </summary>
        public ColumnsCollection Columns { get { return columns; } }

        internal override void Script(StringBuilder sb)
        {
            sb.Append(definition);
        }
    }

    /// <summary>
    /// A default bound to columns or types.
    /// </summary>
    public class SqlDefault : SqlObject
    {
        /// <summary>
        /// Complete statement text supplied by the subclass; Script appends it as is.
        /// </summary>
        private readonly string definition;

        internal SqlDefault(string name, string schemaName, string definition) : base("DEFAULT", name, schemaName)
        {
            this.definition = definition;
        }

        internal override void Script(StringBuilder sb)
        {
            sb.Append(definition);
        }
    }

    /// <summary>
    /// A default (CREATE DEFAULT).
    /// </summary>
    public class Sql2005Default : SqlDefault, ISql2005SchemaScopedObject
    {
        /// <summary>
        /// SMO's header and body are passed on as the finished definition.
        /// </summary>
        internal Sql2005Default(Smo.Default d) : base(d.Name, d.Schema, Sql2005Module.Definition(d.TextHeader, d.TextBody))
        {
            Id = d.ID;
            CreateDate = d.CreateDate;
            ReadExProperties(d, "DEFAULT", Name, null, null);
        }

        public DateTime CreateDate { get; private set; }
    }

    /// <summary>
    /// A rule (CREATE RULE).
    /// </summary>
    public class Sql2005Rule : SqlObject, ISql2005SchemaScopedObject
    {
        private readonly string definition;

        internal Sql2005Rule(Smo.Rule r) : base("RULE", r.Name, r.Schema)
        {
            Id = r.ID;
            CreateDate = r.CreateDate;
            definition = Sql2005Module.Definition(r.TextHeader, r.TextBody);
            ReadExProperties(r, "RULE", Name, null, null);
        }

        public DateTime CreateDate { get; private set; }

        internal override void Script(StringBuilder sb)
        {
            sb.Append(definition);
        }
    }

    /// <summary>
    /// A synonym.
    /// </summary>
    public class Sql2005Synonym : SqlObject, ISql2005SchemaScopedObject
    {
        /// <summary>
        /// Dotted, quoted target name, built once in the constructor.
        /// </summary>
        private readonly string baseName;

        internal Sql2005Synonym(Smo.Synonym s) : base("SYNONYM", s.Name, s.Schema)
        {
            Id = s.ID;
            CreateDate = s.CreateDate;
            StringBuilder sb = new StringBuilder();
            foreach (string part in new string[] { s.BaseServer, s.BaseDatabase, s.BaseSchema })
            {
                // A part is written once it or an earlier part is non-empty, so leading empty
                // parts vanish while an inner empty one keeps its dot.
                if (!string.IsNullOrEmpty(part) || sb.Length > 0)
                {
                    sb.Append(string.IsNullOrEmpty(part) ? string.Empty : Quote(part)).Append('.');
                }
            }
            // An empty server, database D, an empty schema and object O give Quote(D)..Quote(O),
            // the database..object form; if all three parts are empty the result is just Quote(O).
            baseName = sb.Append(Quote(s.BaseObject)).ToString();
            ReadExProperties(s, "SYNONYM", Name, null, null);
        }

        public DateTime CreateDate { get; private set; }

        internal override void Script(StringBuilder sb)
        {
            sb.Append("CREATE SYNONYM ").Append(QualifiedName).Append(" FOR ").Append(baseName);
        }
    }

    /// <summary>
    /// An XML schema collection.
    /// </summary>
    public class Sql2005XmlSchemaCollection : SqlObject, ISql2005SchemaScopedObject
    {
        internal Sql2005XmlSchemaCollection(Smo.XmlSchemaCollection x) : base("XML SCHEMA COLLECTION", x.Name, x.Schema)
        {
            Id = x.ID;
            CreateDate = x.CreateDate;
            Definition = x.Text;
            ReadExProperties(x, "XML SCHEMA COLLECTION", Name, null, null);
        }

        public DateTime CreateDate { get; private set; }

        /// <summary>
        /// The XML schemas of the collection.
        /// </summary>
        public string Definition { get; private set; }

        internal override void Script(StringBuilder sb)
        {
            sb.Append("CREATE XML SCHEMA COLLECTION ").Append(QualifiedName).Append(" AS ").Append(Literal(Definition));
        }
    }

    /// <summary>
    /// A user-defined type: alias of a native type, CLR type (assembly type) or, from 2008, table type.
    /// </summary>
    public class Sql2005Type : SqlObject, ISql2005SchemaScopedObject
    {
        /// <summary>
        /// Set only by the CLR constructor to the quoted assembly and class; Script uses it only
        /// when IsAssemblyType is true.
        /// </summary>
        private readonly string externalName;

        internal Sql2005Type(Sql2005Database db, Smo.UserDefinedDataType t) : base("TYPE", t.Name, t.Schema)
        {
            Id = t.ID;
            NativeType = t.SystemType;
            MaxLength = t.MaxLength;
            GetCharTypeLength = t.Length;
            Precision = t.NumericPrecision;
            Scale = t.NumericScale;
            AllowNulls = t.Nullable;
            CollationName = t.Collation;
            // Bound defaults and rules are looked up by name in this database's lists, which loads
            // those lists if they are not yet read; a default that is not found leaves
            // BoundDefault null and BoundDefaultId 0.
            if (!string.IsNullOrEmpty(t.Default))
            {
                SqlObject d = db.Find(db.Defaults, t.Default, t.DefaultSchema);
                BoundDefault = d;
                BoundDefaultId = d == null ? 0 : d.Id;
            }
            if (!string.IsNullOrEmpty(t.Rule))
            {
                BoundRule = db.Find(db.Rules, t.Rule, t.RuleSchema);
            }
            ReadExProperties(t, "TYPE", Name, null, null);
        }

        /// <summary>
        /// CLR types set no precision, scale, collation or bound objects, so those keep their
        /// default values.
        /// </summary>
        internal Sql2005Type(Smo.UserDefinedType t) : base("TYPE", t.Name, t.Schema)
        {
            Id = t.ID;
            // For CLR types NativeType holds the type's own name, and Script writes the external
            // name instead of a base type.
            IsAssemblyType = true;
            NativeType = t.Name;
            MaxLength = t.MaxLength;
            AllowNulls = t.IsNullable;
            externalName = Quote(t.AssemblyName) + "." + Quote(t.ClassName);
            ReadExProperties(t, "TYPE", Name, null, null);
        }

        /// <summary>
        /// Table types have no base type, so NativeType holds a fixed label; CreateDate is set only
        /// by this constructor.
        /// </summary>
        internal Sql2005Type(Smo.UserDefinedTableType t) : base("TYPE", t.Name, t.Schema)
        {
            Id = t.ID;
            NativeType = "table type";
            MaxLength = t.MaxLength;
            AllowNulls = t.Nullable;
            CollationName = t.Collation;
            CreateDate = t.CreateDate;
            ReadExProperties(t, "TYPE", Name, null, null);
        }

        public string NativeType { get; private set; }
        public string CollationName { get; private set; }
        public bool IsAssemblyType { get; private set; }
        public bool AllowNulls { get; private set; }

        /// <summary>
        /// Length in bytes, -1 for (max).
        /// </summary>
        public int MaxLength { get; private set; }

        /// <summary>
        /// Length in characters.
        /// </summary>
        public int GetCharTypeLength { get; private set; }
        public int Precision { get; private set; }
        public int Scale { get; private set; }

        /// <summary>
        /// The bound default (<see cref="Sql2005Default"/>), or null.
        /// </summary>
        public object BoundDefault { get; private set; }
        public int BoundDefaultId { get; private set; }
        public SqlObject BoundRule { get; private set; }
        public DateTime CreateDate { get; private set; }

        internal override void Script(StringBuilder sb)
        {
            sb.Append("CREATE TYPE ").Append(QualifiedName);
            if (IsAssemblyType)
            {
                sb.Append(" EXTERNAL NAME ").Append(externalName);
                return;
            }
            // A (max) type with MaxLength -1 passes -1 as the length, and any other type passes
            // its character length, so the byte length itself is never written.
            sb.Append(" FROM ").Append(Sql2005DataTypeInfo.TypeText(NativeType, MaxLength == -1 ? -1 : GetCharTypeLength, Precision, Scale))
                .Append(AllowNulls ? " NULL" : " NOT NULL");
        }
    }

    /// <summary>
    /// A user-defined type of SQL Server 2008, table types among them.
    /// </summary>
    public class Sql2008Type : Sql2005Type
    {
        internal Sql2008Type(Sql2005Database db, Smo.UserDefinedDataType t) : base(db, t)
        {
        }

        internal Sql2008Type(Smo.UserDefinedType t) : base(t)
        {
        }

        /// <summary>
        /// The Sql2005Table wrapper built here is what Script writes between the parentheses.
        /// </summary>
        internal Sql2008Type(Sql2005Database db, Smo.UserDefinedTableType t) : base(t)
        {
            IsTableType = true;
            TableTypeObject = new Sql2005Table(db, t);
        }

        public bool IsTableType { get; private set; }

        /// <summary>
        /// The columns, keys and indexes of a table type.
        /// </summary>
        public Sql2005Table TableTypeObject { get; private set; }

        internal override void Script(StringBuilder sb)
        {
            // Alias and CLR types script as in the base class.
            if (!IsTableType)
            {
                base.Script(sb);
                return;
            }
            // Gives "CREATE TYPE <name> AS TABLE", then the body from the table wrapper between
            // parentheses on their own lines.
            sb.Append("CREATE TYPE ").Append(QualifiedName).Append(" AS TABLE\r\n(\r\n");
            TableTypeObject.ScriptBody(sb);
            sb.Append("\r\n)");
        }
    }

    /// <summary>
    /// A file of an assembly.
    /// </summary>
    public class Sql2005AssemblyFile
    {
        internal Sql2005AssemblyFile(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// A CLR assembly.
    /// </summary>
    public class Sql2005Assembly : SqlObject
    {
        /// <summary>
        /// File names in SMO order; Script uses the first one after FROM.
        /// </summary>
        private readonly List<Sql2005AssemblyFile> files = new List<Sql2005AssemblyFile>();
        private readonly Smo.AssemblySecurityLevel securityLevel;

        internal Sql2005Assembly(Smo.SqlAssembly a) : base("ASSEMBLY", a.Name, null)
        {
            Id = a.ID;
            IsSystemObject = a.IsSystemObject;
            CreateDate = a.CreateDate;
            IsVisible = a.IsVisible;
            OwningPrincipalName = a.Owner;
            securityLevel = a.AssemblySecurityLevel;
            foreach (Smo.SqlAssemblyFile f in a.SqlAssemblyFiles)
            {
                files.Add(new Sql2005AssemblyFile(f.Name));
            }
            ReadExProperties(a, null, null, null, null);
        }

        public DateTime CreateDate { get; private set; }
        public bool IsVisible { get; private set; }
        public string OwningPrincipalName { get; private set; }
        public ICollection Files { get { return files; } }

        internal override void Script(StringBuilder sb)
        {
            sb.Append("CREATE ASSEMBLY ").Append(QualifiedName);
            // AUTHORIZATION is added only when an owner is known.
            if (!string.IsNullOrEmpty(OwningPrincipalName))
            {
                sb.Append(" AUTHORIZATION ").Append(Quote(OwningPrincipalName));
            }
            // With no files the assembly's own name is written after FROM. External becomes
            // EXTERNAL_ACCESS, and other levels are written as their enum name in upper case, so
            // Safe gives SAFE.
            sb.Append(" FROM ").Append(Literal(files.Count == 0 ? Name : files[0].Name)).Append(" WITH PERMISSION_SET = ")
                .Append(securityLevel == Smo.AssemblySecurityLevel.External ? "EXTERNAL_ACCESS" : securityLevel.ToString().ToUpperInvariant());
        }
    }
}
