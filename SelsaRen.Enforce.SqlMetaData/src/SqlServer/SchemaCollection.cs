/*
 * Wraps each Sql2005Schema from the database's scripter as a Schema, all built in the constructor;
 * Parent returns that database.
 */
namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// collection of schema objects.
    /// </summary>
	public sealed class SchemaCollection : SqlObjectsBase<Schema>
    {
        private readonly Database parent;

        internal SchemaCollection(Database aDatabase)
        {
            this.parent = aDatabase;
            foreach (SelsaRen.Common.Scripting.Sql2005Schema schema in aDatabase.Scripter.Schemas)
            {
                Add(new Schema(schema, aDatabase));
            }
        }

        public Database Parent
        {
            get { return parent; }
        }
    }
}
