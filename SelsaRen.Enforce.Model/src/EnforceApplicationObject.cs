/*
 * Maps SQL object scopes to the classes that model them and to the closed GenericEnforceRule types
 * that check them, and passes hierarchy, naming and schema lookups through to the
 * SqlMetaData.Enforce base class. Every member is static, so the state that Init sets and the
 * ShowDefaultSchemaQualification flag are shared by all callers rather than held per instance.
 * GetMetaDataObjectType and GetEnforceRuleTypeFor are two parallel switches over
 * SqlObjectTypeScope; server objects map to the same class in both, but statement scopes are
 * listed only in the rule switch and reach the metadata switch through Statement.GetTypeByScope.
 * The remaining members are thin wrappers that add null handling or a one-level parent fallback
 * around the base's internal helpers.
 */
using SelsaRen.Enforce.SqlMetaData;
using System;
using System.Windows.Forms;

namespace SelsaRen.Enforce.Model {

    /// <summary>
    /// Deriving from SqlMetaData.Enforce lets the static members below call the base's Initialize,
    /// GetDisplayNameInternal, GetNameForGridInternal and UseDefaultSchemaQualification without
    /// qualifying them. Being sealed with only static members, the class serves as a single entry
    /// point over those helpers and is not meant to be extended.
    /// </summary>
    public sealed class EnforceApplicationObject : SqlMetaData.Enforce {

        #region Initialization...

        /// <summary>
        /// Sets the active object and the active rule through the base class. This must run before
        /// any lookup that depends on that state.
        /// </summary>
        public static void Init(IRuledObjectBase activeObject, IRuleProvider activeRule) {
            // Both arguments are passed on unchanged and nothing is checked here, so null handling
            // and any replacement of earlier state are left to the base's Initialize.
            Initialize(activeObject, activeRule);
        }

        /// <summary>
        /// Resolves the rule type from the object's own scope. A null object throws here, because
        /// SqlObjectType is read before any check.
        /// </summary>
        public static Type GetEnforceRuleTypeFor(IRuledObjectBase anObject)
        {
            // The object's scope is passed to the scope overload below, so an object whose scope
            // is not listed in that switch yields null rather than an exception.
            return GetEnforceRuleTypeFor(anObject.SqlObjectType);
        }

