/*
 * Wraps one SMO object permission and converts its permission type into an ObjectPermissionSet
 * once, at construction. CreateFromSmo turns an SMO array into wrappers. It can keep only those
 * whose permission bits share at least one bit with a filter set.
 */
using System.Collections.Generic;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Wrapper of Microsoft.SqlServer.Management.Smo.ObjectPermissionInfo
    /// </summary>
    public sealed class ObjectPermissionInfo : PermissionInfo
    {
        private readonly ObjectPermissionSet permissionType;

        internal ObjectPermissionInfo(
            Microsoft.SqlServer.Management.Smo.ObjectPermissionInfo pi
            ) : base(pi)
        {
            permissionType = ObjectPermissionSet.CreateFromSmo(pi.PermissionType);
        }

        #region Properties

        public ObjectPermissionSet PermissionType
        {
            get
            {
                return permissionType;
            }
        }

        #endregion

        /// <summary>
        /// With a null filter or an empty input, every element is wrapped in input order. Otherwise
        /// each one is wrapped first and kept only if IsOverlappedWith finds a common bit. Example:
        /// a filter with bits 0 and 3 keeps an entry with bits 3 and 5 but drops one with only bit
        /// 1.
        /// </summary>
        internal static ObjectPermissionInfo[] CreateFromSmo(
            Microsoft.SqlServer.Management.Smo.ObjectPermissionInfo[] infos,
            ObjectPermissionSet filter)
        {
            ObjectPermissionInfo[] ret;
            if(null == filter || infos.Length == 0)
            {
                ret = new ObjectPermissionInfo[infos.Length];
                for(int i = 0; i < infos.Length; i++)
                {
                    ret[i] = new ObjectPermissionInfo(infos[i]);
                }
            }
            else
            {
                List<ObjectPermissionInfo> lst = new List<ObjectPermissionInfo>();
                foreach(Microsoft.SqlServer.Management.Smo.ObjectPermissionInfo smopi in infos)
                {
                    ObjectPermissionInfo opi = new ObjectPermissionInfo(smopi);
                    if(opi.PermissionType.IsOverlappedWith(filter))
                    {
                        lst.Add(opi);
                    }
                }
                ret = lst.ToArray();
            }
            return ret;
        }
    }
}
