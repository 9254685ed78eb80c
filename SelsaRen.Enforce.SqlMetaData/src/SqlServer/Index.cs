/*
 * Describes one SQL Server index by combining two sources. The SqlIndexedConstraint given at
 * construction answers the identity, storage and lock settings and produces the create script. An
 * SMO Index, looked up by name from the parent table or view on first need, answers everything
 * else. Version checks three levels up from Parent decide whether a newer SMO property is read at
 * all. The extended property, indexed column and partition parameter collections are each built on
 * first access and then reused.
 */
using System;
using SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class Index : DatabaseSubObject, SelsaRen.Enforce.SqlMetaData.IScriptable
    {
        /// <summary>
        /// Cached SMO index; null until SmoIndex finds a match by name, after which every
        /// SMO-backed property reads this same object.
        /// </summary>
        private Microsoft.SqlServer.Management.Smo.Index smoIndex;

        /// <summary>
        /// Source for the properties that never touch SMO and for Script; it is also handed to the
        /// base constructor and to ExtendedPropertyCollection.
        /// </summary>
        private readonly SqlIndexedConstraint scripterConstraint;
        private readonly TableViewBase parent;

        /// <summary>
        /// The three collections below stay null until their property is first read, so
        /// constructing an Index builds none of them.
        /// </summary>
        private ExtendedPropertyCollection extendedProperties;
        private IndexedColumnCollection indexedColumns;
        private PartitionSchemeParameterCollection partitionSchemeParameters;

        #region Construction
        /// <summary>
        /// Parent must be non-null, since parent.Database is read for the base call before the body
        /// runs; no SMO lookup happens here.
        /// </summary>
        internal Index(SqlIndexedConstraint sic, TableViewBase parent) : base(parent.Database, sic)
        {
            this.scripterConstraint = sic;
            this.parent = parent;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// The four bounding box values and CellsPerObject are read from SMO only on 2008 or later
        /// servers.
        /// </summary>
        public double BoundingBoxXMax
        {
            get
            {
                // Every version-gated property returns a neutral value (0, -1, false, empty string
                // or None) on servers older than the feature, without touching SMO.
                if (!this.Parent.Parent.Parent.IsSql2008OrGreater)
                    return 0;

                return this.SmoIndex.BoundingBoxXMax;
            }
        }

        public double BoundingBoxXMin
        {
            get
            {
                if (!this.Parent.Parent.Parent.IsSql2008OrGreater)
                    return 0;

                return this.SmoIndex.BoundingBoxXMin;
            }
        }

        public double BoundingBoxYMax
        {
            get
            {
                if (!this.Parent.Parent.Parent.IsSql2008OrGreater)
                    return 0;

                return this.SmoIndex.BoundingBoxYMax;
            }
        }

        public double BoundingBoxYMin
        {
            get
            {
                if (!this.Parent.Parent.Parent.IsSql2008OrGreater)
                    return 0;

                return this.SmoIndex.BoundingBoxYMin;
            }
        }

        public int CellsPerObject
        {
            get
            {
                // Returns -1 rather than 0 on older servers, so callers can tell "not supported"
                // apart from a real count.
                if (!this.Parent.Parent.Parent.IsSql2008OrGreater)
                    return -1;

                return this.SmoIndex.CellsPerObject;
            }
        }

        /// <summary>
        /// Gated on 2005 rather than 2008, so a 2005 server reads the real SMO value here while the
        /// 2008-only properties still return their neutral values.
        /// </summary>
        public bool CompactLargeObjects
        {
            get
            {
                if (!this.Parent.Parent.Parent.IsSql2005OrGreater)
                    return false;

                return this.SmoIndex.CompactLargeObjects;
            }
        }

        public bool DisallowPageLocks
        {
            // The scripter exposes Allow flags, so they are negated here to match the Disallow
            // naming.
            get { return !scripterConstraint.AllowPageLocks; }
        }

        /// <summary>
        /// Negated like DisallowPageLocks: AllowRowLocks true gives false here.
        /// </summary>
        public bool DisallowRowLocks
        {
            get { return !scripterConstraint.AllowRowLocks; }
        }

        public ExtendedPropertyCollection ExtendedProperties
        {
            get
            {
                // Built once with the scripter constraint, this index and the level name "INDEX";
                // every later read returns the same instance.
                if (this.extendedProperties == null)
                {
                    this.extendedProperties = new ExtendedPropertyCollection(this.scripterConstraint, this, "INDEX");
                }

                return this.extendedProperties;
            }
        }

        /// <summary>
        /// Read from the scripter constraint with no version check, so it works without an SMO
        /// lookup on any server version.
        /// </summary>
        public string FileGroup
        {
            get
            {
                return this.scripterConstraint.FileGroupName;
            }
        }

        public string FilestreamGroup
        {
            get
            {
                if (!this.Parent.Parent.Parent.IsSql2008OrGreater)
                    return string.Empty;

                return this.SmoIndex.FileStreamFileGroup;
            }
        }

        public string FileStreamPartitionScheme
        {
            get
            {
                if (!this.Parent.Parent.Parent.IsSql2008OrGreater)
                    return string.Empty;

                return this.SmoIndex.FileStreamPartitionScheme;
            }
        }

        /// <summary>
        /// Comes from the scripter constraint, not SMO, like IsClustered, IsUnique, IsDisabled and
        /// ID.
        /// </summary>
        public int FillFactor
        {
            get { return this.scripterConstraint.FillFactor; }
        }

        public string FilterDefinition
        {
            get
            {
                if (!this.Parent.Parent.Parent.IsSql2008OrGreater)
                    return string.Empty;

                return this.SmoIndex.FilterDefinition;
            }
        }

        public bool HasCompressedPartitions
        {
            get
            {
                if (!this.Parent.Parent.Parent.IsSql2008OrGreater)
                    return false;

                return this.SmoIndex.HasCompressedPartitions;
            }
        }

        public bool HasFilter
        {
            get
            {
                if (!this.Parent.Parent.Parent.IsSql2008OrGreater)
                    return false;

                return this.SmoIndex.HasFilter;
            }
        }

        public int ID
        {
            get { return scripterConstraint.Id; }
        }

        /// <summary>
        /// Ungated SMO reads such as this one go through SmoIndex on every server version, so they
        /// need the parent to be a Table or View that holds an index of this name.
        /// </summary>
        public bool IgnoreDuplicateKeys
        {
            get { return this.SmoIndex.IgnoreDuplicateKeys; }
        }

        public IndexedColumnCollection IndexedColumns
        {
            get
            {
                if (this.indexedColumns == null)
                    this.indexedColumns = new IndexedColumnCollection(this);

                return this.indexedColumns;
            }
        }

        /// <summary>
        /// Converted by cast, so the local IndexKeyType must keep the same numeric values as the
        /// SMO enum it is cast from.
        /// </summary>
        public IndexKeyType IndexKeyType
        {
            get { return (IndexKeyType)this.SmoIndex.IndexKeyType; }
        }

        public bool IsClustered
        {
            get { return this.scripterConstraint.IsClustered; }
        }

        public bool IsDisabled
        {
            get { return this.scripterConstraint.IsDisabled; }
        }

        public bool IsFullTextKey
        {
            get { return this.SmoIndex.IsFullTextKey; }
        }

        public bool IsIndexOnComputed
        {
            get { return this.SmoIndex.IsIndexOnComputed; }
        }

        public bool IsIndexOnTable
        {
            get { return this.SmoIndex.IsIndexOnTable; }
        }

        public bool IsPartitioned
        {
            get
            {
                if (!this.Parent.Parent.Parent.IsSql2005OrGreater)
                    return false;

                return this.SmoIndex.IsPartitioned;
            }
        }

        public bool IsSpatial
        {
            get
            {
                if (!this.Parent.Parent.Parent.IsSql2008OrGreater)
                    return false;

                return this.SmoIndex.IsSpatialIndex;
            }
        }

        public bool IsSystemNamed
        {
            get { return this.SmoIndex.IsSystemNamed; }
        }

        public bool IsSystemObject
        {
            get { return this.SmoIndex.IsSystemObject; }
        }

        public bool IsUnique
        {
            get { return this.scripterConstraint.IsUnique; }
        }

        public bool IsXmlIndex
        {
            get
            {
                if (!this.Parent.Parent.Parent.IsSql2005OrGreater)
                    return false;

                return this.SmoIndex.IsXmlIndex;
            }
        }

        /// <summary>
        /// The four grid levels are cast from SMO values on 2008 or later and are None on older
        /// servers.
        /// </summary>
        public SpatialGeoLevelSize Level1Grid
        {
            get
            {
                if (!this.Parent.Parent.Parent.IsSql2008OrGreater)
                    return SpatialGeoLevelSize.None;

                return (SpatialGeoLevelSize)this.SmoIndex.Level1Grid;
            }
        }

        public SpatialGeoLevelSize Level2Grid
        {
            get
            {
                if (!this.Parent.Parent.Parent.IsSql2008OrGreater)
                    return SpatialGeoLevelSize.None;

                return (SpatialGeoLevelSize)this.SmoIndex.Level2Grid;
            }
        }

        public SpatialGeoLevelSize Level3Grid
        {
            get
            {
                if (!this.Parent.Parent.Parent.IsSql2008OrGreater)
                    return SpatialGeoLevelSize.None;

                return (SpatialGeoLevelSize)this.SmoIndex.Level3Grid;
            }
        }

        public SpatialGeoLevelSize Level4Grid
        {
            get
            {
                if (!this.Parent.Parent.Parent.IsSql2008OrGreater)
                    return SpatialGeoLevelSize.None;

                return (SpatialGeoLevelSize)this.SmoIndex.Level4Grid;
            }
        }

        /// <summary>
        /// Returns 0 on pre-2005 servers, the same value used for the bounding box properties.
        /// </summary>
        public int MaximumDegreeOfParallelism
        {
            get
            {
                if (!this.Parent.Parent.Parent.IsSql2005OrGreater)
                    return 0;

                return this.SmoIndex.MaximumDegreeOfParallelism;
            }
        }

        public bool NoAutomaticRecomputation
        {
            get { return this.SmoIndex.NoAutomaticRecomputation; }
        }

        public bool OnlineIndexOperation
        {
            get
            {
                if (!this.Parent.Parent.Parent.IsSql2005OrGreater)
                    return false;

                return this.SmoIndex.OnlineIndexOperation;
            }
        }

        public bool PadIndex
        {
            get { return this.SmoIndex.PadIndex; }
        }

        /// <summary>
        /// The version checks in this class all walk Parent.Parent.Parent from this value.
        /// </summary>
        public TableViewBase Parent
        {
            get { return parent; }
        }

        /// <summary>
        /// Empty on pre-2005 servers, the same gate as PartitionScheme and SecondaryXmlIndexType
        /// below.
        /// </summary>
        public string ParentXmlIndex
        {
            get
            {
                if (!this.Parent.Parent.Parent.IsSql2005OrGreater)
                    return string.Empty;

                return this.SmoIndex.ParentXmlIndex;
            }
        }

        public string PartitionScheme
        {
            get
            {
                if (!this.Parent.Parent.Parent.IsSql2005OrGreater)
                    return string.Empty;

                return this.SmoIndex.PartitionScheme;
            }
        }

        public PartitionSchemeParameterCollection PartitionSchemeParameters
        {
            get
            {
                if (this.partitionSchemeParameters == null)
                    this.partitionSchemeParameters = new PartitionSchemeParameterCollection(this);

                return this.partitionSchemeParameters;
            }
        }

        /// <summary>
        /// Cast from the SMO value, so the two enums must keep matching numeric values.
        /// </summary>
        public SecondaryXmlIndexType SecondaryXmlIndexType
        {
            get
            {
                if (!this.Parent.Parent.Parent.IsSql2005OrGreater)
                    return SecondaryXmlIndexType.None;

                return (SecondaryXmlIndexType)this.SmoIndex.SecondaryXmlIndexType;
            }
        }

        public bool SortInTempdb
        {
            get { return this.SmoIndex.SortInTempdb; }
        }

        /// <summary>
        /// Read from SMO with no version gate.
        /// </summary>
        public double SpaceUsed
        {
            get { return this.SmoIndex.SpaceUsed; }
        }

        public SpatialIndexType SpatialIndexType
        {
            get
            {
                if (!this.Parent.Parent.Parent.IsSql2008OrGreater)
                    return SpatialIndexType.None;

                return (SpatialIndexType)this.SmoIndex.SpatialIndexType; 
            }
        }
        #endregion

        #region Protected properties
        /// <summary>
        /// Gives the base class the same table or view that Parent returns.
        /// </summary>
        protected override SelsaRen.Enforce.SqlMetaData.RuledObjectBase ParentSqlObject
        {
            get { return this.parent; }
        }
        #endregion

        #region Overriden properties
        /// <summary>
        /// Fixed value: every instance of this class reports the Index scope.
        /// </summary>
        public override SelsaRen.Enforce.SqlMetaData.SqlObjectTypeScope SqlObjectType
        {
            get { return SelsaRen.Enforce.SqlMetaData.SqlObjectTypeScope.Index; }
        }
        #endregion

        /// <summary>
        /// Lets other classes in the assembly reach the constraint, for example to pass it on the
        /// way ExtendedProperties does.
        /// </summary>
        internal SqlIndexedConstraint ScripterConstraint
        {
            get
            {
                return this.scripterConstraint;
            }
        }

        internal Microsoft.SqlServer.Management.Smo.Index SmoIndex
        {
            get
            {
                // Resolves the SMO index by name from the parent table or view. If the parent is
                // neither, or the name is not found, null is returned and the lookup repeats on
                // the next access.
                if (this.smoIndex == null)
                {
                    // Table is tried before View; the first match caches its index and returns
                    // straight away.
                    var table = this.parent as Table;
                    if (table != null)
                    {
                        // The lookup key is Name from the base object, so the scripter name and
                        // the SMO name must agree for a match.
                        this.smoIndex = table.SmoTable.Indexes[this.Name];
                        return smoIndex;
                    }

                    var view = this.parent as View;
                    if (view != null)
                    {
                        this.smoIndex = view.SmoView.Indexes[this.Name];
                        return smoIndex;
                    }
                }

                // Reached when a cached index already exists or when the parent is neither a Table
                // nor a View.
                return this.smoIndex;
            }
        }

        /// <summary>
        /// Satisfies IScriptable; each call runs ScriptCreate again and returns whatever text it
        /// put in the out parameter, with nothing cached.
        /// </summary>
        public string Script()
        {
            string script;
            // The script comes from the scripter object, not SMO, so scripting does not force an
            // SMO load.
            this.scripterConstraint.ScriptCreate(out script);
            return script;
        }
    }
}
