/*
 * Gives a DevExpress tree list whose layout hides check boxes on nodes that have children, so only
 * leaf nodes show one; the control swaps in the custom view info through CreateViewInfo.
 */
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.ViewInfo;
using System.Drawing;
using DevExpress.XtraTreeList.ViewInfo.Internal;

namespace SelsaRen.Enforce.Gui.UserControls
{
    public class CustomTreeList : TreeList
    {
        protected override TreeListViewInfo CreateViewInfo()
        {
            return new CustomTreeListViewInfo(this);
        }
   }

    public class CustomTreeListViewInfo : TreeListViewInfo
    {
        public CustomTreeListViewInfo(TreeList treeList) : base(treeList) { }
        protected override void CalcCheckBoxBounds(RowInfo rInfo, Rectangle indentBounds)
        {
            // The base layout runs first, and only then is the result cleared for parent nodes, so
            // the check box on a parent node gets an empty rectangle and no area.
            base.CalcCheckBoxBounds(rInfo, indentBounds);
            if (rInfo.Node.HasChildren)
            {
                rInfo.CheckBounds = Rectangle.Empty;
            }
        }
    }
}
