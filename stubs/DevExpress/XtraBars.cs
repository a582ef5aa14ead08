// Stand-in for the DevExpress control suite, which no package registry here serves.
// Written for this program's own calls only; it is not DevExpress code.
// This file: bar items and popup menus (DevExpress.XtraBars). A popup menu is shown as a
// WinForms ContextMenuStrip.

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>
    /// Data for <see cref="BarItem.ItemClick"/>.
    /// </summary>
    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; private set; }
    }

    /// <summary>
    /// A command that menus show; clicking it raises <see cref="ItemClick"/>.
    /// </summary>
    public class BarItem : Component
    {
        public BarItem()
        {
            Enabled = true;
        }

        public event ItemClickEventHandler ItemClick;

        public string Caption { get; set; }

        public bool Enabled { get; set; }

        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Raises <see cref="ItemClick"/> unless the item is disabled.
        /// </summary>
        internal void RaiseItemClick()
        {
            if (!Enabled)
            {
                return;
            }
            ItemClickEventHandler handler = ItemClick;
            if (handler != null)
            {
                handler(this, new ItemClickEventArgs(this));
            }
        }
    }

    /// <summary>
    /// A plain command item.
    /// </summary>
    public class BarButtonItem : BarItem
    {
    }

    /// <summary>
    /// The place of one item in a menu.
    /// </summary>
    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; private set; }
    }

    /// <summary>
    /// The items of a <see cref="BarManager"/>.
    /// </summary>
    public class BarItemCollection : Collection<BarItem>
    {
        public void AddRange(BarItem[] items)
        {
            foreach (BarItem item in items)
            {
                Add(item);
            }
        }
    }

    /// <summary>
    /// The item links of a <see cref="PopupMenu"/>.
    /// </summary>
    public class LinkPersistInfoCollection : Collection<LinkPersistInfo>
    {
        public void AddRange(LinkPersistInfo[] links)
        {
            foreach (LinkPersistInfo link in links)
            {
                Add(link);
            }
        }
    }

    /// <summary>
    /// An edge area of a form that bars dock to. No bars are drawn, so it stays empty.
    /// </summary>
    public class BarDockControl : Control
    {
        public BarDockControl()
        {
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
            CausesValidation = false;
        }
    }

    /// <summary>
    /// Keeps the bar items of a form and attaches popup menus to its controls.
    /// </summary>
    public class BarManager : Component, ISupportInitialize
    {
        private readonly Collection<BarDockControl> dockControls = new Collection<BarDockControl>();
        private readonly BarItemCollection items = new BarItemCollection();
        private readonly Dictionary<Control, PopupMenu> popupMenus = new Dictionary<Control, PopupMenu>();

        public BarManager()
        {
        }

        public BarManager(IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        public Collection<BarDockControl> DockControls
        {
            get { return dockControls; }
        }

        /// <summary>
        /// Gets or sets the form or user control whose bars this manager keeps.
        /// </summary>
        public Control Form { get; set; }

        public BarItemCollection Items
        {
            get { return items; }
        }

        public int MaxItemId { get; set; }

        /// <summary>
        /// Makes a right-click on <paramref name="control"/> show <paramref name="menu"/>; a null
        /// menu takes the menu away.
        /// </summary>
        public void SetPopupContextMenu(Control control, PopupMenu menu)
        {
            PopupMenu old;
            if (popupMenus.TryGetValue(control, out old) && control.ContextMenuStrip == old.Strip)
            {
                control.ContextMenuStrip = null;
            }
            popupMenus.Remove(control);
            if (menu == null)
            {
                return;
            }
            popupMenus[control] = menu;
            // Mono gives text boxes a built-in ContextMenu that wins over ContextMenuStrip;
            // clearing it lets the popup menu show, as it does on .NET.
            if (control is TextBoxBase)
            {
                control.ContextMenu = null;
            }
            control.ContextMenuStrip = menu.Strip;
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
                foreach (BarItem item in items)
                {
                    item.Dispose();
                }
                popupMenus.Clear();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A context menu of linked bar items. Each time it opens it shows the items' current
    /// captions and enabled states; clicking one raises that item's ItemClick.
    /// </summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        private readonly LinkPersistInfoCollection linksPersistInfo = new LinkPersistInfoCollection();
        private readonly ContextMenuStrip strip = new ContextMenuStrip();

        public PopupMenu()
        {
            strip.Opening += Strip_Opening;
        }

        public PopupMenu(IContainer container)
            : this()
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        public LinkPersistInfoCollection LinksPersistInfo
        {
            get { return linksPersistInfo; }
        }

        public BarManager Manager { get; set; }

        public string Name { get; set; }

        internal ContextMenuStrip Strip
        {
            get { return strip; }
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
                strip.Dispose();
            }
            base.Dispose(disposing);
        }

        private void Strip_Opening(object sender, CancelEventArgs e)
        {
            ToolStripItem[] oldItems = new ToolStripItem[strip.Items.Count];
            strip.Items.CopyTo(oldItems, 0);
            strip.Items.Clear();
            foreach (ToolStripItem oldItem in oldItems)
            {
                oldItem.Dispose();
            }
            foreach (LinkPersistInfo link in linksPersistInfo)
            {
                BarItem item = link.Item;
                if (item == null)
                {
                    continue;
                }
                ToolStripMenuItem menuItem = new ToolStripMenuItem(item.Caption);
                menuItem.Name = item.Name;
                menuItem.Enabled = item.Enabled;
                menuItem.Click += delegate { item.RaiseItemClick(); };
                strip.Items.Add(menuItem);
            }
            e.Cancel = strip.Items.Count == 0;
        }
    }
}
