using SelsaRen.Enforce.SqlMetaData;
namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// This collection encapsulates the statistics of a table or view.
    /// </summary>
    public sealed class StatisticCollection : SqlObjectsBase<Statistic>
    {
        /// <summary>
        /// Either a table or a view, depending on which constructor ran.
        /// </summary>
        private readonly RuledObjectBase parent;
        /// <summary>
        /// Creates a StatisticCollection by iterating over the statistics of the table.
        /// </summary>
        internal StatisticCollection(Table t)
        {
            parent = t;
            // Wraps each scripter statistic of the table, in the scripter's order.
            foreach (SelsaRen.Common.Scripting.SqlStatistics statistic in t.ScripterTable.Statistics) 
            {
                Add(new Statistic(statistic,t));
            }
        }

        internal StatisticCollection(View v)
        {
            parent = v;
            foreach (SelsaRen.Common.Scripting.SqlStatistics statistic in v.ScripterView.Statistics)
            {
                Add(new Statistic(statistic, v));
            }
        }

        /// <summary>
        /// Gets the parent table or view.
        /// </summary>
        public RuledObjectBase Parent
        {
            get { return parent; }
        }

    }
}
