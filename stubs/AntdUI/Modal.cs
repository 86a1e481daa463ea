// Stands in for the AntdUI UI library: Modal dialogs, and Message / Notification toasts.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AntdUI
{
    /// <summary>A modal dialog over its owner with icon, title, text and an OK button.</summary>
    public static class Modal
    {
        public class Config
        {
            public Config(Form form, string title, string content)
            {
                Form = form;
                Title = title;
                Content = content;
            }

            public Form Form { get; }
            public string Title { get; }
            public string Content { get; }
            public TType Icon { get; set; }
            /// <summary>Space around the content.</summary>
            public Size Padding { get; set; } = new Size(24, 20);
        }

        /// <summary>Shows the dialog on the owner's thread and returns its result.</summary>
        public static DialogResult open(Config config)
        {
            var owner = config.Form;
            if (owner != null && owner.InvokeRequired)
                return (DialogResult)owner.Invoke(new Func<DialogResult>(() => open(config)));
            using (var dialog = new Form
            {
                Text = config.Title,
                AccessibleDescription = config.Content,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = owner != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen,
                MinimizeBox = false,
                MaximizeBox = false,
                ShowInTaskbar = false,
                BackColor = Color.White,
                Font = owner?.Font ?? Control.DefaultFont,
                ClientSize = new Size(420, 170),
            })
            {
                var pad = config.Padding;
                var ok = new Button { Text = "确定", Type = TTypeMini.Primary, Size = new Size(88, 34) };
                ok.Location = new Point(dialog.ClientSize.Width - pad.Width - ok.Width, dialog.ClientSize.Height - pad.Height - ok.Height);
                ok.Click += (s, e) => dialog.DialogResult = DialogResult.OK;
                dialog.Controls.Add(ok);
                dialog.Paint += (s, e) =>
                {
                    var g = e.Graphics;
                    Draw.Prepare(g);
                    int x = pad.Width, size = dialog.Font.Height + 4;
                    if (config.Icon != TType.None)
                    {
                        Draw.Icon(g, config.Icon, new RectangleF(x, pad.Height, size, size));
                        x += size + 10;
                    }
                    using (var bold = new Font(dialog.Font, FontStyle.Bold))
                        Draw.Text(g, config.Title, bold, Color.FromArgb(51, 51, 51), new RectangleF(x, pad.Height, dialog.ClientSize.Width - x - pad.Width, size), ContentAlignment.MiddleLeft);
                    Draw.Text(g, config.Content, dialog.Font, Color.FromArgb(80, 80, 80),
                        new RectangleF(x, pad.Height + size + 10, dialog.ClientSize.Width - x - pad.Width, ok.Top - pad.Height - size - 20), ContentAlignment.TopLeft, true);
                };
                dialog.KeyPreview = true;
                dialog.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape) dialog.DialogResult = DialogResult.OK; };
                return owner != null ? dialog.ShowDialog(owner) : dialog.ShowDialog();
            }
        }
    }

    /// <summary>Short messages shown as a toast at the top of the owner window.</summary>
    public static class Message
    {
        public static void success(Form form, string text, Font font = null, int autoClose = 6) => Toast.Show(form, TType.Success, null, text, font, autoClose, false);
        public static void info(Form form, string text, Font font = null, int autoClose = 6) => Toast.Show(form, TType.Info, null, text, font, autoClose, false);
        public static void warn(Form form, string text, Font font = null, int autoClose = 6) => Toast.Show(form, TType.Warn, null, text, font, autoClose, false);
        public static void error(Form form, string text, Font font = null, int autoClose = 6) => Toast.Show(form, TType.Error, null, text, font, autoClose, false);
    }

    /// <summary>Notifications with a title, shown as a toast at the top right of the owner window.</summary>
    public static class Notification
    {
        public static void error(Form form, string title, string text, Font font = null, int autoClose = 6) => Toast.Show(form, TType.Error, title, text, font, autoClose, true);
    }

    /// <summary>A small borderless window owned by a form that closes itself after autoClose seconds.</summary>
    class Toast : Form
    {
        readonly TType type;
        readonly string title, text;

        Toast(TType type, string title, string text, Font font)
        {
            this.type = type;
            this.title = title;
            this.text = text;
            Font = font ?? new Font("Microsoft YaHei UI", 10F);
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.White;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            int width = title == null ? TextRenderer.MeasureText(text ?? "", Font).Width + Font.Height + 48 : 360;
            int height = title == null ? Font.Height + 24 : Font.Height * 2 + TextRenderer.MeasureText(text ?? "", Font, new Size(width - Font.Height - 44, 0), TextFormatFlags.WordBreak).Height + 32;
            ClientSize = new Size(Math.Min(width, 600), height);
        }

        protected override bool ShowWithoutActivation => true;

        public static void Show(Form owner, TType type, string title, string text, Font font, int autoClose, bool corner)
        {
            if (owner == null || owner.IsDisposed) return;
            if (owner.InvokeRequired)
            {
                owner.BeginInvoke(new Action(() => Show(owner, type, title, text, font, autoClose, corner)));
                return;
            }
            var toast = new Toast(type, title, text, font);
            int below = 0;
            foreach (var other in owner.OwnedForms)
                if (other is Toast t && t.Visible && !t.IsDisposed) below = Math.Max(below, t.Bottom - owner.Top);
            int x = corner ? owner.Right - toast.Width - 16 : owner.Left + (owner.Width - toast.Width) / 2;
            toast.Location = new Point(x, owner.Top + Math.Max(below, 40) + 8);
            toast.Owner = owner;
            toast.Show(owner);
            if (autoClose > 0)
            {
                var timer = new Timer { Interval = autoClose * 1000 };
                // Dispose, not Close: mono ignores Close on a form disabled by a modal dialog open meanwhile.
                timer.Tick += (s, e) => { timer.Dispose(); toast.Dispose(); };
                timer.Start();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            Draw.Prepare(g);
            using (var pen = new Pen(Color.FromArgb(220, 220, 220))) g.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            float size = Font.Height, x = 16 + size + 8;
            Draw.Icon(g, type, new RectangleF(16, 12, size, size));
            if (title == null)
                Draw.Text(g, text, Font, Color.FromArgb(51, 51, 51), new RectangleF(x, 0, Width - x - 12, Height), ContentAlignment.MiddleLeft);
            else
            {
                using (var bold = new Font(Font, FontStyle.Bold))
                    Draw.Text(g, title, bold, Color.FromArgb(51, 51, 51), new RectangleF(x, 12, Width - x - 12, size), ContentAlignment.MiddleLeft);
                Draw.Text(g, text, Font, Color.FromArgb(80, 80, 80), new RectangleF(x, 20 + size, Width - x - 12, Height - size - 28), ContentAlignment.TopLeft, true);
            }
        }
    }
}
