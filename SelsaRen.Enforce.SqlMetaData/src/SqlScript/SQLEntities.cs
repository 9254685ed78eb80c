using SelsaRen.Enforce.SqlMetaData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// SQL hint
    /// </summary>
    public class Hint : StatementsPart
    {
        /// <summary>
        /// Source table for which the hint is used
        /// </summary>
        public readonly TableSource TableSource;
        /// <summary>
        /// Hint type
        /// </summary>
        public HintKind HintKind { get { return LazyLoadedHintKind(); } }
        private string fullvalue, hintName;
        /// <summary>
        /// Hint arguments
        /// </summary>
        public readonly string Parameters;

        internal Hint(Statement Statement, TableSource tableSource, XmlElement stick, int num, string fullvalue)
            : base(stick, tableSource)
        {
            TableSource = tableSource;
            this.fullvalue = fullvalue;
            //remove braces
			int parpos = fullvalue.IndexOf('=');
			if (parpos == -1)
			    parpos = fullvalue.IndexOf('(');
			// Everything before the first '=' or '(' is the hint name, upper-cased and trimmed,
			// e.g. "INDEX(IX_A)" gives "INDEX" with parameters "IX_A". A hint with neither
			// character keeps its full text untrimmed and in its original case, and its parameters
			// are empty.
			hintName = parpos == -1 ? fullvalue : fullvalue.Left((uint)parpos).Trim().ToUpper();
            Parameters = parpos == -1 ? "" : fullvalue.Substring(parpos + 1).Trim();
            // The trailing ")" is stripped only when the split was made at '('. After '=' the
            // argument text is kept as written.
            if (parpos > -1 && fullvalue[parpos] == '(' && Parameters.Right(1) == ")")
                Parameters = Parameters.Left((uint)(Parameters.Length - 1)).Trim();//remove closing brace
        }

        /// <summary>
        /// The hint name is parsed only when HintKind is read, so an unknown name throws
        /// ArgumentException there and not at construction. Parsing ignores case.
        /// </summary>
        private HintKind LazyLoadedHintKind()
        {
            return (HintKind)Enum.Parse(typeof(HintKind), hintName, true);
        }
    }

    /// <summary>
    /// OUTPUT clause for statements INSERT, UPDATE, DELETE and MERGE
    /// </summary>
    public sealed class OutputClause : StatementsPart
    {
        /// <summary>
        /// Expression following the OUTPUT keyword
        /// </summary>
        public string OutputExpression { get { return Stick.Text(); } }
        /// <summary>
        /// Object identifier following the INTO keyword
        /// </summary>
        public TableSource TargetTable { get { return LazyLoadedTargetTable(); } }

        internal OutputClause(Statement Statement, XmlElement stick)
            : base(stick, Statement)
        {
        }

        private TableSource LazyLoadedTargetTable()
        {
            // A missing INTO target, or one with empty text, gives null.
            XmlElement stick = Stick.SingleStick("./object_name_or_variable");
            if (stick != null && stick.Text() != "")
                return new TableSource(Statement, stick, this, "", stick.Text());
            else
                return null;
        }
    }

    public sealed class IntoClause : StatementsPart
    {
        /// <summary>
        /// Object identifier following the INTO keyword
        /// </summary>
        public TableSource IntoTable { get { return LazyLoadedIntoTable(); } }

        internal IntoClause(Statement Statement, XmlElement stick)
            : base(stick, Statement)
        {
        }

        private TableSource LazyLoadedIntoTable()
        {
            // There is no null check here, unlike OutputClause, so this assumes the INTO clause
            // always contains an object_name_or_variable element.
            XmlElement stick = Stick.SingleStick("./object_name_or_variable");
            string objname = stick.Text();
            return new TableSource(Statement, stick, this, "", objname);
        }
    }
    /// <summary>
    /// ORDER BY clause
    /// </summary>
    public sealed class OrderByClause : StatementsPart
    {
        /// <summary>
        /// All expressions in ORDER BY clause
        /// </summary>
        public string OrderByAllExpressions { get { return Stick.Text(".//order_by_expression_list"); } }
        /// <summary>
        /// On what columns tables the result was appointed
		/// Returns set of words which were splited by symbols to analyze a correct list.
        /// </summary>
        public string[] OrderByList { get { return OrderByAllExpressions.SplitWords(); } }
        /// <summary>
        /// Ordered columns
        /// </summary>
        public IReadOnlyCollection<OrderedColumn> OrderedColumns { get { return LazyLoadedOrderedColumns(); } }

        internal OrderByClause(Statement Statement, XmlElement stick)
            : base(stick, Statement)
        {

        }

        private IReadOnlyCollection<OrderedColumn> LazyLoadedOrderedColumns()
        {
            var result = new List<OrderedColumn>();
            var i = 0;
            // Numbering is 1-based and follows document order, which lets ORDER BY positions be
            // matched to SelectedColumn.Number. The statement is cast to SelectStatement with
            // "as", so another statement type produces a null Statement.
            Stick.ForEachSubStick(@".//order_by_expression", (stick) => result.Add(new OrderedColumn(Statement as SelectStatement, this, stick, ++i)));
            return result;
        }
    }

    /// <summary>
    /// Ordered column for ORDER BY clause in SELECT
    /// or for index columns in CREATE INDEX
    /// </summary>
    public class OrderedColumn : StatementsPart
    {
        /// <summary>
        /// ORDER BY clause which this column belongs to
        /// </summary>
        public readonly OrderByClause OrderByClause;
        /// <summary>
        /// All expression following the ORDER BY clause
        /// </summary>
        public string AllExpression { get { return Stick.Text(); } }
        /// <summary>
        /// Order direction
        /// </summary>
        public OrderedDirection OrderedDirection
        {
            get
            {
                // Only a trailing " DESC" with a leading space counts as descending. Anything
                // else, including an explicit ASC or no direction at all, reports Asc.
                if (AllExpression.Trim().ToUpper().EndsWith(@" DESC"))
                    return OrderedDirection.Desc;
                else
                    return OrderedDirection.Asc;
            }
        }
        /// <summary>
        /// Specifies the ordered kind
        /// </summary>
        public OrderedColumnKind OrderedColumnKind
        {
            get { return LazyLoadedOrderedColumnKind(); }
        }
        /// <summary>
        /// Column name
        /// </summary>
        public string ColumnName
        {
            get { return LazyLoadedColumnName(); }
        }
        /// <summary>
        /// Ordered column number
        /// </summary>
        public readonly int Number;

        internal OrderedColumn(SelectStatement Statement, OrderByClause clause, XmlElement stick, int num)
            : base(stick, Statement)
        {
            Number = num;
            OrderByClause = clause;
        }

        internal OrderedColumn(CreateIndex Statement, XmlElement stick, int num)
            : base(stick, Statement)
        {
            Number = num;
            OrderByClause = null;
        }

        OrderedColumnKind LazyLoadedOrderedColumnKind()
        {
            // A numeric constant has to be tested before any constant, because a number also
            // matches the broader ".//constant" query.
            if (Stick.Text(@".//constant/any_number") != "")
                return OrderedColumnKind.ByNumber;
            if (Stick.Text(@".//constant") != "")
                return OrderedColumnKind.ByConstant;
            return OrderedColumnKind.ByColumnName;
        }

        string LazyLoadedColumnName()
        {
            switch (OrderedColumnKind)
            {
                case OrderedColumnKind.ByColumnName:
                    return Stick.Text(@".//expression");
                case OrderedColumnKind.ByNumber:
                    // ORDER BY 2 resolves to the target name of the select column whose Number is
                    // 2. If no column has that number the result is "". This branch assumes the
                    // owning statement is a SelectStatement.
                    foreach (var c in (Statement as SelectStatement).SelectedColumns)
                        if (c.Number == Stick.Text(@".//constant/any_number").ToInt())
                            return c.TargetColumnName;
                    return "";
                default:
                    // Constants, and any other kind, have no column name.
                    return "";
            }
        }
    }

    /// <summary>
    /// Column from SELECT clause
    /// </summary>
    public class SelectedColumn : QueriedColumn
    {
        /// <summary>
        /// Column number in the SELECT clause
        /// </summary>
        public readonly int Number;

        internal SelectedColumn(SelectStatement Statement, XmlElement stick, int num)
            : base(Statement, stick)
        {
            Number = num;
        }



        /// <summary>
        /// Name of the column which is pulled from the SELECT command
        /// </summary>
        public string TargetColumnName { get { return LazyLoadedTargetName(); } }
        /// <summary>
        /// TRUE if this column contains aggregate functions
        /// </summary>
        public bool HasAggregateFunction { get { return LazyLoadedHasAggregateFunction(); } }
        /// <summary>
        /// The way the selected colum is specified:
        /// * after the source column, with or without the AS keyword - target_column_name AS source_column_name/source_column_name target_column_name
        /// * after the = sign - source_column_name = target_column_name
        /// * no target name is specified - source_column_name
        /// </summary>
        public SelectedColumnStyle SelectedColumnStyle { get { return LazyLoadedStyle(); } }
        XmlElement second_expression_stick
        {
            get
            {
                // The column's second expression node, if present, is the source side in "target =
                // source" syntax.
                var subs = Stick.SubSticks(@".//expression");
                if (subs.Length > 1)
                    return subs[1];
                return null;
            }
        }

        SelectedColumnStyle LazyLoadedStyle()
        {
            // An explicit column_alias always wins over the "=" check.
            if (Stick.CheckClause(".//column_alias"))
                return SelectedColumnStyle.AsStyle;
            else
            {
                var secondExpressionText = second_expression_stick?.Text();
                if (!String.IsNullOrEmpty(secondExpressionText))
                {
                    var firstExpressionText = expression_stick.Text();
                    // EqualStyle requires the text to start with the first expression and to
                    // contain an "=" in the gap between the first and second expressions. For "a =
                    // t.b" the gap is " = ". The length test stops Substring from getting a
                    // negative length.
                    if (
                        AllExpression.Length > firstExpressionText.Length + secondExpressionText.Length &&
                        AllExpression.StartsWith(firstExpressionText) &&
                        AllExpression.Substring(firstExpressionText.Length, AllExpression.Length - firstExpressionText.Length - secondExpressionText.Length).Trim().IndexOf("=") >= 0)
                        return SelectedColumnStyle.EqualStyle;
                }
                // No alias and no "=" between the two expressions means the column is unaliased.
                return SelectedColumnStyle.NoAliased;
            }
        }

        string LazyLoadedTargetName()
        {
            switch (SelectedColumnStyle)
            {
                case SelectedColumnStyle.NoAliased:
                    var words = Stick.TextArray(@".//object_name_base");
                    // For an unaliased column the last name part is the target, e.g. "t.col" gives
                    // "col". An expression without names gives "".
                    if (words.Length > 0)
                        return words[words.Length - 1];
                    else
                        return "";
                case SelectedColumnStyle.AsStyle:
                    return Stick.Text(@".//column_alias//object_name_base");
                default:
                    // In EqualStyle the first expression is the target name.
                    return expression_stick.Text();
            }
        }

        bool LazyLoadedHasAggregateFunction()
        {
            // Function names are lower-cased before lookup, so SQLScript.AggregateFunctions must
            // hold lower-case names. A new List is built on every iteration of the loop.
            foreach (var name in Stick.TextArray(@".//qualified_function/object_name"))
                if (new List<string>(SQLScript.AggregateFunctions).Contains(name.ToLower()))
                    return true;
            return false;
        }

        protected override string LazyLoadedSourceTableAlias()
        {
            switch (SelectedColumnStyle)
            {
                case SelectedColumnStyle.NoAliased:
                case SelectedColumnStyle.AsStyle:
                    return base.LazyLoadedSourceTableAlias();
                default:
                    // In EqualStyle the source alias is the part before the last name in the
                    // second expression, e.g. "t.b" gives "t". A single-part name gives "".
                    if(second_expression_stick != null)
                    {
                        var words = second_expression_stick.TextArray(@".//object_name_base");
                        if (words.Length > 1)
                            return words[words.Length - 2];
                        return "";
                    }
                    return "";
            }
        }

        protected override string LazyLoadedSourceColumnName()
        {
            switch (SelectedColumnStyle)
            {
                case SelectedColumnStyle.NoAliased:
                case SelectedColumnStyle.AsStyle:
                    return base.LazyLoadedSourceColumnName();
                default:
                    // EqualStyle always has a second expression, because LazyLoadedStyle only
                    // returns EqualStyle when it finds one. So no null check is done here.
                    var words = second_expression_stick.TextArray(@".//object_name_base");
                    if (words.Length >=1)
                        return words[words.Length - 1];
                    return "";
            }
        }

    }
    //===============================================================================
    /// <summary>
    /// Block-comment or line comment
    /// </summary>
    public sealed class Comment : Statement
    {
        /// <summary>
        /// TRUE if statement must end with semicolon
        /// </summary>
        public override bool MustEndWithSemicolon { get { return false; } }
        /// <summary>
        /// Comment kind
        /// </summary>
        public CommentKind CommentKind { get { return Stick.GetStrAttrVal("kind") == "line" ? CommentKind.Line : CommentKind.Block; } }
        /// <summary>
        /// TRUE if comment has TODO word
        /// </summary>
        public bool HasTODO { get { return Stick.Text().Contains("TODO"); } }

        /// <summary>
        /// TRUE if comment has HACK word
        /// </summary>
        public bool HasHACK { get { return Stick.Text().Contains("HACK"); } }

        /// <summary>
        /// TRUE if comment has UNDONE word
        /// </summary>
        public bool HasUNDONE { get { return Stick.Text().Contains("UNDONE"); } }

        /// <summary>
        /// Comment text
        /// </summary>
        public string CommentText { get { return Stick.Text(); } }

        /// <summary>
        /// Number of text lines in the comment
        /// </summary>
        public int Lines { get { return LazyLoadedLines(); } }

        /// <summary>
        /// Comment object constructor
        /// </summary>
        /// <param name="builder">Statement builder</param>
        public Comment(StatementBuilder builder) :
            base(builder)
        {

        }

        int LazyLoadedLines()
        {
            if (CommentKind == CommentKind.Line)
                return 1;

            // A line comment always counts as one line. Block comments are split on CRLF, CR and
            // LF. CRLF is listed first so that it counts as a single break. Empty segments are
            // kept, so text with a trailing newline counts one extra line.
            return this.CommentText.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None).Length;
        }
    }

    //===============================================================================
    /// <summary>
    /// DEALLOCATE statement
    /// </summary>
    public sealed class CursorDeallocate : CursorBase
    {
        /// <summary>
        /// Statement constructor
        /// </summary>
        /// <param name="builder">Statement builder</param>
        public CursorDeallocate(StatementBuilder builder) :
            base(builder)
        {
        }
    }

    //===============================================================================
    /// <summary>
    /// CLOSE statement
    /// </summary>
    public sealed class CursorClose : CursorBase
    {
        /// <summary>
        /// Statement constructor
        /// </summary>
        /// <param name="builder">Statement builder</param>
        public CursorClose(StatementBuilder builder) :
            base(builder)
        {
        }
    }

    //===============================================================================
    /// <summary>
    /// OPEN statement
    /// </summary>
    public sealed class CursorOpen : CursorBase
    {
        /// <summary>
        /// Statement constructor
        /// </summary>
        /// <param name="builder">Statement builder</param>
        public CursorOpen(StatementBuilder builder) :
            base(builder)
        {
        }
    }

    //===============================================================================
    /// <summary>
    /// FETCH statement
    /// </summary>
    public sealed class CursorFetch : CursorBase
    {
        /// <summary>
        /// Cursor name
        /// </summary>
        public override string Name { get { return Stick.Text(".//object_name_base"); } }
        /// <summary>
        /// Variables that get the data values from the columns of the cursor
        /// </summary>
        public IReadOnlyCollection<Variable> Variables { get { return LazyLoadedVariables(); } }

        /// <summary>
        /// Statement constructor
        /// </summary>
        /// <param name="builder">Statement builder</param>
        public CursorFetch(StatementBuilder builder) :
            base(builder)
        {
        }

        List<Variable> LazyLoadedVariables()
        {
            var result = new List<Variable>();
            // The variable list is split on commas and each entry is trimmed before it is matched
            // to a name.
            string[] vars = Stick.Text(".//variable_list").Split(',').TrimAll();
            for (int i = 0; i < vars.Length; ++i)
            {
                var variableName = vars[i];
                // Every declaration in the batch is searched, so a name declared more than once is
                // added once per match. Names with no declaration are left out.
                Batch.Declarations.ForEach((decl) =>
                {
                    decl.Variables.ForEach((vr) =>
                    {
                        if (variableName.IsEqual(vr.Name))
                            result.Add(vr);
                    });
                });

            }
            return result;
        }
    }

    //===============================================================================
    /// <summary>
    /// COMMIT statement
    /// </summary>
    public sealed class CommitStatement : Statement
    {
        /// <summary>
        /// Statement constructor
        /// </summary>
        /// <param name="builder">Statement builder</param>
        public CommitStatement(StatementBuilder builder) :
            base(builder)
        {
        }
    }

    //===============================================================================
    /// <summary>
    /// DBCC statement
    /// </summary>
    public sealed class DBCCStatement : Statement
    {
        /// <summary>
        /// executed DBCC command
        /// </summary>
        public DBCC_COMMAND Command { get { return LazyLoadedCommand(); } }

        /// <summary>
        /// TRUE if used old (deprecated) DBCC command
        /// </summary>
        public bool IsDeprecated
        {
            // HasFlag on the combined value is true when every bit of Command is in the set. If
            // the enum values are not distinct flags, other commands can also match, and a
            // zero-valued command would always be reported as deprecated.
            get { return (DBCC_COMMAND.CONCURRENCYVIOLATION | DBCC_COMMAND.DBREINDEX | DBCC_COMMAND.INDEXDEFRAG | DBCC_COMMAND.SHOWCONTIG).HasFlag(Command); }
        }

        /// <summary>
        /// Statement constructor
        /// </summary>
        /// <param name="builder">Statement builder</param>
        public DBCCStatement(StatementBuilder builder) :
            base(builder)
        {
        }

        DBCC_COMMAND LazyLoadedCommand()
        {
            switch (Stick.Name)
            {
                case "dbcc_checkalloc_statement": return DBCC_COMMAND.CHECKALLOC;
                case "dbcc_checkcatalog_statement": return DBCC_COMMAND.CHECKCATALOG;
                case "dbcc_checkconstraints_statement": return DBCC_COMMAND.CHECKCONSTRAINTS;
                case "dbcc_checkdb_statement": return DBCC_COMMAND.CHECKDB;
                case "dbcc_checkfilegroup_statement": return DBCC_COMMAND.CHECKFILEGROUP;
                case "dbcc_checkident_statement": return DBCC_COMMAND.CHECKIDENT;
                case "dbcc_checktable_statement": return DBCC_COMMAND.CHECKTABLE;
                case "dbcc_cleantable_statement": return DBCC_COMMAND.CLEANTABLE;
                case "dbcc_dbreindex_statement": return DBCC_COMMAND.DBREINDEX;
                case "dbcc_freeproccache_statement": return DBCC_COMMAND.FREEPROCCACHE;
                case "dbcc_freesystemcache_statement": return DBCC_COMMAND.FREESYSTEMCACHE;
                case "dbcc_help_statement": return DBCC_COMMAND.HELP;
                case "dbcc_indexdefrag_statement": return DBCC_COMMAND.INDEXDEFRAG;
                case "dbcc_inputbuffer_statement": return DBCC_COMMAND.INPUTBUFFER;
                case "dbcc_opentran_statement": return DBCC_COMMAND.OPENTRAN;
                case "dbcc_outputbuffer_statement": return DBCC_COMMAND.OUTPUTBUFFER;
                case "dbcc_show_statistics_statement": return DBCC_COMMAND.SHOW_STATISTICS;
                case "dbcc_showcontig_statement": return DBCC_COMMAND.SHOWCONTIG;
                case "dbcc_shrinkdatabase_statement": return DBCC_COMMAND.SHRINKDATABASE;
                case "dbcc_shrinkfile_statement": return DBCC_COMMAND.SHRINKFILE;
                case "dbcc_sqlperf_statement": return DBCC_COMMAND.SQLPERF;
                case "dbcc_traceoff_statement": return DBCC_COMMAND.TRACEOFF;
                case "dbcc_traceon_statement": return DBCC_COMMAND.TRACEON;
                case "dbcc_tracestatus_statement": return DBCC_COMMAND.TRACESTATUS;
                case "dbcc_updateusage_statement": return DBCC_COMMAND.UPDATEUSAGE;
                case "dbcc_concurrencyviolation_statement": return DBCC_COMMAND.CONCURRENCYVIOLATION;
                default: return ParseCommand(Stick.Text());
            }
        }

        static DBCC_COMMAND ParseCommand(string cmd_full)
        {
            // Substring(5) drops the "DBCC " prefix once spaces are normalized. Text shorter than
            // five characters throws ArgumentOutOfRangeException before the try block is reached.
            var cmd = cmd_full.NormalizeSpaces().Substring(5);
            var brace = cmd.IndexOf('(');
            // The arguments are removed, e.g. "CHECKDB (x)" gives "CHECKDB". A '(' at position 0
            // is left in place, and parsing it then fails.
            if (brace > 0)
                cmd = cmd.Left((uint)brace).TrimEnd();
            try
            {
                DBCC_COMMAND val = (DBCC_COMMAND)Enum.Parse(typeof(DBCC_COMMAND), cmd, true);
                // Enum.Parse also accepts numeric strings and comma lists, so values that are not
                // defined members are mapped to Unrecognized.
                return Enum.IsDefined(typeof(DBCC_COMMAND), val) ? val : DBCC_COMMAND.Unrecognized;
            }
            catch (Exception)
            {
                return DBCC_COMMAND.Unrecognized;
            }
        }
    }

    //===============================================================================
    /// <summary>
    /// READTEXT statement
    /// </summary>
    public sealed class READTEXTStatement : ImageOperationStatement
    {
        public READTEXTStatement(StatementBuilder builder) :
            base(builder)
        {
        }
    }

    //===============================================================================
    /// <summary>
    /// UPDATETEXT statement
    /// </summary>
    public sealed class UPDATETEXTStatement : ImageOperationStatement
    {
        public UPDATETEXTStatement(StatementBuilder builder) :
            base(builder)
        {
        }
    }

    //===============================================================================
    /// <summary>
    /// WRITETEXT statement
    /// </summary>
    public sealed class WRITETEXTStatement : ImageOperationStatement
    {
        public WRITETEXTStatement(StatementBuilder builder) :
            base(builder)
        {
        }
    }

    //===============================================================================
    /// <summary>
    /// PRINT statement
    /// </summary>
    public sealed class PrintStatement : Statement
    {
        /// <summary>
        /// A character string, ASCII or Unicode variable, or EXEC string that contains text
        /// </summary>
        public string PrintedExpression { get { return Stick.Text("./all_expression"); } }

        /// <summary>
        /// Statement constructor
        /// </summary>
        /// <param name="builder">Statement builder</param>
        public PrintStatement(StatementBuilder builder) :
            base(builder)
        {
        }
    }

    //===============================================================================
    /// <summary>
    /// ROLLBACK statement
    /// </summary>
    public sealed class RollbackStatement : Statement
    {
        /// <summary>
        /// Statement constructor
        /// </summary>
        /// <param name="builder">Statement builder</param>
        public RollbackStatement(StatementBuilder builder) :
            base(builder)
        {
        }
    }

    //===============================================================================
    /// <summary>
    /// SET USER statement
    /// </summary>
    public sealed class SetUserStatement : Statement
    {
        /// <summary>
        /// Database username
        /// </summary>
        public string ToLogin { get { return Stick.Text().NormalizeSpaces().Substring(7).Trim(' ', ';'); } }

        /// <summary>
        /// Statement constructor
        /// </summary>
        /// <param name="builder">Statement builder</param>
        public SetUserStatement(StatementBuilder builder) :
            base(builder)
        {
        }
    }

    //===============================================================================
    /// <summary>
    /// TRANSACTION statement
    /// </summary>
    public sealed class TransactionStatement : Statement
    {
        /// <summary>
        /// Statement constructor
        /// </summary>
        /// <param name="builder">Statement builder</param>
        public TransactionStatement(StatementBuilder builder)
            : base(builder)
        {
        }
    }

    //===============================================================================
    /// <summary>
    /// SELECT query specific code
    /// </summary>
    public class SubQuery : SelectStatement
    {
        /// <summary>
        /// TRUE if the subquery starts or is within another WHERE clause
        /// </summary>
        public SubQueryKind SubQueryKind { get { return LazyLoadedSubQueryKind(); } }
        /// <summary>
        /// Columns that link with the outer query
        /// </summary>
        public string[] LinkedColumns { get { return LazyLoadedLinkedColumns(); } }

        public SubQuery(StatementBuilder builder) : base(builder)
        {
        }

        string FindPredicate()
        {
            // A top-level query has no enclosing predicate.
            if (Parent == null)
                return null;


            var pred = Stick.SingleStick("..");
            // The walk goes up the ancestors until it reaches a "predicate" node. Reaching any
            // "...statement" ancestor first means the subquery is not part of a predicate.
            while(pred != null && pred.Name != "predicate")
            {
                // If the walk reaches the root, SingleStick can return null, and the Name check
                // that follows assumes it does not.
                pred = pred.SingleStick("..");
                if(pred.Name.EndsWith("statement"))
                {
                    //we're out of the Select
                    return null;
                }
            }


            if (pred == null)
                return null;
            else
                return pred.Text().NormalizeSpaces();
        }

        SubQueryKind LazyLoadedSubQueryKind()
        {
            var pred = FindPredicate();
            if (pred != null)
            {
                pred = pred.ToLower();
                if (pred.StartsWith(@"not exists"))
                    return SubQueryKind.NotExists;
                if (pred.StartsWith(@"exists"))
                    return SubQueryKind.Exists;
                // The operator is taken as the text after the first space found from index 1, so
                // for "x = any (...)" it is "= any (...)". Without a space, IndexOf returns -1 and
                // the whole predicate is used.
                var opr = pred.Substring(pred.IndexOf(' ', 1) + 1);
                if (opr.StartsWith(@"= any"))
                    return SubQueryKind.Any;
				if (opr.StartsWith(@"=any"))
                    return SubQueryKind.Any;
                if (opr.StartsWith(@"= some"))
                    return SubQueryKind.Some;
				if (opr.StartsWith(@"=some"))
				    return SubQueryKind.Some;
                if (opr.StartsWith(@"= all"))
                    return SubQueryKind.All;
				if (opr.StartsWith(@"=all"))
				    return SubQueryKind.All;
                // "not in" has to be tested before "in", because "in" is a prefix of it.
                if (opr.StartsWith(@"not in"))
                    return SubQueryKind.NotIn;
                if (opr.StartsWith(@"in"))
                    return SubQueryKind.In;
            }

            // Delivered covers subqueries outside a predicate and predicates with operators that
            // are not recognized.
            return SubQueryKind.Delivered;
        }

        string[] LazyLoadedLinkedColumns()
        {
            List<string> lnk = new List<string>();
            var pred = FindPredicate();
            if (pred != null)
            {
                // The linked column is the first word of the predicate, e.g. "x" in "x in (...)".
                // Exists, NotExists and Delivered have no left operand, so no column is added for
                // them.
                if (SubQueryKind != SubQueryKind.Delivered && SubQueryKind != SubQueryKind.Exists && SubQueryKind != SubQueryKind.NotExists)
                    lnk.Add(pred.Substring(0, pred.IndexOf(' ', 1)));
            }
            return lnk.ToArray();
        }
    }

    /// <summary>
    /// WHILE statement
    /// </summary>
    public sealed class WhileStatement : ConditionalStatement
    {
        public WhileStatement(StatementBuilder builder) :
            base(builder)
        {
        }
    }

    /// <summary>
    /// IF ELSE statement
    /// </summary>
    public sealed class IfElseStatement : ConditionalStatement
    {
        public IfElseStatement(StatementBuilder builder) :
            base(builder)
        {
        }
    }

    //===============================================================================
    /// <summary>
    /// CREATE TYPE statement
    /// </summary>
    public sealed class CreateType : DDLStatement
    {
        /// <summary>
        /// User-defined type name
        /// </summary>
        public string TypeName { get { return objectName; } }
        /// <summary>
        /// System-supplied type on which the user-defined type is based
        /// </summary>
        public TypeInfo BaseType { get { return LazyLoadedBaseType(); } }
        internal override string el_specific_part_name { get { return "type"; } }

        public CreateType(StatementBuilder builder) :
            base(builder)
        {
        }

        private TypeInfo LazyLoadedBaseType()
        {
            return new TypeInfo(this, Stick.SingleStick(@".//sql_type"), null);
        }
    }

    //===============================================================================
    /// <summary>
    /// CREATE INDEX statement
    /// </summary>
    public sealed class CreateIndex : DDLStatement
    {
        /// <summary>
        /// Index name
        /// </summary>
        public string Name { get { return objectName; } }
        /// <summary>
        /// Index Owner
        /// </summary>
        public override string Owner { get { return ""; } }
        /// <summary>
        /// Table name
        /// </summary>
        public string TableName { get { return LazyLoadedTableName(); } }
        /// <summary>
        /// All columns expressions
        /// </summary>
        public string ColumnsAllExpressions { get { return Stick.Text(@".//column_with_modificator_list"); } }
        /// <summary>
        /// Split columns expressions
        /// </summary>
        public string[] OrderByList { get { return ColumnsAllExpressions.SplitWords(); } }
        /// <summary>
        /// Ordered columns
        /// </summary>
        public IReadOnlyCollection<OrderedColumn> OrderedColumns { get { return LazyLoadedOrderedColumns(); } }
        /// <summary>
        /// XML node name
        /// </summary>
        internal override string el_specific_part_name
        {
            get
            {
                return "index";
            }
        }
        /// <summary>
        /// TRUE if this index is clustered
        /// </summary>
        public bool IsClustered { get { return ClusteringKind == ClusteringKind.Clustered; } }
        /// <summary>
        /// Clustering kind
        /// </summary>
        public ClusteringKind ClusteringKind { get { return LazyLoadedClusteringKind(); } }
        /// <summary>
        /// TRUE if this index is unique
        /// </summary>
        public bool IsUnique { get { return Stick.Text().SplitWords().ContainsIgnoreCase("unique"); } }

        public CreateIndex(StatementBuilder builder) :
            base(builder) { }

        string LazyLoadedTableName()
        {
            // The second object_name is taken as the table, after the index name. An index element
            // with fewer than two names throws IndexOutOfRangeException.
            return Stick.TextArray(@".//object_name")[1];
        }

        IReadOnlyCollection<OrderedColumn> LazyLoadedOrderedColumns()
        {
            var result = new List<OrderedColumn>();
            var i = 0;
            // Index columns are numbered from 1 in declaration order, in the same way as ORDER BY
            // columns.
            Stick.ForEachSubStick(@".//column_with_modificator", (stick) => result.Add(new OrderedColumn(this, stick, ++i)));
            return result;
        }

        ClusteringKind LazyLoadedClusteringKind()
        {
            // A missing tag gives "", which falls through to NotSpecified.
            switch (Stick.Text(@".//clustered_or_nonclustered_tag_opt").ToLower())
            {
                case "clustered": return ClusteringKind.Clustered;
                case "nonclustered": return ClusteringKind.NonClustered;
                default: return ClusteringKind.NotSpecified;
            }
        }
    }

    //===============================================================================
    /// <summary>
    /// RAISERROR statement
    /// </summary>
    public sealed class RaiserrorStatement : Statement
    {
        /// <summary>
        /// A user-defined message to be sent to the client
        /// </summary>
        public string Message { get { return Stick.Text("./expression[1]/constant"); } }
        /// <summary>
        /// Error severity level
        /// </summary>
        public int Severity { get { return Stick.Text("./expression", 2).ToInt().Value; } }
        /// <summary>
        /// Error state level
        /// </summary>
        public int State { get { return Stick.Text("./expression", 3).ToInt().Value; } }

        public RaiserrorStatement(StatementBuilder builder) :
            base(builder) { }
    }

    //===============================================================================
    /// <summary>
    /// WAITFOR statement
    /// </summary>
    public sealed class WaitforStatement : Statement
    {
        /// <summary>
        /// Waitfor statement kind
        /// </summary>
        public WaitforKind WaitforKind { get { return LazyLoadedWaitforKind(); } }
        /// <summary>
        /// Delay or time value
        /// </summary>
        public string TimeValue { get { return Stick.Text().Word(3).TrimEnd(';'); } }

        public WaitforStatement(StatementBuilder builder) : base(builder) { }

        WaitforKind LazyLoadedWaitforKind()
        {
            // The second word picks the kind, e.g. "WAITFOR DELAY '00:00:05'" gives DELAY.
            var kind = Stick.Text().Word(2).ToUpper();
            switch (kind)
            {
                case "DELAY":
                    return WaitforKind.Delay;
                case "TIME":
                    return WaitforKind.Time;
                default:
                    // Forms other than DELAY and TIME are rejected when the kind is read.
                    throw new NotSupportedException("Unexpected clause \"" + kind + "\"");
            }
        }
    }

    //===============================================================================
    /// <summary>
    /// USE DATABASE statement
    /// </summary>
    public sealed class UseStatement : Statement
    {
        /// <summary>
        /// SQL Server`s database name
        /// </summary>
        public string Database { get { return Stick.Text(@"./object_name_base").ParseName(1); } }

        public UseStatement(StatementBuilder builder) :
            base(builder) { }

    }

    //===============================================================================
	public sealed class TryCatchStatement : StatementsHolder
	{
		public TryCatchStatement(StatementBuilder builder) : base(builder)
		{
		}
	}
}
