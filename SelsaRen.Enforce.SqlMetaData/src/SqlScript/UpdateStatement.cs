using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlScript
{
  public sealed class UpdateStatement: AliasedChangeDataStatement
  {
    /// <summary>
    /// Obtains an array of forcedly updated columns
    /// </summary>
    public string[] UpdatedColumns => Stick.TextArray(".//update_merge_set_list/update_merge_set/object_name_or_variable/object_name");
 
    public UpdateStatement(StatementBuilder builder): base(builder)
    {
    }
  }
}
