/*
 * Shared base for SELECT and data-changing statements that exposes their subqueries, FROM and
 * WHERE clauses, table list and joins. Each property re-reads the parse tree when accessed, and
 * the FROM and WHERE lookups accept either the SELECT layout or the UPDATE/DELETE layout of the
 * tree.
 */
using System.Collections.Generic;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlScript
{
  public abstract class DMLStatement: Statement
  {
    private IReadOnlyCollection<SubQuery> LazyLoadedSubqueries()
    {
      // One cloned builder, scoped as a SELECT and parented to this statement, is reused; its
      // stick is pointed at each select_statement node found at any depth before the SubQuery is
      // built from it.
      var select_builder = CloneBuilder();
      select_builder.parent = this;
      select_builder.scope = SqlObjectTypeScope.SelectStatement;
      var lst = new List<SubQuery>();
      Stick.ForEachSubStick(".//select_statement", stick =>
      {
        select_builder.stick = stick;
        var select = new SubQuery(select_builder);
        lst.Add(select);
      });
      return lst;
    }

    protected DMLStatement(StatementBuilder builder) : base(builder)
    {
    }

    private FromClause LazyLoadedFromClause()
    {
      const string SelectFromPath = "./query_specification/from_clause_opt";
      const string ChangeFromPath = "./update_from_where_clause";
      var stick = Stick.SingleStick(SelectFromPath + "|" + ChangeFromPath);
      if (stick != null)
      {
        return new FromClause(this, stick);
      }
      else
      {
        return null;
      }
    }

    private WhereClause LazyLoadedWhereClause()
    {
      const string SelectWherePath = "./query_specification/where_clause_opt";
      // For change statements the WHERE condition is the search condition nested under
      // update_from_where_clause rather than a separate node.
      const string ChangeWherePath = "./update_from_where_clause/all_search_condition";
      var stick = Stick.SingleStick(SelectWherePath + "|" + ChangeWherePath);
      if (stick != null)
      {
        return new WhereClause(this, stick);
      }
      else
      {
        return null;
      }
    }

    public IReadOnlyCollection<SubQuery> SubQueries => LazyLoadedSubqueries();

    public WhereClause WhereClause => LazyLoadedWhereClause();

    public FromClause FromClause => LazyLoadedFromClause();

    /// <summary>
    /// List tables e.g. in FROM and JOIN clauses
    /// </summary>
    public IReadOnlyCollection<TableSource> TablesList
    {
      get
      {
        // Returns an empty list instead of null when there is no FROM clause.
        if (FromClause != null)
        {
          return FromClause.TablesList;
        }
        else
        {
          return new List<TableSource>();
        }
      }
    }

    public IReadOnlyCollection<JoinClause> Joins
    {
      get
      {
        if (FromClause != null)
        {
          return FromClause.Joins;
        }
        else
        {
          return new List<JoinClause>();
        }
      }
    }

    public bool HasJoins => FromClause?.HasJoins == true;
  }
}
