using SelsaRen.Common.Scripting;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Sdk.Sfc;
using DataFile = SelsaRen.Enforce.SqlServer.DataFile;
using Database = SelsaRen.Enforce.SqlServer.Database;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// Represents a filegroup
	/// </summary>
	public sealed class FileGroup : DatabaseSubObject
    {
		private readonly Sql2005FileGroup scripterFG;
		private Microsoft.SqlServer.Management.Smo.FileGroup smoFG;
		private DataFileCollection dataFiles;

        /// <summary>
        /// Creates new file groups
        /// </summary>
        /// <param name="fg">File group</param>
        /// <param name="db">Database that contains file group</param>
        internal FileGroup(Sql2005FileGroup fg, Database db) : base(db, fg.Name)
        {
            // Properties come from the scripter filegroup; the SMO filegroup is looked up only
            // when a member needs it.
            scripterFG = fg;
        }

        /// <summary>
        /// Gets data file collection for file group
        /// </summary>
        public DataFileCollection Files
        {
            get
            {
                // The collection is created lazily on first access and then cached, so later calls
                // return the same instance.
                if (dataFiles == null)
                    dataFiles = new DataFileCollection(Database, this);
                return dataFiles;
            }
        }

        /// <summary>
        /// Gets file group id
        /// </summary>
        public int ID
        {
            get { return scripterFG.Id; }
        }

	    /// <summary>
		/// Gets whether we are default filegroup or not
		/// </summary>
		public bool IsDefault
		{
			get { return SmoFileGroup.IsDefault; }
		}

		/// <summary>
		/// Gets filestream of the filegroup
		/// </summary>
		public bool IsFileStream
		{
			get 
			{
                // FileStream exists only from SQL Server 2008 and only on the 2008 scripter type;
                // any other case yields false rather than failing the cast.
                if (!Database.Parent.IsSql2008OrGreater || (!(scripterFG is Sql2008FileGroup))) return false;
			    return (scripterFG as Sql2008FileGroup).IsFileStream;
			}
		}

		/// <summary>
		/// Gets read only state of filestream
		/// </summary>
		public bool ReadOnly
		{
			// This value comes from the scripter filegroup, not from SMO.
			get { return scripterFG.IsReadOnly; }
		}

		/// <summary>
		/// Gets size in kb
		/// </summary>
		public double Size
		{
			get
			{
				return SmoFileGroup.Size;
			}
		}

        protected override Enforce.SqlMetaData.RuledObjectBase ParentSqlObject 
        {
            get { return Parent; }
        }

		internal Microsoft.SqlServer.Management.Smo.FileGroup SmoFileGroup
		{
			get
			{
                // Looked up by name on first use and then cached; if the name is missing from the
                // SMO collection, the result stays null and is searched again on the next access.
                if (smoFG == null)
                {
                    smoFG = Database.SmoDatabase.FileGroups[Name];
                }

                return smoFG;
			}
		}

        /// <summary>
        /// Gets the type of this object
        /// </summary>
        public override Enforce.SqlMetaData.SqlObjectTypeScope SqlObjectType 
        {
            get { return SelsaRen.Enforce.SqlMetaData.SqlObjectTypeScope.FileGroup; }
        }
    }
}
