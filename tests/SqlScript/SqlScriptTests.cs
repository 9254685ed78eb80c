/*
 * Parses T-SQL text through Server.OpenQueryText and checks the statement objects of the resulting
 * SQLScript: selects, data changes, procedure calls, declarations, cursors, CREATE statements,
 * control flow, SET and USE, comments, errors and batches. StandInServerFixture starts the server
 * with the Shop and Stock databases and connects one Server to Shop, which every test in the class
 * shares; names such as dbo.T resolve against Shop's table.
 */
using System;
using System.IO;
using System.Linq;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.SqlScript;
using SelsaRen.Enforce.SqlServer;
using SqlServerStandIn;
using Xunit;

namespace SelsaRen.Enforce.Tests.SqlScript
{
    /// <summary>
    /// The SQL Server stand-in with databases Shop (table dbo.T) and Stock, and the Server connected to it (database Shop).
    /// </summary>
    public sealed class StandInServerFixture : IDisposable
    {
        /// <summary>
        /// A random folder under the temp path, removed again in Dispose.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly StandInServer standIn;
        public readonly Server Server;

        public StandInServerFixture()
        {
            Directory.CreateDirectory(folder);
            // Shop gets dbo.T and Stock stays empty, which the USE test relies on when it resolves
            // dbo.T in each database.
            File.WriteAllText(Path.Combine(folder, "scripts.sql"), "CREATE DATABASE Shop\nGO\nUSE Shop\nGO\nCREATE TABLE dbo.T (a int)\nGO\nCREATE DATABASE Stock\nGO\n");
            Environment.SetEnvironmentVariable("ENFORCE_SQLSERVER_DIR", folder);
            standIn = StandInServer.Start("scripts", 0);
            // Pooling is off, so a connection that is closed is closed at the server rather than
            // kept in a pool.
            Server = Server.GetServer("Data Source=127.0.0.1," + standIn.Port + ";Initial Catalog=Shop;User ID=sa;Password=sa;Pooling=false");
        }

        public void Dispose()
        {
            standIn.Stop();
            Directory.Delete(folder, true);
        }
    }

    [Collection("SQL Server stand-in")]
    public class SqlScriptTests : IClassFixture<StandInServerFixture>
    {
        private readonly Server server;

        public SqlScriptTests(StandInServerFixture fixture)
        {
            server = fixture.Server;
        }

        private SQLScript Open(string text)
        {
            // The Server is shared, so Open relies on SqlScripts holding exactly one script after
            // each call; Single throws otherwise.
            server.OpenQueryText(text);
            return server.SqlScripts.Single();
        }

        private static T Single<T>(SQLScript script)
        {
            return script.Statements.OfType<T>().Single();
        }

        [Fact]
        public void SelectGivesTopDistinctNullComparisonColumnsOrderTablesAndSubquery()
        {
            // c.Name AS n and total = o.Amount are the two ways of naming a column, c.Region =
            // NULL is a comparison with NULL, and ORDER BY 2 names a column by its position.
            var script = Open("SELECT DISTINCT TOP 5 c.Name AS n, total = o.Amount FROM dbo.Customers c WITH (NOLOCK)\n" +
                "  JOIN Orders o ON o.CustId = c.Id\nWHERE c.Region = NULL AND c.Id IN (SELECT CustId FROM Vip) ORDER BY 2 DESC;");
            var select = Single<SelectStatement>(script);
            Assert.Same(select, script.CollectionBySqlObjType(SqlObjectTypeScope.SelectStatement).Single());
            Assert.True(select.HasTopClause);
            Assert.True(select.HasDistinct);
            Assert.True(select.HasComparisonsWithNULL);
            Assert.True(select.EndsWithSemicolon);
            Assert.Equal(new[] { "n:AsStyle", "total:EqualStyle" }, select.SelectedColumns.Select(c => c.TargetColumnName + ":" + c.SelectedColumnStyle));
            var order = select.OrderByClause.OrderedColumns.Single();
            Assert.Equal(OrderedDirection.Desc, order.OrderedDirection);
            // ORDER BY 2 resolves to the second selected column, whose name is total.
            Assert.Equal("total", order.ColumnName);
            // TableNameAsIs keeps the name as written, with or without a schema, next to its
            // alias.
            Assert.Equal(new[] { "dbo.Customers:c", "Orders:o" }, select.TablesList.Select(t => t.TableNameAsIs + ":" + t.TableAlias));
            Assert.Equal(HintKind.NOLOCK, select.TablesList.First().Hints.Single().HintKind);
            Assert.Single(select.Joins);
            var subquery = select.SubQueries.Single();
            Assert.Equal(SubQueryKind.In, subquery.SubQueryKind);
            // The IN subquery is linked by the outer column compared with it, c.Id.
            Assert.Equal(new[] { "c.Id" }, subquery.LinkedColumns);
            // IS NULL is no comparison with NULL.
            Assert.False(Single<SelectStatement>(Open("SELECT a FROM t WHERE a IS NULL")).HasComparisonsWithNULL);
        }

