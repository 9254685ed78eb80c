using System;
using Microsoft.SqlServer.Management.Smo;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Common.Scripting;
using Microsoft.SqlServer.Management.Common;
namespace SelsaRen.Enforce.SqlServer
{

    /// <summary>
    /// This object encapsulates statistics on a SQL database.
    /// </summary>

    public sealed class Statistic : DatabaseSubObject, SqlMetaData.IScriptable
    {
        /// <summary>
        /// Scripter-side statistics metadata; SMO is used only for the values the scripter lacks.
        /// </summary>
        private readonly SqlStatistics scripterStatistic;
        /// <summary>
        /// The table or view that owns this statistic.
        /// </summary>
        private readonly RuledObjectBase parent;
        private Microsoft.SqlServer.Management.Smo.Statistic smoStatistic;
        private StatisticColumnCollection columns;

        /// <summary>
        /// The database comes from the owning object, so the parent must already belong to a
        /// database.
        /// </summary>
        internal Statistic(SqlStatistics obj, DatabaseSubObject p) : base(p.Database, obj)
        {
            scripterStatistic = obj;
            parent = p;
            
        }

        /// <summary>
        /// Gets the name of the filegroup where the index was created.
        /// </summary>
        public string FileGroup 
        {
            get { return ScripterStatistic.FileGroupName; }
        }

        /// <summary>
        /// Gets the filter expression defined on this statistics object.
        /// </summary>
        public string FilterDefinition
        {
            // Filters exist only on SQL Server 2008 or later, so for a parent that is not a table
            // or view, or an older server, an empty string is returned without touching SMO.
            get 
            {
                if (Parent is TableViewBase == false || ((Parent as TableViewBase).Parent.Parent.IsSql2008OrGreater == false))
                    return String.Empty;
                return SmoStatistic.FilterDefinition;
            }
        }

        /// <summary>
        /// Checks that the Statistic object has filter expression on statistics object.
        /// </summary>
        public bool HasFilter
        {
            // Same version and parent checks as FilterDefinition; false is returned without any
            // SMO call when they fail.
            get
            {
                if (Parent is TableViewBase == false || ((Parent as TableViewBase).Parent.Parent.IsSql2008OrGreater == false))
                    return false;
                return SmoStatistic.HasFilter;
            }
        }

        /// <summary>
        /// Gets the id of this Statistic
        /// </summary>
        public int ID
        {
            get { return ScripterStatistic.Id; }
        }

        /// <summary>
        /// Gets a boolean attribute that indicates if the statistic was automatically created.
        /// </summary>
        public bool IsAutoCreated
        {
            get { return SmoStatistic.IsAutoCreated; }
        }

        /// <summary>
        /// Gets a boolean attribute that indicates if the statistic was created with index. 
        /// </summary>
        public bool IsFromIndexCreation
        {
            get { return SmoStatistic.IsFromIndexCreation; }
        }


        /// <summary>
        /// Gets a datetime attribute that specifies the date when statistics (distribution page) were updated.
        /// </summary>
        public DateTime LastUpdated
        {
            get { return SmoStatistic.LastUpdated; }
        }

        /// <summary>
        /// Gets a boolean attribute that indicates if statistics need to be automatically updated.
        /// </summary>
        public bool NoAutomaticRecomputation
        {
            get { return ScripterStatistic.NoRecompute; }
        }

        /// <summary>
        /// Gets the parent RuledObjectBase
        /// </summary>
        public RuledObjectBase Parent
        {
            get { return parent; }
        }

        /// <summary>
        /// Gets the collection of columns defined on this Statistic object.
        /// </summary>
        public StatisticColumnCollection StatisticColumns
        {
            get 
            {
                if (columns == null)
                    columns = new StatisticColumnCollection(this);
                return columns;
            }
        }

        protected override RuledObjectBase ParentSqlObject
        {
            get { return parent; }
        }

        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.Statistic; }
        }

        /// <summary>
        /// Resolves the SMO statistic by name from the parent's SMO table or view; for any other
        /// parent type it stays null, and the SMO-backed properties would then fail.
        /// </summary>
        internal Microsoft.SqlServer.Management.Smo.Statistic SmoStatistic
        {
            get 
            {
                if (smoStatistic == null)
                {
                    if (parent is Table)
                        smoStatistic = ((Table)this.parent).SmoTable.Statistics[this.Name];
                    else if (parent is View)
                        smoStatistic = ((View)this.parent).SmoView.Statistics[this.Name];
                }
                return smoStatistic;
            }
        }

        internal SqlStatistics ScripterStatistic
        {
            get { return scripterStatistic; }
        }

        public string Script()
        {
            string result;
            ScripterStatistic.ScriptCreate(out result);
            return result;
        }
    }
}
