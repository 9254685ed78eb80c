using SelsaRen.Enforce.SqlMetaData;
using System.Collections.Generic;
using System.Xml;

namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// Represents FROM clause, which means we should expect list of table sources
    /// </summary>
    public class FromClause : StatementsPart
    {
        internal FromClause(Statement Statement, XmlElement stick) :
            base(stick, Statement)
        {
        }

        /// <summary>
        /// Gets the list of dataset-returning entities in the FROM clause
        /// </summary>
        public IReadOnlyCollection<TableSource> TablesList { get { return LazyLoadedTablesList(); } }

        private IReadOnlyCollection<TableSource> LazyLoadedTablesList()
        {
            List<TableSource> lst = new List<TableSource>();

            // With joins only the first table source of each match is taken; join sides come
            // through Joins instead.
            string what = HasJoins ? ".//table_source[1]" : ".//table_source";
            Stick.ForEachSubStick(what, stick => lst.Add(new TableSource(Statement, stick, this, null, null)));

            return lst;
        }

        /// <summary>
        /// Gets the list of all join clauses
        /// </summary>
        public IReadOnlyCollection<JoinClause> Joins { get { return LazyLoadedJoins(); } }

        IReadOnlyCollection<JoinClause> LazyLoadedJoins()
        {
            List<JoinClause> lst = new List<JoinClause>();
            // Without a joined_table element the list stays empty even if table_join elements
            // exist.
            if (!HasJoins)
                return lst;

            Stick.ForEachSubStick(".//table_join", stick => lst.Add(new JoinClause(Statement, stick, this)));

            return lst;
        }

        /// <summary>
        /// Returns if there are joins in query
        /// </summary>
        public bool HasJoins { get { return Stick.Text(".//joined_table").Length > 0; } }

        /// <summary>
        /// gets owner statement
        /// </summary>
        public SelectStatement SelectStatement { get { return Statement as SelectStatement; } }

    }

}
