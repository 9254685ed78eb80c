using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Grid;
using SelsaRen.Common.UI.Forms;
using SelsaRen.Enforce.Gui;
using SelsaRen.Enforce.Tests.Gui;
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
            ProgramStart.Reset();
        }

        public void Dispose()
        {
            if (form != null)
            {
                if (Controller.Instance.Project.IsDirty)
                    dialogs.Answer(DialogResult.No);
                form.Close();
                form.Dispose();
                ProgramStart.Reset();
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

        /// <summary>Fills the rule editor's fields given, then OK; the editor asks to save, and Yes saves.</summary>
        private void EditInRuleForm(string name, string severity, uint impact)
        {
            dialogs.Form(f =>
            {
                object details = f.GetType().GetProperty("GetRuleDetailsEdit").GetValue(f);
                ((TextBox)Dialogs.Get(details, "txtName")).Text = name;
                ComboBox categories = (ComboBox)Dialogs.Get(details, "cmbCategory");
                categories.SelectedItem = categories.Items[0];
                ComboBox severities = (ComboBox)Dialogs.Get(details, "cmbSeverity");
                severities.SelectedItem = severities.Items.Cast<SeverityModel>().First(s => s.Name == severity);
                ((NumericUpDown)Dialogs.Get(details, "numImpact")).Value = impact;
                ((CheckBox)Dialogs.Get(details, "chk2016")).Checked = true;
                Click(f, "OK");
            }).Answer(DialogResult.Yes);
        }

        private void Focus(string ruleName)
        {
            Grid.FocusedRowHandle = Array.IndexOf(GridRuleNames, ruleName);
            Grid.SelectRow(Grid.FocusedRowHandle);
        }

        /// <summary>
        /// The explorer filters the grid by object type; add a rule of that type, clone and edit
        /// it (the editor keeps the versions it has no box for), uncheck it from the grid and the
        /// type's rules from the explorer's menu, select all, group, delete.
        /// </summary>
        [Fact]
        public void RulesAreAddedClonedEditedCheckedAndDeleted()
        {
            Controller dc = Open(("Table names", SqlObjectTypeScope.Table, "return true;"), ("Column names", SqlObjectTypeScope.Column, "return true;"));
            DevExpress.XtraTreeList.TreeList tree = (DevExpress.XtraTreeList.TreeList)Dialogs.Get(Dialogs.Get(form, "usrObjectTypes"), "treeListExplorer");
            tree.FocusedNode = Enumerable.Range(0, 1000).Select(tree.GetNodeByVisibleIndex).First(n => n.GetDisplayText(0).StartsWith("Table"));
            Application.DoEvents();
            Assert.Equal(new[] { "Table names" }, GridRuleNames);

            EditInRuleForm("Table keys", "Low", 3);
            Execute("rule_new_objtype1");
            EnforceRulePrincipal added = dc.Rules.GetByName("Table keys");
            Assert.Equal(dc.ObjectTypes[SqlObjectTypeScope.Table], added.ObjectType);
            Assert.Equal("Low", added.SeverityValue.Name);
            Assert.Contains("Table keys", GridRuleNames);

            Focus("Table names");
            EditInRuleForm("Table names 2", "High", 7);
            Execute("rule_clone2");
            Assert.NotNull(dc.Rules.GetByName("Table names"));
            EnforceRulePrincipal clone = dc.Rules.GetByName("Table names 2");
            Assert.Equal(7u, clone.Impact);

            Focus("Table names");
            EditInRuleForm("Table names", "Low", 9);
            Execute("rule_edit1");
            EnforceRulePrincipal edited = dc.Rules.GetByName("Table names");
            Assert.Equal("Low", edited.SeverityValue.Name);
            Assert.Equal(9u, edited.Impact);
            Assert.True(edited.MSSQL2000 && edited.MSSQL2008R2);

            Focus("Table names 2");
            Execute("uncheck_selected1");
            Assert.False(clone.IsActive);
            Assert.True(edited.IsActive);
            Execute("ctx_uncheck_all1");
            Assert.False(edited.IsActive || added.IsActive);
            Assert.True(dc.Rules.GetByName("Column names").IsActive);

            Execute("select_all2");
            Assert.Equal(3, Grid.GetSelectedRows().Length);
            Execute("group_by2");
            Assert.Equal(0, Grid.GroupCount);
            Execute("group_by2");
            Assert.Equal(1, Grid.GroupCount);

            Focus("Table keys");
            dialogs.Answer(DialogResult.Yes);
            Execute("rule_del1");
            Assert.Null(dc.Rules.GetByName("Table keys"));
            Assert.Equal(new[] { "Table names", "Table names 2" }, GridRuleNames.OrderBy(n => n));
        }

        /// <summary>Clicks the condition editor's command, as its menu does.</summary>
        private static void Command(Form editor, string name)
        {
            BarItem item = ((BarManager)Dialogs.Get(editor, "barManager1")).Items[name];
            item.GetType().GetMethod("PerformClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(BarItemLink) }, null)
                .Invoke(item, new object[] { null });
        }

        /// <summary>
        /// From the rule editor, the condition editor shows the controller's header, marks a
        /// compile error on its line and keeps the editor open; a condition that compiles is saved
        /// back to the rule. The controller's condition-edit event opens the script viewer.
        /// </summary>
        [Fact]
        public void ConditionIsCompiledAndSavedBackToTheRule()
        {
            Controller dc = Open(("Table names", SqlObjectTypeScope.Table, "return true;"));
            Focus("Table names");
            string header = null, afterBadSave = null;
            int errorOffset = -1;
            dialogs.Form(ruleForm =>
            {
                Click(ruleForm, "Edit condition...");
                ruleForm.BeginInvoke((Action)(() => Click(ruleForm, "OK")));
            }).Form(editor =>
            {
                header = (string)editor.GetType().GetProperty("HeaderText").GetValue(editor);
                editor.GetType().GetProperty("ScriptText").SetValue(editor, "bool ok = true;\nreturn ok && Nonsense;");
                Command(editor, "cmdSave");
                var layer = ((ActiproSoftware.SyntaxEditor.SyntaxEditor)Dialogs.Get(editor, "editor")).Document.SpanIndicatorLayers[ActiproSoftware.SyntaxEditor.CompilerErrorSpanIndicator.DefaultName];
                errorOffset = layer.GetRange(0).StartOffset;
                afterBadSave = (string)editor.GetType().GetProperty("SavedScriptText").GetValue(editor);
                editor.GetType().GetProperty("ScriptText").SetValue(editor, "if (ActiveObject.Name.Length == 0) RaiseViolation();");
                Command(editor, "cmdSave");
                editor.Close();
            }).Answer(DialogResult.OK).Answer(DialogResult.Yes);
            Execute("rule_edit1");
            Assert.Equal(dc.GetScriptHeader(dc.ObjectTypes[SqlObjectTypeScope.Table], ConditionLanguage.CSharp), header);
            Assert.Contains(dialogs.Messages, m => m.Contains("ompil"));
            Assert.Equal("return true;", afterBadSave);
            Assert.InRange(errorOffset, "bool ok = true;\n".Length, 40);
            Assert.Equal("if (ActiveObject.Name.Length == 0) RaiseViolation();", dc.Rules.GetByName("Table names").Condition);

            dialogs.Form(viewer =>
            {
                ((ScriptShower)viewer).ScriptText = "RaiseViolation();";
                Click(viewer, "OK");
            });
            Execute("rule_edit_condition1");
            Assert.Equal("RaiseViolation();", dc.Rules.GetByName("Table names").Condition);
        }

        /// <summary>Picks the list's item of that name in a categories or severities dialog.</summary>
        private static void Pick(Form dialog, string name)
        {
            ListBox list = (ListBox)Dialogs.Get(dialog, "lstItems");
            list.SelectedItem = list.Items.Cast<object>().First(i => (string)i.GetType().GetProperty("Name").GetValue(i) == name);
        }

        private static void SaveAs(Form dialog, string name)
        {
            ((TextBox)Dialogs.Get(dialog, "txtName")).Text = name;
            Click(dialog, "Save");
        }

        /// <summary>
        /// The categories and severities dialogs add, rename and delete, and refuse a name that
        /// is empty or taken.
        /// </summary>
        [Fact]
        public void CategoriesAndSeveritiesAreAddedRenamedAndDeleted()
        {
            Controller dc = Open(("Table names", SqlObjectTypeScope.Table, "RaiseViolation();"));
            dialogs.Form(f =>
            {
                Click(f, "New");
                SaveAs(f, "Security");
                Click(f, "New");
                SaveAs(f, "Style");
                Click(f, "New");
                SaveAs(f, "Naming");
                Pick(f, "Style");
                SaveAs(f, "Layout");
                Pick(f, "Security");
                Click(f, "Delete");
                Click(f, "Close");
            }).Answer(DialogResult.OK).Answer(DialogResult.Yes);
            Execute("barCategories");
            Assert.Equal(new[] { "Layout", "Naming" }, dc.Categories.Select(c => c.Name).OrderBy(n => n));
            Assert.Contains(dialogs.Messages, m => m.Contains("already exists"));

            dialogs.Form(f =>
            {
                Pick(f, "Low");
                SaveAs(f, "");
                SaveAs(f, "Minor");
                Pick(f, "High");
                Click(f, "Delete");
                Click(f, "Close");
            }).Answer(DialogResult.OK).Answer(DialogResult.Yes);
            Execute("severities2");
            Assert.Equal(new[] { "Minor" }, dc.Severities.Select(s => s.Name));
            Assert.Contains(dialogs.Messages, m => m.Contains("cannot be empty"));
            Assert.Null(dc.Rules.GetByName("Table names").SeverityValue);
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
