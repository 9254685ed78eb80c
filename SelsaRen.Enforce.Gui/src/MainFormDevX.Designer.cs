using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using SelsaRen.Enforce.Gui.UserControls;
using SelsaRen.Enforce.Gui.Utils;

namespace SelsaRen.Enforce.Gui
{
	partial class MainFormDevX
	{
		/// <summary>
		/// The ribbon, status bar, context menus and the three panels: rule explorer, rules and
		/// result sets, result details. Each bar item's Name is the command key of ExecuteCommand.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.ribbon = new RibbonControl();
			this.ribbonStatusBar = new RibbonStatusBar();
			this.barManager1 = new BarManager(this.components);
			this.barAndDockingController1 = new BarAndDockingController();
			this.rbnHome = new RibbonPage();
			this.rbnView = new RibbonPage();
			this.rbnResources = new RibbonPage();
			this.rbnAdvanced = new RibbonPage();
			this.ribbonPageGroup1 = new RibbonPageGroup();
			this.ribbonPageGroup2 = new RibbonPageGroup();
			this.ribbonPageGroup3 = new RibbonPageGroup();
			this.ribbonPageGroup4 = new RibbonPageGroup();
			this.ribbonPageGroup5 = new RibbonPageGroup();
			this.ribbonPageGroup6 = new RibbonPageGroup();
			this.ribbonPageGroup7 = new RibbonPageGroup();
			this.rbnPanel = new RibbonPageGroup();
			this.ribbonPageGroup8 = new RibbonPageGroup();
			this.ribbonPageGroup9 = new RibbonPageGroup();
			this.barNew = new BarButtonItem();
			this.barOpen = new BarButtonItem();
			this.barEdit = new BarButtonItem();
			this.barSave = new BarButtonItem();
			this.barSaveAs = new BarButtonItem();
			this.barRun = new BarButtonItem();
			this.barAdd = new BarButtonItem();
			this.barEditRule = new BarButtonItem();
			this.barDelete = new BarButtonItem();
			this.barSeverities = new BarButtonItem();
			this.barCategories = new BarButtonItem();
			this.barOptions = new BarButtonItem();
			this.barExmportRule = new BarButtonItem();
			this.barImportRule = new BarButtonItem();
			this.barExportXML = new BarButtonItem();
			this.barExportFixSQL = new BarButtonItem();
			this.barOpenTraceLog = new BarButtonItem();
			this.barHTMLReport = new BarButtonItem();
			this.barClone = new BarButtonItem();
			this.barResultDetails = new BarCheckItem();
			this.barRuleExplorer = new BarCheckItem();
			this.barGroupBy = new BarCheckItem();
			this.barExpand = new BarButtonItem();
			this.barCollapse = new BarButtonItem();
			this.barClear = new BarButtonItem();
			this.barHelp = new BarButtonItem();
			this.barSendLogs = new BarButtonItem();
			this.barSupportCenter = new BarButtonItem();
			this.barProductPage = new BarButtonItem();
			this.barAbout = new BarButtonItem();
			this.barContactUs = new BarButtonItem();
			this.barGetUpdates = new BarButtonItem();
			this.statusSever = new BarStaticItem();
			this.statusCount = new BarStaticItem();
			this.statusActive = new BarStaticItem();
			this.StatusInactive = new BarStaticItem();
			this.statusProject = new BarStaticItem();
			this.project_edit2 = new BarButtonItem();
			this.categories2 = new BarButtonItem();
			this.severities2 = new BarButtonItem();
			this.select_all4 = new BarButtonItem();
			this.check_all5 = new BarButtonItem();
			this.uncheck_all5 = new BarButtonItem();
			this.check_selected4 = new BarButtonItem();
			this.uncheck_selected4 = new BarButtonItem();
			this.group_by4 = new BarButtonItem();
			this.expand_groups4 = new BarButtonItem();
			this.collapse_groups4 = new BarButtonItem();
			this.run_grid3 = new BarButtonItem();
			this.run_rule1 = new BarButtonItem();
			this.run_all2 = new BarButtonItem();
			this.objtype_designer1 = new BarButtonItem();
			this.rule_new1 = new BarButtonItem();
			this.rule_clone2 = new BarButtonItem();
			this.rule_edit1 = new BarButtonItem();
			this.rule_edit_condition1 = new BarButtonItem();
			this.rule_del1 = new BarButtonItem();
			this.select_all1 = new BarButtonItem();
			this.check_all2 = new BarButtonItem();
			this.uncheck_all2 = new BarButtonItem();
			this.check_selected1 = new BarButtonItem();
			this.uncheck_selected1 = new BarButtonItem();
			this.group_by2 = new BarButtonItem();
			this.expand_groups2 = new BarButtonItem();
			this.collapse_groups2 = new BarButtonItem();
			this.run_grid1 = new BarButtonItem();
			this.run_ctx_type2 = new BarButtonItem();
			this.run_checked_objtype_rules1 = new BarButtonItem();
			this.ctx_check_all1 = new BarButtonItem();
			this.ctx_uncheck_all1 = new BarButtonItem();
			this.rule_new_objtype1 = new BarButtonItem();
			this.track_back1 = new BarButtonItem();
			this.view_ddl1 = new BarButtonItem();
			this.report_xml3 = new BarButtonItem();
			this.report_fixsql3 = new BarButtonItem();
			this.report_trace_log3 = new BarButtonItem();
			this.report_html3 = new BarButtonItem();
			this.result_summary2 = new BarButtonItem();
			this.select_all2 = new BarButtonItem();
			this.check_all1 = new BarButtonItem();
			this.uncheck_all1 = new BarButtonItem();
			this.check_selected2 = new BarButtonItem();
			this.uncheck_selected2 = new BarButtonItem();
			this.group_by3 = new BarButtonItem();
			this.expand_groups1 = new BarButtonItem();
			this.collapse_groups1 = new BarButtonItem();
			this.run_grid2 = new BarButtonItem();
			this.select_all3 = new BarButtonItem();
			this.check_all4 = new BarButtonItem();
			this.uncheck_all4 = new BarButtonItem();
			this.check_selected3 = new BarButtonItem();
			this.uncheck_selected3 = new BarButtonItem();
			this.resultset_close2 = new BarButtonItem();
			this.resultset_close_all2 = new BarButtonItem();
			this.resultset_close_all_except_this1 = new BarButtonItem();
			this.barActivate = new BarButtonItem();
			this.barImportRulebase = new BarButtonItem();
			this.RuleSubMenu = new BarSubItem();
			this.barSubItem1 = new BarSubItem();
			this.barSubItem2 = new BarSubItem();
			this.statusDataSource = new BarStaticItem();
			this.IgnoreBarSubItem = new BarSubItem();
			this.ignoreResult = new BarButtonItem();
			this.ignoreObject = new BarButtonItem();
			this.unignore = new BarButtonItem();
			this.exportIgnored = new BarButtonItem();
			this.barSaveAsBatch = new BarButtonItem();
			this.barOpenSqlScript = new BarButtonItem();
			this.barStop = new BarButtonItem();
			this.popupSave = new PopupMenu(this.components);
			this.cmnuRulebaseInExplorer = new PopupMenu(this.components);
			this.cmnuExport = new PopupMenu(this.components);
			this.cmnuDesigner = new PopupMenu(this.components);
			this.cmnuContextType = new PopupMenu(this.components);
			this.cmnuRun = new PopupMenu(this.components);
			this.cmnuScriptEdit = new PopupMenu(this.components);
			this.cmnuDatabase = new PopupMenu(this.components);
			this.cmnuRules = new PopupMenu(this.components);
			this.barDockControlTop = new BarDockControl();
			this.barDockControlBottom = new BarDockControl();
			this.barDockControlLeft = new BarDockControl();
			this.barDockControlRight = new BarDockControl();
			this.layoutControl1 = new LayoutWrapper();
			this.layoutControlGroup1 = new LayoutControlGroup();
			this.layoutControlItem1 = new LayoutControlItem();
			this.layoutControlItem2 = new LayoutControlItem();
			this.layoutControlItem3 = new LayoutControlItem();
			this.splitterItem1 = new SplitterItem();
			this.splitterItem2 = new SplitterItem();
			this.usrObjectTypes = new RuleExplorerView();
			this.usrRules = new RulesListView();
			this.usrResult = new ResultItemControl();
			((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
			this.layoutControl1.SuspendLayout();
			this.SuspendLayout();
			// 
			// barNew
			// 
			this.barNew.Caption = "New";
			this.barNew.Id = 1;
			this.barNew.Name = "barNew";
			// 
			// barOpen
			// 
			this.barOpen.Caption = "Open";
			this.barOpen.Id = 2;
			this.barOpen.Name = "barOpen";
			// 
			// barEdit
			// 
			this.barEdit.Caption = "Properties";
			this.barEdit.Id = 3;
			this.barEdit.Name = "barEdit";
			// 
			// barSave
			// 
			this.barSave.Caption = "Save";
			this.barSave.Id = 4;
			this.barSave.Name = "barSave";
			// 
			// barSaveAs
			// 
			this.barSaveAs.Caption = "Save as...";
			this.barSaveAs.Id = 5;
			this.barSaveAs.Name = "barSaveAs";
			// 
			// barRun
			// 
			this.barRun.Caption = "Run";
			this.barRun.Id = 6;
			this.barRun.Name = "barRun";
			// 
			// barAdd
			// 
			this.barAdd.Caption = "New rule";
			this.barAdd.Id = 7;
			this.barAdd.Name = "barAdd";
			// 
			// barEditRule
			// 
			this.barEditRule.Caption = "Edit rule";
			this.barEditRule.Id = 8;
			this.barEditRule.Name = "barEditRule";
			// 
			// barDelete
			// 
			this.barDelete.Caption = "Delete rule";
			this.barDelete.Id = 9;
			this.barDelete.Name = "barDelete";
			// 
			// barSeverities
			// 
			this.barSeverities.Caption = "Severities";
			this.barSeverities.Id = 10;
			this.barSeverities.Name = "barSeverities";
			// 
			// barCategories
			// 
			this.barCategories.Caption = "Categories";
			this.barCategories.Id = 11;
			this.barCategories.Name = "barCategories";
			// 
			// barOptions
			// 
			this.barOptions.Caption = "Options";
			this.barOptions.Id = 12;
			this.barOptions.Name = "barOptions";
			// 
			// barExmportRule
			// 
			this.barExmportRule.Caption = "Export rules";
			this.barExmportRule.Id = 13;
			this.barExmportRule.Name = "barExmportRule";
			// 
			// barImportRule
			// 
			this.barImportRule.Caption = "Import rules";
			this.barImportRule.Id = 14;
			this.barImportRule.Name = "barImportRule";
			// 
			// barExportXML
			// 
			this.barExportXML.Caption = "XML export";
			this.barExportXML.Id = 15;
			this.barExportXML.Name = "barExportXML";
			// 
			// barExportFixSQL
			// 
			this.barExportFixSQL.Caption = "Fix SQL";
			this.barExportFixSQL.Id = 16;
			this.barExportFixSQL.Name = "barExportFixSQL";
			// 
			// barOpenTraceLog
			// 
			this.barOpenTraceLog.Caption = "Trace log";
			this.barOpenTraceLog.Id = 17;
			this.barOpenTraceLog.Name = "barOpenTraceLog";
			// 
			// barHTMLReport
			// 
			this.barHTMLReport.Caption = "HTML report";
			this.barHTMLReport.Id = 18;
			this.barHTMLReport.Name = "barHTMLReport";
			// 
			// barClone
			// 
			this.barClone.Caption = "Clone rule";
			this.barClone.Id = 19;
			this.barClone.Name = "barClone";
			// 
			// barResultDetails
			// 
			this.barResultDetails.Caption = "Result details";
			this.barResultDetails.Id = 20;
			this.barResultDetails.Name = "barResultDetails";
			// 
			// barRuleExplorer
			// 
			this.barRuleExplorer.Caption = "Rule explorer";
			this.barRuleExplorer.Id = 21;
			this.barRuleExplorer.Name = "barRuleExplorer";
			// 
			// barGroupBy
			// 
			this.barGroupBy.Caption = "Group by";
			this.barGroupBy.Id = 22;
			this.barGroupBy.Name = "barGroupBy";
			// 
			// barExpand
			// 
			this.barExpand.Caption = "Expand groups";
			this.barExpand.Id = 23;
			this.barExpand.Name = "barExpand";
			// 
			// barCollapse
			// 
			this.barCollapse.Caption = "Collapse groups";
			this.barCollapse.Id = 24;
			this.barCollapse.Name = "barCollapse";
			// 
			// barClear
			// 
			this.barClear.Caption = "Clear grouping";
			this.barClear.Id = 25;
			this.barClear.Name = "barClear";
			// 
			// barHelp
			// 
			this.barHelp.Caption = "Help";
			this.barHelp.Id = 26;
			this.barHelp.Name = "barHelp";
			// 
			// barSendLogs
			// 
			this.barSendLogs.Caption = "Send logs";
			this.barSendLogs.Id = 27;
			this.barSendLogs.Name = "barSendLogs";
			// 
			// barSupportCenter
			// 
			this.barSupportCenter.Caption = "Support center";
			this.barSupportCenter.Id = 28;
			this.barSupportCenter.Name = "barSupportCenter";
			// 
			// barProductPage
			// 
			this.barProductPage.Caption = "Product page";
			this.barProductPage.Id = 29;
			this.barProductPage.Name = "barProductPage";
			// 
			// barAbout
			// 
			this.barAbout.Caption = "About";
			this.barAbout.Id = 30;
			this.barAbout.Name = "barAbout";
			// 
			// barContactUs
			// 
			this.barContactUs.Caption = "Contact us";
			this.barContactUs.Id = 31;
			this.barContactUs.Name = "barContactUs";
			// 
			// barGetUpdates
			// 
			this.barGetUpdates.Caption = "Check for updates";
			this.barGetUpdates.Id = 32;
			this.barGetUpdates.Name = "barGetUpdates";
			// 
			// statusSever
			// 
			this.statusSever.Caption = " ";
			this.statusSever.Id = 33;
			this.statusSever.Name = "statusSever";
			// 
			// statusCount
			// 
			this.statusCount.Caption = " ";
			this.statusCount.Id = 34;
			this.statusCount.Name = "statusCount";
			// 
			// statusActive
			// 
			this.statusActive.Caption = " ";
			this.statusActive.Id = 35;
			this.statusActive.Name = "statusActive";
			// 
			// StatusInactive
			// 
			this.StatusInactive.Caption = " ";
			this.StatusInactive.Id = 36;
			this.StatusInactive.Name = "StatusInactive";
			// 
			// statusProject
			// 
			this.statusProject.Caption = " ";
			this.statusProject.Id = 37;
			this.statusProject.Name = "statusProject";
			// 
			// project_edit2
			// 
			this.project_edit2.Caption = "Rulebase properties...";
			this.project_edit2.Id = 38;
			this.project_edit2.Name = "project_edit2";
			// 
			// categories2
			// 
			this.categories2.Caption = "Categories...";
			this.categories2.Id = 39;
			this.categories2.Name = "categories2";
			// 
			// severities2
			// 
			this.severities2.Caption = "Severities...";
			this.severities2.Id = 40;
			this.severities2.Name = "severities2";
			// 
			// select_all4
			// 
			this.select_all4.Caption = "Select all";
			this.select_all4.Id = 41;
			this.select_all4.Name = "select_all4";
			// 
			// check_all5
			// 
			this.check_all5.Caption = "Check all";
			this.check_all5.Id = 42;
			this.check_all5.Name = "check_all5";
			// 
			// uncheck_all5
			// 
			this.uncheck_all5.Caption = "Uncheck all";
			this.uncheck_all5.Id = 43;
			this.uncheck_all5.Name = "uncheck_all5";
			// 
			// check_selected4
			// 
			this.check_selected4.Caption = "Check selected";
			this.check_selected4.Id = 44;
			this.check_selected4.Name = "check_selected4";
			// 
			// uncheck_selected4
			// 
			this.uncheck_selected4.Caption = "Uncheck selected";
			this.uncheck_selected4.Id = 45;
			this.uncheck_selected4.Name = "uncheck_selected4";
			// 
			// group_by4
			// 
			this.group_by4.Caption = "Group by";
			this.group_by4.Id = 46;
			this.group_by4.Name = "group_by4";
			// 
			// expand_groups4
			// 
			this.expand_groups4.Caption = "Expand groups";
			this.expand_groups4.Id = 47;
			this.expand_groups4.Name = "expand_groups4";
			// 
			// collapse_groups4
			// 
			this.collapse_groups4.Caption = "Collapse groups";
			this.collapse_groups4.Id = 48;
			this.collapse_groups4.Name = "collapse_groups4";
			// 
			// run_grid3
			// 
			this.run_grid3.Caption = "Run grid";
			this.run_grid3.Id = 49;
			this.run_grid3.Name = "run_grid3";
			// 
			// run_rule1
			// 
			this.run_rule1.Caption = "Run rule";
			this.run_rule1.Id = 50;
			this.run_rule1.Name = "run_rule1";
			// 
			// run_all2
			// 
			this.run_all2.Caption = "Run checked rules";
			this.run_all2.Id = 51;
			this.run_all2.Name = "run_all2";
			// 
			// objtype_designer1
			// 
			this.objtype_designer1.Caption = "Object type designer";
			this.objtype_designer1.Id = 52;
			this.objtype_designer1.Name = "objtype_designer1";
			// 
			// rule_new1
			// 
			this.rule_new1.Caption = "New rule...";
			this.rule_new1.Id = 53;
			this.rule_new1.Name = "rule_new1";
			// 
			// rule_clone2
			// 
			this.rule_clone2.Caption = "Clone rule";
			this.rule_clone2.Id = 54;
			this.rule_clone2.Name = "rule_clone2";
			// 
			// rule_edit1
			// 
			this.rule_edit1.Caption = "Edit rule...";
			this.rule_edit1.Id = 55;
			this.rule_edit1.Name = "rule_edit1";
			// 
			// rule_edit_condition1
			// 
			this.rule_edit_condition1.Caption = "Edit condition...";
			this.rule_edit_condition1.Id = 56;
			this.rule_edit_condition1.Name = "rule_edit_condition1";
			// 
			// rule_del1
			// 
			this.rule_del1.Caption = "Delete rule";
			this.rule_del1.Id = 57;
			this.rule_del1.Name = "rule_del1";
			// 
			// select_all1
			// 
			this.select_all1.Caption = "Select all";
			this.select_all1.Id = 58;
			this.select_all1.Name = "select_all1";
			// 
			// check_all2
			// 
			this.check_all2.Caption = "Check all";
			this.check_all2.Id = 59;
			this.check_all2.Name = "check_all2";
			// 
			// uncheck_all2
			// 
			this.uncheck_all2.Caption = "Uncheck all";
			this.uncheck_all2.Id = 60;
			this.uncheck_all2.Name = "uncheck_all2";
			// 
			// check_selected1
			// 
			this.check_selected1.Caption = "Check selected";
			this.check_selected1.Id = 61;
			this.check_selected1.Name = "check_selected1";
			// 
			// uncheck_selected1
			// 
			this.uncheck_selected1.Caption = "Uncheck selected";
			this.uncheck_selected1.Id = 62;
			this.uncheck_selected1.Name = "uncheck_selected1";
			// 
			// group_by2
			// 
			this.group_by2.Caption = "Group by";
			this.group_by2.Id = 63;
			this.group_by2.Name = "group_by2";
			// 
			// expand_groups2
			// 
			this.expand_groups2.Caption = "Expand groups";
			this.expand_groups2.Id = 64;
			this.expand_groups2.Name = "expand_groups2";
			// 
			// collapse_groups2
			// 
			this.collapse_groups2.Caption = "Collapse groups";
			this.collapse_groups2.Id = 65;
			this.collapse_groups2.Name = "collapse_groups2";
			// 
			// run_grid1
			// 
			this.run_grid1.Caption = "Run grid";
			this.run_grid1.Id = 66;
			this.run_grid1.Name = "run_grid1";
			// 
			// run_ctx_type2
			// 
			this.run_ctx_type2.Caption = "Run all rules...";
			this.run_ctx_type2.Id = 67;
			this.run_ctx_type2.Name = "run_ctx_type2";
			// 
			// run_checked_objtype_rules1
			// 
			this.run_checked_objtype_rules1.Caption = "Run checked rules...";
			this.run_checked_objtype_rules1.Id = 68;
			this.run_checked_objtype_rules1.Name = "run_checked_objtype_rules1";
			// 
			// ctx_check_all1
			// 
			this.ctx_check_all1.Caption = "Check rules";
			this.ctx_check_all1.Id = 69;
			this.ctx_check_all1.Name = "ctx_check_all1";
			// 
			// ctx_uncheck_all1
			// 
			this.ctx_uncheck_all1.Caption = "Uncheck rules";
			this.ctx_uncheck_all1.Id = 70;
			this.ctx_uncheck_all1.Name = "ctx_uncheck_all1";
			// 
			// rule_new_objtype1
			// 
			this.rule_new_objtype1.Caption = "New rule...";
			this.rule_new_objtype1.Id = 71;
			this.rule_new_objtype1.Name = "rule_new_objtype1";
			// 
			// track_back1
			// 
			this.track_back1.Caption = "Go to rule";
			this.track_back1.Id = 72;
			this.track_back1.Name = "track_back1";
			// 
			// view_ddl1
			// 
			this.view_ddl1.Caption = "View DDL";
			this.view_ddl1.Id = 73;
			this.view_ddl1.Name = "view_ddl1";
			// 
			// report_xml3
			// 
			this.report_xml3.Caption = "XML export...";
			this.report_xml3.Id = 74;
			this.report_xml3.Name = "report_xml3";
			// 
			// report_fixsql3
			// 
			this.report_fixsql3.Caption = "Fix SQL...";
			this.report_fixsql3.Id = 75;
			this.report_fixsql3.Name = "report_fixsql3";
			// 
			// report_trace_log3
			// 
			this.report_trace_log3.Caption = "Trace log";
			this.report_trace_log3.Id = 76;
			this.report_trace_log3.Name = "report_trace_log3";
			// 
			// report_html3
			// 
			this.report_html3.Caption = "HTML report...";
			this.report_html3.Id = 77;
			this.report_html3.Name = "report_html3";
			// 
			// result_summary2
			// 
			this.result_summary2.Caption = "Summary";
			this.result_summary2.Id = 78;
			this.result_summary2.Name = "result_summary2";
			// 
			// select_all2
			// 
			this.select_all2.Caption = "Select all";
			this.select_all2.Id = 79;
			this.select_all2.Name = "select_all2";
			// 
			// check_all1
			// 
			this.check_all1.Caption = "Check all";
			this.check_all1.Id = 80;
			this.check_all1.Name = "check_all1";
			// 
			// uncheck_all1
			// 
			this.uncheck_all1.Caption = "Uncheck all";
			this.uncheck_all1.Id = 81;
			this.uncheck_all1.Name = "uncheck_all1";
			// 
			// check_selected2
			// 
			this.check_selected2.Caption = "Check selected";
			this.check_selected2.Id = 82;
			this.check_selected2.Name = "check_selected2";
			// 
			// uncheck_selected2
			// 
			this.uncheck_selected2.Caption = "Uncheck selected";
			this.uncheck_selected2.Id = 83;
			this.uncheck_selected2.Name = "uncheck_selected2";
			// 
			// group_by3
			// 
			this.group_by3.Caption = "Group by";
			this.group_by3.Id = 84;
			this.group_by3.Name = "group_by3";
			// 
			// expand_groups1
			// 
			this.expand_groups1.Caption = "Expand groups";
			this.expand_groups1.Id = 85;
			this.expand_groups1.Name = "expand_groups1";
			// 
			// collapse_groups1
			// 
			this.collapse_groups1.Caption = "Collapse groups";
			this.collapse_groups1.Id = 86;
			this.collapse_groups1.Name = "collapse_groups1";
			// 
			// run_grid2
			// 
			this.run_grid2.Caption = "Run grid";
			this.run_grid2.Id = 87;
			this.run_grid2.Name = "run_grid2";
			// 
			// select_all3
			// 
			this.select_all3.Caption = "Select all";
			this.select_all3.Id = 88;
			this.select_all3.Name = "select_all3";
			// 
			// check_all4
			// 
			this.check_all4.Caption = "Check all";
			this.check_all4.Id = 89;
			this.check_all4.Name = "check_all4";
			// 
			// uncheck_all4
			// 
			this.uncheck_all4.Caption = "Uncheck all";
			this.uncheck_all4.Id = 90;
			this.uncheck_all4.Name = "uncheck_all4";
			// 
			// check_selected3
			// 
			this.check_selected3.Caption = "Check selected";
			this.check_selected3.Id = 91;
			this.check_selected3.Name = "check_selected3";
			// 
			// uncheck_selected3
			// 
			this.uncheck_selected3.Caption = "Uncheck selected";
			this.uncheck_selected3.Id = 92;
			this.uncheck_selected3.Name = "uncheck_selected3";
			// 
			// resultset_close2
			// 
			this.resultset_close2.Caption = "Close";
			this.resultset_close2.Id = 93;
			this.resultset_close2.Name = "resultset_close2";
			// 
			// resultset_close_all2
			// 
			this.resultset_close_all2.Caption = "Close all";
			this.resultset_close_all2.Id = 94;
			this.resultset_close_all2.Name = "resultset_close_all2";
			// 
			// resultset_close_all_except_this1
			// 
			this.resultset_close_all_except_this1.Caption = "Close all but this";
			this.resultset_close_all_except_this1.Id = 95;
			this.resultset_close_all_except_this1.Name = "resultset_close_all_except_this1";
			// 
			// barActivate
			// 
			this.barActivate.Caption = "Activate";
			this.barActivate.Id = 96;
			this.barActivate.Name = "barActivate";
			// 
			// barImportRulebase
			// 
			this.barImportRulebase.Caption = "Import rulebase";
			this.barImportRulebase.Id = 97;
			this.barImportRulebase.Name = "barImportRulebase";
			// 
			// RuleSubMenu
			// 
			this.RuleSubMenu.Caption = "Reports";
			this.RuleSubMenu.Id = 98;
			this.RuleSubMenu.Name = "RuleSubMenu";
			this.RuleSubMenu.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
			new LinkPersistInfo(this.report_xml3),
			new LinkPersistInfo(this.report_html3),
			new LinkPersistInfo(this.report_fixsql3),
			new LinkPersistInfo(this.report_trace_log3)});
			// 
			// barSubItem1
			// 
			this.barSubItem1.Caption = "Grid";
			this.barSubItem1.Id = 99;
			this.barSubItem1.Name = "barSubItem1";
			this.barSubItem1.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
			new LinkPersistInfo(this.select_all2),
			new LinkPersistInfo(this.group_by2),
			new LinkPersistInfo(this.expand_groups2),
			new LinkPersistInfo(this.collapse_groups2)});
			// 
			// barSubItem2
			// 
			this.barSubItem2.Caption = "Check";
			this.barSubItem2.Id = 100;
			this.barSubItem2.Name = "barSubItem2";
			this.barSubItem2.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
			new LinkPersistInfo(this.check_selected1),
			new LinkPersistInfo(this.uncheck_selected1),
			new LinkPersistInfo(this.check_all2),
			new LinkPersistInfo(this.uncheck_all2)});
			// 
			// statusDataSource
			// 
			this.statusDataSource.Caption = " ";
			this.statusDataSource.Id = 101;
			this.statusDataSource.Name = "statusDataSource";
			// 
			// IgnoreBarSubItem
			// 
			this.IgnoreBarSubItem.Caption = "Ignore";
			this.IgnoreBarSubItem.Id = 102;
			this.IgnoreBarSubItem.Name = "IgnoreBarSubItem";
			this.IgnoreBarSubItem.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
			new LinkPersistInfo(this.ignoreObject),
			new LinkPersistInfo(this.exportIgnored)});
			// 
			// ignoreResult
			// 
			this.ignoreResult.Caption = "Ignore result";
			this.ignoreResult.Id = 103;
			this.ignoreResult.Name = "ignore_result";
			// 
			// ignoreObject
			// 
			this.ignoreObject.Caption = "Ignore object";
			this.ignoreObject.Id = 104;
			this.ignoreObject.Name = "ignore_object";
			// 
			// unignore
			// 
			this.unignore.Caption = "Unignore result";
			this.unignore.Id = 105;
			this.unignore.Name = "unignore_result";
			// 
			// exportIgnored
			// 
			this.exportIgnored.Caption = "Export ignored";
			this.exportIgnored.Id = 106;
			this.exportIgnored.Name = "exportIgnored";
			// 
			// barSaveAsBatch
			// 
			this.barSaveAsBatch.Caption = "Save as batch file...";
			this.barSaveAsBatch.Id = 107;
			this.barSaveAsBatch.Name = "barSaveAsBatch";
			// 
			// barOpenSqlScript
			// 
			this.barOpenSqlScript.Caption = "Open SQL script...";
			this.barOpenSqlScript.Glyph = GuiHelper.GetImage(GuiHelper.OPEN_SQL_SCRIPT);
			this.barOpenSqlScript.Id = 108;
			this.barOpenSqlScript.Name = GuiHelper.OPEN_SQL_SCRIPT;
			// 
			// barStop
			// 
			this.barStop.Caption = "Stop";
			this.barStop.Glyph = GuiHelper.GetImage(GuiHelper.RUN_STOP);
			this.barStop.Id = 109;
			this.barStop.Name = GuiHelper.RUN_STOP;
			// 
			// ribbon
			// 
			this.ribbon.Controller = this.barAndDockingController1;
			this.ribbon.Items.AddRange(new BarItem[] {
			this.barNew,
			this.barOpen,
			this.barEdit,
			this.barSave,
			this.barSaveAs,
			this.barRun,
			this.barAdd,
			this.barEditRule,
			this.barDelete,
			this.barSeverities,
			this.barCategories,
			this.barOptions,
			this.barExmportRule,
			this.barImportRule,
			this.barExportXML,
			this.barExportFixSQL,
			this.barOpenTraceLog,
			this.barHTMLReport,
			this.barClone,
			this.barResultDetails,
			this.barRuleExplorer,
			this.barGroupBy,
			this.barExpand,
			this.barCollapse,
			this.barClear,
			this.barHelp,
			this.barSendLogs,
			this.barSupportCenter,
			this.barProductPage,
			this.barAbout,
			this.barContactUs,
			this.barGetUpdates,
			this.statusSever,
			this.statusCount,
			this.statusActive,
			this.StatusInactive,
			this.statusProject,
			this.barActivate,
			this.barImportRulebase,
			this.statusDataSource,
			this.barSaveAsBatch,
			this.barOpenSqlScript,
			this.barStop});
			this.ribbon.MaxItemId = 110;
			this.ribbon.Name = "ribbon";
			this.ribbon.Pages.AddRange(new RibbonPage[] {
			this.rbnHome,
			this.rbnView,
			this.rbnResources,
			this.rbnAdvanced});
			this.ribbon.StatusBar = this.ribbonStatusBar;
			this.ribbon.ItemClick += new ItemClickEventHandler(this.ItemClick);
			this.ribbon.ShowCustomizationMenu += new RibbonCustomizationMenuEventHandler(this.ribbon_ShowCustomizationMenu);
			// 
			// rbnHome
			// 
			this.rbnHome.Groups.AddRange(new RibbonPageGroup[] {
			this.ribbonPageGroup1,
			this.ribbonPageGroup7});
			this.rbnHome.Name = "rbnHome";
			this.rbnHome.Text = "Home";
			// 
			// ribbonPageGroup1
			// 
			this.ribbonPageGroup1.ItemLinks.Add(this.barNew);
			this.ribbonPageGroup1.ItemLinks.Add(this.barOpen);
			this.ribbonPageGroup1.ItemLinks.Add(this.barEdit);
			this.ribbonPageGroup1.ItemLinks.Add(this.barSave);
			this.ribbonPageGroup1.ItemLinks.Add(this.barSaveAs);
			this.ribbonPageGroup1.ItemLinks.Add(this.barSaveAsBatch);
			this.ribbonPageGroup1.ItemLinks.Add(this.barImportRulebase);
			this.ribbonPageGroup1.Name = "ribbonPageGroup1";
			this.ribbonPageGroup1.Text = "Rulebase";
			// 
			// ribbonPageGroup7
			// 
			this.ribbonPageGroup7.ItemLinks.Add(this.barOpenSqlScript);
			this.ribbonPageGroup7.ItemLinks.Add(this.barRun);
			this.ribbonPageGroup7.ItemLinks.Add(this.barStop);
			this.ribbonPageGroup7.ItemLinks.Add(this.barHTMLReport);
			this.ribbonPageGroup7.ItemLinks.Add(this.barExportXML);
			this.ribbonPageGroup7.ItemLinks.Add(this.barExportFixSQL);
			this.ribbonPageGroup7.ItemLinks.Add(this.barOpenTraceLog);
			this.ribbonPageGroup7.Name = "ribbonPageGroup7";
			this.ribbonPageGroup7.Text = "Run";
			// 
			// rbnView
			// 
			this.rbnView.Groups.AddRange(new RibbonPageGroup[] {
			this.ribbonPageGroup2,
			this.rbnPanel});
			this.rbnView.Name = "rbnView";
			this.rbnView.Text = "View";
			// 
			// ribbonPageGroup2
			// 
			this.ribbonPageGroup2.ItemLinks.Add(this.barGroupBy);
			this.ribbonPageGroup2.ItemLinks.Add(this.barExpand);
			this.ribbonPageGroup2.ItemLinks.Add(this.barCollapse);
			this.ribbonPageGroup2.ItemLinks.Add(this.barClear);
			this.ribbonPageGroup2.Name = "ribbonPageGroup2";
			this.ribbonPageGroup2.Text = "Grid";
			// 
			// rbnPanel
			// 
			this.rbnPanel.ItemLinks.Add(this.barRuleExplorer);
			this.rbnPanel.ItemLinks.Add(this.barResultDetails);
			this.rbnPanel.Name = "rbnPanel";
			this.rbnPanel.Text = "Panels";
			// 
			// rbnResources
			// 
			this.rbnResources.Groups.AddRange(new RibbonPageGroup[] {
			this.ribbonPageGroup3,
			this.ribbonPageGroup4,
			this.ribbonPageGroup5,
			this.ribbonPageGroup6});
			this.rbnResources.Name = "rbnResources";
			this.rbnResources.Text = "Rules";
			// 
			// ribbonPageGroup3
			// 
			this.ribbonPageGroup3.ItemLinks.Add(this.barAdd);
			this.ribbonPageGroup3.ItemLinks.Add(this.barEditRule);
			this.ribbonPageGroup3.ItemLinks.Add(this.barClone);
			this.ribbonPageGroup3.ItemLinks.Add(this.barDelete);
			this.ribbonPageGroup3.Name = "ribbonPageGroup3";
			this.ribbonPageGroup3.Text = "Rules";
			// 
			// ribbonPageGroup4
			// 
			this.ribbonPageGroup4.ItemLinks.Add(this.barCategories);
			this.ribbonPageGroup4.ItemLinks.Add(this.barSeverities);
			this.ribbonPageGroup4.Name = "ribbonPageGroup4";
			this.ribbonPageGroup4.Text = "Resources";
			// 
			// ribbonPageGroup5
			// 
			this.ribbonPageGroup5.ItemLinks.Add(this.barExmportRule);
			this.ribbonPageGroup5.ItemLinks.Add(this.barImportRule);
			this.ribbonPageGroup5.Name = "ribbonPageGroup5";
			this.ribbonPageGroup5.Text = "Exchange";
			// 
			// ribbonPageGroup6
			// 
			this.ribbonPageGroup6.ItemLinks.Add(this.barOptions);
			this.ribbonPageGroup6.Name = "ribbonPageGroup6";
			this.ribbonPageGroup6.Text = "Settings";
			// 
			// rbnAdvanced
			// 
			this.rbnAdvanced.Groups.AddRange(new RibbonPageGroup[] {
			this.ribbonPageGroup8,
			this.ribbonPageGroup9});
			this.rbnAdvanced.Name = "rbnAdvanced";
			this.rbnAdvanced.Text = "Help";
			// 
			// ribbonPageGroup8
			// 
			this.ribbonPageGroup8.ItemLinks.Add(this.barHelp);
			this.ribbonPageGroup8.ItemLinks.Add(this.barSupportCenter);
			this.ribbonPageGroup8.ItemLinks.Add(this.barProductPage);
			this.ribbonPageGroup8.ItemLinks.Add(this.barContactUs);
			this.ribbonPageGroup8.ItemLinks.Add(this.barSendLogs);
			this.ribbonPageGroup8.Name = "ribbonPageGroup8";
			this.ribbonPageGroup8.Text = "Help";
			// 
			// ribbonPageGroup9
			// 
			this.ribbonPageGroup9.ItemLinks.Add(this.barGetUpdates);
			this.ribbonPageGroup9.ItemLinks.Add(this.barActivate);
			this.ribbonPageGroup9.ItemLinks.Add(this.barAbout);
			this.ribbonPageGroup9.Name = "ribbonPageGroup9";
			this.ribbonPageGroup9.Text = "Product";
			// 
			// ribbonStatusBar
			// 
			this.ribbonStatusBar.ItemLinks.Add(this.statusSever);
			this.ribbonStatusBar.ItemLinks.Add(this.statusProject);
			this.ribbonStatusBar.ItemLinks.Add(this.statusCount);
			this.ribbonStatusBar.ItemLinks.Add(this.statusActive);
			this.ribbonStatusBar.ItemLinks.Add(this.StatusInactive);
			this.ribbonStatusBar.ItemLinks.Add(this.statusDataSource);
			this.ribbonStatusBar.Name = "ribbonStatusBar";
			this.ribbonStatusBar.Ribbon = this.ribbon;
			// 
			// barManager1
			// 
			this.barManager1.DockControls.Add(this.barDockControlTop);
			this.barManager1.DockControls.Add(this.barDockControlBottom);
			this.barManager1.DockControls.Add(this.barDockControlLeft);
			this.barManager1.DockControls.Add(this.barDockControlRight);
			this.barManager1.Controller = this.barAndDockingController1;
			this.barManager1.Form = this;
			this.barManager1.Items.AddRange(new BarItem[] {
			this.project_edit2,
			this.categories2,
			this.severities2,
			this.select_all4,
			this.check_all5,
			this.uncheck_all5,
			this.check_selected4,
			this.uncheck_selected4,
			this.group_by4,
			this.expand_groups4,
			this.collapse_groups4,
			this.run_grid3,
			this.run_rule1,
			this.run_all2,
			this.objtype_designer1,
			this.rule_new1,
			this.rule_clone2,
			this.rule_edit1,
			this.rule_edit_condition1,
			this.rule_del1,
			this.select_all1,
			this.check_all2,
			this.uncheck_all2,
			this.check_selected1,
			this.uncheck_selected1,
			this.group_by2,
			this.expand_groups2,
			this.collapse_groups2,
			this.run_grid1,
			this.run_ctx_type2,
			this.run_checked_objtype_rules1,
			this.ctx_check_all1,
			this.ctx_uncheck_all1,
			this.rule_new_objtype1,
			this.track_back1,
			this.view_ddl1,
			this.report_xml3,
			this.report_fixsql3,
			this.report_trace_log3,
			this.report_html3,
			this.result_summary2,
			this.select_all2,
			this.check_all1,
			this.uncheck_all1,
			this.check_selected2,
			this.uncheck_selected2,
			this.group_by3,
			this.expand_groups1,
			this.collapse_groups1,
			this.run_grid2,
			this.select_all3,
			this.check_all4,
			this.uncheck_all4,
			this.check_selected3,
			this.uncheck_selected3,
			this.resultset_close2,
			this.resultset_close_all2,
			this.resultset_close_all_except_this1,
			this.RuleSubMenu,
			this.barSubItem1,
			this.barSubItem2,
			this.IgnoreBarSubItem,
			this.ignoreResult,
			this.ignoreObject,
			this.unignore,
			this.exportIgnored});
			this.barManager1.MaxItemId = 108;
			this.barManager1.ItemClick += new ItemClickEventHandler(this.ItemClick);
			// 
			// barDockControlTop
			// 
			this.barDockControlTop.Manager = this.barManager1;
			this.barDockControlTop.Name = "barDockControlTop";
			// 
			// barDockControlBottom
			// 
			this.barDockControlBottom.Manager = this.barManager1;
			this.barDockControlBottom.Name = "barDockControlBottom";
			// 
			// barDockControlLeft
			// 
			this.barDockControlLeft.Manager = this.barManager1;
			this.barDockControlLeft.Name = "barDockControlLeft";
			// 
			// barDockControlRight
			// 
			this.barDockControlRight.Manager = this.barManager1;
			this.barDockControlRight.Name = "barDockControlRight";
			// 
			// popupSave
			// 
			this.popupSave.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
			new LinkPersistInfo(this.barSaveAs),
			new LinkPersistInfo(this.barSaveAsBatch)});
			this.popupSave.Manager = this.barManager1;
			this.popupSave.Name = "popupSave";
			// 
			// cmnuRulebaseInExplorer
			// 
			this.cmnuRulebaseInExplorer.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
			new LinkPersistInfo(this.project_edit2),
			new LinkPersistInfo(this.categories2),
			new LinkPersistInfo(this.severities2)});
			this.cmnuRulebaseInExplorer.Manager = this.barManager1;
			this.cmnuRulebaseInExplorer.Name = "cmnuRulebaseInExplorer";
			// 
			// cmnuExport
			// 
			this.cmnuExport.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
			new LinkPersistInfo(this.select_all4),
			new LinkPersistInfo(this.check_all5),
			new LinkPersistInfo(this.uncheck_all5),
			new LinkPersistInfo(this.check_selected4),
			new LinkPersistInfo(this.uncheck_selected4),
			new LinkPersistInfo(this.group_by4),
			new LinkPersistInfo(this.expand_groups4),
			new LinkPersistInfo(this.collapse_groups4),
			new LinkPersistInfo(this.run_grid3)});
			this.cmnuExport.Manager = this.barManager1;
			this.cmnuExport.Name = "cmnuExport";
			// 
			// cmnuDesigner
			// 
			this.cmnuDesigner.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
			new LinkPersistInfo(this.run_rule1),
			new LinkPersistInfo(this.run_all2),
			new LinkPersistInfo(this.rule_new1),
			new LinkPersistInfo(this.rule_clone2),
			new LinkPersistInfo(this.rule_edit1),
			new LinkPersistInfo(this.rule_edit_condition1),
			new LinkPersistInfo(this.rule_del1),
			new LinkPersistInfo(this.barSubItem1),
			new LinkPersistInfo(this.barSubItem2)});
			this.cmnuDesigner.Manager = this.barManager1;
			this.cmnuDesigner.Name = "cmnuDesigner";
			// 
			// cmnuContextType
			// 
			this.cmnuContextType.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
			new LinkPersistInfo(this.run_ctx_type2),
			new LinkPersistInfo(this.run_checked_objtype_rules1),
			new LinkPersistInfo(this.ctx_check_all1),
			new LinkPersistInfo(this.ctx_uncheck_all1),
			new LinkPersistInfo(this.rule_new_objtype1),
			new LinkPersistInfo(this.objtype_designer1)});
			this.cmnuContextType.Manager = this.barManager1;
			this.cmnuContextType.Name = "cmnuContextType";
			// 
			// cmnuRun
			// 
			this.cmnuRun.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
			new LinkPersistInfo(this.track_back1),
			new LinkPersistInfo(this.view_ddl1),
			new LinkPersistInfo(this.result_summary2),
			new LinkPersistInfo(this.IgnoreBarSubItem),
			new LinkPersistInfo(this.ignoreResult),
			new LinkPersistInfo(this.unignore),
			new LinkPersistInfo(this.RuleSubMenu),
			new LinkPersistInfo(this.resultset_close2),
			new LinkPersistInfo(this.resultset_close_all2),
			new LinkPersistInfo(this.resultset_close_all_except_this1)});
			this.cmnuRun.Manager = this.barManager1;
			this.cmnuRun.Name = "cmnuRun";
			// 
			// cmnuScriptEdit
			// 
			this.cmnuScriptEdit.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
			new LinkPersistInfo(this.select_all3),
			new LinkPersistInfo(this.check_all4),
			new LinkPersistInfo(this.uncheck_all4),
			new LinkPersistInfo(this.check_selected3),
			new LinkPersistInfo(this.uncheck_selected3),
			new LinkPersistInfo(this.run_grid2)});
			this.cmnuScriptEdit.Manager = this.barManager1;
			this.cmnuScriptEdit.Name = "cmnuScriptEdit";
			// 
			// cmnuDatabase
			// 
			this.cmnuDatabase.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
			new LinkPersistInfo(this.select_all1),
			new LinkPersistInfo(this.check_all1),
			new LinkPersistInfo(this.uncheck_all1),
			new LinkPersistInfo(this.check_selected2),
			new LinkPersistInfo(this.uncheck_selected2),
			new LinkPersistInfo(this.group_by3),
			new LinkPersistInfo(this.expand_groups1),
			new LinkPersistInfo(this.collapse_groups1),
			new LinkPersistInfo(this.run_grid1)});
			this.cmnuDatabase.Manager = this.barManager1;
			this.cmnuDatabase.Name = "cmnuDatabase";
			// 
			// cmnuRules
			// 
			this.cmnuRules.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
			new LinkPersistInfo(this.select_all2),
			new LinkPersistInfo(this.check_selected1),
			new LinkPersistInfo(this.uncheck_selected1),
			new LinkPersistInfo(this.check_all2),
			new LinkPersistInfo(this.uncheck_all2),
			new LinkPersistInfo(this.group_by2),
			new LinkPersistInfo(this.expand_groups2),
			new LinkPersistInfo(this.collapse_groups2)});
			this.cmnuRules.Manager = this.barManager1;
			this.cmnuRules.Name = "cmnuRules";
			// 
			// layoutControl1
			// 
			this.layoutControl1.AllowCustomization = false;
			this.layoutControl1.Controls.Add(this.usrObjectTypes);
			this.layoutControl1.Controls.Add(this.usrRules);
			this.layoutControl1.Controls.Add(this.usrResult);
			this.layoutControl1.Dock = DockStyle.Fill;
			this.layoutControl1.Name = "layoutControl1";
			this.layoutControl1.Root = this.layoutControlGroup1;
			this.layoutControl1.Size = new Size(1240, 560);
			// 
			// layoutControlGroup1
			// 
			this.layoutControlGroup1.GroupBordersVisible = false;
			this.layoutControlGroup1.Items.AddRange(new BaseLayoutItem[] {
			this.layoutControlItem1,
			this.splitterItem2,
			this.layoutControlItem2,
			this.splitterItem1,
			this.layoutControlItem3});
			this.layoutControlGroup1.Name = "Root";
			this.layoutControlGroup1.Size = new Size(1240, 560);
			this.layoutControlGroup1.TextVisible = false;
			// 
			// layoutControlItem1
			// 
			this.layoutControlItem1.Control = this.usrObjectTypes;
			this.layoutControlItem1.TextVisible = false;
			this.usrObjectTypes.Name = "usrObjectTypes";
			this.layoutControlItem1.Location = new Point(0, 0);
			this.layoutControlItem1.Name = "layoutControlItem1";
			this.layoutControlItem1.Size = new Size(250, 560);
			// 
			// splitterItem2
			// 
			this.splitterItem2.Location = new Point(250, 0);
			this.splitterItem2.Name = "splitterItem2";
			this.splitterItem2.Size = new Size(5, 560);
			// 
			// layoutControlItem2
			// 
			this.layoutControlItem2.Control = this.usrRules;
			this.layoutControlItem2.TextVisible = false;
			this.usrRules.Name = "usrRules";
			this.layoutControlItem2.Location = new Point(255, 0);
			this.layoutControlItem2.Name = "layoutControlItem2";
			this.layoutControlItem2.Size = new Size(700, 560);
			// 
			// splitterItem1
			// 
			this.splitterItem1.Location = new Point(955, 0);
			this.splitterItem1.Name = "splitterItem1";
			this.splitterItem1.Size = new Size(5, 560);
			// 
			// layoutControlItem3
			// 
			this.layoutControlItem3.Control = this.usrResult;
			this.layoutControlItem3.TextVisible = false;
			this.usrResult.Name = "usrResult";
			this.layoutControlItem3.Location = new Point(960, 0);
			this.layoutControlItem3.Name = "layoutControlItem3";
			this.layoutControlItem3.Size = new Size(280, 560);
			// 
			// MainFormDevX
			// 
			this.ClientSize = new Size(1240, 740);
			this.Controls.Add(this.layoutControl1);
			this.Controls.Add(this.ribbonStatusBar);
			this.Controls.Add(this.ribbon);
			this.Controls.Add(this.barDockControlTop);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.KeyPreview = true;
			this.Name = "MainFormDevX";
			this.Ribbon = this.ribbon;
			this.StatusBar = this.ribbonStatusBar;
			this.Text = "SelsaRen Enforce";
			this.FormClosing += new FormClosingEventHandler(this.MainFormDevX_FormClosing);
			this.KeyDown += new KeyEventHandler(this.f1_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
			this.layoutControl1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private BarButtonItem barOpenSqlScript;
		private BarButtonItem barStop;
	}
}
