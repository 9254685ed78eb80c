/*
 * Builds a server's endpoint list from its SMO Endpoints collection, one Endpoint per entry. The
 * list stays empty when the server is not flagged as SQL Server 2005 or later.
 */
using SelsaRen.Enforce.SqlMetaData;
using Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class EndpointCollection : SqlObjectsBase<Endpoint>
    {

        private readonly Server parent;

        internal EndpointCollection(Server s)
        {
            parent = s;

            // Parent is assigned before this check, so it is set even on the early return that
            // leaves the collection empty.
            if (!s.IsSql2005OrGreater)
            {
                return;
            }

            foreach (Microsoft.SqlServer.Management.Smo.Endpoint endpoint in s.SmoServer.Endpoints)
            {
                Add(new Endpoint(endpoint, s));
            }
        }

        #region Public members

        public Server Parent
        {
            get { return parent; }
        }

        #endregion
    }
}