        [Fact]
        public void ChangeStatementsGiveTargetColumnsSourceAndCondition()
        {
            // One statement of each kind; UPDATE names its target by the alias t declared in its
            // own FROM.
            var script = Open("INSERT INTO dbo.T (a, b) SELECT x, y FROM S;\nUPDATE t SET a = 1, b = 2 FROM dbo.T t WHERE t.c = 3;\n" +
                "DELETE FROM dbo.T WHERE NOT EXISTS (SELECT 1 FROM S WHERE S.a = T.a);\n" +
                "MERGE dbo.T AS t USING S AS s ON t.a = s.a WHEN MATCHED THEN UPDATE SET t.b = s.b;");
            var insert = Single<InsertStatement>(script);
            Assert.Equal("dbo.T", insert.TargetTable.TableNameAsIs);
            Assert.Equal(new[] { "a", "b" }, insert.ColumnsList);
            Assert.Equal(InsertSourceKind.Select, insert.SourceKind);
            var update = Single<UpdateStatement>(script);
            Assert.Equal(new[] { "a", "b" }, update.UpdatedColumns);
            // The target is found through that alias, giving dbo.T with alias t.
            Assert.Equal("dbo.T:t", update.TargetTable.TableNameAsIs + ":" + update.TargetTable.TableAlias);
            // The WHERE clause's definition holds just the condition, without the keyword.
            Assert.Equal("t.c = 3", update.WhereClause.Definition);
            var delete = Single<DeleteStatement>(script);
            // TableName drops the schema that TableNameAsIs keeps.
            Assert.Equal("T", delete.TargetTable.TableName);
            Assert.Equal(SubQueryKind.NotExists, delete.SubQueries.Single().SubQueryKind);
            // Unlike IN, a NOT EXISTS subquery has no outer column compared with it, so its list
            // is empty.
            Assert.Empty(delete.SubQueries.Single().LinkedColumns);
            var merge = Single<MergeStatement>(script);
            Assert.Equal("dbo.T:t", merge.TargetTable.TableNameAsIs + ":" + merge.TargetTable.TableAlias);
            Assert.Equal(4, script.CollectionBySqlObjType(SqlObjectTypeScope.DMLStatement).Count);
        }

