using SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Access Symetric key metadata of the database object.
    /// </summary>
    public sealed class SymmetricKeyCollection : SqlObjectsBase<SymmetricKey>
    {
        private readonly Database parent;
        /// <summary>
        /// Settable marker for the key currently being inspected; the collection never sets it
        /// itself.
        /// </summary>
        private SymmetricKey activeKey;

        internal SymmetricKeyCollection(Database aDatabase)
        {
            this.parent = aDatabase;

            // Every symmetric key from the scripter is wrapped, with no filtering, so the
            // collection mirrors the scripter list.
            foreach (Sql2005SymmetricKey symmetricKey in aDatabase.Scripter.SymmetricKeys)
            {
                        this.Add(new SymmetricKey(symmetricKey, aDatabase));            
            }
        }

        /// <summary>
        /// Gets the parent collection.
        /// </summary>
        /// <value>
        /// The database.
        /// </value>
        public Database Parent
        {
            get { return parent; }
        }

        public SymmetricKey ActiveKey
        {
            get { return this.activeKey; }
            set { this.activeKey = value; }
        }
    }
}
