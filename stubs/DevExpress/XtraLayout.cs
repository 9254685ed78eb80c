// Stands in for DevExpress WinForms layout (DevExpress.XtraLayout, .Utils): items are rectangles in design
// coordinates; the control stretches the columns and rows that hold no fixed-size item to fill its client area,
// hands a hidden item's space to its neighbour, and saves and restores items' places as XML.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraLayout.Utils
{
    /// <summary>Whether a layout item shows.</summary>
    public enum LayoutVisibility { Always, Never }

    /// <summary>Where an item goes beside another.</summary>
    public enum InsertType { Left, Right, Top, Bottom }

    /// <summary>Space inside a group's edges.</summary>
    public struct Padding
    {
        /// <summary>Left, right, top and bottom space, in that order.</summary>
        public Padding(int left, int right, int top, int bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        /// <summary>Space at the left.</summary>
        public int Left { get; set; }

        /// <summary>Space at the right.</summary>
        public int Right { get; set; }

        /// <summary>Space at the top.</summary>
        public int Top { get; set; }

        /// <summary>Space at the bottom.</summary>
        public int Bottom { get; set; }
    }
}

namespace DevExpress.XtraLayout
{
    /// <summary>Whether an item's size is held between its minimum and maximum.</summary>
    public enum SizeConstraintsType { Default, Custom }

    /// <summary>Something placed by a layout control: a control's item, an empty space or a group.</summary>
    public class BaseLayoutItem : Component, ISupportInitialize
    {
        private LayoutVisibility visibility;
        private string text;
        private bool? textVisible;

        /// <summary>The item's name.</summary>
        public string Name { get; set; }

        /// <summary>Place in the parent group's design coordinates.</summary>
        public Point Location { get; set; }

        /// <summary>Size in design coordinates.</summary>
        public Size Size { get; set; }

        /// <summary>Caption: the name unless set.</summary>
        public string Text
        {
            get { return text ?? Name; }
            set
            {
                text = value;
                Relayout();
            }
        }

        /// <summary>Whether the caption shows.</summary>
        public bool TextVisible
        {
            get { return textVisible ?? DefaultTextVisible; }
            set
            {
                textVisible = value;
                Relayout();
            }
        }

        internal virtual bool DefaultTextVisible { get { return true; } }

        /// <summary>Room kept for the caption; empty for the caption's own size.</summary>
        public Size TextSize { get; set; }

        /// <summary>Where the caption stands.</summary>
        public Locations TextLocation { get; set; }

        /// <summary>Whether the item shows.</summary>
        public LayoutVisibility Visibility
        {
            get { return visibility; }
            set
            {
                visibility = value;
                Relayout();
            }
        }

        /// <summary>Whether the item shows, its groups included.</summary>
        public bool Visible
        {
            get { return visibility != LayoutVisibility.Never && (Parent == null || Parent.Visible); }
        }

        /// <summary>The group that holds the item.</summary>
        internal LayoutControlGroup Parent { get; set; }

        internal virtual LayoutControl Owner { get { return Parent?.Owner; } }

        internal Rectangle Bounds { get { return new Rectangle(Location, Size); } }

        /// <summary>Places this item beside the target, in the target's group; items after it there move over.</summary>
        public void Move(BaseLayoutItem target, InsertType type)
        {
            if (Parent != target.Parent)
            {
                Parent?.Items.Remove(this);
                target.Parent.Items.Add(this);
            }
            Rectangle t = target.Bounds;
            bool across = type == InsertType.Left || type == InsertType.Right;
            Point place = type == InsertType.Right ? new Point(t.Right, t.Top) : type == InsertType.Bottom ? new Point(t.Left, t.Bottom) : t.Location;
            foreach (BaseLayoutItem item in Parent.Items)
            {
                if (item == this || item == target)
                {
                    continue;
                }
                Rectangle r = item.Bounds;
                if (across && r.Top < t.Bottom && r.Bottom > t.Top && r.Left >= place.X)
                {
                    item.Location = new Point(r.X + Size.Width, r.Y);
                }
                else if (!across && r.Left < t.Right && r.Right > t.Left && r.Top >= place.Y)
                {
                    item.Location = new Point(r.X, r.Y + Size.Height);
                }
            }
            if (type == InsertType.Left)
            {
                target.Location = new Point(t.X + Size.Width, t.Y);
            }
            else if (type == InsertType.Top)
            {
                target.Location = new Point(t.X, t.Y + Size.Height);
            }
            Location = place;
            Relayout();
        }

        internal void Relayout()
        {
            Owner?.PerformLayout();
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>Holds one control, with its caption.</summary>
    public class LayoutControlItem : BaseLayoutItem
    {
        private Control control;
        private ContentAlignment? controlAlignment;
        private bool contentVisible = true;

        /// <summary>An empty item.</summary>
        public LayoutControlItem()
        {
        }

        /// <summary>An item added at the bottom of the group.</summary>
        public LayoutControlItem(LayoutControlGroup parent)
        {
            parent.AddItem(this);
        }

        /// <summary>The control placed.</summary>
        public Control Control
        {
            get { return control; }
            set
            {
                control = value;
                if (control != null && Size.IsEmpty)
                {
                    Size = control.PreferredSize + new Size(4, 4);
                }
                Owner?.Adopt(control);
                Relayout();
            }
        }

        /// <summary>Where the control stands in its cell at its own size; unset, it fills the cell.</summary>
        public ContentAlignment ControlAlignment
        {
            get { return controlAlignment ?? ContentAlignment.TopLeft; }
            set { controlAlignment = value; }
        }

        /// <summary>Whether the control shows (its space stays).</summary>
        public bool ContentVisible
        {
            get { return contentVisible; }
            set
            {
                contentVisible = value;
                Relayout();
            }
        }

        /// <summary>Largest size.</summary>
        public Size MaxSize { get; set; }

        /// <summary>Smallest size.</summary>
        public Size MinSize { get; set; }

        /// <summary>Whether the sizes hold.</summary>
        public SizeConstraintsType SizeConstraintsType { get; set; }

        /// <summary>Image beside the caption.</summary>
        public Image Image { get; set; }

        // A splitter keeps its thickness.
        internal bool FixedWidth { get { return SizeConstraintsType == SizeConstraintsType.Custom && MaxSize.Width > 0 || this is SplitterItem && Size.Height > Size.Width; } }

        /// <summary>
        /// In this stub a Custom constraint only pins a dimension when MaxSize has a value there,
        /// and the item then keeps its design size: MinSize is never read and MaxSize is never
        /// applied as a limit. DevExpress keeps a Custom-constrained item between MinSize and
        /// MaxSize as the control resizes.
        /// </summary>
        internal bool FixedHeight { get { return SizeConstraintsType == SizeConstraintsType.Custom && MaxSize.Height > 0 || this is SplitterItem && Size.Width > Size.Height; } }

        internal ContentAlignment? Alignment { get { return controlAlignment; } }
    }

    /// <summary>Empty space.</summary>
    public class EmptySpaceItem : LayoutControlItem
    {
        /// <summary>An empty space.</summary>
        public EmptySpaceItem()
        {
        }

        /// <summary>An empty space at the bottom of the group.</summary>
        public EmptySpaceItem(LayoutControlGroup parent) : base(parent)
        {
        }

        /// <summary>Whether it lights up under the mouse.</summary>
        public bool AllowHotTrack { get; set; }

        internal override bool DefaultTextVisible { get { return false; } }
    }

    /// <summary>A bar between items.</summary>
    public class SplitterItem : EmptySpaceItem
    {
    }

    /// <summary>Items of a group.</summary>
    public class LayoutGroupItemCollection : Collection<BaseLayoutItem>
    {
        private readonly LayoutControlGroup group;

        internal LayoutGroupItemCollection(LayoutControlGroup group)
        {
            this.group = group;
        }

        /// <summary>Adds the items.</summary>
        public void AddRange(BaseLayoutItem[] items)
        {
            foreach (BaseLayoutItem item in items)
            {
                Add(item);
            }
        }

        protected override void InsertItem(int index, BaseLayoutItem item)
        {
            base.InsertItem(index, item);
            item.Parent = group;
            group.Owner?.AdoptAll(item);
            group.Relayout();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
            group.Relayout();
        }
    }

    /// <summary>A group of items, with or without a border and caption.</summary>
    public class LayoutControlGroup : BaseLayoutItem
    {
        private Utils.Padding? padding;

        /// <summary>An empty group.</summary>
        public LayoutControlGroup()
        {
            Items = new LayoutGroupItemCollection(this);
        }

        /// <summary>The group's items.</summary>
        public LayoutGroupItemCollection Items { get; }

        /// <summary>Whether a group without border keeps its padding.</summary>
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }

        /// <summary>Whether the border and caption show.</summary>
        public bool GroupBordersVisible { get; set; } = true;

        /// <summary>Space inside the edges.</summary>
        public Utils.Padding Padding
        {
            get
            {
                if (padding.HasValue)
                {
                    return padding.Value;
                }
                if (GroupBordersVisible)
                {
                    return new Utils.Padding(5, 5, TextVisible ? 25 : 5, 5);
                }
                return EnableIndentsWithoutBorders == DefaultBoolean.True ? new Utils.Padding(10, 10, 10, 10) : new Utils.Padding();
            }
            set { padding = value; }
        }

        internal LayoutControl Control { get; set; }

        internal override LayoutControl Owner { get { return Control ?? base.Owner; } }

        /// <summary>A new item at the bottom of the group.</summary>
        public LayoutControlItem AddItem()
        {
            return AddItem(new LayoutControlItem());
        }

        internal LayoutControlItem AddItem(LayoutControlItem item)
        {
            int bottom = Items.Count == 0 ? 0 : Items.Max(i => i.Bounds.Bottom);
            item.Location = new Point(0, bottom);
            Items.Add(item);
            return item;
        }

        internal IEnumerable<BaseLayoutItem> AllItems()
        {
            foreach (BaseLayoutItem item in Items)
            {
                yield return item;
                LayoutControlGroup group = item as LayoutControlGroup;
                if (group != null)
                {
                    foreach (BaseLayoutItem inner in group.AllItems())
                    {
                        yield return inner;
                    }
                }
            }
        }
    }

    /// <summary>View options.</summary>
    public class OptionsView
    {
        /// <summary>Whether the parent form's scaling applies.</summary>
        public bool UseParentAutoScaleFactor { get; set; }
    }

    /// <summary>Options of the customization form.</summary>
    public class OptionsCustomizationForm
    {
        /// <summary>Where the form stood at design time.</summary>
        public Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
    }

    /// <summary>Places its controls by the items of its root group.</summary>
    public class LayoutControl : ContainerControl, ISupportInitialize, IStyleController
    {
        private readonly List<Tuple<Rectangle, string, bool>> captions = new List<Tuple<Rectangle, string, bool>>();
        private readonly Dictionary<SplitterItem, Tuple<Rectangle, double>> splitters = new Dictionary<SplitterItem, Tuple<Rectangle, double>>();
        private LayoutControlGroup root;
        private SplitterItem dragged;
        private Point dragStart;

        /// <summary>A layout control with an empty root group.</summary>
        public LayoutControl()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            Root = new LayoutControlGroup { GroupBordersVisible = false, EnableIndentsWithoutBorders = DefaultBoolean.True };
        }

        /// <summary>Whether the user may rearrange items.</summary>
        public bool AllowCustomization { get; set; }

        /// <summary>View options.</summary>
        public OptionsView OptionsView { get; } = new OptionsView();

        /// <summary>Options of the customization form.</summary>
        public OptionsCustomizationForm OptionsCustomizationForm { get; } = new OptionsCustomizationForm();

        /// <summary>The root group.</summary>
        public LayoutControlGroup Root
        {
            get { return root; }
            set
            {
                if (root != null)
                {
                    root.Control = null;
                }
                root = value;
                root.Control = this;
                AdoptAll(root);
                PerformLayout();
            }
        }

        /// <summary>Writes every named item's place, size and visibility to the file.</summary>
        public void SaveLayoutToXml(string xmlFile)
        {
            // Writes only named items' location, size and visibility, in an XML shape of this
            // stub's own. DevExpress writes its own serializer format, which holds many more item
            // properties, so files written by either one are not read by the other.
            new XElement("LayoutControl", root.AllItems().Where(i => !string.IsNullOrEmpty(i.Name)).Select(i =>
                new XElement("Item",
                    new XAttribute("Name", i.Name),
                    new XAttribute("X", i.Location.X), new XAttribute("Y", i.Location.Y),
                    new XAttribute("Width", i.Size.Width), new XAttribute("Height", i.Size.Height),
                    new XAttribute("Visibility", i.Visibility)))).Save(xmlFile);
        }

        /// <summary>Gives the named items the places, sizes and visibility saved in the file.</summary>
        public void RestoreLayoutFromXml(string xmlFile)
        {
            Dictionary<string, XElement> saved = XElement.Load(xmlFile).Elements("Item").ToDictionary(e => (string)e.Attribute("Name"));
            foreach (BaseLayoutItem item in root.AllItems())
            {
                XElement e;
                if (item.Name != null && saved.TryGetValue(item.Name, out e))
                {
                    item.Location = new Point((int)e.Attribute("X"), (int)e.Attribute("Y"));
                    item.Size = new Size((int)e.Attribute("Width"), (int)e.Attribute("Height"));
                    // Only the two names this stub's enum has, Always and Never, parse here, and
                    // any other name throws. The DevExpress enum also has OnlyInCustomization and
                    // OnlyInRuntime.
                    item.Visibility = (LayoutVisibility)Enum.Parse(typeof(LayoutVisibility), (string)e.Attribute("Visibility"));
                }
            }
            PerformLayout();
        }

        /// <summary>Makes the item's controls children of this control.</summary>
        internal void AdoptAll(BaseLayoutItem item)
        {
            Adopt((item as LayoutControlItem)?.Control);
            LayoutControlGroup group = item as LayoutControlGroup;
            if (group != null)
            {
                foreach (BaseLayoutItem inner in group.AllItems())
                {
                    Adopt((inner as LayoutControlItem)?.Control);
                }
            }
        }

        internal void Adopt(Control control)
        {
            if (control != null && control.Parent != this)
            {
                Controls.Add(control);
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
            PerformLayout();
        }

        /// <summary>Places every item's control.</summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (root == null)
            {
                return;
            }
            captions.Clear();
            splitters.Clear();
            Rectangle area = DisplayRectangle;
            if (AutoScroll)
            {
                Size design = Extent(root.Items.Where(i => i.Visibility != LayoutVisibility.Never).Select(i => i.Bounds));
                Utils.Padding pad = root.Padding;
                AutoScrollMinSize = new Size(design.Width + pad.Left + pad.Right, design.Height + pad.Top + pad.Bottom);
                area = new Rectangle(area.Location, new Size(Math.Max(area.Width, AutoScrollMinSize.Width), Math.Max(area.Height, AutoScrollMinSize.Height)));
            }
            ArrangeGroup(root, area, true);
            Invalidate();
        }

        private static Size Extent(IEnumerable<Rectangle> rects)
        {
            int width = 0, height = 0;
            foreach (Rectangle r in rects)
            {
                width = Math.Max(width, r.Right);
                height = Math.Max(height, r.Bottom);
            }
            return new Size(width, height);
        }

        private void ArrangeGroup(LayoutControlGroup group, Rectangle bounds, bool shown)
        {
            if (group != root && shown && group.GroupBordersVisible)
            {
                captions.Add(Tuple.Create(bounds, group.TextVisible ? group.Text : null, true));
            }
            Utils.Padding pad = group.Padding;
            Rectangle content = new Rectangle(bounds.X + pad.Left, bounds.Y + pad.Top,
                Math.Max(0, bounds.Width - pad.Left - pad.Right), Math.Max(0, bounds.Height - pad.Top - pad.Bottom));

            // Design rectangles; a hidden item's space goes to the items beside it.
            Dictionary<BaseLayoutItem, Rectangle> rects = group.Items.ToDictionary(i => i, i => i.Bounds);
            List<BaseLayoutItem> visible = group.Items.Where(i => i.Visibility != LayoutVisibility.Never).ToList();
            foreach (BaseLayoutItem hidden in group.Items.Where(i => i.Visibility == LayoutVisibility.Never))
            {
                Absorb(rects, visible, rects[hidden]);
            }
            Size extent = Extent(visible.Select(i => rects[i]));
            Func<int, int> mapX = Stretch(visible.Select(i => Tuple.Create(rects[i].Left, rects[i].Right, (i as LayoutControlItem)?.FixedWidth ?? false)), extent.Width, content.Width);
            Func<int, int> mapY = Stretch(visible.Select(i => Tuple.Create(rects[i].Top, rects[i].Bottom, (i as LayoutControlItem)?.FixedHeight ?? false)), extent.Height, content.Height);

            foreach (BaseLayoutItem item in group.Items)
            {
                bool itemShown = shown && item.Visibility != LayoutVisibility.Never;
                Rectangle r = rects[item];
                Rectangle cell = Rectangle.FromLTRB(content.X + mapX(r.Left), content.Y + mapY(r.Top), content.X + mapX(r.Right), content.Y + mapY(r.Bottom));
                LayoutControlGroup inner = item as LayoutControlGroup;
                SplitterItem splitter = item as SplitterItem;
                if (splitter != null && itemShown)
                {
                    // Pixels per design unit across the splitter, for dragging.
                    bool across = r.Height > r.Width;
                    double scale = across ? (double)content.Width / Math.Max(1, extent.Width) : (double)content.Height / Math.Max(1, extent.Height);
                    splitters[splitter] = Tuple.Create(cell, scale);
                }
                if (inner != null)
                {
                    ArrangeGroup(inner, cell, itemShown);
                }
                else
                {
                    ArrangeItem((LayoutControlItem)item, cell, itemShown);
                }
            }
        }

        private void ArrangeItem(LayoutControlItem item, Rectangle cell, bool shown)
        {
            Control control = item.Control;
            if (control == null)
            {
                return;
            }
            control.Visible = shown && item.ContentVisible;
            if (!shown)
            {
                return;
            }
            cell.Inflate(-2, -2);
            if (item.TextVisible && !string.IsNullOrEmpty(item.Text))
            {
                Size textSize = item.TextSize.IsEmpty ? TextRenderer.MeasureText(item.Text, Font) : item.TextSize;
                Rectangle caption;
                // Only Top gets its own placement here: any other TextLocation, Right and Bottom
                // included, puts the caption at the left of the cell. DevExpress puts the caption
                // on the side that is named.
                if (item.TextLocation == Locations.Top)
                {
                    caption = new Rectangle(cell.X, cell.Y, cell.Width, textSize.Height);
                    cell = Rectangle.FromLTRB(cell.Left, cell.Top + textSize.Height + 2, cell.Right, cell.Bottom);
                }
                else
                {
                    caption = new Rectangle(cell.X, cell.Y, textSize.Width, cell.Height);
                    cell = Rectangle.FromLTRB(cell.Left + textSize.Width + 5, cell.Top, cell.Right, cell.Bottom);
                }
                captions.Add(Tuple.Create(caption, item.Text, false));
            }
            if (item.Alignment.HasValue)
            {
                Size size = control.PreferredSize;
                size = new Size(Math.Min(size.Width, cell.Width), Math.Min(size.Height, cell.Height));
                int x = cell.X, y = cell.Y + (cell.Height - size.Height) / 2;
                ContentAlignment a = item.Alignment.Value;
                if (a == ContentAlignment.TopCenter || a == ContentAlignment.MiddleCenter || a == ContentAlignment.BottomCenter)
                {
                    x += (cell.Width - size.Width) / 2;
                }
                else if (a == ContentAlignment.TopRight || a == ContentAlignment.MiddleRight || a == ContentAlignment.BottomRight)
                {
                    x += cell.Width - size.Width;
                }
                cell = new Rectangle(new Point(x, y), size);
            }
            control.Bounds = cell;
        }

        /// <summary>Gives a hidden rectangle to the visible items that touch it from above, the left, below or the right.</summary>
        private static void Absorb(Dictionary<BaseLayoutItem, Rectangle> rects, List<BaseLayoutItem> visible, Rectangle hidden)
        {
            Func<Rectangle, bool>[] touches =
            {
                r => r.Bottom == hidden.Top && r.Left >= hidden.Left && r.Right <= hidden.Right,
                r => r.Right == hidden.Left && r.Top >= hidden.Top && r.Bottom <= hidden.Bottom,
                r => r.Top == hidden.Bottom && r.Left >= hidden.Left && r.Right <= hidden.Right,
                r => r.Left == hidden.Right && r.Top >= hidden.Top && r.Bottom <= hidden.Bottom,
            };
            for (int side = 0; side < touches.Length; side++)
            {
                List<BaseLayoutItem> neighbours = visible.Where(i => touches[side](rects[i])).ToList();
                if (neighbours.Count == 0)
                {
                    continue;
                }
                foreach (BaseLayoutItem n in neighbours)
                {
                    Rectangle r = rects[n];
                    rects[n] = side == 0 ? Rectangle.FromLTRB(r.Left, r.Top, r.Right, hidden.Bottom)
                        : side == 1 ? Rectangle.FromLTRB(r.Left, r.Top, hidden.Right, r.Bottom)
                        : side == 2 ? Rectangle.FromLTRB(r.Left, hidden.Top, r.Right, r.Bottom)
                        : Rectangle.FromLTRB(hidden.Left, r.Top, r.Right, r.Bottom);
                }
                return;
            }
        }

        /// <summary>
        /// Maps a design coordinate to the actual one: the spans between item edges that no fixed-size item covers
        /// share the difference between the actual and the design length, in proportion to their length.
        /// </summary>
        private static Func<int, int> Stretch(IEnumerable<Tuple<int, int, bool>> spans, int design, int actual)
        {
            List<Tuple<int, int, bool>> list = spans.ToList();
            List<int> edges = list.SelectMany(s => new[] { s.Item1, s.Item2 }).Concat(new[] { 0, design }).Distinct().OrderBy(x => x).ToList();
            List<Tuple<int, int>> free = new List<Tuple<int, int>>();
            for (int i = 0; i + 1 < edges.Count; i++)
            {
                int a = edges[i], b = edges[i + 1];
                if (!list.Any(s => s.Item3 && s.Item1 <= a && s.Item2 >= b))
                {
                    free.Add(Tuple.Create(a, b));
                }
            }
            int freeLength = free.Sum(f => f.Item2 - f.Item1);
            int extra = actual - design;
            if (freeLength == 0)
            {
                return x => x;
            }
            extra = Math.Max(extra, -freeLength);
            return x =>
            {
                double moved = 0;
                foreach (Tuple<int, int> f in free)
                {
                    if (x > f.Item1)
                    {
                        moved += (double)(Math.Min(x, f.Item2) - f.Item1) * extra / freeLength;
                    }
                }
                return x + (int)Math.Round(moved);
            };
        }

        /// <summary>A press on a splitter starts dragging it.</summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            dragged = e.Button == MouseButtons.Left ? SplitterAt(e.Location) : null;
            dragStart = e.Location;
        }

        /// <summary>Shows the splitter cursor over a splitter.</summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            SplitterItem splitter = dragged ?? SplitterAt(e.Location);
            Cursor = splitter == null ? Cursors.Default : splitter.Size.Height > splitter.Size.Width ? Cursors.VSplit : Cursors.HSplit;
        }

        /// <summary>Dropping a splitter moves it; the items on its two sides grow and shrink by as much.</summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            SplitterItem splitter = dragged;
            dragged = null;
            if (splitter == null || splitter.Parent == null)
            {
                return;
            }
            bool across = splitter.Size.Height > splitter.Size.Width;
            int delta = (int)Math.Round((across ? e.X - dragStart.X : e.Y - dragStart.Y) / splitters[splitter].Item2);
            Rectangle s = splitter.Bounds;
            Func<Rectangle, bool> beside = r => across ? r.Top < s.Bottom && r.Bottom > s.Top : r.Left < s.Right && r.Right > s.Left;
            List<BaseLayoutItem> before = splitter.Parent.Items.Where(i => beside(i.Bounds) && (across ? i.Bounds.Right == s.Left : i.Bounds.Bottom == s.Top)).ToList();
            List<BaseLayoutItem> after = splitter.Parent.Items.Where(i => beside(i.Bounds) && (across ? i.Bounds.Left == s.Right : i.Bounds.Top == s.Bottom)).ToList();
            int room = 10;
            delta = Math.Max(delta, -before.Select(i => across ? i.Size.Width : i.Size.Height).DefaultIfEmpty(0).Min() + room);
            delta = Math.Min(delta, after.Select(i => across ? i.Size.Width : i.Size.Height).DefaultIfEmpty(0).Min() - room);
            Size grow = across ? new Size(delta, 0) : new Size(0, delta);
            before.ForEach(i => i.Size += grow);
            after.ForEach(i =>
            {
                i.Location += grow;
                i.Size -= grow;
            });
            splitter.Location += grow;
            PerformLayout();
        }

        private SplitterItem SplitterAt(Point point)
        {
            return splitters.FirstOrDefault(s => s.Value.Item1.Contains(point)).Key;
        }

        /// <summary>Draws item captions and group borders.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (Tuple<Rectangle, string, bool> caption in captions)
            {
                Rectangle r = caption.Item1;
                r.Offset(AutoScrollPosition);
                if (caption.Item3)
                {
                    Rectangle border = Rectangle.FromLTRB(r.Left + 1, r.Top + 1, r.Right - 2, r.Bottom - 2);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, border);
                    if (caption.Item2 != null)
                    {
                        TextRenderer.DrawText(e.Graphics, caption.Item2, Font, new Rectangle(r.X + 6, r.Y + 4, r.Width - 12, 18), ForeColor,
                            TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                    }
                }
                else
                {
                    TextRenderer.DrawText(e.Graphics, caption.Item2, Font, r, ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                }
            }
        }
    }
}
