/*
 * Builds the tender-file screen: a left tab strip switches between a PDF preview of the document,
 * tables of scoring criteria for each evaluation method, and a list of attached files with save
 * buttons. The constructor records the control's starting size and stamps each child's size,
 * position and font into its Tag. Every later resize scales the children from those stamps and
 * then gives the content boxes explicit sizes. loadPdfPreview stores the document path in the
 * static zbFilepath and its record in zbfileFromXML, which the save button later reads, so the
 * preview must load before that button can work. The criteria tables and file list are filled once
 * the window handle exists, and the list is refilled whenever its tab is clicked.
 */
using AntdUI;
using ZennoZa.Models;
using ZennoZa.UIControls;
using ZennoZa.Utils;
using Spire.Xls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Message = AntdUI.Message;

namespace ZennoZa.Views
{
    /// <summary>
    /// ZBFiles
    /// </summary>
    public partial class ZBFiles : UserControl
    {
        /// <summary>
        /// Owner passed to every Message popup and to each PdfPreview this control creates.
        /// </summary>
        private Window window;

        /// <summary>
        /// Set by each loadPdfPreview call together with the static zbFilepath below, so both
        /// describe the same file; the document save button reads its NRMC for the suggested name.
        /// Because zbFilepath is static, all instances of this control share and overwrite it.
        /// </summary>
        private FileFromXML zbfileFromXML;
        //当前招标文件路径
        public static string zbFilepath = "";

        /// <summary>
        /// Width and height at the end of construction; ReWinformLayout divides the current size by
        /// these to get its scale factors.
        /// </summary>
        private readonly float x;
        private readonly float y;
        /// <summary>
        /// Path of the file the current PdfPreview shows; set only after a preview is added, so a
        /// failed creation lets the next loadPdfPreview call try again.
        /// </summary>
        private string _currentPdfFilePath = null; // 跟踪当前PDF预览的文件路径
        private bool _isPdfPreviewLoading = false; // PDF预览控件正在后台清理和创建中

        /// <summary>
        /// 构造
        /// </summary>
        public ZBFiles(Window _window)
        {
            window = _window;
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.SuspendLayout(); // 添加布局暂停
            InitializeComponent();

            // Runs after InitializeComponent so every designer child exists; controls added later,
            // such as criteria tables and PDF previews, are not covered.
            EnableDoubleBuffering(this);
            this.ResumeLayout(false);
            initTabPage();
            ZBFile_Box.Visible = true;
            PBBF_Box.Visible = false;
            TBFile_Box.Visible = false;
            ZBGCList_Box.Visible = false;
            label_title.Text = GlobalSettings.XMMC;
            panel_contentBox.BringToFront(); // 确保面板在顶层
            // Applies the box visibility for the current tab directly, which also starts the first
            // PDF preview load.
            FilesTabs_SelectedIndexChanged(this, EventArgs.Empty);
            //强制调整布局刷新
            FilesTabs.PerformLayout();
            // Captured before setTag, so the scale base and the Tag stamps describe the same
            // starting layout.
            x = Width;
            y = Height;
            // Until this runs no child has a stamp, so any earlier resize leaves the children
            // where the designer put them.
            setTag(this);
            // 初次加载时强制更新布局
            UpdateContentBoxSize();
            //绑定初始化方法
            this.HandleCreated += zbfileForm_HandleCreated;
        }

        /// <summary>
        /// 窗口加载完毕初始化
        /// </summary>
        private void zbfileForm_HandleCreated(object sender, EventArgs e)
        {
            // 强制调整布局
            this.HandleCreated -= zbfileForm_HandleCreated;
            // The handler removed itself above, so this body runs once even if the handle is
            // recreated, and BindEventHandler never attaches the cell-click handler twice.
            UpdateContentBoxSize();
            initPBBFItem();
            // The file list is loaded here only outside phase one; FilesTabs_Click loads it on
            // demand in either case.
            if (!GlobalSettings.isPhaseOne)
            {
                initZBGCList();
            }
            BindEventHandler();
        }


