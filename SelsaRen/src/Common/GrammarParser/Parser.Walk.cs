/*
 * Turns a ScriptDom syntax tree into an XML tree whose element names are grammar rule names. Walk
 * dispatches on the fragment's type and uses Add, Name and Token to append nested elements under
 * the parent. It then recurses into the parts that belong inside them, and falls back to Kids for
 * fragments with no rule. The helpers below handle shapes shared by several statements: DML
 * targets, OUTPUT, FROM/WHERE of UPDATE and DELETE, table definitions, module parameters and
 * cursor options. Two pieces of state link the calls: the SELECT case records its query
 * expressions and INTO target for the QuerySpecification case, and TableDefinition picks the
 * column element names the ColumnDefinition case uses.
 */
using System.Linq;
using System.Xml;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SelsaRen.Common.GrammarParser
{
    /// <summary>
    /// The element names per ScriptDom fragment. A fragment with no entry here adds no element of its own; its
    /// children are walked in its place.
    /// </summary>
    public sealed partial class Parser
    {
        /// <summary>
        /// The query expression of the SELECT statement being walked: its ORDER BY belongs to select_statement,
        /// its INTO to its (first) query_specification.
        /// </summary>
        private QueryExpression topQuery, intoQuery;
        /// <summary>
        /// INTO target of the SELECT being walked, or null. Like topQuery and intoQuery, it is
        /// overwritten by the next SelectStatement walked.
        /// </summary>
        private SchemaObjectName into;
        /// <summary>
        /// Column and column-option element names: CREATE TABLE uses the _for_table forms, table variables
        /// and function results the _for_function forms.
        /// </summary>
        private string columnEl, optionEl;

        /// <summary>
        /// Adds the elements for f under p. owner is the fragment whose case made this call; some
        /// cases use it to decide whether to add a wrapping element.
        /// </summary>
        private void Walk(XmlElement p, TSqlFragment f, TSqlFragment owner)
        {
            // Returning on null lets callers pass optional parts (TOP, WHERE, a declaration's
            // value) without checking them.
            if (f == null)
                return;
            // A fragment with no source position cannot be given a span, so only its children are
            // walked, directly under p.
            if (f.StartOffset < 0)
            {
                Kids(p, f);
                return;
            }
            // An operand of a comparison or predicate gets an extra all_expression wrapper before
            // its own element. In "a = 1", both "a" and "1" get all_expression and then
            // expression.
            if (f is ScalarExpression && (owner is BooleanComparisonExpression || owner is BooleanIsNullExpression || owner is InPredicate
                || owner is LikePredicate || owner is BooleanTernaryExpression || owner is SubqueryComparisonPredicate))
                p = Add(p, "all_expression", f);
            XmlElement e;
            // The first matching case wins. More specific patterns, such as NOT EXISTS, a cursor
            // SET, or Drop and Set statements with guards, must stay above the broader cases that
            // would also match them.
            switch (f)
            {
                // ---- queries
                case SelectStatement s:
                    // A cursor's SELECT goes straight under the cursor element; anywhere else it
                    // is wrapped in query first.
                    e = Add(owner is CursorDefinition ? p : Add(p, "query", s), "select_statement", s);
                    topQuery = s.QueryExpression;
                    // Descends the left side of UNION, EXCEPT and INTERSECT to the first
                    // specification, which carries INTO. In "SELECT a INTO t FROM x UNION SELECT b
                    // FROM y", INTO goes to the first part.
                    for (intoQuery = topQuery; intoQuery is BinaryQueryExpression;)
                        intoQuery = ((BinaryQueryExpression)intoQuery).FirstQueryExpression;
                    into = s.Into;
                    Walk(e, s.WithCtesAndXmlNamespaces, s);
                    Walk(e, s.QueryExpression, s);
                    // For a plain specification, the ORDER BY goes under select_statement after
                    // the query. The QuerySpecification case skips it because that specification
                    // is topQuery.
                    if (s.QueryExpression is QuerySpecification)
                        Walk(e, s.QueryExpression.OrderByClause, s);
                    return;
                case QuerySpecification q:
                    e = Add(p, "query_specification", q);
                    if (q.UniqueRowFilter != UniqueRowFilter.NotSpecified)
                        Token(e, "query_all_distinct", Skip(q.FirstTokenIndex, 1));
                    Walk(e, q.TopRowFilter, q);
                    if (q.SelectElements.Count > 0)
                    {
                        // select_list spans from the first select element to the last.
                        var list = Add(e, "select_list", q.SelectElements[0], q.SelectElements.Last());
                        foreach (var x in q.SelectElements)
                            Walk(list, x, q);
                    }
                    if (q == intoQuery && into != null)
                        Name(Add(Add(e, "into_clause_opt", toks[Skip(into.FirstTokenIndex, -1)].Offset, End(into)), "object_name_or_variable", into), "object_name", into);
                    Walk(e, q.FromClause, q);
                    Walk(e, q.WhereClause, q);
                    Walk(e, q.GroupByClause, q);
                    Walk(e, q.HavingClause, q);
                    // Specifications other than the top one, such as subqueries, keep their ORDER
                    // BY inside their own element.
                    if (q != topQuery)
                        Walk(e, q.OrderByClause, q);
                    return;
                case CommonTableExpression c:
                    // Only the CTE's query is emitted; its name and column list add no elements.
                    Walk(Add(p, "select_statement", c.QueryExpression), c.QueryExpression, c);
                    return;
                case ScalarSubquery sq:
                    Walk(Add(p, "select_statement", sq), sq.QueryExpression, sq);
                    return;
                case TopRowFilter t:
                    Kids(Add(p, "query_top", t), t);
                    return;
                case SelectScalarExpression sc:
                    e = Add(p, "select_body", sc);
                    // When the alias comes before the expression ("SELECT total = a + b"), the
                    // alias is emitted first, as an expression with object_name_base. Otherwise
                    // ("a + b AS total") the column_alias follows, so child order matches the
                    // source.
                    if (sc.ColumnName != null && sc.ColumnName.StartOffset < sc.Expression.StartOffset)
                    {
                        Add(Add(e, "expression", sc.ColumnName), "object_name_base", sc.ColumnName);
                        Walk(e, sc.Expression, sc);
                    }
                    else
                    {
                        Walk(e, sc.Expression, sc);
                        if (sc.ColumnName != null)
                            Add(Add(e, "column_alias", sc.ColumnName), "object_name_base", sc.ColumnName);
                    }
                    return;
                case SelectSetVariable sv:
                    e = Add(p, "select_body", sv);
                    Walk(e, sv.Variable, sv);
                    Walk(e, sv.Expression, sv);
                    return;
                case SelectStarExpression star:
                    // A qualified star such as "t.*" gives the qualifier's identifiers as
                    // object_name parts. The star token itself becomes object_name_base.
                    e = Name(Add(Add(p, "select_body", star), "expression", star), "object_name", star, star.Qualifier?.Identifiers ?? new Identifier[0]);
                    Token(e, "object_name_base", star.LastTokenIndex);
                    return;
                case FromClause fc:
                    // from_clause_opt is added only inside a query specification; elsewhere the
                    // table sources go directly under p.
                    Kids(owner is QuerySpecification ? Add(p, "from_clause_opt", fc) : p, fc);
                    return;
                case WhereClause w:
                    Condition(owner is QuerySpecification ? Add(p, "where_clause_opt", w) : p, w.SearchCondition, w);
                    return;
                case GroupByClause g:
                    Kids(Add(p, "group_by_clause_opt", g), g);
                    return;
                case HavingClause h:
                    Condition(Add(p, "having_clause_opt", h), h.SearchCondition, h);
                    return;
                case OrderByClause o:
                    // The list spans the first to the last ORDER BY element. Indexing [0] relies
                    // on an ORDER BY having at least one element.
                    e = Add(Add(p, "order_by_clause_opt", o), "order_by_expression_list", o.OrderByElements[0], o.OrderByElements.Last());
                    foreach (var x in o.OrderByElements)
                        Kids(Add(e, "order_by_expression", x), x);
                    return;

                // ---- search conditions
                case SearchedWhenClause w:
                    // A CASE branch contributes its condition and its result directly under the
                    // parent CASE expression.
                    Condition(p, w.WhenExpression, w);
                    Walk(p, w.ThenExpression, w);
                    return;
                case BooleanNotExpression n when n.Expression is ExistsPredicate:
                    // NOT EXISTS becomes one predicate. The inner EXISTS sees BooleanNotExpression
                    // as its owner and adds no second predicate.
                    Kids(Add(p, "predicate", n), n);
                    return;
                case ExistsPredicate ex:
                    Kids(owner is BooleanNotExpression ? p : Add(p, "predicate", ex), ex);
                    return;
                case BooleanComparisonExpression _:
                case BooleanIsNullExpression _:
                case InPredicate _:
                case LikePredicate _:
                case BooleanTernaryExpression _:
                case SubqueryComparisonPredicate _:
                    // Each of these predicates gets one predicate element; its operands get their
                    // all_expression wrappers from the check at the top of Walk.
                    Kids(Add(p, "predicate", f), f);
                    return;

                // ---- expressions
                case ColumnReferenceExpression c:
                    Name(Add(p, "expression", c), "object_name", c.MultiPartIdentifier);
                    return;
                case VariableReference v:
                    Add(Add(p, "expression", v), "object_name_base", v);
                    return;
                case Literal l:
                    e = Add(Add(p, "expression", l), "constant", l);
                    // Only numeric kinds of literal get any_number under constant; string and
                    // other literals stop at constant.
                    if (l is IntegerLiteral || l is NumericLiteral || l is RealLiteral || l is MoneyLiteral)
                        Add(e, "any_number", l);
                    return;
                case FunctionCall fn:
                    e = Add(p, "expression", fn);
                    // The function name goes under qualified_function, and Kids then walks the
                    // call's parts, including its arguments.
                    Name(Add(e, "qualified_function", fn.FunctionName), "object_name", fn.FunctionName);
                    Kids(e, fn);
                    return;
                // Catch-all for the remaining scalar expressions. The more specific expression
                // cases above must stay before it.
                case ScalarExpression x:
                    Kids(Add(p, "expression", x), x);
                    return;

                // ---- table sources
                case NamedTableReference t:
                    e = Add(p, "table_source", t);
                    Name(Add(e, "all_expression", t.SchemaObject), "object_name", t.SchemaObject);
                    if (t.Alias != null)
                        Add(e, "table_alias", t.Alias);
                    if (t.TableHints.Count > 0)
                    {
                        // open is the token before the first hint, the opening parenthesis, and
                        // with is the token before that. For "t WITH (NOLOCK)" the hints get a
                        // table_source_with_option wrapper that ends after the closing
                        // parenthesis; for "t (NOLOCK)" they go directly under table_source.
                        int open = Skip(t.TableHints[0].FirstTokenIndex, -1), with = Skip(open, -1);
                        var host = toks[with].TokenType == TSqlTokenType.With
                            ? Add(e, "table_source_with_option", toks[with].Offset, TokenEnd(Skip(t.TableHints.Last().LastTokenIndex, 1)))
                            : e;
                        Add(host, "expression_parameter_list", t.TableHints[0], t.TableHints.Last());
                    }
                    return;
                case JoinParenthesisTableReference _:
                    Kids(p, f);
                    return;
                case JoinTableReference j:
                    e = Add(p, "joined_table", j);
                    Walk(e, j.FirstTableReference, j);
                    // table_join starts at the token after the left source, the join keyword, and
                    // holds the right source and, for qualified joins, the ON condition. Other
                    // joins pass a null condition.
                    var join = Add(e, "table_join", toks[Skip(j.FirstTableReference.LastTokenIndex, 1)].Offset, End(j));
                    Walk(join, j.SecondTableReference, j);
                    // The join shapes above differ: parenthesised joins add no element, while
                    // other aliased sources get table_source and an optional table_alias.
                    Condition(join, (j as QualifiedJoin)?.SearchCondition, j);
                    return;
                case VariableTableReference vt:
                    e = Add(p, "table_source", vt);
                    Walk(Add(e, "all_expression", vt.Variable), vt.Variable, vt);
                    if (vt.Alias != null)
                        Add(e, "table_alias", vt.Alias);
                    return;
                case TableReferenceWithAlias ta:
                    e = Add(p, "table_source", ta);
                    Kids(e, ta);
                    if (ta.Alias != null)
                        Add(e, "table_alias", ta.Alias);
                    return;

                // ---- data changes
                case InsertStatement i:
                    e = Add(p, "insert_statement", i);
                    Walk(e, i.WithCtesAndXmlNamespaces, i);
                    Walk(e, i.InsertSpecification.TopRowFilter, i);
                    Destination(e, i.InsertSpecification.Target);
                    Output(e, i.InsertSpecification.OutputClause, i.InsertSpecification.OutputIntoClause);
                    var source = i.InsertSpecification.InsertSource;
                    if (source != null)
                    {
                        var columns = i.InsertSpecification.Columns;
                        // With a column list, the clause starts at the token before the first
                        // column, the opening parenthesis; otherwise it starts at the source.
                        var clause = Add(e, "insert_values_clause", columns.Count > 0 ? toks[Skip(columns[0].FirstTokenIndex, -1)].Offset : source.StartOffset, End(source));
                        if (columns.Count > 0)
                        {
                            var names = Add(Add(clause, "insert_column_list", columns[0], columns.Last()), "object_name_list", columns[0], columns.Last());
                            foreach (var c in columns)
                                Walk(names, c, i);
                        }
                        var values = Add(clause, "insert_values_object", source);
                        // A SELECT source gets a select_statement wrapper, an EXEC source gets an
                        // execute_statement wrapper, and other sources such as VALUES have their
                        // children walked directly under insert_values_object.
                        if (source is SelectInsertSource)
                            Walk(Add(values, "select_statement", ((SelectInsertSource)source).Select), ((SelectInsertSource)source).Select, source);
                        else if (source is ExecuteInsertSource)
                            Kids(Add(values, "execute_statement", ((ExecuteInsertSource)source).Execute), ((ExecuteInsertSource)source).Execute);
                        else
                            Kids(values, source);
                    }
                    return;
                case UpdateStatement u:
                    e = Add(p, "update_statement", u);
                    Walk(e, u.WithCtesAndXmlNamespaces, u);
                    Walk(e, u.UpdateSpecification.TopRowFilter, u);
                    Destination(e, u.UpdateSpecification.Target);
                    var sets = u.UpdateSpecification.SetClauses;
                    if (sets.Count > 0)
                    {
                        // The SET list spans from the first assignment to the last; each
                        // assignment is walked as an AssignmentSetClause.
                        var list = Add(e, "update_merge_set_list", sets[0], sets.Last());
                        foreach (var x in sets)
                            Walk(list, x, u);
                    }
                    Output(e, u.UpdateSpecification.OutputClause, u.UpdateSpecification.OutputIntoClause);
                    // UPDATE and DELETE put FROM and WHERE together under one element; see
                    // FromWhere.
                    FromWhere(e, u.UpdateSpecification.FromClause, u.UpdateSpecification.WhereClause);
                    return;
                case DeleteStatement d:
                    e = Add(p, "delete_statement", d);
                    Walk(e, d.WithCtesAndXmlNamespaces, d);
                    Walk(e, d.DeleteSpecification.TopRowFilter, d);
                    Destination(e, d.DeleteSpecification.Target);
                    Output(e, d.DeleteSpecification.OutputClause, d.DeleteSpecification.OutputIntoClause);
                    FromWhere(e, d.DeleteSpecification.FromClause, d.DeleteSpecification.WhereClause);
                    return;
                case AssignmentSetClause a:
                    e = Add(p, "update_merge_set", a);
                    Walk(e, a.Variable, a);
                    // A column target is written as object_name_or_variable; a variable target was
                    // already walked above, and a clause may have both.
                    if (a.Column != null)
                        Name(Add(e, "object_name_or_variable", a.Column), "object_name", a.Column.MultiPartIdentifier);
                    Walk(e, a.NewValue, a);
                    return;
                case MergeStatement m:
                    var spec = m.MergeSpecification;
                    e = Add(p, "merge_statement", m);
                    Walk(e, m.WithCtesAndXmlNamespaces, m);
                    // For a named target, the name itself spans the destination; any other target
                    // uses the whole fragment. The destination runs up to the alias when there is
                    // one.
                    var target = spec.Target is NamedTableReference ? ((NamedTableReference)spec.Target).SchemaObject : (TSqlFragment)spec.Target;
                    var dest = Add(e, "merge_table_destination", target, spec.TableAlias ?? target);
                    // The identifiers are passed only when the target is a MultiPartIdentifier;
                    // otherwise Name gets an empty list.
                    Name(Add(dest, "object_name_or_variable", target), "object_name", target, (target as MultiPartIdentifier)?.Identifiers ?? new Identifier[0]);
                    if (spec.TableAlias != null)
                        Add(dest, "table_alias", spec.TableAlias);
                    Walk(e, spec.TableReference, spec);
                    Condition(e, spec.SearchCondition, spec);
                    foreach (var x in spec.ActionClauses)
                        Walk(e, x, spec);
                    Output(e, spec.OutputClause, spec.OutputIntoClause);
                    return;

                // ---- EXEC
                case ExecuteStatement x:
                    Kids(Add(p, "execute_statement", x), x);
                    return;
                case ExecutableProcedureReference pr:
                    e = Add(p, "execute_statement_as_procedure", pr);
                    // The procedure is named either by its schema object name or by a variable, as
                    // in "EXEC @proc".
                    if (pr.ProcedureReference?.ProcedureReference != null)
                        Name(e, "object_name", pr.ProcedureReference.ProcedureReference.Name);
                    else if (pr.ProcedureReference?.ProcedureVariable != null)
                        Add(e, "object_name", pr.ProcedureReference.ProcedureVariable);
                    foreach (var a in pr.Parameters)
                    {
                        // Each argument gets its own element: the "@p =" variable when given, then
                        // the value wrapped in all_expression_except_select.
                        var parameter = Add(e, "execute_parameter", a);
                        Walk(parameter, a.Variable, a);
                        if (a.ParameterValue != null)
                            Walk(Add(parameter, "all_expression_except_select", a.ParameterValue), a.ParameterValue, a);
                    }
                    return;
                case ExecutableStringList sl:
                    e = Add(p, "execute_statement_as_expression", sl);
                    // The dynamic SQL part spans from the first string to the last; nothing is
                    // added when there are none.
                    if (sl.Strings.Count > 0)
                        Kids(Add(e, "string_or_variable_or_identifier_plus_expession", sl.Strings[0], sl.Strings.Last()), sl);
                    return;

                // ---- declarations, tables, types, indexes
                case DeclareVariableStatement d:
                    // One declare_body per variable, in a list that spans all of them; Walk
                    // ignores a missing initial value.
                    e = Add(Add(p, "declare_statement", d), "declare_body_list", d.Declarations[0], d.Declarations.Last());
                    foreach (var v in d.Declarations)
                    {
                        var body = Add(e, "declare_body", v);
                        Add(body, "object_name_base", v.VariableName);
                        if (v.DataType != null)
                            Add(body, "sql_type", v.DataType);
                        Walk(body, v.Value, v);
                    }
                    return;
                case DeclareTableVariableStatement dt:
                    e = Add(Add(Add(p, "declare_statement", dt), "declare_body_list", dt.Body), "declare_body", dt.Body);
                    Add(e, "object_name_base", dt.Body.VariableName);
                    // Table variables use the _for_function column forms, as passed by the false
                    // flag.
                    TableDefinition(e, "table_type_definition", dt.Body.Definition, false);
                    return;
                case CreateTableStatement ct:
                    e = Add(p, "create_table_statement", ct);
                    Name(e, "object_name", ct.SchemaObjectName);
                    TableDefinition(e, "table_column_list", ct.Definition, true);
                    return;
                case ColumnDefinition c:
                    // columnEl and optionEl hold whatever the most recent TableDefinition call
                    // set.
                    e = Add(p, columnEl, c);
                    Name(e, "object_name", c.ColumnIdentifier);
                    if (c.DataType != null)
                        Add(e, "sql_type", c.DataType);
                    // Column constraints, the DEFAULT and IDENTITY are merged, null entries
                    // dropped, and sorted by position, so the options appear in source order.
                    foreach (var o in c.Constraints.Cast<TSqlFragment>().Concat(new TSqlFragment[] { c.DefaultConstraint, c.IdentityOptions })
                        .Where(x => x != null).OrderBy(x => x.StartOffset))
                    {
                        var option = Add(e, optionEl, o);
                        // A DEFAULT contributes its expression under all_expression. IDENTITY gets
                        // an empty option element, and any other constraint is walked as a
                        // fragment.
                        if (o is DefaultConstraintDefinition)
                            Walk(Add(option, "all_expression", ((DefaultConstraintDefinition)o).Expression), ((DefaultConstraintDefinition)o).Expression, o);
                        else if (!(o is IdentityOptions))
                            Walk(option, o, c);
                    }
                    return;
                case UniqueConstraintDefinition uc:
                    // UNIQUE and PRIMARY KEY add no element of their own; only a CLUSTERED or
                    // NONCLUSTERED keyword, when present, is tagged before the children are walked
                    // into p.
                    int tag = FindToken(uc, "CLUSTERED", "NONCLUSTERED");
                    if (tag >= 0)
                        Token(p, "clustered_or_nonclustered_tag_opt", tag);
                    Kids(p, uc);
                    return;
                case CreateTypeUddtStatement ut:
                    e = Add(p, "create_type_statement", ut);
                    Name(e, "object_name", ut.Name);
                    Add(e, "sql_type", ut.DataType);
                    return;
                case CreateTypeTableStatement tt:
                    e = Add(p, "create_type_statement", tt);
                    Name(e, "object_name", tt.Name);
                    TableDefinition(e, "table_type_definition", tt.Definition, false);
                    return;
                case CreateIndexStatement ci:
                    e = Add(p, "create_index_statement", ci);
                    tag = FindToken(ci, "CLUSTERED", "NONCLUSTERED");
                    if (tag >= 0)
                        Token(e, "clustered_or_nonclustered_tag_opt", tag);
                    Name(e, "object_name", ci.Name);
                    Name(e, "object_name", ci.OnName);
                    // The index columns span from the first to the last and must not be empty;
                    // each becomes a column_with_modificator.
                    var columnList = Add(e, "column_with_modificator_list", ci.Columns[0], ci.Columns.Last());
                    foreach (var x in ci.Columns)
                        Kids(Add(columnList, "column_with_modificator", x), x);
                    return;
                case DropObjectsStatement dr:
                    e = Add(p, "drop_statement", dr);
                    // drop_list_type is the token after DROP, the object kind such as TABLE or
                    // VIEW.
                    Token(e, "drop_list_type", Skip(dr.FirstTokenIndex, 1));
                    if (dr.Objects.Count > 0)
                    {
                        var names = Add(e, "object_name_list", dr.Objects[0], dr.Objects.Last());
                        foreach (var x in dr.Objects)
                            Name(names, "object_name", x);
                    }
                    return;
                // Other DROP statements are matched by type name. Of these, only DROP TYPE also
                // emits its object name.
                case TSqlStatement st when st.GetType().Name.StartsWith("Drop"):
                    e = Add(p, "drop_statement", st);
                    Token(e, "drop_list_type", Skip(st.FirstTokenIndex, 1));
                    if (st is DropTypeStatement)
                        Name(Add(e, "object_name_list", ((DropTypeStatement)st).Name), "object_name", ((DropTypeStatement)st).Name);
                    return;
                case AlterTableStatement at:
                    Kids(Add(p, "alter_table_statement", at), at);
                    return;

                // ---- modules
                case ProcedureStatementBody ps:
                    e = Add(p, ps is AlterProcedureStatement ? "alter_procedure_statement" : "create_procedure_statement", ps);
                    // Procedure and function modules share one shape: name, then parameters (see
                    // Parameters), then body.
                    Name(e, "object_name", ps.ProcedureReference.Name);
                    Parameters(e, "procedure", ps);
                    Body(e, ps.StatementList);
                    return;
                case FunctionStatementBody fs:
                    e = Add(p, fs is AlterFunctionStatement ? "alter_function_statement" : "create_function_statement", fs);
                    Name(e, "object_name", fs.Name);
                    Parameters(e, "function", fs);
                    // The result is given as a table definition for table-valued functions, as a
                    // type for scalar functions, and as the SELECT for inline functions.
                    if (fs.ReturnType is TableValuedFunctionReturnType)
                        TableDefinition(e, "table_type_definition", ((TableValuedFunctionReturnType)fs.ReturnType).DeclareTableVariableBody.Definition, false);
                    else if (fs.ReturnType is ScalarFunctionReturnType)
                        Add(e, "sql_type", ((ScalarFunctionReturnType)fs.ReturnType).DataType);
                    else if (fs.ReturnType is SelectFunctionReturnType)
                        Body(e, ((SelectFunctionReturnType)fs.ReturnType).SelectStatement);
                    Body(e, fs.StatementList);
                    return;
                case ViewStatementBody vs:
                    e = Add(p, vs is AlterViewStatement ? "alter_view_statement" : "create_view_statement", vs);
                    Name(e, "object_name", vs.SchemaObjectName);
                    Body(e, vs.SelectStatement);
                    return;
                // Only DML triggers (normal scope) get an element. Database and server triggers
                // fall through to Kids. The trigger's name comes first, then the table or view it
                // is on.
                case TriggerStatementBody tr when tr.TriggerObject.TriggerScope == TriggerScope.Normal:
                    e = Add(p, tr is AlterTriggerStatement ? "alter_dml_trigger_statement" : "create_dml_trigger_statement", tr);
                    Name(e, "object_name", tr.Name);
                    Name(e, "object_name", tr.TriggerObject.Name);
                    Body(e, tr.StatementList);
                    return;

                // ---- control of flow and other statements
                case IfStatement i:
                    e = Add(p, "if_else_statement", i);
                    Condition(e, i.Predicate, i);
                    Walk(e, i.ThenStatement, i);
                    Walk(e, i.ElseStatement, i);
                    return;
                case WhileStatement w:
                    e = Add(p, "while_statement", w);
                    Condition(e, w.Predicate, w);
                    Walk(e, w.Statement, w);
                    return;
                case TryCatchStatement tc:
                    Kids(Add(p, "try_catch_statement", tc), tc);
                    return;
                case GoToStatement g:
                    Add(Add(p, "goto_statement", g), "object_name_base", g.LabelName);
                    return;
                case LabelStatement _:
                    Add(p, "goto_label_statement", f);
                    return;
                case UseStatement us:
                    Add(Add(p, "use_statement", us), "object_name_base", us.DatabaseName);
                    return;
                case PrintStatement pr:
                    e = Add(p, "print_statement", pr);
                    Walk(Add(e, "all_expression", pr.Expression), pr.Expression, pr);
                    return;
                case RaiseErrorStatement r:
                    Kids(Add(p, "raiserror_statement", r), r);
                    return;
                case WaitForStatement _:
                    Add(p, "waitfor_statement", f);
                    return;
                case BeginTransactionStatement _:
                    Add(p, "begin_transaction_statement", f);
                    return;
                case CommitTransactionStatement _:
                    Add(p, "commit_transaction_statement", f);
                    return;
                case RollbackTransactionStatement _:
                    Add(p, "rollback_transaction_statement", f);
                    return;
                case ReadTextStatement _:
                    Add(p, "readtext_statement", f);
                    return;
                case WriteTextStatement _:
                    Add(p, "writetext_statement", f);
                    return;
                case UpdateTextStatement _:
                    Add(p, "updatetext_statement", f);
                    return;
                case SetUserStatement _:
                    Add(p, "setuser_statement", f);
                    return;
                case DbccStatement db:
                    // The DBCC command's enum name is lowercased and "showstatistics" is respelled
                    // to match the list. CheckDB gives "dbcc_checkdb_statement"; a command not in
                    // the list gives dbcc_unified_statement.
                    string command = db.Command.ToString().ToLower().Replace("showstatistics", "show_statistics");
                    Add(p, dbccCommands.Contains(command) ? "dbcc_" + command + "_statement" : "dbcc_unified_statement", db);
                    return;

                // ---- cursors
                case DeclareCursorStatement dc:
                    e = Add(p, "declare_cursor_statement", dc);
                    Add(e, "object_name_base", dc.Name);
                    Cursor(e, dc.CursorDefinition);
                    return;
                // SET @c = CURSOR FOR ... is handled as a cursor declaration; this case must stay
                // above the plain SetVariableStatement case.
                case SetVariableStatement sv when sv.CursorDefinition != null:
                    e = Add(p, "declare_cursor_variable_statement", sv);
                    Add(e, "object_name_base", sv.Variable);
                    Cursor(e, sv.CursorDefinition);
                    return;
                case CursorStatement cs:
                    // Every cursor statement that is not OPEN, CLOSE or DEALLOCATE is treated as
                    // FETCH.
                    e = Add(p, cs is OpenCursorStatement ? "open_cursor_statement" : cs is CloseCursorStatement ? "close_cursor_statement"
                        : cs is DeallocateCursorStatement ? "deallocate_cursor_statement" : "fetch_cursor_statement", cs);
                    Add(e, "object_name_base", cs.Cursor.Name);
                    var intoVariables = (cs as FetchCursorStatement)?.IntoVariables;
                    // Only FETCH ... INTO has target variables; the list spans the first to the
                    // last.
                    if (intoVariables != null && intoVariables.Count > 0)
                        Add(e, "variable_list", intoVariables[0], intoVariables.Last());
                    return;

                // ---- SET
                case SetVariableStatement sv:
                    Kids(Add(p, "set_statement", sv), sv);
                    return;
                // Catches SET statements that have no case above, matched by type name.
                // set_option_on_off runs from the token after SET to the end.
                case TSqlStatement st when st is SetOnOffStatement || st.GetType().Name.StartsWith("Set"):
                    e = Add(Add(p, "set_statement", st), "set_option_on_off", toks[Skip(st.FirstTokenIndex, 1)].Offset, End(st));
                    // last is the statement's final token, ignoring a closing semicolon, so it
                    // lands on ON or OFF: in "SET NOCOUNT ON;" last is ON.
                    int last = toks[st.LastTokenIndex].TokenType == TSqlTokenType.Semicolon ? Skip(st.LastTokenIndex, -1) : st.LastTokenIndex;
                    if (st is SetIdentityInsertStatement)
                    {
                        // IDENTITY_INSERT gives its option keyword, the table name and the ON/OFF
                        // keyword as separate parts.
                        Token(e, "set_option_on_off_list", Skip(st.FirstTokenIndex, 1));
                        Name(e, "object_name", ((SetIdentityInsertStatement)st).Table);
                        Token(e, "on_or_off_tag", last);
                    }
                    else if (st is SetOnOffStatement)
                    {
                        // The first option names the statement's option: SET ANSI_NULLS, QUOTED_IDENTIFIER ON gives ANSI_NULLS.
                        int comma = FindToken(st, ",");
                        // The list runs from the token after SET to the token before the first
                        // comma or, without a comma, to the token before ON/OFF. "SET NOCOUNT ON"
                        // gives NOCOUNT.
                        Add(e, "set_option_on_off_list", toks[Skip(st.FirstTokenIndex, 1)].Offset, TokenEnd(Skip(comma >= 0 ? comma : last, -1)));
                        Token(e, "on_or_off_tag", last);
                    }
                    else if (st is SetTransactionIsolationLevelStatement)
                        Add(e, "set_transaction_isolation_level", toks[Skip(FindToken(st, "LEVEL"), 1)].Offset, TokenEnd(last));
                    else if (st is SetCommandStatement)
                        foreach (var c in ((SetCommandStatement)st).Commands.OfType<GeneralSetCommand>().Where(c => c.CommandType == GeneralSetCommandType.DateFormat))
                            Add(e, "set_dateformat_option_const", c.Parameter);
                    return;
            }
            // Fragments with no case, or cases that fall through, add no element; their children
            // are walked under p.
            Kids(p, f);
        }

        /// <summary>
        /// Cursor options, left-recursive as the grammar builds lists (the innermost list holds the first option
        /// alone), and the cursor's query.
        /// </summary>
        private void Cursor(XmlElement p, CursorDefinition definition)
        {
            // Builds a nested chain, one list per option, each spanning from the first option to
            // option n. With three options, the outer list covers options 0 to 2, the middle one 0
            // to 1, and the innermost only option 0. With no options there is no list.
            var host = p;
            for (int n = definition.Options.Count - 1; n >= 0; n--)
                host = Add(host, "cursor_option_list", definition.Options[0], definition.Options[n]);
            // The query goes under p, beside the option lists, not inside the innermost one.
            Walk(p, definition.Select, definition);
        }

        /// <summary>
        /// Compared with the lowercased, respelled DbccCommand name; these commands get their own
        /// dbcc_&lt;name&gt;_statement element.
        /// </summary>
        private static readonly string[] dbccCommands =
        {
            "checkalloc", "checkcatalog", "checkconstraints", "checkdb", "checkfilegroup", "checkident", "checktable", "cleantable",
            "dbreindex", "freeproccache", "freesystemcache", "help", "indexdefrag", "inputbuffer", "opentran", "outputbuffer",
            "show_statistics", "showcontig", "shrinkdatabase", "shrinkfile", "sqlperf", "traceoff", "traceon", "tracestatus",
            "updateusage", "concurrencyviolation"
        };

        /// <summary>
        /// The changed table of INSERT, UPDATE and DELETE, as written.
        /// </summary>
        private void Destination(XmlElement p, TableReference target)
        {
            // A named table contributes only its name. Any other target, such as a variable, has
            // its children walked, and a null target adds nothing.
            var named = target as NamedTableReference;
            if (named != null)
                Name(Add(p, "insert_delete_update_table_destination", named.SchemaObject), "object_name", named.SchemaObject);
            else if (target != null)
                Kids(Add(p, "insert_delete_update_table_destination", target), target);
        }

        private void Output(XmlElement p, OutputClause output, OutputIntoClause outputInto)
        {
            if (output != null)
                Kids(Add(p, "output_clause", output), output);
            if (outputInto != null)
            {
                // OUTPUT and OUTPUT INTO each get their own output_clause. The INTO target is a
                // name when it is a named table, otherwise a plain element over the table
                // reference.
                var e = Add(p, "output_clause", outputInto);
                var named = outputInto.IntoTable as NamedTableReference;
                if (named != null)
                    Name(Add(e, "object_name_or_variable", named.SchemaObject), "object_name", named.SchemaObject);
                else
                    Add(e, "object_name_or_variable", outputInto.IntoTable);
            }
        }

        /// <summary>
        /// FROM and WHERE of UPDATE and DELETE: the sources and the search condition directly under one element.
        /// </summary>
        private void FromWhere(XmlElement p, FromClause from, WhereClause where)
        {
            if (from == null && where == null)
                return;
            // The element spans from FROM to WHERE, or over whichever of the two exists. The casts
            // give ?? a common type.
            var e = Add(p, "update_from_where_clause", (TSqlFragment)from ?? where, (TSqlFragment)where ?? from);
            if (from != null)
                Kids(e, from);
            if (where != null)
                Condition(e, where.SearchCondition, where);
        }

        private void TableDefinition(XmlElement p, string name, TableDefinition definition, bool forTable)
        {
            // A null definition returns before columnEl and optionEl change, so they keep their
            // previous values.
            if (definition == null)
                return;
            // Set before Kids, because the column definitions walked inside read these fields.
            columnEl = forTable ? "table_column_definition_for_table" : "table_column_definition_for_function";
            optionEl = forTable ? "table_column_definition_option" : "column_constraint_for_function";
            Kids(Add(p, name, definition), definition);
        }

        /// <summary>
        /// Module parameters: "procedure_parameter" or "function_parameter" elements.
        /// </summary>
        private void Parameters(XmlElement p, string kind, TSqlFragment module)
        {
            // Only procedure and function bodies are expected; any other module fails the cast.
            var parameters = module is ProcedureStatementBody ? ((ProcedureStatementBody)module).Parameters : ((FunctionStatementBody)module).Parameters;
            foreach (var x in parameters)
            {
                var e = Add(p, kind + "_parameter", x);
                Add(e, "object_name_base", x.VariableName);
                Add(e, "sql_type", x.DataType);
                // A default value is wrapped in procedure_parameter_default_value or
                // function_parameter_default_value.
                if (x.Value != null)
                    Walk(Add(e, kind + "_parameter_default_value", x.Value), x.Value, x);
                // OUT or OUTPUT is searched among the parameter's own tokens and tagged when
                // found.
                int output = FindToken(x, "OUT", "OUTPUT");
                if (output >= 0)
                    Token(e, "out_or_output_tag", output);
            }
        }
    }
}
