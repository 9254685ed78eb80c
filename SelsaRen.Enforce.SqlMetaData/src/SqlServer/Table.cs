using System;
using Microsoft.SqlServer.Management.Smo;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// Represents a SQL Server 2005/2008 database table.
	/// </summary>
	public sealed class Table : TableViewBase
	{
        /// <summary>
        /// Microsoft.SqlServer.Management.Smo.Table object that is represented by this object.
        /// </summary>
        private Microsoft.SqlServer.Management.Smo.Table smoTable;

		/// <summary>
		/// Values read through scripterTable need no SMO lookup. Properties that go through
		/// SmoTable trigger a lookup on their first use.
		/// </summary>
		private readonly SelsaRen.Common.Scripting.Sql2005Table scripterTable;
		private CheckCollection checks;
		private ForeignKeyCollection foreignKeys;
		private PartitionSchemeParameterCollection partitionSchemeParameters;

		/// <summary>
		/// The constructor never touches SMO. The SMO table is looked up only when SmoTable is
		/// first read.
		/// </summary>
		internal Table(SelsaRen.Common.Scripting.Sql2005Table table, Database db)
			: base(table, db)
		{
			this.scripterTable = table;
		}


		
		/// <summary>
		/// Gets a value indicating whether to user ANSI_NULLS:ON or ANSI_NULLS:OFF
		/// </summary>
		public bool AnsiNullsStatus
		{
			get
			{
				return this.scripterTable.IsAnsiNullsOn;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether change tracking is enabled for this
		/// Table object.
		/// </summary>
		public bool ChangeTrackingEnabled
		{
			get
			{
				return this.SmoTable.ChangeTrackingEnabled;
			}
		}
		
		/// <summary>
		/// Gets a collection of Check objects for this Table.
		/// </summary>
		public CheckCollection Checks
		{
			get
			{
				if (this.checks == null)
				{
					this.checks = new CheckCollection(this);
				}
				return this.checks;
			}
		}
		
		/// <summary>
		/// Gets the date when the object was created.
		/// </summary>
		public DateTime CreateDate 
		{
			get
			{
				return scripterTable.CreateDate;
			}
		}

        /// <summary>
        /// Gets the total space used by the data portion
        /// of the Table object, in kilobytes.
        /// </summary>
        public double DataSpaceUsed
        {
            get
            {
                return SmoTable.DataSpaceUsed;
            }
        }

		/// <summary>
		/// Gets the date and time the object was last modified.
		/// </summary>
		public DateTime DateLastModified 
		{
			get
			{
				// Servers older than 2005 report DateTime.MinValue and SMO is not queried.
				if (!this.Database.Parent.IsSql2005OrGreater)
				{
					return DateTime.MinValue;
				}

				return this.SmoTable.DateLastModified;
			}
		}
		
		/// <summary>
		/// Gets the filegroup where table data is stored.
		/// </summary>
		public string FileGroup
		{
			get
			{
				// A table without a filegroup yields String.Empty, never null.
				return ((this.scripterTable.FileGroup == null) ? String.Empty : this.scripterTable.FileGroup.Name);
			}
		}
		
		/// <summary>
		/// Gets the file stream group that stores this table.
		/// </summary>
		public string FileStreamFileGroup
		{
			get
			{
				// Before SQL Server 2008 this returns String.Empty without reading the scripter's
				// filestream group.
				if (!this.Parent.Parent.IsSql2008OrGreater)
				{
					return String.Empty;
				}
				return this.scripterTable.FileStreamGroup.Name;
			}
		}
		
		public string FileStreamPartitionScheme
		{
			get
			{
				// Before SQL Server 2008 this returns String.Empty and the SMO table is not
				// fetched.
				if (!this.Parent.Parent.IsSql2008OrGreater)
				{
					return String.Empty;
				}
				return this.SmoTable.FileStreamPartitionScheme;
			}
		}
		
		/// <summary>
		/// Gets a collection of ForeignKey objects on this Table.
		/// </summary>
		public ForeignKeyCollection ForeignKeys
		{
			get
			{
				if (this.foreignKeys == null)
				{
					this.foreignKeys = new ForeignKeyCollection(this);
				}
				return this.foreignKeys;
			}
		}

		/// <summary>
		/// Gets a Boolean property value that specifies whether there are after triggers on the Table.
		/// </summary>
		public bool HasAfterTrigger
		{
			get
			{
				return this.SmoTable.HasAfterTrigger;
			}
		}
		
		/// <summary>
		/// Gets a Boolean property value that specifies whether a cluster exists for the Table.
		/// </summary>
		public bool HasClusteredIndex
		{
			get
			{
				return this.SmoTable.HasClusteredIndex;
			}
		}
		
		/// <summary>
		/// Gets a Boolean property value that specifies whether data compression has been enabled for the table.
		/// </summary>
		public bool HasCompressedPartitions
		{
			get
			{
				// Before SQL Server 2008 this reports false without an SMO lookup.
				if (!this.Parent.Parent.IsSql2008OrGreater)
				{
					return false;
				}
				return this.SmoTable.HasCompressedPartitions;
			}
		}
		
		/// <summary>
		///  Gets a Boolean property value that specifies whether there are delete triggers on the Table.
		/// </summary>
		public bool HasDeleteTrigger
		{
			get
			{
				// Scans the trigger collection on every call, and nothing is cached. It returns
				// true at the first trigger that fires on DELETE. An empty collection gives false.
				foreach (Trigger trigger in this.Triggers)
				{
					if (trigger.Delete)
					{
						return true;
					}
				}
				return false;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether a table has indexes.
		/// </summary>
		public bool HasIndex
		{
			get
			{
				// Reads the count of the Indexes collection, so the first call builds that
				// collection.
				return this.Indexes.Count > 0;
			}
		}
		
		/// <summary>
		/// Gets a Boolean property value that specifies whether there are insert triggers on the Table.
		/// </summary>
		public bool HasInsertTrigger
		{
			get
			{
				// Same scan as HasDeleteTrigger, but tested on the INSERT flag.
				foreach (Trigger trigger in this.Triggers)
				{
					if (trigger.Insert)
					{
						return true;
					}
				}
				return false;
			}
		}
		
		/// <summary>
		/// Gets a Boolean property value that specifies whether there are INSTEAD OF triggers on the Table.
		/// </summary>
		public bool HasInsteadOfTrigger
		{
			get
			{
				// Same scan as HasDeleteTrigger, but tested on the INSTEAD OF flag.
				foreach (Trigger trigger in this.Triggers)
				{
					if (trigger.InsteadOf)
					{
						return true;
					}
				}
				return false;
			}
		}
		
		/// <summary>
		/// Gets a Boolean property value that specifies whether there are update triggers on the Table.
		/// </summary>
		public bool HasUpdateTrigger
		{
			get
			{
				// Same scan as HasDeleteTrigger, but tested on the UPDATE flag.
				foreach (Trigger trigger in this.Triggers)
				{
					if (trigger.Update)
					{
						return true;
					}
				}
				return false;
			}
		}
		
		/// <summary>
		/// Gets the identifier of the object.
		/// </summary>
		public int ID
		{
			get
			{
				return this.scripterTable.Id;
			}
		}
		
		/// <summary>
		/// Gets the total space used by all indexes on this
		/// Table object, in kilobytes.
		/// </summary>
		public double IndexSpaceUsed
		{
			get
			{
				return this.SmoTable.IndexSpaceUsed;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether Table is able to have indexes.
		/// </summary>
		public bool IsIndexable
		{
			get
			{
				return this.SmoTable.IsIndexable;
			}
		}
		
		/// <summary>
		/// Gets a Boolean property value that specifies whether the Table is partitioned.
		/// </summary>
		public bool IsPartitioned
		{
			get
			{
				// Before SQL Server 2005 this reports false without an SMO lookup.
				if (!this.Parent.Parent.IsSql2005OrGreater)
				{
					return false;
				}

				return this.SmoTable.IsPartitioned;
			}
		}
		
		/// <summary>
		/// Gets a Boolean property value indicating whether the schema owns the Table.
		/// </summary>
		public bool IsSchemaOwned
		{
			get
			{
				// Before SQL Server 2005 this reports false without an SMO lookup.
				if (!this.Parent.Parent.IsSql2005OrGreater)
				{
					return false;
				}

				return this.SmoTable.IsSchemaOwned;
			}
		}
				
		/// <summary>
		/// Gets the lock escalation behavior used for Transact-SQL statements executed against the Microsoft SQL Server Database Engine instance.
		/// </summary>
		public LockEscalationType LockEscalationType
		{
			get
			{
				// Before SQL Server 2008 this reports Disable instead of reading LockEscalation
				// from SMO.
				if (!this.Parent.Parent.IsSql2008OrGreater)
				{
					return SelsaRen.Enforce.SqlServer.LockEscalationType.Disable;
				}
				return (LockEscalationType)this.SmoTable.LockEscalation;
			}
		}
		
		/// <summary>
		/// Gets the maximum degree of parallelism for performing DML operations on the Table.
		/// </summary>
		public int MaximumDegreeOfParallelism
		{
			get
			{
				return this.SmoTable.MaximumDegreeOfParallelism;
			}
		}
		
		/// <summary>
		/// Gets a Boolean property value that enables or disables online indexing on a heap.
		/// </summary>
		public bool OnlineHeapOperation
		{
			get
			{
				// Before SQL Server 2008 this reports false without an SMO lookup.
				if (!this.Parent.Parent.IsSql2008OrGreater)
				{
					return false;
				}
				return this.SmoTable.OnlineHeapOperation;
			}
		}
		
		/// <summary>
		/// Gets a string value of the partition scheme  on a table.
		/// </summary>
		public string PartitionScheme
		{
			get
			{
				// A table with no partition scheme yields string.Empty, not null.
				if (this.scripterTable.PartitionScheme == null)
				{
					return string.Empty;
				}
				return this.scripterTable.PartitionScheme.Name;
			}
		}
		
		/// <summary>
		/// Gets a collection of PartitionSchemeParameter objects in the Table.
		/// </summary>
		public PartitionSchemeParameterCollection PartitionSchemeParameters
		{
			get
			{
				if (this.partitionSchemeParameters == null)
				{
					this.partitionSchemeParameters = new PartitionSchemeParameterCollection(this);
				}
				return this.partitionSchemeParameters;
			}
		}
		

		/// <summary>
		/// Gets a value indicating whether QUOTED_IDENTIFIER is on for the table.
		/// </summary>
		public bool QuotedIdentifierStatus
		{
			get
			{
				return this.ScripterTable.IsQuotedIdentifierOn;
			}
		}

		/// <summary>
		/// Gets a Boolean value indicating whether the table is replicated.
		/// </summary>
		public bool Replicated
		{
			get
			{
				return this.scripterTable.IsReplicated;
			}
		}
		
		/// <summary>
		/// Gets the number of actual rows in the Table.
		/// </summary>
		public long RowCount
		{
			get
			{
				return this.SmoTable.RowCount;
			}
		}
		
		/// <summary>
		/// Gets the value of the number of rows in the table as a Double.
		/// </summary>
		public double RowCountAsDouble
		{
			get
			{
				return this.SmoTable.RowCountAsDouble;
			}
		}

		/// <summary>
		/// Gets the name of the filegroup for BLOB data storage.
		/// </summary>
		public string TextFileGroup
		{
			get
			{
				// A table with no BLOB filegroup yields String.Empty, not null.
				return ((this.scripterTable.FileGroupImage == null) ? String.Empty : this.scripterTable.FileGroupImage.Name);
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether to keep track of columns updated for a table.
		/// </summary>
		public bool TrackColumnsUpdatedEnabled
		{
			get
			{
				if (!this.Parent.Parent.IsSql2008OrGreater)
				{
					return false;
				}
				return this.SmoTable.TrackColumnsUpdatedEnabled;
			}
		}

		/// <summary>
		/// Returns this.Parent as the parent object in the RuledObjectBase hierarchy.
		/// </summary>
		protected override RuledObjectBase ParentSqlObject
		{
			get
			{
				return this.Parent;
			}
		}

		/// <summary>
		/// Gets the Microsoft.SqlServer.Management.Smo.Table object that is represented by this object.
		/// </summary>
		internal Microsoft.SqlServer.Management.Smo.Table SmoTable
		{
			get
			{
                
				// The SMO table is looked up by name and schema, then cached. If the lookup yields
				// null, the field stays null and the next access looks it up again.
				if (this.smoTable == null)
				{
					this.smoTable = this.Parent.SmoDatabase.Tables[this.scripterTable.Name, this.scripterTable.SchemaName];
				}
				return this.smoTable;
			}
		}
		
		/// <summary>
		/// Overloads without a permission set pass null for it. Overloads with a grantee name pass
		/// that name to SMO, which narrows the enumeration.
		/// </summary>
		public ObjectPermissionInfo[] EnumColumnPermissions()
		{
			return ObjectPermissionInfo.CreateFromSmo(this.SmoTable.EnumColumnPermissions(), null);
		}
		
		public ObjectPermissionInfo[] EnumColumnPermissions(ObjectPermissionSet permissions)
		{
			return ObjectPermissionInfo.CreateFromSmo(this.SmoTable.EnumColumnPermissions(), permissions);
		}

		public ObjectPermissionInfo[] EnumColumnPermissions(string granteeName)
		{
			return ObjectPermissionInfo.CreateFromSmo(this.SmoTable.EnumColumnPermissions(granteeName), null);
		}
		
		public ObjectPermissionInfo[] EnumColumnPermissions(string granteeName, ObjectPermissionSet permissions)
		{
			return ObjectPermissionInfo.CreateFromSmo(this.SmoTable.EnumColumnPermissions(granteeName), permissions);
		}

		/// <summary>
		/// The object-level overloads follow the same pattern as the column-level ones above.
		/// </summary>
		public ObjectPermissionInfo[] EnumObjectPermissions()
		{
			return ObjectPermissionInfo.CreateFromSmo(this.SmoTable.EnumObjectPermissions(), null);
		}

		public ObjectPermissionInfo[] EnumObjectPermissions(string granteeName)
		{
			return ObjectPermissionInfo.CreateFromSmo(this.SmoTable.EnumObjectPermissions(granteeName), null);
		}
		
		public ObjectPermissionInfo[] EnumObjectPermissions(ObjectPermissionSet permissions)
		{
			return ObjectPermissionInfo.CreateFromSmo(this.SmoTable.EnumObjectPermissions(), permissions);
		}
		
		public ObjectPermissionInfo[] EnumObjectPermissions(string granteeName, ObjectPermissionSet permissions)
		{
			return ObjectPermissionInfo.CreateFromSmo(this.SmoTable.EnumObjectPermissions(granteeName), permissions);
		}
		
		/// <summary>
		/// Gets the type of this SqlMetaData object as a constant that is defined in the SqlObjectType enum class.
		/// </summary>
		public override SqlObjectTypeScope SqlObjectType
		{
			get
			{
				return SqlObjectTypeScope.Table;
			}
		}
		
		/// <summary>
        /// Creates the <see cref="Triggers"/> collection for this table.
        /// </summary>
        internal override TriggerCollection CreateTriggers()
        {
            // A new collection is returned on every call.
            return new TriggerCollection(this);
        }

        /// <summary>
        /// Creates the <see cref="Statistics"/> collection for this table.
        /// </summary>
        internal override StatisticCollection CreateStatistics()
        {
            return new StatisticCollection(this);
        }

		internal SelsaRen.Common.Scripting.Sql2005Table ScripterTable
		{
			get
			{
				return this.scripterTable;
			}
		}
		
		/// <summary>
		/// Exposes the same cached SMO table to the base class.
		/// </summary>
		internal override Microsoft.SqlServer.Management.Smo.TableViewBase SmoTableViewBase
		{
			get { return this.SmoTable; }
		}
	}
}
