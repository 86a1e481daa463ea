// Stands in for the AntdUI UI library: Panel, FlowPanel, GridPanel, Label, Button, Image3D, Spin and Progress.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace AntdUI
{
    /// <summary>A container filled with Back (or the BackExtend gradient) inside rounded corners, with an optional border.</summary>
    public class Panel : System.Windows.Forms.Panel
    {
        public Panel()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Transparent;
        }

        Color back = Color.White, borderColor = Color.FromArgb(217, 217, 217);
        int radius = 6;
        float borderWidth;
        string backExtend;
        bool sizedZero;

        /// <summary>
        /// Mono hides a window whose size reached 0 and does not show it again when it grows: make it anew then,
        /// from the message loop, not inside the layout that grew it (its children would keep dead handles there).
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (Width <= 0 || Height <= 0) sizedZero = true;
            else if (sizedZero && IsHandleCreated && Type.GetType("Mono.Runtime") != null)
            {
                sizedZero = false;
                BeginInvoke(new Action(() => { if (!IsDisposed && IsHandleCreated && Width > 0 && Height > 0) RecreateHandle(); }));
            }
        }

        public Color Back { get => back; set { back = value; Invalidate(); } }
        public int Radius { get => radius; set { radius = value; Invalidate(); } }
        /// <summary>Shadow size (kept; the stand-in draws no shadow).</summary>
        public int Shadow { get; set; }
        public Color BorderColor { get => borderColor; set { borderColor = value; Invalidate(); } }
        public float BorderWidth { get => borderWidth; set { borderWidth = value; Invalidate(); } }
        public new DashStyle BorderStyle { get; set; } = DashStyle.Solid;
        /// <summary>Gradient "angle,#colour1,#colour2" drawn in place of Back.</summary>
        public string BackExtend { get => backExtend; set { backExtend = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            Draw.Prepare(g);
            var rect = new RectangleF(0, 0, Width - 1, Height - 1);
            if (rect.Width <= 0 || rect.Height <= 0) return;
            using (var path = Draw.Round(rect, radius))
            {
                var parts = backExtend?.Split(',');
                if (parts != null && parts.Length == 3)
                    using (var brush = new LinearGradientBrush(new RectangleF(0, 0, Width, Height), ColorTranslator.FromHtml(parts[1].Trim()), ColorTranslator.FromHtml(parts[2].Trim()), float.Parse(parts[0]) + 90F))
                        g.FillPath(brush, path);
                else if (back.A > 0)
                    using (var brush = new SolidBrush(back)) g.FillPath(brush, path);
                if (borderWidth > 0)
                    using (var pen = new Pen(borderColor, borderWidth) { DashStyle = BorderStyle }) g.DrawPath(pen, path);
            }
            base.OnPaint(e);
        }
    }

    public class FlowPanel : FlowLayoutPanel { }

    /// <summary>Lays its children out in rows and columns given by Span, e.g. "90% 10%;" (rows split by ';', cells by spaces, in % or pixels).</summary>
    public class GridPanel : System.Windows.Forms.Panel
    {
        string span;
        public string Span { get => span; set { span = value; PerformLayout(); } }

        public override LayoutEngine LayoutEngine => Grid.Instance;

        class Grid : LayoutEngine
        {
            public static readonly Grid Instance = new Grid();

            public override bool Layout(object container, LayoutEventArgs args)
            {
                var panel = (GridPanel)container;
                var rows = (panel.span ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                var area = panel.DisplayRectangle;
                // Children in the order they were designed: the last added is the first cell.
                int next = panel.Controls.Count - 1;
                for (int r = 0; r < rows.Length && next >= 0; r++)
                {
                    var cells = rows[r].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    int top = area.Top + area.Height * r / rows.Length, height = area.Height / rows.Length;
                    float x = area.Left;
                    foreach (var cell in cells)
                    {
                        if (next < 0) break;
                        float w = cell.EndsWith("%") ? area.Width * float.Parse(cell.TrimEnd('%')) / 100F : float.Parse(cell);
                        var c = panel.Controls[next--];
                        c.Bounds = new Rectangle((int)x + c.Margin.Left, top + c.Margin.Top, Math.Max(0, (int)w - c.Margin.Horizontal), Math.Max(0, height - c.Margin.Vertical));
                        x += w;
                    }
                }
                return false;
            }
        }
    }

    /// <summary>Text drawn in ForeColor at TextAlign; AutoSizeMode Auto sizes it to its text.</summary>
    public class Label : Control
    {
        public Label()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        ContentAlignment textAlign = ContentAlignment.MiddleLeft;
        TAutoSize autoSizeMode;
        public ContentAlignment TextAlign { get => textAlign; set { textAlign = value; Invalidate(); } }
        public TAutoSize AutoSizeMode { get => autoSizeMode; set { autoSizeMode = value; Fit(); } }

        void Fit()
        {
            if (autoSizeMode == TAutoSize.None) return;
            var size = TextRenderer.MeasureText(Text ?? "", Font);
            Size = new Size(size.Width + 2, size.Height);
        }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Fit(); Invalidate(); }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); Fit(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            Draw.Prepare(e.Graphics);
            Draw.Text(e.Graphics, Text, Font, ForeColor, ClientRectangle, textAlign, true);
        }
    }

    /// <summary>A clickable button: Primary is filled, Ghost and Default are outlined.</summary>
    public class Button : Control
    {
        public Button()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Transparent;
            Cursor = Cursors.Hand;
        }

        TTypeMini type;
        bool ghost;
        public TTypeMini Type { get => type; set { type = value; Invalidate(); } }
        public bool Ghost { get => ghost; set { ghost = value; Invalidate(); } }
        /// <summary>SVG icon (kept; the stand-in draws the text only).</summary>
        public string IconSvg { get; set; }
        public Size IconSize { get; set; }
        public float IconGap { get; set; }
        public float BorderWidth { get; set; } = 1F;
        public bool HandDragFolder { get; set; }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }
        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            Draw.Prepare(g);
            bool primary = type == TTypeMini.Primary;
            Color accent = !Enabled ? Color.FromArgb(190, 190, 190) : primary ? Draw.Primary : Color.FromArgb(217, 217, 217);
            Color fore = !Enabled ? Color.Gray : primary && !ghost ? Color.White : ghost ? ForeColor : Color.FromArgb(51, 51, 51);
            var rect = new RectangleF(BorderWidth / 2, BorderWidth / 2, Width - BorderWidth - 1, Height - BorderWidth - 1);
            if (rect.Width <= 0 || rect.Height <= 0) return;
            using (var path = Draw.Round(rect, 6))
            {
                if (primary && !ghost)
                    using (var b = new SolidBrush(accent)) g.FillPath(b, path);
                else
                {
                    if (!ghost) using (var b = new SolidBrush(Color.White)) g.FillPath(b, path);
                    using (var pen = new Pen(ghost ? (Enabled ? ForeColor : accent) : accent, Math.Max(1F, BorderWidth))) g.DrawPath(pen, path);
                }
            }
            Draw.Text(g, Text, Font, fore, ClientRectangle);
        }
    }

    /// <summary>Shows its BackgroundImage (by the base control) and its Image, fitted inside.</summary>
    public class Image3D : Control
    {
        public Image3D()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        Image image;
        public Image Image { get => image; set { image = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (image == null || image.Width == 0 || image.Height == 0) return;
            float k = Math.Min((float)Width / image.Width, (float)Height / image.Height);
            float w = image.Width * k, h = image.Height * k;
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            e.Graphics.DrawImage(image, (Width - w) / 2, (Height - h) / 2, w, h);
        }
    }

    /// <summary>A loading indicator: a ring with its Text below.</summary>
    public class Spin : Control
    {
        public Spin()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            Draw.Prepare(g);
            float s = 36 * Config.Dpi, x = (Width - s) / 2, y = Height / 2F - s;
            using (var pen = new Pen(Color.FromArgb(220, 220, 220), 4)) g.DrawEllipse(pen, x, y, s, s);
            using (var pen = new Pen(Draw.Primary, 4)) g.DrawArc(pen, x, y, s, s, -90, 90);
            Draw.Text(g, Text, Font, Draw.Primary, new RectangleF(0, y + s + 8, Width, Font.Height * 2), ContentAlignment.TopCenter);
        }
    }

    /// <summary>A bar filled to Value (0..1); ValueRatio is the bar's share of the control's height.</summary>
    public class Progress : Control
    {
        public Progress()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        float value, valueRatio = 0.4F;
        public float Value { get => value; set { this.value = Math.Max(0F, Math.Min(1F, value)); Invalidate(); } }
        public float ValueRatio { get => valueRatio; set { valueRatio = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            Draw.Prepare(g);
            string percent = (int)Math.Round(value * 100) + "%";
            float tw = g.MeasureString("100%", Font).Width + 4, h = Math.Max(2F, Height * valueRatio);
            var track = new RectangleF(0, (Height - h) / 2, Math.Max(1F, Width - tw - 1), h);
            using (var path = Draw.Round(track, h / 2))
            using (var b = new SolidBrush(Color.FromArgb(235, 235, 235))) g.FillPath(b, path);
            if (value > 0)
                using (var path = Draw.Round(new RectangleF(track.X, track.Y, Math.Max(h, track.Width * value), h), h / 2))
                using (var b = new SolidBrush(Draw.Primary)) g.FillPath(b, path);
            Draw.Text(g, percent, Font, ForeColor, new RectangleF(Width - tw, 0, tw, Height), ContentAlignment.MiddleRight);
        }
    }
}
