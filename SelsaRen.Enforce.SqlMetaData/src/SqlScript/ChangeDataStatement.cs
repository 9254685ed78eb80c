/*
 * Base for statements that modify a table, resolving the target table and the OUTPUT clause from
 * the parse tree; both are rebuilt on every property access.
 */
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlScript
{
  public abstract class ChangeDataStatement: DMLStatement
  {
    public TableSource TargetTable => LazyLoadedTargetTable();
    public OutputClause OutputClause => LazyLoadedOutputClause();

    protected ChangeDataStatement(StatementBuilder builder): base(builder)
    {
    }

    protected virtual TableSource LazyLoadedTargetTable()
    {
      var target = Stick.SingleStick(".//insert_delete_update_table_destination");
      var name = target.Text();
      // A target written as an alias, as in UPDATE t ... FROM Orders t, resolves to the table
      // source carrying that alias; otherwise the destination node itself is used.
      foreach (var element in Stick.SubSticks(".//table_source"))
      {
        var alias = element.SingleStick(".//table_alias");
        if (alias != null && alias.Text() == name)
        {
          return new TableSource(this, element, null, name, null);
        }
      }
      return new TableSource(this, target, null, name, null);
    }

    private OutputClause LazyLoadedOutputClause()
    {
      var stick = Stick.SingleStick(".//output_clause");
      if (stick != null && stick.Text() != "")
      {
        return new OutputClause(this, stick);
      }
      else
      {
        return null;
      }
    }
  }
}
