// Stands in for SMO's tables, views and their parts (columns, indexes, constraints, statistics, triggers), over the stand-in's catalog.
using System.Linq;

namespace Microsoft.SqlServer.Management.Smo
{
    /// <summary>A table, view or table type: columns and indexes.</summary>
    public abstract partial class TableViewTableTypeBase : ScriptSchemaObjectBase
    {
        internal TableViewTableTypeBase()
        {
            Columns = new ColumnCollection(this);
            Indexes = new IndexCollection(this);
        }

        public Database Parent
        {
            get { return (Database)parent; }
        }

        public ColumnCollection Columns { get; private set; }

        public IndexCollection Indexes { get; private set; }
    }

    /// <summary>A table or view: statistics, triggers and a full-text index.</summary>
    public abstract partial class TableViewBase : TableViewTableTypeBase
    {
        internal TableViewBase()
        {
            Statistics = new StatisticCollection(this);
            Triggers = new TriggerCollection(this);
        }

        public StatisticCollection Statistics { get; private set; }

        public TriggerCollection Triggers { get; private set; }

        /// <summary>The full-text index (CREATE FULLTEXT INDEX), or null.</summary>
        public FullTextIndex FullTextIndex { get; internal set; }

        public bool AnsiNullsStatus { get; set; }

        public bool QuotedIdentifierStatus { get; set; }

        public bool IsSchemaOwned
        {
            // Always true in this stub, where SMO's Table and View read from the instance whether
            // the object is schema-owned.
            get { return true; }
        }

        public bool IsIndexable
        {
            // Always true here, views included, where SMO reports the instance's answer, which is
            // false for a view that cannot be indexed, such as one without schema binding.
            get { return true; }
        }

        public bool HasAfterTrigger
        {
            // This and the next three trigger flags are derived from the triggers the catalog
            // script created, where SMO reads them from the instance.
            get { return Triggers.items.Exists(t => !t.InsteadOf); }
        }

        public bool HasInsteadOfTrigger
        {
            get { return Triggers.items.Exists(t => t.InsteadOf); }
        }

        public bool HasInsertTrigger
        {
            get { return Triggers.items.Exists(t => t.Insert); }
        }

        public bool HasUpdateTrigger
        {
            get { return Triggers.items.Exists(t => t.Update); }
        }

        public bool HasDeleteTrigger
        {
            get { return Triggers.items.Exists(t => t.Delete); }
        }

        public ObjectPermissionInfo[] EnumColumnPermissions()
        {
            return EnumColumnPermissions(null);
        }

        /// <summary>The permissions the catalog script grants or denies on the columns.</summary>
        public ObjectPermissionInfo[] EnumColumnPermissions(string granteeName)
        {
            // Column permissions come from the grants and denials of the catalog script kept on
            // the parent database, matched by this object's ID and a non-null column name, where
            // SMO queries the instance.
            return PermissionInfo.Filter(Parent.permissions.OfType<ObjectPermissionInfo>(), granteeName, p => p.ObjectID == ID && p.ColumnName != null);
        }

        public ObjectPermissionInfo[] EnumObjectPermissions()
        {
            return EnumObjectPermissions(null);
        }

        /// <summary>The permissions the catalog script grants or denies on the object.</summary>
        public ObjectPermissionInfo[] EnumObjectPermissions(string granteeName)
        {
            // Object permissions are the catalog script's entries for this ID that name no column,
            // filtered from the parent database's list rather than queried from the instance as in
            // SMO.
            return PermissionInfo.Filter(Parent.permissions.OfType<ObjectPermissionInfo>(), granteeName, p => p.ObjectID == ID && p.ColumnName == null);
        }
    }

    /// <summary>A table (CREATE TABLE); a new table is empty.</summary>
    public sealed partial class Table : TableViewBase
    {
        /// <summary>
        /// Only this internal parameterless constructor exists, so outside code cannot create a
        /// table, as it can with SMO's public Table(Database, string) constructor.
        /// </summary>
        internal Table()
        {
            Checks = new CheckCollection(this);
            ForeignKeys = new ForeignKeyCollection(this);
            PartitionSchemeParameters = new PartitionSchemeParameterCollection(this);
            FileGroup = "PRIMARY";
        }

