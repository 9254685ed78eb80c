// Stands in for SMO's procedures, functions, parameters, types, synonyms, defaults, rules and DDL triggers, over the stand-in's catalog.
using System.Collections.Generic;

namespace Microsoft.SqlServer.Management.Smo
{
    /// <summary>A stored procedure (CREATE PROCEDURE): its text as written and its parameters.</summary>
    public sealed partial class StoredProcedure : ScriptSchemaObjectBase
    {
        /// <summary>
        /// The constructor is internal in this stub, so code outside its assembly can't create a
        /// procedure, whereas SMO's StoredProcedure has public constructors.
        /// </summary>
        internal StoredProcedure()
        {
            Parameters = new StoredProcedureParameterCollection(this);
        }

        public Database Parent
        {
            get { return (Database)parent; }
        }

        public StoredProcedureParameterCollection Parameters { get; private set; }
        public string TextHeader { get; set; }
        public string TextBody { get; set; }
        public bool TextMode { get; set; } = true;
        public bool IsEncrypted { get; set; }
        public bool Recompile { get; set; }
        public bool IsSchemaBound { get; set; }
        public bool AnsiNullsStatus { get; set; }
        public bool QuotedIdentifierStatus { get; set; }
        public string Owner { get; set; }
        public ImplementationType ImplementationType { get; set; } = ImplementationType.TransactSql;
        public ExecutionContext ExecutionContext { get; set; } = ExecutionContext.Caller;
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string MethodName { get; set; }
    }

    /// <summary>A user-defined function (CREATE FUNCTION): scalar, inline or table-valued.</summary>
    public sealed partial class UserDefinedFunction : ScriptSchemaObjectBase
    {
        /// <summary>
        /// The constructor is internal in this stub, so code outside its assembly can't create a
        /// function, whereas SMO's UserDefinedFunction has public constructors.
        /// </summary>
        internal UserDefinedFunction()
        {
            Parameters = new UserDefinedFunctionParameterCollection(this);
            Columns = new ColumnCollection(this);
            Checks = new CheckCollection(this);
            Indexes = new IndexCollection(this);
        }

        public Database Parent
        {
            get { return (Database)parent; }
        }

        public UserDefinedFunctionParameterCollection Parameters { get; private set; }

        /// <summary>The columns of the table a table-valued function returns.</summary>
        public ColumnCollection Columns { get; private set; }

        public CheckCollection Checks { get; private set; }
        public IndexCollection Indexes { get; private set; }
        public UserDefinedFunctionType FunctionType { get; set; }

        /// <summary>The type a scalar function returns.</summary>
        public DataType DataType { get; set; }

        public string TableVariableName { get; set; }
        public string TextHeader { get; set; }
        public string TextBody { get; set; }
        public bool TextMode { get; set; } = true;
        public bool IsSchemaBound { get; set; }
        public bool IsEncrypted { get; set; }
        public bool ReturnsNullOnNullInput { get; set; }
        public bool AnsiNullsStatus { get; set; }
        public bool QuotedIdentifierStatus { get; set; }
        public ImplementationType ImplementationType { get; set; } = ImplementationType.TransactSql;
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string MethodName { get; set; }
    }

    /// <summary>A parameter of a procedure or function.</summary>
    public partial class Parameter : ScriptNameObjectBase
    {
        public DataType DataType { get; set; }
        public string DefaultValue { get; set; }
        public bool IsReadOnly { get; set; }
    }

    public sealed partial class StoredProcedureParameter : Parameter
    {
        public bool IsOutputParameter { get; set; }
    }

    public sealed partial class UserDefinedFunctionParameter : Parameter
    {
    }

    /// <summary>A default or rule (CREATE DEFAULT / CREATE RULE).</summary>
    public abstract partial class DefaultRuleBase : ScriptSchemaObjectBase
    {
        public string TextHeader { get; set; }
        public string TextBody { get; set; }
        public bool TextMode { get; set; } = true;
    }

    public sealed partial class Default : DefaultRuleBase
    {
    }

    public sealed partial class Rule : DefaultRuleBase
    {
    }

    /// <summary>A synonym (CREATE SYNONYM) and the object it names.</summary>
    public sealed partial class Synonym : ScriptSchemaObjectBase
    {
        public string BaseServer { get; set; }
        public string BaseDatabase { get; set; }
        public string BaseSchema { get; set; }
        public string BaseObject { get; set; }
        public SynonymBaseType BaseType { get; internal set; }

        /// <summary>
        /// This stub always gives true, whereas SMO reads whether the synonym is schema-owned from
        /// the server.
        /// </summary>
        public bool IsSchemaOwned
        {
            get { return true; }
        }
    }

