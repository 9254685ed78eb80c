using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using SelsaRen.Common.UI.Forms;
using SelsaRen.Enforce.Gui;
using SelsaRen.Enforce.Tests.Gui;
using SelsaRen.Enforce.Gui.UserControls;
using SelsaRen.Enforce.Gui.Utils;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.Tests.Model;
using SqlServerStandIn;
using Xunit;

namespace SelsaRen.Enforce.Tests.GuiRun
{
    /// <summary>
    /// Behind the licence check: the main window runs rules on a database of the SQL Server stand-in and works with
    /// the results, driven through its own command handlers; its modal dialogs are filled and closed from a timer.
    /// </summary>
    [Collection("WinForms")]
    public class GuiRunTests : IDisposable
    {
        private const string Catalog = @"
CREATE DATABASE Sales
GO
USE Sales
GO
CREATE TABLE dbo.Customers (CustomerID int NOT NULL CONSTRAINT PK_Customers PRIMARY KEY, Name nvarchar(100) NOT NULL)
GO
CREATE TABLE dbo.tblOrders (OrderID int NOT NULL, CustomerID int NOT NULL)
GO
CREATE TABLE dbo.tblNotes (NoteID int NOT NULL)
GO
";
        private const string PrefixRule = "if (ActiveObject.Name.StartsWith(\"tbl\")) RaiseViolation(\"Prefix tbl\");";
        private const string SlowRule = "AppDomain.CurrentDomain.SetData(\"slow\", (int)(AppDomain.CurrentDomain.GetData(\"slow\") ?? 0) + 1); System.Threading.Thread.Sleep(400);";

        private readonly string folder;
        private readonly StandInServer server;
        private readonly Controller dc;
        private readonly MainFormDevX form;
        private readonly int earlier;

        public GuiRunTests()
        {
            ProgramStart.Reset();
            folder = Path.Combine(Path.GetTempPath(), "enforce-guirun-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "guirun.sql"), Catalog);
            Environment.SetEnvironmentVariable("ENFORCE_SQLSERVER_DIR", folder);
            server = StandInServer.Start("guirun", 0);
            dc = ModelFixture.NewRulebase(("No tbl prefix", SqlObjectTypeScope.Table, PrefixRule), ("Slow", SqlObjectTypeScope.Table, SlowRule),
                ("View", SqlObjectTypeScope.View, ""), ("Select *", SqlObjectTypeScope.SelectStatement, "if (ActiveObject.Definition.Contains(\"*\")) RaiseViolation(\"Star\");"));
            dc.Update(dc.Rules["Slow"], false, true);
            dc.Update(dc.Rules["View"], false, true);
            dc.Update(dc.Rules["Select *"], false, true);
            dc.Project.Save(Path.Combine(folder, "checks.axrb"));
            dc.Options.IgnoredRulesFolder.RunningValue = folder;
            dc.Options.LogFolder.RunningValue = Path.Combine(folder, "logs");
            dc.Options.ShowResultSummary.ConfigValue = dc.Options.ShowResultSummary.RunningValue = false;
            // Shown maximized: a normal window under Xvfb waits forever for the map of OnLoad's second Show.
            earlier = dc.Resultsets.Count;
            form = new MainFormDevX { WindowState = FormWindowState.Maximized };
            form.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            form.Dispose();
            ProgramStart.Reset();
            server.Stop();
            Directory.Delete(folder, true);
        }

        private static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        /// <summary>Clicks the form's command item of that name, as the ribbon or a menu does.</summary>
        private void Click(string name)
        {
            BarItem item = typeof(MainFormDevX).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Select(f => f.GetValue(form)).OfType<BarItem>().First(i => i.Name == name);
            typeof(BarItem).GetMethod("PerformClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(item, new object[] { null });
        }

        /// <summary>Runs the action on the next dialog of that type once it is shown.</summary>
        private static void WhenShown<T>(Action<T> action, string typeName = null) where T : Form
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (typeName == null || f.GetType().Name == typeName));
                if (dialog == null)
                    return;
                timer.Dispose();
                action(dialog);
            };
            timer.Start();
        }