        public CheckCollection Checks { get; private set; }

        public ForeignKeyCollection ForeignKeys { get; private set; }

        public PartitionSchemeParameterCollection PartitionSchemeParameters { get; private set; }

        public string FileGroup { get; set; }

        public string TextFileGroup { get; set; }

        public string FileStreamPartitionScheme { get; set; }

        public string FileStreamFileGroup { get; set; }

        public string PartitionScheme { get; set; }

        public bool Replicated { get; internal set; }

        public string Owner { get; set; }

        public bool ChangeTrackingEnabled { get; set; }

        public bool TrackColumnsUpdatedEnabled { get; set; }

        public LockEscalationType LockEscalation { get; set; }

        public int MaximumDegreeOfParallelism { get; set; } = -1;

        public bool OnlineHeapOperation { get; set; }

        public bool IsPartitioned { get; internal set; }

        public bool HasCompressedPartitions { get; internal set; }

        public bool HasClusteredIndex
        {
            get { return Indexes.items.Exists(i => i.IsClustered); }
        }

        /// <summary>
        /// RowCount, DataSpaceUsed and IndexSpaceUsed are not queried from the instance as in SMO.
        /// They hold only what internal code sets, and stay 0 otherwise.
        /// </summary>
        public long RowCount { get; internal set; }

        public double RowCountAsDouble
        {
            get { return RowCount; }
        }

        public double DataSpaceUsed { get; internal set; }

        public double IndexSpaceUsed { get; internal set; }
    }

    /// <summary>A view (CREATE VIEW): its text as written, and the columns it returns.</summary>
    public sealed partial class View : TableViewBase
    {
        public string TextHeader { get; set; }

        public string TextBody { get; set; }

        public bool TextMode { get; set; } = true;

        public bool IsSchemaBound { get; set; }

        public bool IsEncrypted { get; set; }

        public bool ReturnsViewMetadata { get; set; }

        public bool HasColumnSpecification { get; internal set; }

        public bool HasIndex
        {
            get { return Indexes.Count > 0; }
        }
    }

    /// <summary>A column of a table, view, table type or table-valued function.</summary>
    public sealed partial class Column : ScriptNameObjectBase
    {
        public SqlSmoObject Parent
        {
            get { return parent; }
        }

        public DataType DataType { get; set; }
        public bool Nullable { get; set; }
        public bool Identity { get; set; }
        public long IdentitySeed { get; set; }
        public long IdentityIncrement { get; set; }
        public decimal IdentitySeedAsDecimal { get; set; }
        public decimal IdentityIncrementAsDecimal { get; set; }
        public bool Computed { get; set; }
        public string ComputedText { get; set; }
        public bool IsPersisted { get; set; }
        public bool RowGuidCol { get; set; }
        public string Collation { get; set; }
        public string Default { get; set; }
        public string DefaultSchema { get; set; }
        public string Rule { get; set; }
        public string RuleSchema { get; set; }
        public bool IsSparse { get; set; }
        public bool IsColumnSet { get; set; }
        public bool NotForReplication { get; set; }
        public bool AnsiPaddingStatus { get; internal set; } = true;
        public bool InPrimaryKey { get; internal set; }
        public bool IsForeignKey { get; internal set; }
        public bool IsFullTextIndexed { get; internal set; }

        /// <summary>The column's DEFAULT constraint, or null.</summary>
        public DefaultConstraint DefaultConstraint { get; internal set; }
    }

    /// <summary>A DEFAULT constraint of a column.</summary>
    public sealed partial class DefaultConstraint : ScriptNameObjectBase
    {
        public string Text { get; set; }

        public bool IsSystemNamed { get; internal set; }
    }

    /// <summary>A CHECK constraint.</summary>
    public sealed partial class Check : ScriptNameObjectBase
    {
        public string Text { get; set; }
        public bool IsChecked { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
        public bool NotForReplication { get; set; }
        public bool IsSystemNamed { get; internal set; }
    }

