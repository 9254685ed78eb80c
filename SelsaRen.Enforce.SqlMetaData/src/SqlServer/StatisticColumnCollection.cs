/*
 * Builds one StatisticColumn for each column listed by the statistic's scripting object, in that
 * order, at construction, each linked back to the owning Statistic.
 */
using SelsaRen.Enforce.SqlMetaData;
namespace SelsaRen.Enforce.SqlServer
{
    public sealed class StatisticColumnCollection : SqlObjectsBase<StatisticColumn>
    {
        private readonly Statistic parent;
        internal StatisticColumnCollection(Statistic s) 
        {
            parent = s;
            foreach (SelsaRen.Common.Scripting.SqlReferenceColumn sc in s.ScripterStatistic.Columns) 
            {
                // Parent reads the field set just above, so that assignment has to come first.
                Add(new StatisticColumn(sc, Parent));
            }
        }

        /// <summary>
        /// Gets the parent statistic.
        /// </summary>
        public Statistic Parent
        {
            get { return parent; }
        }
    }
}