        /// <summary>Fills the connect dialog with the stand-in, SQL authentication, the Sales database and the script (null: the one it shows), then OK.</summary>
        private void Connect(string script = "")
        {
            WhenShown<RunRulesDevX>(d => Fill(d, script));
        }

        private void Fill(RunRulesDevX d, string script)
        {
            ((TextBox)Field(d, "txtServer")).Text = "127.0.0.1," + server.Port;
            ((TextBox)Field(d, "txtLogin")).Text = "sa";
            ((TextBox)Field(d, "txtPassword")).Text = "x";
            ((TextBox)Field(d, "txtDatabase")).Text = "Sales";
            if (script != null)
                ((Button)Field(d, "buttonLoadScript")).Text = script;
            d.AcceptButton.PerformClick();
        }

        /// <summary>The rule explorer's nodes, in the order shown.</summary>
        private TreeListNode[] Explorer()
        {
            TreeList tree = (TreeList)Field(Field(form, "usrObjectTypes"), "treeListExplorer");
            return Enumerable.Range(0, 1000).Select(tree.GetNodeByVisibleIndex).TakeWhile(n => n != null).ToArray();
        }

        private RulesListView Rules
        {
            get { return (RulesListView)Field(form, "usrRules"); }
        }

        private GridView Results
        {
            get { return (GridView)Field(Rules.CurrentRunControl, "gridView1"); }
        }

        /// <summary>
        /// The checked rules, then a type's checked rules, each open a tab of results with their icons and positions; a
        /// row fills the details. A run with no objects and a cancelled run (which stops the controller) keep the
        /// earlier result sets.
        /// </summary>
        [Fact]
        public void RunRules_CheckedTypeAndCancelled_OpenResultTabsWithDetails()
        {
            Connect();
            Click("barRun");

            Assert.Equal(BarItemVisibility.Always, ((BarItem)Field(form, "statusSever")).Visibility);
            Assert.Equal(3, Results.DataRowCount);
            Results.FocusedRowHandle = Enumerable.Range(0, 3).Single(h => ((ResultsetItem)Results.GetRow(h)).GridDisplayName.Contains("tblOrders"));
            string details = ((Control)Field(form, "usrResult")).Controls[0].Text;
            Assert.Contains("No tbl prefix", details);
            Assert.Contains("tblOrders", details);
            Assert.Contains("Result: Fail", details);
            string position = null;
            Results.CustomDrawCell += (s, e) =>
            {
                if (e.Column.Caption == "Line:col" && e.RowHandle == Results.FocusedRowHandle)
                    position = e.DisplayText;
            };
            Control grid = ((Control)Field(Rules.CurrentRunControl, "gexRun")).Controls.OfType<DataGridView>().Single();
            grid.DrawToBitmap(new System.Drawing.Bitmap(grid.Width, grid.Height), grid.ClientRectangle);
            Assert.Matches(@"^\d+:\d+$", position);
            Assert.NotNull(((DevExpress.XtraEditors.Repository.RepositoryItemTextEdit)Field(Rules.CurrentRunControl, "repositoryItemTextEdit1")).ContextImage);

            TreeList tree = (TreeList)Field(Field(form, "usrObjectTypes"), "treeListExplorer");
            tree.FocusedNode = Explorer().Single(n => n.GetDisplayText(0).StartsWith("Table ("));
            Connect();
            Click("run_checked_objtype_rules1");
            Assert.Equal(earlier + 2, dc.Resultsets.Count);
            Assert.Equal(3, Results.DataRowCount);
            int second = dc.CurrentResultsetID;

            dc.CurrentRule = dc.Rules["View"];
            Connect();
            WhenShown<Form>(f => f.Controls.OfType<Button>().Single().PerformClick(), "MessageBoxForm");
            Click("run_rule1");
            Assert.Equal(second, dc.CurrentResultsetID);
            Assert.Equal(3, ((TabControl)Field(Rules, "tabs")).TabPages.Count);

            dc.CurrentRule = dc.Rules["Slow"];
            Connect();
            WhenShown<ProgressForm>(p => p.Controls.OfType<Button>().Single().PerformClick());
            Click("run_rule1");

            Assert.True((int)AppDomain.CurrentDomain.GetData("slow") < 3);
            Assert.Equal(second, dc.CurrentResultsetID);
            Assert.Equal(earlier + 2, dc.Resultsets.Count);
        }

