using Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Represents PermissionInfo for a server
    /// </summary>
    public class ServerPermissionInfo : PermissionInfo
    {
        private readonly ServerPermissionSet permissionType;

        /// <summary>
        /// Creates new entity
        /// </summary>
        /// <param name="pi">Permission information for server</param>
        internal ServerPermissionInfo(Microsoft.SqlServer.Management.Smo.ServerPermissionInfo pi) : base(pi)
        {
            // The SMO permission type is converted once here, so every read of PermissionType
            // returns the same wrapper instance.
            permissionType = ServerPermissionSet.CreateFromSmo( pi.PermissionType);
        }

        /// <summary>
        /// Specifies the permissions that are granted, denied.
        /// </summary> 
        public ServerPermissionSet PermissionType
        {
            get { return permissionType; }
        }

        /// <summary>
        /// Produces one wrapper per SMO entry, in the same order; an empty input gives an empty
        /// array, and a null input throws when Length is read.
        /// </summary>
        internal static ServerPermissionInfo[] CreateFromSmo(Microsoft.SqlServer.Management.Smo.ServerPermissionInfo[] infos)
        {
            ServerPermissionInfo[] retVal= new ServerPermissionInfo[infos.Length];
            for (int i = 0; i < infos.Length; i++)
            {
                retVal[i] =new ServerPermissionInfo( infos[i]);
            }
            return retVal;
        }
    }
}
