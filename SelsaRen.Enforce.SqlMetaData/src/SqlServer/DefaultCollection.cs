/*
 * Fills itself once, at construction, with a Default for each Sql2005Default the database's
 * scripter lists, keeps the database as Parent, and holds an ActiveDefault that stays null until a
 * caller sets it.
 */
namespace SelsaRen.Enforce.SqlServer
{
	using SelsaRen.Common.Scripting;

	public sealed class DefaultCollection : SqlObjectsBase<Default>
	{
		readonly Database parent;
		internal DefaultCollection(Database aDatabase)
		{
			this.parent  = aDatabase;

			foreach ( Sql2005Default d in aDatabase.Scripter.Defaults )
			{
				this.Add( new Default( d, aDatabase ) );
			} // foreach
		} // DefaultCollection

		public Database Parent
		{
			get{return this.parent;}
		}

        Default current;
        public Default ActiveDefault
        {
			get{ return this.current; }
        	set{ this.current = value;}
        }
	}
}
