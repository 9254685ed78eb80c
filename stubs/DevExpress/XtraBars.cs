// Stands in for DevExpress WinForms bars (DevExpress.XtraBars): bar items are shown as tool strip items, menu items
// and status labels; popup menus are context menus built from their links.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;

namespace DevExpress.XtraBars
{
    /// <summary>Whether an item is shown.</summary>
    public enum BarItemVisibility { Always, Never }

    /// <summary>Which link settings override the item's.</summary>
    public enum BarLinkUserDefines { None, PaintStyle }

    /// <summary>What a link shows: caption, image or both.</summary>
    public enum BarItemPaintStyle { Standard, CaptionGlyph }

    /// <summary>Handles a click on a bar item.</summary>
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>The clicked item and link.</summary>
    public class ItemClickEventArgs : EventArgs
    {
        internal ItemClickEventArgs(BarItem item)
        {
            Item = item;
        }

        /// <summary>The item clicked.</summary>
        public BarItem Item { get; }
    }

    /// <summary>Images of a bar item.</summary>
    public class BarItemImageOptions
    {
        private readonly BarItem owner;
        private Image image;

        internal BarItemImageOptions(BarItem owner)
        {
            this.owner = owner;
        }

        /// <summary>The item's image.</summary>
        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                owner.UpdateViews();
            }
        }
    }

    /// <summary>A command shown on bars, ribbons and menus; each place shows it through a tool strip item.</summary>
    public class BarItem : Component
    {
        private readonly System.Collections.Generic.List<ToolStripItem> views = new System.Collections.Generic.List<ToolStripItem>();
        private string caption;
        private bool enabled = true;
        private BarItemVisibility visibility;

        /// <summary>A bar item.</summary>
        public BarItem()
        {
            ImageOptions = new BarItemImageOptions(this);
        }

        /// <summary>Text shown.</summary>
        public string Caption
        {
            get { return caption; }
            set
            {
                caption = value;
                UpdateViews();
            }
        }

        /// <summary>The item's name.</summary>
        public string Name { get; set; }

        /// <summary>Data of the item.</summary>
        public object Tag { get; set; }

        /// <summary>The item's id in its manager.</summary>
        public int Id { get; set; }

        /// <summary>Whether the item can be clicked.</summary>
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                UpdateViews();
            }
        }

        /// <summary>The item's images.</summary>
        public BarItemImageOptions ImageOptions { get; }

        /// <summary>The item's image.</summary>
        public Image Glyph
        {
            get { return ImageOptions.Image; }
            set { ImageOptions.Image = value; }
        }

        /// <summary>Size of the item on a ribbon.</summary>
        public RibbonItemStyles RibbonStyle { get; set; }

        /// <summary>Whether the item is shown.</summary>
        public BarItemVisibility Visibility
        {
            get { return visibility; }
            set
            {
                visibility = value;
                UpdateViews();
            }
        }

        /// <summary>The manager that holds the item.</summary>
        public BarManager Manager { get; internal set; }

        /// <summary>Raised when the item is clicked.</summary>
        public event ItemClickEventHandler ItemClick;

        /// <summary>A new tool strip item that shows this item, in a menu or on a bar.</summary>
        internal ToolStripItem CreateView(BarItemLink link, bool inMenu)
        {
            ToolStripItem view = CreateToolStripItem(inMenu);
            view.Tag = link;
            view.Click += (sender, e) => PerformClick(link);
            views.Add(view);
            UpdateView(view);
            return view;
        }

        /// <summary>The kind of tool strip item this item shows as.</summary>
        internal virtual ToolStripItem CreateToolStripItem(bool inMenu)
        {
            if (inMenu)
            {
                return new ToolStripMenuItem();
            }
            return new ToolStripButton
            {
                TextImageRelation = RibbonStyle == RibbonItemStyles.Large ? TextImageRelation.ImageAboveText : TextImageRelation.ImageBeforeText,
                ImageScaling = ToolStripItemImageScaling.None
            };
        }

        internal virtual void UpdateView(ToolStripItem view)
        {
            BarItemLink link = (BarItemLink)view.Tag;
            view.Text = link != null ? link.Caption : Caption;
            view.Image = Glyph;
            view.Enabled = Enabled;
            view.Visible = Visibility != BarItemVisibility.Never && (link == null || link.Visible);
        }

        internal void UpdateViews()
        {
            views.RemoveAll(v => v.IsDisposed);
            foreach (ToolStripItem view in views)
            {
                UpdateView(view);
            }
        }

        /// <summary>Runs the item's click: the item's handlers, then its manager's.</summary>
        internal virtual void PerformClick(BarItemLink link)
        {
            ItemClickEventArgs e = new ItemClickEventArgs(this);
            ItemClick?.Invoke(this, e);
            Manager?.OnItemClick(e);
        }
    }

    /// <summary>A push button item.</summary>
    public class BarButtonItem : BarItem
    {
    }

    /// <summary>An item with a checked state that a click toggles.</summary>
    public class BarCheckItem : BarItem
    {
        private bool isChecked;

        /// <summary>Whether the item is checked.</summary>
        public bool Checked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                UpdateViews();
            }
        }

        internal override void UpdateView(ToolStripItem view)
        {
            base.UpdateView(view);
            ToolStripButton button = view as ToolStripButton;
            if (button != null)
            {
                button.Checked = isChecked;
            }
            ToolStripMenuItem menuItem = view as ToolStripMenuItem;
            if (menuItem != null)
            {
                menuItem.Checked = isChecked;
            }
        }

        internal override void PerformClick(BarItemLink link)
        {
            Checked = !Checked;
            base.PerformClick(link);
        }
    }

    /// <summary>A text (and image) shown on a bar, such as a status bar panel.</summary>
    public class BarStaticItem : BarItem
    {
        internal override ToolStripItem CreateToolStripItem(bool inMenu)
        {
            return inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripStatusLabel();
        }
    }

    /// <summary>An item that holds links to other items.</summary>
    public class BarLinkContainerItem : BarItem
    {
        /// <summary>An empty container.</summary>
        public BarLinkContainerItem()
        {
            ItemLinks = new BarItemLinks();
            ItemLinks.Changed += UpdateViews;
            LinksPersistInfo = new LinksInfo(ItemLinks);
        }

        /// <summary>The links held.</summary>
        public BarItemLinks ItemLinks { get; }

        /// <summary>Adds links as the designer writes them.</summary>
        public LinksInfo LinksPersistInfo { get; }

        /// <summary>Adds a link to each item.</summary>
        public void AddItems(BarItem[] items)
        {
            foreach (BarItem item in items)
            {
                ItemLinks.Add(item);
            }
        }

        internal override ToolStripItem CreateToolStripItem(bool inMenu)
        {
            return inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
        }

        internal override void UpdateView(ToolStripItem view)
        {
            base.UpdateView(view);
            ToolStripDropDownItem dropDown = (ToolStripDropDownItem)view;
            ItemLinks.Fill(dropDown.DropDownItems);
        }
    }

    /// <summary>A sub-menu.</summary>
    public class BarSubItem : BarLinkContainerItem
    {
    }

    /// <summary>One place an item is shown: a menu entry or a ribbon button.</summary>
    public class BarItemLink
    {
        private string caption;
        private bool visible = true;

        internal BarItemLink(BarItem item, bool beginGroup)
        {
            Item = item;
            BeginGroup = beginGroup;
        }

        internal BarItem Item { get; }

        internal bool BeginGroup { get; }

        /// <summary>The link's text: the item's unless set here.</summary>
        public string Caption
        {
            get { return caption ?? Item.Caption; }
            set
            {
                caption = value;
                Item.UpdateViews();
            }
        }

        /// <summary>Whether the link is shown.</summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                Item.UpdateViews();
            }
        }
    }

    /// <summary>Links, in order.</summary>
    public class BarItemLinks : Collection<BarItemLink>
    {
        internal event Action Changed;

        /// <summary>Adds a link to the item.</summary>
        public BarItemLink Add(BarItem item)
        {
            BarItemLink link = new BarItemLink(item, false);
            Add(link);
            return link;
        }

        protected override void InsertItem(int index, BarItemLink item)
        {
            base.InsertItem(index, item);
            Changed?.Invoke();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Changed?.Invoke();
        }

        /// <summary>Replaces the menu items with views of these links, a separator before each group.</summary>
        internal void Fill(ToolStripItemCollection target)
        {
            ToolStripItem[] old = new ToolStripItem[target.Count];
            target.CopyTo(old, 0);
            target.Clear();
            foreach (ToolStripItem item in old)
            {
                item.Dispose();
            }
            foreach (BarItemLink link in this)
            {
                if (link.BeginGroup && target.Count > 0 && link.Visible && link.Item.Visibility != BarItemVisibility.Never)
                {
                    target.Add(new ToolStripSeparator());
                }
                target.Add(link.Item.CreateView(link, true));
            }
        }
    }

    /// <summary>Designer form of a link.</summary>
    public class LinkPersistInfo
    {
        /// <summary>A link to the item.</summary>
        public LinkPersistInfo(BarItem item) : this(item, false)
        {
        }

        /// <summary>A link to the item, starting a group when beginGroup is true.</summary>
        public LinkPersistInfo(BarItem item, bool beginGroup)
        {
            Item = item;
            BeginGroup = beginGroup;
        }

        /// <summary>A link to the item with its own paint style.</summary>
        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, BarItemPaintStyle paintStyle) : this(item, false)
        {
        }

        internal BarItem Item { get; }

        internal bool BeginGroup { get; }
    }

    /// <summary>Adds designer links to a link list.</summary>
    public class LinksInfo
    {
        private readonly BarItemLinks links;

        internal LinksInfo(BarItemLinks links)
        {
            this.links = links;
        }

        /// <summary>Adds the links at the end.</summary>
        public void AddRange(LinkPersistInfo[] infos)
        {
            foreach (LinkPersistInfo info in infos)
            {
                Insert(links.Count, info);
            }
        }

        /// <summary>Inserts the link at the position.</summary>
        public void Insert(int index, LinkPersistInfo info)
        {
            links.Insert(Math.Min(index, links.Count), new BarItemLink(info.Item, info.BeginGroup));
        }
    }

    /// <summary>The items of a manager.</summary>
    public class BarItems : Collection<BarItem>
    {
        private readonly BarManager manager;

        internal BarItems(BarManager manager)
        {
            this.manager = manager;
        }

        /// <summary>The item of this name, or null.</summary>
        public BarItem this[string name]
        {
            get
            {
                foreach (BarItem item in this)
                {
                    if (item.Name == name)
                    {
                        return item;
                    }
                }
                return null;
            }
        }

        /// <summary>Adds the items.</summary>
        public void AddRange(BarItem[] items)
        {
            foreach (BarItem item in items)
            {
                Add(item);
            }
        }

        protected override void InsertItem(int index, BarItem item)
        {
            base.InsertItem(index, item);
            item.Manager = manager;
        }
    }

    /// <summary>Holds the bar items of a form and raises their clicks.</summary>
    public class BarManager : Component, ISupportInitialize
    {
        /// <summary>A manager.</summary>
        public BarManager()
        {
            Items = new BarItems(this);
        }

        /// <summary>A manager owned by the container.</summary>
        public BarManager(IContainer container) : this()
        {
            container.Add(this);
        }

        /// <summary>The items.</summary>
        public BarItems Items { get; }

        /// <summary>The controls that bars dock in.</summary>
        public Collection<BarDockControl> DockControls { get; } = new Collection<BarDockControl>();

        /// <summary>The form the bars belong to.</summary>
        public Control Form { get; set; }

        /// <summary>The highest item id given out.</summary>
        public int MaxItemId { get; set; }

        /// <summary>Shared bar settings.</summary>
        public BarAndDockingController Controller { get; set; }

        /// <summary>Raised when any item of the manager is clicked.</summary>
        public event ItemClickEventHandler ItemClick;

        internal void OnItemClick(ItemClickEventArgs e)
        {
            ItemClick?.Invoke(this, e);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>A strip along a form's edge where bars dock.</summary>
    public class BarDockControl : Control
    {
        /// <summary>The manager of the bars.</summary>
        public BarManager Manager { get; set; }
    }

    /// <summary>Glyph sizes of bars.</summary>
    public class BarManagerProperties
    {
        /// <summary>Size of small images.</summary>
        public Size DefaultGlyphSize { get; set; } = new Size(16, 16);

        /// <summary>Size of large images.</summary>
        public Size DefaultLargeGlyphSize { get; set; } = new Size(32, 32);

        /// <summary>Whether images follow the screen's scale.</summary>
        public bool ScaleIcons { get; set; }
    }

    /// <summary>Settings shared by bars and ribbons.</summary>
    public class BarAndDockingController : Component, ISupportInitialize
    {
        /// <summary>Bar settings.</summary>
        public BarManagerProperties PropertiesBar { get; } = new BarManagerProperties();

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>A context menu built from links.</summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        private readonly ContextMenuStrip menu = new ContextMenuStrip();

        /// <summary>An empty menu.</summary>
        public PopupMenu()
        {
            ItemLinks = new BarItemLinks();
            LinksPersistInfo = new LinksInfo(ItemLinks);
        }

        /// <summary>An empty menu owned by the container.</summary>
        public PopupMenu(IContainer container) : this()
        {
            container.Add(this);
        }

        /// <summary>The links shown.</summary>
        public BarItemLinks ItemLinks { get; }

        /// <summary>Adds links as the designer writes them.</summary>
        public LinksInfo LinksPersistInfo { get; }

        /// <summary>The manager of the items.</summary>
        public BarManager Manager { get; set; }

        /// <summary>The menu's name.</summary>
        public string Name { get; set; }

        /// <summary>Raised before the menu shows.</summary>
        public event EventHandler Popup;

        /// <summary>Shows the menu at a screen point.</summary>
        public void ShowPopup(Point point)
        {
            Popup?.Invoke(this, EventArgs.Empty);
            ItemLinks.Fill(menu.Items);
            menu.Show(point);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                menu.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
