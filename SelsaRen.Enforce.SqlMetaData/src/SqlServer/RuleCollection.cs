/*
 * Wraps every scripter rule of a database as a Rule, all filled in the constructor. It also keeps
 * an ActiveRule that starts null and that callers may set to any value. Unlike the other
 * collections here it is not sealed.
 */
using SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// Wraps a collection of Sql2005Rule objects
	/// </summary>
	public class RuleCollection : SqlObjectsBase<Rule>
    {
        private readonly Database parent;
		private Rule current;

        internal RuleCollection(Database aDatabase)
		{
			this.parent = aDatabase;
			foreach(Sql2005Rule rule in aDatabase.Scripter.Rules)
			{
                Add(new Rule(rule, aDatabase));
            }
        }

		public Database Parent
		{
			get { return this.parent; }
		}

		public Rule ActiveRule
		{
			get { return this.current; }
			set { this.current = value; }
		}
	}
}
