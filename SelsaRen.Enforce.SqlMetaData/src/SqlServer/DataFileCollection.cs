/*
 * Wraps each SMO data file of the given file group in a DataFile when constructed, passing along
 * that file group and the database, and exposes the file group as Parent.
 */
using SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class DataFileCollection : SqlObjectsBase<DataFile>
    {
        readonly FileGroup parent;

        internal DataFileCollection(Database aDatabase, FileGroup aFileGroup)
        {
            this.parent = aFileGroup;
            foreach (Microsoft.SqlServer.Management.Smo.DataFile d in aFileGroup.SmoFileGroup.Files)
            {
                this.Add(new DataFile(d, aFileGroup, aDatabase));
            }
        }

		public FileGroup Parent
        {
            get 
            {
                return this.parent;
            }
        }
	}
}
