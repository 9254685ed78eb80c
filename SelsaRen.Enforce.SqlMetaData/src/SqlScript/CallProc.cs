/*
 * Models a stored procedure call: the procedure name, the full text of each argument, the
 * argument's unquoted value, and whether arguments are passed by name or by position. The base
 * ExecStatement constructor runs first. This constructor then searches the whole node for an
 * object name and its parameter nodes. If no name was found, it cuts the name out of the raw
 * statement text. IsDeprected and IsUndocumented look up the bare procedure name in the
 * script-wide lists.
 */
using System.Collections.Generic;
using System.Xml;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlScript
{
  public sealed class CallProc : ExecStatement
  {
    public string[] ParametersExpressions => parameters_expressions.ToArray();

    public string[] ParametersValues => parameters_vals.ToArray();

    public bool IsFullyQualified => CheckIsFullyQualified(Procedure);

    public bool IsDeprected
    {
      get
      {
        // Brackets and any schema or database prefix are dropped, so "[dbo].[sp_old]" is looked up
        // as "sp_old", ignoring case.
        var name = Procedure.Replace("[", "").Replace("]", "");
        var ind = name.LastIndexOf('.');
        if (ind >= 0)
        {
          name = name.Substring(ind + 1);
        }
        return SQLScript.DeprecatedList.ContainsIgnoreCase(name);
      }
    }

    public bool IsUndocumented
    {
      get
      {
        var name = Procedure.Replace("[", "").Replace("]", "");
        var ind = name.LastIndexOf('.');
        if (ind >= 0)
        {
          name = name.Substring(ind + 1);
        }
        return SQLScript.UndocumentedList.ContainsIgnoreCase(name);
      }
    }
    private List<string> parameters_expressions = new List<string>();
    private List<string> parameters_vals = new List<string>();

    public CallProc(StatementBuilder builder) : base(builder)
    {
      var objname = builder.stick.SingleStick(".//object_name");
      if (objname != null)
      {
        Procedure = objname.Text();
        foreach (XmlElement stick in builder.stick.SubSticks(".//execute_parameter"))
        {
          if (ProcedureCallMode == ProcedureCallMode.NA)
          {
            ProcedureCallMode = ProcedureCallMode.NamelessParameters;
          }
          var parm_expr = stick.Text();
          parameters_expressions.Add(parm_expr);
          // Stored value is unquoted here, unlike in ExecStatement; the mode check uses the raw
          // value text.
          var parm_raw = stick.Text("all_expression_except_select");
          var parm_val = parm_raw.Unquoted();
          parameters_vals.Add(parm_val);
          // An argument counts as named when its full text differs from its value and ends with
          // it: "@id = 5" against "5" switches to NamedParameters, while a bare "5" equals its
          // value and leaves the mode unchanged.
          if (ProcedureCallMode != ProcedureCallMode.NamedParameters && parm_expr != parm_raw && parm_expr.EndsWith(parm_raw))
          {
            ProcedureCallMode = ProcedureCallMode.NamedParameters;
          }
        }
      }

      //If Procedure is empty, fill it from the statement itself
      if (string.IsNullOrWhiteSpace(Procedure))
      {
        // Example: "EXEC dbo.p @a = 1" loses its five-character "EXEC " prefix and is cut at the
        // first space, giving "dbo.p"; a text with no space becomes the name whole.
        var statementText = builder.stick.Text().NormalizeSpaces();
        if (statementText.StartsWith("EXECUTE ", System.StringComparison.InvariantCultureIgnoreCase))
        {
          statementText = statementText.Substring(8);
        }
        else if (statementText.StartsWith("EXEC ", System.StringComparison.InvariantCultureIgnoreCase))
        {
          statementText = statementText.Substring(5);
        }
        var ind = statementText.IndexOf(' ');

        if (ind == -1)
        {
          Procedure = statementText;
        }
        else
        {
          Procedure = statementText.Substring(0, ind);
        }
      }
    }
  }
}
