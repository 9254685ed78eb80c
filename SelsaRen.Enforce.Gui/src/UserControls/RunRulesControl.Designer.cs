namespace SelsaRen.Enforce.Gui.UserControls
{
    partial class RunRulesControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.gexRun = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.isChecked = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.ruleId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.result = new DevExpress.XtraGrid.Columns.GridColumn();
            this.category = new DevExpress.XtraGrid.Columns.GridColumn();
            this.objectType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemTextEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.database = new DevExpress.XtraGrid.Columns.GridColumn();
            this.owner = new DevExpress.XtraGrid.Columns.GridColumn();
            this.sqlObject = new DevExpress.XtraGrid.Columns.GridColumn();
            this.severity = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemTextEdit3 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.impact = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rule = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.Matched = new DevExpress.XtraGrid.Columns.GridColumn();
            this.GUID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.lineColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.gexRun)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            this.SuspendLayout();
            // 
            // gexRun
            // 
            this.gexRun.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gexRun.Location = new System.Drawing.Point(0, 0);
            this.gexRun.MainView = this.gridView1;
            this.gexRun.Name = "gexRun";
            this.gexRun.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1,
            this.repositoryItemTextEdit1,
            this.repositoryItemTextEdit2,
            this.repositoryItemTextEdit3});
            this.gexRun.Size = new System.Drawing.Size(750, 414);
            this.gexRun.TabIndex = 0;
            this.gexRun.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.isChecked,
            this.ruleId,
            this.result,
            this.category,
            this.objectType,
            this.database,
            this.owner,
            this.sqlObject,
            this.severity,
            this.impact,
            this.rule,
            this.Matched,
            this.GUID,
            this.lineColumn});
            this.gridView1.GridControl = this.gexRun;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsCustomization.AllowQuickHideColumns = false;
            this.gridView1.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridView1.OptionsNavigation.AutoFocusNewRow = true;
            this.gridView1.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView1.OptionsSelection.MultiSelect = true;
            this.gridView1.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridView1.OptionsView.ShowIndicator = false;
            this.gridView1.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.severity, DevExpress.Data.ColumnSortOrder.Descending)});
            this.gridView1.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridView1_CustomDrawCell);
            this.gridView1.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.gridView1_PopupMenuShowing);
            this.gridView1.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridView1_FocusedRowChanged);
            this.gridView1.DoubleClick += new System.EventHandler(this.gridView1_DoubleClick);
            // 
            // isChecked
            // 
            this.isChecked.Caption = "IsChecked";
            this.isChecked.ColumnEdit = this.repositoryItemCheckEdit1;
            this.isChecked.FieldName = "IsChecked";
            this.isChecked.MaxWidth = 30;
            this.isChecked.MinWidth = 30;
            this.isChecked.Name = "isChecked";
            this.isChecked.OptionsColumn.ShowCaption = false;
            this.isChecked.Visible = true;
            this.isChecked.VisibleIndex = 0;
            this.isChecked.Width = 30;
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // ruleId
            // 
            this.ruleId.Caption = "ID";
            this.ruleId.FieldName = "RuleID";
            this.ruleId.MaxWidth = 37;
            this.ruleId.MinWidth = 37;
            this.ruleId.Name = "ruleId";
            this.ruleId.OptionsColumn.AllowEdit = false;
            this.ruleId.Width = 37;
            // 
            // result
            // 
            this.result.Caption = "Result";
            this.result.FieldName = "EvalResult";
            this.result.MaxWidth = 55;
            this.result.MinWidth = 55;
            this.result.Name = "result";
            this.result.OptionsColumn.AllowEdit = false;
            this.result.Visible = true;
            this.result.VisibleIndex = 7;
            this.result.Width = 55;
            this.result.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
            // 
            // category
            // 
            this.category.Caption = "Category";
            this.category.FieldName = "Category";
            this.category.Name = "category";
            this.category.OptionsColumn.AllowEdit = false;
            this.category.Visible = true;
            this.category.VisibleIndex = 3;
            this.category.Width = 77;
            // 
            // objectType
            // 
            this.objectType.Caption = "Type";
            this.objectType.ColumnEdit = this.repositoryItemTextEdit2;
            this.objectType.FieldName = "ObjectType";
            this.objectType.Name = "objectType";
            this.objectType.OptionsColumn.AllowEdit = false;
            this.objectType.Visible = true;
            this.objectType.VisibleIndex = 2;
            this.objectType.Width = 77;
            this.objectType.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
            // 
            // repositoryItemTextEdit2
            // 
            this.repositoryItemTextEdit2.AutoHeight = false;
            this.repositoryItemTextEdit2.Name = "repositoryItemTextEdit2";
            // 
            // database
            // 
            this.database.Caption = "Database";
            this.database.FieldName = "DatabaseName";
            this.database.Name = "database";
            this.database.OptionsColumn.AllowEdit = false;
            this.database.Width = 77;
            // 
            // owner
            // 
            this.owner.Caption = "Owner";
            this.owner.FieldName = "Owner";
            this.owner.Name = "owner";
            this.owner.OptionsColumn.AllowEdit = false;
            this.owner.Visible = true;
            this.owner.VisibleIndex = 5;
            this.owner.Width = 77;
            // 
            // sqlObject
            // 
            this.sqlObject.Caption = "Object ";
            this.sqlObject.FieldName = "GridDisplayName";
            this.sqlObject.Name = "sqlObject";
            this.sqlObject.OptionsColumn.AllowEdit = false;
            this.sqlObject.Visible = true;
            this.sqlObject.VisibleIndex = 4;
            this.sqlObject.Width = 77;
            // 
            // severity
            // 
            this.severity.Caption = "Severity";
            this.severity.ColumnEdit = this.repositoryItemTextEdit3;
            this.severity.FieldName = "Severity";
            this.severity.Name = "severity";
            this.severity.OptionsColumn.AllowEdit = false;
            this.severity.Visible = true;
            this.severity.VisibleIndex = 6;
            this.severity.Width = 77;
            // 
            // repositoryItemTextEdit3
            // 
            this.repositoryItemTextEdit3.AutoHeight = false;
            this.repositoryItemTextEdit3.Name = "repositoryItemTextEdit3";
            // 
            // impact
            // 
            this.impact.Caption = "Impact";
            this.impact.FieldName = "Impact";
            this.impact.Name = "impact";
            this.impact.OptionsColumn.AllowEdit = false;
            this.impact.Width = 77;
            // 
            // rule
            // 
            this.rule.Caption = "Rule";
            this.rule.ColumnEdit = this.repositoryItemTextEdit1;
            this.rule.FieldName = "Rule";
            this.rule.Name = "rule";
            this.rule.OptionsColumn.AllowEdit = false;
            this.rule.Visible = true;
            this.rule.VisibleIndex = 1;
            this.rule.Width = 87;
            this.rule.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
            // 
            // repositoryItemTextEdit1
            // 
            this.repositoryItemTextEdit1.AutoHeight = false;
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            // 
            // Matched
            // 
            this.Matched.Caption = "Matched ";
            this.Matched.FieldName = "Matched";
            this.Matched.Name = "Matched";
            this.Matched.OptionsColumn.AllowEdit = false;
            // 
            // GUID
            // 
            this.GUID.Caption = "GUID";
            this.GUID.FieldName = "GUID";
            this.GUID.Name = "GUID";
            this.GUID.OptionsColumn.AllowEdit = false;
            // 
            // lineColumn
            // 
            this.lineColumn.Caption = "Line:col";
            this.lineColumn.Name = "lineColumn";
            this.lineColumn.OptionsColumn.AllowEdit = false;
            this.lineColumn.Visible = true;
            this.lineColumn.VisibleIndex = 8;
            // 
            // RunRulesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.gexRun);
            this.Name = "RunRulesControl";
            this.Size = new System.Drawing.Size(750, 414);
            ((System.ComponentModel.ISupportInitialize)(this.gexRun)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            this.ResumeLayout(false);
        }

        private DevExpress.XtraGrid.GridControl gexRun;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.Columns.GridColumn isChecked;
        private DevExpress.XtraGrid.Columns.GridColumn ruleId;
        private DevExpress.XtraGrid.Columns.GridColumn result;
        private DevExpress.XtraGrid.Columns.GridColumn category;
        private DevExpress.XtraGrid.Columns.GridColumn objectType;
        private DevExpress.XtraGrid.Columns.GridColumn database;
        private DevExpress.XtraGrid.Columns.GridColumn owner;
        private DevExpress.XtraGrid.Columns.GridColumn sqlObject;
        private DevExpress.XtraGrid.Columns.GridColumn severity;
        private DevExpress.XtraGrid.Columns.GridColumn impact;
        private DevExpress.XtraGrid.Columns.GridColumn rule;
        private DevExpress.XtraGrid.Columns.GridColumn Matched;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit3;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit2;
        private DevExpress.XtraGrid.Columns.GridColumn GUID;
        private DevExpress.XtraGrid.Columns.GridColumn lineColumn;
    }
}
