// Stands in for SMO's Database: the members the SqlServer wrappers (SelsaRen.Enforce.SqlMetaData) read besides the others.
namespace Microsoft.SqlServer.Management.Smo
{
    public sealed partial class Database
    {
        /// <summary>Whether the database is mirrored: a catalog script cannot set up mirroring, so never.</summary>
        public bool IsMirroringEnabled
        {
            get { return false; }
        }
    }
}
