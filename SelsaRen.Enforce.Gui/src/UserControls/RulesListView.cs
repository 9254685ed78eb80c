/*
 * Hosts a tab control. The first tab is a grid of the project's rules, and each later tab holds
 * one result set in a RunRulesControl, with the set's ID in the tab's Tag. Selecting a result tab
 * makes its ID the controller's current result set, and closing the tab removes that set from the
 * controller. The grid rebinds from the controller's rule list after edits, deletes and activation
 * changes, and on project or changed-rule events, applying the object-type filter each time.
 * Initialize supplies the main form the context menu needs and subscribes to those events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using SelsaRen.Common.UI.Forms;
using SelsaRen.Enforce.Gui.Properties;
using SelsaRen.Enforce.Model;

namespace SelsaRen.Enforce.Gui.UserControls
{
    /// <summary>
    /// The rules of the rulebase in a grid grouped by category, filtered by the object type chosen
    /// in the rule explorer; and one tab per result set, each holding a <see cref="RunRulesControl"/>.
    /// </summary>
    public class RulesListView : EnforceUserControl
    {
        /// <summary>Which rules <see cref="GetRules"/> returns.</summary>
        public enum RuleState
        {
            /// <summary>
            /// Only rules whose IsActive is set.
            /// </summary>
            Active,
            All
        }

        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly TabPage designerPage = new TabPage("Rules");
        private readonly GridControl gridRules = new GridControl { Dock = DockStyle.Fill };
        private GridView viewRules;
        private GridColumn colCategory, colObjectType, colSeverity, colName;
        private MainFormDevX mainForm;
        /// <summary>
        /// The object type chosen in the explorer; null means no filter.
        /// </summary>
        private SqlObjectType filterType;

        public RulesListView()
        {
            CreateView();
            designerPage.Controls.Add(gridRules);
            tabs.TabPages.Add(designerPage);
            // Only result tabs carry an int Tag, so the rules tab is skipped. This keeps the
            // controller's current result set in step with the visible tab.
            tabs.SelectedIndexChanged += (s, e) =>
            {
                if (!IsDesignerPageSelected())
                    dc.CurrentResultsetID = (int)tabs.SelectedTab.Tag;
            };
            Controls.Add(tabs);
        }

        /// <summary>A new view of the rules grid: check, ID, rule, object type, category (grouped), severity, impact.</summary>
        private void CreateView()
        {
            // Each call builds a new view and reassigns the column fields, so later grouping and
            // sorting act on the new view's columns.
            viewRules = new GridView();
            gridRules.MainView = viewRules;
            RepositoryItemCheckEdit checkEdit = new RepositoryItemCheckEdit();
            gridRules.RepositoryItems.Add(checkEdit);
            // Only the active box is editable, since AddColumn makes every other column read-only.
            // Field names bind to the rule's properties.
            GridColumn colActive = AddColumn("IsActive", "");
            colActive.ColumnEdit = checkEdit;
            colActive.OptionsColumn.AllowEdit = true;
            colActive.Width = colActive.MaxWidth = 30;
            AddColumn("ID", "ID").Width = 40;
            colName = AddColumn("Name", "Rule");
            colObjectType = AddColumn("ObjectType", "Object type");
            colCategory = AddColumn("Category", "Category");
            colSeverity = AddColumn("SeverityValue", "Severity");
            AddColumn("Impact", "Impact");
            colCategory.GroupIndex = 0;
            viewRules.OptionsSelection.MultiSelect = true;
            // Focus changes publish the rule to the controller. The context menu comes from the
            // main form that Initialize supplies.
            viewRules.FocusedRowChanged += (s, e) => dc.CurrentRule = GetCurrentRule();
            viewRules.DoubleClick += (s, e) => EditRule();
            viewRules.PopupMenuShowing += (s, e) => mainForm.GetcmnuDesigner.ShowPopup(gridRules.PointToScreen(e.Point));
        }

        private GridColumn AddColumn(string field, string caption)
        {
            // VisibleIndex is the column count before adding, so columns appear in the order they
            // are added.
            GridColumn column = new GridColumn { FieldName = field, Caption = caption, Name = field, Visible = true, VisibleIndex = viewRules.Columns.Count };
            column.OptionsColumn.AllowEdit = false;
            viewRules.Columns.Add(column);
            return column;
        }

        /// <summary>Shows each result item's details in this control.</summary>
        public ResultItemControl ResultDetails { private get; set; }

        /// <summary>The result set control of the selected tab; null on the rules tab.</summary>
        public RunRulesControl CurrentRunControl => IsDesignerPageSelected() ? null : (RunRulesControl)tabs.SelectedTab.Controls[0];

        public void Initialize(MainFormDevX main)
        {
            mainForm = main;
            // A project change, or a rule event marked as changed, rebinds the grid. A result item
            // event shows the controller's current item in the detail pane.
            dc.OnProjectChanged += (s, e) => DataBind();
            dc.OnEnforceRule += (s, e) => { if (e.Changed) DataBind(); };
            dc.OnResultsetItem += (s, e) => ResultDetails?.DataBind(dc.CurrentResultsetItem);
            SetTabColors();
            DataBind();
        }

        /// <summary>Back to all rules, without result sets, after another rulebase was opened.</summary>
        public void Reset()
        {
            // Result sets are closed first, then the filter is cleared, so the rebind shows every
            // rule of the new rulebase.
            ClearResultsets();
            filterType = null;
            DataBind();
        }

        /// <summary>Fills the grid with the rules of the chosen object type or of its group's types, or all rules.</summary>
        public void DataBind()
        {
            IEnumerable<EnforceRulePrincipal> rules = dc.Rules;
            // A rule passes when its type is the filter, or when the filter is its type's parent.
            // For example, filtering on a parent type also shows its children's rules. A rule
            // without a type appears only when there is no filter.
            if (filterType != null)
                rules = rules.Where(r => r.ObjectType?.Parent == filterType || r.ObjectType == filterType);
            // Each call creates a new BindingList holding a snapshot, so rules added later appear
            // only after the next DataBind.
            gridRules.DataSource = new BindingList<EnforceRulePrincipal>(rules.ToList());
            viewRules.ExpandAllGroups();
        }

        public void FilterByType(SqlObjectType objectType, bool isMainNode)
        {
            filterType = objectType;
            DataBind();
        }

        public List<EnforceRulePrincipal> GetRules(RuleState state)
        {
            // Reads the controller's rules, not the grid, so the object-type filter does not
            // apply.
            return dc.Rules.Where(r => state == RuleState.All || r.IsActive).ToList();
        }

        private List<EnforceRulePrincipal> GetSelectedRules()
        {
            // GetRow gives no rule for a group row, and OfType drops such entries.
            return viewRules.GetSelectedRows().Select(h => viewRules.GetRow(h)).OfType<EnforceRulePrincipal>().ToList();
        }

        public EnforceRulePrincipal GetCurrentRule()
        {
            return viewRules.GetFocusedRow() as EnforceRulePrincipal;
        }

        public GridControl GetCurrentGrid()
        {
            // On a result tab this is the grid of its RunRulesControl, so grid commands act on
            // whichever tab is shown.
            return IsDesignerPageSelected() ? gridRules : CurrentRunControl.Grid;
        }

        public bool IsDesignerPageSelected()
        {
            return tabs.SelectedTab == designerPage;
        }

        #region rules
        /// <summary>Opens the rule editor on a new rule of the type.</summary>
        public void AddRule(SqlObjectType objectType)
        {
            EnforceRulePrincipal rule = dc.Rules.NewItem;
            rule.ObjectType = objectType;
            ShowRuleForm(rule);
        }

        public void CloneRule()
        {
            EnforceRulePrincipal source = GetCurrentRule();
            if (source == null)
                return;
            EnforceRulePrincipal rule = dc.Rules.NewItem;
            // The copy takes every field of the source under a "Copy of" name, and its
            // multi-object scopes are copied into a new List rather than passed as the source's
            // list.
            dc.Update(rule, "Copy of " + source.Name, source.ObjectType, source.Category, source.SeverityValue, source.Impact,
                source.IsActive, source.Description, source.Advice, source.Condition, source.Language, source.MSSQL7,
                source.MSSQL2000, source.MSSQL2005, source.MSSQL2008, source.MSSQL2008R2, source.MSSQL2012, source.MSSQL2014,
                source.MSSQL2016, source.MSSQLvNext, new List<SqlMetaData.SqlObjectTypeScope>(source.MultiObjects));
            ShowRuleForm(rule);
        }

        public void EditRule()
        {
            if (GetCurrentRule() != null)
                ShowRuleForm(GetCurrentRule());
        }

        private void ShowRuleForm(EnforceRulePrincipal rule)
        {
            using (RuleForm form = new RuleForm())
            {
                form.Rule = rule;
                form.ShowDialog(FindForm());
            }
            // The grid rebinds after the dialog however it closed, since the form may have changed
            // the rule.
            DataBind();
        }

        /// <summary>Opens the condition editor of the current rule.</summary>
        public void EditRuleCondition()
        {
            EnforceRulePrincipal rule = GetCurrentRule();
            // The rule reaches the property editor as its context instance, with its condition as
            // the value to edit.
            if (rule != null)
                new EnforceRuleConditionPropertyEditor().EditValue(new RuleContext(rule), null, rule.Condition);
        }

        /// <summary>The rule as the context of a property editor.</summary>
        private class RuleContext : ITypeDescriptorContext
        {
            /// <summary>
            /// A minimal context: only Instance carries data, there are no services, and
            /// OnComponentChanging always allows the change.
            /// </summary>
            public RuleContext(object instance) { Instance = instance; }
            public IContainer Container => null;
            public object Instance { get; }
            public PropertyDescriptor PropertyDescriptor => null;
            public object GetService(Type serviceType) => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
        }

        /// <summary>Deletes the selected rules after asking; e.Cancel tells that nothing was deleted.</summary>
        public void DeleteRules(CancelEventArgs e)
        {
            List<EnforceRulePrincipal> rules = GetSelectedRules();
            // With no selection the delete is cancelled without asking; otherwise any answer but
            // Yes cancels it.
            e.Cancel = rules.Count == 0 || MetroMessage.Question(FindForm(), "Delete " + rules.Count + " rule(s)?", MessageBoxButtons.YesNo) != DialogResult.Yes;
            if (e.Cancel)
                return;
            // Each rule is deleted through the controller, then the grid rebinds once.
            rules.ForEach(dc.Delete);
            DataBind();
        }

        /// <summary>Shows the rule of the current result on the rules tab.</summary>
        public void TrackBackToRule()
        {
            EnforceRulePrincipal rule = CurrentRunControl?.CurrentItem?.Rule;
            if (rule == null)
                return;
            // The filter is cleared first so the rule has a row to focus, whatever its type.
            filterType = null;
            DataBind();
            tabs.SelectedTab = designerPage;
            // Rows are matched by reference. Focusing the row also sets the controller's current
            // rule through FocusedRowChanged.
            for (int handle = 0; handle < viewRules.DataRowCount; handle++)
                if (viewRules.GetRow(handle) == rule)
                    viewRules.FocusedRowHandle = handle;
        }

        /// <summary>Checks (activates) or unchecks the selected rules.</summary>
        public void CheckSelected(bool checkState)
        {
            foreach (EnforceRulePrincipal rule in GetSelectedRules())
            {
                // Both the check flag and the active state follow checkState, and the grid rebinds
                // afterwards.
                rule.IsChecked = checkState;
                dc.Update(rule, checkState, true);
            }
            DataBind();
        }

        public void SetRulesIsChecked(bool checkState, SqlObjectType objectType)
        {
            // Only the check flag changes here: there is no controller update and no rebind,
            // unlike SetRulesIsActive.
            foreach (EnforceRulePrincipal rule in RulesOf(objectType))
                rule.IsChecked = checkState;
        }

        public void SetRulesIsActive(bool activeState, SqlObjectType objectType)
        {
            foreach (EnforceRulePrincipal rule in RulesOf(objectType))
                dc.Update(rule, activeState, true);
            DataBind();
        }

        private IEnumerable<EnforceRulePrincipal> RulesOf(SqlObjectType objectType)
        {
            // A null type means every rule; otherwise the type itself and its direct children, as
            // in DataBind. ToList takes a snapshot before callers change the rules.
            return dc.Rules.Where(r => objectType == null || r.ObjectType == objectType || r.ObjectType?.Parent == objectType).ToList();
        }
        #endregion

        #region grid
        /// <summary>
        /// Resolved on each use, so grid commands follow the selected tab.
        /// </summary>
        private GridView CurrentView => (GridView)GetCurrentGrid().MainView;

        public void SelectAll()
        {
            // Data row handles run from 0 to DataRowCount - 1, so this selects every data row of
            // the current view.
            for (int handle = 0; handle < CurrentView.DataRowCount; handle++)
                CurrentView.SelectRow(handle);
        }

        public void ExpandGroups()
        {
            CurrentView.ExpandAllGroups();
        }

        /// <summary>Closes the groups of the rules grid: a new view starts with them closed.</summary>
        public void CollapseGroups()
        {
            // Re-assigning the same data source binds the new view. Grouping or sorting set on the
            // old view does not carry over, so only CreateView's category grouping remains.
            CreateView();
            gridRules.DataSource = gridRules.DataSource;
        }

        public void ClearGroups()
        {
            // Every column of the current view, in the rules grid or a result grid, stops
            // grouping.
            foreach (GridColumn column in CurrentView.Columns)
                column.GroupIndex = -1;
            CurrentView.RefreshData();
        }

        /// <summary>Groups the rules by category, or stops grouping them.</summary>
        public void GroupByBox()
        {
            // This toggles: a negative index (not grouped) becomes 0, and any other becomes -1.
            colCategory.GroupIndex = colCategory.GroupIndex < 0 ? 0 : -1;
            viewRules.RefreshData();
        }

        /// <summary>Groups the rules by category, then object type.</summary>
        public void ShowMultiColumnGroup()
        {
            colCategory.GroupIndex = 0;
            colObjectType.GroupIndex = 1;
            viewRules.ExpandAllGroups();
        }

        /// <summary>Sorts the rules by severity, then name.</summary>
        public void ShowMultiColumnSort()
        {
            // Clearing first replaces any earlier sort rather than adding to it.
            viewRules.SortInfo.Clear();
            viewRules.SortInfo.AddRange(new[] { new GridColumnSortInfo(colSeverity, ColumnSortOrder.Descending), new GridColumnSortInfo(colName, ColumnSortOrder.Ascending) });
            viewRules.RefreshData();
        }
        #endregion

        #region result sets
        /// <summary>Opens a tab on the current result set.</summary>
        public void DisplayResultset()
        {
            RunRulesControl control = new RunRulesControl(mainForm) { Dock = DockStyle.Fill };
            // The Tag keeps the result set's ID, so the selection handler and Close can map the
            // tab back to its set.
            TabPage page = new TabPage("Resultset " + dc.CurrentResultsetID) { Tag = dc.CurrentResultsetID };
            page.Controls.Add(control);
            tabs.TabPages.Add(page);
            // Selecting the new page fires the selection handler, which makes this ID current
            // before ShowResults runs.
            tabs.SelectedTab = page;
            SetTabColors();
            control.ShowResults();
        }

        public IList<ResultsetItem> GetCurrentResultsetItems()
        {
            // On the rules tab this is empty. On a result tab it reads the controller's current
            // result set, which the selected tab keeps current.
            return CurrentRunControl == null ? new List<ResultsetItem>() : dc.CurrentResultset.Cast<ResultsetItem>().ToList();
        }

        public IList<ResultsetItem> GetCheckedResultsetItems()
        {
            return GetCurrentResultsetItems().Where(i => i.IsChecked).ToList();
        }

        public void ViewDDL()
        {
            CurrentRunControl?.ViewDDL();
        }

        public void CloseResultset()
        {
            if (!IsDesignerPageSelected())
                Close(tabs.SelectedTab);
        }

        public void CloseAllResultsets()
        {
            ClearResultsets();
        }

        public void CloseAllResultsetsExceptCurrent()
        {
            // ToList copies the page list first, because Close removes pages from the collection
            // being walked.
            foreach (TabPage page in tabs.TabPages.Cast<TabPage>().Where(p => p != designerPage && p != tabs.SelectedTab).ToList())
                Close(page);
        }

        /// <summary>Closes every result set tab and drops its result set.</summary>
        public void ClearResultsets()
        {
            foreach (TabPage page in tabs.TabPages.Cast<TabPage>().Where(p => p != designerPage).ToList())
                Close(page);
        }

        private void Close(TabPage page)
        {
            // The tab before takes the selection first, so its result set becomes current.
            if (tabs.SelectedTab == page)
                tabs.SelectedIndex = tabs.TabPages.IndexOf(page) - 1;
            // The rules tab sits at index 0, so a result tab always has a tab before it. The set
            // is then dropped from the controller, and the page is removed and disposed along with
            // its control.
            dc.Resultsets.Remove((int)page.Tag);
            tabs.TabPages.Remove(page);
            page.Dispose();
        }

        /// <summary>Names the rules tab after the rulebase.</summary>
        public void SetNameForTab(string name)
        {
            designerPage.Text = name;
        }

        /// <summary>Colours the tabs as the options say.</summary>
        public void SetTabColors()
        {
            foreach (TabPage page in tabs.TabPages)
            {
                bool rules = page == designerPage;
                // The rules tab and the result tabs each take their own pair of colours from the
                // options.
                page.BackColor = (rules ? dc.Options.RulebaseTabBackColor : dc.Options.ResultsetTabBackColor).ConfigValue;
                page.ForeColor = (rules ? dc.Options.RulebaseTabTextColor : dc.Options.ResultsetTabTextColor).ConfigValue;
            }
        }
        #endregion
    }
}
