using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using System.Xml;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlScript
{
  /// <summary>
  /// Represents one or multiple SQL statements, stored procedures, functions, etc. an analyzed SQL script contains.
  /// <para>Batch statements on procedures and functions would be included as parts of these stored procedures.</para>
  /// <para><see cref="Comments"/> property obtains a list of comments part of this module.</para>
  /// </summary>
  public sealed class Batch : Module
  {
    private XmlDocument savedPlan = null;

    /// <summary>
    /// Obtains the batch statement execution plan
    /// </summary>
    public XmlDocument ExecutionPlan => LazyLoadedExecutionPlan();

    internal Batch(StatementBuilder builder) : base(builder)
    {
    }

    /// <summary>
    /// Obtains a collection of comments included in this batch statement
    /// </summary>
    public IReadOnlyCollection<Comment> Comments => statements.WhereTyped<Comment>();

    internal XmlDocument LazyLoadedExecutionPlan()
    {
      // The plan is fetched once and cached; later calls return the saved document.
      if (savedPlan == null)
      {
        // SHOWPLAN_XML makes the server return the plan instead of running the batch, so it is
        // switched off in finally even on failure.
        server.Connection.Execute("SET SHOWPLAN_XML ON");
        try
        {
          savedPlan = new XmlDocument();

          //IMPORTANT: GET Encoding right. SQL Server is sending text encoded in current windows code page.
          //           Normal converting results in errors at SPECIAL CHARACTERS in string literals or processing instructions.
          //           We have got correct result, string with correct symbols encoded by current windows code page (e.g. Cyrillic = 1251).
          var plan_str = server.Connection.ExecuteString(Definition);
          // The declared encoding is the local Windows code page, e.g. windows-1251, matching how
          // the plan text arrives.
          var xml_str = string.Format("<?xml version=\"1.0\" encoding=\"windows-{0}\"?>{1}", Encoding.Default.WindowsCodePage, plan_str);
          savedPlan.LoadXml(xml_str);

        }
        catch (SqlException)
        {
          //e.g. use master
          savedPlan.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><sqlplan/>");
        }
        finally
        {
          server.Connection.Execute("SET SHOWPLAN_XML OFF");
        }
      }
      return savedPlan;
    }
  }
}
