// Stand-in for the DevExpress control suite, which no package registry here serves.
// Written for this program's own calls only; it is not DevExpress code.
// This file: the text editors TextEdit and CalcEdit with their Properties objects
// (DevExpress.XtraEditors) and editor buttons (DevExpress.XtraEditors.Controls).

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// A text box whose value is <see cref="EditValue"/>. The value is shown as text, and typing
    /// sets the value from the text. EditValue together with EditValueChanged is bindable with
    /// <see cref="Binding"/> in both directions.
    /// </summary>
    public class TextEdit : TextBox
    {
        private readonly TextEditProperties properties;
        private readonly SuperTipPresenter superTip;
        private object editValue;
        private bool showingEditValue;

        public TextEdit()
            : this(new TextEditProperties())
        {
        }

        protected TextEdit(TextEditProperties properties)
        {
            this.properties = properties;
            superTip = new SuperTipPresenter(this);
            properties.Attach(this);
            BindingRefresher.Attach(this);
        }

        public event EventHandler EditValueChanged;

        [Bindable(true)]
        public object EditValue
        {
            get { return editValue; }
            set
            {
                object newValue = NormalizeEditValue(value);
                bool changed = !Equals(editValue, newValue);
                editValue = newValue;
                ShowEditValue();
                if (changed)
                {
                    OnEditValueChanged(EventArgs.Empty);
                }
            }
        }

        public TextEditProperties Properties
        {
            get { return properties; }
        }

        public SuperToolTip SuperTip
        {
            get { return superTip.SuperTip; }
            set { superTip.SuperTip = value; }
        }

        /// <summary>
        /// Turns a value given to <see cref="EditValue"/> into the value kept. A plain text editor
        /// keeps any value as given.
        /// </summary>
        protected virtual object NormalizeEditValue(object value)
        {
            return value;
        }

        /// <summary>
        /// Gives the text that shows <paramref name="value"/>.
        /// </summary>
        protected virtual string FormatEditValue(object value)
        {
            if (value == null || value is DBNull)
            {
                return string.Empty;
            }
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Reads the value that typed text stands for; false when the text stands for no value.
        /// A plain text editor's value is its text.
        /// </summary>
        protected virtual bool TryParseText(string text, out object value)
        {
            value = text;
            return true;
        }

        protected virtual void OnEditValueChanged(EventArgs e)
        {
            EventHandler handler = EditValueChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (showingEditValue)
            {
                return;
            }
            object value;
            if (TryParseText(Text, out value))
            {
                value = NormalizeEditValue(value);
                if (!Equals(editValue, value))
                {
                    editValue = value;
                    OnEditValueChanged(EventArgs.Empty);
                }
            }
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            // Text that stood for no value is replaced by the value the editor holds.
            ShowEditValue();
            base.OnValidating(e);
        }

        private void ShowEditValue()
        {
            string text = FormatEditValue(editValue);
            if (Text == text)
            {
                return;
            }
            showingEditValue = true;
            try
            {
                Text = text;
            }
            finally
            {
                showingEditValue = false;
            }
        }
    }

    /// <summary>
    /// A numeric editor whose <see cref="TextEdit.EditValue"/> is a decimal, or null when empty.
    /// Text that reads as a decimal gives that decimal, rounded to Properties.Precision places.
    /// </summary>
    public class CalcEdit : TextEdit
    {
        private const int WmPaint = 0x000F;

        public CalcEdit()
            : base(new CalcEditProperties())
        {
        }

        public new CalcEditProperties Properties
        {
            get { return (CalcEditProperties)base.Properties; }
        }

        private bool ShowsNullValuePrompt
        {
            get { return TextLength == 0 && !Focused && !string.IsNullOrEmpty(Properties.NullValuePrompt); }
        }

        protected override object NormalizeEditValue(object value)
        {
            if (value == null || value is DBNull)
            {
                return null;
            }
            string text = value as string;
            if (text != null && text.Trim().Length == 0)
            {
                return null;
            }
            decimal number = Convert.ToDecimal(value, CultureInfo.CurrentCulture);
            if (Properties.Precision >= 0)
            {
                number = decimal.Round(number, Math.Min(Properties.Precision, 28), MidpointRounding.AwayFromZero);
            }
            return number;
        }

        protected override bool TryParseText(string text, out object value)
        {
            if (text.Trim().Length == 0)
            {
                value = null;
                return true;
            }
            decimal number;
            if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out number))
            {
                value = number;
                return true;
            }
            value = null;
            return false;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Enter && Properties.ValidateOnEnterKey)
            {
                // Enter validates the editor as leaving it would, raising Validating and then,
                // unless cancelled, Validated.
                CancelEventArgs e = new CancelEventArgs();
                OnValidating(e);
                if (!e.Cancel)
                {
                    OnValidated(EventArgs.Empty);
                }
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // The prompt is drawn over the empty box once the box has painted itself.
            if (m.Msg == WmPaint && ShowsNullValuePrompt)
            {
                using (Graphics graphics = CreateGraphics())
                {
                    Rectangle bounds = ClientRectangle;
                    bounds.Inflate(-1, 0);
                    TextRenderer.DrawText(graphics, Properties.NullValuePrompt, Font, bounds, SystemColors.GrayText,
                        TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine
                        | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                }
            }
        }
    }

    /// <summary>
    /// The settings of a <see cref="TextEdit"/>; each applies to the editor's text box at once.
    /// </summary>
    public class TextEditProperties : ISupportInitialize
    {
        private TextEdit owner;

        public int MaxLength
        {
            get { return owner.MaxLength; }
            set { owner.MaxLength = value; }
        }

        public bool ReadOnly
        {
            get { return owner.ReadOnly; }
            set { owner.ReadOnly = value; }
        }

        internal TextEdit Owner
        {
            get { return owner; }
        }

        internal void Attach(TextEdit editor)
        {
            owner = editor;
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>
    /// The settings of a <see cref="CalcEdit"/>.
    /// </summary>
    public class CalcEditProperties : TextEditProperties
    {
        private readonly EditorButtonCollection buttons = new EditorButtonCollection();
        private string nullValuePrompt = string.Empty;
        private int precision = 2;

        /// <summary>
        /// Gets the editor's buttons. They are kept but not drawn.
        /// </summary>
        public EditorButtonCollection Buttons
        {
            get { return buttons; }
        }

        /// <summary>
        /// Gets or sets the grey text shown while the editor is empty and does not have focus.
        /// </summary>
        public string NullValuePrompt
        {
            get { return nullValuePrompt; }
            set
            {
                nullValuePrompt = value ?? string.Empty;
                Owner.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the decimal places the value is rounded to; a negative number keeps the
        /// value as typed.
        /// </summary>
        public int Precision
        {
            get { return precision; }
            set { precision = value; }
        }

        /// <summary>
        /// Gets or sets whether the Enter key validates the editor.
        /// </summary>
        public bool ValidateOnEnterKey { get; set; }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>
    /// The kinds of editor button.
    /// </summary>
    public enum ButtonPredefines
    {
        Plus
    }

    /// <summary>
    /// A button of an editor.
    /// </summary>
    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
        }

        public ButtonPredefines Kind { get; set; }
    }

    /// <summary>
    /// The buttons of an editor.
    /// </summary>
    public class EditorButtonCollection : Collection<EditorButton>
    {
        public void AddRange(EditorButton[] buttons)
        {
            foreach (EditorButton button in buttons)
            {
                Add(button);
            }
        }
    }
}