        /// <summary>
        /// 窗体处理减少卡顿
        /// </summary>
        private void EnableDoubleBuffering(Control control)
        {
            // 强制启用双缓冲
            typeof(Control).InvokeMember("DoubleBuffered",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.SetProperty,
                null, control, new object[] { true });


            // DoubleBuffered is protected on Control, so it is set through reflection; the
            // recursion then applies it to every descendant that exists at the time of the call.
            foreach (Control child in control.Controls)
            {
                EnableDoubleBuffering(child);
            }
        }

        /// <summary>
        /// Lays out the content area in two passes: ReWinformLayout first scales every stamped
        /// child proportionally, then the explicit sizes below replace those results for the
        /// content panel and its boxes. It runs on construction, on handle creation and on every
        /// size change. It ends by asking for a PDF preview, which returns early when the same file
        /// is already shown or a preview is still being created.
        /// </summary>
        private void UpdateContentBoxSize()
        {
            // 手动更新panel_contentBox大小以匹配剩余空间
            panel_contentBox.Location = new System.Drawing.Point(FilesTabs.Width - 20, 0);
            //重新布局窗体组件
            ReWinformLayout();
            // Example at Dpi 1.0, with Width 2520 and FilesTabs 75 wide: 2520 - 75 + 12 = 2457
            // wide and 1422 - 25 = 1397 high.
            panel_contentBox.Width = this.Width - FilesTabs.Width + (int)(12 * Config.Dpi);
            panel_contentBox.Height = this.Height - (int)(25 * Config.Dpi);

            gp_titleBox.Width = panel_contentBox.Width - (int)(50 * Config.Dpi);
            //根据缩放比例调整宽度
            if (Config.Dpi > 1.0f)
            {
                // Above 100% scaling the margins use smaller multipliers; at Dpi 1.5 each box is
                // 18 narrower and 127 shorter than the content panel.
                ZBFile_Box.Width = panel_contentBox.Width - (int)(12 * Config.Dpi);
                ZBFile_Box.Height = panel_contentBox.Height - (int)(85 * Config.Dpi);
                PBBF_Box.Width = panel_contentBox.Width - (int)(12 * Config.Dpi);
                PBBF_Box.Height = panel_contentBox.Height - (int)(85 * Config.Dpi);

                ZBGCList_Box.Width = panel_contentBox.Width - (int)(12 * Config.Dpi);
                ZBGCList_Box.Height = panel_contentBox.Height - (int)(85 * Config.Dpi);

                TBFile_Box.Width = panel_contentBox.Width - (int)(12 * Config.Dpi);
                TBFile_Box.Height = panel_contentBox.Height - (int)(85 * Config.Dpi);
            }
            else
            {
                // At Dpi 1.0 each box is 20 narrower and 120 shorter, for example 2437 by 1277
                // inside a 2457 by 1397 panel.
                ZBFile_Box.Width = panel_contentBox.Width - (int)(20 * Config.Dpi);
                ZBFile_Box.Height = panel_contentBox.Height - (int)(120 * Config.Dpi);
                PBBF_Box.Width = panel_contentBox.Width - (int)(20 * Config.Dpi);
                PBBF_Box.Height = panel_contentBox.Height - (int)(120 * Config.Dpi);

                ZBGCList_Box.Width = panel_contentBox.Width - (int)(20 * Config.Dpi);
                ZBGCList_Box.Height = panel_contentBox.Height - (int)(120 * Config.Dpi);

                TBFile_Box.Width = panel_contentBox.Width - (int)(20 * Config.Dpi);
                TBFile_Box.Height = panel_contentBox.Height - (int)(120 * Config.Dpi);
            }

            // The preview host matches the document box; CreateNewPdfPreview then makes the
            // preview itself slightly smaller.
            panel_File.Width = ZBFile_Box.Width;
            panel_File.Height = ZBFile_Box.Height;

            PBBF_Tab.Width = PBBF_Box.Width;
            PBBF_Tab.Height = PBBF_Box.Height;

            GCList_table.Width = ZBGCList_Box.Width - (int)(10 * Config.Dpi);
            GCList_table.Height = ZBGCList_Box.Height - (int)(10 * Config.Dpi);

            // 重新加载PDF预览以适应新尺寸
            loadPdfPreview();
        }

