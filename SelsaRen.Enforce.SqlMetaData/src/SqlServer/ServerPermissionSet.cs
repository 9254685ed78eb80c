/*
 * Holds a set of server-level permission flags, one boolean slot per member of
 * ServerPermissionSetValue, and converts it to and from the SMO ServerPermissionSet and to
 * permission name text. The inherited Storage is the only state. The constructors, Add, Remove,
 * the + and - operators and the named properties all read or write it by casting an enum member to
 * an int index. Add and Remove change the set they are called on, while + and - build a new set
 * through the copy constructor and write only to that one. CreateFromSmo and ConvertToSmo walk the
 * same flags one by one in opposite directions.
 */
using System;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Adding a member to ServerPermissionSetValue enlarges Storage on its own, because the
    /// parameterless constructor counts the enum's members. The new flag still gets no property, no
    /// name in PermissionEnumToString and no SMO mapping until each of those is added by hand.
    /// </summary>
    public sealed class ServerPermissionSet : PermissionSetBase
    {
        /// <summary>
        /// Sizes Storage from the number of enum members. With N members the valid indexes run from
        /// 0 to N-1, so every cast of a member to an int in this class assumes the members are
        /// numbered from zero without gaps. A member with a value of N or more would index past the
        /// end.
        /// </summary>
        public ServerPermissionSet()
            : base(Enum.GetValues(typeof(ServerPermissionSetValue)).Length)
        {
        }

        /// <summary>
        /// Chains to the parameterless constructor so that Storage exists before the single slot
        /// for permission.Value is switched on. For example, passing a ConnectSql permission
        /// switches on only the ConnectSql slot.
        /// </summary>
        public ServerPermissionSet(ServerPermission permission)
            : this()
        {
            Storage[(int)permission.Value] = true;
        }

        /// <summary>
        /// Hands the source set to the base constructor, which decides how its slots are taken
        /// over. The + and - operators start from this constructor before changing one slot.
        /// </summary>
        public ServerPermissionSet(ServerPermissionSet permissionSet)
            : base(permissionSet)
        {
        }

        /// <summary>
        /// Each listed permission switches on its slot. Repeats are harmless, because setting a
        /// slot to true twice leaves it true. An empty argument list leaves the set as the
        /// parameterless constructor made it. An explicit null array makes the foreach throw
        /// NullReferenceException.
        /// </summary>
        public ServerPermissionSet(params ServerPermission[] permissions)
            : this()
        {
            foreach (ServerPermission perm in permissions)
            {
                Storage[(int)perm.Value] = true;
            }
        }

        /// <summary>
        /// Changes this set in place and returns it so that calls chain. For example,
        /// set.Add(a).Add(b) switches on both slots of the same object.
        /// </summary>
        public ServerPermissionSet Add(ServerPermission permission)
        {
            Storage[(int)permission.Value] = true;

            return this;
        }

        /// <summary>
        /// Clears the slot in place. Removing a permission that was never set leaves the set as it
        /// was. Returns this so that calls can chain with Add.
        /// </summary>
        public ServerPermissionSet Remove(ServerPermission permission)
        {
            Storage[(int)permission.Value] = false;

            return this;
        }

        /// <summary>
        /// Delegates to the base comparison. Overriding it here alongside == and != keeps all three
        /// operations, and GetHashCode, on one rule. Hashed collections need sets that compare
        /// equal to also hash the same.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Builds a new set with the copy constructor and clears one slot on it. The nested
        /// initializer indexes into the Storage that the constructor already created; it does not
        /// assign a new Storage. Unlike Remove, it writes to the newly built set rather than to the
        /// set it is called on.
        /// </summary>
        public static ServerPermissionSet operator -(ServerPermissionSet permissionSet,
            ServerPermission permission)
        {
            return new ServerPermissionSet(permissionSet) { Storage = { [(int)permission.Value] = false } };
        }

        /// <summary>
        /// Follows the same pattern as the minus operator, but switches the slot on. For example,
        /// set + p for a p already present gives a new set with that slot still true.
        /// </summary>
        public static ServerPermissionSet operator +(ServerPermissionSet permissionSet,
            ServerPermission permission)
        {
            return new ServerPermissionSet(permissionSet)
                { Storage = { [(int)permission.Value] = true } };
        }

        /// <summary>
        /// Checks the left side for null first, so p1.Equals is never called on a null reference.
        /// So null == null is true, null == set is false, and set == null is left to Equals.
        /// ReferenceEquals is used instead of p1 == null, because that comparison would call this
        /// operator again and recurse without end.
        /// </summary>
        public static bool operator ==(ServerPermissionSet p1, ServerPermissionSet p2)
        {
            if (ReferenceEquals(p1, null))
            {
                return ReferenceEquals(p2, null);
            }

            return p1.Equals(p2);
        }

        /// <summary>
        /// Defined as the negation of == so that the same null rules hold for both operators.
        /// </summary>
        public static bool operator !=(ServerPermissionSet p1, ServerPermissionSet p2)
        {
            return !(p1 == p2);
        }

        /// <summary>
        /// Each named property reads or writes the one Storage slot indexed by its enum member.
        /// Setting AdministerBulkOperations = true therefore has the same effect as Add with a
        /// permission whose Value is that member. The properties below all follow this pattern.
        /// </summary>
        public bool AdministerBulkOperations
        {
            get { return Storage[(int)ServerPermissionSetValue.AdministerBulkOperations]; }
            set { Storage[(int)ServerPermissionSetValue.AdministerBulkOperations] = value; }
        }

        public bool AlterAnyConnection
        {
            get { return Storage[(int)ServerPermissionSetValue.AlterAnyConnection]; }
            set { Storage[(int)ServerPermissionSetValue.AlterAnyConnection] = value; }
        }

        public bool AlterAnyCredential
        {
            get { return Storage[(int)ServerPermissionSetValue.AlterAnyCredential]; }
            set { Storage[(int)ServerPermissionSetValue.AlterAnyCredential] = value; }
        }

        public bool AlterAnyDatabase
        {
            get { return Storage[(int)ServerPermissionSetValue.AlterAnyDatabase]; }
            set { Storage[(int)ServerPermissionSetValue.AlterAnyDatabase] = value; }
        }

        public bool AlterAnyEndpoint
        {
            get { return Storage[(int)ServerPermissionSetValue.AlterAnyEndpoint]; }
            set { Storage[(int)ServerPermissionSetValue.AlterAnyEndpoint] = value; }
        }

        public bool AlterAnyEventNotification
        {
            get { return Storage[(int)ServerPermissionSetValue.AlterAnyEventNotification]; }
            set { Storage[(int)ServerPermissionSetValue.AlterAnyEventNotification] = value; }
        }

        public bool AlterAnyLinkedServer
        {
            get { return Storage[(int)ServerPermissionSetValue.AlterAnyLinkedServer]; }
            set { Storage[(int)ServerPermissionSetValue.AlterAnyLinkedServer] = value; }
        }

        public bool AlterAnyLogin
        {
            get { return Storage[(int)ServerPermissionSetValue.AlterAnyLogin]; }
            set { Storage[(int)ServerPermissionSetValue.AlterAnyLogin] = value; }
        }

        public bool AlterResources
        {
            get { return Storage[(int)ServerPermissionSetValue.AlterResources]; }
            set { Storage[(int)ServerPermissionSetValue.AlterResources] = value; }
        }

        public bool AlterServerState
        {
            get { return Storage[(int)ServerPermissionSetValue.AlterServerState]; }
            set { Storage[(int)ServerPermissionSetValue.AlterServerState] = value; }
        }

        public bool AlterSettings
        {
            get { return Storage[(int)ServerPermissionSetValue.AlterSettings]; }
            set { Storage[(int)ServerPermissionSetValue.AlterSettings] = value; }
        }

        public bool AlterTrace
        {
            get { return Storage[(int)ServerPermissionSetValue.AlterTrace]; }
            set { Storage[(int)ServerPermissionSetValue.AlterTrace] = value; }
        }

        public bool AuthenticateServer
        {
            get { return Storage[(int)ServerPermissionSetValue.AuthenticateServer]; }
            set { Storage[(int)ServerPermissionSetValue.AuthenticateServer] = value; }
        }

        public bool ConnectSql
        {
            get { return Storage[(int)ServerPermissionSetValue.ConnectSql]; }
            set { Storage[(int)ServerPermissionSetValue.ConnectSql] = value; }
        }

        public bool ControlServer
        {
            get { return Storage[(int)ServerPermissionSetValue.ControlServer]; }
            set { Storage[(int)ServerPermissionSetValue.ControlServer] = value; }
        }

        public bool CreateAnyDatabase
        {
            get { return Storage[(int)ServerPermissionSetValue.CreateAnyDatabase]; }
            set { Storage[(int)ServerPermissionSetValue.CreateAnyDatabase] = value; }
        }

        public bool CreateDdlEventNotification
        {
            get { return Storage[(int)ServerPermissionSetValue.CreateDdlEventNotification]; }
            set { Storage[(int)ServerPermissionSetValue.CreateDdlEventNotification] = value; }
        }

        public bool CreateEndpoint
        {
            get { return Storage[(int)ServerPermissionSetValue.CreateEndpoint]; }
            set { Storage[(int)ServerPermissionSetValue.CreateEndpoint] = value; }
        }

        public bool CreateTraceEventNotification
        {
            get { return Storage[(int)ServerPermissionSetValue.CreateTraceEventNotification]; }
            set { Storage[(int)ServerPermissionSetValue.CreateTraceEventNotification] = value; }
        }

        public bool ExternalAccessAssembly
        {
            get { return Storage[(int)ServerPermissionSetValue.ExternalAccessAssembly]; }
            set { Storage[(int)ServerPermissionSetValue.ExternalAccessAssembly] = value; }
        }

        public bool Shutdown
        {
            get { return Storage[(int)ServerPermissionSetValue.Shutdown]; }
            set { Storage[(int)ServerPermissionSetValue.Shutdown] = value; }
        }

        public bool UnsafeAssembly
        {
            get { return Storage[(int)ServerPermissionSetValue.UnsafeAssembly]; }
            set { Storage[(int)ServerPermissionSetValue.UnsafeAssembly] = value; }
        }

        public bool ViewAnyDatabase
        {
            get { return Storage[(int)ServerPermissionSetValue.ViewAnyDatabase]; }
            set { Storage[(int)ServerPermissionSetValue.ViewAnyDatabase] = value; }
        }

        public bool ViewAnyDefinition
        {
            get { return Storage[(int)ServerPermissionSetValue.ViewAnyDefinition]; }
            set { Storage[(int)ServerPermissionSetValue.ViewAnyDefinition] = value; }
        }

        public bool ViewServerState
        {
            get { return Storage[(int)ServerPermissionSetValue.ViewServerState]; }
            set { Storage[(int)ServerPermissionSetValue.ViewServerState] = value; }
        }

        /// <summary>
        /// Maps a slot index back to the permission name as written in T-SQL. For example,
        /// (int)ServerPermissionSetValue.ConnectSql gives CONNECT SQL. The cases need not follow
        /// the enum's order. Any code without a case, including one outside the enum's range, falls
        /// to the default and returns an empty string.
        /// </summary>
        internal override string PermissionEnumToString(int permCode)
        {
            // The int is cast back to the enum without checking that it names a member, so only
            // the switch decides which text comes back.
            switch ((ServerPermissionSetValue)permCode)
            {
                case ServerPermissionSetValue.AdministerBulkOperations:
                    return "ADMINISTER BULK OPERATIONS";
                case ServerPermissionSetValue.AlterAnyCredential:
                    return "ALTER ANY CREDENTIAL";
                case ServerPermissionSetValue.AlterAnyConnection:
                    return "ALTER ANY CONNECTION";
                case ServerPermissionSetValue.AlterAnyDatabase:
                    return "ALTER ANY DATABASE";
                case ServerPermissionSetValue.AlterAnyEventNotification:
                    return "ALTER ANY EVENT NOTIFICATION";
                case ServerPermissionSetValue.AlterAnyEndpoint:
                    return "ALTER ANY ENDPOINT";
                case ServerPermissionSetValue.AlterAnyLogin:
                    return "ALTER ANY LOGIN";
                case ServerPermissionSetValue.AlterAnyLinkedServer:
                    return "ALTER ANY LINKED SERVER";
                case ServerPermissionSetValue.AlterResources:
                    return "ALTER RESOURCES";
                case ServerPermissionSetValue.AlterServerState:
                    return "ALTER SERVER STATE";
                case ServerPermissionSetValue.AlterSettings:
                    return "ALTER SETTINGS";
                case ServerPermissionSetValue.AlterTrace:
                    return "ALTER TRACE";
                case ServerPermissionSetValue.AuthenticateServer:
                    return "AUTHENTICATE SERVER";
                case ServerPermissionSetValue.ControlServer:
                    return "CONTROL SERVER";
                case ServerPermissionSetValue.ConnectSql:
                    return "CONNECT SQL";
                case ServerPermissionSetValue.CreateAnyDatabase:
                    return "CREATE ANY DATABASE";
                case ServerPermissionSetValue.CreateDdlEventNotification:
                    return "CREATE DDL EVENT NOTIFICATION";
                case ServerPermissionSetValue.CreateEndpoint:
                    return "CREATE ENDPOINT";
                case ServerPermissionSetValue.CreateTraceEventNotification:
                    return "CREATE TRACE EVENT NOTIFICATION";
                case ServerPermissionSetValue.Shutdown:
                    return "SHUTDOWN";
                case ServerPermissionSetValue.ViewAnyDefinition:
                    return "VIEW ANY DEFINITION";
                case ServerPermissionSetValue.ViewAnyDatabase:
                    return "VIEW ANY DATABASE";
                case ServerPermissionSetValue.ViewServerState:
                    return "VIEW SERVER STATE";
                case ServerPermissionSetValue.ExternalAccessAssembly:
                    return "EXTERNAL ACCESS ASSEMBLY";
                case ServerPermissionSetValue.UnsafeAssembly:
                    return "UNSAFE ASSEMBLY";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds a set from the SMO object by reading each flag and switching on the matching
        /// slot. False SMO flags are skipped, so those slots keep whatever the new set starts with.
        /// A null smoSet throws NullReferenceException at the first property read, before anything
        /// is returned.
        /// </summary>
        internal static ServerPermissionSet CreateFromSmo(Microsoft.SqlServer.Management.Smo.ServerPermissionSet smoSet)
        {
            // Starts from the parameterless constructor so that every slot exists before the flags
            // below are written.
            ServerPermissionSet permSet = new ServerPermissionSet();

            if (smoSet.AdministerBulkOperations)
            {
                permSet.AdministerBulkOperations = true;
            }

            if (smoSet.AlterAnyConnection)
            {
                permSet.AlterAnyConnection = true;
            }

            if (smoSet.AlterAnyCredential)
            {
                permSet.AlterAnyCredential = true;
            }

            if (smoSet.AlterAnyDatabase)
            {
                permSet.AlterAnyDatabase = true;
            }

            if (smoSet.AlterAnyEndpoint)
            {
                permSet.AlterAnyEndpoint = true;
            }

            if (smoSet.AlterAnyEventNotification)
            {
                permSet.AlterAnyEventNotification = true;
            }

            if (smoSet.AlterAnyLinkedServer)
            {
                permSet.AlterAnyLinkedServer = true;
            }

            if (smoSet.AlterAnyLogin)
            {
                permSet.AlterAnyLogin = true;
            }

            if (smoSet.AlterResources)
            {
                permSet.AlterResources = true;
            }

            if (smoSet.AlterServerState)
            {
                permSet.AlterServerState = true;
            }

            if (smoSet.AlterSettings)
            {
                permSet.AlterSettings = true;
            }

            if (smoSet.AlterTrace)
            {
                permSet.AlterTrace = true;
            }

            if (smoSet.AuthenticateServer)
            {
                permSet.AuthenticateServer = true;
            }

            if (smoSet.ConnectSql)
            {
                permSet.ConnectSql = true;
            }

            if (smoSet.ControlServer)
            {
                permSet.ControlServer = true;
            }

            if (smoSet.CreateAnyDatabase)
            {
                permSet.CreateAnyDatabase = true;
            }

            if (smoSet.CreateDdlEventNotification)
            {
                permSet.CreateDdlEventNotification = true;
            }

            if (smoSet.CreateEndpoint)
            {
                permSet.CreateEndpoint = true;
            }

            if (smoSet.CreateTraceEventNotification)
            {
                permSet.CreateTraceEventNotification = true;
            }

            if (smoSet.ExternalAccessAssembly)
            {
                permSet.ExternalAccessAssembly = true;
            }

            if (smoSet.Shutdown)
            {
                permSet.Shutdown = true;
            }

            if (smoSet.UnsafeAssembly)
            {
                permSet.UnsafeAssembly = true;
            }

            if (smoSet.ViewAnyDatabase)
            {
                permSet.ViewAnyDatabase = true;
            }

            if (smoSet.ViewAnyDefinition)
            {
                permSet.ViewAnyDefinition = true;
            }

            if (smoSet.ViewServerState)
            {
                permSet.ViewServerState = true;
            }

            return permSet;
        }

        /// <summary>
        /// Mirrors CreateFromSmo in the other direction. A new SMO set is created, and only the
        /// flags that are true here are set on it; the rest keep the SMO object's own initial
        /// values. Each property checked here needs a matching line in CreateFromSmo, or that flag
        /// is lost when a set goes out and comes back.
        /// </summary>
        internal Microsoft.SqlServer.Management.Smo.ServerPermissionSet ConvertToSmo()
        {
            Microsoft.SqlServer.Management.Smo.ServerPermissionSet smoSet =
                new Microsoft.SqlServer.Management.Smo.ServerPermissionSet();

            if (AdministerBulkOperations)
            {
                smoSet.AdministerBulkOperations = true;
            }

            if (AlterAnyConnection)
            {
                smoSet.AlterAnyConnection = true;
            }

            if (AlterAnyCredential)
            {
                smoSet.AlterAnyCredential = true;
            }

            if (AlterAnyDatabase)
            {
                smoSet.AlterAnyDatabase = true;
            }

            if (AlterAnyEndpoint)
            {
                smoSet.AlterAnyEndpoint = true;
            }

            if (AlterAnyEventNotification)
            {
                smoSet.AlterAnyEventNotification = true;
            }

            if (AlterAnyLinkedServer)
            {
                smoSet.AlterAnyLinkedServer = true;
            }

            if (AlterAnyLogin)
            {
                smoSet.AlterAnyLogin = true;
            }

            if (AlterResources)
            {
                smoSet.AlterResources = true;
            }

            if (AlterServerState)
            {
                smoSet.AlterServerState = true;
            }

            if (AlterSettings)
            {
                smoSet.AlterSettings = true;
            }

            if (AlterTrace)
            {
                smoSet.AlterTrace = true;
            }

            if (AuthenticateServer)
            {
                smoSet.AuthenticateServer = true;
            }

            if (ConnectSql)
            {
                smoSet.ConnectSql = true;
            }

            if (ControlServer)
            {
                smoSet.ControlServer = true;
            }

            if (CreateAnyDatabase)
            {
                smoSet.CreateAnyDatabase = true;
            }

            if (CreateDdlEventNotification)
            {
                smoSet.CreateDdlEventNotification = true;
            }

            if (CreateEndpoint)
            {
                smoSet.CreateEndpoint = true;
            }

            if (CreateTraceEventNotification)
            {
                smoSet.CreateTraceEventNotification = true;
            }

            if (ExternalAccessAssembly)
            {
                smoSet.ExternalAccessAssembly = true;
            }

            if (Shutdown)
            {
                smoSet.Shutdown = true;
            }

            if (UnsafeAssembly)
            {
                smoSet.UnsafeAssembly = true;
            }

            if (ViewAnyDatabase)
            {
                smoSet.ViewAnyDatabase = true;
            }

            if (ViewAnyDefinition)
            {
                smoSet.ViewAnyDefinition = true;
            }

            if (ViewServerState)
            {
                smoSet.ViewServerState = true;
            }

            // The caller receives a separate SMO object holding copied boolean flags, so later
            // changes to this set do not reach it.
            return smoSet;
        }
    }
}
