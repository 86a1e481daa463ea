// Stands in for the AntdUI UI library: Table (a grid of records), its columns and cell buttons, and Tabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AntdUI
{
    public class Column
    {
        public Column(string key, string title, ColumnAlign align = ColumnAlign.Left)
        {
            Key = key;
            Title = title;
            Align = align;
        }

        /// <summary>Name of the record's property shown in the column.</summary>
        public string Key { get; }
        public string Title { get; }
        public ColumnAlign Align { get; }
        /// <summary>Width in pixels ("50") or percent ("30%"); unset columns share what is left.</summary>
        public string Width { get; set; }
        public bool Fixed { get; set; }
        /// <summary>Wraps long text onto several lines.</summary>
        public bool LineBreak { get; set; }
        /// <summary>Cell content from (value of the key, record, row index).</summary>
        public Func<object, object, int, object> Render { get; set; }
    }

    public class ColumnCollection : List<Column> { }

    /// <summary>Something shown in a cell that the user can click.</summary>
    public class CellLink
    {
        public CellLink(string id, string text)
        {
            Id = id;
            Text = text;
        }

        public string Id { get; }
        public string Text { get; }
    }

    public class CellButton : CellLink
    {
        public CellButton(string id, string text, TTypeMini type = TTypeMini.Default) : base(id, text) { Type = type; }
        public TTypeMini Type { get; }
    }

    public class TableButtonEventArgs : EventArgs
    {
        public TableButtonEventArgs(CellLink btn, object record) { Btn = btn; Record = record; }
        public CellLink Btn { get; }
        public object Record { get; }
    }

    /// <summary>Shows the records of DataSource in its Columns, one row each, scrolling vertically; a click on a cell button raises CellButtonClick.</summary>
    public class Table : ScrollableControl
    {
        public Table()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
            AutoScroll = true;
        }

        ColumnCollection columns;
        object dataSource;
        public ColumnCollection Columns { get => columns; set { columns = value; Invalidate(); } }
        public object DataSource { get => dataSource; set { dataSource = value; Invalidate(); } }
        public ColumnsMode AutoSizeColumnsMode { get; set; }
        public bool EmptyHeader { get; set; }
        /// <summary>Padding inside each cell.</summary>
        public int Gap { get; set; } = 12;
        public Size Gaps { get; set; }
        public bool MultipleRows { get; set; }
        public event EventHandler<TableButtonEventArgs> CellButtonClick;

        /// <summary>Where each cell button was drawn in the last paint, in content coordinates.</summary>
        readonly List<(RectangleF rect, CellLink link, object record)> buttons = new List<(RectangleF, CellLink, object)>();

        List<object> Records() => (dataSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();

        object Cell(Column column, object record, int row)
        {
            object value = string.IsNullOrEmpty(column.Key) ? null : record?.GetType().GetProperty(column.Key)?.GetValue(record);
            return column.Render != null ? column.Render(value, record, row) : value;
        }

        float[] Widths()
        {
            var widths = new float[columns.Count];
            float used = 0;
            for (int i = 0; i < columns.Count; i++)
            {
                string w = columns[i].Width;
                if (string.IsNullOrEmpty(w)) continue;
                widths[i] = w.EndsWith("%") ? ClientSize.Width * float.Parse(w.TrimEnd('%')) / 100F : float.Parse(w);
                used += widths[i];
            }
            int free = widths.Count(x => x == 0);
            for (int i = 0; i < widths.Length; i++)
                if (widths[i] == 0) widths[i] = Math.Max(60F, (ClientSize.Width - used) / free);
            return widths;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            Draw.Prepare(g);
            buttons.Clear();
            if (columns == null || columns.Count == 0) return;
            g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            var widths = Widths();
            float lineHeight = Font.Height, y = 0, gap = Gap;
            using (var head = new Font(Font, FontStyle.Bold))
            using (var line = new Pen(Color.FromArgb(240, 240, 240)))
            {
                float x = 0, headHeight = lineHeight + 2 * gap;
                using (var b = new SolidBrush(Color.FromArgb(250, 250, 250))) g.FillRectangle(b, 0, 0, widths.Sum(), headHeight);
                for (int c = 0; c < columns.Count; x += widths[c], c++)
                    Draw.Text(g, columns[c].Title, head, ForeColor, new RectangleF(x + gap, 0, widths[c] - 2 * gap, headHeight), Align(columns[c]));
                y = headHeight;
                var records = Records();
                for (int r = 0; r < records.Count; r++)
                {
                    var cells = columns.Select(col => Cell(col, records[r], r)).ToArray();
                    float rowHeight = lineHeight;
                    for (int c = 0; c < columns.Count; c++)
                        if (columns[c].LineBreak && !(cells[c] is IEnumerable<CellLink>))
                            rowHeight = Math.Max(rowHeight, g.MeasureString(Convert.ToString(cells[c]), Font, (int)Math.Max(1, widths[c] - 2 * gap)).Height);
                    rowHeight += 2 * gap;
                    x = 0;
                    for (int c = 0; c < columns.Count; x += widths[c], c++)
                    {
                        var rect = new RectangleF(x + gap, y, widths[c] - 2 * gap, rowHeight);
                        if (cells[c] is IEnumerable<CellLink> links)
                            DrawLinks(g, links.ToArray(), records[r], rect, columns[c].Align);
                        else
                            Draw.Text(g, Convert.ToString(cells[c]), Font, ForeColor, rect, Align(columns[c]), columns[c].LineBreak);
                    }
                    y += rowHeight;
                    g.DrawLine(line, 0, y, widths.Sum(), y);
                }
            }
            var size = new Size(0, (int)y + 1);
            if (AutoScrollMinSize != size) AutoScrollMinSize = size;
        }

        static ContentAlignment Align(Column column) =>
            column.Align == ColumnAlign.Center ? ContentAlignment.MiddleCenter : ContentAlignment.MiddleLeft;

        void DrawLinks(Graphics g, CellLink[] links, object record, RectangleF cell, ColumnAlign align)
        {
            var sizes = links.Select(l => g.MeasureString(l.Text, Font).Width + 24).ToArray();
            float total = sizes.Sum() + 8 * (links.Length - 1), h = Font.Height + 8;
            float x = align == ColumnAlign.Center ? cell.X + (cell.Width - total) / 2 : cell.X;
            for (int i = 0; i < links.Length; x += sizes[i] + 8, i++)
            {
                var rect = new RectangleF(x, cell.Y + (cell.Height - h) / 2, sizes[i], h);
                bool primary = (links[i] as CellButton)?.Type == TTypeMini.Primary;
                using (var path = Draw.Round(rect, 4))
                {
                    if (primary) using (var b = new SolidBrush(Draw.Primary)) g.FillPath(b, path);
                    else using (var p = new Pen(Draw.Primary)) g.DrawPath(p, path);
                }
                Draw.Text(g, links[i].Text, Font, primary ? Color.White : Draw.Primary, rect);
                buttons.Add((rect, links[i], record));
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            var p = new PointF(e.X - AutoScrollPosition.X, e.Y - AutoScrollPosition.Y);
            foreach (var b in buttons.ToArray())
                if (b.rect.Contains(p))
                    CellButtonClick?.Invoke(this, new TableButtonEventArgs(b.link, b.record));
        }
    }

    /// <summary>Pages shown one at a time under a strip of their titles.</summary>
    public class Tabs : Control
    {
        public Tabs()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            Pages = new PageCollection(this);
        }

        /// <summary>Card look (kept; the stand-in draws one look).</summary>
        public class StyleCard { }

        public class PageCollection : System.Collections.ObjectModel.Collection<TabPage>
        {
            readonly Tabs owner;
            internal PageCollection(Tabs owner) { this.owner = owner; }
            protected override void InsertItem(int index, TabPage item) { base.InsertItem(index, item); owner.Controls.Add(item); owner.Select(owner.selected < 0 ? 0 : owner.selected); }
            protected override void RemoveItem(int index) { owner.Controls.Remove(this[index]); base.RemoveItem(index); owner.Select(Math.Min(owner.selected, Count - 1)); }
            protected override void ClearItems() { foreach (var p in this) owner.Controls.Remove(p); base.ClearItems(); owner.selected = -1; owner.Invalidate(); }
        }

        int selected = -1;
        public PageCollection Pages { get; }
        public StyleCard Style { get; set; }
        /// <summary>Space between the titles.</summary>
        public int Gap { get; set; } = 8;

        int StripHeight => Font.Height * 2;

        void Select(int index)
        {
            selected = index;
            for (int i = 0; i < Pages.Count; i++) Pages[i].Visible = i == selected;
            PerformLayout();
            Invalidate();
        }

        RectangleF TitleRect(Graphics g, int i)
        {
            float x = 0;
            for (int k = 0; k < i; k++) x += g.MeasureString(Pages[k].Text, Font).Width + 24 + Gap;
            return new RectangleF(x, 0, g.MeasureString(Pages[i].Text, Font).Width + 24, StripHeight);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            foreach (var page in Pages) page.Bounds = new Rectangle(0, StripHeight, Width, Math.Max(0, Height - StripHeight));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            Draw.Prepare(g);
            for (int i = 0; i < Pages.Count; i++)
            {
                var r = TitleRect(g, i);
                using (var path = Draw.Round(r, 6))
                using (var b = new SolidBrush(i == selected ? Color.White : Color.FromArgb(245, 245, 245))) g.FillPath(b, path);
                Draw.Text(g, Pages[i].Text, Font, i == selected ? Draw.Primary : ForeColor, r);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            using (var g = CreateGraphics())
                for (int i = 0; i < Pages.Count; i++)
                    if (TitleRect(g, i).Contains(e.Location)) Select(i);
        }
    }

    public class TabPage : ScrollableControl
    {
        public TabPage()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }
    }
}