        [Fact]
        public void ExecCallsProcedureWithNamedParametersOrRunsDynamicSql()
        {
            // A call with a return variable and named parameters, a system procedure called with a
            // nameless argument, and EXEC of a string expression.
            var script = Open("EXEC @rc = dbo.usp_Save @id = 1, @name = N'x';\nEXEC sp_who 'sa';\nEXEC ('SELECT ' + @cols);");
            var calls = script.Statements.OfType<CallProc>().ToList();
            Assert.Equal("dbo.usp_Save", calls[0].Procedure);
            Assert.Equal(ExecuteMode.Procedure, calls[0].ExecuteMode);
            Assert.Equal(ProcedureCallMode.NamedParameters, calls[0].ProcedureCallMode);
            // The values keep no parameter names, and N'x' gives x without its prefix and quotes.
            Assert.Equal(new[] { "1", "x" }, calls[0].ParametersValues);
            Assert.True(calls[0].IsFullyQualified);
            Assert.Equal(ProcedureCallMode.NamelessParameters, calls[1].ProcedureCallMode);
            Assert.True(calls[1].IsDeprected);
            var dynamic = Single<DynamicSQL>(script);
            // The expression is the text inside the parentheses, and it is dynamic SQL rather than
            // a procedure call.
            Assert.Equal("'SELECT ' + @cols", dynamic.Expression);
            Assert.False(dynamic.IsCallProcedure);
        }

        [Fact]
        public void DeclarationGivesVariablesWithInitialValueAssignmentAndUses()
        {
            // @n gets a value in its declaration; @s is set later and read in the WHERE.
            var script = Open("DECLARE @n int = 5, @s varchar(10);\nSET @s = 'x';\nSELECT a FROM dbo.T WHERE b = @s;");
            var variables = Single<Declaration>(script).Variables.ToList();
            Assert.Equal(new[] { "@n:int:True:5", "@s:varchar(10):False:" }, variables.Select(v => v.Name + ":" + v.Type + ":" + v.Inited + ":" + v.InitValue));
            Assert.Equal("1:21", variables[1].Line + ":" + variables[1].CharNumber);
            // The later SET is recorded as the variable's assignment and the SELECT as its one
            // use, while @n is never read after its declaration.
            Assert.IsType<AssignVarExpr>(variables[1].Assignment);
            Assert.IsType<SelectStatement>(variables[1].Appearances.Single());
            Assert.Empty(variables[0].Appearances);
        }

        [Fact]
        public void CursorDeclarationFindsItsOpenFetchesCloseDeallocateAndLoop()
        {
            var script = Open("DECLARE @id int;\nDECLARE c CURSOR LOCAL FAST_FORWARD FOR SELECT id FROM dbo.T;\nOPEN c;\n" +
                "FETCH NEXT FROM c INTO @id;\nWHILE @@FETCH_STATUS = 0\nBEGIN\n  PRINT @id;\n  FETCH NEXT FROM c INTO @id;\nEND\nCLOSE c;\nDEALLOCATE c;");
            var cursor = Single<CursorDeclare>(script);
            Assert.Equal("c", cursor.Name);
            Assert.Equal(CursorScope.Local, cursor.Scope);
            Assert.Equal(CursorType.FastForward, cursor.Type);
            // No READ_ONLY is written, yet IsReadonly holds for this FAST_FORWARD cursor.
            Assert.True(cursor.IsReadonly);
            Assert.NotNull(cursor.Open);
            // The fetch before the WHILE and the one inside it; the WHILE on @@FETCH_STATUS is the
            // loop.
            Assert.Equal(2, cursor.Fetches.Count);
            Assert.NotNull(cursor.Close);
            Assert.NotNull(cursor.Deallocate);
            Assert.NotNull(cursor.GeneralLoop);
            Assert.Equal("dbo.T", cursor.ForSelect.TablesList.Single().TableNameAsIs);
            Assert.Equal("@id", cursor.Fetches.First().Variables.Single().Name);
        }

