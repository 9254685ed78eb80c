/*
 * Builds a snapshot of a server's roles once, at construction, wrapping each role from
 * SmoServer.Roles in a ServerRole tied to that server. Later role changes on the server are not
 * picked up.
 */
using SelsaRen.Enforce.SqlMetaData;
using Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class ServerRoleCollection : SqlObjectsBase<ServerRole>
    {
        private readonly Server parent;
        internal ServerRoleCollection(Server aServer)
        {
            parent = aServer;
            foreach (Microsoft.SqlServer.Management.Smo.ServerRole smoServerRole in aServer.SmoServer.Roles)
            {
                Add(new ServerRole(smoServerRole, aServer));
            }
        }

        public Server Parent
        {
            get { return parent; }
        }
    }
}
