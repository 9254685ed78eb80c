/*
 * Lists the user stored procedures of a database. When the database's SmoDatabase reports itself
 * as a system object, the collection stays empty. Otherwise every procedure from the scripting
 * object that is not a system object is wrapped. ActiveStoredProcedure holds a caller-chosen
 * current item and is never checked for membership.
 */
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Common.Scripting;
namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// This collection encapsulates a collection of Stored Procedures.
    /// </summary>
    public sealed class StoredProcedureCollection : SqlObjectsBase<StoredProcedure>
    {
        private readonly Database parent;
        private StoredProcedure current;
        internal StoredProcedureCollection(Database aDatabase)
        {
            parent = aDatabase;
            if (aDatabase.SmoDatabase.IsSystemObject)
                return;
            foreach (Sql2005Procedure p in aDatabase.Scripter.Procedures)
            {
                if (p.IsSystemObject == false)
                {
                    Add(new StoredProcedure(p, aDatabase));
                }
            }
        }

        /// <summary>
        /// Returns the database object that this collection belongs to.
        /// </summary>
        public Database Parent
        {
            get { return parent; }
        }

        public StoredProcedure ActiveStoredProcedure 
        {
            get { return current; }
            set { current = value; }
        }
    }
}
