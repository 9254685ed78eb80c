// Stands in for the IDE extensibility framework's menu item: a command of a menu, the IDE shows
// its caption and icon and calls its handler when it is clicked.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace SelsaRen.Common.Extensibility
{
    /// <summary>Called when the item is clicked.</summary>
    public delegate void ItemHandler(Item item);

    /// <summary>
    /// A menu item; with sub-items it is a sub-menu. Before the IDE shows an item it raises
    /// OnQueryStatus, so the add-in can hide it.
    /// </summary>
    public class Item
    {
        /// <summary>A line between groups of items.</summary>
        public static readonly Item SEPARATOR = new Item("-", null, null, "");

        public Item(string caption, Image icon, ItemHandler handler, string shortcut)
        {
            Caption = caption;
            Icon = icon;
            Handler = handler;
            Shortcut = shortcut;
            Visible = true;
            Items = new List<Item>();
        }

        public string Caption { get; private set; }

        public Image Icon { get; private set; }

        public ItemHandler Handler { get; private set; }

        public string Shortcut { get; private set; }

        public bool Visible { get; set; }

        public List<Item> Items { get; private set; }

        public event EventHandler OnQueryStatus;

        /// <summary>A new item with the same caption, icon, handler and sub-items, and no status handler.</summary>
        public Item Copy()
        {
            Item copy = new Item(Caption, Icon, Handler, Shortcut);
            copy.Items.AddRange(Items);
            return copy;
        }

        /// <summary>The IDE asks the item's status before showing it.</summary>
        public void QueryStatus()
        {
            if (OnQueryStatus != null)
                OnQueryStatus(this, EventArgs.Empty);
        }

        /// <summary>The IDE runs the item's command.</summary>
        public void Click()
        {
            if (Handler != null)
                Handler(this);
        }
    }
}
