using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Represents a collection of ApplicationRole objects.
    /// </summary>
    public sealed class ApplicationRoleCollection : SqlObjectsBase<ApplicationRole>
    {
        /// <summary>
        /// Initializes a new instance of the ApplicationRoleCollection class.
        /// </summary>
        /// <param name="db">The parent Database object.</param>
        internal ApplicationRoleCollection(Database db)
        {
            parent = db;
            // Roles arrive from the scripter mixed together. Only application roles are wrapped as
            // ApplicationRole; all others are skipped. An empty Roles list yields an empty
            // collection.
            foreach(Sql2005Role r in db.Scripter.Roles)
                if (r.ObjectClass == SqlObjClass.sbApplicationRole)
                    this.Add(new ApplicationRole(r, db));
        }

        /// <summary>
        /// Gets the parent Database object.
        /// </summary>
        public Database Parent
        {
            get { return parent; }
        }

        private readonly Database parent;
    }
}
