using SelsaRen.Common.Scripting;
namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// This collection encapsulates a collection of Sql CLR Assemblies.
    /// </summary>
    public sealed class SqlAssemblyCollection : SqlObjectsBase<SqlAssembly>
    {
        /// <summary>
        /// One wrapper per scripter assembly, added in the scripter's order.
        /// </summary>
        private readonly Database parent;
        private SqlAssembly activeSqlAssembly;
        internal SqlAssemblyCollection(Database aDatabase)
        {
            parent = aDatabase;
            foreach (Sql2005Assembly asm in aDatabase.Scripter.Assemblies)
            {
                Add(new SqlAssembly(asm, aDatabase));
            }
        }

        /// <summary>
        /// Returns the database object that this collection belongs to.
        /// </summary>
        public Database Parent
        {
            get { return parent; }
        }

        /// <summary>
        /// Holds a selection set by callers; the collection never sets or checks it, and it starts
        /// as null.
        /// </summary>
        public SqlAssembly ActiveSqlAssembly
        {
            get { return activeSqlAssembly; }
            set { activeSqlAssembly = value; }
        }
    }
}
