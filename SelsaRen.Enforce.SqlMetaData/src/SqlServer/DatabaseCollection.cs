using SelsaRen.Enforce.SqlMetaData;
using Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// Represents databases that exist on a server.
	/// </summary>
	public class DatabaseCollection: SqlObjectsBase<Database>
	{
		private DatabaseCollection selected;

		internal readonly Server Server;
		
		private Database activeDatabase;
		private Database tempdb;

		#region Construction
		/// <summary>
		/// Initializes a new instance of the DatabaseCollection class.
		/// </summary>
		/// <param name="aServer">Server to which this collection belongs to.</param>
		/// <param name="populate">If true, the collection is populated at construction.</param>
		internal DatabaseCollection(Server aServer, bool populate)
		{
			Server = aServer;
			if (!populate) return;

			// Only databases whose properties can be read are added; unreadable or inaccessible
			// ones are skipped silently.
			foreach(Microsoft.SqlServer.Management.Smo.Database db in Server.SmoServer.Databases)
			{
				try
				{
					// Reading IsSystemObject serves as a probe; any exception here means the
					// database's metadata cannot be loaded, so it is left out.
					_ = db.IsSystemObject;
				}
				catch
				{
					continue;
				}
                try
                {
                    // When IsAccessible is unknown, the database is kept, since the property
                    // cannot decide either way.
                    if (!db.IsAccessible) continue;
                }
                catch (UnknownPropertyException)
                {
                    //SQL 2000 does not support the IsAccessible property.
                }
				Add(new Database(db, Server));
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the active database.
		/// </summary>
		public Database ActiveDatabase
		{
			get {return activeDatabase;}
			set {activeDatabase = value;}
		}

		internal void UpdateSelected()
		{
			// Clears the cached selection so the next read of Selected rebuilds it from the
			// current Selected flags.
			selected = null;
		}

		/// <summary>
		/// Gets a collection of database which are selected.
		/// </summary>
		public DatabaseCollection Selected
		{
			get
			{
				// Built once and cached; later changes to a database's Selected flag are seen only
				// after UpdateSelected is called.
				if (selected == null)
				{
					// Passing false keeps the subset from enumerating the server again; it is
					// filled only from databases already in this collection.
					selected = new DatabaseCollection(Server, false);
					foreach(Database db in this)
					{
						if (db.Selected)
							selected.Add(db);
					}
				}
				return selected;
			}
		}

		public Database Tempdb
		{
			get
			{
				// A miss leaves tempdb null, so the search repeats on every read until a database
				// named exactly "tempdb" is present.
				if (tempdb == null)
				{
					foreach(Database db in this)
					{
						// Ordinal, case-sensitive comparison; a differently cased name is not
						// matched.
						if (db.Name=="tempdb")
						{
							tempdb = db;
							break;
						}
					}
				}
				return tempdb;
			}
		}
		#endregion	//Properties
	}
}
