/*
 * Wraps one full-text catalog of a database and answers from two sources. Name, ID, owner, file
 * group, accent sensitivity, the default flag and the creation script come from the scripting
 * object passed to the constructor. Sizes, item and key counts, population state and the root path
 * come from a management-objects catalog, looked up by name on first use and then cached. Reading
 * any of those live properties therefore needs the parent database's SmoDatabase to be reachable.
 */
using System;
using SelsaRen.Common.Scripting;
using Microsoft.SqlServer.Management.Smo;
using SelsaRen.Enforce.SqlMetaData;
using Microsoft.SqlServer.Management.Common;
namespace SelsaRen.Enforce.SqlServer
{
    ///<summary>
    /// This object encapsulates a FullTextCatalog on a SQL database.
    ///</summary>

    public sealed class FullTextCatalog : DatabaseSubObject, SqlMetaData.IScriptable
    {
        private readonly Sql2005FulltextCatalog scripterFTC;
        /// <summary>
        /// Filled lazily by SmoFullTextCatalog and stays null until one of the live-state
        /// properties is read.
        /// </summary>
        private Microsoft.SqlServer.Management.Smo.FullTextCatalog smoFullTextCatalog;

        internal FullTextCatalog(Sql2005FulltextCatalog obj, Database db)
            : base(db, obj)
        {
            scripterFTC = obj;
        }

        public int ID
        {
            get { return scripterFTC.Id; }
        }

        public string Owner
        {
            get { return scripterFTC.Owner; }
        }

        protected override RuledObjectBase ParentSqlObject
        {
            get { return Parent; }
        }

        internal Microsoft.SqlServer.Management.Smo.FullTextCatalog SmoFullTextCatalog
        {
            get
            {
                // The lookup uses the scripter's catalog name in the database's FullTextCatalogs
                // collection. Because the guard tests for null, a lookup that produces null is
                // simply repeated on the next read.
                if (smoFullTextCatalog == null)
                    smoFullTextCatalog = Database.SmoDatabase.FullTextCatalogs[scripterFTC.Name];
                return smoFullTextCatalog;
            }
        }

        public int ErrorLogSize
        {
            get { return SmoFullTextCatalog.ErrorLogSize; }
        }

        public string FileGroup
        {
            get { return scripterFTC.FileGroupName; }
        }

        public int FullTextIndexSize
        {
            get { return SmoFullTextCatalog.FullTextIndexSize; }
        }

        public bool HasFullTextIndexedTables
        {
            get { return SmoFullTextCatalog.HasFullTextIndexedTables; }
        }

        public bool IsAccentSensitive
        {
            get { return scripterFTC.IsAccentSensitivityOn; }
        }

        public bool IsDefault
        {
            get { return scripterFTC.IsDefault; }
        }

        public int ItemCount
        {
            get { return SmoFullTextCatalog.ItemCount; }
        }

        public TimeSpan PopulationCompletionAge
        {
            get { return SmoFullTextCatalog.PopulationCompletionAge; }
        }

        public DateTime PopulationCompletionDate
        {
            get { return SmoFullTextCatalog.PopulationCompletionDate; }
        }

        public SelsaRen.Enforce.SqlMetaData.CatalogPopulationStatus PopulationStatus
        {
            // The population status is cast numerically into this library's enum, so the two enums
            // must keep matching underlying values for the result to name the same state.
            get { return (SqlMetaData.CatalogPopulationStatus)SmoFullTextCatalog.PopulationStatus; }
        }

        public string RootPath
        {
            get { return SmoFullTextCatalog.RootPath; }
        }

        public int UniqueKeyCount
        {
            get { return SmoFullTextCatalog.UniqueKeyCount; }
        }

        /// <summary>
        /// Gets the type of the SQL object.
        /// </summary>
        /// <value>The type of the SQL object.</value>
        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.FullTextCatalog; }
        }

        /// <summary>
        /// <c>Script</c> returns the script for creating the current full-text catalog.
        /// </summary>
        /// <returns>The creation script.</returns>
        public string Script()
        {
            string result;
            // ScriptCreate hands the creation script back through an out parameter, and whatever
            // it leaves there is returned unchanged.
            scripterFTC.ScriptCreate(out result);
            return result;
        }

    }
}
