using Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Holds one View wrapper per scripter view of a database.
    /// </summary>
    public sealed class ViewCollection : SqlObjectsBase<View>
	{
        private View current;
      
        /// <summary>
        /// A system database leaves the collection empty. Any other database gets one View per
        /// scripter view, in scripter order.
        /// </summary>
        internal ViewCollection(Database aDatabase)
		{
            // if the specified database is a system object return empty collection
            if (aDatabase.SmoDatabase.IsSystemObject == true)
            {
                return;
            }
            else
            {
                // enum all the views in the specified database
                foreach (SelsaRen.Common.Scripting.Sql2005View scripterView in aDatabase.Scripter.Views)
                {
                    // create managed View object based on scripter object and add it to the collection
                    this.Add(new View(scripterView, aDatabase));
                }
            }
        }
        
        /// <summary>
        /// Null until set. Any View can be assigned, and it is not checked against the collection.
        /// </summary>
        public View ActiveView
        {
            get
            {
                return this.current;
            }
            set
            {
                this.current = value;
            }
        }

	}
}
