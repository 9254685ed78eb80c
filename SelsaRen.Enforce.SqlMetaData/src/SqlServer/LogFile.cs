/*
 * Exposes a database log file read-only over the SMO LogFile held by the DatabaseFile base, and
 * reports its rule scope as LogFile. Each property reads SMO again on every call, with no caching.
 * The four Is* flags return false on servers older than SQL Server 2005 instead of querying SMO.
 */
using SelsaRen.Enforce.SqlMetaData;


namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// Wraps Server.Information.Collections.LogFile
	/// </summary>
	public sealed class LogFile : DatabaseFile
    {
		#region Constructors

        internal LogFile(Microsoft.SqlServer.Management.Smo.LogFile aSmoLogFile
			, Database db)
			: base(aSmoLogFile, db)
		{
		}
		#endregion

		#region Properties overridden from RuledObjectBase

		public override SqlObjectTypeScope SqlObjectType
		{
			get { return SqlObjectTypeScope.LogFile; }
		}

		protected override RuledObjectBase ParentSqlObject
		{
			get { return this.Parent; }
		}

		#endregion

		#region Internal properties

		internal Microsoft.SqlServer.Management.Smo.LogFile SmoLogFile
		{
			// The as cast gives null rather than throwing when the stored file is some other SMO
			// type.
			get { return this.SmoDatabaseFile as Microsoft.SqlServer.Management.Smo.LogFile; }
		}

		#endregion
		#region Properties

		public string FileName
		{
			get { return SmoLogFile.FileName; }
		}

		public double Growth
		{
			get { return SmoLogFile.Growth; }
		}

		public FileGrowthType GrowthType
		{
			// This converts by numeric value from the SMO enum to this library's FileGrowthType,
			// so the two enums must keep matching member values.
			get { return (SqlMetaData.FileGrowthType)SmoLogFile.GrowthType; }
		}

		public int ID
		{
			get { return SmoLogFile.ID; }
		}

		public bool IsOffline
		{
			get
			{
				// Before SQL Server 2005 this reports false without touching SMO. The same guard,
				// two Parent steps up, repeats in IsReadOnly, IsReadOnlyMedia and IsSparse.
				if (!Parent.Parent.IsSql2005OrGreater)
					return false;
				return SmoLogFile.IsOffline;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				if (!Parent.Parent.IsSql2005OrGreater)
					return false;
				return SmoLogFile.IsReadOnly;
			}
		}

		public bool IsReadOnlyMedia
		{
			get
			{
				if (!Parent.Parent.IsSql2005OrGreater)
					return false;
				return SmoLogFile.IsReadOnlyMedia;
			}
		}

		public bool IsSparse
		{
			get
			{
				if (!Parent.Parent.IsSql2005OrGreater)
					return false;
				return SmoLogFile.IsSparse;
			}
		}

		public double MaxSize
		{
			get { return SmoLogFile.MaxSize; }
		}

		public double Size
		{
			get { return SmoLogFile.Size; }
		}

		public double UsedSpace
		{
			get { return SmoLogFile.UsedSpace; }
		}

		#endregion
	}
}