        [Fact]
        public void CreateStatementsGiveNamesColumnsParametersAndBodies()
        {
            var script = Open("CREATE TABLE #Work (id int IDENTITY(1,1) NOT NULL, name varchar(20) NULL DEFAULT ('x'), PRIMARY KEY CLUSTERED (id))\nGO\n" +
                "CREATE PROCEDURE dbo.usp_Get @id int = 1, @name varchar(20) OUTPUT AS\nBEGIN\n  SELECT @name = name FROM #Work WHERE id = @id;\nEND\nGO\n" +
                "CREATE VIEW dbo.v AS SELECT id FROM dbo.T\nGO\nCREATE FUNCTION dbo.f (@x int) RETURNS int AS BEGIN RETURN @x + 1 END\nGO\n" +
                "CREATE TRIGGER dbo.tr ON dbo.T AFTER INSERT AS SELECT id FROM inserted");
            // Five CREATE statements split by GO, the last without one, make five batches.
            Assert.Equal(5, script.Batches.Count);
            var table = Single<CreateTable>(script);
            Assert.Equal("#Work", table.Name);
            // The # prefix makes the table temporary, and PRIMARY KEY CLUSTERED gives its
            // clustering.
            Assert.Equal(TableScope.Temporary, table.Scope);
            Assert.Equal(ClusteringKind.Clustered, table.ClusteringKind);
            // DEFAULT ('x') gives 'x' without the outer parentheses, and a column with no default
            // gives an empty string.
            Assert.Equal(new[] { "id:int:False:True:", "name:varchar(20):True:False:'x'" },
                table.Columns.Select(c => c.Name + ":" + c.Type + ":" + c.Nullable + ":" + c.Identity + ":" + c.DefaultExpression));
            var procedure = Single<CreateProcedure>(script);
            Assert.Equal("dbo.usp_Get", procedure.Name);
            Assert.Equal("dbo", procedure.Owner);
            // The OUTPUT parameter is InputOutput with an empty default; the other is Input with
            // default 1.
            Assert.Equal(new[] { "@id:int:1:Input", "@name:varchar(20)::InputOutput" },
                procedure.Parameters.Select(p => p.Name + ":" + p.Type + ":" + p.DefaultValue + ":" + p.ParameterKind));
            // The module holds the body's statements: BEGIN and END are not among them, which
            // leaves the one SELECT.
            Assert.IsType<SelectStatement>(procedure.Module.Statements.Single());
            Assert.Equal("dbo.v", Single<CreateView>(script).Name);
            Assert.Equal("dbo.f", Single<CreateFunction>(script).Name);
            Assert.Equal("dbo.tr", Single<CreateTrigger>(script).Name);
        }

        [Fact]
        public void IfWhileAndTryHoldTheirStatements()
        {
            // The IF's true branch holds a PRINT and its ELSE a WHILE with a SET inside, while TRY
            // and CATCH each hold one statement.
            var script = Open("IF @a = 1\nBEGIN\n  PRINT 'one';\nEND\nELSE\n  WHILE @a < 10 SET @a = @a + 1;\n" +
                "BEGIN TRY\n  DELETE FROM dbo.T;\nEND TRY\nBEGIN CATCH\n  ROLLBACK;\nEND CATCH");
            var ifElse = Single<IfElseStatement>(script);
            Assert.Single(ifElse.PrintStatements);
            // The SET lies inside the WHILE yet is listed on the IF, so these lists reach nested
            // statements.
            Assert.Single(ifElse.AssignVarExpressions);
            // A WHILE inside the IF's ELSE is at nesting level 2.
            Assert.Equal(2, ifElse.WhileStatements.Single().NestedLevel);
            var tryCatch = Single<TryCatchStatement>(script);
            Assert.Single(tryCatch.DeleteStatements);
            Assert.Single(tryCatch.RollbackStatements);
        }