        /// <summary>
        /// Maps a scope to the class that holds metadata for objects of that kind. Server objects
        /// and script containers are listed explicitly; every other scope is resolved through the
        /// statement lookup in the default branch.
        /// </summary>
        public static Type GetMetaDataObjectType(SqlObjectTypeScope anObjectTypeValue)
        {
            // Stays null until a case assigns it. On the default branch it is null if the
            // statement lookup throws, and also if that lookup itself returns null.
            Type retVal = null;

            // Worked case: a Queue scope matches the Queue case, sets retVal to
            // Broker.ServiceQueue and returns it. A SelectStatement scope matches no case, falls
            // to default and returns whatever Statement.GetTypeByScope gives.
            switch (anObjectTypeValue)
            {
                case SqlObjectTypeScope.Server:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Server);
                    break;
                case SqlObjectTypeScope.Database:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Database);
                    break;
                case SqlObjectTypeScope.ApplicationRole:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.ApplicationRole);
                    break;
                case SqlObjectTypeScope.AsymmetricKey:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.AsymmetricKey);
                    break;
                // The Assembly scope maps to the SqlAssembly class, not to a class named Assembly.
                // The rule switch below uses the same SqlAssembly class, so change both together.
                case SqlObjectTypeScope.Assembly:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.SqlAssembly);
                    break;
                case SqlObjectTypeScope.Certificate:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Certificate);
                    break;
                case SqlObjectTypeScope.Check:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Check);
                    break;
                case SqlObjectTypeScope.Column:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Column);
                    break;
                // Contract, MessageType, Queue, RemoteServiceBinding, Route and Service all
                // resolve to classes in the Broker sub-namespace, and several of those class names
                // differ from their scope names: Contract gives ServiceContract, Route gives
                // ServiceRoute and Service gives BrokerService.
                case SqlObjectTypeScope.Contract:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Broker.ServiceContract);
                    break;
                case SqlObjectTypeScope.Credential:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Credential);
                    break;
                case SqlObjectTypeScope.DatabaseDdlTrigger:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.DatabaseDdlTrigger);
                    break;
                case SqlObjectTypeScope.DatabaseRole:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.DatabaseRole);
                    break;
                case SqlObjectTypeScope.Default:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Default);
                    break;               
                case SqlObjectTypeScope.Endpoint:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Endpoint);
                    break;                              
                case SqlObjectTypeScope.EventNotification:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.EventNotification);
                    break;                  
                case SqlObjectTypeScope.ForeignKey:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.ForeignKey);
                    break;
                case SqlObjectTypeScope.FullTextCatalog:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.FullTextCatalog);
                    break;
                case SqlObjectTypeScope.FullTextStoplist:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.FullTextStoplist);
                    break;
                case SqlObjectTypeScope.Index:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Index);
                    break;
                case SqlObjectTypeScope.Login:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Login);
                    break;
                case SqlObjectTypeScope.MessageType:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Broker.MessageType);
                    break;
                case SqlObjectTypeScope.PartitionFunction:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.PartitionFunction);
                    break;
                case SqlObjectTypeScope.PartitionScheme:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.PartitionScheme);
                    break;
                // A primary key has no type of its own and is treated as an Index, so metadata for
                // primary keys and plain indexes is the same type; GetEnforceRuleTypeFor maps both
                // to the same rule type to stay consistent.
                case SqlObjectTypeScope.PrimaryKey:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Index);
                    break;
                case SqlObjectTypeScope.Queue:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Broker.ServiceQueue);
                    break;
                case SqlObjectTypeScope.RemoteServiceBinding:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Broker.RemoteServiceBinding);
                    break;
                case SqlObjectTypeScope.Route:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Broker.ServiceRoute);
                    break;
                case SqlObjectTypeScope.Rule:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Rule);
                    break;
                case SqlObjectTypeScope.Schema:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Schema);
                    break;
                case SqlObjectTypeScope.ServerDdlTrigger:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.ServerDdlTrigger);
                    break;
                case SqlObjectTypeScope.ServerRole:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.ServerRole);
                    break;
                case SqlObjectTypeScope.Service:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Broker.BrokerService);
                    break;
                case SqlObjectTypeScope.Statistic:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Statistic);
                    break;
                case SqlObjectTypeScope.StoredProcedure:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.StoredProcedure);
                    break;
                // The two parameter scopes fall through to one class, so a Parameter type on its
                // own does not tell which kind of parameter it came from.
                case SqlObjectTypeScope.StoredProcedureParameter:
                case SqlObjectTypeScope.UserDefinedFunctionParameter:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Parameter);
                    break;
                case SqlObjectTypeScope.SymmetricKey:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.SymmetricKey);
                    break;
                case SqlObjectTypeScope.Synonym:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Synonym);
                    break;
                case SqlObjectTypeScope.Table:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Table);
                    break;
                case SqlObjectTypeScope.Trigger:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.Trigger);
                    break;
                case SqlObjectTypeScope.User:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.User);
                    break;
                case SqlObjectTypeScope.UserDefinedDataType:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.UserDefinedDataType);
                    break;
                case SqlObjectTypeScope.UserDefinedTableType:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.UserDefinedTableType);
                    break;
                case SqlObjectTypeScope.UserDefinedFunction:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.UserDefinedFunction);
                    break;
                case SqlObjectTypeScope.View:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.View);
                    break;
                case SqlObjectTypeScope.XmlSchemaCollection:
                    retVal = typeof(SelsaRen.Enforce.SqlServer.XmlSchemaCollection);
                    break;
                // SQLScript and SQLBatch are the only script-side scopes with explicit cases here;
                // every other script scope relies on the default lookup.
                case SqlObjectTypeScope.SQLScript:
                    retVal = typeof(SelsaRen.Enforce.SqlScript.SQLScript);
                    break;
                case SqlObjectTypeScope.SQLBatch:
                    retVal = typeof(SelsaRen.Enforce.SqlScript.Batch);
                    break;
                // Every scope without its own case goes to the statement lookup, and any exception
                // it throws is swallowed, so an unmapped scope yields null rather than an error;
                // callers must check for null.
                default:
                    // The try block covers only the lookup call, and the empty catch block
                    // discards the exception and all of its detail, so when a scope is missing
                    // from the lookup the caller only ever sees null.
                    try {
                        // Statement scopes such as SelectStatement or InsertStatement have no case
                        // in this switch, so their metadata type comes only from this lookup.
                        retVal = SelsaRen.Enforce.SqlScript.Statement.GetTypeByScope(anObjectTypeValue);
                    }
                    catch { }
                    // Reached whether or not the lookup threw, so control always reaches the
                    // single return below.
                    break;
            }

            // Server scopes and the two script containers always return a type here; any other
            // scope may return null.
            return retVal;
        }

        /// <summary>
        /// Maps a scope to the closed GenericEnforceRule type for its object class. There is no
        /// default case, so any scope not listed here returns null, and callers must handle that.
        /// </summary>
        public static Type GetEnforceRuleTypeFor(SqlObjectTypeScope typeScope) {
            // This stays null for any scope without a case below, because the switch has no
            // default to raise an error or to fall back on another lookup.
            Type retVal = null;

            // Each case should use the same object class that GetMetaDataObjectType returns for
            // that scope, so that a rule type and the objects it checks agree; when adding a
            // scope, update both switches together.
            switch (typeScope) {
                //SQL Objects
                case SqlObjectTypeScope.Server:
                    // typeof on a closed generic only yields a Type object. No rule instance is
                    // created, and the type's static constructor is not run by this call.
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Server>);
                    break;

                // The Server and Database cases sit apart from the rest but behave exactly like
                // the other server-object cases.
                case SqlObjectTypeScope.Database:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Database>);
                    break;

                case SqlObjectTypeScope.ApplicationRole:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.ApplicationRole>);
                    break;
                case SqlObjectTypeScope.Assembly:
                    // As in GetMetaDataObjectType, the Assembly scope is paired with SqlAssembly
                    // rather than a class that shares the scope's name.
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.SqlAssembly>);
                    break;
                case SqlObjectTypeScope.AsymmetricKey:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.AsymmetricKey>);
                    break;
                case SqlObjectTypeScope.Certificate:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Certificate>);
                    break;
                case SqlObjectTypeScope.Check:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Check>);
                    break;
                case SqlObjectTypeScope.Column:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Column>);
                    break;
                case SqlObjectTypeScope.Contract:
                    // The Broker cases must name the same Broker classes that
                    // GetMetaDataObjectType returns for these scopes: ServiceContract,
                    // MessageType, ServiceQueue, RemoteServiceBinding, ServiceRoute and
                    // BrokerService.
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Broker.ServiceContract>);
                    break;
                case SqlObjectTypeScope.Credential:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Credential>);
                    break;
                case SqlObjectTypeScope.DatabaseDdlTrigger:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.DatabaseDdlTrigger>);
                    break;
                case SqlObjectTypeScope.DatabaseRole:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.DatabaseRole>);
                    break;
                case SqlObjectTypeScope.Default:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Default>);
                    break;
                case SqlObjectTypeScope.Endpoint:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Endpoint>);
                    break;
                case SqlObjectTypeScope.EventNotification:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.EventNotification>);
                    break;
                case SqlObjectTypeScope.ForeignKey:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.ForeignKey>);
                    break;
                case SqlObjectTypeScope.FullTextCatalog:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.FullTextCatalog>);
                    break;
                case SqlObjectTypeScope.FullTextStoplist:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.FullTextStoplist>);
                    break;
                case SqlObjectTypeScope.Index:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Index>);
                    break;
                case SqlObjectTypeScope.Login:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Login>);
                    break;
                case SqlObjectTypeScope.MessageType:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Broker.MessageType>);
                    break;
                // Queue appears before the partition cases here but after them in the metadata
                // switch; the order of cases has no effect on the result, but scanning the two
                // lists side by side needs care.
                case SqlObjectTypeScope.Queue:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Broker.ServiceQueue>);
                    break;
                case SqlObjectTypeScope.PartitionFunction:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.PartitionFunction>);
                    break;
                case SqlObjectTypeScope.PartitionScheme:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.PartitionScheme>);
                    break;
                // PrimaryKey reuses the Index rule type, matching GetMetaDataObjectType; rules
                // written for indexes therefore also apply to primary keys.
                case SqlObjectTypeScope.PrimaryKey:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Index>);
                    break;
                case SqlObjectTypeScope.RemoteServiceBinding:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Broker.RemoteServiceBinding>);
                    break;
                case SqlObjectTypeScope.Route:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Broker.ServiceRoute>);
                    break;
                case SqlObjectTypeScope.Rule:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Rule>);
                    break;
                case SqlObjectTypeScope.Schema:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Schema>);
                    break;
                case SqlObjectTypeScope.StoredProcedure:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.StoredProcedure>);
                    break;
                // Both parameter scopes share one rule type, in step with GetMetaDataObjectType.
                case SqlObjectTypeScope.StoredProcedureParameter:
                case SqlObjectTypeScope.UserDefinedFunctionParameter:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Parameter>);
                    break;
                case SqlObjectTypeScope.Table:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Table>);
                    break;
                case SqlObjectTypeScope.Trigger:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Trigger>);
                    break;
                case SqlObjectTypeScope.ServerDdlTrigger:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.ServerDdlTrigger>);
                    break;
                case SqlObjectTypeScope.ServerRole:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.ServerRole>);
                    break;
                case SqlObjectTypeScope.Service:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Broker.BrokerService>);
                    break;
                case SqlObjectTypeScope.Statistic:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Statistic>);
                    break;
                case SqlObjectTypeScope.SymmetricKey:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.SymmetricKey>);
                    break;
                case SqlObjectTypeScope.Synonym:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.Synonym>);
                    break;
                case SqlObjectTypeScope.User:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.User>);
                    break;
                case SqlObjectTypeScope.UserDefinedDataType:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.UserDefinedDataType>);
                    break;
                case SqlObjectTypeScope.UserDefinedTableType:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.UserDefinedTableType>);
                    break;
                case SqlObjectTypeScope.UserDefinedFunction:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.UserDefinedFunction>);
                    break;
                case SqlObjectTypeScope.View:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.View>);
                    break;
                case SqlObjectTypeScope.XmlSchemaCollection:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlServer.XmlSchemaCollection>);
                    break;

                //Script Objects
                case SqlObjectTypeScope.SQLScript:
                    // These two script container cases pair with the same SqlScript classes that
                    // GetMetaDataObjectType names explicitly.
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.SQLScript>);
                    break;
                case SqlObjectTypeScope.SQLBatch:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.Batch>);
                    break;
                // From here on, each scope has an explicit rule type, but in GetMetaDataObjectType
                // the same scopes go through Statement.GetTypeByScope. Whether the two agree
                // depends on that lookup, so adding a statement scope here alone does not give it
                // a metadata type.
                case SqlObjectTypeScope.SelectStatement:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.SelectStatement>);
                    break;
                case SqlObjectTypeScope.InsertStatement:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.InsertStatement>);
                    break;
                case SqlObjectTypeScope.UpdateStatement:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.UpdateStatement>);
                    break;
                case SqlObjectTypeScope.DeleteStatement:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.DeleteStatement>);
                    break;
                case SqlObjectTypeScope.MergeStatement:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.MergeStatement>);
                    break;
                case SqlObjectTypeScope.ExecStatement:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.ExecStatement>);
                    break;
                case SqlObjectTypeScope.CursorDeclare:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.CursorDeclare>);
                    break;
                case SqlObjectTypeScope.DynamicSQL:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.DynamicSQL>);
                    break;
                case SqlObjectTypeScope.ScriptError:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.ScriptError>);
                    break;
                case SqlObjectTypeScope.DeclareTable:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.DeclareTable>);
                    break;
                case SqlObjectTypeScope.CreateTable:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.CreateTable>);
                    break;
                case SqlObjectTypeScope.CreateProcedure:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.CreateProcedure>);
                    break;
                case SqlObjectTypeScope.CreateTrigger:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.CreateTrigger>);
                    break;
                case SqlObjectTypeScope.CreateFunction:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.CreateFunction>);
                    break;
                case SqlObjectTypeScope.CreateView:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.CreateView>);
                    break;
                case SqlObjectTypeScope.CallProc:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.CallProc>);
                    break;
                case SqlObjectTypeScope.Declaration:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.Declaration>);
                    break;
                case SqlObjectTypeScope.SetStatement:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.SetStatement>);
                    break;
                case SqlObjectTypeScope.AssignVarExpr:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.AssignVarExpr>);
                    break;
                case SqlObjectTypeScope.AlterTable:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.AlterTable>);
                    break;
                case SqlObjectTypeScope.DropStatement:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.DropStatement>);
                    break;
                case SqlObjectTypeScope.CreateIndex:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.CreateIndex>);
                    break;
                case SqlObjectTypeScope.CreateType:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.CreateType>);
                    break;
                // DMLStatement and DDLStatement have rule types of their own alongside the
                // specific statement scopes, so rules written for one of these do not by this
                // mapping apply to scopes such as InsertStatement or CreateTable.
                case SqlObjectTypeScope.DMLStatement:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.DMLStatement>);
                    break;
                case SqlObjectTypeScope.DDLStatement:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.DDLStatement>);
                    break;
                case SqlObjectTypeScope.TryCatchStatement:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.TryCatchStatement>);
                    break;
                case SqlObjectTypeScope.BeginTransaction:
                    // The BeginTransaction scope maps to TransactionStatement, a class whose name
                    // does not echo the scope name, so searching for the scope name alone will not
                    // find this class.
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.TransactionStatement>);
                    break;
                case SqlObjectTypeScope.RollbackStatement:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.RollbackStatement>);
                    break;
                case SqlObjectTypeScope.CommitStatement:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.CommitStatement>);
                    break;
                case SqlObjectTypeScope.IfElseStatement:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.IfElseStatement>);
                    break;
                case SqlObjectTypeScope.WhileStatement:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.WhileStatement>);
                    break;
                case SqlObjectTypeScope.PrintStatement:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.PrintStatement>);
                    break;
                case SqlObjectTypeScope.Raiserror:
                    // Raiserror, READTEXT, WRITETEXT, UPDATETEXT, GoTo and DBCC map to classes
                    // whose names add a Statement suffix to the scope name, so the class name has
                    // to be searched with that suffix.
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.RaiserrorStatement>);
                    break;
                case SqlObjectTypeScope.READTEXT:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.READTEXTStatement>);
                    break;
                case SqlObjectTypeScope.WRITETEXT:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.WRITETEXTStatement>);
                    break;
                case SqlObjectTypeScope.UPDATETEXT:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.UPDATETEXTStatement>);
                    break;
                case SqlObjectTypeScope.GoTo:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.GoToStatement>);
                    break;
                case SqlObjectTypeScope.SetUserStatement:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.SetUserStatement>);
                    break;
                case SqlObjectTypeScope.WaitforStatement:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.WaitforStatement>);
                    break;
                case SqlObjectTypeScope.DBCC:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.DBCCStatement>);
                    break;
                case SqlObjectTypeScope.LabelStatement:
                    retVal = typeof(GenericEnforceRule<SelsaRen.Enforce.SqlScript.LabelStatement>);
                    break;
            }

            // Every listed scope returns a closed GenericEnforceRule type; any other scope,
            // including one added to the enum later without a case here, returns null.
            return retVal;
        }
        #endregion

        /// <summary>
        /// Get the path of the object in the hierarchy
        /// </summary>
        /// <param name="obj">The IRuledObject whose path will be output</param>
        /// <returns>The path</returns>
        public static string GetPathForObject(IRuledObjectBase obj) {
            // Forwarded without a null check, unlike GetDisplayName, so a null argument gets
            // whatever the base helper does with it.
            return SqlMetaData.Enforce.GetPathForObjectInternal(obj);
        }

        /// <summary>
        /// Get the parent of the object in the hierarchy
        /// </summary>
        /// <param name="anObject">The IRuledObject whose parent will be output</param>
        /// <returns>The parent</returns>
        public static IRuledObjectBase GetParentFor(IRuledObjectBase anObject) {
            // GetSchemaName relies on this for its single-level fallback; a null result there
            // makes the `as` cast yield null and the schema become empty.
            return SqlMetaData.Enforce.GetParentForSqlObjectInternal(anObject);
        }

        /// <summary>
        /// The body is empty, so calling this never shows anything, whatever the topic id.
        /// </summary>
        public static void ShowHelpTopic(Control parent, string TopicId)
        {
        }

        /// <summary>
        /// Get the display name of the rule object
        /// </summary>
        /// <param name="obj">The rule object whose display name will be output</param>
        /// <returns>The display name of the rule object</returns>
        public static string GetDisplayName(IRuledObjectBase obj) {
            // Checking for null here keeps the base helper from ever seeing a null object and
            // gives callers an empty string they can display directly.
            if (obj == null) {
                return string.Empty;
            }

            // Always passes true, so GetDisplayName(x) gives the same result as GetDisplayName(x,
            // true); change this flag and every caller of the one-argument form changes with it.
            return GetDisplayNameInternal(obj, true);
        }

        /// <summary>
        /// Get the display name of the rule object
        /// </summary>
        /// <param name="obj">The rule object whose display name will be output</param>
        /// <param name="useParentForSubObjects">Sets to use the parent name for the sub objects</param>
        /// <returns>The display name of the rule object</returns>
        public static string GetDisplayName(IRuledObjectBase obj, bool useParentForSubObjects) {
            // Same null guard as the single-argument overload, so both forms return an empty
            // string for null whatever the flag is.
            if (obj == null) {
                return string.Empty;
            }

            // The flag is passed on unchanged; how it changes the name for sub-objects is decided
            // in the base helper.
            return GetDisplayNameInternal(obj, useParentForSubObjects);
        }

        /// <summary>
        /// A null sub-object gives an empty string, not an exception.
        /// </summary>
        internal static string GetNameForGrid(SelsaRen.Enforce.SqlServer.SqlServerSubObject obj)
        {
            if (obj == null)
                return string.Empty;

            // Only non-null sub-objects reach the base helper, which builds the grid name.
            return GetNameForGridInternal(obj);    
        }

        /// <summary>
        /// Takes the schema from the object itself if it carries one, and otherwise from its direct
        /// parent. Only one level is checked, so a grandparent's schema is never used.
        /// </summary>
        internal static string GetSchemaName(IRuledObjectBase obj)
        {
            // The `as` cast gives null instead of throwing when the object does not carry a
            // schema, which is what sends control to the parent lookup on the next lines.
            SelsaRen.Enforce.SqlServer.SchemaSqlObject schemaObject = obj as SqlServer.SchemaSqlObject;
            // Example: a column that is not itself a SchemaSqlObject gets its schema from its
            // parent if that parent is one; if the parent is a plain object, the result is empty.
            if (schemaObject == null)
                schemaObject = GetParentFor(obj) as SqlServer.SchemaSqlObject;

            // If neither the object nor its parent carries a schema, the result is an empty string
            // rather than null, so callers can concatenate it without a check.
            if (schemaObject == null)
                return string.Empty;

            // The value is returned exactly as stored on the schema object, which may itself be
            // null or empty.
            return schemaObject.Schema;
        }

        #region Properties...

        /// <summary>
        /// Gets or sets the value which indicates whether output should show default schema qualification
        /// </summary>
        public static bool ShowDefaultSchemaQualification {
            // Reads the flag kept in the base class, so every lookup that consults it sees the
            // same value.
            get {
                return UseDefaultSchemaQualification;
            }
            set {
                // Being static, a value set here changes the setting for all later callers in the
                // process, not only for the code that set it.
                UseDefaultSchemaQualification = value;
            }
        }

        #endregion
    }
}
