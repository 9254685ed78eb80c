using SelsaRen.Common.Scripting;
using Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Represents a collection of Certificate objects.
    /// </summary>
    public sealed class CertificateCollection : SqlObjectsBase<Certificate>
    {
        /// <summary>
        /// Intializes a new instance of the CertificateCollection class.
        /// </summary>
        /// <param name="db">The parent Database object.</param>
        internal CertificateCollection(Database db)
        {
            this.parent = db;
            // Every certificate from the scripter is wrapped in order, with no filtering.
            foreach (Sql2005Certificate c in db.Scripter.Certificates)
                this.Add(new Certificate(c, db));
        }

        /// <summary>
        /// Gets the parent Database object.
        /// </summary>
        public Database Parent
        {
            get { return this.parent; }
        }

        private readonly Database parent;
    }
}