        /// <summary>
        /// The explorer stands each type of the rulebase's rules under its group with its counts; a group filters the
        /// rules to its types' rules, and its "Run all" runs those rules only.
        /// </summary>
        [Fact]
        public void ExplorerGroups_HoldTheirTypes_FilterAndRunTheirRules()
        {
            string group = null;
            var groupOf = new System.Collections.Generic.Dictionary<string, string>();
            foreach (string text in Explorer().Select(n => n.GetDisplayText(0)))
            {
                if (new[] { "Objects", "DataManagement", "Execute", "Other" }.Contains(text))
                    group = text;
                else
                    groupOf[text] = group;
            }
            Assert.Equal("Objects", groupOf["Table (1, 2)"]);
            Assert.Equal("Objects", groupOf["View (0, 1)"]);
            Assert.Equal("DataManagement", groupOf["SelectStatement (0, 1)"]);
            Assert.Equal("Execute", groupOf["ExecStatement"]);
            Assert.Equal("Other", groupOf["SetStatement"]);

            TreeList tree = (TreeList)Field(Field(form, "usrObjectTypes"), "treeListExplorer");
            GridView designer = (GridView)Field(Rules, "viewRules");
            tree.FocusedNode = Explorer().Single(n => n.GetDisplayText(0) == "Objects");
            Assert.Equal(3, designer.DataRowCount);
            tree.FocusedNode = Explorer().Single(n => n.GetDisplayText(0) == "DataManagement");
            Assert.Equal("Select *", ((EnforceRulePrincipal)designer.GetRow(0)).Name);
            Assert.Equal(1, designer.DataRowCount);

            string script = Path.Combine(folder, "queries.sql");
            File.WriteAllText(script, "SELECT * FROM dbo.Customers\nGO\nSELECT Name FROM dbo.Customers\nGO\n");
            // A second run of the same group runs each of its rules once again, not twice.
            for (int run = 0; run < 2; run++)
            {
                Connect(script);
                Click("run_ctx_type2");
                Assert.Equal(2, Results.DataRowCount);
            }
            Assert.Equal(new[] { "Select *: Fail", "Select *: Pass" },
                Enumerable.Range(0, 2).Select(h => (ResultsetItem)Results.GetRow(h)).Select(i => i.Rule.Name + ": " + i.EvalResult).OrderBy(r => r, StringComparer.Ordinal));
        }

        /// <summary>Checks the "Select *" rule and clicks "Open SQL script": the connect dialog gets the answer, the file dialog a script of the text.</summary>
        private void OpenSqlScript(string text, Action<Form> connect)
        {
            string script = Path.Combine(folder, "queries.sql");
            File.WriteAllText(script, text);
            dc.Update(dc.Rules["Select *"], true, true);
            using (GuiRules.Dialogs dialogs = new GuiRules.Dialogs())
            {
                dialogs.Form(connect).File(script);
                Click(GuiHelper.OPEN_SQL_SCRIPT);
                Assert.Empty(dialogs.Unexpected);
                Assert.True(dialogs.Done);
            }
        }

