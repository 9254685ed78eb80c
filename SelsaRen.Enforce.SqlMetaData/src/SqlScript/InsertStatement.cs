/*
 * Describes an INSERT statement: the explicit target column names and where the inserted rows come
 * from, both re-read from the parse tree on each access.
 */
using System;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlScript
{
  public sealed class InsertStatement: ChangeDataStatement
  {
    /// <summary>
    /// Obtains an array of given insert columns
    /// </summary>
    public string[] ColumnsList => LazyLoadedColumnsList();

    /// <summary>
    /// Identifies whether the source of insert values is supplied with VALUES clause or with SELECT statement
    /// </summary>
    public InsertSourceKind SourceKind => LazyLoadedInsertSourceKind();

    public InsertStatement(StatementBuilder builder) : base(builder)
    {
    }

    private string[] LazyLoadedColumnsList()
    {
      string cols_names = Stick.Text("insert_values_clause/insert_column_list/object_name_list");
      // Example: "a, b" splits to "a" and "b"; an empty column list splits to one empty string,
      // which is replaced by an empty array, as is a null result.
      string[] cols = cols_names?.Split(new char[] { ',' }).TrimAll();
      if (cols == null || (cols.Length == 1 && cols[0].IsEmpty()))
      {
        cols = new string[0];
      }
      return cols;
    }

    private InsertSourceKind LazyLoadedInsertSourceKind()
    {
      // Checked in order: SELECT, then EXEC of a procedure, then EXEC of a dynamic expression;
      // anything else, including a VALUES list, reports Values.
      if (Stick.Text("./insert_values_clause/insert_values_object/select_statement") != "")
      {
        return InsertSourceKind.Select;
      }
      else if (Stick.Text("./insert_values_clause/insert_values_object/execute_statement/execute_statement_as_procedure") != "")
      {
        return InsertSourceKind.ExecProcedure;
      }
      else if (Stick.Text("./insert_values_clause/insert_values_object/execute_statement/execute_statement_as_expression") != "")
      {
        return InsertSourceKind.DynSQL;
      }
      else
      {
        return InsertSourceKind.Values;
      }
    }
  }
}
