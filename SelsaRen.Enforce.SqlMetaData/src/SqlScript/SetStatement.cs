/*
 * Reads a SET statement into its option kind, its ON/OFF state and a string value. For DATEFORMAT
 * and TRANSACTION ISOLATION LEVEL, the string value holds the option's argument instead of ON or
 * OFF.
 */
using System;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlScript
{
  public sealed class SetStatement : Statement
  {
    public readonly bool? OFF;
    public readonly SetStatementType SetStatementType;
    public readonly string StrValue;
    /// <summary>
    /// Null when the statement had no ON/OFF token; otherwise the negation of OFF, so "SET NOCOUNT
    /// ON" gives ON true and OFF false.
    /// </summary>
    public bool? ON => OFF == null ? null as bool? : !OFF.Value;

    public String TableName
    {
      get
      {
        // Only IDENTITY_INSERT names a table; every other option returns null.
        if (SetStatementType != SetStatementType.IDENTITY_INSERT)
        {
          return null;
        }
        else
        {
          return Stick.Text(".//object_name");
        }
      }
    }

    public SetStatement(StatementBuilder builder) : base(builder)
    {
      StrValue = builder.stick.Text(".//on_or_off_tag").ToUpper();
      if (StrValue == "")
      {
        StrValue = null;
      }
      else
      {
        OFF = StrValue == "OFF";
      }
      var set_option_on_off_list = builder.stick.Text(".//set_option_on_off_list").ToUpper();
      if (set_option_on_off_list.IsNotEmpty())
      {
        if (set_option_on_off_list.StartsWith("STATISTICS"))
        {
          // Spaces become underscores so that "STATISTICS IO" is parsed as "STATISTICS_IO"; the
          // parse below ignores case.
          set_option_on_off_list = set_option_on_off_list.Replace(" ", "_");
        }
        // An option with no matching SetStatementType member leaves None.
        Enum.TryParse(set_option_on_off_list, true, out SetStatementType);
      }
      else
      {
        var set_dateformat_option_const = builder.stick.Text(".//set_dateformat_option_const");
        if (set_dateformat_option_const.IsNotEmpty())
        {
          SetStatementType = SetStatementType.DATEFORMAT;
          StrValue = set_dateformat_option_const;
        }
        else
        {
          var set_transaction_isolation_level = builder.stick.Text(".//set_transaction_isolation_level");
          if (set_transaction_isolation_level.IsNotEmpty())
          {
            SetStatementType = SetStatementType.TRANSACTION_ISOLATION_LEVEL;
            StrValue = set_transaction_isolation_level;
          }
        }
      }
    }

    public string OptValue => Script();
  }
}