        /// <summary>
        /// "Open SQL script" connects, then opens the chosen script, which the next run checks; "Stop" stops the
        /// controller.
        /// </summary>
        [Fact]
        public void OpenSqlScriptAndStopItems_TheOpenedScriptIsWhatTheNextRunChecks()
        {
            OpenSqlScript("SELECT * FROM dbo.Customers\nGO\nSELECT Name FROM dbo.Customers\nGO\n", d => Fill((RunRulesDevX)d, ""));
            Assert.Equal(2, dc.Server.SqlScripts.Single().CollectionBySqlObjType(SqlObjectTypeScope.SelectStatement).Count);

            dc.State = Controller.EngineState.Running;
            Click(GuiHelper.RUN_STOP);
            Assert.Equal(Controller.EngineState.Idle, dc.State);

            Connect(null);
            Click("barRun");
            Assert.Equal(2, Enumerable.Range(0, Results.DataRowCount).Count(h => ((ResultsetItem)Results.GetRow(h)).Rule.Name == "Select *"));
        }

        /// <summary>A connect dialog cancelled on "Open SQL script" keeps the chosen script, and the next confirmed run checks it.</summary>
        [Fact]
        public void OpenSqlScript_ConnectCancelled_TheNextConfirmedRunChecksTheScript()
        {
            OpenSqlScript("SELECT * FROM dbo.Customers\nGO\n", d => d.DialogResult = DialogResult.Cancel);

            Connect(null);
            Click("barRun");
            Assert.Equal(earlier + 1, dc.Resultsets.Count);
            Assert.Equal(RunResultScope.Fail, Enumerable.Range(0, Results.DataRowCount).Select(h => (ResultsetItem)Results.GetRow(h)).Single(i => i.Rule.Name == "Select *").EvalResult);
        }

        /// <summary>
        /// After a run the summary shows the result, severity and category charts, the shares, the verdict and the
        /// impact; unticking "show after each run" saves the option.
        /// </summary>
        [Fact]
        public void ResultSummary_ShowsChartsVerdictAndImpact_AndSavesItsOption()
        {
            dc.Options.ShowResultSummary.ConfigValue = dc.Options.ShowResultSummary.RunningValue = true;
            // Not saved under a file name: the rulebase's name has no dot.
            dc.Project.FileName = null;
            string[] labels = null;
            int[] points = null;
            WhenShown<ResultSummaryFormDevX>(f =>
            {
                labels = new[] { "lblRulabseResult", "lblPassResult", "lblFailResult", "lblHighResult", "lblResultScore", "lblImpactScoreResult" }.Select(n => ((Control)Field(f, n)).Text).ToArray();
                points = new[] { "axPieChartResult", "axChartSeverity", "axChartCategory" }.Select(n => ((DevExpress.XtraCharts.ChartControl)Field(f, n)).Series[0].Points.Count).ToArray();
                ((CheckBox)Field(f, "chkShowFuture")).Checked = false;
                f.Close();
            });
            Connect();
            Click("barRun");

            Assert.Equal(new[] { "New rulebase", "33.3%", "66.7%", "100.0%", "Fail", "20" }, labels);
            Assert.Equal(new[] { 2, 1, 1 }, points);
            Assert.False(dc.Options.ShowResultSummary.ConfigValue);
            Assert.Matches(@"<ShowResultSummary>\s*<ConfigValue>false<", File.ReadAllText(Options.Filename));
        }

        /// <summary>Right-clicks the row of the object in the current results, as the user does before an ignore command.</summary>
        private void RightClick(string objectName)
        {
            int handle = Enumerable.Range(0, Results.DataRowCount).Single(h => ((ResultsetItem)Results.GetRow(h)).GridDisplayName.Contains(objectName));
            DataGridView table = ((Control)Field(Rules.CurrentRunControl, "gexRun")).Controls.OfType<DataGridView>().Single();
            Results.FocusedRowHandle = handle;
            System.Drawing.Rectangle cell = table.GetCellDisplayRectangle(1, table.Rows.Cast<DataGridViewRow>().Single(r => (int)r.Tag == handle).Index, false);
            Results.GetType().GetMethod("TableMouseUp", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Results, new object[] { table, new MouseEventArgs(MouseButtons.Right, 1, cell.X + 4, cell.Y + 4, 0) });
        }

