namespace SelsaRen.Enforce.Gui.AddinControls
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows.Forms;
	using SelsaRen.Enforce.Gui.UserControls;
	using SelsaRen.Enforce.Gui.Utils;
	using SelsaRen.Enforce.Model;
	using SelsaRen.Enforce.SqlMetaData;
	using SelsaRen.Enforce.Legacy;
	using DevExpress.Data;
	using DevExpress.XtraEditors;
	using DevExpress.XtraEditors.Repository;
	using DevExpress.XtraGrid.Columns;
	using DevExpress.XtraGrid.Views.Grid;

	public class AddinResult : EnforceUserControl
	{
		#region Variables
		internal SelsaRen.Enforce.Gui.AddinForms.AddinResultForm mainform;
		private System.ComponentModel.IContainer components;
		private DevExpress.XtraGrid.GridControl gexRun;
		private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
		private DevExpress.XtraGrid.Columns.GridColumn isChecked;
		private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
		private DevExpress.XtraGrid.Columns.GridColumn ruleId;
		private DevExpress.XtraGrid.Columns.GridColumn result;
		private DevExpress.XtraGrid.Columns.GridColumn category;
		private DevExpress.XtraGrid.Columns.GridColumn objectType;
		private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit2;
		private DevExpress.XtraGrid.Columns.GridColumn database;
		private DevExpress.XtraGrid.Columns.GridColumn owner;
		private DevExpress.XtraGrid.Columns.GridColumn sqlObject;
		private DevExpress.XtraGrid.Columns.GridColumn severity;
		private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit3;
		private DevExpress.XtraGrid.Columns.GridColumn impact;
		private DevExpress.XtraGrid.Columns.GridColumn rule;
		private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
		private DevExpress.XtraGrid.Columns.GridColumn Matched;
		private DevExpress.XtraGrid.Columns.GridColumn GUID;
		private DevExpress.XtraGrid.Columns.GridColumn lineColumn;
		private readonly BindingSource bindingSource = new BindingSource();
		// bool avoids the need to call UpdateBinding after the grid is populated
		private bool categoryBindingIsUpdated = true;
		#endregion variables
		#region Constructor

		public AddinResult()
		{
			this.InitializeComponent();
		}

		public AddinResult(SelsaRen.Enforce.Gui.AddinForms.AddinResultForm main)
		{
			this.InitializeComponent();
			this.mainform = main;
		}
		#endregion

		internal DevExpress.XtraGrid.GridControl Grid { get { return this.gexRun; } }

		private Resultset Resultset { get { return this.dc.CurrentResultset; } }

		public ResultsetItem CurrentItem
        {
			get 
			{
				return (ResultsetItem)this.gridView1.GetFocusedRow();
			}
        }

		internal void ShowSummaryResults()
		{
			using (ResultSummaryFormDevX resultSummary = new ResultSummaryFormDevX(this.dc.CurrentResultset))
			{
				resultSummary.ShowDialog(this.FindForm());
			}
		}

		internal List<ResultsetItem> GetFilteredDataSource()
		{
			List<ResultsetItem> list = new List<ResultsetItem>();

			foreach (var resultsetItem in this.Resultset)
			{
				if (resultsetItem.Matched)
				{
					list.Add(resultsetItem);
				}
			}

			return list;
		}

		/// <summary>
		/// Shows the results of the rule checks.
		/// </summary>
		/// <param name="theRules">Rules.</param>
		internal void RunRules(List<SelsaRen.Enforce.Model.EnforceRulePrincipal> theRules)
		{
			this.ShowResults();
		}

		/// <summary>
		/// Show results in the grid.
		/// </summary>
		internal void ShowResults()
		{
			// Ignored Rules
			this.mainform.IgnoreRuleFromResultset = this.Resultset;
			this.mainform.RefreshGrid = this.gridView1;
			this.mainform.BindIgnoredRulesFromXml();
			this.DataBind();
			this.gridView1.ExpandAllGroups();
			this.gridView1.FocusedRowHandle = 1;
			this.HighlightIgnoredRows();

			if (this.dc.Options.ShowResultSummary.RunningValue)
			{
				this.ShowSummaryResults();
			}

			// reset the running Value after showing summary
			this.dc.Options.ShowResultSummary.RunningValue = 
				this.dc.Options.ShowResultSummary.ConfigValue;
		}

		/// <summary>
		/// Handles the PopupMenuShowing event of the gridView1 control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs"/> instance containing the event data.</param>
		private void gridView1_PopupMenuShowing(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e)
		{
			if (e.HitInfo.HitTest == DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitTest.RowCell)
			{
				this.mainform.GetcmnuRun.ShowPopup(this.gexRun.PointToScreen(e.Point));
				this.EditUnignoreRule();
				this.IgnoreSelectedItems();
			}
		}

		/// <summary>
		/// Ignores the selected items.
		/// </summary>
		private void IgnoreSelectedItems()
		{
			List<int> items = new List<int>();

			foreach (int rowHandle in this.gridView1.GetSelectedRows())
			{
				if (rowHandle >= 0)
				{
					items.Add(((ResultsetItem)this.gridView1.GetRow(rowHandle)).ID);
				}
			}

			this.mainform.IgnoreRuleFromResultset = this.Resultset;
			this.mainform.RowsForIgnoreUnignore = items;
			this.mainform.RefreshGrid = this.gridView1;
		}

		/// <summary>
		/// Edits the unignore rule.
		/// </summary>
		/// <returns>success flag</returns>
		private bool EditUnignoreRule()
		{
			if (this.IsRuleIgnored())
			{
				this.mainform.UnignoredRows.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
				this.mainform.EditIgnoredRule.Caption = "Edit reason";
				this.mainform.EditIgnoredRule.Name = "edit_result";
				this.mainform.RefreshIcons();

				return true;
			}
			else
			{
				this.mainform.UnignoredRows.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
				this.mainform.EditIgnoredRule.Caption = "Ignore result";
				this.mainform.EditIgnoredRule.Name = "ignore_result";
				this.mainform.RefreshIcons();
			}

			return false;
		}

		/// <summary>
		/// Determines whether this instance is rule ignored.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance is rule ignored; otherwise, 
		/// 	<c>false</c>.
		/// </returns>
		private bool IsRuleIgnored()
		{
			foreach (IgnoreResultItem ignored in this.mainform.KeyValueIgnoredRows)
			{
				if (this.CurrentItem.Rule.GUID == ignored.RuleGuid &&
					this.CurrentItem.SqlObjectName == ignored.ObjectName)
				{
					if (string.IsNullOrEmpty(ignored.Position))
					{
						return true;
					}
					else if (ignored.Position == this.CurrentItem.GetPositionForItem)
					{
						return true;
					}
				}
			}

			if (this.mainform.ObjectForIgnore.Contains(this.CurrentItem.SqlObjectName))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Highlights the ignored rows.
		/// </summary>
		private void HighlightIgnoredRows()
		{
			for (int i = 0; i < this.gridView1.DataRowCount; i++)
			{
				var cellValue = this.gridView1.GetRowCellValue(i, "EvalResult");
				if (cellValue != null && cellValue.Equals(RunResultScope.Ignore))
				{
					this.gridView1.SelectRow(i);
				}
			}
		}

		/// <summary>
		/// Binds data from resultset to the control
		/// as a whole.
		/// </summary>
		private void DataBind()
		{
			try
			{
				this.bindingSource.DataSource = this.Resultset;

				this.gexRun.DataSource = this.bindingSource;

				List<EnforceRulePrincipal> rules = new List<EnforceRulePrincipal>();
				List<RunResultScope> scopes = new List<RunResultScope>();
				List<SqlObjectType> objectTypes = new List<SqlObjectType>();
				List<Category> categories = new List<Category>();
				List<string> databases = new List<string>();
				List<string> owners = new List<string>();
				List<string> sqlObjects = new List<string>();
				List<SeverityModel> severities = new List<SeverityModel>();
				List<uint> impacts = new List<uint>();

				foreach (var resultsetItem in this.Resultset)
				{
					if (!rules.Contains(resultsetItem.Rule))
					{
						rules.Add(resultsetItem.Rule);
					}

					if (!scopes.Contains(resultsetItem.EvalResult))
					{
						scopes.Add(resultsetItem.EvalResult);
					}

					if (!objectTypes.Contains(resultsetItem.Rule.ObjectType))
					{
						objectTypes.Add(resultsetItem.Rule.ObjectType);
					}

					if (!categories.Contains(resultsetItem.Category))
					{
						categories.Add(resultsetItem.Category);
					}

					if (!databases.Contains(resultsetItem.DatabaseName))
					{
						databases.Add(resultsetItem.DatabaseName);
					}

					if (!owners.Contains(resultsetItem.Owner))
					{
						owners.Add(resultsetItem.Owner);
					}

					if (!sqlObjects.Contains(resultsetItem.GridDisplayName))
					{
						sqlObjects.Add(resultsetItem.GridDisplayName);
					}

					if (!severities.Contains(resultsetItem.Rule.SeverityValue))
					{
						severities.Add(resultsetItem.Rule.SeverityValue);
					}

					if (!impacts.Contains(resultsetItem.Impact))
					{
						impacts.Add(resultsetItem.Impact);
					}
				}

			}
			finally
            {
				this.gridView1.BestFitColumns();
			}
		}

		internal void UpdateCategoryBinding(bool suspendUpdating, bool updateIfDirty)
		{
			if (suspendUpdating)
			{
				this.categoryBindingIsUpdated = false;
				return;
			}

			if (this.categoryBindingIsUpdated & updateIfDirty)
			{
				return;
			}

			this.gexRun.Refresh();

			var _ = new List<object>();
			for (var i = 0; i < this.gridView1.RowCount; i++)
			{
				this.categoryBindingIsUpdated =

					true;
			}
		}

		/// <summary>
		/// Gets the position for item.
		/// </summary>
		/// <param name="resultsetItem">The resultset item.</param>
		/// <returns>Position of the given statement</returns>
		private string GetPositionForItem(ResultsetItem resultsetItem)
		{
			List<string> scripts = new List<string>();

			try
			{
				// get sqlscripts for offline validation.
				if (this.dc.Server.SqlScripts.Count() > 0)
				{
					foreach (var sqlScript in this.dc.Server.SqlScripts)
					{
						scripts.Add(sqlScript.Script());
					}
				}
				else // get script from DB.
				{
					scripts.Add(Enforce.GetDdlScript(resultsetItem.SqlObject));
				}

				//removes the database name hence taking the table name and index name only
				var objectName = resultsetItem.SqlObjectName.Remove(0, resultsetItem.SqlObjectName.LastIndexOf(".") + 1);

				// removes first line of multiline objects and removes the schema name
				string objectNameFirstLine = objectName.ToLines()[0];

				foreach (string script in scripts)
				{
					string[] linesArray = script.Split('\n');

					for (int line = 0; line < linesArray.Length; line++)
					{
						//finds first occurrence of scanned object
						if (linesArray[line].Contains(objectNameFirstLine))
						{
							return (line + 1).ToString() + ":" + linesArray[line].IndexOf(objectNameFirstLine).ToString();
						}
					}
				}
			}
			catch
			{
				return string.Empty;
			}

			return string.Empty;
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.UserControl.Load"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.gridView1.Images = Images.Instance.ImageList16;
			this.result.GroupIndex = 0;
			this.result.Visible = false;
			this.severity.SortOrder = DevExpress.Data.ColumnSortOrder.Descending;
		}

		/// <summary>
		/// Handles the CustomDrawCell event of the gridView1 control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs"/> instance containing the event data.</param>
		private void gridView1_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
		{
			if (e.RowHandle == DevExpress.XtraGrid.GridControl.AutoFilterRowHandle)
				return;

			switch (e.Column.Caption)
			{
				case "Severity":
					this.repositoryItemTextEdit3.ContextImage = GuiHelper.GetSeverityImage(((SeverityModel)e.CellValue).ImageIndex);
					return;
				case "Type":
					this.repositoryItemTextEdit2.ContextImage = Images.Instance.ImageList16.Images[((SqlObjectType)e.CellValue).ImageIndex];
					return;
				case "Rule":
					this.repositoryItemTextEdit1.ContextImage = GuiHelper.GetRunResultImage((RunResultScope)this.gridView1.GetRowCellValue(e.RowHandle, result));
					return;
				case "Line:col":
					ResultsetItem resultsetItem = this.gridView1.GetRow(e.RowHandle) as ResultsetItem;
					if (resultsetItem != null)
					{
						//This is used for showing settings/profile results in the grid of the add-in
						e.DisplayText = resultsetItem.GetPositionForItem;
						if (e.DisplayText == null)
							e.DisplayText = GetPositionForItem(resultsetItem);
					}
					return;
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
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
			this.gexRun.Size = new System.Drawing.Size(798, 489);
			this.gexRun.TabIndex = 1;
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
			this.gridView1.OptionsMenu.EnableColumnMenu = false;
			this.gridView1.OptionsMenu.EnableGroupPanelMenu = false;
			this.gridView1.OptionsNavigation.AutoFocusNewRow = true;
			this.gridView1.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.gridView1.OptionsSelection.MultiSelect = true;
			this.gridView1.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
			this.gridView1.OptionsView.ShowIndicator = false;
			this.gridView1.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.gridView1_PopupMenuShowing);
			this.gridView1.CustomDrawCell += gridView1_CustomDrawCell;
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
			this.objectType.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
			this.objectType.Name = "objectType";
			this.objectType.OptionsColumn.AllowEdit = false;
			this.objectType.Visible = true;
			this.objectType.VisibleIndex = 2;
			this.objectType.Width = 77;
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
			// AddinResult
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.gexRun);
			this.Name = "AddinResult";
			this.Size = new System.Drawing.Size(798, 489);
			((System.ComponentModel.ISupportInitialize)(this.gexRun)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
