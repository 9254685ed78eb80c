// Stands in for SMO's enumerations (names and values as SMO has them).
using System;

namespace Microsoft.SqlServer.Management.Smo
{
    public enum SqlDataType { None = 0, BigInt = 1, Binary = 2, Bit = 3, Char = 4, DateTime = 6, Decimal = 7, Float = 8, Image = 9, Int = 10, Money = 11, NChar = 12, NText = 13, NVarChar = 14, NVarCharMax = 15, Real = 16, SmallDateTime = 17, SmallInt = 18, SmallMoney = 19, Text = 20, Timestamp = 21, TinyInt = 22, UniqueIdentifier = 23, UserDefinedDataType = 24, UserDefinedType = 25, VarBinary = 28, VarBinaryMax = 29, VarChar = 30, VarCharMax = 31, Variant = 32, Xml = 33, SysName = 34, Numeric = 35, Date = 36, Time = 37, DateTimeOffset = 38, DateTime2 = 39, UserDefinedTableType = 40, HierarchyId = 41, Geometry = 42, Geography = 43 }
    public enum XmlDocumentConstraint { Default = 0, Content = 1, Document = 2 }
    [Flags]
    public enum AuditLevel { None = 0, Success = 1, Failure = 2, All = 3 }
    public enum ServerLoginMode { Normal = 0, Integrated = 1, Mixed = 2, Unknown = 9 }
    public enum PerfMonMode { Continuous = 0, OnDemand = 1, None = 1000 }
    public enum ChangeTracking { Off = 0, Manual = 1, Automatic = 2 }
    public enum StopListOption { Off = 0, System = 1, Name = 2 }
    public enum LockEscalationType { Table = 0, Disable = 1, Auto = 2 }
    public enum PageVerify { None = 0, TornPageDetection = 1, Checksum = 2 }
    public enum RecoveryModel { Full = 1, BulkLogged = 2, Simple = 3 }
    public enum SnapshotIsolationState { Disabled = 0, Enabled = 1, PendingOff = 2, PendingOn = 3 }
    public enum DatabaseUserAccess { Multiple = 0, Single = 1, Restricted = 2 }
    public enum IndexKeyType { None = 0, DriPrimaryKey = 1, DriUniqueKey = 2 }
    public enum SpatialGeoLevelSize { None = 0, Low = 16, Medium = 64, High = 256 }
    public enum SecondaryXmlIndexType { None = 0, Path = 1, Value = 2, Property = 3 }
    public enum SpatialIndexType { None = 0, GeometryGrid = 1, GeographyGrid = 2, GeometryAutoGrid = 3, GeographyAutoGrid = 4 }
    public enum ForeignKeyAction { NoAction = 0, Cascade = 1, SetNull = 2, SetDefault = 3 }
    public enum ExecutionContext { Caller = 1, Owner = 2, ExecuteAsUser = 3, Self = 4 }
    public enum ImplementationType { TransactSql = 1, SqlClr = 2 }
    public enum UserDefinedFunctionType { Unknown = 0, Scalar = 1, Table = 2, Inline = 3 }
    public enum SynonymBaseType { None = 0, Table = 1, View = 2, SqlStoredProcedure = 3, SqlScalarFunction = 4, SqlTableValuedFunction = 5, SqlInlineTableValuedFunction = 6, ExtendedStoredProcedure = 7, ReplicationFilterProcedure = 8, ClrStoredProcedure = 9, ClrScalarFunction = 10, ClrTableValuedFunction = 11, ClrAggregateFunction = 12 }
    public enum UserType { SqlLogin = 0, Certificate = 1, AsymmetricKey = 2, NoLogin = 3, External = 4 }
    public enum LoginType { WindowsUser = 0, WindowsGroup = 1, SqlLogin = 2, Certificate = 3, AsymmetricKey = 4, ExternalUser = 5, ExternalGroup = 6 }
    public enum WindowsLoginAccessType { Undefined = 0, Grant = 1, Deny = 2, NonNTLogin = 99 }
    public enum FileGrowthType { KB = 0, Percent = 1, None = 99 }
    public enum CatalogPopulationStatus { Idle = 0, CrawlinProgress = 1, Paused = 2, Throttled = 3, Recovering = 4, Shutdown = 5, Incremental = 6, UpdatingIndex = 7, DiskFullPause = 8, Notification = 9 }
    public enum IndexPopulationStatus { None = 0, Full = 1, Incremental = 2, Manual = 3, Background = 4, PausedOrThrottled = 5 }
    public enum EndpointState { Started = 0, Stopped = 1, Disabled = 2 }
    public enum EndpointType { Soap = 1, TSql = 2, ServiceBroker = 3, DatabaseMirroring = 4 }
    public enum ProtocolType { Http = 1, Tcp = 2, NamedPipes = 3, SharedMemory = 4, Via = 5 }
    public enum PrincipalType { None = -1, Login = 0, ServerRole = 1, User = 2, DatabaseRole = 3, ApplicationRole = 4 }
    public enum PermissionState { Deny = 68, Grant = 71, Revoke = 82, GrantWithGrant = 87 }
    public enum AssemblySecurityLevel { Safe = 1, External = 2, Unrestricted = 3 }
    public enum MappedClassType { None = 0, CryptographicProvider = 1 }
    public enum AsymmetricKeyEncryptionAlgorithm { CryptographicProviderDefined = -1, Rsa512 = 0, Rsa1024 = 1, Rsa2048 = 2, Rsa3072 = 3, Rsa4096 = 4 }
    public enum SymmetricKeyEncryptionAlgorithm { CryptographicProviderDefined = -1, RC2 = 0, RC4 = 1, Des = 2, TripleDes = 3, DesX = 4, Aes128 = 5, Aes192 = 6, Aes256 = 7, TripleDes3Key = 8 }
    public enum RangeType { None = -1, Left = 0, Right = 1 }
    public enum PrivateKeyEncryptionType { NoKey = 0, MasterKey = 1, Password = 2, Provider = 3 }
}

namespace Microsoft.SqlServer.Management.Smo.Agent
{
    public enum ActivationOrder { First = 0, None = 1, Last = 2 }
}
