/*
 * Shows a left strip of document tabs beside a content panel that holds a title and a PDF preview
 * of the selected bill-of-quantities file. Tab changes and size changes both end in loadFile,
 * which removes any existing PdfPreview from panel_pdfViewer and creates a new one sized to that
 * panel. Resizing works from a snapshot: setTag stores each child's bounds and font size in its
 * Tag once, and setControls later multiplies them by the ratio of the current size to the baseline
 * x and y.
 */
using ZennoZa.Models;
using ZennoZa.UIControls;
using ZennoZa.Utils;
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace ZennoZa.Views
{
    public class SignPage : UserControl
    {
        private AntdUI.Window window;
        private static MainWindow mainWindow;
        /// <summary>
        /// This is the baseline width, captured once in the constructor after the first layout.
        /// Every later scale ratio is measured against it.
        /// </summary>
        private readonly float x; //保存窗体当前的宽度
        private readonly float y; //保存窗体当前的高度

        // 布局相关控件
        private AntdUI.Panel panel_contentBox;
        private AntdUI.Panel panel_pdfViewer;
        private AntdUI.Label label_title;
        private AntdUI.Panel panel_Line1;
        private CustomTabs FilesTabs;
        private System.ComponentModel.IContainer components = null;


        public SignPage(AntdUI.Window _window)
        {
            // This is assigned first because the Size set inside InitializeComponent already
            // raises OnSizeChanged. That call reaches loadFile, which passes window to PdfPreview
            // and to the warning message.
            window = _window;
            InitializeComponent();

            // 初始化选项卡
            initTabPage();
            // This is called directly because the designer sets SelectedIndex to 0 before the
            // handler is attached, so no event has loaded the first tab.
            FilesTabs_SelectedIndexChanged(this, EventArgs.Empty);
            FilesTabs.PerformLayout();
            // 初始化内容区域
            label_title.Text = GlobalSettings.XMMC;
            // This runs before x, y and the Tag snapshot exist. setControls skips controls without
            // a Tag, so this pass only sets the explicit panel sizes and reloads the preview.
            UpdateContentBoxSize();
            x = this.Width;
            y = this.Height;
            // The snapshot is taken last, so it holds the sizes after the layout above. Controls
            // added later, such as previews created by later reloads, have no Tag and are never
            // rescaled by setControls.
            setTag(this);
        }

        /// <summary>
        /// 启用双缓冲，减少闪烁
        /// </summary>
        private void EnableDoubleBuffering(Control control)
        {
            // DoubleBuffered is protected on Control, so it is set through reflection with
            // NonPublic binding. The same is then applied down the whole child tree.
            typeof(Control).InvokeMember("DoubleBuffered",
                System.Reflection.BindingFlags.SetProperty |
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.NonPublic,
                null, control, new object[] { true });

            foreach (Control child in control.Controls)
            {
                EnableDoubleBuffering(child);
            }
        }

        /// <summary>
        /// 更新内容区域布局
        /// </summary>
        private void UpdateContentBoxSize()
        {
            // 将content容器设置为与选项卡相邻
            panel_contentBox.Location = new Point(FilesTabs.Width - 20, 0);
            ReWinformLayout();
            // 设置content容器尺寸
            panel_contentBox.Width = this.Width - (FilesTabs.Width - 26);
            panel_contentBox.Height = this.Height - (int)(25 * AntdUI.Config.Dpi);

            // 设置PDF查看器尺寸，预留足够空间避免重叠
            if (AntdUI.Config.Dpi > 1)
            {
                panel_pdfViewer.Width = panel_contentBox.Width - (int)(20 * AntdUI.Config.Dpi);
                panel_pdfViewer.Height = panel_contentBox.Height - (int)(80 * AntdUI.Config.Dpi);
            }
            else
            {
                panel_pdfViewer.Width = panel_contentBox.Width - (int)(25 * AntdUI.Config.Dpi);
                panel_pdfViewer.Height = panel_contentBox.Height - (int)(130 * AntdUI.Config.Dpi);
            }
            // 重新加载当前选项卡的文件
            loadFile(FilesTabs.SelectedIndex == 1 ? 3 : 2);
        }

        /* ReWinformLayout -- 根据当前窗体大小调整控件布局 */
        private void ReWinformLayout()
        {
            float newx = 0;
            float newy = 0;
            // All three DPI bands compute the same ratio of current size to baseline. Example: a
            // baseline of 2520 by 1350 and a current size of 3024 by 1080 give newx 1.2 and newy
            // 0.8. The floor below raises 0.8 to 0.9.
            if (AntdUI.Config.Dpi < 1.25)
            {
                newx = (this.Width) / x;
                newy = (this.Height) / y;
            }
            else if (AntdUI.Config.Dpi < 1.5)
            {
                newx = (this.Width) / x;
                newy = (this.Height) / y;
            }
            else
            {
                newx = (this.Width) / x;
                newy = (this.Height) / y;
            }
            // The 0.9 floor keeps controls from shrinking below 90% of their recorded size,
            // however small the page gets.
            newx = Math.Max(0.9f, newx);
            newy = Math.Max(0.9f, newy);
            this.setControls(newx, newy, this);
        }
        /* setTag -- 记录窗口内各个控件的坐标和大小，窗口缩放是使用 */
        private void setTag(Control cons)
        {
            foreach (Control con in cons.Controls)
            {
                //获取所有控件的长、宽、左边距、右边距，设置tag属性
                con.Tag = con.Width.ToString() + ";" + con.Height.ToString() + ";" + con.Left.ToString() + ";" + con.Top.ToString() + ";" + con.Font.Size.ToString();
                if (con.Controls.Count > 0)
                    setTag(con);
            }
        }
        /* setControls -- 根据窗体大小调整所有控件的大小和位置 */
        private void setControls(float newx, float newy, Control cons)
        {
            foreach (Control con in cons.Controls)
            {
                // Controls with no Tag, and all their children, are left untouched.
                if (con.Tag != null)
                {
                    //根据窗体缩放的比例确定控件的值
                    string[] mytag = con.Tag.ToString().Split(new char[] { ';' });
                    con.Width = Convert.ToInt32(System.Convert.ToSingle(mytag[0]) * newx);//宽度
                    con.Height = Convert.ToInt32(System.Convert.ToSingle(mytag[1]) * newy);//高度
                    con.Left = Convert.ToInt32(System.Convert.ToSingle(mytag[2]) * newx);//左边距
                    con.Top = Convert.ToInt32(System.Convert.ToSingle(mytag[3]) * newy);//上边距
                    // Font size follows the vertical ratio only. With newx 1.2 and newy 0.9, the
                    // stored "100;50;10;20;9" becomes 120 by 45 at (12,18) with an 8.1 pt font.
                    // Convert.ToInt32 rounds to the nearest whole number, with halves going to
                    // even.
                    Single currentSize = System.Convert.ToSingle(mytag[4]) * newy;//字体大小
                    if (currentSize > 0)
                        con.Font = new Font(con.Font.Name, currentSize, con.Font.Style, con.Font.Unit);
                    con.Focus();
                    if (con.Controls.Count > 0)
                        setControls(newx, newy, con);
                }
            }
        }

        /// <summary>
        /// 重写尺寸调整方法，当主窗口大小改变时更新布局
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateContentBoxSize();
        }

        /// <summary>
        /// 初始化标签页
        /// </summary>
        public void initTabPage()
        {
            foreach (CustomTabPage tabPage in SignTabPages.SignTabPageItems)
            {
                //隐藏"投标工程量文件"选项卡
                if (GlobalSettings.isPhaseOne && tabPage.Name == "tb_TBGCList")
                {
                    continue;
                }
                // A copy is added instead of the shared SignTabPageItems entry, so each SignPage
                // owns its own tab pages.
                var newTabPage = new CustomTabPage
                {
                    Name = tabPage.Name,
                    Text = tabPage.Text,
                    Tag = tabPage.Tag
                };

                FilesTabs.TabPages.Add(newTabPage);
            }
        }

        /// <summary>
        /// 选项卡切换事件处理
        /// </summary>
        private void FilesTabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Tab index 0 maps to file type 2 and index 1 to type 3. Any other index leaves the
            // current preview in place.
            switch (FilesTabs.SelectedIndex)
            {
                case 0:
                    loadFile(2); // 施工工程量文件
                    break;
                case 1:
                    loadFile(3); // 投标工程量文件
                    break;
            }
        }

        /// <summary>
        /// 根据指定的类型加载文件
        /// </summary>
        public void loadFile(int type)
        {
            try
            {
                int fileTypeCode = 0;
                FileFromXML fileFromXML = null;
                // Type 2 reads entry "4" and passes code 2 to the preview. Every other type value,
                // not only 3, reads entry "99" with code 3.
                if (type == 2)
                {
                    fileFromXML = XmlFileDeal.getFileFromXML("4");
                    fileTypeCode = 2;
                }
                else
                {
                    fileFromXML = XmlFileDeal.getFileFromXML("99");
                    fileTypeCode = 3;
                }


                // A null fileFromXML throws here and ends in the warning below. An empty path
                // leaves the existing preview untouched.
                string xmlFilePath = fileFromXML.xmlFilePath;
                if (!string.IsNullOrEmpty(xmlFilePath))
                {
                    // 清除原有PDF预览控件
                    if (panel_pdfViewer.Controls.Count > 0)
                    {
                        // Only the first PdfPreview is removed inside the loop, because changing
                        // Controls while enumerating it breaks the enumerator. Clear then drops
                        // anything left.
                        foreach (Control control in panel_pdfViewer.Controls)
                        {
                            if (control is PdfPreview pdfPreview)
                            {
                                panel_pdfViewer.Controls.Remove(pdfPreview);
                                pdfPreview.CleanupBrowserResources();
                                pdfPreview.Dispose();
                                // The calling thread pauses for one second after the browser
                                // cleanup, before the replacement preview is built.
                                Thread.Sleep(1000); // 确保资源释放完成
                                break;
                            }
                        }
                        panel_pdfViewer.Controls.Clear();
                    }

                    // 计算预览控件尺寸
                    int newWidth = 0;
                    int newHeight = 0;
                    // Above DPI 1 the preview is inset by 2 logical px each way, which is 3 px at
                    // 1.5. At DPI 1 it is inset by 5 and 30 px, so a 2446 by 1195 viewer yields a
                    // 2441 by 1165 preview.
                    if (AntdUI.Config.Dpi > 1)
                    {
                        newWidth = panel_pdfViewer.Width - (int)(2 * AntdUI.Config.Dpi);
                        newHeight = panel_pdfViewer.Height - (int)(2 * AntdUI.Config.Dpi);
                    }
                    else
                    {
                        newWidth = panel_pdfViewer.Width - (int)(5 * AntdUI.Config.Dpi);
                        newHeight = panel_pdfViewer.Height - (int)(30 * AntdUI.Config.Dpi);
                    }

                    // 创建新的PDF预览控件
                    var signPagePreview = new PdfPreview(window, xmlFilePath, fileTypeCode, false)
                    {
                        Width = newWidth,
                        Height = newHeight,
                    };

                    // 添加到查看器面板
                    panel_pdfViewer.Controls.Add(signPagePreview);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including PdfPreview construction, is shown as an AntdUI warning on
                // window instead of propagating to the caller.
                AntdUI.Message.warn(window, ("文件加载失败: " + ex.Message));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Base disposal also disposes the child controls, including any PdfPreview still in
            // the viewer.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout at 2520 by 1350 with AutoScaleMode None, so Windows Forms does no
        /// automatic scaling and all resizing comes from the methods above.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel_contentBox = new AntdUI.Panel();
            this.panel_Line1 = new AntdUI.Panel();
            this.panel_pdfViewer = new AntdUI.Panel();
            this.label_title = new AntdUI.Label();
            this.FilesTabs = new CustomTabs();
            this.panel_contentBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_contentBox
            // 
            this.panel_contentBox.Controls.Add(this.panel_Line1);
            this.panel_contentBox.Controls.Add(this.panel_pdfViewer);
            this.panel_contentBox.Controls.Add(this.label_title);
            this.panel_contentBox.Location = new Point(68, 0);
            this.panel_contentBox.Margin = new Padding(40, 3, 4, 3);
            this.panel_contentBox.Name = "panel_contentBox";
            this.panel_contentBox.Shadow = 5;
            this.panel_contentBox.Size = new Size(2427, 1328);
            this.panel_contentBox.TabIndex = 4;
            this.panel_contentBox.Text = "panel1";
            // 
            // panel_Line1
            // 
            this.panel_Line1.Back = Color.FromArgb(181, 181, 181);
            this.panel_Line1.Location = new Point(375, 120);
            this.panel_Line1.Margin = new Padding(4);
            this.panel_Line1.Name = "panel_Line1";
            this.panel_Line1.Size = new Size(2, 2);
            this.panel_Line1.TabIndex = 5;
            this.panel_Line1.Text = "panel1";
            // 
            // panel_pdfViewer
            // 
            this.panel_pdfViewer.Location = new Point(15, 120);
            this.panel_pdfViewer.Margin = new Padding(40, 3, 4, 3);
            this.panel_pdfViewer.Name = "panel_pdfViewer";
            this.panel_pdfViewer.Radius = 0;
            this.panel_pdfViewer.Size = new Size(2392, 1200);
            this.panel_pdfViewer.TabIndex = 4;
            this.panel_pdfViewer.Text = "panel_GCListFile";
            // 
            // label_title
            // 
            this.label_title.BackColor = Color.Transparent;
            this.label_title.Font = new Font("Microsoft YaHei UI", 14F, FontStyle.Bold);
            this.label_title.ForeColor = Color.FromArgb(51, 51, 51);
            this.label_title.Location = new Point(30, 22);
            this.label_title.Margin = new Padding(4, 15, 4, 3);
            this.label_title.Name = "label_title";
            this.label_title.Size = new Size(1095, 51);
            this.label_title.TabIndex = 0;
            this.label_title.Text = "【项目名称】20250610-001224456XX市地铁2号线一期工程（第3标段）";
            // 
            // FilesTabs
            // 
            this.FilesTabs.Alignment = TabAlignment.Left;
            this.FilesTabs.AutoHeight = true;
            this.FilesTabs.AutoWidth = false;
            this.FilesTabs.BackColor = Color.Transparent;
            this.FilesTabs.BorderColor = Color.Transparent;
            this.FilesTabs.BorderWidth = 0;
            this.FilesTabs.CornerRadius = 5;
            this.FilesTabs.Font = new Font("Microsoft YaHei UI", 14F, FontStyle.Bold);
            this.FilesTabs.ForeColor = Color.Black;
            this.FilesTabs.HoverBorderColor = Color.Transparent;
            this.FilesTabs.HoverLeftBorderColor = Color.FromArgb(9, 110, 217);
            this.FilesTabs.HoverRightBorderColor = Color.Transparent;
            this.FilesTabs.HoverTabBackgroundColor = Color.LightGray;
            this.FilesTabs.HoverTextColor = Color.FromArgb(9, 110, 217);
            this.FilesTabs.LeftBorderColor = Color.FromArgb(182, 182, 182);
            this.FilesTabs.LeftBorderWidth = 5;
            this.FilesTabs.Location = new Point(0, -5);
            this.FilesTabs.Margin = new Padding(0);
            this.FilesTabs.Name = "FilesTabs";
            this.FilesTabs.RightBorderColor = Color.Transparent;
            this.FilesTabs.RightBorderWidth = 0;
            this.FilesTabs.SelectedBorderColor = Color.Gray;
            this.FilesTabs.SelectedIndex = 0;
            this.FilesTabs.SelectedLeftBorderColor = Color.FromArgb(9, 110, 217);
            this.FilesTabs.SelectedRightBorderColor = Color.Gray;
            this.FilesTabs.SelectedRightBorderWidth = 1;
            this.FilesTabs.SelectedTabBackgroundColor = Color.FromArgb(231, 241, 252);
            this.FilesTabs.Size = new Size(75, 750);
            this.FilesTabs.TabBackgroundColor = Color.LightGray;
            this.FilesTabs.TabFont = new Font("Microsoft YaHei UI", 11F);
            this.FilesTabs.TabIndex = 5;
            this.FilesTabs.TabMargin = new Padding(0, 10, 0, 0);
            this.FilesTabs.Text = "customTabs1";
            this.FilesTabs.TextMargin = new Padding(10);
            this.FilesTabs.VerticalTabWidth = 50;
            this.FilesTabs.WordWrap = true;
            this.FilesTabs.SelectedIndexChanged += new EventHandler(this.FilesTabs_SelectedIndexChanged);
            // 
            // SignPage
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.panel_contentBox);
            this.Controls.Add(this.FilesTabs);
            this.Margin = new Padding(4);
            this.Name = "SignPage";
            this.Size = new Size(2520, 1350);
            this.panel_contentBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
