/*
 * Wraps every SMO log file of a database as a LogFile, all created in the constructor, so the set
 * of wrappers is fixed at construction.
 */
namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// Collection of LogFile objects
	/// </summary>
	public sealed class LogFileCollection : SqlObjectsBase<LogFile>
    {
		private readonly Database parent;

        internal LogFileCollection(Database aDatabase)
		{
			this.parent = aDatabase;
			foreach(Microsoft.SqlServer.Management.Smo.LogFile file in aDatabase.SmoDatabase.LogFiles)
			{
				this.Add(new LogFile(file, aDatabase));
			}
		}

		public Database Parent
		{
			get { return this.parent; }
		}
	}
}
