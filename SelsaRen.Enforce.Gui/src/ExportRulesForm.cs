/*
 * Lists every rule of dc.Rules in a DevExpress grid, grouped by category, with a check column
 * bound to IsChecked. The Select, Check, Group and Sort methods change this grid and the rules'
 * IsChecked flags. Closing with the Export button hands over to ExportRulesDirectly.
 * CollapseGroups rebuilds the view, so the column fields always point at the current view's
 * columns, and any earlier sort or extra grouping is dropped.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using SelsaRen.Enforce.Model;

namespace SelsaRen.Enforce.Gui
{
    /// <summary>
    /// The rules to check for export, grouped by category; OK exports the checked rules.
    /// </summary>
    public class ExportRulesForm : EnforceForm
    {
        private readonly MainFormDevX mainForm;
        private readonly GridControl grid = new GridControl { Dock = DockStyle.Fill };
        private GridView view;
        /// <summary>
        /// Kept so that GroupByBox, ShowMultiColumnGroup and ShowMultiColumnSort can change them;
        /// CreateView replaces all three along with the view.
        /// </summary>
        private GridColumn colCategory, colObjectType, colName;

        public ExportRulesForm(MainFormDevX main)
        {
            mainForm = main;
            Text = "Export rules";
            Size = new System.Drawing.Size(640, 480);
            CreateView();
            // With DialogResult OK this button closes the dialog as OK, which OnClosing takes as
            // the request to export.
            Button btnExport = new Button { Text = "Export...", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(grid);
            Controls.Add(btnExport);
            // ToList copies the list, not the rules: the rows are the same objects as in dc.Rules,
            // so CheckAll's changes show up after RefreshData.
            grid.DataSource = new BindingList<EnforceRulePrincipal>(dc.Rules.ToList());
        }

        /// <summary>A new view of the rules: check, rule, object type, category (grouped).</summary>
        private void CreateView()
        {
            view = new GridView();
            grid.MainView = view;
            view.OptionsSelection.MultiSelect = true;
            RepositoryItemCheckEdit checkEdit = new RepositoryItemCheckEdit();
            grid.RepositoryItems.Add(checkEdit);
            GridColumn colChecked = new GridColumn { FieldName = "IsChecked", Caption = "", ColumnEdit = checkEdit, Visible = true, VisibleIndex = 0, Width = 30 };
            colName = new GridColumn { FieldName = "Name", Caption = "Rule", Visible = true, VisibleIndex = 1 };
            colObjectType = new GridColumn { FieldName = "ObjectType", Caption = "Object type", Visible = true, VisibleIndex = 2 };
            // GroupIndex 0 makes category the first grouping level; -1 would show the column
            // ungrouped.
            colCategory = new GridColumn { FieldName = "Category", Caption = "Category", Visible = true, VisibleIndex = 3, GroupIndex = 0 };
            view.Columns.AddRange(new[] { colChecked, colName, colObjectType, colCategory });
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Only an OK close exports; Cancel or the window's close box exports nothing.
            if (DialogResult == DialogResult.OK)
                new ExportRulesDirectly(mainForm).ExportRulesDirect();
        }

        public GridControl GetExportGrid() => grid;

        public void SelectAll()
        {
            // Handles from 0 to DataRowCount-1 are data rows and group rows have negative handles,
            // so only rules get selected; MultiSelect lets each SelectRow add to the selection.
            for (int handle = 0; handle < view.DataRowCount; handle++)
                view.SelectRow(handle);
        }

        public void CheckAll(bool checkState)
        {
            // Goes through dc.Rules rather than the grid, so rows hidden in collapsed groups are
            // set too.
            foreach (EnforceRulePrincipal rule in dc.Rules)
                rule.IsChecked = checkState;
            view.RefreshData();
        }

        public void CheckSelected(bool checkState)
        {
            foreach (int handle in view.GetSelectedRows())
                ((EnforceRulePrincipal)view.GetRow(handle)).IsChecked = checkState;
            view.RefreshData();
        }

        public void ExpandGroups() => view.ExpandAllGroups();

        /// <summary>Closes the groups: a new view starts with them closed.</summary>
        public void CollapseGroups()
        {
            // A fresh view starts with every group collapsed and only category grouping, so the
            // sort from ShowMultiColumnSort and the object-type level from ShowMultiColumnGroup
            // are lost.
            CreateView();
            // Assigning the same source again binds it to the new view.
            grid.DataSource = grid.DataSource;
        }

        /// <summary>Groups by category, or stops grouping.</summary>
        public void GroupByBox()
        {
            // Toggles the grouping: for example 0 becomes -1 (no grouping) and -1 becomes 0.
            colCategory.GroupIndex = colCategory.GroupIndex < 0 ? 0 : -1;
            view.RefreshData();
        }

        public void ShowColumnChooser() => view.ShowCustomization();

        /// <summary>Groups by category, then object type.</summary>
        public void ShowMultiColumnGroup()
        {
            colCategory.GroupIndex = 0;
            // Level 1 nests object-type groups inside each category group.
            colObjectType.GroupIndex = 1;
        }

        /// <summary>Sorts by object type, then name.</summary>
        public void ShowMultiColumnSort()
        {
            // Clearing first drops any earlier sort, so the result is exactly object type, then
            // name, both ascending.
            view.SortInfo.Clear();
            view.SortInfo.AddRange(new[] { new GridColumnSortInfo(colObjectType, DevExpress.Data.ColumnSortOrder.Ascending), new GridColumnSortInfo(colName, DevExpress.Data.ColumnSortOrder.Ascending) });
            view.RefreshData();
        }
    }
}
