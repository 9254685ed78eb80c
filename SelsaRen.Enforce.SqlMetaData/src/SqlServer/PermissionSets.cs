/*
 * Defines the server, object and database permission values as enums, and bit sets indexed by the
 * object and database enums. Each set sizes its storage to its enum's member count and sets one
 * bit per value given. CreateFromSmo starts from an empty set and lets PermissionSetValues.Read
 * copy SMO's flags by matching property names through reflection. PermissionEnumToString turns a
 * bit index back into a T-SQL name through Enum.GetName and ToSql. Because the bit index is the
 * enum value, these enums rely on implicit values running from 0.
 */
using System;
using System.Text;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// One server permission, as ServerPermissionSet takes it.
    /// </summary>
    public sealed class ServerPermission
    {
        /// <summary>
        /// Set once by the constructor and only read afterwards.
        /// </summary>
        private readonly ServerPermissionSetValue value;

        public ServerPermission(ServerPermissionSetValue aValue)
        {
            value = aValue;
        }

        public ServerPermissionSetValue Value
        {
            get { return value; }
        }
    }

    public enum ServerPermissionSetValue
    {
        AdministerBulkOperations, AlterAnyConnection, AlterAnyCredential, AlterAnyDatabase, AlterAnyEndpoint,
        AlterAnyEventNotification, AlterAnyLinkedServer, AlterAnyLogin, AlterResources, AlterServerState,
        AlterSettings, AlterTrace, AuthenticateServer, ConnectSql, ControlServer, CreateAnyDatabase,
        CreateDdlEventNotification, CreateEndpoint, CreateTraceEventNotification, ExternalAccessAssembly,
        Shutdown, UnsafeAssembly, ViewAnyDatabase, ViewAnyDefinition, ViewServerState
    }

    /// <summary>
    /// Read matches each member name to a property of SMO's ObjectPermissionSet. A member with no
    /// property of the same name finds no flag, and its bit stays unset.
    /// </summary>
    public enum ObjectPermissionSetValue
    {
        Alter, Connect, Control, Delete, Execute, Impersonate, Insert, Receive, References, Select, Send,
        TakeOwnership, Update, ViewDefinition, ViewChangeTracking
    }

    /// <summary>
    /// Same rule as the object values: member names are matched to SMO's DatabasePermissionSet
    /// properties, and values are bit indexes.
    /// </summary>
    public enum DatabasePermissionSetValue
    {
        Alter, AlterAnyApplicationRole, AlterAnyAssembly, AlterAnyAsymmetricKey, AlterAnyCertificate,
        AlterAnyContract, AlterAnyDatabaseAudit, AlterAnyDatabaseDdlTrigger, AlterAnyDatabaseEventNotification,
        AlterAnyDataspace, AlterAnyFulltextCatalog, AlterAnyMessageType, AlterAnyRemoteServiceBinding, AlterAnyRole,
        AlterAnyRoute, AlterAnySchema, AlterAnyService, AlterAnySymmetricKey, AlterAnyUser, Authenticate,
        BackupDatabase, BackupLog, Checkpoint, Connect, ConnectReplication, Control, CreateAggregate, CreateAssembly,
        CreateAsymmetricKey, CreateCertificate, CreateContract, CreateDatabase, CreateDatabaseDdlEventNotification,
        CreateDefault, CreateFulltextCatalog, CreateFunction, CreateMessageType, CreateProcedure, CreateQueue,
        CreateRemoteServiceBinding, CreateRole, CreateRoute, CreateRule, CreateSchema, CreateService,
        CreateSymmetricKey, CreateSynonym, CreateTable, CreateType, CreateView, CreateXmlSchemaCollection, Delete,
        Execute, Insert, References, Select, Showplan, SubscribeQueryNotifications, TakeOwnership, Update,
        ViewDatabaseState, ViewDefinition
    }

    /// <summary>
    /// Permissions on an object (table, view, procedure...), one bit per ObjectPermissionSetValue.
    /// </summary>
    public sealed class ObjectPermissionSet : PermissionSetBase
    {
        /// <summary>
        /// Calling it with no arguments gives an empty set of 15 bits. For example, (Select,
        /// Update) sets bits 9 and 12. A repeated value sets the same bit again.
        /// </summary>
        public ObjectPermissionSet(params ObjectPermissionSetValue[] permissions)
            : base(Enum.GetValues(typeof(ObjectPermissionSetValue)).Length)
        {
            foreach (ObjectPermissionSetValue permission in permissions)
                Storage[(int)permission] = true;
        }

        internal override string PermissionEnumToString(int permCode)
        {
            // The bit index is mapped back to its member name, e.g. 13 gives ViewDefinition and
            // then "VIEW DEFINITION".
            return PermissionSetValues.ToSql(Enum.GetName(typeof(ObjectPermissionSetValue), permCode));
        }

        internal static ObjectPermissionSet CreateFromSmo(Microsoft.SqlServer.Management.Smo.ObjectPermissionSet smoSet)
        {
            // Created with no values, so only the flags Read finds set in SMO's set end up on.
            ObjectPermissionSet permSet = new ObjectPermissionSet();
            PermissionSetValues.Read(smoSet, typeof(ObjectPermissionSetValue), permSet);
            return permSet;
        }
    }

    /// <summary>
    /// Permissions on a database, one bit per DatabasePermissionSetValue.
    /// </summary>
    public sealed class DatabasePermissionSet : PermissionSetBase
    {
        public DatabasePermissionSet(params DatabasePermissionSetValue[] permissions)
            : base(Enum.GetValues(typeof(DatabasePermissionSetValue)).Length)
        {
            foreach (DatabasePermissionSetValue permission in permissions)
                Storage[(int)permission] = true;
        }

        /// <summary>
        /// Same mapping as the object set, e.g. ViewDatabaseState gives "VIEW DATABASE STATE".
        /// </summary>
        internal override string PermissionEnumToString(int permCode)
        {
            return PermissionSetValues.ToSql(Enum.GetName(typeof(DatabasePermissionSetValue), permCode));
        }

        internal static DatabasePermissionSet CreateFromSmo(Microsoft.SqlServer.Management.Smo.DatabasePermissionSet smoSet)
        {
            // Created empty, so the result holds exactly what Read copies from SMO.
            DatabasePermissionSet permSet = new DatabasePermissionSet();
            PermissionSetValues.Read(smoSet, typeof(DatabasePermissionSetValue), permSet);
            return permSet;
        }
    }

    internal static class PermissionSetValues
    {
        /// <summary>
        /// Sets the bit of each permission whose flag of the same name is set in SMO's set.
        /// </summary>
        internal static void Read(object smoSet, Type valuesEnum, PermissionSetBase permSet)
        {
            // Enum.GetValues yields boxed members. Their ToString gives the name to look up, and
            // the (int) unbox gives the bit index.
            foreach (object value in Enum.GetValues(valuesEnum))
            {
                // GetProperty returns null when SMO's type has no property of that name, and the
                // check below then skips it. A property that exists but does not hold a bool makes
                // the cast throw.
                System.Reflection.PropertyInfo flag = smoSet.GetType().GetProperty(value.ToString());
                if (flag != null && (bool)flag.GetValue(smoSet, null))
                    permSet.Storage[(int)value] = true;
            }
        }

        /// <summary>
        /// The T-SQL name of a permission, e.g. AlterAnyUser gives ALTER ANY USER.
        /// </summary>
        internal static string ToSql(string name)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in name)
            {
                // A space goes before every capital except the first, so a run of capitals would
                // be split letter by letter. For example, CreateDdlEventNotification gives "CREATE
                // DDL EVENT NOTIFICATION".
                if (char.IsUpper(c) && sb.Length > 0)
                    sb.Append(' ');
                // Invariant upper-casing keeps the result the same under any current culture.
                sb.Append(char.ToUpperInvariant(c));
            }
            return sb.ToString();
        }
    }
}
