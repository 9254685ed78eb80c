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
        private readonly GridView view = new GridView();
        private readonly GridColumn colCategory, colObjectType, colName;

        public ExportRulesForm(MainFormDevX main)
        {
            mainForm = main;
            Text = "Export rules";
            Size = new System.Drawing.Size(640, 480);
            grid.MainView = view;
            view.GridControl = grid;
            view.OptionsSelection.MultiSelect = true;
            RepositoryItemCheckEdit checkEdit = new RepositoryItemCheckEdit();
            grid.RepositoryItems.Add(checkEdit);
            view.Columns.Add(new GridColumn { FieldName = "IsChecked", Caption = "", ColumnEdit = checkEdit, Visible = true, VisibleIndex = 0, Width = 30 });
            colName = new GridColumn { FieldName = "Name", Caption = "Rule", Visible = true, VisibleIndex = 1 };
            colObjectType = new GridColumn { FieldName = "ObjectType", Caption = "Object type", Visible = true, VisibleIndex = 2 };
            colCategory = new GridColumn { FieldName = "Category", Caption = "Category", Visible = true, VisibleIndex = 3, GroupIndex = 0 };
            view.Columns.AddRange(new[] { colName, colObjectType, colCategory });
            Button btnExport = new Button { Text = "Export...", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(grid);
            Controls.Add(btnExport);
            grid.DataSource = new BindingList<EnforceRulePrincipal>(dc.Rules.ToList());
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (DialogResult == DialogResult.OK)
                new ExportRulesDirectly(mainForm).ExportRulesDirect();
        }

        public GridControl GetExportGrid() => grid;

        public void SelectAll() => view.SelectAll();

        public void CheckAll(bool checkState)
        {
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

        public void CollapseGroups() => view.CollapseAllGroups();

        public void GroupByBox() => view.OptionsView.ShowGroupPanel = !view.OptionsView.ShowGroupPanel;

        public void ShowColumnChooser() => view.ShowCustomization();

        /// <summary>Groups by category, then object type.</summary>
        public void ShowMultiColumnGroup()
        {
            colCategory.GroupIndex = 0;
            colObjectType.GroupIndex = 1;
        }

        /// <summary>Sorts by object type, then name.</summary>
        public void ShowMultiColumnSort()
        {
            view.SortInfo.Clear();
            view.SortInfo.AddRange(new[] { new GridColumnSortInfo(colObjectType, DevExpress.Data.ColumnSortOrder.Ascending), new GridColumnSortInfo(colName, DevExpress.Data.ColumnSortOrder.Ascending) });
        }
    }
}
