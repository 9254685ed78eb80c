namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Represents a data file object in SQL Server.
    /// </summary>
    public sealed class DataFile : DatabaseFile
    {
        private readonly FileGroup fileGroup;

        internal DataFile(Microsoft.SqlServer.Management.Smo.DataFile aSmoDataFile, FileGroup aFileGroup, Database db)
            : base(aSmoDataFile, db)
        {
            fileGroup = aFileGroup;
        }

        /// <summary>
        /// Gets the parent filegroup
        /// </summary>
        public FileGroup Parent
        {
            get { return fileGroup; }
        }

        protected override Enforce.SqlMetaData.RuledObjectBase ParentSqlObject
        {
            get { return Parent; }
        }

        /// <summary>
        /// Casts the file held by the base class; the constructor only accepts an SMO DataFile, so
        /// this is not null for objects built here.
        /// </summary>
        internal Microsoft.SqlServer.Management.Smo.DataFile SmoDataFile
        {
            get { return SmoDatabaseFile as Microsoft.SqlServer.Management.Smo.DataFile; }
        }

        /// <summary>
        /// Gets the type of this object
        /// </summary>
        public override Enforce.SqlMetaData.SqlObjectTypeScope SqlObjectType
        {
            get { return SelsaRen.Enforce.SqlMetaData.SqlObjectTypeScope.DataFile; }
        }

        /// <summary>
        /// Gets the DataFile AvailableSpace
        /// </summary>
        public double AvailableSpace
        {
            get { return SmoDataFile.AvailableSpace; }
        }

        /// <summary>
        /// Gets the DataFile FileName
        /// </summary>
        public string FileName
        {
            get { return SmoDataFile.FileName; }
        }

        /// <summary>
        /// Gets the DataFile Growth
        /// </summary>
        public double Growth
        {
            get { return SmoDataFile.Growth; }
        }

        /// <summary>
        /// Gets the DataFile GrowthType
        /// </summary>
        public Enforce.SqlMetaData.FileGrowthType GrowthType
        {
            get { return (SqlMetaData.FileGrowthType)SmoDataFile.GrowthType; }
        }

        /// <summary>
        /// Gets the DataFile ID
        /// </summary>
        public int ID
        {
            get { return SmoDataFile.ID; }
        }

        /// <summary>
        /// Gets the DataFile IsOffline
        /// </summary>
        public bool IsOffline
        {
            get
            {
                // Parent.Parent.Parent walks from filegroup to database to server. Before SQL
                // Server 2005 the value reads as false instead of querying SMO.
                return Parent.Parent.Parent.IsSql2005OrGreater ? SmoDataFile.IsOffline : false;
            }
        }

        /// <summary>
        /// Gets the DataFile IsPrimaryFile
        /// </summary>
        public bool IsPrimaryFile
        {
            get { return SmoDataFile.IsPrimaryFile; }
        }

        /// <summary>
        /// Gets the DataFile IsReadOnly
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                // Same version gate as IsOffline: servers older than 2005 always report false.
                return Parent.Parent.Parent.IsSql2005OrGreater ? SmoDataFile.IsReadOnly : false;
            }
        }

        /// <summary>
        /// Gets the DataFile IsReadOnlyMedia
        /// </summary>
        public bool IsReadOnlyMedia
        {
            get
            {
                // Same version gate as IsOffline: servers older than 2005 always report false.
                return Parent.Parent.Parent.IsSql2005OrGreater ? SmoDataFile.IsReadOnlyMedia : false;
            }
        }

        /// <summary>
        /// Gets the DataFile IsSparse
        /// </summary>
        public bool IsSparse
        {
            get
            {
                // Same version gate as IsOffline: servers older than 2005 always report false.
                return Parent.Parent.Parent.IsSql2005OrGreater ? SmoDataFile.IsSparse : false;
            }
        }

        /// <summary>
        /// Gets the DataFile MaxSize
        /// </summary>
        public double MaxSize
        {
            // The SMO value is returned unchanged, including any sentinel SMO uses for unlimited
            // growth.
            get { return SmoDataFile.MaxSize; }
        }

        /// <summary>
        /// Gets the DataFile Size
        /// </summary>
        public double Size
        {
            get { return SmoDataFile.Size; }
        }

        /// <summary>
        /// Gets the DataFile UsedSpace
        /// </summary>
        public double UsedSpace
        {
            get { return SmoDataFile.UsedSpace; }
        }       
    }
}
