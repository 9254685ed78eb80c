// Stands in for DevExpress WinForms ribbons (DevExpress.XtraBars.Ribbon, .Navigation): a ribbon is a row of page
// tabs over a tool strip that shows the selected page's groups; the status bar is a status strip.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins.XtraForm;
using DevExpress.Utils;
using DevExpress.XtraEditors;

namespace DevExpress.XtraBars.Ribbon
{
    /// <summary>Size of an item on a ribbon.</summary>
    public enum RibbonItemStyles { Default, Large }

    /// <summary>The ribbon's look.</summary>
    public enum RibbonControlStyle { Default, Office2013 }

    /// <summary>Whether page tabs show.</summary>
    public enum ShowPageHeadersMode { Default, Show, Hide }

    /// <summary>Lets a handler stop the ribbon's right-click menu.</summary>
    public class RibbonCustomizationMenuEventArgs : EventArgs
    {
        /// <summary>Whether the menu shows.</summary>
        public bool ShowCustomizationMenu { get; set; } = true;
    }

    /// <summary>Handles the ribbon's right-click menu.</summary>
    public delegate void RibbonCustomizationMenuEventHandler(object sender, RibbonCustomizationMenuEventArgs e);

    /// <summary>A form with a ribbon and a status bar.</summary>
    public class RibbonForm : XtraForm
    {
        /// <summary>The form's ribbon.</summary>
        public RibbonControl Ribbon { get; set; }

        /// <summary>The form's status bar.</summary>
        public RibbonStatusBar StatusBar { get; set; }

        /// <summary>The painter of the form's border, which gives the caption icon.</summary>
        protected virtual FormPainter CreateFormBorderPainter()
        {
            return new RibbonFormPainter(this, UserLookAndFeel.Default);
        }

        /// <summary>Shows the painter's icon, or none.</summary>
        protected override void OnLoad(EventArgs e)
        {
            Icon icon = CreateFormBorderPainter().Icon;
            if (icon == null)
            {
                ShowIcon = false;
            }
            else
            {
                Icon = icon;
            }
            base.OnLoad(e);
        }
    }

    /// <summary>Paints a ribbon form's border.</summary>
    public class RibbonFormPainter : FormPainter
    {
        /// <summary>A painter for the form.</summary>
        public RibbonFormPainter(RibbonForm form, UserLookAndFeel lookAndFeel) : base(form, lookAndFeel)
        {
        }
    }

    /// <summary>The quick access toolbar.</summary>
    public class RibbonQuickAccessToolbar
    {
        /// <summary>Whether its customize button shows.</summary>
        public bool ShowCustomizeItem { get; set; }
    }

    /// <summary>Pages of a ribbon.</summary>
    public class RibbonPageCollection : Collection<RibbonPage>
    {
        private readonly RibbonControl ribbon;

        internal RibbonPageCollection(RibbonControl ribbon)
        {
            this.ribbon = ribbon;
        }

        /// <summary>Adds the pages.</summary>
        public void AddRange(RibbonPage[] pages)
        {
            foreach (RibbonPage page in pages)
            {
                Add(page);
            }
        }

        protected override void InsertItem(int index, RibbonPage item)
        {
            base.InsertItem(index, item);
            item.Ribbon = ribbon;
            ribbon.Rebuild();
        }
    }

    /// <summary>Groups of a ribbon page.</summary>
    public class RibbonPageGroupCollection : Collection<RibbonPageGroup>
    {
        private readonly RibbonPage page;

        internal RibbonPageGroupCollection(RibbonPage page)
        {
            this.page = page;
        }

        /// <summary>Adds the groups.</summary>
        public void AddRange(RibbonPageGroup[] groups)
        {
            foreach (RibbonPageGroup group in groups)
            {
                Add(group);
            }
        }

        protected override void InsertItem(int index, RibbonPageGroup item)
        {
            base.InsertItem(index, item);
            item.Page = page;
            page.Ribbon?.Rebuild();
        }
    }

    /// <summary>A page of a ribbon: its groups of items.</summary>
    public class RibbonPage : Component
    {
        private bool visible = true;
        private string text;

