/*
 * A DELETE statement; all behavior comes from AliasedChangeDataStatement.
 */
namespace SelsaRen.Enforce.SqlScript
{
  public sealed class DeleteStatement: AliasedChangeDataStatement
  {
    public DeleteStatement(StatementBuilder builder): base(builder)
    {
    }
  }
}
