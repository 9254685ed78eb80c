// Stands in for DevExpress WinForms tree lists (DevExpress.XtraTreeList, .Nodes, .Columns, .ViewInfo): a tree list is a
// TreeView whose nodes keep a value per column and show the first column's value.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList
{
    /// <summary>What the tree list is doing.</summary>
    public enum TreeListState { Regular, Editing }

    /// <summary>What is at a point of a tree list.</summary>
    public enum HitInfoType { None, Cell }

    /// <summary>How the focused cell is outlined.</summary>
    public enum DrawFocusRectStyle { None, CellFocus }

    /// <summary>A node event.</summary>
    public class NodeEventArgs : EventArgs
    {
        internal NodeEventArgs(TreeListNode node)
        {
            Node = node;
        }

        /// <summary>The node.</summary>
        public TreeListNode Node { get; }
    }

    /// <summary>Handles a node event.</summary>
    public delegate void NodeEventHandler(object sender, NodeEventArgs e);

    /// <summary>What is at a point of a tree list.</summary>
    public class TreeListHitInfo
    {
        internal TreeListHitInfo(TreeListNode node)
        {
            Node = node;
            HitInfoType = node == null ? HitInfoType.None : HitInfoType.Cell;
        }

        /// <summary>The kind of place hit.</summary>
        public HitInfoType HitInfoType { get; }

        /// <summary>The node hit, or null.</summary>
        public TreeListNode Node { get; }
    }

    /// <summary>Behaviour options.</summary>
    public class TreeListOptionsBehavior
    {
        /// <summary>Whether cells can be edited.</summary>
        public bool Editable { get; set; } = true;
    }

    /// <summary>View options.</summary>
    public class TreeListOptionsView
    {
        private readonly TreeView tree;

        internal TreeListOptionsView(TreeView tree)
        {
            this.tree = tree;
        }

        /// <summary>Whether column headers show.</summary>
        public bool ShowColumns { get; set; } = true;

        /// <summary>Whether the indicator column shows.</summary>
        public bool ShowIndicator { get; set; } = true;

        /// <summary>Whether lines separate rows.</summary>
        public bool ShowHorzLines { get; set; } = true;

        /// <summary>Whether lines separate columns.</summary>
        public bool ShowVertLines { get; set; } = true;

        /// <summary>How the focused node is outlined.</summary>
        public DrawFocusRectStyle FocusRectStyle
        {
            get { return tree.HideSelection ? DrawFocusRectStyle.None : DrawFocusRectStyle.CellFocus; }
            set { tree.HideSelection = value == DrawFocusRectStyle.None; }
        }
    }

    /// <summary>Selection options.</summary>
    public class TreeListOptionsSelection
    {
        /// <summary>Whether the focused cell is highlighted apart from its row.</summary>
        public bool EnableAppearanceFocusedCell { get; set; } = true;
    }

    /// <summary>Top-level nodes.</summary>
    public class TreeListNodes
    {
        private readonly TreeNodeCollection nodes;

        internal TreeListNodes(TreeNodeCollection nodes)
        {
            this.nodes = nodes;
        }

        /// <summary>The node at the index.</summary>
        public TreeListNode this[int index] { get { return (TreeListNode)nodes[index].Tag; } }
    }

    /// <summary>A tree of nodes with a value per column.</summary>
    public class TreeList : Control, ISupportInitialize
    {
        private readonly TreeView tree = new TreeView { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None, ShowLines = false };
        private ImageCollection selectImageList;
        private int nextId;

        /// <summary>An empty tree list.</summary>
        public TreeList()
        {
            Controls.Add(tree);
            Nodes = new TreeListNodes(tree.Nodes);
            Columns = new TreeListColumnCollection(this);
            OptionsView = new TreeListOptionsView(tree);
            tree.AfterSelect += (sender, e) => AfterFocusNode?.Invoke(this, new NodeEventArgs((TreeListNode)e.Node?.Tag));
            tree.MouseClick += (sender, e) => OnMouseClick(e);
            tree.MouseDown += (sender, e) => OnMouseDown(e);
            tree.MouseUp += (sender, e) => OnMouseUp(e);
            tree.DoubleClick += (sender, e) => OnDoubleClick(e);
            CreateViewInfo();
        }

        /// <summary>Top-level nodes.</summary>
        public TreeListNodes Nodes { get; }

        /// <summary>Columns; the first one's value is shown.</summary>
        public TreeListColumnCollection Columns { get; }

        /// <summary>Behaviour options.</summary>
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();

        /// <summary>View options.</summary>
        public TreeListOptionsView OptionsView { get; }

        /// <summary>Selection options.</summary>
        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();

        /// <summary>What the tree list is doing: never editing here.</summary>
        public TreeListState State { get { return TreeListState.Regular; } }

        /// <summary>Images of the nodes.</summary>
        public ImageCollection SelectImageList
        {
            get { return selectImageList; }
            set
            {
                selectImageList = value;
                ImageList list = new ImageList { ImageSize = value.ImageSize, ColorDepth = ColorDepth.Depth32Bit };
                foreach (Image image in value.Images)
                {
                    list.Images.Add(image);
                }
                ImageList old = tree.ImageList;
                tree.ImageList = list;
                old?.Dispose();
            }
        }

        /// <summary>The focused node.</summary>
        public TreeListNode FocusedNode
        {
            get { return (TreeListNode)tree.SelectedNode?.Tag; }
            set { tree.SelectedNode = value?.TreeNode; }
        }

        /// <summary>Raised when another node takes the focus.</summary>
        public event NodeEventHandler AfterFocusNode;

        /// <summary>Adds a node under the parent, or at the top when the parent is null.</summary>
        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode)
        {
            TreeListNode node = new TreeListNode(this, nextId++);
            object[] values = nodeData as object[];
            for (int i = 0; values != null && i < values.Length && i < Columns.Count; i++)
            {
                node.SetValue(i, values[i]);
            }
            (parentNode == null ? tree.Nodes : parentNode.TreeNode.Nodes).Add(node.TreeNode);
            // As in a tree list, a list with nodes always has one focused: the first, to begin with.
            if (tree.SelectedNode == null)
            {
                tree.SelectedNode = node.TreeNode;
            }
            return node;
        }

        /// <summary>Removes every node.</summary>
        public void ClearNodes()
        {
            tree.Nodes.Clear();
            nextId = 0;
        }

        /// <summary>Opens every node.</summary>
        public void ExpandAll()
        {
            tree.ExpandAll();
        }

        /// <summary>Focuses the node.</summary>
        public void SetFocusedNode(TreeListNode node)
        {
            FocusedNode = node;
        }

        /// <summary>The node at this position among the nodes shown, or null.</summary>
        public TreeListNode GetNodeByVisibleIndex(int index)
        {
            TreeNode node = tree.Nodes.Count == 0 ? null : tree.Nodes[0];
            for (int i = 0; node != null && i < index; i++)
            {
                node = node.NextVisibleNode;
            }
            return (TreeListNode)node?.Tag;
        }

        /// <summary>Whether the node is at the top level.</summary>
        public bool IsRootNode(TreeListNode node)
        {
            return node != null && node.TreeNode.Parent == null;
        }

        /// <summary>Shows the node's values again.</summary>
        public void RefreshNode(TreeListNode node)
        {
            node?.Refresh();
        }

        /// <summary>What is at the point, in tree list coordinates.</summary>
        public TreeListHitInfo CalcHitInfo(Point point)
        {
            TreeViewHitTestInfo hit = tree.HitTest(point);
            bool onNode = hit.Node != null && (hit.Location == TreeViewHitTestLocations.Label || hit.Location == TreeViewHitTestLocations.Image
                || hit.Location == TreeViewHitTestLocations.RightOfLabel || hit.Location == TreeViewHitTestLocations.Indent);
            return new TreeListHitInfo(onNode ? (TreeListNode)hit.Node.Tag : null);
        }

        /// <summary>The object that lays out rows.</summary>
        protected virtual TreeListViewInfo CreateViewInfo()
        {
            return new TreeListViewInfo(this);
        }

        internal void SortChanged(SortOrder order)
        {
            tree.Sorted = order != SortOrder.None;
            if (tree.Sorted)
            {
                tree.Sort();
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>A node with a value per column.</summary>
    public class TreeListNode
    {
        private readonly TreeList treeList;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal TreeListNode(TreeList treeList, int id)
        {
            this.treeList = treeList;
            Id = id;
            TreeNode = new TreeNode { Tag = this };
        }

        internal TreeNode TreeNode { get; }

        /// <summary>The node's number in its tree list.</summary>
        public int Id { get; }

        /// <summary>Data of the node.</summary>
        public object Tag { get; set; }

        /// <summary>Index of the node's image.</summary>
        public int ImageIndex
        {
            get { return TreeNode.ImageIndex; }
            set { TreeNode.ImageIndex = value; }
        }

        /// <summary>Index of the node's image when focused.</summary>
        public int SelectImageIndex
        {
            get { return TreeNode.SelectedImageIndex; }
            set { TreeNode.SelectedImageIndex = value; }
        }

        /// <summary>The first child, or null.</summary>
        public TreeListNode FirstNode { get { return (TreeListNode)TreeNode.FirstNode?.Tag; } }

        /// <summary>The last child, or null.</summary>
        public TreeListNode LastNode { get { return (TreeListNode)TreeNode.LastNode?.Tag; } }

        /// <summary>Whether the node has children.</summary>
        public bool HasChildren { get { return TreeNode.Nodes.Count > 0; } }

        /// <summary>Sets the value of a column, given by field name, index or column.</summary>
        public void SetValue(object columnID, object value)
        {
            values[Key(columnID)] = value;
            Refresh();
        }

        /// <summary>The text of a column's value, given by field name, index or column.</summary>
        public string GetDisplayText(object columnID)
        {
            object value;
            return values.TryGetValue(Key(columnID), out value) && value != null ? value.ToString() : string.Empty;
        }

        internal void Refresh()
        {
            string text = treeList.Columns.Count > 0 ? GetDisplayText(treeList.Columns[0]) : string.Empty;
            if (TreeNode.Text == text)
            {
                return;
            }
            TreeNode.Text = text;
            // A sorted tree list shows the node in its place by its new text.
            if (TreeNode.TreeView?.Sorted == true)
            {
                TreeNode.TreeView.Sort();
            }
        }

        private string Key(object columnID)
        {
            TreeListColumn column = columnID as TreeListColumn;
            if (columnID is int)
            {
                column = treeList.Columns[(int)columnID];
            }
            return column != null ? column.FieldName ?? column.Name : columnID.ToString();
        }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    /// <summary>A column of a tree list.</summary>
    public class TreeListColumn : Component
    {
        private SortOrder sortOrder;

        /// <summary>Header text.</summary>
        public string Caption { get; set; }

        /// <summary>The field shown.</summary>
        public string FieldName { get; set; }

        /// <summary>The column's name.</summary>
        public string Name { get; set; }

        /// <summary>Whether the column shows.</summary>
        public bool Visible { get; set; }

        /// <summary>Position among the shown columns.</summary>
        public int VisibleIndex { get; set; }

        /// <summary>How the column sorts.</summary>
        public ColumnSortMode SortMode { get; set; }

        /// <summary>Sort direction; the nodes sort by their shown text.</summary>
        public SortOrder SortOrder
        {
            get { return sortOrder; }
            set
            {
                sortOrder = value;
                TreeList?.SortChanged(value);
            }
        }

        internal TreeList TreeList { get; set; }
    }

    /// <summary>Columns of a tree list.</summary>
    public class TreeListColumnCollection : DevExpress.XtraGrid.ItemList<TreeListColumn>
    {
        private readonly TreeList treeList;

        internal TreeListColumnCollection(TreeList treeList)
        {
            this.treeList = treeList;
        }

        protected override void InsertItem(int index, TreeListColumn item)
        {
            base.InsertItem(index, item);
            item.TreeList = treeList;
        }
    }
}

namespace DevExpress.XtraTreeList.ViewInfo
{
    /// <summary>Layout of one row.</summary>
    public class RowInfo
    {
        internal RowInfo(TreeListNode node)
        {
            Node = node;
        }

        /// <summary>The row's node.</summary>
        public TreeListNode Node { get; }

        /// <summary>Where the row's check box goes; empty for none.</summary>
        public Rectangle CheckBounds { get; set; }
    }

    /// <summary>Lays out the rows of a tree list.</summary>
    public class TreeListViewInfo
    {
        /// <summary>Layout for the tree list.</summary>
        public TreeListViewInfo(TreeList treeList)
        {
        }

        /// <summary>Places the row's check box at the start of its indent.</summary>
        protected virtual void CalcCheckBoxBounds(RowInfo rInfo, Rectangle indentBounds)
        {
            rInfo.CheckBounds = new Rectangle(indentBounds.Right - 16, indentBounds.Top + (indentBounds.Height - 13) / 2, 13, 13);
        }
    }
}
