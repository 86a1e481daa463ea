// Stands in for the AntdUI UI library: the borderless Window and its PageHeader title bar.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace AntdUI
{
    /// <summary>A borderless form; its PageHeader gives the title and the window buttons.</summary>
    public class Window : Form
    {
        public Window()
        {
            FormBorderStyle = FormBorderStyle.None;
        }

        /// <summary>Whether the user may resize the window (kept; the stand-in draws no resize frame).</summary>
        public bool Resizable { get; set; } = true;

        /// <summary>Scales a control built at 96 DPI to the screen's DPI.</summary>
        public void AutoDpi(Control control)
        {
            float dpi = Config.Dpi;
            if (dpi != 1F) control.Scale(new SizeF(dpi, dpi));
        }

        static readonly List<Form> dialogs = new List<Form>();
        static int nextSweep;

        /// <summary>
        /// Mono never disposes the form of a file dialog or a message box (a message box also stays among its
        /// owner's OwnedForms). Its finalizer needs the lock on Application.OpenForms, which mono's
        /// Application.Exit holds while it closes and disposes the forms, and a PdfPreview disposed there waits
        /// for finalizers. So such forms are held from when they show (mono's internal Application.FormAdded),
        /// and are finalized at idle, where that lock is free, once closed.
        /// </summary>
        static Window()
        {
            typeof(Application).GetEvent("FormAdded", BindingFlags.Static | BindingFlags.NonPublic)?.GetAddMethod(true).Invoke(null,
                new object[] { new EventHandler((sender, e) => { if (sender is Form f && f.Modal && !dialogs.Contains(f)) dialogs.Add(f); }) });
            Application.Idle += FinalizeDialogs;
        }

        /// <summary>A closed dialog that is still reachable (its caller, a stale stack slot) is held again and tried five seconds later.</summary>
        static void FinalizeDialogs(object sender, EventArgs e)
        {
            var closed = ReleaseClosedDialogs();
            if (closed == null) return;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            foreach (var form in closed)
                if (form.Target is Form f) dialogs.Add(f);
            nextSweep = Environment.TickCount + 5000;
        }

        /// <summary>Lets go of the closed dialogs when a sweep is due and the lock is free; returns them weakly held.</summary>
        static List<WeakReference> ReleaseClosedDialogs()
        {
            dialogs.RemoveAll(f => f.IsDisposed);
            if (!dialogs.Exists(f => !f.Modal) || Environment.TickCount - nextSweep < 0 || Monitor.IsEntered(Application.OpenForms)) return null;
            var closed = dialogs.FindAll(f => !f.Modal).ConvertAll(f => { f.Owner = null; return new WeakReference(f); });
            dialogs.RemoveAll(f => !f.Modal);
            return closed;
        }

        bool closing;

        /// <summary>
        /// FormClosing is not raised again while its handlers run: mono's Application.Exit, called from
        /// a FormClosing handler, raises it anew on the same form (on Windows that nested Exit does nothing).
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (closing) return;
            closing = true;
            try { base.OnFormClosing(e); }
            finally { closing = false; }
        }
    }

    /// <summary>Title bar: Text and SubText, and with ShowButton the minimise, maximise and close buttons of its form.</summary>
    public class PageHeader : Control
    {
        Point drag;

        public PageHeader()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        string subText;
        bool showButton, showIcon, dividerShow;
        public string SubText { get => subText; set { subText = value; Invalidate(); } }
        public bool ShowButton { get => showButton; set { showButton = value; Invalidate(); } }
        public bool ShowIcon { get => showIcon; set { showIcon = value; Invalidate(); } }
        public bool DividerShow { get => dividerShow; set { dividerShow = value; Invalidate(); } }

        /// <summary>Bounds of the close (0), maximise (1) and minimise (2) buttons, from the right.</summary>
        Rectangle ButtonRect(int i) => new Rectangle(Width - (i + 1) * Height * 3 / 2, 0, Height * 3 / 2, Height);

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            Draw.Prepare(g);
            int x = 12;
            var form = FindForm();
            if (showIcon && form?.Icon != null)
            {
                g.DrawIcon(form.Icon, new Rectangle(x, (Height - 20) / 2, 20, 20));
                x += 28;
            }
            float w = g.MeasureString(Text, Font).Width;
            Draw.Text(g, Text, Font, ForeColor, new RectangleF(x, 0, w + 4, Height), ContentAlignment.MiddleLeft);
            if (!string.IsNullOrEmpty(subText))
                Draw.Text(g, subText, Font, Color.Gray, new RectangleF(x + w + 8, 0, Math.Max(0, Width - x - w - 8), Height), ContentAlignment.MiddleLeft);
            if (showButton)
            {
                using (var pen = new Pen(ForeColor, 1.2F))
                    for (int i = 0; i < 3; i++)
                    {
                        var r = ButtonRect(i);
                        int s = Height / 4, cx = r.X + r.Width / 2, cy = r.Y + r.Height / 2;
                        if (i == 0) { g.DrawLine(pen, cx - s, cy - s, cx + s, cy + s); g.DrawLine(pen, cx - s, cy + s, cx + s, cy - s); }
                        else if (i == 1) g.DrawRectangle(pen, cx - s, cy - s, 2 * s, 2 * s);
                        else g.DrawLine(pen, cx - s, cy, cx + s, cy);
                    }
            }
            if (dividerShow)
                using (var pen = new Pen(Color.FromArgb(230, 230, 230))) g.DrawLine(pen, 0, Height - 1, Width, Height - 1);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            drag = e.Location;
        }

        /// <summary>Dragging the bar moves the borderless form.</summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var form = FindForm();
            if (e.Button == MouseButtons.Left && form != null && form.WindowState == FormWindowState.Normal)
                form.Location = new Point(form.Left + e.X - drag.X, form.Top + e.Y - drag.Y);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            var form = FindForm();
            if (!showButton || form == null) return;
            if (ButtonRect(0).Contains(e.Location)) form.Close();
            else if (ButtonRect(1).Contains(e.Location))
                form.WindowState = form.WindowState == FormWindowState.Maximized ? FormWindowState.Normal : FormWindowState.Maximized;
            else if (ButtonRect(2).Contains(e.Location)) form.WindowState = FormWindowState.Minimized;
        }
    }
}