        /// <summary>
        /// 重新调整子控件布局
        /// </summary>
        private void ReWinformLayout()
        {
            // 根据缩放比例计算实际比例
            float scaleX = 0f;
            float scaleY = 0f;

            //计算实际缩放比例（考虑DPI）
            if (Config.Dpi < 1.25)
            {
                // Ratio of the current size to the starting size; every Dpi band computes it the
                // same way.
                scaleX = this.Width / this.x;
                scaleY = this.Height / this.y;
            }
            else if (Config.Dpi < 1.50)
            {
                scaleX = this.Width / this.x;
                scaleY = this.Height / this.y;
            }
            else
            {
                scaleX = this.Width / this.x;
                scaleY = this.Height / this.y;
            }
            //防止过度缩放
            scaleX = Math.Max(0.90f, scaleX);
            // Together with the line above, this keeps both factors at 0.90 or more, so shrinking
            // below 90% of the starting size no longer shrinks the children. There is no upper
            // limit. Example: 2016 / 2520 = 0.8 becomes 0.9, while 3024 / 2520 = 1.2 is kept.
            scaleY = Math.Max(0.90f, scaleY);
            // Scaling always starts from the stamped original values, so repeated resizes do not
            // build up rounding errors.
            setControls(scaleX, scaleY, this);
        }

        /// <summary>
        /// Stamps each descendant with "width;height;left;top;fontSize". setControls reads these
        /// fields back by position, so the order must stay in step. Formatting and parsing both use
        /// the current culture.
        /// </summary>
        private void setTag(Control cons)
        {
            foreach (Control con in cons.Controls)
            {
                con.Tag = $"{con.Width};{con.Height};{con.Left};{con.Top};{con.Font.Size}";
                // Recurses into containers so that nested controls get their own stamps.
                if (con.Controls.Count > 0)
                    setTag(con);
            }
        }

        /// <summary>
        /// Applies the factors to every stamped descendant: width and left use newx, while height,
        /// top and font size use newy. Example: the 227-wide download button at newx 0.9 becomes
        /// Convert.ToInt32(204.3) = 204 wide. A control without a Tag is skipped together with all
        /// its children.
        /// </summary>
        private void setControls(float newx, float newy, Control cons)
        {
            foreach (Control con in cons.Controls)
            {
                if (con.Tag != null)
                {
                    string[] mytag = con.Tag.ToString().Split(new char[] { ';' });
                    con.Width = Convert.ToInt32(Convert.ToSingle(mytag[0]) * newx);
                    con.Height = Convert.ToInt32(Convert.ToSingle(mytag[1]) * newy);
                    con.Left = Convert.ToInt32(Convert.ToSingle(mytag[2]) * newx);
                    con.Top = Convert.ToInt32(Convert.ToSingle(mytag[3]) * newy);
                    float currentSize = Convert.ToSingle(mytag[4]) * newy;
                    // Font rejects a size that is not positive, so such a result keeps the current
                    // font.
                    if (currentSize > 0)
                        con.Font = new System.Drawing.Font(con.Font.Name, currentSize, con.Font.Style, con.Font.Unit);
                    con.Focus();
                    if (con.Controls.Count > 0)
                        setControls(newx, newy, con);
                }
            }
        }

        /// <summary>
        /// 重写窗口大小改变的方法，确保在窗口大小改变时重新调整布局
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The base handler runs first, so Width and Height already hold the new size when the
            // layout is recomputed.
            UpdateContentBoxSize();
        }