    /// <summary>A FOREIGN KEY constraint.</summary>
    public sealed partial class ForeignKey : ScriptNameObjectBase
    {
        internal ForeignKey()
        {
            Columns = new ForeignKeyColumnCollection(this);
        }

        public Table Parent
        {
            get { return (Table)parent; }
        }

        public ForeignKeyColumnCollection Columns { get; private set; }
        public string ReferencedTable { get; set; }
        public string ReferencedTableSchema { get; set; }
        public string ReferencedKey { get; internal set; }
        public ForeignKeyAction DeleteAction { get; set; }
        public ForeignKeyAction UpdateAction { get; set; }
        public bool IsChecked { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
        public bool NotForReplication { get; set; }
        public bool IsSystemNamed { get; internal set; }
    }

    /// <summary>A column of a foreign key and the column it references.</summary>
    public sealed partial class ForeignKeyColumn : NamedSmoObject
    {
        public string ReferencedColumn { get; set; }
    }

    /// <summary>An index, or the index of a PRIMARY KEY or UNIQUE constraint.</summary>
    public sealed partial class Index : ScriptNameObjectBase
    {
        internal Index()
        {
            IndexedColumns = new IndexedColumnCollection(this);
            PartitionSchemeParameters = new PartitionSchemeParameterCollection(this);
        }

        public SqlSmoObject Parent
        {
            get { return parent; }
        }

        public IndexedColumnCollection IndexedColumns { get; private set; }
        public PartitionSchemeParameterCollection PartitionSchemeParameters { get; private set; }
        public IndexKeyType IndexKeyType { get; set; }
        public bool IsClustered { get; set; }
        public bool IsUnique { get; set; }
        public byte FillFactor { get; set; }
        public string FileGroup { get; set; }
        public bool DisallowPageLocks { get; set; }
        public bool DisallowRowLocks { get; set; }
        public bool IsDisabled { get; internal set; }
        public string FilterDefinition { get; set; }
        public bool HasFilter
        {
            get { return !string.IsNullOrEmpty(FilterDefinition); }
        }
        public bool IgnoreDuplicateKeys { get; set; }
        public bool PadIndex { get; set; }
        public bool NoAutomaticRecomputation { get; set; }
        public bool SortInTempdb { get; set; }
        public bool OnlineIndexOperation { get; set; }
        public bool CompactLargeObjects { get; set; }
        public int MaximumDegreeOfParallelism { get; set; } = -1;
        public bool IsFullTextKey { get; set; }
        public bool IsSystemNamed { get; internal set; }
        public bool IsIndexOnComputed { get; internal set; }
        public bool IsIndexOnTable
        {
            get { return parent is Table; }
        }
        public bool IsPartitioned { get; internal set; }
        public bool HasCompressedPartitions { get; internal set; }
        public string PartitionScheme { get; set; }
        public string FileStreamFileGroup { get; set; }
        public string FileStreamPartitionScheme { get; set; }
        public bool IsXmlIndex { get; internal set; }
        public string ParentXmlIndex { get; set; }
        public SecondaryXmlIndexType SecondaryXmlIndexType { get; set; }
        public bool IsSpatialIndex { get; internal set; }
        public SpatialIndexType SpatialIndexType { get; set; }
        public SpatialGeoLevelSize Level1Grid { get; set; }
        public SpatialGeoLevelSize Level2Grid { get; set; }
        public SpatialGeoLevelSize Level3Grid { get; set; }
        public SpatialGeoLevelSize Level4Grid { get; set; }
        public int CellsPerObject { get; set; }
        public double BoundingBoxXMax { get; set; }
        public double BoundingBoxXMin { get; set; }
        public double BoundingBoxYMax { get; set; }
        public double BoundingBoxYMin { get; set; }
        public double SpaceUsed { get; internal set; }
    }

    /// <summary>A key or included column of an index.</summary>
    public sealed partial class IndexedColumn : NamedSmoObject
    {
        public bool Descending { get; set; }
        public bool IsIncluded { get; set; }
        public bool IsComputed { get; internal set; }
    }

