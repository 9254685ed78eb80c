/*
 * Records a parse failure as a statement, taking the message and the failing text from the node's
 * message and text attributes.
 */
namespace SelsaRen.Enforce.SqlScript
{
  public sealed class ScriptError : Statement
  {
    public readonly string ErrorMessage;
    public readonly string StatementWithError;

    public ScriptError(StatementBuilder builder) : base(builder)
    {
      ErrorMessage = builder.stick.Attributes["message"].Value;
      StatementWithError = builder.stick.Attributes["text"].Value;
    }
  }
}
