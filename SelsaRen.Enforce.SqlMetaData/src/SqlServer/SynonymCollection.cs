using SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Access Synonym metadata of the database object.
    /// </summary>
    public sealed class SynonymCollection : SqlObjectsBase<Synonym>
    {
        private readonly Database parent;

        internal SynonymCollection(Database db)
        {
            this.parent = db;

            // Every synonym from the scripter is wrapped, with no filtering.
            foreach (Sql2005Synonym synonym in db.Scripter.Synonyms)
            {
                        this.Add(new Synonym(synonym, db));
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
    }
}