    /// <summary>Statistics on columns (CREATE STATISTICS, or those of an index).</summary>
    public sealed partial class Statistic : ScriptNameObjectBase
    {
        internal Statistic()
        {
            StatisticColumns = new StatisticColumnCollection(this);
        }

        public StatisticColumnCollection StatisticColumns { get; private set; }
        public string FileGroup { get; set; }
        public bool NoAutomaticRecomputation { get; set; }
        public string FilterDefinition { get; set; }
        public bool HasFilter
        {
            get { return !string.IsNullOrEmpty(FilterDefinition); }
        }
        public bool IsAutoCreated { get; internal set; }
        public bool IsFromIndexCreation { get; internal set; }
        public System.DateTime LastUpdated { get; internal set; }
    }

    public sealed partial class StatisticColumn : NamedSmoObject
    {
    }

    /// <summary>A DML trigger on a table or view (CREATE TRIGGER).</summary>
    public sealed partial class Trigger : ScriptNameObjectBase
    {
        public SqlSmoObject Parent
        {
            get { return parent; }
        }

        public bool Insert { get; set; }
        public bool Update { get; set; }
        public bool Delete { get; set; }
        public bool InsteadOf { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsEncrypted { get; set; }
        public bool NotForReplication { get; set; }
        public bool AnsiNullsStatus { get; set; }
        public bool QuotedIdentifierStatus { get; set; }
        public string TextHeader { get; set; }
        public string TextBody { get; set; }
        public bool TextMode { get; set; } = true;
        public ImplementationType ImplementationType { get; set; } = ImplementationType.TransactSql;
        public ExecutionContext ExecutionContext { get; set; } = ExecutionContext.Caller;
        public string ExecutionContextPrincipal { get; set; }
        public Agent.ActivationOrder InsertOrder { get; set; } = Agent.ActivationOrder.None;
        public Agent.ActivationOrder UpdateOrder { get; set; } = Agent.ActivationOrder.None;
        public Agent.ActivationOrder DeleteOrder { get; set; } = Agent.ActivationOrder.None;
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string MethodName { get; set; }
    }

    public sealed partial class ColumnCollection : SimpleObjectCollectionBase<Column, SqlSmoObject>
    {
        internal ColumnCollection(SqlSmoObject parent) : base(parent) { }
    }

    public sealed partial class IndexCollection : SimpleObjectCollectionBase<Index, SqlSmoObject>
    {
        internal IndexCollection(SqlSmoObject parent) : base(parent) { }
    }

    public sealed partial class CheckCollection : SimpleObjectCollectionBase<Check, SqlSmoObject>
    {
        internal CheckCollection(SqlSmoObject parent) : base(parent) { }
    }

    public sealed partial class ForeignKeyCollection : SimpleObjectCollectionBase<ForeignKey, Table>
    {
        internal ForeignKeyCollection(Table parent) : base(parent) { }
    }

    public sealed partial class ForeignKeyColumnCollection : SimpleObjectCollectionBase<ForeignKeyColumn, ForeignKey>
    {
        internal ForeignKeyColumnCollection(ForeignKey parent) : base(parent) { }
    }

    public sealed partial class IndexedColumnCollection : SimpleObjectCollectionBase<IndexedColumn, Index>
    {
        internal IndexedColumnCollection(Index parent) : base(parent) { }
    }

    public sealed partial class StatisticCollection : SimpleObjectCollectionBase<Statistic, TableViewBase>
    {
        internal StatisticCollection(TableViewBase parent) : base(parent) { }
    }

    public sealed partial class StatisticColumnCollection : SimpleObjectCollectionBase<StatisticColumn, Statistic>
    {
        internal StatisticColumnCollection(Statistic parent) : base(parent) { }
    }

    public sealed partial class TriggerCollection : SimpleObjectCollectionBase<Trigger, SqlSmoObject>
    {
        internal TriggerCollection(SqlSmoObject parent) : base(parent) { }
    }

    public sealed partial class PartitionSchemeParameterCollection : SimpleObjectCollectionBase<PartitionSchemeParameter, SqlSmoObject>
    {
        internal PartitionSchemeParameterCollection(SqlSmoObject parent) : base(parent) { }
    }
}
