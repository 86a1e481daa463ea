// Stands in for the AntdUI UI library: Segmented (a row of items) and Menu (a vertical list of items).
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace AntdUI
{
    /// <summary>A collection that repaints its owner control when it changes.</summary>
    public class ItemCollection<T> : Collection<T>
    {
        readonly Control owner;
        internal ItemCollection(Control owner) { this.owner = owner; }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); owner.Invalidate(); }
        protected override void SetItem(int index, T item) { base.SetItem(index, item); owner.Invalidate(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); owner.Invalidate(); }
        protected override void ClearItems() { base.ClearItems(); owner.Invalidate(); }
    }

    public class SegmentedItem
    {
        internal Control Owner;
        bool enabled = true;
        public string ID { get; set; }
        public string Text { get; set; }
        public bool Enabled { get => enabled; set { enabled = value; Owner?.Invalidate(); } }
        /// <summary>SVG icon (kept; the stand-in draws the text).</summary>
        public string IconSvg { get; set; }
    }

    public class SegmentedItemEventArgs : EventArgs
    {
        public SegmentedItemEventArgs(SegmentedItem item) { Item = item; }
        public SegmentedItem Item { get; }
    }

    /// <summary>A row of equally wide items; clicking an enabled item raises ItemClick with it.</summary>
    public class Segmented : Control
    {
        public Segmented()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            Items = new SegmentedItems(this);
        }

        class SegmentedItems : ItemCollection<SegmentedItem>
        {
            readonly Control owner;
            public SegmentedItems(Control owner) : base(owner) { this.owner = owner; }
            protected override void InsertItem(int index, SegmentedItem item) { item.Owner = owner; base.InsertItem(index, item); }
        }

        public ItemCollection<SegmentedItem> Items { get; }
        public float IconGap { get; set; }
        public float IconRatio { get; set; }
        public float ItemGap { get; set; }
        public event EventHandler<SegmentedItemEventArgs> ItemClick;

        RectangleF ItemRect(int i) => new RectangleF((float)Width * i / Items.Count, 0, (float)Width / Items.Count, Height);

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            Draw.Prepare(g);
            for (int i = 0; i < Items.Count; i++)
                Draw.Text(g, Items[i].Text, Font, Items[i].Enabled ? ForeColor : Color.FromArgb(191, 191, 191), ItemRect(i));
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            for (int i = 0; i < Items.Count; i++)
                if (ItemRect(i).Contains(e.Location) && Items[i].Enabled)
                    ItemClick?.Invoke(this, new SegmentedItemEventArgs(Items[i]));
        }
    }

    public class MenuItem
    {
        public string ID { get; set; }
        public string Text { get; set; }
        public object Tag { get; set; }
        /// <summary>Number shown in a red badge; null shows none.</summary>
        public string Badge { get; set; }
        public float BadgeSize { get; set; } = 1F;
        public string IconSvg { get; set; }
        public string IconActiveSvg { get; set; }
        public Font Font { get; set; }
        public bool Select { get; set; }
    }

    public class MenuSelectEventArgs : EventArgs
    {
        public MenuSelectEventArgs(MenuItem value) { Value = value; }
        public MenuItem Value { get; }
    }

    /// <summary>A vertical list of items; clicking one selects it and raises SelectChanged with it.</summary>
    public class Menu : Control
    {
        public Menu()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            Items = new ItemCollection<MenuItem>(this);
        }

        public ItemCollection<MenuItem> Items { get; }
        public bool BadgeMode { get; set; }
        public float BadgeSize { get; set; } = 1F;
        public TAMode ColorScheme { get; set; }
        public TAMode Theme { get; set; }
        /// <summary>Text colour of the selected item.</summary>
        public Color ForeActive { get; set; } = Draw.Primary;
        public float IconRatio { get; set; }
        public bool Indent { get; set; }
        public event EventHandler<MenuSelectEventArgs> SelectChanged;

        int RowHeight => Font.Height * 3;

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            Draw.Prepare(g);
            for (int i = 0; i < Items.Count; i++)
            {
                var item = Items[i];
                var font = item.Font ?? Font;
                var row = new RectangleF(4, i * RowHeight + 4, Width - 8, RowHeight - 8);
                if (item.Select)
                    using (var path = Draw.Round(row, 6))
                    using (var b = new SolidBrush(Color.White)) g.FillPath(b, path);
                Draw.Text(g, item.Text, font, item.Select ? ForeActive : ForeColor, new RectangleF(row.X + 16, row.Y, row.Width - 16, row.Height), ContentAlignment.MiddleLeft);
                if (!string.IsNullOrEmpty(item.Badge))
                {
                    float d = font.Height * item.BadgeSize * BadgeSize * 1.2F;
                    var badge = new RectangleF(row.Right - d - 12, row.Y + (row.Height - d) / 2, d, d);
                    using (var b = new SolidBrush(Color.FromArgb(255, 77, 79))) g.FillEllipse(b, badge);
                    using (var f = new Font(font.FontFamily, font.Size * item.BadgeSize * BadgeSize * 0.8F)) Draw.Text(g, item.Badge, f, Color.White, badge);
                }
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            int i = e.Y / RowHeight;
            if (i < 0 || i >= Items.Count) return;
            foreach (var item in Items) item.Select = false;
            Items[i].Select = true;
            Invalidate();
            SelectChanged?.Invoke(this, new MenuSelectEventArgs(Items[i]));
        }
    }
}
