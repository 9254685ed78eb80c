/*
 * Wraps SMO database permission records, turning each one's permission type into a
 * DatabasePermissionSet, and builds arrays of them from SMO arrays, optionally keeping only
 * entries whose set overlaps a filter.
 */
using System.Collections.Generic;
using SMO = Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Enforce.SqlServer
{

  public sealed class DatabasePermissionInfo :
    PermissionInfo    {
    private readonly DatabasePermissionSet permissionType;

    internal DatabasePermissionInfo(SMO.DatabasePermissionInfo pi)
      : base(pi)
    {
      this.permissionType = DatabasePermissionSet.CreateFromSmo(pi.PermissionType);
    }

    public DatabasePermissionSet PermissionType
    {
      get { return permissionType; }
    }

    internal static DatabasePermissionInfo[] CreateFromSmo(SMO.DatabasePermissionInfo[] infos,
      DatabasePermissionSet filter)
    {
      // A null filter keeps every entry with the same length and order; otherwise only overlapping
      // entries are kept, in input order, so the result may be empty.
      if (null == filter)
      {
        DatabasePermissionInfo[] ret = new DatabasePermissionInfo[infos.Length];
        for (int i = 0; i < infos.Length; i++)
          ret[i] = new DatabasePermissionInfo(infos[i]);
        return ret;
      }
      else
      {
        List<DatabasePermissionInfo> ret = new List<DatabasePermissionInfo>();
        foreach (var item in infos)
        {
          var dp = new DatabasePermissionInfo(item);
          if (dp.PermissionType.IsOverlappedWith(filter))
            ret.Add(dp);
        }
        return ret.ToArray();
      }
    }
  }
}
