using System.Linq;
using SelsaRen.Enforce.ScriptingHost;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.SqlServer;
using Xunit;

namespace SelsaRen.Enforce.Tests.SqlServer
{
    [Collection("SQL Server stand-in")]
    public class SqlMetaDataTests : IClassFixture<StandInFixture>
    {
        private readonly Server server;

        public SqlMetaDataTests(StandInFixture fixture)
        {
            // The test at 28 asserts that the server built here is the same one
            // SqlMetaData.Enforce.Server returns.
            server = Server.GetServer(fixture.ConnectionString);
        }

        private Database Sales
        {
            // Databases are keyed by bracketed name, and an unknown key yields null rather than
            // throwing, as asserted at 30.
            get { return server.Databases["[Sales]"]; }
        }

        [Fact]
        public void GetServer_ListsDatabasesByBracketedNameAndSelectsOne()
        {
            Assert.Same(server, SqlMetaData.Enforce.Server);
            Assert.True(server.Databases.Contains("[master]"));
            Assert.Null(server.Databases["[Nowhere]"]);
            Assert.True(server.Databases["[tempdb]"].IsSystemObject);
            Assert.False(Sales.IsSystemObject);

            // Selecting a database adds it to Databases.Selected, and setting Selected back to
            // false removes it, leaving the collection empty at 38.
            Sales.Selected = true;

            Assert.Equal(new[] { "Sales" }, server.Databases.Selected.Cast<Database>().Select(d => d.Name));
            Sales.Selected = false;
            Assert.Empty(server.Databases.Selected);
        }

        [Fact]
        public void Table_GivesColumnsKeysCheckAndIndex()
        {
            // Tables are keyed by bracketed schema and name, while their columns, indexes, keys
            // and checks are keyed by plain name.
            Table orders = Sales.Tables["[dbo].[Orders]"];

            Column id = orders.Columns["OrderID"];
            Assert.True(id.Identity);
            Assert.False(id.Nullable);
            Assert.True(id.InPrimaryKey);
            Assert.Equal(SqlDataType.Int, id.DataType.SqlDataType);
            Assert.True(orders.Columns["OrderDate"].Nullable);
            Assert.Equal(SqlDataType.SmallInt, orders.Columns["Quantity"].DataType.SqlDataType);

            Index pk = orders.Indexes["PK_Orders"];
            Assert.Equal(IndexKeyType.DriPrimaryKey, pk.IndexKeyType);
            Index ix = orders.Indexes["IX_Orders_Customer"];
            // Indexed columns keep the order of the catalog's CREATE INDEX (CustomerID, OrderDate
            // DESC), and the DESC shows up as Descending at 58.
            Assert.Equal(new[] { "CustomerID", "OrderDate" }, ix.IndexedColumns.Cast<IndexedColumn>().Select(c => c.Name));
            Assert.True(ix.IndexedColumns["OrderDate"].Descending);

            ForeignKey fk = orders.ForeignKeys["FK_Orders_Customers"];
            Assert.Equal(SqlObjectTypeScope.ForeignKey, fk.SqlObjectType);
            // ReferencedColumn names the column in dbo.Customers that the key points to, which the
            // catalog also calls CustomerID.
            Assert.Equal("CustomerID", fk.Columns["CustomerID"].ReferencedColumn);
            Assert.Contains("(Quantity > 0)", orders.Checks["CK_Orders_Quantity"].Text);
            // For a foreign key, the display name joins the owning table's name and the key's name
            // with a dot.
            Assert.Equal("Orders.FK_Orders_Customers", EnforceNames.DisplayName(fk));
        }

        [Fact]
        public void ViewAndProcedure_GiveDefinitionAndParameters()
        {
            View view = Sales.Views["[dbo].[BigOrders]"];
            Assert.Contains("WHERE Quantity > 100", view.Script());
            Assert.Equal(new[] { "OrderID", "Quantity" }, view.Columns.Cast<Column>().Select(c => c.Name));

            StoredProcedure proc = Sales.StoredProcedures["[dbo].[GetOrders]"];
            Assert.Contains("WHERE CustomerID = @CustomerID", proc.Script());
            // Parameters come back in declaration order, and @From keeps its datetime type even
            // though the catalog gives it a NULL default.
            Assert.Equal(new[] { "@CustomerID", "@From" }, proc.Parameters.Cast<Parameter>().Select(p => p.Name));
            Assert.Equal(SqlDataType.DateTime, proc.Parameters["@From"].DataType.SqlDataType);
            Assert.Equal(SqlObjectTypeScope.StoredProcedureParameter, proc.Parameters["@From"].SqlObjectType);
            Assert.Same(proc, proc.Parameters["@From"].GetParent());
        }

