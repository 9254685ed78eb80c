/*
 * The application's main ribbon window sits on top of the shared Controller singleton. It
 * subscribes to the controller's events and refreshes the status bar whenever the project, server,
 * rules, category, severity or controller state changes. OnLoad runs a fixed sequence under a
 * waiting cursor: restore the saved layout, initialize the rules view and the controller, wire up
 * the views and context menus, attach event handlers and fill the status bar. A startup project is
 * opened only after that. The dock layout and the maximized flag are saved to an XML file and the
 * options. Ribbon and menu clicks funnel through ItemClick into ExecuteCommand.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SelsaRen.Common.Logging;
using Logger = SelsaRen.Common.Logging.Logger;
using SelsaRen.Common.UI;
using SelsaRen.Common.UI.Classes;
using SelsaRen.Common.UI.Forms;
using SelsaRen.Enforce.Gui.UserControls;
using SelsaRen.Enforce.Gui.Utils;
using SelsaRen.Enforce.Gui.Properties;
using SelsaRen.Enforce.Model;

using XtraGridEx = DevExpress.XtraGrid;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraLayout;
using DevExpress.XtraEditors.Controls;

namespace SelsaRen.Enforce.Gui
{
	public partial class MainFormDevX : DevExpress.XtraBars.Ribbon.RibbonForm
	{
		/// <summary>
		/// Built once when the form is constructed. SaveLayout and LoadLayout both read and write
		/// this same XML file under the application's local data folder.
		/// </summary>
		private string LayoutSavePath = FileSystem.Instance.AppLocalAppData + @"\LayoutSave.xml";

		private string SQLServerInstanceName = string.Empty;
		private string DatabaseName = string.Empty;
		private string SQLScriptPath = string.Empty;
		private string Username = string.Empty;
		private string Password = string.Empty;

		private string initialDirectory;

		List<EnforceRulePrincipal> CategoryRules = new List<EnforceRulePrincipal>();
		private string scriptPath;
		private string ActiveNode = string.Empty;

		public string CurrentSessionLastExportFolder = string.Empty;
		public string CurrentSessionLastImportFolder = string.Empty;
		public string CurrentSessionLastRulesetExportFolder = string.Empty;
		/// <summary>
		/// Starts at Controller.NEW_ID, so no result set is current until one is assigned.
		/// </summary>
		private int currentResultsetId = Controller.NEW_ID;

		public MainFormDevX()
		{
			InitializeComponent();

			// Set MinimumSize in code to please web installers
			MinimumSize = new Size(960, 715);
			Logger.Info("Starting SelsaRen Enforce");


			Theming.ApplyThemes(dc.Options);
			initialDirectory = dc.Options.RulebasesFolder.ConfigValue;

			// Created here so that both ignore lists are empty rather than null from the start.
			ignoredResults = new List<IgnoreResultItem>();
			ignoredObjectNames = new List<string>();

			GuiHelper.ChangeGroupHeader();
		}


		#region protected/public properties
		/// <summary>
		/// Resolves Controller.Instance on every access, so this form and its Controller property
		/// always see the current singleton and never hold a copy of their own.
		/// </summary>
		protected Controller dc
		{
			get
			{
				return Controller.Instance;
			}
		}

		public Controller Controller
		{
			get
			{
				return dc;
			}
		}
		#endregion	

		#region private methods
		/// <summary>
		/// Any exception is caught and only logged at Info level. If SaveLayoutToXml throws, the
		/// maximize flag and SaveOptions are skipped, because they come after it in the same try
		/// block.
		/// </summary>
		internal void SaveLayout()
		{
			try
			{
				layoutControl1.SaveLayoutToXml(LayoutSavePath);
				// Stores true only for Maximized. A window in Normal or Minimized state stores
				// false.
				dc.Options.MaximizeMainWindow.ConfigValue = WindowState == FormWindowState.Maximized ? true : false;
				dc.SaveOptions();
			}
			catch
			{
				Logger.Info("Save layout failed");
			}
		}

		/// <summary>
		/// A missing or unreadable layout file is only logged. The layout then stays as the
		/// designer built it.
		/// </summary>
		internal void LoadLayout()
		{
			try
			{
				layoutControl1.RestoreLayoutFromXml(LayoutSavePath);
			}
			catch
			{
				Logger.Info("Loading layout failed");
			}
		}

		#endregion

		#region overriden methods
		protected override DevExpress.Skins.XtraForm.FormPainter CreateFormBorderPainter()
		{
			return new MainRibbonFormPainter(this, DevExpress.LookAndFeel.UserLookAndFeel.Default);
		}

		/// <summary>
		/// The order matters. The layout is restored before the control setup below, so the
		/// visibility changes made afterwards take precedence over whatever the saved XML
		/// contained.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			using (new WaitingOperation(this))
			{
				base.OnLoad(e);

				LoadLayout();

				// A window restored in the minimized state would not be visible to the user, so it
				// is forced to maximized.
				if (WindowState == FormWindowState.Minimized)
					WindowState = FormWindowState.Maximized;

                // The rules view receives this form before the controller is initialized.
                usrRules.Initialize(this);
                dc.Initialize();

				HideMainControls(true);

				SetIcons();

				usrObjectTypes.ObjectTypeContextMenu = cmnuContextType;
				usrObjectTypes.RulebaseContextMenu = cmnuRulebaseInExplorer;
				usrRules.ResultDetails = usrResult;
                // The result-details panel and its splitter always start hidden, whatever the
                // restored layout says. dc_OnResultsetItem later toggles them through the
                // barResultDetails command.
                layoutControlItem3.Visibility = splitterItem1.Visibility = LayoutVisibility.Never;

				UpdateLastOpenedProjectsInMenu();

				// The saved maximize preference from the options is applied after the layout has
				// been restored.
				if (dc.Options.MaximizeMainWindow.ConfigValue)
					WindowState = FormWindowState.Maximized;

				// Handlers are attached only after dc.Initialize() has run. Any controller events
				// raised during initialization therefore reach no handler in this form.
				AddEventHandlers();

				Visible = true;
				// The status bar is filled once here, because no controller event may have fired
				// yet.
				SwitchControls();

				barRuleExplorer.Checked = true;

				CurrentSessionLastExportFolder = dc.Options.ExportFolder.RunningValue;
				CurrentSessionLastImportFolder = dc.Options.ImportFolder.RunningValue;

				// Appends a fixed subfolder to the export folder. For example, an export folder of
				// "C:\Out" gives "C:\Out\Export\".
				CurrentSessionLastRulesetExportFolder = CurrentSessionLastExportFolder + "\\Export\\";
				EnforceApplicationObject.ShowDefaultSchemaQualification = dc.Options.ShowDefaultQualification.ConfigValue;
			}

			// The startup project is opened after the waiting cursor from the load sequence has
			// been disposed, so OpenProject runs on a fully initialized form.
			if (!string.IsNullOrEmpty(Program.StartupProjectName))
			{
				OpenProject(Program.StartupProjectName);
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
		}

		/// <summary>
		/// On Cancel the close is aborted before base.OnClosing runs, so the form stays open. On No
		/// the unsaved rule set is dropped silently. On Yes ShowProjectSave(false) runs, and the
		/// close continues even though its outcome is not checked here.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{

			if (dc.Project.IsDirty)
			{
				// The prompt joins the question and the note, formatted with the current project
				// name, separated by a blank line.
				string note = string.Format(GuiStrings.SaveRulebaseNote, dc.Project.ProjectName);
				DialogResult result = MetroMessage.Question(this, GuiStrings.SaveRulebaseQuestion + " " + Environment.NewLine + Environment.NewLine + note, MessageBoxButtons.YesNoCancel);
				if (result == DialogResult.Cancel)
				{
					e.Cancel = true;
					return;
				}
				else if (result == DialogResult.Yes)
				{
					using (new WaitingOperation(this))
					{
						ShowProjectSave(false);
					}
				}
			}

			// Reached when the project is not dirty, when the answer is No and when it is Yes. In
			// all of these cases base.OnClosing runs under a waiting cursor.
			using (new WaitingOperation(this))
			{
				base.OnClosing(e);
			}
		}

		#endregion

		/// <summary>
		/// Most controller events below route to SwitchControls. Result-set items, condition edits,
		/// option changes and explorer context changes each get their own handling.
		/// </summary>
		private void AddEventHandlers()
		{

			dc.OnResultsetItem += new EventHandler<ResultsetItemEventArgs>(dc_OnResultsetItem);
			dc.OnCategoryChanged += new EventHandler(dc_OnCategoryChanged);
			dc.OnEnforceRule += new EventHandler<EnforceRuleEventArgs>(dc_OnEnforceRule);
			dc.OnSeverityChanged += new EventHandler(dc_OnSeverityChanged);
			dc.OnServerChanged += new EventHandler<ServerEventArgs>(dc_OnServerChanged);
			dc.OnProjectChanged += new EventHandler(dc_OnProjectChanged);
			dc.OnControllerStateChanged += new EventHandler<ControllerStateEventArgs>(dc_OnControllerStateChanged);
			dc.OnEnforceRuleConditionEdit += new EventHandler<EnforceRuleEventArgs>(dc_OnEnforceRuleConditionEdit);
			dc.OnOptionsChanged += new EventHandler(dc_OptionsChanged);
			usrObjectTypes.ContextChanged += new EventHandler(usrObjectTypes_ObjectTypeChanged);
		}

		/// <summary>
		/// Runs the barResultDetails command only when the panel's visibility does not match the
		/// page. That is the designer page with the panel shown, or any other page with the panel
		/// hidden. The two matching combinations do nothing.
		/// </summary>
		private void dc_OnResultsetItem(object sender, ResultsetItemEventArgs e)
		{
			if (usrRules.IsDesignerPageSelected() && layoutControlItem3.Visible)
			{
				ExecuteCommand(barResultDetails);
				return;
			}


			if (!usrRules.IsDesignerPageSelected() && !layoutControlItem3.Visible)
			{
				ExecuteCommand(barResultDetails);
				return;
			}
		}

		private void dc_OptionsChanged(object sender, EventArgs e)
		{
			UpdateLastOpenedProjectsInMenu();
			usrRules.SetTabColors();
		}

		/// <summary>
		/// The controller may raise this event on a worker thread. BeginInvoke re-posts the same
		/// handler to the UI thread without waiting for it, and the early return keeps
		/// SwitchControls from touching controls off that thread.
		/// </summary>
		private void dc_OnControllerStateChanged(object sender, ControllerStateEventArgs e)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new EventHandler<ControllerStateEventArgs>(dc_OnControllerStateChanged), sender, e);
				return;
			}
			SwitchControls();
		}

		private void dc_OnProjectChanged(object sender, EventArgs e)
		{
			// The options are updated with the new project name before the status bar is refreshed
			// and the tab is renamed.
			dc.Options.ProjectName = dc.Project.Name;
			SwitchControls();
			usrRules.SetNameForTab(dc.Project.Name);
		}

		private void dc_OnServerChanged(object sender, ServerEventArgs e)
		{
			SwitchControls();
		}

		private void dc_OnCategoryChanged(object sender, EventArgs e)
		{
			SwitchControls();
		}

		private void dc_OnSeverityChanged(object sender, EventArgs e)
		{
			SwitchControls();
		}

		private void dc_OnEnforceRule(object sender, EnforceRuleEventArgs e)
		{
			SwitchControls();
		}

		/// <summary>
		/// Opens the rule's condition in a modal ScriptShower. Only an OK result writes the edited
		/// ScriptText back to the rule; any other result leaves the condition unchanged.
		/// </summary>
		private void dc_OnEnforceRuleConditionEdit(object sender, EnforceRuleEventArgs e)
		{
			using (new WaitingOperation(this))
			{
				using (ScriptShower f = new ScriptShower(e.Rule.Condition, null, false, e.Rule.Name, true))
				{
					f.ShowDialog();
					if (f.DialogResult == DialogResult.OK)
						e.Rule.Condition = f.ScriptText;
				}
			}
		}

		/// <summary>
		/// Exposes the data-source status bar item so that code outside this form can set its
		/// caption or glyph.
		/// </summary>
		public BarStaticItem SetDataSourceBar
		{
			get { return statusDataSource; }
		}
		
		/// <summary>
		/// The server caption is the name plus the major.minor version, with square brackets
		/// stripped. For example, a server named "[SRV1]" at version 15.0 shows " SRV1 (15.0)".
		/// With no server, only the caption is blanked; the glyph and visibility keep their
		/// previous values.
		/// </summary>
		internal void FillStatusBarPanels()
		{
			if (dc.Server != null)
			{
				string currentServer = string.Format("{0} ({1}.{2})", dc.Server.Name, dc.Server.Information.Version.Major, dc.Server.Information.Version.Minor);
				statusSever.Caption = " " + currentServer.Replace("[", "").Replace("]", "");
				statusSever.Glyph = Icons.SqlServerConnected.Status();
				statusSever.Visibility = BarItemVisibility.Always;
			}
			else
			{
                statusSever.Caption = "  ";
			}

            // dc.Project is dereferenced without a null check here, so a project must exist
            // whenever this method runs.
            statusProject.Caption = " " + dc.Project.Name;
			statusProject.Glyph = GuiHelper.GetImage("view_object_type");

            // Shows the total rule count alongside the checked (active) and unchecked (inactive)
            // counts.
            statusCount.Caption = " Rules: " + dc.Rules.Count;
            statusActive.Caption = " Checked: " + dc.Rules.ActiveRules.Count;
            StatusInactive.Caption = " Unchecked: " + dc.Rules.InactiveRules.Count;
        }
		
		/// <summary>
		/// Filters the rules grid to the explorer's current context. It then rewrites the first
		/// five context-menu captions using the context name in lower case, so "Tables" gives "Run
		/// all 'tables' rules...". The menu must have at least five item links.
		/// </summary>
		private void usrObjectTypes_ObjectTypeChanged(object sender, EventArgs e)
		{
			usrRules.FilterByType(usrObjectTypes.CurrentContext, usrObjectTypes.IsMainNode);
			if (usrObjectTypes.CurrentContext != null)
			{
				cmnuContextType.ItemLinks[0].Caption = "Run all " + string.Format("'{0}'", usrObjectTypes.CurrentContext.Name.ToLower()) + " rules...";
                cmnuContextType.ItemLinks[1].Caption = "Run checked " + string.Format("'{0}'", usrObjectTypes.CurrentContext.Name.ToLower()) + " rules...";
                cmnuContextType.ItemLinks[2].Caption = "Check " + string.Format("'{0}'", usrObjectTypes.CurrentContext.Name.ToLower()) + " rules";
                cmnuContextType.ItemLinks[3].Caption = "Uncheck " + string.Format("'{0}'", usrObjectTypes.CurrentContext.Name.ToLower()) + " rules";
                cmnuContextType.ItemLinks[4].Caption = "New " + string.Format("'{0}'", usrObjectTypes.CurrentContext.Name.ToLower()) + " rule...";


				// For these five group contexts the "New ... rule" item is hidden. Every other
				// context shows it.
				if (usrObjectTypes.CurrentContext.FullName == "Common statement" ||
						usrObjectTypes.CurrentContext.FullName == "Objects" ||
						usrObjectTypes.CurrentContext.FullName == "Data management" ||
						usrObjectTypes.CurrentContext.FullName == "Execute" ||
						usrObjectTypes.CurrentContext.FullName == "Other"
						)
				{
					cmnuContextType.ItemLinks[4].Visible = false;
				}
				else
				{
					cmnuContextType.ItemLinks[4].Visible = true;
				}
			}
			// Runs even when there is no current context, so the status bar is refreshed either
			// way.
			SwitchControls();
		}

		/// <summary>
		/// Each key is applied to every bar item whose name contains it, so the order of the calls
		/// below decides which glyph wins when one key is a substring of another.
		/// </summary>
		private void SetIcons()
		{
			SetCommandIcon("project_new");
			SetCommandIcon("project_open");
			SetCommandIcon("project_edit");
			SetCommandIcon("project_save");

			SetCommandIcon("report_preview");
			SetCommandIcon("report_print");
			SetCommandIcon("report_xml");
			SetCommandIcon("report_html");

			SetCommandIcon("report_trace_log");
			SetCommandIcon("report_fixsql");

			SetCommandIcon("rule_new");
			SetCommandIcon("rule_edit");
			SetCommandIcon("rule_edit_condition");
			SetCommandIcon("rule_del");
			SetCommandIcon("rule_clone2");
			SetCommandIcon("categories");
			SetCommandIcon("severities");
			SetCommandIcon("rule_export");
			SetCommandIcon("rule_import");

			SetCommandIcon("options");
			SetCommandIcon("run_rule");
			SetCommandIcon("run_all");
			SetCommandIcon("run_ctx_type");
			SetCommandIcon("select_all");
			SetCommandIcon("check_selected");
			SetCommandIcon("uncheck_selected");
			SetCommandIcon("check_all");
			SetCommandIcon("uncheck_all");

			SetCommandIcon("ctx_check_all");
			SetCommandIcon("ctx_uncheck_all");
			
			SetCommandIcon("expand_groups");
			SetCommandIcon("collapse_groups");
			SetCommandIcon("group_by");
			SetCommandIcon("multi_col_group");
			SetCommandIcon("multi_col_sort");
			SetCommandIcon("column_chooser");
			SetCommandIcon("filter_row");

			SetCommandIcon("ignore_result");
			SetCommandIcon("ignore_object");
			SetCommandIcon("unignore_result");
			SetCommandIcon("export_ignored");

			SetCommandIcon("edit_result");

			// HELP
			SetCommandIcon("help_contents");
			SetCommandIcon("help_index");
			SetCommandIcon("release_notes");
			SetCommandIcon("check_for_updates");
			SetCommandIcon("activate_product");
			SetCommandIcon("apex_web");
			SetCommandIcon("apex_support");
			SetCommandIcon("apex_news_sqlclient");
			SetCommandIcon("apex_news_sqlprogramming");
			SetCommandIcon("apex_news_sqlserver");
			SetCommandIcon("apex_news_sqltools");
			SetCommandIcon("apex_news_adonet");
			SetCommandIcon("apex_purchase");
			SetCommandIcon("about");

			//Tab Menu
			SetCommandIcon("resultset_close2");
			SetCommandIcon("resultset_close_all2");
			SetCommandIcon("resultset_close_all_except_this1");

			// STATUS
			SetStatusBarIcon("server");
			SetStatusBarIcon("user");
			SetStatusBarIcon("project");
		}

		private void SetStatusBarIcon(string key)
		{
			if (key != "project")
				GuiHelper.GetImage(key);
		}

		/// <summary>
		/// The match is by substring, not by exact name. "check_all" also matches "uncheck_all5",
		/// and "rule_edit" matches "rule_edit_condition1". The later calls in SetIcons
		/// ("uncheck_all", "rule_edit_condition") then overwrite those glyphs with the correct
		/// images.
		/// </summary>
		private void SetCommandIcon(string key)
		{
			foreach (BarItem b in barManager1.Items)
			{
				if (b.Name.Contains(key))
				{
					b.Glyph = GuiHelper.GetImage(key);
				}
			}
		}

		/// <summary>
		/// Every controller event handled here funnels into this method, which refreshes only the
		/// status bar.
		/// </summary>
		private void SwitchControls()
		{
			FillStatusBarPanels();
		}

		/// <summary>
		/// If an ExportRulesForm is open anywhere in the application, its grid is used instead of
		/// the grid from the rules view.
		/// </summary>
		private XtraGridEx.GridControl GetCurrentGrid()
		{
			XtraGridEx.GridControl grid = null;
			ExportRulesForm f = GetExportRulesForm();
			if (f == null)
				grid = usrRules.GetCurrentGrid();
			else
				grid = f.GetExportGrid();
			
			return grid;
		}

		internal void UpdateCommands()
		{
			
			var grid = GetCurrentGrid();
           
            GridView v = usrRules.GetCurrentGrid().MainView as GridView;
            int count = v.GroupCount;
		}

		/// <summary>
		/// Returns the first ExportRulesForm found in Application.OpenForms, or null when none is
		/// open.
		/// </summary>
		private ExportRulesForm GetExportRulesForm()
		{
			ExportRulesForm expForm = null;
			foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
			{
				if (f is ExportRulesForm)
				{
					expForm = (ExportRulesForm)f;
					break;
				}
			}
			return expForm;
		}

		/// <summary>
		/// A shared click handler for bar items. The clicked item is passed to ExecuteCommand
		/// inside a waiting cursor.
		/// </summary>
		private void ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			using (new WaitingOperation(this))
			{
				ExecuteCommand(e.Item);
			}
		}

		/// <summary>
		/// Packs the log files with this form as the owner window.
		/// </summary>
		public void SendLogs()
		{
			LogFilesCollector.PackLogFiles(this, null, null);
		}

		/// <summary>
		/// The two ignore lists are created in the constructor. The other fields here start at
		/// their default values.
		/// </summary>
		private System.Collections.Generic.List<string> ignoredObjectNames;
		private System.Collections.Generic.List<IgnoreResultItem> ignoredResults;
		private bool isRunning;
		private GridView gridView;
		private bool connectDialogCancelled;
		private System.Collections.Generic.List<int> ignoreSelectedRows;
		private Resultset currentResultset;

		private System.ComponentModel.IContainer components;
		private RibbonControl ribbon;
		private RibbonPage rbnHome;
		private RibbonPageGroup ribbonPageGroup1;
		private RibbonStatusBar ribbonStatusBar;
		private RibbonPage rbnView;
		private RibbonPageGroup ribbonPageGroup2;
		private RibbonPage rbnResources;
		private RibbonPageGroup ribbonPageGroup3;
		private RibbonPageGroup ribbonPageGroup4;
		private RibbonPageGroup ribbonPageGroup5;
		private RibbonPageGroup ribbonPageGroup6;
		private BarButtonItem barNew;
		private BarButtonItem barOpen;
		private BarButtonItem barEdit;
		private BarButtonItem barSave;
		private PopupMenu popupSave;
		private BarButtonItem barSaveAs;
		private BarButtonItem barRun;
		private BarButtonItem barAdd;
		private BarButtonItem barEditRule;
		private BarButtonItem barDelete;
		private BarButtonItem barSeverities;
		private BarButtonItem barCategories;
		private BarButtonItem barOptions;
		private BarButtonItem barExmportRule;
		private BarButtonItem barImportRule;
		private BarButtonItem barExportXML;
		private BarButtonItem barExportFixSQL;
		private RibbonPageGroup ribbonPageGroup7;
		private BarButtonItem barOpenTraceLog;
		private BarButtonItem barHTMLReport;
		private RibbonPage rbnAdvanced;
		private RibbonPageGroup rbnPanel;
		private BarButtonItem barClone;
		private BarCheckItem barResultDetails;
		private BarCheckItem barRuleExplorer;
		private BarCheckItem barGroupBy;
		private BarButtonItem barExpand;
		private BarButtonItem barCollapse;
		private BarButtonItem barClear;
		private RibbonPageGroup ribbonPageGroup8;
		private RibbonPageGroup ribbonPageGroup9;
		private BarButtonItem barHelp;
		private BarButtonItem barSendLogs;
		private BarButtonItem barSupportCenter;
		private BarButtonItem barProductPage;
		private BarButtonItem barAbout;
		private BarButtonItem barContactUs;
		private BarButtonItem barGetUpdates;
		private LayoutWrapper layoutControl1;
		private LayoutControlGroup layoutControlGroup1;
		private RulesListView usrRules;
		private RuleExplorerView usrObjectTypes;
		private LayoutControlItem layoutControlItem1;
		private LayoutControlItem layoutControlItem2;
		private ResultItemControl usrResult;
		private LayoutControlItem layoutControlItem3;
		private SplitterItem splitterItem1;
		private SplitterItem splitterItem2;
		private BarStaticItem statusSever;
		private BarStaticItem statusCount;
		private BarStaticItem statusActive;
		private BarStaticItem StatusInactive;
		private BarStaticItem statusProject;
		private BarManager barManager1;
		private PopupMenu cmnuRulebaseInExplorer;
		private PopupMenu cmnuExport;
		private PopupMenu cmnuDesigner;
		private PopupMenu cmnuContextType;
		private PopupMenu cmnuRun;
		private PopupMenu cmnuScriptEdit;
		private PopupMenu cmnuDatabase;
		private PopupMenu cmnuRules;
		/// <summary>
		/// Names in this block start with an icon key used by SetIcons followed by a number, as
		/// with rule_new in rule_new1. Bar items whose names match a key get that key's image
		/// through SetCommandIcon's substring search.
		/// </summary>
		private BarButtonItem project_edit2;
		private BarButtonItem categories2;
		private BarButtonItem severities2;
		private BarButtonItem select_all4;
		private BarButtonItem check_all5;
		private BarButtonItem uncheck_all5;
		private BarButtonItem check_selected4;
		private BarButtonItem uncheck_selected4;
		private BarButtonItem group_by4;
		private BarButtonItem expand_groups4;
		private BarButtonItem collapse_groups4;
		private BarButtonItem run_grid3;
		private BarButtonItem run_rule1;
		private BarButtonItem run_all2;
		private BarButtonItem objtype_designer1;
		private BarButtonItem rule_new1;
		private BarButtonItem rule_clone2;
		private BarButtonItem rule_edit1;
		private BarButtonItem rule_edit_condition1;
		private BarButtonItem rule_del1;
		private BarButtonItem select_all1;
		private BarButtonItem check_all2;
		private BarButtonItem uncheck_all2;
		private BarButtonItem check_selected1;
		private BarButtonItem uncheck_selected1;
		private BarButtonItem group_by2;
		private BarButtonItem expand_groups2;
		private BarButtonItem collapse_groups2;
		private BarButtonItem run_grid1;
		private BarButtonItem run_ctx_type2;
		private BarButtonItem run_checked_objtype_rules1;
		private BarButtonItem ctx_check_all1;
		private BarButtonItem ctx_uncheck_all1;
		private BarButtonItem rule_new_objtype1;
		private BarButtonItem track_back1;
		private BarButtonItem view_ddl1;
		private BarButtonItem report_xml3;
		private BarButtonItem report_fixsql3;
		private BarButtonItem report_trace_log3;
		private BarButtonItem report_html3;
		private BarButtonItem result_summary2;
		private BarButtonItem select_all2;
		private BarButtonItem check_all1;
		private BarButtonItem uncheck_all1;
		private BarButtonItem check_selected2;
		private BarButtonItem uncheck_selected2;
		private BarButtonItem group_by3;
		private BarButtonItem expand_groups1;
		private BarButtonItem collapse_groups1;
		private BarButtonItem run_grid2;
		private BarButtonItem select_all3;
		private BarButtonItem check_all4;
		private BarButtonItem uncheck_all4;
		private BarButtonItem check_selected3;
		private BarButtonItem uncheck_selected3;
		/// <summary>
		/// These tab-menu items match the keys "resultset_close2", "resultset_close_all2" and
		/// "resultset_close_all_except_this1" in SetIcons, which include the trailing numbers.
		/// </summary>
		private BarButtonItem resultset_close2;
		private BarButtonItem resultset_close_all2;
		private BarButtonItem resultset_close_all_except_this1;
		private BarButtonItem barActivate;
		private BarDockControl barDockControlTop;
		private BarDockControl barDockControlBottom;
		private BarDockControl barDockControlLeft;
		private BarDockControl barDockControlRight;
		private BarButtonItem barImportRulebase;
		private BarSubItem RuleSubMenu;
		private BarSubItem barSubItem1;
		private BarSubItem barSubItem2;
		private BarStaticItem statusDataSource;
		private BarSubItem IgnoreBarSubItem;
		private BarButtonItem ignoreResult;
		private BarButtonItem ignoreObject;
		private BarButtonItem unignore;
		private BarAndDockingController barAndDockingController1;
		private BarButtonItem exportIgnored;
		private BarButtonItem barSaveAsBatch;
	
	}
}
