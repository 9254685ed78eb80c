/*
 * Shows the project's SQL object types as a DevExpress tree and reports which object type the user
 * has focused. On load the tree is configured and built once: a root node labelled with the
 * project name, then each group from SqlObjectType.Groups expanded recursively by AddNode, which
 * hangs each type's children beneath it and puts categorised children under folder nodes. Focus
 * changes turn the focused node's tag into CurrentContext and raise ContextChanged only when it
 * differs, and right clicks open the rulebase or object-type popup menu. Project changes and
 * RefreshTree clear and rebuild the tree, while rule changes relabel the focused node's counts.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using SelsaRen.Common;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.SqlMetaData;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Images = SelsaRen.Enforce.Legacy.Images;
using SelsaRen.Enforce.Legacy;

#endregion

namespace SelsaRen.Enforce.Gui.UserControls
{
    public class RuleExplorerView : EnforceUserControl
    {
        internal event EventHandler ContextChanged;

        /// <summary>
        /// True when the focused node's first-column text equals the project name, which is the
        /// label CreateNodes gives the root node.
        /// </summary>
        internal bool IsMainNode
        {
            get
            {
                return
                    treeListExplorer.FocusedNode.GetDisplayText(0) == dc.Project.Name;
            }
        }

        private TreeListNode nodeRulebase;
        private SqlObjectType currentContext;

        /// <summary>
        /// Null while the focused node's tag isn't a SqlObjectType, as with category folders and
        /// the node built for the "Database" type.
        /// </summary>
        internal SqlObjectType CurrentContext => currentContext;

        public RuleExplorerView()
        {
            InitializeComponent();

            treeListExplorer.AfterFocusNode += treeListExplorer_AfterFocusNode ;
            UserLookAndFeel.Default.StyleChanged += Default_StyleChanged;
        }

        /// <summary>
        /// Re-reads the image list from Images.Instance after the default look and feel changes
        /// style, so node icons follow a skin switch.
        /// </summary>
        private void Default_StyleChanged(object sender, EventArgs e)
        {
            treeListExplorer.SelectImageList = Images.Instance.ImageList16;

        }

        /// <summary>
        /// With no context only the rulebase node gets a menu; with a context the object-type menu
        /// opens.
        /// </summary>
        private void ShowContextMenu()
        {
            var node = treeListExplorer.FocusedNode;
            if (node != null)
            {
                if (this.CurrentContext == null)
                {
                    if (treeListExplorer.FocusedNode == this.nodeRulebase)
                        RulebaseContextMenu.ShowPopup(System.Windows.Forms.Control.MousePosition);

                }
                else
                {
                    ObjectTypeContextMenu.ShowPopup(System.Windows.Forms.Control.MousePosition);
                }
            }
        }

        private void treeListExplorer_AfterFocusNode(object sender, NodeEventArgs e)
        {
            // Tags that aren't SqlObjectType instances, including the null tags of category
            // folders, become a null context.
            SqlObjectType context = e.Node == null ? null : e.Node.Tag as SqlObjectType;
            // Reference comparison, so ContextChanged fires only on a real change; moving between
            // two folders keeps the context null and raises nothing.
            if (context != currentContext)
            {
                currentContext = context;
                if (ContextChanged != null)
                    ContextChanged(this, new EventArgs());
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Read-only, one column, no headers, grid lines or focus rectangle, so the tree reads
            // as a plain explorer.
            treeListExplorer.OptionsBehavior.Editable = false;
            treeListExplorer.OptionsView.ShowColumns = false;
            treeListExplorer.OptionsView.ShowIndicator = false;
            treeListExplorer.OptionsView.ShowHorzLines = false;
            treeListExplorer.OptionsView.ShowVertLines = false;
            treeListExplorer.OptionsSelection.EnableAppearanceFocusedCell = false;
            treeListExplorer.OptionsView.FocusRectStyle = DrawFocusRectStyle.None;
            // Siblings are ordered by their displayed label, including any count suffix.
            treeListExplorer.Columns[0].SortMode = ColumnSortMode.DisplayText;
            treeListExplorer.Columns[0].SortOrder = SortOrder.Ascending;
            treeListExplorer.SelectImageList = Images.Instance.ImageList16;
            // The first build happens before the dc events are hooked; a later project change
            // clears the tree and rebuilds through the same DataBind path.
            DataBind();
            
            dc.OnEnforceRule += dc_OnEnforceRule;
            dc.OnProjectChanged += dc_OnProjectChanged;          
        }

        public void DataBind()
        {
            // Builds only while nodeRulebase is null; callers clear the tree first when they
            // rebuild.
            if (this.nodeRulebase == null)
                CreateNodes();
        }

        private void CreateNodes()
        {
            // The root carries the project name and a scope value as its tag rather than an object
            // type, which is why dc_OnEnforceRule skips it before casting.
            TreeListNode nodeProject = treeListExplorer.AppendNode(null, null);
            nodeProject.SetValue("name", dc.Project.Name);
            nodeProject.ImageIndex = nodeProject.SelectImageIndex = (int)Png16.SERVER_DETAILS;
            nodeProject.Tag = SqlObjectTypeScope.Database;

            foreach (SqlObjectType group in SqlObjectType.Groups)
                AddNode(nodeProject, group);
            // Everything is expanded once, after the whole tree exists.
            treeListExplorer.ExpandAll();
        }

        TreeListNode AddNode(TreeListNode parent, SqlObjectType obj)
        {
            TreeListNode nodeNew = treeListExplorer.AppendNode(null, parent);
            // The suffix is "(active, total)" only when rules exist: 3 active of 5 rules gives the
            // name followed by " (3, 5)", and no rules gives the bare name.
            nodeNew.SetValue("name", obj.Name + (obj.Rules.Count > 0
                ? " (" + obj.Rules.ActiveRules.Count + ", " + obj.Rules.Count + ")"
                : string.Empty));
            // The "Database" type gets a null tag, so focusing it yields no context and
            // right-clicking it shows no menu.
            nodeNew.Tag = obj.FullName != "Database" ? obj : null;
            nodeNew.SelectImageIndex =
            nodeNew.ImageIndex = obj.ImageIndex;


            var children = new List<SqlObjectType>();
            List<SqlObjectType> categoryChildren = null;
            // Children are found by a linear scan that matches the parent's ObjectTypeValue, so
            // each AddNode call walks all of dc.ObjectTypes.
            for (int i = 0; i < dc.ObjectTypes.Count; i++)
            {
                SqlObjectType child = dc.ObjectTypes[i];
                if (child.Parent != null && obj.ObjectTypeValue == child.Parent.ObjectTypeValue)
                {
                    // Uncategorised children go straight under this node; categorised ones are
                    // collected for folder nodes.
                    if (string.IsNullOrEmpty(child.Category))
                        children.Add(child);
                    else
                    {
                        if (categoryChildren == null)
                            categoryChildren = new List<SqlObjectType>();
                        categoryChildren.Add(child);
                    }
                }
            }

            if (categoryChildren != null)
            {
                // Sorting makes equal categories adjacent, which the loop needs to reuse one
                // folder: unsorted categories A, B, A would produce two A folders.
                categoryChildren.Sort(new CategoryComparer());

                TreeListNode nodeCategory = null;
                foreach (SqlObjectType cObj in categoryChildren)
                {
                    // A new folder starts whenever the category differs from the current folder's
                    // label; folders keep a null tag.
                    if (nodeCategory == null || nodeCategory.GetDisplayText("name") != cObj.Category)
                    {
                        // A category node is attached to the node being built.
                        nodeCategory = treeListExplorer.AppendNode(null, nodeNew);
                        nodeCategory.SetValue("name", cObj.Category);
                        nodeCategory.SelectImageIndex =
                            nodeCategory.ImageIndex = (int)Png16.FOLDER_CLOSE;
                    }
                    // Recursion continues under the folder, so the child's own children land
                    // beneath it.
                    AddNode(nodeCategory, cObj);
                }
            }

            if (children != null)
            {
                // Uses SqlObjectType's default ordering; the column sort set in OnLoad still
                // orders the displayed siblings by label.
                children.Sort();
                foreach (SqlObjectType cObj in children)
                    AddNode(nodeNew, cObj);
            }

            return nodeNew;
        }

        private void dc_OnEnforceRule(object sender, EnforceRuleEventArgs e)
        {
            // No focused node (a new tree) and the root are skipped: the root's tag is not a
            // SqlObjectType and the direct cast would throw.
            if (e.Changed && treeListExplorer.FocusedNode != null && !treeListExplorer.IsRootNode(treeListExplorer.FocusedNode))
            {
                var focusedNode = treeListExplorer.FocusedNode;
                SqlObjectType objectType = (SqlObjectType) treeListExplorer.FocusedNode.Tag;
                // Only the focused node is relabelled, and only when the changed rule belongs to
                // its object type; other nodes keep their old counts until a rebuild, and null
                // folder tags never match.
                if (e.Rule.ObjectType == objectType)
                    focusedNode.SetValue("name", objectType.Name + (objectType.Rules.Count > 0
                        ? " (" + objectType.Rules.ActiveRules.Count + ", " + objectType.Rules.Count +
                          ")"
                        : string.Empty));

                treeListExplorer.RefreshNode(treeListExplorer.FocusedNode);
            }
        }

        private void dc_OnProjectChanged(object sender, EventArgs e)
        {
            // Clearing first matters because DataBind only adds nodes and never removes old ones.
            treeListExplorer.ClearNodes();
            DataBind();
            SetRulebaseIconIndex();
        }
        

        /// <summary>
        /// Scans dc.Rules and returns true at the first rule scoped to Rulebase, false when none or
        /// the list is empty; it sets no icon itself.
        /// </summary>
        public bool SetRulebaseIconIndex()
        {
            foreach (var r in dc.Rules)
            {
                if(r.ObjectTypeValue == SqlObjectTypeScope.Rulebase)
                {
                    return true;
                }
            }
            return false;
        }
       
        private void treeListExplorer_MouseClick(object sender, MouseEventArgs e)
        {
            var tree = sender as TreeList;
            // Only a plain right click while the tree is in its regular state, not editing or
            // dragging.
            if (e.Button == MouseButtons.Right && Control.ModifierKeys == Keys.None && tree.State == TreeListState.Regular)
            {
                Point point = tree.PointToClient(Control.MousePosition);
                TreeListHitInfo info = tree.CalcHitInfo(point);
                // Clicks on indents, expand buttons or empty space fall through with no menu.
                if (info.HitInfoType == HitInfoType.Cell)
                {
                    // Focusing first raises AfterFocusNode, so CurrentContext matches the clicked
                    // node before any menu opens.
                    tree.FocusedNode = info.Node;
                    // The first top-level node, the project root, gets the rulebase menu.
                    if (info.Node == tree.Nodes[0])
                    {
                        RulebaseContextMenu.ShowPopup(System.Windows.Forms.Control.MousePosition);
                        return;
                    }
                    // Null-tagged nodes, meaning folders and "Database", get no menu.
                    if (info.Node.Tag != null)
                    {
                        ObjectTypeContextMenu.ShowPopup(System.Windows.Forms.Control.MousePosition);
                    }                    
                }
            }
        }

        public void RefreshTree()
        {           
            // The saved node Id is used as a visible index to pick the node to refocus after the
            // rebuild.
            int idx = treeListExplorer.FocusedNode.Id;
            treeListExplorer.ClearNodes();
            DataBind();
            SetRulebaseIconIndex();
            treeListExplorer.SetFocusedNode(treeListExplorer.GetNodeByVisibleIndex(idx));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        internal PopupMenu ObjectTypeContextMenu;
        internal PopupMenu RulebaseContextMenu;
        private TreeList treeListExplorer;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn;


        /// <summary>
        /// Compares only Category with culture-sensitive string.Compare, so the order within one
        /// category is whatever the sort leaves.
        /// </summary>
        public class CategoryComparer : IComparer<SqlObjectType>
        {
            public int Compare(SqlObjectType x, SqlObjectType y)
            {
                return string.Compare(x.Category, y.Category);
            }
        }

        /// <summary>
        /// The column's FieldName "name" is the key every SetValue("name", ...) and
        /// GetDisplayText("name") call relies on.
        /// </summary>
        private void InitializeComponent()
        {
            this.treeListExplorer = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.treeListExplorer)).BeginInit();
            this.SuspendLayout();
            // 
            // treeListExplorer
            // 
            this.treeListExplorer.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn});
            this.treeListExplorer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeListExplorer.Location = new System.Drawing.Point(0, 0);
            this.treeListExplorer.Name = "treeListExplorer";
            this.treeListExplorer.Size = new System.Drawing.Size(300, 214);
            this.treeListExplorer.TabIndex = 0;
            this.treeListExplorer.MouseClick += new System.Windows.Forms.MouseEventHandler(this.treeListExplorer_MouseClick);
            // 
            // treeListColumn
            // 
            this.treeListColumn.Caption = "treeListColumn1";
            this.treeListColumn.FieldName = "name";
            this.treeListColumn.Name = "treeListColumn";
            this.treeListColumn.Visible = true;
            this.treeListColumn.VisibleIndex = 0;
            // 
            // RuleExplorerView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.treeListExplorer);
            this.Name = "RuleExplorerView";
            this.Padding = new System.Windows.Forms.Padding(0, 0, 0, 2);
            ((System.ComponentModel.ISupportInitialize)(this.treeListExplorer)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
