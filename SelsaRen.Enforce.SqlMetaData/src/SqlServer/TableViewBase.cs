/*
 * Shared base for tables and views, exposing lazily built collections of columns, extended
 * properties, indexes, statistics and triggers. Each collection is created on its first access and
 * then cached in its field. Triggers and statistics are produced by abstract factory methods that
 * derived classes supply. The full-text index exists only when the underlying scripter object is a
 * table that has one.
 */
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
	public abstract class TableViewBase : SchemaSqlObject, IScriptable
	{
		private ColumnCollection columns;
		private ExtendedPropertyCollection extendedProperties;
		private IndexCollection indexes;
		private FullTextIndex fullTextIndex;
		private StatisticCollection statistics;
		private TriggerCollection triggers;

		/// <summary>
		/// The scripter object is cast to ISql2005SchemaScopedObject, so passing an object that
		/// does not implement it throws here.
		/// </summary>
		internal TableViewBase(SqlObject aTableOrView, Database db) : base(db, (ISql2005SchemaScopedObject)aTableOrView)
		{
		}

        public ColumnCollection Columns
        {
            get
            {
                if (columns == null)
                {
                    // The true argument is passed on to ColumnCollection when the columns are
                    // first requested.
                    columns = new ColumnCollection(this, true);
                }
                return columns;
            }
        }

		public ExtendedPropertyCollection ExtendedProperties
		{
			get
			{
				if(extendedProperties == null)
				{
					extendedProperties = new ExtendedPropertyCollection((SqlObject)scripterSqlObject, this);
				}
				return extendedProperties;
			}
		}

		public IndexCollection Indexes
		{
			get
			{
				if(indexes == null)
				{
					indexes = new IndexCollection(this);
				}
				return indexes;
			}
		}

		public bool IsSystemObject
		{
			get { return scripterSqlObject.IsSystemObject; }
		}

		public FullTextIndex FullTextIndex
		{
			get
			{
				// A null result is not cached, so for views or tables without a full-text index
				// the type check runs again on every access.
				if (fullTextIndex == null)
				{
					// A view's scripter object is not a Sql2005Table, so views always get null
					// here.
					Sql2005Table t = scripterSqlObject as Sql2005Table;
					if (t != null && t.FulltextIndex != null)
					{
						fullTextIndex = new FullTextIndex((Sql2005FulltextIndex) t.FulltextIndex, (Table) this);
					}
				}
				
				return fullTextIndex;
			}
		}

		public StatisticCollection Statistics
		{
			get
			{
				if (statistics == null)
				{
					// Deferred to the derived class, which decides how statistics are loaded for a
					// table or a view.
					statistics = CreateStatistics();
				}
				return statistics;
			}
		}

        public TriggerCollection Triggers
        {
            get
            {
                if (triggers == null)
                {
                    triggers = CreateTriggers();
                }
                return triggers;
            }
        }

		/// <summary>
		/// Derived classes supply their own SMO table or view object through this property.
		/// </summary>
		internal abstract Microsoft.SqlServer.Management.Smo.TableViewBase SmoTableViewBase
		{
			get;
		}

		internal abstract TriggerCollection CreateTriggers();

		internal abstract StatisticCollection CreateStatistics();

		/// <summary>
		/// Returns the scripter's CREATE DDL for the table or view via its out parameter.
		/// </summary>
		public string Script()
		{
			string s;
			scripterSqlObject.ScriptCreate(out s);
			return s;
		}
	}
}
