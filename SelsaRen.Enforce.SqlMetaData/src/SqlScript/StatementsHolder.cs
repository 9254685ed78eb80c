/*
 * Groups child statements under a parent statement and exposes them filtered by kind. The
 * constructor fills the child list once through BuildStatements, and each typed property then
 * filters that list again on every read. Two values are computed on each access: one gathers
 * select statements together with the subqueries of DML children, and the other works out the
 * nesting depth by walking up through conditional parents.
 */
using System.Collections.Generic;
using System.Linq;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// Base for statements that contain other statements; derived types are created only through a
    /// StatementBuilder, because the constructor is internal.
    /// </summary>
    public abstract class StatementsHolder : Statement
    {
        /// <summary>
        /// Marks this node as a container, so code that walks statements can tell holders from leaf
        /// statements without a type check.
        /// </summary>
        public override bool IsHolder => true;
        /// <summary>
        /// A container ends with its last child, so no semicolon is required after it.
        /// </summary>
        public override bool MustEndWithSemicolon => false;
        /// <summary>
        /// Computed again on each read rather than stored, so it follows the Parent value that is
        /// current at the time of the call.
        /// </summary>
        public int NestedLevel => LazyLoadedNestedLevel();

        /// <summary>
        /// The base constructor runs first, so anything BuildStatements reads from the base is
        /// already set. Children are built here, so every typed property below sees the complete
        /// list as soon as construction ends.
        /// </summary>
        internal StatementsHolder(StatementBuilder builder) : base(builder)
        {
            BuildStatements(this, statements);
        }

        /// <summary>
        /// Direct children only; selects nested as subqueries of DML statements appear only in
        /// AllSelectStatements.
        /// </summary>
        public IReadOnlyCollection<SelectStatement> SelectStatements => statements.WhereTyped<SelectStatement>();
        /// <summary>
        /// Unlike SelectStatements, this also includes subqueries of DML children; the list is
        /// rebuilt on each access.
        /// </summary>
        public IReadOnlyCollection<SelectStatement> AllSelectStatements => LazyLoadedAllSelectStatements();
        public IReadOnlyCollection<InsertStatement> InsertStatements => statements.WhereTyped<InsertStatement>();
        public IReadOnlyCollection<UpdateStatement> UpdateStatements => statements.WhereTyped<UpdateStatement>();
        public IReadOnlyCollection<DeleteStatement> DeleteStatements => statements.WhereTyped<DeleteStatement>();
        public IReadOnlyCollection<MergeStatement> MergeStatements => statements.WhereTyped<MergeStatement>();
        public IReadOnlyCollection<ExecStatement> ExecStatements => statements.WhereTyped<ExecStatement>();
        public IReadOnlyCollection<ScriptError> Errors => statements.WhereTyped<ScriptError>();
        public IReadOnlyCollection<SetStatement> SetStatements => statements.WhereTyped<SetStatement>();
        public IReadOnlyCollection<CallProc> CallsProcedures => statements.WhereTyped<CallProc>();
        public IReadOnlyCollection<DynamicSQL> DynamicSQLs => statements.WhereTyped<DynamicSQL>();
        public IReadOnlyCollection<Declaration> Declarations => statements.WhereTyped<Declaration>();
        public IReadOnlyCollection<CreateTable> CreateTableStatements => statements.WhereTyped<CreateTable>();
        public IReadOnlyCollection<CreateProcedure> CreateAlterProcedureStatements => statements.WhereTyped<CreateProcedure>();
        public IReadOnlyCollection<CreateFunction> CreateAlterFunctionStatements => statements.WhereTyped<CreateFunction>();
        public IReadOnlyCollection<CreateView> CreateAlterViewStatements => statements.WhereTyped<CreateView>();
        public IReadOnlyCollection<CreateTrigger> CreateAlterTriggerStatements => statements.WhereTyped<CreateTrigger>();
        public IReadOnlyCollection<AlterTable> AlterTableStatements => statements.WhereTyped<AlterTable>();
        public IReadOnlyCollection<DropStatement> DropStatements => statements.WhereTyped<DropStatement>();
        public IReadOnlyCollection<DeclareTable> DeclareTableStatements => statements.WhereTyped<DeclareTable>();
        public IReadOnlyCollection<AssignVarExpr> AssignVarExpressions => statements.WhereTyped<AssignVarExpr>();
        public IReadOnlyCollection<LabelStatement> Labels => statements.WhereTyped<LabelStatement>();
        public IReadOnlyCollection<GoToStatement> GOTOStatements => statements.WhereTyped<GoToStatement>();
        public IReadOnlyCollection<UseStatement> UseStatements => statements.WhereTyped<UseStatement>();
        public IReadOnlyCollection<WaitforStatement> WaitforStatements => statements.WhereTyped<WaitforStatement>();
        public IReadOnlyCollection<RaiserrorStatement> RaiserrorStatements => statements.WhereTyped<RaiserrorStatement>();
        public IReadOnlyCollection<CreateIndex> CreateIndexStatements => statements.WhereTyped<CreateIndex>();
        public IReadOnlyCollection<CreateType> CreateTypeStatements => statements.WhereTyped<CreateType>();
        public IReadOnlyCollection<CursorDeclare> CursorDeclareStatements => statements.WhereTyped<CursorDeclare>();
        public IReadOnlyCollection<CursorOpen> CursorOpenStatements => statements.WhereTyped<CursorOpen>();
        public IReadOnlyCollection<CursorFetch> CursorFetchStatements => statements.WhereTyped<CursorFetch>();
        public IReadOnlyCollection<CursorClose> CursorCloseStatements => statements.WhereTyped<CursorClose>();
        public IReadOnlyCollection<CursorDeallocate> CursorDeallocateStatements => statements.WhereTyped<CursorDeallocate>();
        public IReadOnlyCollection<IfElseStatement> IfElseStatements => statements.WhereTyped<IfElseStatement>();
        public IReadOnlyCollection<WhileStatement> WhileStatements => statements.WhereTyped<WhileStatement>();
        public IReadOnlyCollection<TransactionStatement> TransactionStatements => statements.WhereTyped<TransactionStatement>();
        public IReadOnlyCollection<CommitStatement> CommitStatements => statements.WhereTyped<CommitStatement>();
        public IReadOnlyCollection<RollbackStatement> RollbackStatements => statements.WhereTyped<RollbackStatement>();
        public IReadOnlyCollection<PrintStatement> PrintStatements => statements.WhereTyped<PrintStatement>();
        public IReadOnlyCollection<DBCCStatement> DBCCStatements => statements.WhereTyped<DBCCStatement>();
        public IReadOnlyCollection<DMLStatement> DMLStatements => statements.WhereTyped<DMLStatement>();
        public IReadOnlyCollection<DDLStatement> DDLStatements => statements.WhereTyped<DDLStatement>();
        public IReadOnlyCollection<SetUserStatement> SetUserStatements => statements.WhereTyped<SetUserStatement>();
        public IReadOnlyCollection<WRITETEXTStatement> WRITETEXTStatements => statements.WhereTyped<WRITETEXTStatement>();
        public IReadOnlyCollection<READTEXTStatement> READTEXTStatements => statements.WhereTyped<READTEXTStatement>();
        public IReadOnlyCollection<UPDATETEXTStatement> UPDATETEXTStatements => statements.WhereTyped<UPDATETEXTStatement>();
        public IReadOnlyCollection<TryCatchStatement> TryCatchStatements => statements.WhereTyped<TryCatchStatement>();

        /// <summary>
        /// True as soon as at least one ScriptError child exists, so a single parse error is enough
        /// to set it.
        /// </summary>
        public bool HasErrors => Errors.Count > 0;
        public bool HasDynamicSQLs => DynamicSQLs.Count > 0;
        /// <summary>
        /// Counts only cursor declarations, so a holder that only opens or fetches a cursor
        /// declared elsewhere reports false.
        /// </summary>
        public bool HasCursors => CursorDeclareStatements.Count > 0;

        private IReadOnlyCollection<SelectStatement> LazyLoadedAllSelectStatements()
        {
            List<SelectStatement> lst = new List<SelectStatement>();

            // Direct select children go first, ahead of the subqueries added below.
            lst.AddRange(SelectStatements);

            // Adds the SubQueries of each DML child in list order. A holder with no DML children
            // returns just its direct selects, and one with no children at all returns an empty
            // list.
            Statements.Where(stmt => stmt is DMLStatement).ForEach(stmt => lst.AddRange((stmt as DMLStatement).SubQueries));

            return lst;
        }

        private int LazyLoadedNestedLevel()
        {
            // The depth grows by one for each directly enclosing ConditionalStatement; the chain
            // stops at the first parent of another kind.
            if (Parent is ConditionalStatement)
                return ((ConditionalStatement)Parent).NestedLevel + 1;

            // A holder whose parent is not conditional, or that has no parent, counts as level 1.
            // For example, a holder inside a conditional at level 1 gets level 2, and one nested a
            // level deeper gets level 3.
            return 1;
        }
    }
}