        [Fact]
        public void SetOptionsUseContextAndGotoLabel()
        {
            var script = Open("SET NOCOUNT ON;\nSET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED;\nSET IDENTITY_INSERT dbo.T OFF;\n" +
                "SELECT 1 FROM dbo.T;\nUSE [Stock];\nSELECT 2 FROM dbo.T;\nGOTO done;\ndone:\nPRINT 'x';");
            var sets = script.Statements.OfType<SetStatement>().ToList();
            Assert.Equal(new[] { "NOCOUNT", "TRANSACTION_ISOLATION_LEVEL", "IDENTITY_INSERT" }, sets.Select(s => s.SetStatementType.ToString()));
            Assert.True(sets[0].ON);
            Assert.Equal("READ UNCOMMITTED", sets[1].StrValue);
            Assert.Equal("dbo.T", sets[2].TableName);
            Assert.False(sets[2].ON);
            var selects = script.Statements.OfType<SelectStatement>().ToList();
            Assert.Equal("Shop", selects[0].DatabaseContext);
            // USE changes the database context of the statements after it, and the brackets are
            // removed from the name.
            Assert.Equal("Stock", selects[1].DatabaseContext);
            // dbo.T resolves to the Shop table with its bracketed qualified name; Stock has no
            // tables, so the second select finds none.
            Assert.Equal("[dbo].[T]", selects[0].TablesList.Single().TabledDBObject.QualifiedName);
            Assert.Null(selects[1].TablesList.Single().TabledDBObject);
            Assert.Equal("done", Single<GoToStatement>(script).ToLabel.Name);
        }

        [Fact]
        public void CommentsErrorsBatchesAndPositionsAreKept()
        {
            var script = Open("-- TODO: check\nSELECT a\n  FROM dbo.T\nGO\n/* block\n   comment */\n  DELETE FROM;\nPRINT 'after'");
            var comments = script.Statements.OfType<Comment>().ToList();
            Assert.Equal(CommentKind.Line, comments[0].CommentKind);
            Assert.True(comments[0].HasTODO);
            Assert.Equal(CommentKind.Block, comments[1].CommentKind);
            Assert.Equal(2, comments[1].Lines);
            var select = Single<SelectStatement>(script);
            Assert.Equal(2, select.Line);
            Assert.Equal(1, select.CharNumber);
            Assert.False(select.EndsWithSemicolon);
            var error = Single<ScriptError>(script);
            Assert.Equal("DELETE FROM;", error.StatementWithError);
            Assert.Contains("syntax", error.ErrorMessage);
            Assert.Equal(7, error.Line);
            Assert.Equal(3, error.CharNumber);
            // The bad statement belongs to the last batch, and parsing goes on past it: the PRINT
            // after it is still found in that batch.
            Assert.Same(script.Batches.Last(), error.Batch);
            Assert.Single(script.Batches.Last().PrintStatements);
            // A batch's definition is its text up to the GO, without the separator or the newline
            // before it.
            Assert.Equal("-- TODO: check\nSELECT a\n  FROM dbo.T", script.Batches.First().Definition);
        }

        [Fact]
        public void RaiserrorWaitforAndSetuserGiveTheirArguments()
        {
            var script = Open("RAISERROR(@msg, 16, 1);\nRAISERROR('Failed %d', 10, 2, 5);\nWAITFOR DELAY '00:00:05';\nSETUSER 'bob';\nSETUSER");
            // A message given as a variable gives an empty Message, a literal keeps its quotes,
            // and the extra argument 5 appears in none of the three parts.
            Assert.Equal(new[] { ":16:1", "'Failed %d':10:2" }, script.Statements.OfType<RaiserrorStatement>().Select(r => r.Message + ":" + r.Severity + ":" + r.State));
            var waitfor = Single<WaitforStatement>(script);
            Assert.Equal(WaitforKind.Delay, waitfor.WaitforKind);
            Assert.Equal("'00:00:05'", waitfor.TimeValue);
            // The login keeps its quotes, and SETUSER with no login gives an empty string.
            Assert.Equal(new[] { "'bob'", "" }, script.Statements.OfType<SetUserStatement>().Select(s => s.ToLogin));
        }

        [Fact]
        public void BatchTheServerCannotPlanHasNoCost()
        {
            var select = Single<SelectStatement>(Open("SELECT a FROM dbo.T"));
            // The batch has an execution plan document whose root is sqlplan, yet no estimated
            // cost comes from it.
            Assert.Null(select.EstimatedExecutionCost);
            Assert.Equal("sqlplan", select.Batch.ExecutionPlan.DocumentElement.Name);
        }
    }
}
