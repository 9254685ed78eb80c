/*
 * Defines the abstract base for parsed T-SQL statements, each wrapping an XML element (Stick) and
 * a classification scope. BuildStatements runs a static table of XPath patterns against a holder's
 * Stick, builds one subclass instance per matching node through StatementBuilder, and sorts the
 * results by Position; the same table answers the type and scope lookups. Instances derive facts
 * from their parsed text, such as variable names, referenced object names, NULL comparisons and a
 * complexity score. They also resolve their database context from earlier USE statements or the
 * live connection, and read cost and row estimates from the batch's XML execution plan.
 */
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.SqlServer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Xml;

namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// Equality uses Position and SqlObjectType while ordering uses Position alone, so two
    /// statements at one position but of different scopes sort as ties yet are not equal.
    /// </summary>
    public abstract class Statement : ScriptPart
        , IRuledObjectBase
        , IScriptable
        , IComparable<Statement>
        , IEquatable<Statement>
    {
        public virtual bool MustEndWithSemicolon => true;
        public Server Server => server;
        /// <summary>
        /// Set once from the builder in the constructor; SqlObjectType, Key and the default case of
        /// CollectionBySqlObjType all read it.
        /// </summary>
        private readonly SqlObjectTypeScope scope;
        /// <summary>
        /// Private clone of the builder taken at construction; CloneBuilder hands out further
        /// clones of it to subclasses.
        /// </summary>
        private StatementBuilder builder;
        /// <summary>
        /// Null for a top-level statement; the SqlScript property walks this chain upward and casts
        /// the statement that has no Parent to SQLScript.
        /// </summary>
        public readonly Statement Parent;

        public bool HasComparisonsWithNULL
        {
            get
            {
                // Matches all_expression elements whose text attribute is exactly NULL, null or
                // Null anywhere under a search condition; XPath 1.0 string comparison is
                // case-sensitive, so each casing is listed separately and others such as nULL do
                // not match.
                return Stick.CheckClause(".//all_search_condition//all_expression[@text='NULL'] | .//all_search_condition//all_expression[@text='null'] | .//all_search_condition//all_expression[@text='Null']");
            }
            
        }

        public XmlElement[] ComparisonsWithNULLItems
        {
            get
            {
                // Same pattern as HasComparisonsWithNULL, but returns the matching elements
                // instead of a flag.
                return Stick.SubSticks(".//all_search_condition//all_expression[@text='NULL'] | .//all_search_condition//all_expression[@text='null'] | .//all_search_condition//all_expression[@text='Null']");
            }
        }

        public bool EndsWithSemicolon
        {
            get
            {
                // Compares the raw text, so text with whitespace after the final semicolon reports
                // false.
                return Stick.Text().EndsWith(";");
            }
        }

        public string[] VariableNames
        {
            get
            {
                // Not cached: each access rescans the statement text.
                return LazyLoadedGetVarNames();
            }
        }

        public string[] ServerVariableNames
        {
            get
            {
                // Also rescans on each access; see LazyLoadedGetServerVarNames for which words are
                // kept.
                return LazyLoadedGetServerVarNames();
            }
        }

        /// <summary>
        /// Recurses up the Parent chain to the root; the root must be a SQLScript or the cast
        /// throws InvalidCastException.
        /// </summary>
        public override SQLScript SqlScript
            => Parent != null ? Parent.SqlScript : (SQLScript)this;

        public string[] UsedObjectsList
        {
            get
            {
                // Rebuilt on each access; see LazyLoadedUsedObjectsList for how names are split.
                return LazyLoadedUsedObjectsList();
            }
        }


        public string DatabaseContext
        {
            get
            {
                // Unlike the other LazyLoaded properties this one caches, but only a non-null
                // result; see LazyLoadedDatabaseContext.
                return LazyLoadedDatabaseContext();
            }
        }

        public virtual bool IsHolder => false;

        public int Complexity
        {
            get
            {
                // Computed recursively on each access, with this statement as level 1.
                return CalcComplexity(this);
            }
        }

        public double? EstimatedExecutionCost
        {
            get
            {
                // Each access walks the batch execution plan again; null when no plan statement's
                // text matches this statement's Definition.
                return LazyLoadedEstimatedExecutionCost();
            }
        }

        public int? EstimatedExecutionRows
        {
            get
            {
                // Same plan walk as EstimatedExecutionCost, returning the row estimate instead.
                return LazyLoadedEstimatedExecutionRows();
            }
        }

        /// <summary>
        /// Filled by the static constructor with an empty list for each distinct mapped type.
        /// </summary>
        private static IDictionary<Type, List<Statement>> statementsByType = new Dictionary<Type, List<Statement>>();

        /// <summary>
        /// Pairs the concrete Statement subclass to instantiate with the scope it is classified
        /// under; each Mapping belongs to one XPath key in map.
        /// </summary>
        private class Mapping
        {
            internal readonly Type type;
            internal readonly SqlObjectTypeScope scope;
            internal Mapping(Type type, SqlObjectTypeScope scope)
            {
                this.type = type;
                this.scope = scope;
            }
        }

        public static IReadOnlyCollection<Type> SqlScriptStatementTypes
        {
            get
            {
                // Several keys share a type (all DBCC patterns, the create and alter pairs, both
                // AssignVarExpr patterns), so duplicates are dropped; a new list is built on every
                // access.
                List<Type> ret = new List<Type>();
                foreach (var item in map)
                    if (!ret.Contains(item.Value.type))
                        ret.Add(item.Value.type);
                return ret;
            }
        }

        internal static IReadOnlyDictionary<SqlObjectTypeScope, Type> Maps
        {
            get
            {
                // The first mapping enumerated for each scope wins; every scope in map points to a
                // single type, so which duplicate comes first does not change the result.
                Dictionary<SqlObjectTypeScope, Type> ret = new Dictionary<SqlObjectTypeScope, Type>();
                foreach(Mapping mapping in map.Values)
                {
                    if (!ret.ContainsKey(mapping.scope))
                        ret.Add(mapping.scope, mapping.type);
                }
                return ret;
            }
        }

        /// <summary>
        /// Keys are XPath patterns searched under a holder's Stick by BuildStatements. Paired
        /// predicates split one element kind into two classes: a select with a from clause is a
        /// SelectStatement, one without is an AssignVarExpr; a declare with a table type definition
        /// is a DeclareTable, otherwise a Declaration; a set with an on/off option is a
        /// SetStatement, otherwise an AssignVarExpr. Alter statements reuse their create
        /// counterparts. The two NOT_APPLICABLE keys pair DMLStatement and DDLStatement with their
        /// scopes for the lookup properties and GetTypeByScope.
        /// </summary>
        private static IDictionary<string, Mapping> map = new Dictionary<string, Mapping>
        {
            { ".//query/select_statement[.//from_clause_opt/@text]", new Mapping(typeof(SelectStatement),SqlObjectTypeScope.SelectStatement) }
            , { ".//query/select_statement[not(.//from_clause_opt/@text)]", new Mapping(typeof(AssignVarExpr),SqlObjectTypeScope.AssignVarExpr) }
            , { ".//insert_statement", new Mapping(typeof(InsertStatement),SqlObjectTypeScope.InsertStatement) }
            , { ".//update_statement", new Mapping(typeof(UpdateStatement),SqlObjectTypeScope.UpdateStatement) }
            , { ".//delete_statement", new Mapping(typeof(DeleteStatement),SqlObjectTypeScope.DeleteStatement) }
            , { ".//merge_statement", new Mapping(typeof(MergeStatement),SqlObjectTypeScope.MergeStatement) }
            , { ".//execute_statement", new Mapping(typeof(ExecStatement),SqlObjectTypeScope.ExecStatement) }
            , { ".//error", new Mapping(typeof(ScriptError),SqlObjectTypeScope.ScriptError) }
            , { ".//set_statement[.//set_option_on_off]", new Mapping(typeof(SetStatement),SqlObjectTypeScope.SetStatement) }
            , { ".//execute_statement_as_procedure", new Mapping(typeof(CallProc),SqlObjectTypeScope.CallProc) }
            , { ".//execute_statement_as_expression", new Mapping(typeof(DynamicSQL),SqlObjectTypeScope.DynamicSQL) }
            , { ".//declare_statement[.//table_type_definition]", new Mapping(typeof(DeclareTable),SqlObjectTypeScope.DeclareTable) }
            , { ".//declare_statement[not(.//table_type_definition)]", new Mapping(typeof(Declaration),SqlObjectTypeScope.Declaration) }
            , { ".//create_table_statement", new Mapping(typeof(CreateTable),SqlObjectTypeScope.CreateTable) }
            , { ".//create_procedure_statement", new Mapping(typeof(CreateProcedure),SqlObjectTypeScope.CreateProcedure) }
            , { ".//create_function_statement", new Mapping(typeof(CreateFunction),SqlObjectTypeScope.CreateFunction) }
            , { ".//create_dml_trigger_statement", new Mapping(typeof(CreateTrigger),SqlObjectTypeScope.CreateTrigger) }
            , { ".//create_view_statement", new Mapping(typeof(CreateView),SqlObjectTypeScope.CreateView) }
            , { ".//alter_procedure_statement", new Mapping(typeof(CreateProcedure),SqlObjectTypeScope.CreateProcedure) }
            , { ".//alter_function_statement", new Mapping(typeof(CreateFunction),SqlObjectTypeScope.CreateFunction) }
            , { ".//alter_dml_trigger_statement", new Mapping(typeof(CreateTrigger),SqlObjectTypeScope.CreateTrigger) }
            , { ".//alter_view_statement", new Mapping(typeof(CreateView),SqlObjectTypeScope.CreateView) }
            , { ".//alter_table_statement", new Mapping(typeof(AlterTable),SqlObjectTypeScope.AlterTable) }
            , { ".//drop_statement", new Mapping(typeof(DropStatement),SqlObjectTypeScope.DropStatement) }
            , { ".//set_statement[not(.//set_option_on_off)]", new Mapping(typeof(AssignVarExpr),SqlObjectTypeScope.AssignVarExpr) }
            , { ".//goto_label_statement", new Mapping(typeof(LabelStatement),SqlObjectTypeScope.LabelStatement) }
            , { ".//goto_statement", new Mapping(typeof(GoToStatement),SqlObjectTypeScope.GoTo) }
            , { ".//try_catch_statement", new Mapping(typeof(TryCatchStatement),SqlObjectTypeScope.TryCatchStatement) }
            , { ".//use_statement", new Mapping(typeof(UseStatement),SqlObjectTypeScope.Use) }
            , { ".//waitfor_statement", new Mapping(typeof(WaitforStatement),SqlObjectTypeScope.WaitforStatement) }
            , { ".//comment", new Mapping(typeof(Comment),SqlObjectTypeScope.Comment) }
            , { ".//raiserror_statement", new Mapping(typeof(RaiserrorStatement),SqlObjectTypeScope.Raiserror) }
            , { ".//create_index_statement", new Mapping(typeof(CreateIndex),SqlObjectTypeScope.CreateIndex) }
            , { ".//create_type_statement", new Mapping(typeof(CreateType),SqlObjectTypeScope.CreateType) }
            , { ".//if_else_statement", new Mapping(typeof(IfElseStatement),SqlObjectTypeScope.IfElseStatement) }
            , { ".//while_statement", new Mapping(typeof(WhileStatement),SqlObjectTypeScope.WhileStatement) }
            , { ".//declare_cursor_statement | .//declare_cursor_variable_statement", new Mapping(typeof(CursorDeclare),SqlObjectTypeScope.CursorDeclare) }
            , { ".//open_cursor_statement", new Mapping(typeof(CursorOpen),SqlObjectTypeScope.CursorOpen) }
            , { ".//fetch_cursor_statement", new Mapping(typeof(CursorFetch),SqlObjectTypeScope.CursorFetch) }
            , { ".//close_cursor_statement", new Mapping(typeof(CursorClose),SqlObjectTypeScope.CursorClose) }
            , { ".//deallocate_cursor_statement", new Mapping(typeof(CursorDeallocate),SqlObjectTypeScope.CursorDeallocate) }
            , { ".//begin_transaction_statement", new Mapping(typeof(TransactionStatement),SqlObjectTypeScope.BeginTransaction) }
            , { ".//commit_transaction_statement", new Mapping(typeof(CommitStatement),SqlObjectTypeScope.CommitStatement) }
            , { ".//rollback_transaction_statement", new Mapping(typeof(RollbackStatement),SqlObjectTypeScope.RollbackStatement) }
            , { ".//print_statement", new Mapping(typeof(PrintStatement),SqlObjectTypeScope.PrintStatement) }
            , { ".//dbcc_checkalloc_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_checkcatalog_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_checkconstraints_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_checkdb_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_checkfilegroup_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_checkident_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_checktable_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_cleantable_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_dbreindex_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_unified_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_freeproccache_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_freesystemcache_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_help_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_indexdefrag_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_inputbuffer_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_opentran_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_outputbuffer_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_show_statistics_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_showcontig_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_shrinkdatabase_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_shrinkfile_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_sqlperf_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_traceoff_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_traceon_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_tracestatus_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_updateusage_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//dbcc_concurrencyviolation_statement", new Mapping(typeof(DBCCStatement),SqlObjectTypeScope.DBCC) }
            , { ".//setuser_statement", new Mapping(typeof(SetUserStatement),SqlObjectTypeScope.SetUserStatement) }
            , { ".//updatetext_statement", new Mapping(typeof(UPDATETEXTStatement), SqlObjectTypeScope.UPDATETEXT) }
            , { ".//writetext_statement", new Mapping(typeof(WRITETEXTStatement), SqlObjectTypeScope.WRITETEXT) }
            , { ".//readtext_statement", new Mapping(typeof(READTEXTStatement), SqlObjectTypeScope.READTEXT) }
            , { "NOT_APPLICABLE_dml", new Mapping(typeof(DMLStatement),SqlObjectTypeScope.DMLStatement) }
            , { "NOT_APPLICABLE_ddl", new Mapping(typeof(DDLStatement),SqlObjectTypeScope.DDLStatement) }
        };

        /// <summary>
        /// Runs after the static field initialisers above, which it depends on, so statementsByType gets an
        /// entry for every distinct mapped type.
        /// </summary>
        static Statement()
        {
            foreach (Type type in SqlScriptStatementTypes)
                if (!statementsByType.ContainsKey(type))
                    statementsByType.Add(type, new List<Statement>());
        }

        /// <summary>
        /// Linear search over the map values; returns the first type mapped to scope and throws a
        /// plain Exception for scopes absent from map, such as None.
        /// </summary>
        public static Type GetTypeByScope(SqlObjectTypeScope scope)
        {
            foreach (var mapping in map.Values)
                if (mapping.scope == scope)
                    return mapping.type;
            throw new Exception(string.Format("Unimplemented type for scope: {0}", scope));
        }
        /// <summary>
        /// Appends to statements rather than replacing its contents: one instance for every node
        /// matched by each key in map. It then sorts the whole list, earlier entries included, by
        /// Position.
        /// </summary>
        internal static void BuildStatements(StatementsHolder statementsHolder, List<Statement> statements)
        {
            // The holder's own Batch is preferred, and a holder that is itself a Batch stands in
            // for it; otherwise the builders carry a null batch.
            Batch batch = null;
            if (statementsHolder.Batch != null) batch = statementsHolder.Batch;
            else if (statementsHolder is Batch) batch = (Batch)statementsHolder;

            // Shared template; its scope is overwritten for each mapping before any node of that
            // mapping is built.
            StatementBuilder init_builder = new StatementBuilder(statementsHolder.Server
                                                    , statementsHolder.SqlScript
                                                    , batch
                                                    , statementsHolder
                                                    , SqlObjectTypeScope.None
                                                    , null);
            // Each pattern runs separately, so a node matched by more than one pattern yields one
            // statement per match.
            foreach (var pair in map)
            {
                init_builder.scope = pair.Value.scope;
                statementsHolder.Stick.ForEachSubStick(pair.Key, (stick) =>
                {
                    // Clone per node so the template keeps only the shared fields and each node's
                    // builder carries its own stick alongside the current mapping's scope.
                    StatementBuilder builder = init_builder.Clone();
                    builder.stick = stick;
                    Statement stmt = StatementBuilder.Build(pair.Value.type, builder);
                    statements.Add(stmt);
                });
            }
            // Orders by Position through CompareTo; List.Sort is unstable, so statements at equal
            // positions end up in no fixed order.
            statements.Sort();
        }

        /// <summary>
        /// The base receives script, batch, server, stick and parent from the builder; Stick and
        /// Parent are then set on this class as well.
        /// </summary>
        protected Statement(StatementBuilder builder) : base(builder.script, builder.batch, builder.server, builder.stick, builder.parent)
        {
            this.scope = builder.scope;
            this.Stick = builder.stick;
            this.Parent = builder.parent;
            this.builder = builder.Clone();
        }

        /// <summary>
        /// Returns a new clone on each call, so a subclass can set stick or scope on it for child
        /// statements while the stored builder stays as built.
        /// </summary>
        protected StatementBuilder CloneBuilder()
        {
            return this.builder.Clone();
        }

        /// <summary>
        /// Starts empty; Statements, CollectionBySqlObjType and CalcComplexity read nested
        /// statements from it.
        /// </summary>
        protected List<Statement> statements = new List<Statement>();

        public IRuledObjectBase GetParent()
        {
            // Null when the base class's parent is not an IRuledObjectBase.
            return parent as IRuledObjectBase;
        }

        internal string Key
        {
            get
            {
                // Enum name of the scope, for example SelectStatement.
                return this.SqlObjectType.ToString();
            }
        }

        public SqlObjectTypeScope SqlObjectType
        {
            get
            {
                return scope;
            }
        }

        public IReadOnlyCollection<Statement> Statements
        {
            get { return this.statements; }
        }

        /// <summary>
        /// DDL and DML are matched by class, so any subclass counts whatever its own scope.
        /// SQLScript returns this statement alone, and any other scope filters the nested
        /// statements by exact scope. A new list is built on each call.
        /// </summary>
        public IReadOnlyCollection<Statement> CollectionBySqlObjType(SqlObjectTypeScope scope)
        {
            switch (scope)
            {
                case SqlObjectTypeScope.DDLStatement:
                    return statements.Where(x => x is DDLStatement).ToList();
                case SqlObjectTypeScope.DMLStatement:
                    return statements.Where(x => x is DMLStatement).ToList();
                case SqlObjectTypeScope.SQLScript:
                    return new List<Statement>() { this };
                default:
                    return statements.Where(x => x.SqlObjectType == scope).ToList();
            }
        }

        public int CompareTo(Statement other)
        {
            // Orders by source position only; scope is ignored here.
            return this.Position.CompareTo(other.Position);
        }

        public bool Equals(Statement other)
        {
            // Both position and scope must match.
            return this.Position == other.Position && this.SqlObjectType == other.SqlObjectType;
        }

        public string[] Identifiers
        {
            get
            {
                // Takes the text of object_name and object_name_base elements, drops the
                // select-list '*', and removes duplicates by exact string, so differently written
                // names for one object stay separate.
                return this.Stick.TextArray(".//object_name | .//object_name_base").Where(item => item != "*").Distinct().ToArray();
            }
        }

        public virtual string Script()
        {
            // The default returns the parsed text unchanged; overrides can produce other text.
            return this.Stick.Text();
        }

        private string cached_db = null;
        /// <summary>
        /// Uses the Database of the last entry in UseStatements positioned before this statement;
        /// with none, it asks the live connection for DB_NAME(). A null answer (no server or
        /// connection) is not cached, so the query is retried on the next access.
        /// </summary>
        private string LazyLoadedDatabaseContext()
        {
            if (cached_db == null)
            {
                List<UseStatement> lastUseStatements = this.SqlScript.UseStatements.Where(stmt => stmt.Position < this.Position).ToList();
                if (lastUseStatements.Count > 0)
                    cached_db = lastUseStatements.Last().Database;
                else
                    cached_db = this.Server?.Connection?.ExecuteString("SELECT DB_NAME();");
            }
            return cached_db;
        }

        private string[] LazyLoadedGetVarNames()
        {
            List<string> lst = new List<string>();
            Stick.Text().ForEachWord((wrd) =>
            {
                // Keeps words starting with a single @, for example @id, and leaves @@ names such
                // as @@ROWCOUNT to LazyLoadedGetServerVarNames.
                if (wrd.StartsWith("@") && !wrd.StartsWith("@@"))
                    lst.AddUnique(wrd);
            });
            return lst.ToArray();
        }

        private string[] LazyLoadedGetServerVarNames()
        {
            List<string> lst = new List<string>();
            Stick.Text().ForEachWord((wrd) =>
            {
                // Keeps only words starting with @@, for example @@ERROR.
                if (wrd.StartsWith("@@"))
                    lst.AddUnique(wrd);
            });
            return lst.ToArray();
        }

        /// <summary>
        /// The score starts at the nesting level, so deeper statements weigh more. A holder other
        /// than Module or SQLScript doubles it and adds each later-positioned child scored at
        /// level+1. For example, a holder at level 1 with two plain 25-word children gives 2 + (2 +
        /// 25/10) * 2 = 10, with integer division.
        /// </summary>
        public static int CalcComplexity(Statement stmt, int level = 1)
        {
            int complexity = level;
            if (stmt is StatementsHolder)
            {
                if (!(stmt is Module) && !(stmt is SQLScript))
                    complexity *= 2;
                foreach (Statement item in (stmt as StatementsHolder).Statements.Where(s => s.Position > stmt.Position))
                    complexity += CalcComplexity(item, level + 1);
            }
            else if (!(stmt is CreateModuleStatement))
            {
                // One point per ten words of normalised definition with integer division, so 9
                // words add nothing and 25 add 2.
                complexity += stmt.Definition.NormalizeSpaces().WordCount() / 10;
                // Nested statements positioned after this one weigh 4 times their score if they
                // are holders and 2 times otherwise; nested Module and SQLScript entries are
                // skipped.
                foreach (Statement item in stmt.Statements.Where(s => s.Position > stmt.Position))
                {
                    if (!(item is Module) && !(item is SQLScript))
                    {
                        int coef = (item is StatementsHolder) ? 4 : 2;
                        complexity += CalcComplexity(item, level + 1) * coef;
                    }
                }
                if (stmt is DMLStatement)
                {
                    DMLStatement dml_stmt = stmt as DMLStatement;
                    // Each subquery of a DML statement adds twice its own score at the next level.
                    foreach (SelectStatement select_stmt in dml_stmt.SubQueries)
                    {
                        complexity += CalcComplexity(select_stmt, level + 1) * 2;
                    }
                }
            }
            else
            {
                // A module definition is expanded only at the top level, so a
                // CreateModuleStatement met deeper contributes just its level.
                if (level == 1)
                {
                    complexity += CalcComplexity((stmt as CreateModuleStatement).Module, level + 1);
                }
            }
            return complexity;
        }

        private string[] LazyLoadedUsedObjectsList()
        {
            List<string> lst = new List<string>();
            // Each distinct object name is split into up to four parts, and every non-blank part
            // is added on its own, so the list holds name parts rather than qualified names.
            foreach (var item in this.Stick.TextArray(".//object_name").Where(item => item != "*").Distinct())
            {
                foreach (var part_index in Enumerable.Range(1, 4))
                {
                    var parsed_name = item.ParseName((uint)part_index);
                    if (!string.IsNullOrWhiteSpace(parsed_name))
                    {
                        lst.AddUnique(parsed_name);
                    }
                }
            }

            // Expressions that are a single word starting with @@ are added as used objects too.
            foreach (var item in this.Stick.TextArray(".//expression").Where(item => item.StartsWith("@@")))
                if (item.WordCount() == 1)
                    lst.AddUnique(item);

            return lst.ToArray();
        }

        internal static bool CheckIsFullyQualified(string objname)
        {
            // True for variables (@), temporary names (#), or when ParseName(2) returns a
            // non-empty string.
            return objname.StartsWith("@") || objname.StartsWith("#") || objname.ParseName(2) != "";
        }

        double? LazyLoadedEstimatedExecutionCost()
        {
            // Batch.ExecutionPlan must be loaded, because GetPlanStatementsElement reads its
            // DocumentElement without a null check.
            XmlElement el_statements = this.GetPlanStatementsElement();
            // Null when the plan has no Statements element.
            if (el_statements != null)
            {
                foreach (var node_stmt in  el_statements.ChildNodes)
                {
                    if(node_stmt is XmlElement)
                    {
                        XmlElement el_stmt = node_stmt as XmlElement;
                        // The first plan statement whose StatementText IsPackedEqual to this
                        // statement's Definition supplies the cost; later matches are not
                        // examined.
                        if (el_stmt.HasAttribute("StatementText") && el_stmt.GetAttribute("StatementText").IsPackedEqual(this.Definition))
                        {
                            return this.RetCostFromAttr(el_stmt);
                        }
                    }
                }
            }
            return null;
        }


        int? LazyLoadedEstimatedExecutionRows()
        {
            // Same lookup as the cost estimate, but reading the row estimate.
            XmlElement el_statements = this.GetPlanStatementsElement();
            if (el_statements != null)
            {
                foreach (var node_stmt in el_statements.ChildNodes)
                {
                    if (node_stmt is XmlElement)
                    {
                        XmlElement el_stmt = node_stmt as XmlElement;
                        if (el_stmt.HasAttribute("StatementText") && el_stmt.GetAttribute("StatementText").IsPackedEqual(this.Definition))
                        {
                            return this.RetEstimateRowsFromAttr(el_stmt);
                        }
                    }
                }
            }
            return null;
        }

        private XmlElement GetPlanStatementsElement()
        {
            // Walks showplan XML root, BatchSequence, Batch, Statements and returns the first
            // Statements element found, so only the first batch in the plan is considered.
            foreach (XmlNode node in this.Batch.ExecutionPlan.DocumentElement.ChildNodes)
            {
                if (node.Name == "BatchSequence")
                {
                    foreach (XmlNode child_node in node.ChildNodes)
                    {
                        if (child_node.Name == "Batch")
                        {
                            foreach (XmlNode grand_child_node in child_node.ChildNodes)
                            {
                                if (grand_child_node.Name == "Statements")
                                    return grand_child_node as XmlElement;
                            }
                        }
                    }
                }
            }
            return null;
        }


        private double? RetCostFromAttr(XmlElement el_stmt)
        {
            // Takes the first RelOp directly under a QueryPlan, which in showplan XML is the root
            // operator, and reads its EstimatedTotalSubtreeCost.
            foreach (XmlNode node_child in el_stmt.ChildNodes)
            {
                if (node_child.Name == "QueryPlan")
                {
                    foreach (XmlNode node_grand_child in node_child.ChildNodes)
                    {
                        if (node_grand_child.Name == "RelOp")
                        {
                            return (node_grand_child as XmlElement).GetAttribute("EstimatedTotalSubtreeCost").ToDouble();
                        }
                    }
                }
            }
            return null;
        }
        int? RetEstimateRowsFromAttr(XmlElement el_stmt)
        {
            double? result;
            foreach (XmlNode node_child in el_stmt.ChildNodes)
            {
                if (node_child.Name == "QueryPlan")
                {
                    foreach (XmlNode node_grand_child in node_child.ChildNodes)
                    {
                        if (node_grand_child.Name == "RelOp")
                        {
                            result = (node_grand_child as XmlElement).GetAttribute("EstimateRows").ToDouble();
                            // A fractional estimate is truncated toward zero by the cast, for
                            // example 12.7 becomes 12.
                            return result.HasValue ? (int?)result.Value : null;
                        }
                    }
                }
            }
            return null;
        }
    }
}
