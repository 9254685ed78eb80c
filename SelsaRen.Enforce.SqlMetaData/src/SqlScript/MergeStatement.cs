/*
 * A MERGE statement whose target comes from the merge destination node instead of the generic
 * destination lookup.
 */
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlScript
{
  public sealed class MergeStatement: ChangeDataStatement
  {
    public MergeStatement(StatementBuilder builder): base(builder)
    {
    }

    protected override TableSource LazyLoadedTargetTable()
    {
      var target = Stick.SingleStick(".//merge_table_destination");
      var name = target.Text("object_name_or_variable");
      var alias = target.Text("table_alias");
      // When name and alias are equal, the name is passed once; otherwise the alias and the name
      // go as separate arguments.
      if (name == alias)
      {
        return new TableSource(this, target.SingleStick("object_name_or_variable"), null, name, null);
      }
      else
      {
        return new TableSource(this, target.SingleStick("object_name_or_variable"), null, alias, name);
      }
    }
  }
}
