/*
 * Hosts the result grid control in a form, lets the user ignore or unignore audit results, and
 * saves the ignores to an XML file. A bar manager sends every clicked menu item to ExecuteCommand,
 * which dispatches by item name to ignore rows with a note, ignore whole objects, unignore, show a
 * summary or expand groups. The code reads shared state set through public properties without null
 * checks: selected row indices, the resultset (indexed by item ID), the grid to refresh, per-row
 * ignore entries and wholly ignored object names. An ignore or unignore changes EvalResult on
 * resultset items and these lists, IgnoreDataBind reapplies the lists to the items, and
 * SaveXmlIgnoredRules writes every IgnoredByUser item to IgnoredRules.xml in the configured
 * folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using SelsaRen.Enforce.Gui.Utils;
using SelsaRen.Enforce.Model;
using SelsaRen.Common.UI.Forms;
using SelsaRen.Enforce.SqlMetaData;
using System.Drawing.Imaging;

namespace SelsaRen.Enforce.Gui.AddinForms
{
    public partial class AddinResultForm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Backs IsNewResultset, which starts false and is
        /// reset to false after every completed ignore so the replace prompt only appears before
        /// the first save.
        /// </summary>
        private bool newResultset = false;
        /// <summary>
        /// Indices of the selected rows in the resultset; the ignore and unignore loops skip
        /// negative values.
        /// </summary>
        private List<int> ignoreSelectedRows;
        /// <summary>
        /// Names of objects ignored as a whole: every row with such a name is ignored, whatever its
        /// rule.
        /// </summary>
        private List<string> ignoredObjectNames;
        /// <summary>
        /// Resultset whose items are read and changed by index; the same index space is used for
        /// selected rows and item IDs.
        /// </summary>
        private Resultset currentResultset;
        /// <summary>
        /// Grid that is refreshed after each EvalResult change.
        /// </summary>
        private DevExpress.XtraGrid.Views.Grid.GridView gridView;
        /// <summary>
        /// Per-row ignore entries matched on rule GUID and object name, plus Position, where an
        /// empty Position matches any position.
        /// </summary>
        private List<IgnoreResultItem> ignoredResults;

        private System.ComponentModel.IContainer components = null;
        private SelsaRen.Enforce.Gui.Utils.LayoutWrapper layoutWrapper1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private SelsaRen.Enforce.Gui.AddinControls.AddinResult addinResult1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarSubItem IgnoreBarSubItem;
        private DevExpress.XtraBars.BarButtonItem barResultSummary;
        private DevExpress.XtraBars.BarButtonItem barGroupby;
        private DevExpress.XtraBars.BarButtonItem barExpandGroup;
        private DevExpress.XtraBars.BarButtonItem barCollapsGroup;
        private DevExpress.XtraBars.BarButtonItem barIgnoreResult;
        private DevExpress.XtraBars.BarButtonItem barIgnoreObjects;
        private DevExpress.XtraBars.BarButtonItem barUnignore;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraBars.BarLinkContainerItem barLinkContainerItem1;

        /// <summary>
        /// Controller
        /// </summary>
        protected Controller dc
        {
            get
            {
                // Each access returns the shared Controller.Instance, which supplies the ignore
                // folder option and the server name written to the XML.
                return Controller.Instance;
            }
        }
        /// <summary>
        /// Set or Get value that indicate if loaded result is new/old
        /// </summary>
        public bool IsNewResultset
        {
            set { this.newResultset = value; }
            get { return newResultset; }
        }

        /// <summary>
        /// Set or Get value that indicate ignored results
        /// </summary>
        public List<IgnoreResultItem> KeyValueIgnoredRows
        {
            set { this.ignoredResults = value; }
            get { return ignoredResults; }
        }

        /// <summary>
        /// Dataset are the data from which the user wants to ignore the rows
        /// </summary>
        public List<int> RowsForIgnoreUnignore
        {
            set { this.ignoreSelectedRows = value; }
            get { return ignoreSelectedRows; }
        }

        /// <summary>
        /// Set or Get value of IEnumerable<ResultsetItem> that we have chosen rules for ignore
        /// </summary>
        public Resultset IgnoreRuleFromResultset
        {
            set { this.currentResultset = value; }
            get { return currentResultset; }
        }
        
        /// <summary>
        /// Set or Get value of GridView of DevExpress.XtraGrid.Views.Grid namespace that will be refresh
        /// </summary>
        public DevExpress.XtraGrid.Views.Grid.GridView RefreshGrid
        {
            set { this.gridView = value; }
            get { return gridView; }
        }

        /// <summary>
        /// SqlObjectName that will be ignored
        /// </summary>
        public List<string> ObjectForIgnore
        {
            set { this.ignoredObjectNames = value; }
            get { return ignoredObjectNames; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public AddinResultForm()
        {
            // InitializeComponent also creates the embedded AddinResult and passes it this form.
            InitializeComponent();
        }

        /// <summary>
        /// Executes command.
        /// </summary>
        /// <param name="item"></param>
        private void ExecuteCommand(DevExpress.XtraBars.BarItem item)
        {
            // Dispatch is by item.Name; AddinResult renames the ignore item "ignore_result" or
            // "edit_result" before the popup shows.
            switch(item.Name)
            {
               // Both names open the note dialog through IgnoreResult(true).
               case "ignore_result":
               case "edit_result":
                    IgnoreResult(true);
                    break;
               // Ignores every row of the selected objects, without a note dialog.
               case "barIgnoreObjects":
                    IgnoreResult(false);
                    break;
               // Both unignore names take the same path and save the XML file at once.
               case "unignore_result":
               case "barUnignore":
                    UnignoreSelectedRows(true);
                    break;
               case "barResultSummary":
                    addinResult1.ShowSummaryResults();
                    break;
               case "barExpandGroup":
                    RefreshGrid.ExpandAllGroups();
                    break;
               // barGroupby and barCollapsGroup have no case, so they reach default and do nothing
               // here.
               default:
                    break;
            }
        }

        /// <summary>
        /// Find ignore message for selected rows
        /// </summary>
        /// <returns>String - message</returns>
        private string FindIgnoreMessage()
        {
            // The loop returns on its first pass, so only the first selected row's Notes prefill
            // the dialog; an empty selection gives an empty string.
            foreach (var selectedRow in ignoreSelectedRows)
            {
                var ignoreResult = IgnoreRuleFromResultset[selectedRow];
                return ignoreResult.Notes.ToString();
            }

            return "";
        }

        /// <summary>
        /// Unignore selected rows
        /// </summary>
        private void UnignoreSelectedRows(bool saveXml = true)
        {
            // FIND index of grid row for which an ignore is
            // made and changes its result to SqlMetaData.RunResultScope.NotIgnoredByUser
            foreach (var selectedRow in ignoreSelectedRows)
            {
                // Every non-negative index is used directly as an index into the resultset.
                if (selectedRow < 0)
                    continue;

                // Only the selected row goes back to NotIgnoredByUser; other rows of the same
                // object keep IgnoredByUser here.
                if (IgnoreRuleFromResultset[selectedRow].EvalResult == RunResultScope.IgnoredByUser)
                {
                    IgnoreRuleFromResultset[selectedRow].EvalResult = RunResultScope.NotIgnoredByUser;
                    RefreshGrid.RefreshData();
                }
                var selectedItem = IgnoreRuleFromResultset[selectedRow];
                var objName = selectedItem.SqlObjectName;
                // An object-wide ignore is turned into per-row entries: the name leaves
                // ObjectForIgnore, and every other row of that object whose ID is not among the
                // selected indices gets its own entry. Those rows therefore stay ignored on the
                // next bind and save. For example, if object T has rows 3, 4 and 5 ignored as a
                // whole, unignoring row 4 leaves entries for rows 3 and 5. The new entries carry
                // no Reason.
                if (this.ObjectForIgnore.Contains(objName))
                {
                    this.ObjectForIgnore.Remove(objName);

                    foreach (var item in IgnoreRuleFromResultset)
                    {
                        // The duplicate check uses item's rule and position, the same ones the new
                        // entry takes.
                        if (item.SqlObjectName == objName && !RowsForIgnoreUnignore.Contains(item.ID))
                        {
                            // if item doesn't exists add it
                            if (KeyValueIgnoredRows.FirstOrDefault(r => r.RuleGuid == item.Rule.GUID && r.ObjectName == item.SqlObjectName
                                && (string.IsNullOrEmpty(r.Position) || r.Position == item.GetPositionForItem)) == null)
                            {
                                var ignoreItem = new IgnoreResultItem();
                                ignoreItem.RuleGuid = item.Rule.GUID;
                                ignoreItem.ObjectName = item.SqlObjectName;
                                ignoreItem.Position = item.GetPositionForItem;

                                KeyValueIgnoredRows.Add(ignoreItem);
                            }
                        }
                    }
                }
                else
                {
                    // remove ignored items
                    var ignoredItem = KeyValueIgnoredRows.FirstOrDefault(r => r.RuleGuid == selectedItem.Rule.GUID && r.ObjectName == selectedItem.SqlObjectName
                            && (string.IsNullOrEmpty(r.Position) || r.Position == selectedItem.GetPositionForItem));
                    // Only the first matching entry is removed. An entry with an empty Position
                    // matches any position, so it can be the one removed.
                    if (ignoredItem != null)
                        KeyValueIgnoredRows.Remove(ignoredItem);
                }
            }
            // IgnoreSelectedRows passes false, so its clearing pass writes no file; the ignore
            // then saves once, after the new entries exist.
            if (saveXml)
            {
                SaveXmlIgnoredRules();
            }
        }
        /// <summary>
        /// Save Xml of Ignored rules
        /// </summary>
        private void SaveXmlIgnoredRules()
        {
            // IgnoredRules.xml is appended to the configured folder with a backslash separator.
            var pathIgnoredRules = dc.Options.IgnoredRulesFolder.RunningValue;
            // Both branches save the same export; the first branch only creates the folder first.
            // A failure while creating or writing is shown through MetroMessage.Exception and not
            // rethrown, so callers carry on, including clearing IsNewResultset.
            if(!Directory.Exists(pathIgnoredRules))
            {
                try
                {
                    Directory.CreateDirectory(pathIgnoredRules);
                    pathIgnoredRules += "\\IgnoredRules.xml";
                    ExportIgnoredResultToXml().Save(pathIgnoredRules);
                }
                catch (Exception ex)
                {
                    MetroMessage.Exception(this, ex);
                }
            }
            else
            {
                try
                {
                    pathIgnoredRules += "\\IgnoredRules.xml"; 
                    ExportIgnoredResultToXml().Save(pathIgnoredRules);
                }
                catch (Exception ex)
                {
                    MetroMessage.Exception(this, ex);
                }
            }
        }

        /// <summary>
        /// Export Ignored Rules from resultset to xml
        /// </summary>
        private XmlDocument ExportIgnoredResultToXml()
        {
            //Create DOM document
            XmlDocument xmlDoc = new XmlDocument();
            //Create main node
            XmlElement resultset = xmlDoc.CreateElement("resultset");
            xmlDoc.AppendChild(resultset);
            // DocumentElement is the same element that was just appended, so later children go
            // under the root.
            resultset = xmlDoc.DocumentElement;
            //Title
            XmlElement title = xmlDoc.CreateElement("title");
            title.InnerText = "SelsaRen Enforce Ignored Rules File";
            resultset.AppendChild(title);
            //Date and Time
            XmlElement datetime = xmlDoc.CreateElement("datetime");
            // The timestamp uses local time in the current culture's long date and long time
            // formats.
            datetime.InnerText = DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString();
            resultset.AppendChild(datetime);

            XmlElement server = xmlDoc.CreateElement("server");
            server.InnerText = dc.Server.Name;
            resultset.AppendChild(server);

            // Get ignored items (items with SqlMetaData.RunResultScope.IgnoredByUser scope)
            var ignoredItems = GetIgnoredItems();

            // Remove ignored rules object from ignoredItems and export it
            var removed = ignoredItems.ToList();
            // The loop runs over a copy because matched items are removed from ignoredItems inside
            // it; removing from a List while enumerating it throws.
            foreach (var removedItem in removed)
            {
                // find ignoreResultItem in currentResulset for removeditem
                foreach (var item in KeyValueIgnoredRows)
                {
                    // Exported object with specific ignore message
                    if (removedItem.Rule.GUID == item.RuleGuid && removedItem.SqlObjectName == item.ObjectName
                        && (string.IsNullOrEmpty(item.Position) || item.Position == removedItem.GetPositionForItem))
                    {
                        // An item with a per-row entry is written with ignoredObject false and the
                        // entry's Position. The break stops at the first matching entry, so each
                        // item is written once.
                        resultset.AppendChild(XmlResultsetItemElements(xmlDoc, removedItem, false, item));
                        ignoredItems.Remove(removedItem);

                        break;
                    }
                }
            }
            // Export rest of ignoredItems objects
            foreach (var item in ignoredItems)
            {
                // Any IgnoredByUser item with no matching entry is written as part of an
                // object-wide ignore, with ignoredObject true and no Position. For example, rows
                // ignored through barIgnoreObjects lost their entries, so they end up here.
                resultset.AppendChild(XmlResultsetItemElements(xmlDoc, item, true, null));
            }
            return xmlDoc;
        }

        /// <summary>
        /// Gets ignored items from current Resultset
        /// </summary>
        /// <returns>Collection of ignored rules</returns>
        private IList<ResultsetItem> GetIgnoredItems()
        {
            // Filtering uses EvalResult alone, so the result reflects the rows' state after
            // binding, not the entry lists.
            List<ResultsetItem> ignoredItems = new List<ResultsetItem>();

            foreach (var item in IgnoreRuleFromResultset)
            {
                if (item.EvalResult == RunResultScope.IgnoredByUser)
                    ignoredItems.Add(item);
            }
            return ignoredItems;
        }
        
        /// <summary>
        /// Xml ResultsetItem element
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private XmlElement XmlResultsetItemElements(XmlDocument xmlDoc, ResultsetItem item, bool isObjectIgnored, IgnoreResultItem key)
        {
            // Children are written in this order: ruleGuid, objectName, ownerOrSchema, database,
            // an optional Position, note, ignoredObject.
            XmlElement resultsetItem = xmlDoc.CreateElement("resultsetItem");

                XmlElement guid = xmlDoc.CreateElement("ruleGuid");
                guid.InnerText = item.Rule.GUID.ToString();
                resultsetItem.AppendChild(guid);

                XmlElement objectNameElement = xmlDoc.CreateElement("objectName");
                objectNameElement.InnerText = item.SqlObjectName;
                resultsetItem.AppendChild(objectNameElement);

                XmlElement owner = xmlDoc.CreateElement("ownerOrSchema");
                owner.InnerText = item.Owner;
                resultsetItem.AppendChild(owner);

                XmlElement database = xmlDoc.CreateElement("database");
                database.InnerText = item.DatabaseName;
                resultsetItem.AppendChild(database);
            // Position is written only for a per-row entry with a non-empty Position; without it
            // the ignore covers every position of that rule and object.
            if (key != null && !string.IsNullOrEmpty(key.Position))
            {
                XmlElement position = xmlDoc.CreateElement("Position");
                position.InnerText = key.Position;
                resultsetItem.AppendChild(position);
            }

            XmlElement note = xmlDoc.CreateElement("note");
                // The note comes from the row's Notes, which IgnoreDataBind has already set from
                // the entry's Reason.
                note.InnerText = item.Notes;
                resultsetItem.AppendChild(note);

                XmlElement ignoredObject = xmlDoc.CreateElement("ignoredObject");
                if (isObjectIgnored)
                {
                    ignoredObject.InnerText = "true";
                }
                else
                {
                    ignoredObject.InnerText = "false";
                }
                resultsetItem.AppendChild(ignoredObject);

            return resultsetItem;
        }

        /// <summary>
        /// Ignore the selected rows (disables the rule from the audit)
        /// </summary>
        private void IgnoreSelectedRows(string memoText)
        {
            //Cleare previews ignores
            UnignoreSelectedRows(false);
            // The clearing pass above removes existing entries for the selected rows. Without it,
            // an older entry would still match below and the new memo text would never be stored.
            foreach (var selectedRow in ignoreSelectedRows)
            {
                if (selectedRow < 0)
                    continue;
                var item = IgnoreRuleFromResultset[selectedRow];
                // EvalResult set to RunResultScope.IgnoredByUser on the chosen row
                IgnoreRuleFromResultset[selectedRow].EvalResult = RunResultScope.IgnoredByUser;
                    RefreshGrid.RefreshData();

                // if item doesn't exists add it
                if (KeyValueIgnoredRows.FirstOrDefault(r => r.RuleGuid == item.Rule.GUID && r.ObjectName == item.SqlObjectName
                    && (string.IsNullOrEmpty(r.Position) || r.Position == item.GetPositionForItem)) == null)
                {
                    // The entry stores this row's own position, so it covers only this row and not
                    // other positions of the same rule and object.
                    var ignoredResultItem = new IgnoreResultItem();

                    ignoredResultItem.RuleGuid = item.Rule.GUID;
                    ignoredResultItem.ObjectName = item.SqlObjectName;
                    ignoredResultItem.Position = item.GetPositionForItem;
                    ignoredResultItem.Reason = memoText;

                    // Add ignore item
                    KeyValueIgnoredRows.Add(ignoredResultItem);
                }
            }
        }
        
        /// <summary>
        /// Ignores the result or the selected objects.
        /// </summary>
        private void IgnoreResult(bool ignoreResult = true)
        {
            // The path is built the same way as in SaveXmlIgnoredRules, so the replace prompt
            // checks the file that will be overwritten.
            var pathIgnoredRulesFile = dc.Options.IgnoredRulesFolder.RunningValue + "\\IgnoredRules.xml";
            if (ignoreResult)
            {
                using (IgnoreFormDevX ignoreFormDevX = new IgnoreFormDevX())
                {
                    ignoreFormDevX.GetIgnoreControl.GetMemoEdit.Text = FindIgnoreMessage();

                    //Show form to get comment from user
                    switch (ignoreFormDevX.ShowDialog(this))
                    {
                        case System.Windows.Forms.DialogResult.OK:

                            //Check if ignoring first selected result or not
                            if (IsNewResultset && File.Exists(pathIgnoredRulesFile))
                            {
                                // While IsNewResultset is true and a file already exists, the
                                // first save would replace it, so the user must confirm. On No
                                // nothing changes; on Yes the same steps run as below. Either way
                                // the method returns here.
                                var result = MetroMessage.Question(this, "Existing ignored ruleset will be replaced do you want to proceed", MessageBoxButtons.YesNo);

                                if (result == System.Windows.Forms.DialogResult.Yes)
                                {
                                    // Order matters. The lists change first, IgnoreDataBind then
                                    // applies them to the rows and copies each Reason into Notes,
                                    // and only then is the XML exported, because the export reads
                                    // EvalResult and Notes from the rows.
                                    IgnoreSelectedRows(ignoreFormDevX.GetIgnoreControl.GetMemoEdit.Text);
                                    IgnoreDataBind();
                                    SaveXmlIgnoredRules();
                                    // Clearing the flag lets later ignores save without the
                                    // replace prompt.
                                    IsNewResultset = false;
                                }
                                return;
                            }
                            //Ignoring Note
                            IgnoreSelectedRows(ignoreFormDevX.GetIgnoreControl.GetMemoEdit.Text);
                            IgnoreDataBind();
                            SaveXmlIgnoredRules();
                            IsNewResultset = false;
                            break;
                        // Cancel, or any other dialog result, leaves the rows, the lists and the
                        // file unchanged.
                        default:
                            break;
                    }
                }
            }
            else
            {
                // Object ignore follows the same prompt rule as a result ignore, but shows no note
                // dialog.
                if (IsNewResultset && File.Exists(pathIgnoredRulesFile))
                {
                    var result = MetroMessage.Question(this, "Existing ignored ruleset will be replaced do you want to proceed", MessageBoxButtons.YesNo);

                    if (result == System.Windows.Forms.DialogResult.Yes)
                    {
                        IgnoreSelectedObject();
                        IgnoreDataBind();
                        SaveXmlIgnoredRules();
                        IsNewResultset = false;
                    }
                    return;
                }
                IgnoreSelectedObject();
                IgnoreDataBind();
                SaveXmlIgnoredRules();
                IsNewResultset = false;
            }
        }
        /// <summary>
        /// Ignores the selected object.
        /// </summary>
        private void IgnoreSelectedObject()
        {
            // For each selected row, every row with the same object name is marked IgnoredByUser,
            // and the name is added once per matching row. Afterwards all entries for that name
            // are dropped, whatever their rule, so the object-wide ignore replaces them.
            foreach (var selectedRow in ignoreSelectedRows)
            {
                if (selectedRow < 0)
                    continue;

                string SqlObjName = IgnoreRuleFromResultset[selectedRow].SqlObjectName;
                foreach (var item in IgnoreRuleFromResultset)
                {
                    // Rows are addressed by item.ID, the same index space used for the selected
                    // rows.
                    if (IgnoreRuleFromResultset[item.ID].SqlObjectName == SqlObjName)
                    {
                        IgnoreRuleFromResultset[item.ID].EvalResult = RunResultScope.IgnoredByUser;
                        RefreshGrid.RefreshData();

                        ObjectForIgnore.Add(SqlObjName);
                    }
                }
                // find rules that have specific sql object name and remove from rules
                this.KeyValueIgnoredRows.RemoveAll(keyVal => keyVal.ObjectName == SqlObjName);
            }

            // Distinct removes the repeated names. ToList builds a new list, so the property then
            // points to a different list object than the one the caller set.
            this.ObjectForIgnore = ObjectForIgnore.Distinct().ToList();
        }
        
        /// <summary>
        /// Combine Ignore rules from IgnoreResultItem and resulset to refresg grid
        /// </summary>
        public void IgnoreDataBind()
        {
            // A null resultset makes binding do nothing. Both lists are read without checks, so
            // both must be set before this runs.
            if (this.IgnoreRuleFromResultset == null)
                return;

            // Entries are applied first: matching rows get IgnoredByUser and have their Notes
            // replaced by the entry's Reason. For example, an entry with rule G, object T and an
            // empty Position marks every rule-G row on T.
            foreach (var item in this.KeyValueIgnoredRows)
            {
                foreach (var rowItem in this.IgnoreRuleFromResultset)
                {
                    if (item.RuleGuid == rowItem.Rule.GUID && item.ObjectName == rowItem.SqlObjectName)
                    {
                        if (string.IsNullOrEmpty(item.Position) || item.Position == rowItem.GetPositionForItem)
                        {
                            IgnoreRuleFromResultset[rowItem.ID].EvalResult = RunResultScope.IgnoredByUser;
                            IgnoreRuleFromResultset[rowItem.ID].Notes = item.Reason;

                            RefreshGrid.RefreshData();
                        }
                    }
                }
            }

            // Object names are applied next, marking every row of the object whatever its rule and
            // leaving Notes as they are. Binding only adds ignores; it never sets a row back to
            // NotIgnoredByUser.
            foreach(var item in this.ObjectForIgnore)
            {
                foreach (var rowItem in this.IgnoreRuleFromResultset)
                {
                    if (item == rowItem.SqlObjectName)
                    {
                        IgnoreRuleFromResultset[rowItem.ID].EvalResult = RunResultScope.IgnoredByUser;

                        RefreshGrid.RefreshData();
                    }
                        
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes components, which owns barManager1 and popupMenu1, before the base form is
            // disposed.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout hosting the AddinResult control and the bar manager, whose single
        /// ItemClick handler sends every item to ExecuteCommand. The popup menu holds the Ignore
        /// submenu (ignore result, ignore objects, unignore) plus summary, group by, expand and
        /// collapse. MaxItemId is 10, one above the highest item Id of 9.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.layoutWrapper1 = new SelsaRen.Enforce.Gui.Utils.LayoutWrapper();
            this.addinResult1 = new SelsaRen.Enforce.Gui.AddinControls.AddinResult(this);
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.IgnoreBarSubItem = new DevExpress.XtraBars.BarSubItem();
            this.barIgnoreResult = new DevExpress.XtraBars.BarButtonItem();
            this.barIgnoreObjects = new DevExpress.XtraBars.BarButtonItem();
            this.barUnignore = new DevExpress.XtraBars.BarButtonItem();
            this.barResultSummary = new DevExpress.XtraBars.BarButtonItem();
            this.barGroupby = new DevExpress.XtraBars.BarButtonItem();
            this.barExpandGroup = new DevExpress.XtraBars.BarButtonItem();
            this.barCollapsGroup = new DevExpress.XtraBars.BarButtonItem();
            this.barLinkContainerItem1 = new DevExpress.XtraBars.BarLinkContainerItem();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.layoutWrapper1)).BeginInit();
            this.layoutWrapper1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutWrapper1
            // 
            this.layoutWrapper1.AllowCustomization = false;
            this.layoutWrapper1.Controls.Add(this.addinResult1);
            this.layoutWrapper1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutWrapper1.Location = new System.Drawing.Point(0, 0);
            this.layoutWrapper1.Name = "layoutWrapper1";
            this.layoutWrapper1.OptionsView.UseParentAutoScaleFactor = true;
            this.layoutWrapper1.Root = this.layoutControlGroup1;
            this.layoutWrapper1.Size = new System.Drawing.Size(741, 544);
            this.layoutWrapper1.TabIndex = 0;
            this.layoutWrapper1.Text = "layoutWrapper1";
            // 
            // addinResult1
            // 
            this.addinResult1.Location = new System.Drawing.Point(12, 12);
            this.addinResult1.Name = "addinResult1";
            this.addinResult1.Size = new System.Drawing.Size(717, 520);
            this.addinResult1.TabIndex = 4;
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1});
            this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            this.layoutControlGroup1.Size = new System.Drawing.Size(741, 544);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.addinResult1;
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(721, 524);
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.IgnoreBarSubItem,
            this.barResultSummary,
            this.barGroupby,
            this.barExpandGroup,
            this.barCollapsGroup,
            this.barIgnoreResult,
            this.barIgnoreObjects,
            this.barUnignore,
            this.barLinkContainerItem1});
            this.barManager1.MaxItemId = 10;
            this.barManager1.ItemClick += (sender, e) => ExecuteCommand(e.Item);
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(741, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 544);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(741, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 544);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(741, 0);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 544);
            // 
            // IgnoreBarSubItem
            // 
            this.IgnoreBarSubItem.Caption = "Ignore";
            this.IgnoreBarSubItem.Id = 0;
            this.IgnoreBarSubItem.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barIgnoreResult),
            new DevExpress.XtraBars.LinkPersistInfo(this.barIgnoreObjects),
            new DevExpress.XtraBars.LinkPersistInfo(this.barUnignore)});
            this.IgnoreBarSubItem.Name = "IgnoreBarSubItem";
            // 
            // barIgnoreResult
            // 
            this.barIgnoreResult.Caption = "Ignore result";
            this.barIgnoreResult.Id = 6;
            this.barIgnoreResult.Name = "barIgnoreResult";
            this.barIgnoreResult.Tag = "ignore_result";
            // 
            // barIgnoreObjects
            // 
            this.barIgnoreObjects.Caption = "Ignore objects";
            this.barIgnoreObjects.Id = 7;
            this.barIgnoreObjects.Name = "barIgnoreObjects";
            // 
            // barUnignore
            // 
            this.barUnignore.Caption = "Unignore";
            this.barUnignore.Id = 8;
            this.barUnignore.Name = "barUnignore";
            this.barUnignore.Tag = "s";
            // 
            // barResultSummary
            // 
            this.barResultSummary.Caption = "Result summary";
            this.barResultSummary.Id = 2;
            this.barResultSummary.Name = "barResultSummary";
            // 
            // barGroupby
            // 
            this.barGroupby.Caption = "Group by";
            this.barGroupby.Id = 3;
            this.barGroupby.Name = "barGroupby";
            // 
            // barExpandGroup
            // 
            this.barExpandGroup.Caption = "Expand group";
            this.barExpandGroup.Id = 4;
            this.barExpandGroup.Name = "barExpandGroup";
            // 
            // barCollapsGroup
            // 
            this.barCollapsGroup.Caption = "Collaps group";
            this.barCollapsGroup.Id = 5;
            this.barCollapsGroup.Name = "barCollapsGroup";
            // 
            // barLinkContainerItem1
            // 
            this.barLinkContainerItem1.Caption = "barLinkContainerItem1";
            this.barLinkContainerItem1.Id = 9;
            this.barLinkContainerItem1.Name = "barLinkContainerItem1";
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.IgnoreBarSubItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barResultSummary),
            new DevExpress.XtraBars.LinkPersistInfo(this.barGroupby),
            new DevExpress.XtraBars.LinkPersistInfo(this.barExpandGroup),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCollapsGroup)});
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // AddinResultForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(741, 544);
            this.Controls.Add(this.layoutWrapper1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddinResultForm";
            this.ShowIcon = false;
            this.Text = "Result";
            ((System.ComponentModel.ISupportInitialize)(this.layoutWrapper1)).EndInit();
            this.layoutWrapper1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
