using System;
using System.Collections.Generic;
using System.Linq;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlScript
{
  /// <summary>
  /// NOTE: this class is a root for SQL expression statements as e.g. SELECT/CTE also acts as subquery in other statements.
  /// </summary>
  public class SelectStatement: DMLStatement
  {
    /// <summary>
    /// Checks whether this select statement is with TOP clause included
    /// </summary>
    public bool HasTopClause => Stick.CheckClause("./query_specification/query_top");

    /// <summary>
    /// Checks whether this select statement is with DISTINCT clause included
    /// </summary>
    public bool HasDistinct => Stick.CheckClause("./query_specification/query_all_distinct");

    /// <summary>
    /// Checks whether this select statement is with GROUB BY clause included
    /// </summary>
    public bool HasGroupByClause => Stick.CheckClause("./query_specification/group_by_clause_opt[@text]");

    /// <summary>
    /// Checks whether this select statement is with ORDER BY clause included
    /// </summary>
    public bool HasOrderByClause => Stick.CheckClause("./order_by_clause_opt[@text]");

    /// <summary>
    /// Checks whether this select statement is with HAVING clause included
    /// </summary>
    public bool HasHavingClause => Stick.CheckClause("./query_specification/having_clause_opt[@text]");

    /// <summary>
    /// Checks whether HAVING clause of this select statement contains any aggregate function
    /// </summary>
    public bool HasAggregateInHaving => LazyLoadedHasAggregateInHaving();

    /// <summary>
    /// Obtains a list of columns in this select statement
    /// </summary>
    public string ColumnsList => Stick.Text("./query_specification/select_list");

    /// <summary>
    /// Checks whether COLUMNS list of this select statement is the fully included columns asterisk
    /// </summary>
    public bool IsAsterisk => ColumnsList == "*";

    /// <summary>
    /// Obtains an INTO clause of this select statement
    /// </summary>
    public IntoClause IntoClause => LazyLoadedIntoClause();

    /// <summary>
    /// Checks whether this select statement contains TSQL outer joins syntax or not
    /// </summary>
    public bool HasOldStyleOuterJoin => WhereClause?.Definition.Contains("*=") == true || WhereClause?.Definition.Contains("=*") == true;

    /// <summary>
    /// List all columns used in the projection of the select statement
    /// </summary>
    public IReadOnlyCollection<SelectedColumn> SelectedColumns => LazyLoadedSelectedColumns();

    /// <summary>
    /// Obtains an ORDER BY clause of this select statement
    /// </summary>
    public OrderByClause OrderByClause => LazyLoadedOrderByClause();

    public SelectStatement(StatementBuilder builder): base(builder)
    {
    }

    private OrderByClause LazyLoadedOrderByClause()
    {
      var stick = Stick.SingleStick("./order_by_clause_opt");
      if (stick != null && stick.Text() != "")
      {
        return new OrderByClause(this, stick);
      }
      else
      {
        return null;
      }
    }

    private bool LazyLoadedHasAggregateInHaving()
    {
      if (HasHavingClause)
      {
        foreach (var func_name in Stick.TextArray("./query_specification/having_clause_opt[@text]//qualified_function/object_name"))
        {
          // Function names are lower-cased before lookup, so AggregateFunctions entries must be
          // lower case.
          if (new List<string>(SQLScript.AggregateFunctions).Contains(func_name.ToLower()))
          {
            return true;
          }
        }
      }
      return false;
    }

    private IReadOnlyCollection<SelectedColumn> LazyLoadedSelectedColumns()
    {
      var lst = new List<SelectedColumn>();
      // Columns are numbered from 1 in document order, counting only this query's own select list.
      var columnNumber = 0;
      Stick.ForEachSubStick("./query_specification/select_list/select_body", stick =>
      {
        lst.Add(new SelectedColumn(this, stick, ++columnNumber));
      });

      return lst;
    }

    private IntoClause LazyLoadedIntoClause()
    {
      // An empty into_clause node is treated as absent and yields null.
      var stick = Stick.SingleStick("./query_specification/into_clause_opt");
      if (stick != null && stick.Text() != "")
      {
        return new IntoClause(this, stick);
      }
      else
      {
        return null;
      }
    }
  }
}
