// Stand-in for the DevExpress control suite, which no package registry here serves.
// Written for this program's own calls only; it is not DevExpress code.
// This file: tool tips and the appearance settings of labels (DevExpress.Utils).

using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    /// <summary>
    /// One line of a <see cref="SuperToolTip"/>.
    /// </summary>
    public abstract class BaseToolTipItem
    {
        public string Text { get; set; }
    }

    /// <summary>
    /// The heading line of a <see cref="SuperToolTip"/>.
    /// </summary>
    public class ToolTipTitleItem : BaseToolTipItem
    {
    }

    /// <summary>
    /// A body line of a <see cref="SuperToolTip"/>. LeftIndent is kept but not drawn, since the tip
    /// is shown as plain tool tip text.
    /// </summary>
    public class ToolTipItem : BaseToolTipItem
    {
        public int LeftIndent { get; set; }
    }

    /// <summary>
    /// A tool tip made of lines; shown as an ordinary tool tip whose text is the lines in order.
    /// </summary>
    public class SuperToolTip
    {
        private readonly Collection<BaseToolTipItem> items = new Collection<BaseToolTipItem>();

        public Collection<BaseToolTipItem> Items
        {
            get { return items; }
        }

        internal string ToText()
        {
            string text = string.Empty;
            foreach (BaseToolTipItem item in items)
            {
                if (string.IsNullOrEmpty(item.Text))
                {
                    continue;
                }
                text = text.Length == 0 ? item.Text : text + Environment.NewLine + item.Text;
            }
            return text;
        }
    }

    /// <summary>
    /// Shows a control's <see cref="SuperToolTip"/> through a WinForms <see cref="ToolTip"/> owned
    /// by that control.
    /// </summary>
    internal sealed class SuperTipPresenter
    {
        private readonly Control owner;
        private ToolTip toolTip;
        private SuperToolTip superTip;

        public SuperTipPresenter(Control owner)
        {
            this.owner = owner;
            owner.Disposed += Owner_Disposed;
        }

        public SuperToolTip SuperTip
        {
            get { return superTip; }
            set
            {
                superTip = value;
                string text = value == null ? string.Empty : value.ToText();
                if (text.Length == 0)
                {
                    if (toolTip != null)
                    {
                        toolTip.SetToolTip(owner, null);
                    }
                    return;
                }
                if (toolTip == null)
                {
                    toolTip = new ToolTip();
                }
                toolTip.SetToolTip(owner, text);
            }
        }

        private void Owner_Disposed(object sender, EventArgs e)
        {
            if (toolTip != null)
            {
                toolTip.Dispose();
                toolTip = null;
            }
        }
    }

    /// <summary>
    /// Which <see cref="AppearanceObject"/> settings are in force.
    /// </summary>
    public class AppearanceOptions
    {
        private bool useFont;
        private bool useForeColor;

        internal event EventHandler Changed;

        public bool UseFont
        {
            get { return useFont; }
            set
            {
                useFont = value;
                OnChanged();
            }
        }

        public bool UseForeColor
        {
            get { return useForeColor; }
            set
            {
                useForeColor = value;
                OnChanged();
            }
        }

        private void OnChanged()
        {
            EventHandler handler = Changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Font and colour settings for a control; each applies only while its Options flag is set.
    /// </summary>
    public class AppearanceObject
    {
        private readonly AppearanceOptions options = new AppearanceOptions();
        private Font font;
        private Color foreColor = Color.Empty;

        public AppearanceObject()
        {
            options.Changed += delegate { OnChanged(); };
        }

        internal event EventHandler Changed;

        public Font Font
        {
            get { return font; }
            set
            {
                font = value;
                OnChanged();
            }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set
            {
                foreColor = value;
                OnChanged();
            }
        }

        public AppearanceOptions Options
        {
            get { return options; }
        }

        private void OnChanged()
        {
            EventHandler handler = Changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
