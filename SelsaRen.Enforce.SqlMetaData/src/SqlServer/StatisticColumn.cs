/*
 * Represents one column of a statistics object, keyed by the column's name and holding its
 * position within the statistic. The owning Statistic serves both as its public Parent and as the
 * parent reported to the base class.
 */
using Microsoft.SqlServer.Management.Smo;
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;
namespace SelsaRen.Enforce.SqlServer
{
    public sealed class StatisticColumn :DatabaseSubObject
    {
        private readonly SqlReferenceColumn scriptingColumn;
        private readonly Statistic parent;
        /// <summary>
        /// The base is built from the column name alone, while the scripting column is kept here so
        /// ID can read its KeyNo.
        /// </summary>
        internal StatisticColumn(SqlReferenceColumn obj, Statistic s) : base(s.Database, obj.Name) 
        {
            scriptingColumn = obj;
            parent = s;
        }

        /// <summary>
        /// Gets the position in the Statistic.
        /// </summary>
        public int ID
        {
            get { return scriptingColumn.KeyNo; }
        }

        /// <summary>
        /// Gets the parent Statistic.
        /// </summary>
        public Statistic Parent 
        {
            get { return parent; }
        }

        protected override RuledObjectBase ParentSqlObject
        {
            get { return parent; }
        }

        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.StatisticColumn; }
        }


    }
}
