using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Grid;
using SelsaRen.Enforce.Gui;
using SelsaRen.Enforce.Gui.UserControls;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.Tests.Model;
using Xunit;

namespace SelsaRen.Enforce.Tests.GuiRules
{
    /// <summary>
    /// The main window's rulebase and rule commands, behind the licence check: each test opens
    /// the window on a rulebase of its own and drives it through ExecuteCommand.
    /// </summary>
    [Collection("WinForms")]
    public class GuiRulesTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "enforce-guirules-" + Guid.NewGuid().ToString("N"));
        private readonly Dialogs dialogs = new Dialogs();
        private MainFormDevX form;

        public GuiRulesTests()
        {
            Directory.CreateDirectory(folder);
            Directory.CreateDirectory(FileSystem.Instance.AppLocalAppData);
        }

        public void Dispose()
        {
            if (form != null)
            {
                Controller.Instance.Project.IsDirty = false;
                form.Close();
                form.Dispose();
            }
            dialogs.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>A rulebase saved in the test's folder, with the rules; the window open on it.</summary>
        private Controller Open(params (string Name, SqlObjectTypeScope Type, string Condition)[] rules)
        {
            Controller dc = ModelFixture.NewRulebase(rules);
            dc.Project.Save(Path.Combine(folder, "rules.axrb"));
            Assert.True(dc.LoadProject(Path.Combine(folder, "rules.axrb")));
            form = new MainFormDevX();
            form.Show();
            Application.DoEvents();
            return dc;
        }

        /// <summary>Runs the command of the bar item with that name, as a click on it does, and waits for its dialogs.</summary>
        private void Execute(string key)
        {
            FieldInfo field = typeof(MainFormDevX).GetField(key, BindingFlags.Instance | BindingFlags.NonPublic);
            BarItem item = field != null ? (BarItem)field.GetValue(form) : new BarButtonItem { Name = key };
            typeof(MainFormDevX).GetMethod("ExecuteCommand", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { item });
            Settle();
        }

        private void Settle()
        {
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            Assert.Empty(dialogs.Unexpected);
            Assert.True(dialogs.Done, "a dialog that was expected did not open");
        }

        private RulesListView Rules => (RulesListView)Dialogs.Get(form, "usrRules");

        private GridView Grid => (GridView)Rules.GetCurrentGrid().MainView;

        private string[] GridRuleNames => Enumerable.Range(0, Grid.DataRowCount).Select(h => ((EnforceRulePrincipal)Grid.GetRow(h)).Name).ToArray();

        private static void Click(Form dialog, string buttonText)
        {
            ((IButtonControl)Controls(dialog).First(b => b is IButtonControl && b.Text == buttonText)).PerformClick();
        }

        private static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in Controls(child))
                    yield return grandChild;
            }
        }

        /// <summary>
        /// Open, edit the properties, Save (no overwrite question), Save As, New (behind its
        /// edition gate), and close with unsaved changes: Yes saves to the rulebase's own file.
        /// </summary>
        [Fact]
        public void RulebaseOpensEditsSavesAndAsksOnClose()
        {
            Controller dc = Open(("Table names", SqlObjectTypeScope.Table, "return true;"));
            string first = Path.Combine(folder, "first.axrb"), second = Path.Combine(folder, "second.axrb");
            File.Copy(dc.Project.FileName, first);
            dc.StartNewProject();
            dc.SignalProjectChanged();

            dialogs.File(first);
            Execute("barOpen");
            Assert.Equal(first, dc.Project.FileName);
            Assert.Equal(new[] { "Table names" }, GridRuleNames);

            dialogs.Form(f =>
            {
                ((TextBox)Dialogs.Get(f, "txtName")).Text = "Renamed";
                Click(f, "OK");
            });
            Execute("barEdit");
            Assert.True(dc.Project.IsDirty);
            Assert.Equal(" Renamed", ((BarStaticItem)Dialogs.Get(form, "statusProject")).Caption);

            Execute("barSave");
            Assert.False(dc.Project.IsDirty);
            Assert.Contains("Renamed", File.ReadAllText(first));

            dialogs.File(second);
            Execute("barSaveAs");
            Assert.Equal(second, dc.Project.FileName);
            Assert.True(File.Exists(second));

            dialogs.Form(f =>
            {
                ((TextBox)Dialogs.Get(f, "txtName")).Text = "Fresh";
                Click(f, "Create");
            });
            using (NewProjectForm create = new NewProjectForm(NewProjectForm.FileMode.New))
            {
                create.setInitialDirectory(folder);
                create.ShowDialog(form);
            }
            Settle();
            Assert.Equal(Path.Combine(folder, "Fresh.axrb"), dc.Project.FileName);
            Assert.Empty(dc.Rules);

            dc.Project.Comments = "closing";
            dc.Project.IsDirty = true;
            dialogs.Answer(DialogResult.Yes);
            form.Close();
            Settle();
            Assert.Contains("closing", File.ReadAllText(Path.Combine(folder, "Fresh.axrb")));
            form = null;
        }
    }
}