        /// <summary>An empty page.</summary>
        public RibbonPage()
        {
            Groups = new RibbonPageGroupCollection(this);
        }

        /// <summary>The page's groups.</summary>
        public RibbonPageGroupCollection Groups { get; }

        /// <summary>The page's name.</summary>
        public string Name { get; set; }

        /// <summary>The page's tab text.</summary>
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                Ribbon?.Rebuild();
            }
        }

        /// <summary>Whether the page shows.</summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                Ribbon?.Rebuild();
            }
        }

        internal RibbonControl Ribbon { get; set; }
    }

    /// <summary>A group of items on a ribbon page.</summary>
    public class RibbonPageGroup : Component
    {
        private bool visible = true;

        /// <summary>An empty group.</summary>
        public RibbonPageGroup()
        {
            ItemLinks = new BarItemLinks();
            ItemLinks.Changed += () => Page?.Ribbon?.Rebuild();
        }

        /// <summary>The group's items.</summary>
        public BarItemLinks ItemLinks { get; }

        /// <summary>The group's name.</summary>
        public string Name { get; set; }

        /// <summary>The group's caption.</summary>
        public string Text { get; set; }

        /// <summary>Whether long captions are cut.</summary>
        public bool AllowTextClipping { get; set; }

        /// <summary>Whether the caption has a button.</summary>
        public bool ShowCaptionButton { get; set; }

        /// <summary>Whether the group shows.</summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                Page?.Ribbon?.Rebuild();
            }
        }

        internal RibbonPage Page { get; set; }
    }

    /// <summary>A ribbon: page tabs over a tool strip of the selected page's items, docked at the top.</summary>
    public class RibbonControl : Control, ISupportInitialize
    {
        private readonly ToolStrip headers = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Top };
        private readonly ToolStrip body = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Top };
        private readonly BarManager manager = new BarManager();
        private ShowPageHeadersMode showPageHeadersMode;
        private RibbonPage selectedPage;
        private bool initializing;

        /// <summary>An empty ribbon.</summary>
        public RibbonControl()
        {
            Dock = DockStyle.Top;
            Pages = new RibbonPageCollection(this);
            Controls.Add(body);
            Controls.Add(headers);
            body.MouseUp += (sender, e) => OnMouseUp(e);
        }

        /// <summary>The ribbon's items.</summary>
        public BarItems Items { get { return manager.Items; } }

        /// <summary>The ribbon's pages.</summary>
        public RibbonPageCollection Pages { get; }

        internal RibbonPage SelectedPage
        {
            get { return selectedPage; }
            set
            {
                selectedPage = value;
                Rebuild();
            }
        }

        /// <summary>The button that folds the ribbon.</summary>
        public BarButtonItem ExpandCollapseItem { get; } = new BarButtonItem();

        /// <summary>The highest item id given out.</summary>
        public int MaxItemId { get; set; }

        /// <summary>Shared bar settings.</summary>
        public BarAndDockingController Controller { get; set; }

        /// <summary>The ribbon's look.</summary>
        public RibbonControlStyle RibbonStyle { get; set; }

        /// <summary>Whether the application button shows.</summary>
        public DefaultBoolean ShowApplicationButton { get; set; }

        /// <summary>Whether the display options button shows.</summary>
        public DefaultBoolean ShowDisplayOptionsMenuButton { get; set; }

        /// <summary>Whether the fold button shows.</summary>
        public DefaultBoolean ShowExpandCollapseButton { get; set; }

        /// <summary>Whether the page tabs show.</summary>
        public ShowPageHeadersMode ShowPageHeadersMode
        {
            get { return showPageHeadersMode; }
            set
            {
                showPageHeadersMode = value;
                Rebuild();
            }
        }

        /// <summary>Whether the toolbar's customize item shows.</summary>
        public bool ShowToolbarCustomizeItem { get; set; }

        /// <summary>The form's status bar.</summary>
        public RibbonStatusBar StatusBar { get; set; }

        /// <summary>The quick access toolbar.</summary>
        public RibbonQuickAccessToolbar Toolbar { get; } = new RibbonQuickAccessToolbar();

        /// <summary>Raised before the right-click menu shows.</summary>
        public event RibbonCustomizationMenuEventHandler ShowCustomizationMenu;

        /// <summary>Raised when any item of the ribbon is clicked.</summary>
        public event ItemClickEventHandler ItemClick
        {
            add { manager.ItemClick += value; }
            remove { manager.ItemClick -= value; }
        }

        /// <summary>A right click offers to fold the ribbon unless a handler says no.</summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            RibbonCustomizationMenuEventArgs args = new RibbonCustomizationMenuEventArgs();
            ShowCustomizationMenu?.Invoke(this, args);
            if (args.ShowCustomizationMenu)
            {
                ContextMenuStrip menu = new ContextMenuStrip();
                menu.Items.Add(body.Visible ? "Minimize the Ribbon" : "Show the Ribbon", null, (s, a) =>
                {
                    body.Visible = !body.Visible;
                    Rebuild();
                });
                menu.Show(this, e.Location);
            }
        }

        /// <summary>Shows the page tabs and the selected page's visible groups, a separator after each.</summary>
        internal void Rebuild()
        {
            if (initializing)
            {
                return;
            }
            if (selectedPage == null || !selectedPage.Visible || !Pages.Contains(selectedPage))
            {
                selectedPage = null;
                foreach (RibbonPage page in Pages)
                {
                    if (page.Visible)
                    {
                        selectedPage = page;
                        break;
                    }
                }
            }
            Clear(headers.Items);
            foreach (RibbonPage page in Pages)
            {
                if (page.Visible)
                {
                    ToolStripButton tab = new ToolStripButton(page.Text) { Checked = page == selectedPage };
                    tab.Click += (sender, e) => SelectedPage = page;
                    headers.Items.Add(tab);
                }
            }
            headers.Visible = showPageHeadersMode != ShowPageHeadersMode.Hide;
            Clear(body.Items);
            if (selectedPage != null)
            {
                foreach (RibbonPageGroup group in selectedPage.Groups)
                {
                    if (!group.Visible)
                    {
                        continue;
                    }
                    foreach (BarItemLink link in group.ItemLinks)
                    {
                        body.Items.Add(link.Item.CreateView(link, false));
                    }
                    body.Items.Add(new ToolStripSeparator());
                }
            }
            Height = (headers.Visible ? headers.PreferredSize.Height : 0) + (body.Visible ? body.PreferredSize.Height : 0);
        }

        private static void Clear(ToolStripItemCollection items)
        {
            while (items.Count > 0)
            {
                ToolStripItem item = items[0];
                items.RemoveAt(0);
                item.Dispose();
            }
        }

        void ISupportInitialize.BeginInit()
        {
            initializing = true;
        }

        void ISupportInitialize.EndInit()
        {
            initializing = false;
            Rebuild();
        }
    }

    /// <summary>A status bar of item links, docked at the bottom.</summary>
    public class RibbonStatusBar : Control
    {
        private readonly StatusStrip strip = new StatusStrip { Dock = DockStyle.Fill, SizingGrip = false };

        /// <summary>An empty status bar.</summary>
        public RibbonStatusBar()
        {
            Dock = DockStyle.Bottom;
            Height = 24;
            Controls.Add(strip);
            ItemLinks = new BarItemLinks();
            ItemLinks.Changed += Rebuild;
        }

        /// <summary>The links shown.</summary>
        public BarItemLinks ItemLinks { get; }

        /// <summary>The ribbon of the form.</summary>
        public RibbonControl Ribbon { get; set; }

        private void Rebuild()
        {
            strip.Items.Clear();
            foreach (BarItemLink link in ItemLinks)
            {
                strip.Items.Add(link.Item.CreateView(link, false));
            }
        }
    }
}

namespace DevExpress.XtraBars.Navigation
{
    /// <summary>Tabbed pages.</summary>
    public class TabPane : TabControl
    {
    }

    /// <summary>A page of a tab pane.</summary>
    public class TabNavigationPage : TabPage
    {
    }
}
