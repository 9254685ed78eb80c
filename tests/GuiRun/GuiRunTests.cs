using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Grid;
using SelsaRen.Common.UI.Forms;
using SelsaRen.Enforce.Gui;
using SelsaRen.Enforce.Gui.UserControls;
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
    public class GuiRunTests : IClassFixture<ModelFixture>, IDisposable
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

        public GuiRunTests(ModelFixture fixture)
        {
            folder = Path.Combine(fixture.Folder, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "guirun.sql"), Catalog);
            Environment.SetEnvironmentVariable("ENFORCE_SQLSERVER_DIR", folder);
            server = StandInServer.Start("guirun", 0);
            dc = ModelFixture.NewRulebase(("No tbl prefix", SqlObjectTypeScope.Table, PrefixRule), ("Slow", SqlObjectTypeScope.Table, SlowRule));
            dc.Update(dc.Rules["Slow"], false, true);
            dc.Project.Save(Path.Combine(folder, "checks.axrb"));
            dc.Options.IgnoredRulesFolder.RunningValue = folder;
            dc.Options.LogFolder.RunningValue = Path.Combine(folder, "logs");
            dc.Options.ShowResultSummary.RunningValue = false;
            new System.Threading.Thread(() => { System.Threading.Thread.Sleep(20000); File.WriteAllText("/tmp/guirun_diag.txt", string.Join("\n", Application.OpenForms.Cast<Form>().Select(f => f.GetType() + " " + f.Text + " " + f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(f) + string.Join("|", f.Controls.Cast<Control>().Select(c => c.Text))))); }) { IsBackground = true }.Start();
            // Shown maximized: a normal window under Xvfb waits forever for the map of OnLoad's second Show.
            form = new MainFormDevX { WindowState = FormWindowState.Maximized };
            Step("show");
            form.Show();
            Step("shown");
            Application.DoEvents();
        }

        public void Dispose()
        {
            form.Dispose();
            server.Stop();
        }

        private static void Step(string s) { File.AppendAllText("/tmp/guirun_steps.txt", DateTime.Now.ToString("HH:mm:ss.fff ") + s + "\n"); }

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
        private static void WhenShown<T>(Action<T> action) where T : Form
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (dialog == null)
                    return;
                timer.Dispose();
                Step("dialog " + typeof(T));
                action(dialog);
                Step("dialog done " + typeof(T));
            };
            timer.Start();
        }

        /// <summary>Fills the connect dialog with the stand-in, SQL authentication and the Sales database, then OK.</summary>
        private void Connect(string script = "")
        {
            WhenShown<RunRulesDevX>(d =>
            {
                ((TextBox)Field(d, "txtServer")).Text = "127.0.0.1," + server.Port;
                ((TextBox)Field(d, "txtLogin")).Text = "sa";
                ((TextBox)Field(d, "txtPassword")).Text = "x";
                ((TextBox)Field(d, "txtDatabase")).Text = "Sales";
                ((Button)Field(d, "buttonLoadScript")).Text = script;
                d.AcceptButton.PerformClick();
            });
        }

        private RulesListView Rules
        {
            get { return (RulesListView)Field(form, "usrRules"); }
        }

        private GridView Results
        {
            get { return (GridView)Field(Rules.CurrentRunControl, "gridView1"); }
        }

        [Fact]
        public void RunRules_AllOneAndCancelled_OpenResultTabsWithDetails()
        {
            Connect();
            Step("click");
            Click("barRun");
            Step("clicked");

            Assert.NotNull(Rules.CurrentRunControl);
            Assert.Equal(3, Results.DataRowCount);
            Results.FocusedRowHandle = Enumerable.Range(0, 3).Single(h => ((ResultsetItem)Results.GetRow(h)).GridDisplayName.Contains("tblOrders"));
            Application.DoEvents();
            string details = ((Control)Field(form, "usrResult")).Controls[0].Text;
            Assert.Contains("No tbl prefix", details);
            Assert.Contains("tblOrders", details);
            int first = dc.CurrentResultsetID;

            dc.CurrentRule = dc.Rules["Slow"];
            Connect();
            WhenShown<ProgressForm>(p => p.Controls.OfType<Button>().Single().PerformClick());
            Click("run_rule1");

            Assert.True((int)AppDomain.CurrentDomain.GetData("slow") < 3);
            Assert.Equal(first, dc.CurrentResultsetID);
            Assert.Single(dc.Resultsets);
        }
    }
}
