/*
 * Defines the database-level DDL events as an enum and a set that turns SMO's trigger event list
 * into bits of that enum. DatabaseDdlTriggerEventSet gives EventSetBase the enum type, then splits
 * SMO's text for the set at commas and hands each name to Parse.
 */
namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Database-level DDL events, one bit each in DatabaseEventSet and DatabaseDdlTriggerEventSet;
    /// the values run from 0 without gaps.
    /// </summary>
    public enum DatabaseEventValues
    {
        /// <summary>
        /// Values are implicit, so adding a member anywhere but at the end shifts the value, and so
        /// the bit, of every member after it.
        /// </summary>
        AddRoleMember, AlterApplicationRole, AlterAssembly, AlterAuthorizationDatabase, AlterCertificate,
        AlterFunction, AlterIndex, AlterMessageType, AlterPartitionFunction, AlterPartitionScheme, AlterProcedure,
        AlterQueue, AlterRemoteServiceBinding, AlterRole, AlterRoute, AlterSchema, AlterService, AlterTable,
        AlterTrigger, AlterUser, AlterView, AlterXmlSchemaCollection, BrokerQueueDisabled, CreateApplicationRole,
        CreateAssembly, CreateCertificate, CreateContract, CreateEventNotification, CreateFunction, CreateIndex,
        CreateMessageType, CreatePartitionFunction, CreatePartitionScheme, CreateProcedure, CreateQueue,
        CreateRemoteServiceBinding, CreateRole, CreateRoute, CreateSchema, CreateService, CreateStatistics,
        CreateSynonym, CreateTable, CreateTrigger, CreateType, CreateUser, CreateView, CreateXmlIndex,
        CreateXmlSchemaCollection, DenyDatabase, DropApplicationRole, DropAssembly, DropCertificate, DropContract,
        DropDatabase, DropEventNotification, DropFunction, DropIndex, DropMessageType, DropPartitionFunction,
        DropPartitionScheme, DropProcedure, DropQueue, DropRemoteServiceBinding, DropRole, DropRoleMember, DropRoute,
        DropSchema, DropService, DropStatistics, DropSynonym, DropTable, DropTrigger, DropType, DropUser, DropView,
        DropXmlSchemaCollection, GrantDatabase, QueueActivation, RevokeDatabase, UpdateStatistics
    }

    /// <summary>
    /// The database events that fire a database DDL trigger.
    /// </summary>
    public sealed class DatabaseDdlTriggerEventSet : EventSetBase
    {
        /// <summary>
        /// Takes the events SMO's set lists, e.g. "CREATE_TABLE, DROP_TABLE".
        /// </summary>
        internal DatabaseDdlTriggerEventSet(Microsoft.SqlServer.Management.Smo.DatabaseDdlTriggerEventSet smoSet)
            : base(typeof(DatabaseEventValues))
        {
            // Splitting at ',' leaves the space after each comma on the next name, e.g. "
            // DROP_TABLE" from "CREATE_TABLE, DROP_TABLE", so each piece is trimmed before Parse.
            foreach (string eventName in smoSet.ToString().Split(','))
                Parse(eventName.Trim());
        }
    }
}
