// Stands in for the AntdUI UI library: Input (a TextBox with placeholder and per-character check) and InputNumber.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AntdUI
{
    /// <summary>A text box that draws PlaceholderText while empty and raises VerifyChar for each typed character.</summary>
    public class Input : TextBox
    {
        string placeholderText;
        public string PlaceholderText { get => placeholderText; set { placeholderText = value; Invalidate(); } }
        /// <summary>Corner radius (kept; the stand-in keeps the text box's own border).</summary>
        public int Radius { get; set; }

        /// <summary>Raised for each typed character; the character is dropped when e.Result is false, or replaced by e.ReplaceText.</summary>
        public event EventHandler<InputVerifyCharEventArgs> VerifyChar;

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled || VerifyChar == null) return;
            var args = new InputVerifyCharEventArgs(e.KeyChar);
            VerifyChar(this, args);
            if (!args.Result) e.Handled = true;
            else if (args.ReplaceText != null)
            {
                e.Handled = true;
                SelectedText = args.ReplaceText;
            }
        }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == 0x000F && TextLength == 0 && !string.IsNullOrEmpty(placeholderText)) // WM_PAINT
                using (var g = CreateGraphics())
                {
                    using (var b = new SolidBrush(BackColor)) g.FillRectangle(b, ClientRectangle);
                    TextRenderer.DrawText(g, placeholderText, Font, ClientRectangle, Color.FromArgb(191, 191, 191), BackColor,
                        TextFormatFlags.Left | TextFormatFlags.Top | TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl);
                }
        }
    }

    public class InputNumber : Input { }

    public class InputVerifyCharEventArgs : EventArgs
    {
        public InputVerifyCharEventArgs(char c) { Char = c; }
        public char Char { get; }
        /// <summary>False drops the character.</summary>
        public bool Result { get; set; } = true;
        /// <summary>Text typed in place of the character.</summary>
        public string ReplaceText { get; set; }
    }
}
