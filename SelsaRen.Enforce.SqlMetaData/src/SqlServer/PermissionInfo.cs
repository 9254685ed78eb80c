/*
 * Read-only wrapper over an SMO PermissionInfo. Every property and ToString read straight through
 * to the stored SMO object on each call, with no caching or conversion. ObjectPermissionInfo
 * extends it with a permission type converted once.
 */
using Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// wrapper over permission info
    /// </summary>
    public class PermissionInfo
    {
        private readonly Microsoft.SqlServer.Management.Smo.PermissionInfo smoPermission;

		internal PermissionInfo(Microsoft.SqlServer.Management.Smo.PermissionInfo pi)
		{
            smoPermission = pi;
		}

        public string ColumnName
		{
			get { return smoPermission.ColumnName; }
		}

        public string Grantee
		{
			get { return smoPermission.Grantee; }
		}

        public PrincipalType GranteeType
		{
            get { return smoPermission.GranteeType; }
		}

        public string Grantor
		{
            get { return smoPermission.Grantor; }
		}

        public PrincipalType GrantorType
		{
            get { return smoPermission.GrantorType; }
		}

        public int ObjectID
		{
            get { return smoPermission.ObjectID; }
		}

        public string ObjectName
		{
            get { return smoPermission.ObjectName; }
		}

        public string ObjectSchema
		{
            get { return smoPermission.ObjectSchema; }
		}

        public PermissionState PermissionState
		{
            get { return smoPermission.PermissionState; }
        }

        /// <summary>
        /// The text comes entirely from SMO, so its format is SMO's.
        /// </summary>
        public override string ToString()
        {
            return smoPermission.ToString();
        }
    }
}