    /// <summary>An alias type (CREATE TYPE ... FROM).</summary>
    public sealed partial class UserDefinedDataType : ScriptSchemaObjectBase
    {
        public string SystemType { get; set; }
        public int Length { get; set; }
        public short MaxLength { get; internal set; }
        public int NumericPrecision { get; set; }
        public int NumericScale { get; set; }
        public bool Nullable { get; set; } = true;
        public string Default { get; set; }
        public string DefaultSchema { get; set; }
        public string Rule { get; set; }
        public string RuleSchema { get; set; }
        public string Collation { get; internal set; }
        public bool AllowIdentity { get; internal set; }
        public bool VariableLength { get; internal set; }

        /// <summary>
        /// This stub always gives true, whereas SMO reads whether the alias type is schema-owned
        /// from the server.
        /// </summary>
        public bool IsSchemaOwned
        {
            get { return true; }
        }
    }

    /// <summary>A table type (CREATE TYPE ... AS TABLE).</summary>
    public sealed partial class UserDefinedTableType : TableViewTableTypeBase
    {
        /// <summary>
        /// The constructor is internal in this stub, so code outside its assembly can't create a
        /// table type, whereas SMO's UserDefinedTableType has public constructors.
        /// </summary>
        internal UserDefinedTableType()
        {
            Checks = new CheckCollection(this);
        }

        public CheckCollection Checks { get; private set; }
        public bool Nullable { get; set; }
        public bool IsUserDefined { get; set; } = true;
        public short MaxLength { get; internal set; } = -1;
        public string Collation { get; internal set; }

        /// <summary>
        /// This stub always gives true, whereas SMO reads whether the table type is schema-owned
        /// from the server.
        /// </summary>
        public bool IsSchemaOwned
        {
            get { return true; }
        }
    }

    /// <summary>An XML schema collection (CREATE XML SCHEMA COLLECTION).</summary>
    public sealed partial class XmlSchemaCollection : ScriptSchemaObjectBase
    {
        public string Text { get; set; }
    }

    /// <summary>A DDL trigger (CREATE TRIGGER ... ON DATABASE | ALL SERVER): its text as written.</summary>
    public abstract partial class DdlTriggerBase : ScriptNameObjectBase
    {
        public bool IsEnabled { get; set; } = true;
        public bool IsEncrypted { get; set; }
        public bool NotForReplication { get; set; }
        public bool AnsiNullsStatus { get; set; }
        public bool QuotedIdentifierStatus { get; set; }
        public string TextHeader { get; set; }
        public string TextBody { get; set; }
        public bool TextMode { get; set; } = true;
        public ImplementationType ImplementationType { get; set; } = ImplementationType.TransactSql;
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string MethodName { get; set; }

        public string Text
        {
            get { return TextHeader + TextBody; }
        }

        public int BodyStartIndex
        {
            get { return TextHeader == null ? 0 : TextHeader.Length; }
        }
    }

    public sealed partial class DatabaseDdlTrigger : DdlTriggerBase
    {
        public DatabaseDdlTriggerEventSet DdlTriggerEvents { get; set; } = new DatabaseDdlTriggerEventSet();
    }

    public sealed partial class ServerDdlTrigger : DdlTriggerBase
    {
        public ServerDdlTriggerEventSet DdlTriggerEvents { get; set; } = new ServerDdlTriggerEventSet();
    }

    /// <summary>The events (CREATE_TABLE, DDL_TABLE_EVENTS, ...) a DDL trigger fires on.</summary>
    public abstract partial class EventSetBase
    {
        internal readonly List<string> events = new List<string>();

        public override string ToString()
        {
            return string.Join(", ", events);
        }
    }

    public sealed partial class DatabaseDdlTriggerEventSet : EventSetBase
    {
    }

    public sealed partial class ServerDdlTriggerEventSet : EventSetBase
    {
    }

    public sealed partial class ServerDdlTriggerCollection : SimpleObjectCollectionBase<ServerDdlTrigger, Server>
    {
        internal ServerDdlTriggerCollection(Server parent) : base(parent) { }
    }

    public sealed partial class StoredProcedureParameterCollection : SimpleObjectCollectionBase<StoredProcedureParameter, StoredProcedure>
    {
        internal StoredProcedureParameterCollection(StoredProcedure parent) : base(parent) { }
    }

    public sealed partial class UserDefinedFunctionParameterCollection : SimpleObjectCollectionBase<UserDefinedFunctionParameter, UserDefinedFunction>
    {
        internal UserDefinedFunctionParameterCollection(UserDefinedFunction parent) : base(parent) { }
    }
}
