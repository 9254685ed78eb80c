/*
 * Shows the current resultset of a rule run in a DevExpress grid grouped by result, and opens the
 * DDL of a chosen item in a read-only script viewer. ShowResults hands the resultset and grid view
 * to the main form, loads ignored rules, binds the grid, selects rows whose result is Ignore and
 * may show a summary dialog. Each focus change writes the focused item to dc.CurrentResultsetItem,
 * which ViewDDL reads. Right-clicking a cell opens the main form's run menu, sets its ignore
 * captions from the focused item's ignore state, and passes the IDs of the selected rows to the
 * main form. The Line:col column shows the item's stored position, or the place where the object
 * name first occurs in the DDL.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SelsaRen.Common.Db;
using SelsaRen.Common.UI;
using SelsaRen.Common.UI.Controls;
using SelsaRen.Common.UI.Forms;
using SelsaRen.Enforce.Legacy;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.SqlScript;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Resultset = SelsaRen.Enforce.Model.Resultset;
using ScriptShower = SelsaRen.Common.UI.Forms.ScriptShower;

namespace SelsaRen.Enforce.Gui.UserControls
{
    public partial class RunRulesControl : EnforceUserControl
    {
        /// <summary>
        /// Sits between the resultset and the grid; DataBind points it at the current resultset
        /// each time results are shown.
        /// </summary>
        private readonly BindingSource bindingSource = new BindingSource();

        internal GridControl Grid => gexRun;

        /// <summary>
        /// Cleared when UpdateCategoryBinding is called with suspendUpdating, and set again once a
        /// later call refreshes a grid that has at least one row.
        /// </summary>
        private bool categoryBindingIsUpdated = true;

        /// <summary>
        /// Receives the resultset, grid view and selected row IDs that its ignore commands act on,
        /// and holds the ignored-row lists that IsRuleIgnored reads.
        /// </summary>
        internal MainFormDevX mainform;

        public RunRulesControl(MainFormDevX main)
        {
            InitializeComponent();
            mainform = main;
        }

        /// <summary>
        /// Read from dc.CurrentResultset on every access, so it always follows whichever resultset
        /// is current at that moment.
        /// </summary>
        private Resultset Resultset => dc.CurrentResultset;

        internal void ShowSummaryResults()
        {
            using (ResultSummaryFormDevX frm = new ResultSummaryFormDevX(dc.CurrentResultset))
            {
                frm.ShowDialog(FindForm());
            }
        }

        /// <summary>
        /// Returns a new list of the items whose Matched is true, in resultset order; the list is
        /// empty when none match.
        /// </summary>
        internal List<ResultsetItem> GetFilteredDataSource()
        {
            List<ResultsetItem> matchedItems = new List<ResultsetItem>();

            foreach (ResultsetItem rii in Resultset)
            {
                if (rii.Matched)
                    matchedItems.Add(rii);
            }

            return matchedItems;
        }

        internal void RunRules(List<EnforceRulePrincipal> theRules)
        {
            ShowResults();
        }

        internal void ShowResults()
        {
            // The main form gets the resultset and grid view before it binds ignored rules from
            // XML, and only then is the grid bound and its groups expanded.
            mainform.IgnoreRuleFromResultset = Resultset;
            mainform.RefreshGrid = gridView1;

            // Bind ignored rules
            mainform.BindIgnoredRulesFromXml();

            DataBind();

            gridView1.ExpandAllGroups();
            gridView1.FocusedRowHandle = 1;

            // Runs after DataBind so that the row handles it walks belong to the newly bound rows.
            HighlightIgnoredRows();

            if (dc.Options.ShowResultSummary.RunningValue)
            {
                ShowSummaryResults();
            }

            // Puts the running value back to the configured one after each display, so a change
            // made only to the running value affects just this one showing.
            dc.Options.ShowResultSummary.RunningValue = dc.Options.ShowResultSummary.ConfigValue;
        }

        /// <summary>
        /// Null when no item is focused; the DoubleClick handler checks for that before it opens
        /// DDL.
        /// </summary>
        public ResultsetItem CurrentItem => (ResultsetItem)gridView1.GetFocusedRow();

        internal void UpdateSeverityBinding(bool suspendUpdating, bool updateIfDirty)
        {
        }

        public void ViewDDL()
        {
            // Without both a current resultset and a current item there is nothing to script, so
            // the user is warned and the method stops.
            if (dc.CurrentResultset == null || dc.CurrentResultsetItem == null)
            {
                MetroMessage.Warning(this,
                    Properties.GuiStrings.ResultetItemNotSelected + " " + Properties.GuiStrings.CannotGenerateDdl,
                    MessageBoxButtons.OK);
                return;
            }

            string ddl = string.Empty;

            // If user has scripted objects then generate scripts for them
            // instead of taking scripts from resultset item.
            try
            {
                ddl = GetDdl(dc.CurrentResultsetItem);
            }
            catch (Exception ex)
            {
                // Gathers the outer message and each inner exception's message, skipping any
                // already seen; outer "A", inner "A", inner "B" gives the lines A and B, each
                // starting on a new line.
                StringCollection messages = new StringCollection();
                messages.Add(ex.Message);

                Exception inner;
                for (inner = ex.InnerException; inner != null; inner = inner.InnerException)
                {
                    if (!messages.Contains(inner.Message))
                    {
                        messages.Add(inner.Message);
                    }
                }

                StringBuilder output = new StringBuilder();
                foreach (var message in messages)
                {
                    output.AppendLine();
                    output.Append(message);
                }

                MetroMessage.Warning(this,
                    output+ " " + Properties.GuiStrings.CannotGenerateDdl,
                    MessageBoxButtons.OK);
                return;
            }

            // An empty script is reported as information rather than opened in an empty viewer.
            if (string.IsNullOrEmpty(ddl))
            {
                MetroMessage.Info(this,
                    Properties.GuiStrings.DdlNotAvailable + " " + Properties.GuiStrings.CannotGenerateDdl);
                return;
            }

            using (new WaitingOperation(this))
            {
                // Connection details for the viewer come from the resultset's server and the
                // item's database; an item with no database gives an empty database name.
                IDatabaseInfo di = new CurrentSession();

                di.ServerName = dc.CurrentResultset.Server.Name;
                var server = dc.CurrentResultset.Server;

                di.DatabaseName = dc.CurrentResultsetItem.Database != null ? dc.CurrentResultsetItem.Database.Name : string.Empty;
                di.Login = server.TrueLogin;
                di.Password = server.Password;
                di.TrustedConnection = server.LoginSecure;

                using (ScriptShower scriptForm = new ScriptShower(ddl, null, false,
                    EnforceApplicationObject.GetDisplayName(dc.CurrentResultsetItem.SqlObject), true,
                    false, di, null))
                {
                    scriptForm.Icon = ParentForm.Icon;
                    scriptForm.ReadOnly = true;
                    scriptForm.StartPosition = FormStartPosition.CenterParent;

                    // Keeps only the text after the last dot: "dbo.MyProc" gives "MyProc"; a name
                    // with no dot has LastIndexOf -1, so Remove(0, 0) leaves it whole.
                    string filterText = dc.CurrentResultsetItem.SqlObjectName.Remove(0, dc.CurrentResultsetItem.SqlObjectName.LastIndexOf(".") + 1);
                    bool found;

                    // Runs the search only for a non-empty object name, casting the viewer's first
                    // control to SqlEditor to look up that name in the script.
                    if (dc.CurrentResultsetItem.SqlObjectName != "")
                        (scriptForm.Controls[0] as SqlEditor).Find(filterText, out found, false, false, false, false, false);

                    scriptForm.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Binds through bindingSource and collects each item's values into lists reduced to
        /// distinct values; BestFitColumns sits in finally so column widths are fitted even when a
        /// step throws.
        /// </summary>
        private void DataBind()
        {
            try
            {
                bindingSource.DataSource = Resultset;
                gexRun.DataSource = bindingSource;

                List<EnforceRulePrincipal> rulePrincipalList = new List<EnforceRulePrincipal>();
                List<RunResultScope> runResultScopeList = new List<RunResultScope>();
                List<SqlObjectType> sqlObjectTypes = new List<SqlObjectType>();
                List<Category> categories = new List<Category>();
                List<string> databaseNames = new List<string>();
                List<string> owners = new List<string>();
                List<string> displayNames = new List<string>();
                List<SeverityModel> severities = new List<SeverityModel>();
                List<uint> impacts = new List<uint>();

                foreach (ResultsetItem rii in Resultset)
                {
                    rulePrincipalList.Add(rii.Rule);
                    runResultScopeList.Add(rii.EvalResult);
                    sqlObjectTypes.Add(rii.Rule.ObjectType);
                    categories.Add(rii.Category);
                    databaseNames.Add(rii.DatabaseName);
                    owners.Add(rii.Owner);
                    displayNames.Add(rii.GridDisplayName);
                    severities.Add(rii.Rule.SeverityValue);
                    impacts.Add(rii.Impact);
                }

                rulePrincipalList = rulePrincipalList.Distinct().ToList();
                runResultScopeList = runResultScopeList.Distinct().ToList();
                sqlObjectTypes = sqlObjectTypes.Distinct().ToList();
                categories = categories.Distinct().ToList();
                databaseNames = databaseNames.Distinct().ToList();
                owners = owners.Distinct().ToList();
                displayNames = displayNames.Distinct().ToList();
                severities = severities.Distinct().ToList();
                impacts = impacts.Distinct().ToList();
            }
            finally
            {
                gridView1.BestFitColumns();
            }
        }

        /// <summary>
        /// With suspendUpdating it only marks the binding stale. Otherwise it returns at once when
        /// the binding is current and updateIfDirty is true; in every other case it refreshes the
        /// grid.
        /// </summary>
        internal void UpdateCategoryBinding(bool suspendUpdating, bool updateIfDirty)
        {
            if (suspendUpdating)
            {
                categoryBindingIsUpdated = false;
                return;
            }
            if (categoryBindingIsUpdated && updateIfDirty) return;
            gexRun.Refresh();
            var selection = new List<object>();
            for (int r = 0; r < gridView1.RowCount; r++)
            {
                categoryBindingIsUpdated = true;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            gridView1.Images = Images.Instance.ImageList16;

            // Groups the grid by the Result column and hides that column, so each result value
            // appears as a group row rather than as a cell.
            result.GroupIndex = 0;
            result.Visible = false;
        }
        
        /// <summary>
        /// One repository item is shared by all cells of a column, so its ContextImage is set just
        /// before each cell is drawn to show that row's image. Cases match on the column caption,
        /// so renaming a caption in the designer stops its image or text.
        /// </summary>
        private void gridView1_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            // The auto-filter row has no ResultsetItem behind it, so it is drawn unchanged.
            if (e.RowHandle == GridControl.AutoFilterRowHandle)
                return;
            switch (e.Column.Caption)
            {
                case "Rule":
                    // The Rule cell's image comes from the same row's EvalResult value, not from
                    // the cell's own value.
                    repositoryItemTextEdit1.ContextImage = Utils.GuiHelper.GetRunResultImage((RunResultScope) gridView1.GetRowCellValue(e.RowHandle, result));
                    return;
                case "Severity":
                    repositoryItemTextEdit3.ContextImage = Utils.GuiHelper.GetSeverityImage(((SeverityModel)e.CellValue).ImageIndex);

                    return;
                case "Type":
                    repositoryItemTextEdit2.ContextImage = Images.Instance.ImageList16.Images[((SqlObjectType)e.CellValue).ImageIndex];
                    return;
                // This column has no FieldName, so its text is set here: the item's stored
                // position, or, if that is null, a position computed from the DDL.
                case "Line:col":
                    var ri = gridView1.GetRow(e.RowHandle) as ResultsetItem;
                    if (ri != null)
                    {
                        e.DisplayText = ri.GetPositionForItem;
                        if (e.DisplayText == null)
                            e.DisplayText = GetPositionForItem(ri);
                    }
                    return;
            }
        }

        /// <summary>
        /// When the server holds scripted objects, the DDL comes from them and not from the item.
        /// Each script is appended in turn, so the text of every script is given.
        /// </summary>
        private string GetDdl(ResultsetItem resultsetItem)
        {
            string ddl = string.Empty;
            if (dc.Server.SqlScripts.Count() > 0)
            {
                foreach (SQLScript sqlScript in dc.Server.SqlScripts)
                {
                    // Scripts are joined by Environment.NewLine with no separator before the
                    // first, so scripts "A" and "B" give "A", a newline, then "B".
                    ddl += (ddl.Length > 0 ? Environment.NewLine : string.Empty) + sqlScript.Script();
                }
            }
            else
            {
                // With no scripted objects on the server, the DDL is generated from the item's own
                // SQL object.
                ddl = SqlMetaData.Enforce.GetDdlScript(resultsetItem.SqlObject);
            }
            return ddl;
        }

        /// <summary>
        /// Returns the first DDL line containing the last dot-separated part of the object name, as
        /// a 1-based line and 0-based column: "dbo.Orders" found at offset 13 on the third line
        /// gives "3:13". No match, or any exception, gives an empty string.
        /// </summary>
        private string GetPositionForItem(ResultsetItem resultsetItem)
        {
            try
            {
                string ddl = GetDdl(resultsetItem);

                // Splitting on '\n' leaves a trailing '\r' on lines from "\r\n" text; this does
                // not change the Contains or IndexOf results.
                string[] ddlLines = ddl.Split('\n');
                string objectName = resultsetItem.SqlObjectName.Remove(0, resultsetItem.SqlObjectName.LastIndexOf(".") + 1).ToLines()[0];

                for (int i = 0; i < ddlLines.Length; i++)
                {
                    if (ddlLines[i].Contains(objectName))
                    {
                        return (i + 1).ToString() + ":" + ddlLines[i].IndexOf(objectName);
                    }
                }
            }
            catch 
            {
                return string.Empty;
            }

            return string.Empty;
        }

        private void gridView1_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            dc.CurrentResultsetItem = CurrentItem;
        }

        private void gridView1_DoubleClick(object sender, EventArgs e)
        {
            using (new WaitingOperation(this))
            {
                // The event arguments are cast to MouseEventArgs for the hit test, and only a
                // double-click inside a row with a focused item opens DDL.
                MouseEventArgs me = (MouseEventArgs)e;
                if (!gridView1.CalcHitInfo(me.Location).InRow || CurrentItem == null) return;
                ViewDDL();
            }
        }

        private void gridView1_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            // Only right-clicks on a row cell open the run menu; the menu's captions and the main
            // form's selected IDs are then updated from the focused and selected rows.
            if (e.HitInfo.HitTest == GridHitTest.RowCell)
            {
                mainform.GetcmnuRun.ShowPopup(gexRun.PointToScreen(e.Point));
                EditUnignoreRule();

                IgnoreSelectedItems();
            }
        }

        /// <summary>
        /// Negative handles are group rows and are skipped, so only data rows give IDs; the IDs go
        /// to the main form together with the resultset and grid view.
        /// </summary>
        private void IgnoreSelectedItems()
        {
            List<int> rowsForIgnoreUnignore = new List<int>(); ;

            var selectedRows = gridView1.GetSelectedRows();
            foreach (var selectedRow in selectedRows)
            {
                if (selectedRow >= 0)
                {
                    rowsForIgnoreUnignore.Add(((ModelObject)gridView1.GetRow(selectedRow)).ID);
                }
            }

            mainform.IgnoreRuleFromResultset = Resultset;
            mainform.RowsForIgnoreUnignore = rowsForIgnoreUnignore;
            mainform.RefreshGrid = gridView1;
        }

        /// <summary>
        /// Returns whether the focused item is ignored. An ignored item shows the unignore entry
        /// and "Edit reason"; any other hides it and shows "Ignore result". The item's Name is
        /// switched along with its caption.
        /// </summary>
        private bool EditUnignoreRule()
        {
            if (IsRuleIgnored())
            {
                mainform.UnignoredRows.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                mainform.EditIgnoredRule.Caption = "Edit reason";
                mainform.EditIgnoredRule.Name = "edit_result";
                mainform.RefreshIcons();
                return true;
            }

            mainform.UnignoredRows.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            mainform.EditIgnoredRule.Caption = "Ignore result";
            mainform.EditIgnoredRule.Name = "ignore_result";
            mainform.RefreshIcons();
            return false;
        }

        /// <summary>
        /// An ignore entry matches on rule GUID and object name; a null or empty entry position
        /// matches any position, otherwise it must equal the item's position. An object listed in
        /// ObjectForIgnore is ignored for every rule.
        /// </summary>
        private bool IsRuleIgnored()
        {
            foreach (IgnoreResultItem iri in mainform.KeyValueIgnoredRows)
            {
                if (CurrentItem.Rule.GUID == iri.RuleGuid && CurrentItem.SqlObjectName == iri.ObjectName)
                {
                    if (iri.Position == null || string.IsNullOrEmpty(iri.Position) ||
                        iri.Position == CurrentItem.GetPositionForItem)
                    {
                        return true;
                    }
                }
            }
            if (mainform.ObjectForIgnore.Contains(CurrentItem.SqlObjectName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Selects every data row whose EvalResult is Ignore; because the view allows multi-select,
        /// all of them stay selected together.
        /// </summary>
        private void HighlightIgnoredRows()
        {
            for (int i = 0; i < gridView1.DataRowCount; i++)
            {
                object cellValue = gridView1.GetRowCellValue(i, "EvalResult");

                if (cellValue != null && cellValue.Equals(RunResultScope.Ignore))
                {
                    gridView1.SelectRow(i);
                }
            }
        }
    }
}