        private void IgnoreWithReason(string command, string reason)
        {
            WhenShown<IgnoreFormDevX>(f =>
            {
                f.GetIgnoreControl.GetMemoEdit.Text = reason;
                f.AcceptButton.PerformClick();
            });
            Click(command);
        }

        private RunResultScope Result(string objectName)
        {
            return Enumerable.Range(0, Results.DataRowCount).Select(h => (ResultsetItem)Results.GetRow(h)).Single(i => i.GridDisplayName.Contains(objectName)).EvalResult;
        }

        /// <summary>
        /// Ignoring a result, editing its reason, ignoring an object and unignoring write the database's ignore file,
        /// which the next run reads back.
        /// </summary>
        [Fact]
        public void Ignore_ResultObjectReasonAndUnignore_WriteTheIgnoreFileThatTheNextRunReads()
        {
            string file = Path.Combine(folder, "Sales.xml");
            Connect();
            Click("barRun");

            RightClick("tblOrders");
            IgnoreWithReason("ignore_result", "Legacy");
            Assert.Equal(RunResultScope.Ignore, Result("tblOrders"));
            Assert.Contains("<Reason>Legacy</Reason>", File.ReadAllText(file));
            RightClick("tblOrders");
            IgnoreWithReason("edit_result", "Legacy name");
            Assert.Contains("<Reason>Legacy name</Reason>", File.ReadAllText(file));
            RightClick("tblNotes");
            Click("ignore_object");
            Assert.Equal(RunResultScope.Ignore, Result("tblNotes"));
            Assert.Contains("<IgnoredObject>", File.ReadAllText(file));
            RightClick("tblOrders");
            Click("unignore_result");
            Assert.Equal(RunResultScope.Fail, Result("tblOrders"));
            Assert.DoesNotContain("<IgnoredResult>", File.ReadAllText(file));

            Connect();
            Click("barRun");
            Assert.Equal(RunResultScope.Ignore, Result("tblNotes"));
            Assert.Equal(RunResultScope.Fail, Result("tblOrders"));
        }

        /// <summary>Clicks the command and answers Yes to the question it asks.</summary>
        private void ClickYes(string command)
        {
            WhenShown<Form>(f => f.Controls.OfType<Button>().Single(b => b.Text == "Yes").PerformClick(), "MessageBoxForm");
            Click(command);
        }

        /// <summary>The DDL of a result's object opens positioned on it; result tabs close one, all but this, and all.</summary>
        [Fact]
        public void ViewDdl_ShowsTheObjectInItsScript_AndResultTabsClose()
        {
            for (int run = 0; run < 3; run++)
            {
                Connect();
                Click("barRun");
            }
            Results.FocusedRowHandle = Enumerable.Range(0, 3).Single(h => ((ResultsetItem)Results.GetRow(h)).GridDisplayName.Contains("tblOrders"));
            string script = null, selected = null;
            WhenShown<ScriptShower>(f =>
            {
                SelsaRen.Common.UI.Controls.SqlEditor editor = (SelsaRen.Common.UI.Controls.SqlEditor)f.Controls[0];
                script = editor.Text;
                selected = editor.Document.SelectedText;
                f.Close();
            });
            Click("view_ddl1");

            Assert.Contains("CREATE TABLE", script);
            Assert.Equal("tblOrders", selected);
            ClickYes("resultset_close2");
            Assert.Equal(earlier + 2, dc.Resultsets.Count);
            ClickYes("resultset_close_all_except_this1");
            Assert.Equal(earlier + 1, dc.Resultsets.Count);
            Assert.NotNull(dc.CurrentResultset);
            ClickYes("resultset_close_all2");
            Assert.Equal(earlier, dc.Resultsets.Count);
            Assert.Null(Rules.CurrentRunControl);
        }
    }
}
