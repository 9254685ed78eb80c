/*
 * Models an EXEC statement and, when it calls a stored procedure, records the procedure name, the
 * full text and value of each argument, and the call mode. A dynamic SQL EXEC leaves Procedure
 * null, so IsCallProcedure is false.
 */
using System.Collections.Generic;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlScript
{
  public class ExecStatement: Statement
  {
    private List<string> parameters_expressions = new List<string>();
    private List<string> parameters_vals = new List<string>();

    public ExecStatement(StatementBuilder builder): base(builder)
    {
      // The node may itself be the procedure-call node or contain it as a direct child element;
      // otherwise nothing is recorded as a procedure call.
      var procedure_stick = builder.stick.Name == "execute_statement_as_procedure" ? builder.stick : builder.stick["execute_statement_as_procedure"];
      if (procedure_stick != null)
      {
        var objname = procedure_stick.SingleStick(".//object_name");
        if (objname != null)
        {
          Procedure = objname.Attributes["text"].Value;
          ExecuteMode = ExecuteMode.Procedure;
          foreach (var stick in procedure_stick.SubSticks(".//execute_parameter"))
          {
            if (ProcedureCallMode == ProcedureCallMode.NA)
            {
              ProcedureCallMode = ProcedureCallMode.NamelessParameters;
            }
            var parm_expr = stick.Text();
            parameters_expressions.Add(parm_expr);
            var parm_val = stick.Text("all_expression_except_select");
            // An empty value falls back to the full argument text. This keeps both lists the same
            // length, and because the value then equals the expression, such an argument never
            // marks the call as named.
            if (parm_val == "")
            {
              parm_val = parm_expr;
            }
            parameters_vals.Add(parm_val);
            if (ProcedureCallMode != ProcedureCallMode.NamedParameters && parm_expr != parm_val && parm_expr.EndsWith(parm_val))
            {
              ProcedureCallMode = ProcedureCallMode.NamedParameters;
            }
          }
        }
      }
    }

    /// <summary>
    /// Obtains the Execute Mode - Stored Procedure Statement or Dynamic Statement
    /// </summary>
    public readonly ExecuteMode ExecuteMode;

    /// <summary>
    /// Obtains the procedure's name
    /// </summary>
    public string Procedure { get; protected set; }

    /// <summary>
    /// Obtains the call mode - NA, NamedParameters or NamelessParameters
    /// </summary>
    public ProcedureCallMode ProcedureCallMode { get; protected set; }

    /// <summary>
    /// Checks whether the execution a stored procedure statement or not
    /// </summary>
    public bool IsCallProcedure => Procedure != null;

    /// <summary>
    /// ToArray returns a fresh copy on each call, so callers cannot change the stored lists.
    /// </summary>
    public string[] ParametersExpressions => parameters_expressions.ToArray();

    public string[] ParametersValues => parameters_vals.ToArray();
  }
}
