// Stand-in for the DevExpress control suite, which no package registry here serves.
// Written for this program's own calls only; it is not DevExpress code.
// This file: forms, message box, button, label, list box and panels (DevExpress.XtraEditors).
// The text editors are in TextEdit.cs.

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// A form; skinning is not drawn, so it behaves as a plain <see cref="Form"/>.
    /// </summary>
    public class XtraForm : Form
    {
    }

    /// <summary>
    /// A user control; behaves as a plain <see cref="UserControl"/>.
    /// </summary>
    public class XtraUserControl : UserControl
    {
    }

    /// <summary>
    /// Shows messages through <see cref="MessageBox"/>.
    /// </summary>
    public static class XtraMessageBox
    {
        public static DialogResult Show(string text)
        {
            return MessageBox.Show(text);
        }

        public static DialogResult Show(string text, string caption)
        {
            return MessageBox.Show(text, caption);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(text, caption, buttons);
        }
    }

    /// <summary>
    /// A push button with a tool tip.
    /// </summary>
    public class SimpleButton : Button
    {
        private readonly SuperTipPresenter superTip;

        public SimpleButton()
        {
            superTip = new SuperTipPresenter(this);
        }

        public SuperToolTip SuperTip
        {
            get { return superTip.SuperTip; }
            set { superTip.SuperTip = value; }
        }
    }

    /// <summary>
    /// A label that sizes itself to its text, with a tool tip and appearance settings.
    /// </summary>
    public class LabelControl : Label
    {
        private readonly AppearanceObject appearance = new AppearanceObject();
        private readonly SuperTipPresenter superTip;

        public LabelControl()
        {
            AutoSize = true;
            superTip = new SuperTipPresenter(this);
            appearance.Changed += Appearance_Changed;
            BindingRefresher.Attach(this);
        }

        public AppearanceObject Appearance
        {
            get { return appearance; }
        }

        public SuperToolTip SuperTip
        {
            get { return superTip.SuperTip; }
            set { superTip.SuperTip = value; }
        }

        private void Appearance_Changed(object sender, EventArgs e)
        {
            // A null font or an empty colour puts the label back on its parent's.
            Font = appearance.Options.UseFont ? appearance.Font : null;
            ForeColor = appearance.Options.UseForeColor ? appearance.ForeColor : Color.Empty;
        }
    }

    /// <summary>
    /// A list box; DataSource, DisplayMember and SelectedIndex are the <see cref="ListBox"/> ones.
    /// A row whose item is replaced in the data source is shown again at once.
    /// </summary>
    public class ListBoxControl : ListBox, ISupportInitialize
    {
        private CurrencyManager listManager;

        public ListBoxControl()
        {
            // Keeps the height the designer gives instead of snapping to whole rows.
            IntegralHeight = false;
        }

        protected override void OnDataSourceChanged(EventArgs e)
        {
            base.OnDataSourceChanged(e);
            WatchList();
        }

        protected override void OnBindingContextChanged(EventArgs e)
        {
            base.OnBindingContextChanged(e);
            WatchList();
        }

        private void WatchList()
        {
            CurrencyManager manager = DataManager;
            if (manager == listManager)
            {
                return;
            }
            if (listManager != null)
            {
                listManager.ListChanged -= ListManager_ListChanged;
            }
            listManager = manager;
            if (listManager != null)
            {
                listManager.ListChanged += ListManager_ListChanged;
            }
        }

        private void ListManager_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Mono's list box does not show an item replaced in its data source (a BindingList
            // raises ItemChanged for it); the row is updated here, as .NET does itself.
            if (e.ListChangedType == ListChangedType.ItemChanged && e.NewIndex >= 0
                && e.NewIndex < Items.Count && e.NewIndex < listManager.List.Count)
            {
                SetItemCore(e.NewIndex, listManager.List[e.NewIndex]);
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>
    /// A panel with a sunken two-pixel border.
    /// </summary>
    public class PanelControl : Panel, ISupportInitialize
    {
        public PanelControl()
        {
            BorderStyle = BorderStyle.Fixed3D;
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>
    /// A panel that scrolls its contents; it can raise <see cref="ScrollableControl.Scroll"/> when
    /// the mouse wheel scrolls it.
    /// </summary>
    public class XtraScrollableControl : Panel
    {
        private bool scrollRaised;

        public XtraScrollableControl()
        {
            AutoScroll = true;
        }

        /// <summary>
        /// Gets or sets whether scrolling with the mouse wheel raises the Scroll event, as
        /// dragging the scroll bar does.
        /// </summary>
        public bool FireScrollEventOnMouseWheel { get; set; }

        protected override void OnScroll(ScrollEventArgs se)
        {
            scrollRaised = true;
            base.OnScroll(se);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            int oldValue = VerticalScroll.Value;
            scrollRaised = false;
            base.OnMouseWheel(e);
            int newValue = VerticalScroll.Value;
            // Some runtimes already raise Scroll for wheel scrolling; it is raised once only.
            if (FireScrollEventOnMouseWheel && !scrollRaised && newValue != oldValue)
            {
                ScrollEventType type = newValue > oldValue ? ScrollEventType.SmallIncrement : ScrollEventType.SmallDecrement;
                OnScroll(new ScrollEventArgs(type, oldValue, newValue, ScrollOrientation.VerticalScroll));
            }
        }
    }

    /// <summary>
    /// Re-reads a control's bindings when the item they show reports a changed property. On
    /// Mono the binding source raises ItemChanged for it but no binding re-reads, so a bound
    /// editor would keep showing the old value; .NET re-reads by itself, and reading again there
    /// changes nothing.
    /// </summary>
    internal sealed class BindingRefresher
    {
        private readonly Control owner;
        private readonly List<IBindingList> sources = new List<IBindingList>();

        private BindingRefresher(Control owner)
        {
            this.owner = owner;
            owner.DataBindings.CollectionChanged += delegate { Watch(); };
            owner.Disposed += delegate { Unwatch(); };
        }

        public static void Attach(Control owner)
        {
            new BindingRefresher(owner);
        }

        private void Watch()
        {
            Unwatch();
            foreach (Binding binding in owner.DataBindings)
            {
                IBindingList source = binding.DataSource as IBindingList;
                if (source != null && !sources.Contains(source))
                {
                    source.ListChanged += Source_ListChanged;
                    sources.Add(source);
                }
            }
        }

        private void Unwatch()
        {
            foreach (IBindingList source in sources)
            {
                source.ListChanged -= Source_ListChanged;
            }
            sources.Clear();
        }

        private void Source_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType != ListChangedType.ItemChanged)
            {
                return;
            }
            foreach (Binding binding in owner.DataBindings)
            {
                if (binding.DataSource == sender && binding.IsBinding
                    && binding.BindingManagerBase.Position == e.NewIndex)
                {
                    binding.ReadValue();
                }
            }
        }
    }
}
