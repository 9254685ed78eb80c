namespace SelsaRen.Enforce.SqlServer
{
    // Local copies of SMO's enums, with SMO's values where a wrapper casts an SMO value, so that
    // rule conditions read them without referencing SMO.

    /// <summary>
    /// Base type of a column, parameter or user-defined type; values as SMO's. Scripter types
    /// are parsed by their native names.
    /// </summary>
    public enum SqlDataType
    {
        None = 0, BigInt = 1, Binary = 2, Bit = 3, Char = 4, DateTime = 6, Decimal = 7, Float = 8, Image = 9,
        Int = 10, Money = 11, NChar = 12, NText = 13, NVarChar = 14, NVarCharMax = 15, Real = 16,
        SmallDateTime = 17, SmallInt = 18, SmallMoney = 19, Text = 20, Timestamp = 21, TinyInt = 22,
        UniqueIdentifier = 23, UserDefinedDataType = 24, UserDefinedType = 25, VarBinary = 28,
        VarBinaryMax = 29, VarChar = 30, VarCharMax = 31, Variant = 32, Xml = 33, SysName = 34,
        Numeric = 35, Date = 36, Time = 37, DateTimeOffset = 38, DateTime2 = 39,
        UserDefinedTableType = 40, HierarchyId = 41, Geometry = 42, Geography = 43
    }

    public enum XmlDocumentConstraint { Default = 0, Content = 1, Document = 2 }

    public enum PerfMonMode { Continuous = 0, OnDemand = 1, None = 1000 }

    public enum LockEscalationType { Table = 0, Disable = 1, Auto = 2 }

    public enum ServerAuditLevel { None, Success, Failure, All }

    public enum ServerAuthenticationType { Unknown, Normal, Integrated, Mixed }

    /// <summary>
    /// Order in which a trigger fires among the triggers of its event; values as SMO's
    /// ActivationOrder.
    /// </summary>
    public enum TriggerExecOrder { First = 0, None = 1, Last = 2 }

    public enum AsymmetricKeyEncryptionAlgorithm { Rsa512 = 0, Rsa1024 = 1, Rsa2048 = 2, Unknown = 3 }

    public enum SymmetricKeyEncryptionAlgorithm { RC2 = 0, RC4 = 1, Des = 2, TripleDes = 3, DesX = 4, Aes128 = 5, Aes192 = 6, Aes256 = 7, TripleDes3Key = 8 }

    public enum PageVerify { None = 0, TornPageDetection = 1, Checksum = 2 }

    public enum RecoveryModel { Full = 1, BulkLogged = 2, Simple = 3 }

    public enum SnapshotIsolationState { Disabled = 0, Enabled = 1, PendingOff = 2, PendingOn = 3 }

    public enum DatabaseUserAccess { Multiple = 0, Single = 1, Restricted = 2 }

    public enum IndexKeyType { None = 0, DriPrimaryKey = 1, DriUniqueKey = 2 }

    public enum SpatialGeoLevelSize { None = 0, Low = 16, Medium = 64, High = 256 }

    public enum SecondaryXmlIndexType { None = 0, Path = 1, Value = 2, Property = 3 }

    public enum SpatialIndexType { None = 0, GeometryGrid = 1, GeographyGrid = 2 }

    public enum ExecutionContext { Caller = 1, Owner = 2, ExecuteAsUser = 3, Self = 4 }

    public enum ImplementationType { TransactSql = 1, SqlClr = 2 }

    public enum SynonymBaseType
    {
        None = 0, Table = 1, View = 2, SqlStoredProcedure = 3, SqlScalarFunction = 4, SqlTableValuedFunction = 5,
        SqlInlineTableValuedFunction = 6, ExtendedStoredProcedure = 7, ReplicationFilterProcedure = 8,
        ClrStoredProcedure = 9, ClrScalarFunction = 10, ClrTableValuedFunction = 11, ClrAggregateFunction = 12
    }
}

namespace SelsaRen.Enforce.SqlServer.Broker
{
    public enum MessageSource { Initiator, Target, InitiatorAndTarget }

    public enum MessageTypeValidation { None, XmlSchemaCollection, Empty, Xml }
}