        [Fact]
        public void Logins_ComeThroughSmo()
        {
            Login auditor = server.Logins["Auditor"];

            Assert.Equal(LoginType.SqlLogin, auditor.LoginType);
            Assert.Equal("Sales", auditor.DefaultDatabase);
            Assert.Same(server, auditor.GetParent());
        }

        [Fact]
        public void SymmetricKey_GivesItsAlgorithm()
        {
            // Single throws unless the database holds exactly one symmetric key.
            SymmetricKey key = Sales.SymmetricKeys.Cast<SymmetricKey>().Single();

            Assert.Equal(SymmetricKeyEncryptionAlgorithm.TripleDes3Key, key.EncryptionAlgorithm);
            // The raw script adds AUTHORIZATION [dbo], which the catalog's CREATE SYMMETRIC KEY
            // does not state.
            Assert.Contains("CREATE SYMMETRIC KEY [SalesKey] AUTHORIZATION [dbo] WITH ALGORITHM = TRIPLE_DES_3KEY", Sales.rawScript);
        }

        [Fact]
        public void RawScript_CreatesEveryObject()
        {
            string script = Sales.rawScript;

            // The index is matched by its name alone, not by a full CREATE INDEX statement.
            foreach (string create in new[] { "CREATE TABLE [dbo].[Customers]", "CREATE TABLE [dbo].[Orders]", "IX_Orders_Customer", "CREATE VIEW dbo.BigOrders", "CREATE PROCEDURE dbo.GetOrders" })
                Assert.Contains(create, script);
        }

        [Fact]
        public void CompiledRule_RunsOnTheConnectionAfterFmtOnlyAndReportsOnItsActiveObject()
        {
            Table customers = Sales.Tables["[dbo].[Customers]"];
            RecordingRule rule = new RecordingRule();
            // The rule body first turns FMTONLY on. Customers has 3 columns, which is fewer than
            // 5, so it raises a violation. Under FMTONLY, SELECT DB_NAME() returns no row, so
            // ExecuteString gives null and "no rows" is used instead, producing "Customers: no
            // rows".
            IExecutor executor = new ScriptHost(ScriptLanguage.CSharp).CreateExecutor("MyRule", typeof(GenericEnforceRule<Table>),
                "ConnectionExtensions.Execute(Enforce.Server.Connection,\"SET FMTONLY ON\");" +
                "if (ActiveObject.Columns.Count < 5) RaiseViolation(ActiveObject.Name + \": \" + (Enforce.Server.Connection.ExecuteString(\"SELECT DB_NAME()\") ?? \"no rows\"));",
                new object[] { rule });

            // The context must be set before Execute so the script's ActiveObject and
            // RaiseViolation reach customers and this rule. It is cleared right after the run.
            EnforceNames.Init(customers, rule);
            executor.Execute();
            EnforceNames.Init(null, null);
            // FMTONLY stays on the connection after the rule ends, so it is turned off here before
            // the query at 126 needs a real row.
            server.Connection.Execute("SET FMTONLY OFF");

            Assert.Equal("Customers: no rows", rule.Violation);
            // With FMTONLY off, the same query returns master, which shows the earlier null came
            // from FMTONLY.
            Assert.Equal("master", server.Connection.ExecuteString("SELECT DB_NAME()"));
        }

        /// <summary>The model's access to the run context and the display names.</summary>
        private sealed class EnforceNames : SqlMetaData.Enforce
        {
            public static void Init(IRuledObjectBase obj, IRuleProvider rule)
            {
                // Exposes the protected Initialize, which binds the active object and rule the
                // compiled script runs against.
                Initialize(obj, rule);
            }

            public static string DisplayName(IRuledObjectBase obj)
            {
                return GetDisplayNameInternal(obj, true);
            }
        }

        /// <summary>A rule that keeps the violation its condition reports.</summary>
        public sealed class RecordingRule : IRuleProvider
        {
            /// <summary>
            /// Only the one-argument RaiseViolation stores its message here, and every other
            /// overload discards what it receives.
            /// </summary>
            public string Violation;

            public string Name { get { return "Narrow table"; } }
            public ISeverityProvider Severity { get { return null; } }
            public IRuledObjectBase ActiveObject { get { return null; } }
            public IResultsetItemProvider Result { get { return null; } }
            public string FixSQL { get; set; }
            public void RaiseViolation() { }
            public void RaiseViolation(string message) { Violation = message; }
            public void RaiseViolation(object subObject, string message) { }
            public void RaiseViolation(object subObject, object context, int index, string message) { }
            public void PassCriteria() { }
            public void PassCriteria(object subObject) { }
            public void PassCriteria(object subObject, string message) { }
            public void Ignore() { }
            public void LogTrace(string anInfo) { }
        }
    }
}