        /// <summary>
        /// 绑定初始化Tabs
        /// </summary>
        public void initTabPage()
        {
            // Adds one left-side tab per configured entry; FilesTabs_SelectedIndexChanged maps
            // positions 0, 1 and 2 to the document, criteria and file-list boxes.
            foreach (var tab in TabItems.ZBTabPageItems)
            {
                var tabPage = new CustomTabPage
                {
                    Name = tab.Name,
                    Text = tab.Text,
                    Tag = tab.Tag
                };
                FilesTabs.TabPages.Add(tabPage);
            }
        }

        /// <summary>
        /// 绑定页面事件
        /// </summary>
        private void BindEventHandler()
        {
            // Called once from the handle-created handler; subscribing twice would run the save
            // dialog twice per click.
            GCList_table.CellButtonClick += GCList_table_CellButtonClick;
        }

        /// <summary>
        /// 初始化PBBF
        /// </summary>
        public void initPBBFItem()
        {
            try
            {
                //获取评标办法数据
                var pbbfFileFromXML = XmlFileDeal.getFileFromXML("60");
                // A record of its own: loading criteria never changes zbfileFromXML, the record the
                // document save button reads.
                var xmlFilePath = pbbfFileFromXML.xmlFilePath;
                // A missing path or file reports an error and returns before PBBF_Tab is cleared,
                // so any earlier pages stay.
                if (string.IsNullOrEmpty(xmlFilePath) || !File.Exists(xmlFilePath))
                {
                    Message.error(window, "评标办法文件不存在");
                    return;
                }
                //解析XML文件获取数据
                var pbbfItems = XmlFileDeal.GetPBBFItems(xmlFilePath);
                // No items gives a warning and also leaves existing pages in place.
                if (pbbfItems == null || pbbfItems.Count == 0)
                {
                    Message.warn(window, "未找到评标办法数据");
                    return;
                }
                //清除现有标签页
                PBBF_Tab.Pages.Clear();
                //为每个评审方法创建一个标签页和表格
                foreach (var pbbfItem in pbbfItems)
                {
                    //创建标签页
                    var tabPage = new AntdUI.TabPage
                    {
                        Text = pbbfItem.Psbzmc
                    };
                    //创建表格
                    var table = new AntdUI.Table
                    {
                        Dock = DockStyle.Fill,
                        Width = PBBF_Tab.Width - (int)(10 * Config.Dpi),  // 使用Tab的宽度
                        AutoSizeColumnsMode = AntdUI.ColumnsMode.Auto,
                        Font = new Font("Microsoft YaHei UI", 11F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134))),
                    };
                    // Set on the tab strip once per method, always to the same font.
                    PBBF_Tab.Font = new Font("Microsoft YaHei UI", 11F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
                    //设置列定义
                    var columns = new ColumnCollection
                    {
                        new Column("", "序号") { Width = "50", Render = (value, record, rowindex) => rowindex + 1, Fixed = true },
                          new Column("psx", "评审项") {
                            Width = "300",
                            LineBreak = true,
                            Render = (value, record, rowindex) => {
                                    // Rows are PSXItem objects; any other record type renders as
                                    // an empty cell instead of throwing.
                                    var recordData = record as PSXItem;
                                    return recordData?.Psx ?? "";
                                }
                            },
                        new Column("psbz", "评审标准"){
                            Width = (table.Width - 350).ToString(),
                            LineBreak = true,
                            Render = (value, record, rowindex) => {
                                var recordData = record as PSXItem;
                                return recordData?.Psbz ?? "";
                            }
                        }
                    };
                    //如果psfs=1按次评分还需要展示最低分、最高分
                    if (pbbfItem.psfs == "1")
                    {
                        //重新设置评审标准的列宽
                        columns[columns.Count - 1].Width = (table.Width - 550).ToString();
                        // The criteria column gives up 200 more to make room for the two 100-wide
                        // score columns. With PBBF_Tab 2392 wide at Dpi 1.0 the table is 2382, so
                        // the criteria column is 2382 - 350 = 2032 normally and 2382 - 550 = 1832
                        // here; the 350 is the 50 and 300 of the first two columns.
                        columns.Add(new Column("zdf", "最低分")
                        {
                            Width = "100",
                            LineBreak = true,
                            Render = (value, record, rowindex) =>
                            {
                                    var recordData = record as PSXItem;
                                    return recordData?.zdf ?? "";
                                }
                        });
                        columns.Add(new Column("zgf", "最高分")
                        {
                            Width = "100",
                            LineBreak = true,
                            Render = (value, record, rowindex) =>
                            {
                                    var recordData = record as PSXItem;
                                    return recordData?.zgf ?? "";
                                }
                        });
                    }
                    table.Columns = columns;
                    // Each method's own PSXItems list feeds its table, and the tab caption is the
                    // method's Psbzmc.
                    table.DataSource = pbbfItem.PSXItems;
                    //添加表格到标签页
                    tabPage.Controls.Add(table);
                    //添加到Tab控件
                    PBBF_Tab.Pages.Add(tabPage);
                    tabPage.PerformLayout();
                }
            }
            catch (Exception ex)
            {
                // Any exception is shown to the user; pages added before the failure remain.
                Message.error(window, $"初始化评标办法失败: {ex.Message}");
            }
        }

        /// <summary>
        /// 初始化招标工程文件列表
        /// </summary>
        public void initZBGCList()
        {
            try
            {
                //列出所有最开始版本的招标文件存储地址，因为有的附件是在一开始下载的
                GCList_table.Font = new Font("Microsoft YaHei UI", 11F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
                // Columns are replaced on every call, so repeated calls from FilesTabs_Click
                // rebuild the table instead of adding columns.
                GCList_table.Columns = new AntdUI.ColumnCollection
                {
                    new AntdUI.Column("", "序号"){Render=(value,record,rowindex)=> rowindex+1,Fixed=true},
                    new AntdUI.Column("NRMC","文件名")
                    {
                        Render=(value,record,rowindex)=>{
                            var recordData=record as FileListItem;
                            return recordData?.NRMC??"";
                        }
                    },
                    new AntdUI.Column("CellLinks","下载", ColumnAlign.Center),
                };
                // Entries whose file is no longer on disk are dropped, so the number column counts
                // only listed files.
                var fileList = XmlFileDeal.GetMostFilesFromXML(1);
                var items = new List<FileListItem>();
                foreach (var file in fileList)
                {
                    if (File.Exists(file.xmlFilePath))
                    {
                        // Each row gets its own button with a fresh Guid as id. The click handler
                        // picks the action by the button text, which must stay equal to the case
                        // label in GCList_table_CellButtonClick.
                        items.Add(new FileListItem
                        {
                            NRMC = file.NRMC,
                            FilePath = file.xmlFilePath,
                            CellLinks = new AntdUI.CellLink[] { new CellButton(Guid.NewGuid().ToString(), "下载", AntdUI.TTypeMini.Primary) }
                        });
                    }
                }
                // Assigning a new list replaces all previous rows.
                GCList_table.DataSource = items;

            }
            catch (Exception ex)
            {
                Message.error(window, $"加载文件失败: {ex.Message}");
            }
        }

        /// <summary>
        /// 切换选项
        /// </summary>
        void FilesTabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each case shows exactly one content box, and the document save button is visible
            // only with the preview.
            switch (FilesTabs.SelectedIndex)
            {
                case 0:
                    this.ZBFile_Box.Visible = true;
                    this.PBBF_Box.Visible = false;
                    this.ZBGCList_Box.Visible = false;
                    zbFileDownLoad.Visible = true;
                    this.loadPdfPreview();
                    break;
                case 1:
                    this.ZBFile_Box.Visible = false;
                    this.ZBGCList_Box.Visible = false;
                    this.PBBF_Box.Visible = true;
                    zbFileDownLoad.Visible = false;
                    // Lays out the criteria tabs now that their box is visible.
                    this.PBBF_Tab.PerformLayout();
                    break;
                case 2:
                    this.ZBFile_Box.Visible = false;
                    this.PBBF_Box.Visible = false;
                    this.ZBGCList_Box.Visible = true;
                    zbFileDownLoad.Visible = false;
                    break;
                // Any other index, including -1 when nothing is selected, falls back to the
                // document view.
                default:
                    this.ZBFile_Box.Visible = true;
                    this.PBBF_Box.Visible = false;
                    this.ZBGCList_Box.Visible = false;
                    zbFileDownLoad.Visible = true;
                    this.loadPdfPreview();
                    break;
            }
        }

        /// <summary>
        /// 加载pdf预览
        /// </summary>
        public void loadPdfPreview()
        {
            // Only errors raised before the background work starts reach this catch, for example
            // from getFileFromXML or TaskScheduler.FromCurrentSynchronizationContext;
            // CreateNewPdfPreview logs its own errors.
            try
            {
                // 如果已经预览同一个文件，不重新加载
                zbfileFromXML = XmlFileDeal.getFileFromXML("0");
                // Updated on every call, even when the preview is kept, so the save button always
                // uses the latest path.
                zbFilepath = zbfileFromXML.xmlFilePath;
                // The preview is kept while a creation is still pending, or when the path is
                // unchanged and a PdfPreview is the first child of panel_File; otherwise it is torn
                // down and rebuilt.
                if (_isPdfPreviewLoading || (zbFilepath == _currentPdfFilePath && panel_File.Controls.Count > 0 && panel_File.Controls[0] is PdfPreview))
                {
                    return;
                }
                _isPdfPreviewLoading = true;

                // 在后台线程清理资源，避免UI线程阻塞
                Task.Run(() =>
                {
                    // 确保在UI线程中操作控件
                    if (panel_File.InvokeRequired)
                    {
                        // Invoke blocks the pool thread until cleanup finishes on the UI thread,
                        // so the continuation below never sees the old preview.
                        panel_File.Invoke(new Action(() =>
                        {
                            CleanupExistingPdfPreview();
                        }));
                    }
                    else
                    {
                        CleanupExistingPdfPreview();
                    }
                }).ContinueWith(task =>
                {
                    // 在UI线程中创建新的预览控件
                    if (panel_File.InvokeRequired)
                    {
                        // The continuation runs on the caller's synchronization context, so
                        // loadPdfPreview must be called from the UI thread, where this check is
                        // normally false. ContinueWith without options also runs after a faulted
                        // cleanup, so a new preview is still created.
                        panel_File.Invoke(new Action(() =>
                        {
                            CreateNewPdfPreview();
                        }));
                    }
                    else
                    {
                        CreateNewPdfPreview();
                    }
                    _isPdfPreviewLoading = false;
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception ex)
            {
                Message.warn(window, $"PDF预览加载失败: {ex.Message}");
            }
        }

        /// <summary>
        /// 清理现有PDF预览控件
        /// </summary>
        private void CleanupExistingPdfPreview()
        {
            if (panel_File.Controls.Count > 0)
            {
                foreach (Control control in panel_File.Controls)
                {
                    if (control is PdfPreview existingPreview)
                    {
                        // 从控件集合中移除
                        panel_File.Controls.Remove(existingPreview);
                        // 先清理资源，再释放控件（移除后WinForms不会自动释放）
                        existingPreview.CleanupBrowserResources();
                        existingPreview.Dispose();
                        // The loop must end right after Remove, because changing
                        // panel_File.Controls while it is being enumerated would throw on the next
                        // iteration.
                        break; // 只清理第一个PDF预览控件
                    }
                }
                // 清理剩余控件
                panel_File.Controls.Clear();
            }
        }

        /// <summary>
        /// 在UI线程中创建新的PDF预览控件
        /// </summary>
        private void CreateNewPdfPreview()
        {
            try
            {
                // 创建并添加新的PDF预览控件
                int pdfPreviewWidth = 0;
                int pdfPreviewHeight = 0;

                //根据缩放比例调整宽度
                if (Config.Dpi > 1.0f)
                {
                    // Example at Dpi 1.25 with a 2437 by 1277 box: 2437 - 5 = 2432 wide and 1277 -
                    // 15 = 1262 high.
                    pdfPreviewWidth = ZBFile_Box.Width - (int)(4 * Config.Dpi);
                    pdfPreviewHeight = ZBFile_Box.Height - (int)(12 * Config.Dpi);
                }
                else
                {
                    // At Dpi 1.0 the preview is 3 narrower and 25 shorter than ZBFile_Box.
                    pdfPreviewWidth = ZBFile_Box.Width - (int)(3 * Config.Dpi);
                    pdfPreviewHeight = ZBFile_Box.Height - (int)(25 * Config.Dpi);
                }
                // Uses the static zbFilepath that loadPdfPreview set just before scheduling this
                // method.
                var pdfPreview = new PdfPreview(window, zbFilepath, 0, true)
                {
                    Width = pdfPreviewWidth,
                    Height = pdfPreviewHeight
                };
                panel_File.Controls.Add(pdfPreview);
                _currentPdfFilePath = zbFilepath;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"创建PDF预览控件失败: {ex.Message}");
            }
        }

        private void FilesTabs_Click(object sender, EventArgs e)
        {
            // Reloads the file list on every click while the third tab is selected, which picks up
            // files that appeared on or vanished from disk.
            if (FilesTabs.SelectedIndex == 2)
                initZBGCList();
        }
        private void GCList_table_CellButtonClick(object sender, TableButtonEventArgs e)
        {
            // Dispatches on the button text; any text other than the one initZBGCList assigns does
            // nothing.
            switch (e.Btn.Text)
            {
                case "下载":
                    var record = e.Record as FileListItem;
                    if (record == null || string.IsNullOrEmpty(record.FilePath))
                    {
                        Message.warn(window, "文件不存在");
                        return;
                    }
                    try
                    {
                        // Checked again because the file may have been deleted after the list was
                        // built.
                        if (!File.Exists(record.FilePath))
                        {
                            Message.warn(window, "文件不存在");
                            return;
                        }
                        using (var saveFileDialog = new SaveFileDialog())
                        {
                            saveFileDialog.FileName = record.NRMC;
                            if (saveFileDialog.ShowDialog() == DialogResult.OK)
                            {
                                // Overwriting is allowed because SaveFileDialog asks about
                                // replacing an existing file by default.
                                File.Copy(record.FilePath, saveFileDialog.FileName, true);
                                Message.success(window, "文件下载成功");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Message.error(window, $"下载失败: {ex.Message}");
                    }
                    break;
            }
        }

        /// <summary>
        /// 下载招标文件
        /// </summary>
        private void zbFileDownLoad_Click(object sender, EventArgs e)
        {
            try
            {
                // File.Exists returns false for an empty path, so this warning also covers the
                // case where no preview has loaded yet. Once the check passes, zbfileFromXML was
                // set by the same loadPdfPreview call.
                if (!File.Exists(zbFilepath))
                {
                    Message.warn(window, "文件不存在");
                    return;
                }
                //打开保存文件对话框
                using (var saveFileDialog = new SaveFileDialog())
                {
                    // Path.GetFileName keeps only the last segment of NRMC as the suggested name.
                    saveFileDialog.FileName = Path.GetFileName(zbfileFromXML.NRMC);
                    //如果用户选择了保存路径
                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        File.Copy(zbFilepath, saveFileDialog.FileName, true);
                        Message.success(window, "文件下载成功");
                    }
                }

            }
            catch (Exception ex)
            {
                Message.error(window, $"下载失败: {ex.Message}");
            }
        }
    }
}
