/*
 * Runs the main window of a Windows Forms and AntdUI client for preparing tender files. A side
 * menu swaps the page shown in panel_content, and a segmented toolbar across the top dispatches
 * file actions: new, open, save, save as, sign, encrypted export, list export, list tool,
 * downloads and update checks. Most shared state lives in the static GlobalSettings flags, and
 * those flags decide which menu entries and toolbar items appear, the badge counts and which
 * buttons are enabled. Opening a file extracts it into a work directory and checks its version.
 * SaveDeleteWorkDir packs the work directory back into the file and deletes it before another file
 * is opened or the app exits. CA certificates are read once at startup and used later by the
 * encrypted export.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Windows.Forms;
using AntdUI;
using Newtonsoft.Json;
using System.Configuration;
using ZennoZa.Models;
using ZennoZa.Properties;
using ZennoZa.Utils;
using ZennoZa.Views;
using CertificateLib;
using Microsoft.Win32;
using System.Reflection;
using System.Threading.Tasks;
using static ZennoZa.Utils.XmlFileDeal;
using static ZennoZa.Models.MenuManager;

namespace ZennoZa
{
    /// <summary>
    /// Main shell form. It owns the menu, the toolbar and the content panel, and it holds the
    /// certificate state that the signing and export actions read.
    /// </summary>
    public class MainWindow : AntdUI.Window
    {
        /// <summary>
        /// Document type codes compared against _documentType. Bidding means the source file must
        /// first be copied to a new tender project path; tender means the opened file itself is
        /// edited in place.
        /// </summary>
        private const int TYPE_BIDDING_DOCUMENT = 1;  // 招标文件类型
        private const int TYPE_TENDER_DOCUMENT = 0;   // 投标文件类型

        // 对话框标题常量
        private const string BIDDING_DOC_TITLE = "招标文件";
        /// <summary>
        /// Titles used only to build the invalid extension message in
        /// ShowInvalidFileExtensionError.
        /// </summary>
        private const string TENDER_DOC_TITLE = "投标文件";

        // 文件过滤器常量
        private const string BIDDING_DOC_FILTER = "资格预审或招标文件|*.egp;*.zs";
        /// <summary>
        /// Open-dialog filter pattern. Only the tender pattern is handed to the OpenFileDialog in
        /// OpenFile.
        /// </summary>
        private const string TENDER_DOC_FILTER = "投标文件|*.egpp;*.zsp";

        // 文件扩展名常量
        private const string BIDDING_DOC_EXT_1 = ".egp";
        /// <summary>
        /// Allowed extensions, compared in lower case by IsValidFileExtension.
        /// </summary>
        private const string BIDDING_DOC_EXT_2 = ".zs";
        /// <summary>
        /// Tender extensions. EXT_2 is the save extension in phase one and EXT_1 in the other
        /// phase; see SaveAs and SaveBiddingDocument.
        /// </summary>
        private const string TENDER_DOC_EXT_1 = ".egpp";
        /// <summary>
        /// Both extensions are accepted on open regardless of phase.
        /// </summary>
        private const string TENDER_DOC_EXT_2 = ".zsp";

        // 集采清单文件XML ID
        private const string GC_LIST_XML_ID = "98";

        /// <summary>
        /// Picks the branch in IsValidFileExtension, ShowInvalidFileExtensionError and
        /// HandleFileSave; nothing in this class reassigns it, so the tender branch is the one
        /// taken.
        /// </summary>
        private int _documentType = TYPE_TENDER_DOCUMENT;  // 默认为投标文件
        private string _workDirectory;
        private bool _isUpdatingTabs = false; // 防止在更新选项卡时重复触发事件

        /// <summary>
        /// Last page control placed into panel_content by menu_inline_SelectChanged.
        /// </summary>
        private UserControl _currentControl; // 当前使用控件
        /// <summary>
        /// The BaseInfo page currently shown, if any; replaced each time a new BaseInfo is created
        /// so LoadData runs on the live instance.
        /// </summary>
        private BaseInfo _projectInfo; // 项目信息
        /// <summary>
        /// Initial value is overwritten by InitData from the system colour mode before it is
        /// applied to the window.
        /// </summary>
        private bool _isLightTheme = true;
        private readonly ThemeHelper _themeHelper = new ThemeHelper();
        /// <summary>
        /// Remembers the state before the latest Resize so MainWindow_Resize can detect a restore
        /// from minimized.
        /// </summary>
        private FormWindowState _previousWindowState = FormWindowState.Normal; // 跟踪上一次的窗体状态
        /// <summary>
        /// Reentrancy guard for MainWindow_Resize and its delayed follow-up; setting Bounds or
        /// sizes inside the handler can raise Resize again.
        /// </summary>
        private bool _isLayoutUpdating = false; // 防止重复触发布局更新

        #region 验证

        /// <summary>
        /// True only when both CA init steps succeed and both certificates are read in InitData;
        /// EncrySave refuses to export while it is false.
        /// </summary>
        public bool CertificatesLoaded = false; // CA证书是否已读取
        /// <summary>
        /// Empty when certificates loaded; otherwise the user-facing reason, which EncrySave shows
        /// before any other check.
        /// </summary>
        public string CertificateError = string.Empty; // CA证书错误信息
        /// <summary>
        /// Certificate objects handed to EncryptExportLib.EncryptFile; the sign certificate's
        /// FriendlyName is also shown on the progress label.
        /// </summary>
        private CertificateXClass _signCertificate = null; // 签名证书
        private CertificateXClass _encryptCertificate = null; // 加密证书
        /// <summary>
        /// Static so the FirstWindow opened by NewFile stays referenced after this window hides
        /// itself.
        /// </summary>
        private static FirstWindow firstWindow;
        /// <summary>
        /// Set by Sign and cleared on every menu change; while true LoadSegmentedItems leaves out
        /// the sign toolbar item.
        /// </summary>
        public bool IsSignMode = false;

        #endregion
        /// <summary>
        /// Builds the window in a fixed order: controls, event hooks, a default BaseInfo page,
        /// certificate and theme setup, menu, toolbar, enable states, then an automatic update
        /// check. BtnEnable comes after LoadSegmentedItems so enable states land on the items that
        /// are currently in the toolbar. CheckForUpdate is async void, so the constructor returns
        /// without waiting for the network.
        /// </summary>
        public MainWindow()
        {
            // Must run first; every later line touches controls it creates.
            InitializeComponent();
            //双缓冲，减少闪烁
            // 启用双缓冲
            MethodInfo method = typeof(Control).GetMethod("SetStyle", BindingFlags.NonPublic | BindingFlags.Instance);
            // SetStyle is protected on Control, so it is reached through reflection to turn on
            // double buffering for panel_content, which cannot be set from outside otherwise.
            method.Invoke(panel_content, new object[] {
                ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true
            });

            // Hooked after InitializeComponent so that designer layout does not fire these
            // handlers during construction.
            this.Resize += MainWindow_Resize; // 窗体大小变化时触发事件
            this.FormClosing += MainWindow_FormClosing;
            this.FormClosed += MainWindow_FormClosed;
            // Load fixes the panel sizes once the real client size is known.
            this.Load += MainWindow_Load; // 初始化控件

            // 加载默认项目信息
            BaseInfo projectInfo = new BaseInfo(this)
            {
                Height = panel_content.Height,
                Width = panel_content.Width
            };
            // Kept so later code can reach the page that is shown at startup.
            _projectInfo = projectInfo;
            // Marks BaseInfo as the selected menu entry; LoadMenu uses this to set Select on the
            // matching item.
            GlobalSettings.nowMenu = "BaseInfo";
            //把用户控件和panel绑定
            panel_content.Controls.Add(projectInfo);
            // 设置窗体启动状态为最大化
            this.WindowState = FormWindowState.Maximized;
            // Runs before LoadMenu so the version label and certificate state exist before any
            // page or button depends on them.
            InitData();
            LoadMenu();
            LoadSegmentedItems(); // 加载Segmented控件的项
            BtnEnable(); // 设置按钮状态
            // Passing true keeps the check quiet when it is up to date or fails; only a newer
            // version produces UI.
            CheckForUpdate(true); // 版本更新检查
        }
        /// <summary>
        /// Applies the fixed layout once the form is shown: a 115-pixel title band, and panel_body
        /// filling the rest of panel_main below it. The same numbers are reapplied in
        /// MainWindow_Resize, so a change to the 115 height must be made in both places.
        /// </summary>
        private void MainWindow_Load(object sender, EventArgs e)
        {
            float dpiScale = DpiHelper.GetDpiScale();

            // 设置固定的绝对高度
            panel_title.Size = new Size(this.ClientSize.Width, 115); // 使用固定绝对值
            // Min and max pinned to the same height stop anchoring from stretching the title band
            // vertically.
            panel_title.MinimumSize = new Size(0, 115);
            panel_title.MaximumSize = new Size(int.MaxValue, 115);

            // panel_main takes the whole client area below the 40-pixel title bar; for example a
            // 1100-pixel client leaves 1060.
            panel_main.Size = new Size(this.ClientSize.Width, this.ClientSize.Height - titlebar.Height);

            // Segmented控件高度设置，稍微减小但不要过多
            segmented1.MaximumSize = new Size(int.MaxValue, 93);
            // Toolbar height pinned to 93 so it fits inside the 115-pixel band with the logo.
            segmented1.MinimumSize = new Size(0, 93);

            // panel_body 需要设置合理的高度和位置
            panel_body.Size = new Size(panel_main.ClientSize.Width, panel_main.ClientSize.Height - 115);
            // panel_body starts right under the title band inside panel_main.
            panel_body.Location = new Point(0, 115);

            // 强制设置其他控件为可见
            panel_title.Visible = true;
            // Forces visibility in case an earlier layout pass hid a panel with zero size.
            panel_main.Visible = true;
            panel_body.Visible = true;

            // 刷新控件显示
            panel_title.Refresh();
            panel_body.Refresh();
            // Synchronous repaint so the first frame already shows the fixed layout.
            this.Refresh();
        }
        /// <summary>
        /// Rebuilds the toolbar from SegmentedItemConfig, filtering by phase, list availability and
        /// sign mode. Phase one drops every item flagged IsQD. Outside phase one the list-tool item
        /// is dropped when there is no bidding list. Sign mode also drops the sign item. Failures
        /// are only logged, which can leave the toolbar empty.
        /// </summary>
        private void LoadSegmentedItems()
        {
            try
            {
                // Cleared first so repeated calls do not stack duplicate items.
                segmented1.Items.Clear();
                // 获取Segmented控件菜单
                var segmentedItems = ZennoZa.Models.SegmentedItemConfig.GetAllSegmentedItems();

                // 分段控件和唯一码审批页面相关按钮或功能处理
                if (GlobalSettings.isPhaseOne)
                {
                    // The else branch means the list-tool filter applies only outside phase one;
                    // in phase one the IsQD filter already decides.
                    segmentedItems = segmentedItems.Where(item => !item.IsQD).ToList();
                }
                else if (!GlobalSettings.haveZBGCList)
                {
                    //没有集采清单文件则清空工具箱
                    segmentedItems = segmentedItems.Where(item => item.ID != "se_openListTool").ToList();
                }

                // Applied after the phase filters so sign mode can combine with either of them.
                if (IsSignMode)
                {
                    // 如果是签名模式，移除签名菜单
                    segmentedItems = segmentedItems.Where(item => item.ID != "se_sign").ToList();
                }

                // Order follows the config list, which sets the left-to-right order of the
                // buttons.
                for (int i = 0; i < segmentedItems.Count; i++)
                {
                    SegmentedItemConfig itemConfig = segmentedItems[i];
                    SegmentedItem item = itemConfig.ToSegmentedItem();
                    segmented1.Items.Add(item);
                }
            }
            catch (Exception ex)
            {
                // Swallowed so a bad config does not stop window construction.
                LogHelper.WriteLog("加载分段控件项失败: " + ex.Message);
            }
        }
        // 窗体大小变化时触发
        private void MainWindow_Resize(object sender, EventArgs e)
        {
            // True only on the first Resize after leaving the minimized state; it must be computed
            // before _previousWindowState is overwritten on the next line.
            bool IsFrom_Minimized = _previousWindowState == FormWindowState.Minimized && this.WindowState != FormWindowState.Minimized;
            // 更新窗口状态
            _previousWindowState = this.WindowState;

            // 防止重复触发布局更新
            if (_isLayoutUpdating) return;
            // Set before any size change, because the Bounds and Size assignments below can raise
            // Resize synchronously.
            _isLayoutUpdating = true;

            // 始终保持固定高度
            panel_title.Size = new Size(this.ClientSize.Width, 115); // 使用固定绝对值
            panel_title.MinimumSize = new Size(0, 115);
            panel_title.MaximumSize = new Size(int.MaxValue, 115);

            // Same sizing as MainWindow_Load, so manual resizing keeps panel_main under the title
            // bar.
            panel_main.Size = new Size(this.ClientSize.Width, this.ClientSize.Height - titlebar.Height);

            // After a restore or a maximize, the caps are set and the whole tree is repainted
            // before the detailed layout, to clear stale regions.
            if (IsFrom_Minimized || this.WindowState == FormWindowState.Maximized)
            {
                // 如果是从最小化恢复或处于最大化状态，先强制重绘整个窗体
                titlebar.MaximumSize = new Size(int.MaxValue, 40);
                panel_menu.MaximumSize = new Size(340, int.MaxValue);

                // 强制整个窗体重绘
                this.Invalidate(true);
                this.Refresh();
            }

            // 调整标题栏
            titlebar.MaximumSize = new Size(int.MaxValue, 40);
            // Caps the menu panel at 340 wide and its current height, so the docked menu never
            // widens with the window.
            panel_menu.MaximumSize = new Size(340, panel_menu.Height);
            // menu_inline keeps the fixed size it has in the designer layout.
            menu_inline.MaximumSize = new Size(315, 595);

            // 分段控件高度设置 - 稍微减小但不要过多
            segmented1.MaximumSize = new Size(segmented1.Width, 93); // 稍微减小高度，从139减到93

            // 设置分段控件字体
            float dpiScale = DpiHelper.GetDpiScale();
            // Keeps the toolbar font at 12 device-independent points. At dpiScale 1.5 the limit is
            // 8, so a 10-point font is reduced to 8; at 1.0 the limit is 12 and 10 stays.
            float maxFontSize = 12 / dpiScale;
            // Only shrinks; a font already under the limit keeps its size.
            if (segmented1.Font.Size > maxFontSize)
            {
                segmented1.Font = new Font(segmented1.Font.FontFamily, maxFontSize);
            }
            else
            {
                // Builds a new font with the regular style in place of the bold one on scaled
                // displays. The new font keeps the family and size.
                if (dpiScale > 1 && segmented1.Font.Style == FontStyle.Bold)
                {
                    // The Font constructor without a style argument yields a regular font, which
                    // is what drops the bold.
                    segmented1.Font = new Font(segmented1.Font.FontFamily, segmented1.Font.Size);
                }
            }
            // Icons are resized only when scaled; at scale 1 the designer values 2.3 and 0.3 stay.
            if (dpiScale > 1)
            {
                // Example at scale 1.5: max(1.5, 2.3/1.5≈1.53) gives 1.53; at scale 2: max(1.5,
                // 1.15) gives 1.5, the floor.
                var maxIconRatio = Math.Max(1.5f, 2.3f / dpiScale);
                segmented1.IconRatio = maxIconRatio; // 根据DPI动态调整图标大小
                // Example at scale 2: max(0.2, 0.15) gives 0.2, the floor.
                segmented1.IconGap = Math.Max(0.2f, 0.3f / dpiScale); // 根据DPI动态调整间距
            }

            // 设置Logo位置，使用固定标题高度
            int logoY = (115 - panel_logo.Height) / 2;
            // Centres the 100-pixel logo panel in the 115 band: (115−100)/2 = 7, at x 50.
            panel_logo.Location = new Point(50, logoY);

            // 确保在最大化状态下重新计算窗口大小
            Screen currentScreen = Screen.FromControl(this);
            // Pins a maximized window to the monitor's working area so it does not cover the
            // taskbar; this can raise Resize again, which the guard absorbs.
            if (this.WindowState == FormWindowState.Maximized)
            {
                // 强制重新计算边界
                this.Bounds = currentScreen.WorkingArea;
            }

            // 调整布局
            try
            {
                // Real title bar height, 40 by design, used to derive the content height.
                int headerHeight = titlebar.Height;
                int titleHeight = 115; // 使用绝对值而不是动态计算
                int sidebarWidth = panel_menu.Width;

                // 计算最大高度和宽度（确保不会超出范围）
                int contentHeight = ClientSize.Height - headerHeight - titleHeight;
                // Example at Config.Dpi 1 with a 1940×1100 client and a 340 menu: width
                // 1940−340−18 = 1582, height 1100−40−115 = 945.
                int contentWidth = ClientSize.Width - sidebarWidth - (int)(18 * Config.Dpi); // 从25减少到18，为右边留一点空间

                // 更新布局
                panel_body.Size = new Size(panel_main.ClientSize.Width, panel_main.ClientSize.Height - 115);
                // Same placement as MainWindow_Load, repeated because anchoring alone does not
                // keep panel_body's height right.
                panel_body.Location = new Point(0, 115);

                // panel_content更新布局，Anchor=Top | Bottom | Left | Right
                panel_content.Location = new Point(sidebarWidth + (int)(25 * Config.Dpi), (int)(25 * Config.Dpi));
                panel_content.Size = new Size(contentWidth, contentHeight);

                // 手动触发子控件更新
                panel_content.PerformLayout();

                // 强制更新子控件
                Application.DoEvents();

                // 更新子控件大小
                foreach (Control control in panel_content.Controls)
                {
                    // Only a BaseInfo page is resized by hand; other pages rely on their own
                    // layout. The loop stops at the first match.
                    if (control is BaseInfo bi)
                    {
                        bi.Size = new Size(contentWidth, contentHeight);
                        break;
                    }
                }

                // 如果是从最小化恢复，强制额外重绘
                if (IsFrom_Minimized)
                {
                    // 额外的刷新确保内容显示
                    this.Refresh();
                    this.Invalidate(true);

                    // 在极小延迟后再次更新，确保所有控件正确显示
                    Task.Delay(50).ContinueWith(t => {
                        this.Invoke(new Action(() => {
                            try
                            {
                                // If a Resize is already in progress at that moment, the delayed
                                // pass is skipped rather than nested.
                                if (_isLayoutUpdating) return; // 防止递归重入问题
                                _isLayoutUpdating = true;

                                // 确保父容器显示
                                panel_title.Size = new Size(this.ClientSize.Width, 115); // 保持原始比例
                                panel_title.Refresh();

                                panel_body.Size = new Size(panel_main.ClientSize.Width, panel_main.ClientSize.Height - 115);
                                panel_body.Location = new Point(0, 115);
                                panel_body.Refresh();

                                // 强制全局重绘
                                this.Refresh();
                                this.Invalidate(true);
                            }
                            catch (Exception exTimer)
                            {
                                // Errors in the delayed pass are only logged; the finally still
                                // releases the guard.
                                LogHelper.WriteLog("从最小化恢复时更新布局失败: " + exTimer.Message);
                            }
                            finally
                            {
                                // Always cleared, so a failure in the delayed pass cannot block
                                // later resizes.
                                _isLayoutUpdating = false;
                            }
                        }));
                    });
                }
            }
            catch (Exception ex)
            {
                // Layout errors are logged, not shown, so resizing never raises a dialog.
                LogHelper.WriteLog("调整MainWindow布局失败: " + ex.Message);
            }
            finally
            {
                // Released on every path so the next Resize can run.
                _isLayoutUpdating = false;
            }
        }
        /// <summary>
        /// 初始化所有参数
        /// </summary>
        private void InitData()
        {
            // Reads the system light or dark mode once; changes made while the app runs are not
            // followed.
            _isLightTheme = ThemeHelper.IsLightMode();
            // 设置颜色模式
            ThemeHelper.SetColorMode(this, _isLightTheme);
            // 设置是否在窗口中显示
            Config.ShowInWindow = true;

            // 初始化CA证书
            Certificate certificate = new Certificate();
            // Both the CA component and the encryption certificate must initialise before the
            // signing certificate is tried. Each failure branch records its own message and leaves
            // CertificatesLoaded false.
            if (!certificate.CAInit() || !certificate.InitEncCer())
            {
                CertificateError = "CA组件初始化失败，请插入CA证书";
                LogHelper.WriteLog(CertificateError);
            }
            else if (!certificate.InitSignCer())
            {
                CertificateError = "签名证书初始化失败，请插入CA证书";
                LogHelper.WriteLog(CertificateError);
            }
            else
            {
                LogHelper.WriteLog("证书初始化成功");
                try
                {
                    // Reading the getters can throw even after initialisation succeeded, so they
                    // sit in their own try.
                    _signCertificate = certificate.GetSignCer;
                    _encryptCertificate = certificate.GetEncCer;
                    CertificateError = "";
                    LogHelper.WriteLog($"签名证书：{_signCertificate}, 加密证书：{_encryptCertificate}");
                    // Set last so a throw from either getter leaves it false.
                    CertificatesLoaded = true;
                }
                catch (Exception ex)
                {
                    CertificateError = "读取证书信息失败: " + ex.Message;
                    LogHelper.WriteLog(CertificateError);
                    CertificatesLoaded = false;
                }
            }

            // 获取应用程序版本信息
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            lb_Version.Text = $"V{version}";
        }

        /// <summary>
        /// Swaps the page when a menu item is chosen. The item Tag names the page: BaseInfo,
        /// ZBFiles, TBFiles, GCList or GCList1, and any other tag falls back to BaseInfo. Old pages
        /// are disposed, sign mode is cleared and the toolbar is rebuilt before the new page is
        /// added. The page is hidden while it loads and shown after, and BtnEnable runs last.
        /// </summary>
        private void menu_inline_SelectChanged(object sender, AntdUI.MenuSelectEventArgs e)
        {
            // Tag is cast directly, so each menu item needs a string Tag; LoadMenu copies it from
            // the menu config.
            string tag = (string)e.Value.Tag;
            // 释放移除的旧页面
            foreach (Control oldControl in panel_content.Controls.Cast<Control>().ToList()) oldControl.Dispose();
            panel_content.Controls.Clear();

            // 创建对应的控件，由于panel_content锚定为四向但工作空间是固定值，未取到正确的数值，宽度直接设置，应该会影响很多控件的锚定问题，单独处理每个控件的宽高
            UserControl newControl = null;
            GlobalSettings.nowMenu = tag; // 记录当前菜单
            // Sizes are read before the switch, since each page is given the panel's current size
            // explicitly instead of relying on anchoring.
            int height = panel_content.Height;
            int width = panel_content.Width;
            IsSignMode = false; // 重置签名模式
            // Rebuilt here so the sign item reappears once IsSignMode is reset.
            LoadSegmentedItems();
            switch (tag)
            {
                case "BaseInfo":
                    newControl = new BaseInfo(this) { Height = height, Width = width };
                    // Kept so that later BaseInfo work targets this instance.
                    _projectInfo = newControl as BaseInfo; // 保存当前项目信息控件
                    break;
                case "ZBFiles":
                    newControl = new ZBFiles(this) { Height = height, Width = width };
                    break;
                case "TBFiles":
                    newControl = new TBFilePage(this) { Height = height, Width = width };
                    break;
                case "GCList":
                    newControl = new GCListPage(this) { Height = height, Width = width };
                    break;
                case "GCList1":
                    newControl = new GCListPage1(this) { Height = height, Width = width };
                    break;
                default:
                    newControl = new BaseInfo(this) { Height = height, Width = width };
                    break;
            }
            if (newControl != null)
            {
                // 暂停布局更新，减少闪烁
                panel_content.SuspendLayout();

                // 清空旧控件
                panel_content.Controls.Clear();

                // 将新控件添加到panel_content中，确保它们共享同一个父容器
                panel_content.Controls.Add(newControl);

                // 创建控件时启用
                newControl.CreateControl();
                // CreateControl forces the handle to exist before Focus and LoadData touch the
                // control.
                newControl.Focus();

                // 更新当前控件引用
                _currentControl = newControl;

                // 隐藏新控件
                newControl.Visible = false;

                // 通过LoadData方法初始化基本信息控件，确保数值和显示状态正确
                if (newControl.GetType() == typeof(BaseInfo))
                {
                    _projectInfo = newControl as BaseInfo;
                    // BaseInfo fills its fields through LoadData; other pages only need their
                    // handle created.
                    _projectInfo.LoadData();
                }
                else
                {
                    newControl.CreateControl();
                }

                // 设置回来显示
                newControl.Visible = true;

                // 恢复布局
                panel_content.ResumeLayout(true);

                // Refreshes toolbar enable state for the items rebuilt above.
                BtnEnable();
            }
        }

        /// <summary>
        /// 获取Panel
        /// </summary>
        /// <returns></returns>
        public Point GetPanelContentLocation()
        {
            // Lets pages position overlays relative to the content area.
            return panel_content.Location;
        }

        /// <summary>
        /// Rebuilds the side menu from MenuManager with badges counting missing inputs. Phase one
        /// hides both list pages. With a bidding list (haveZBGCList) only GCList is kept, otherwise
        /// only GCList1. It ends with BtnEnable, but the toolbar itself is not rebuilt here.
        /// </summary>
        public void LoadMenu(string filter = "")
        {
            // Cleared so a rebuild does not duplicate entries.
            menu_inline.Items.Clear();
            var menuItems = ZennoZa.Models.MenuManager.GetAllMenuItems();
            int baseInfoBadge = 0;
            int tbFilesBadge = 0;
            int gcListBadge = 0;

            // Reads the project record and the files with XML IDs 98 and 99 from the extracted
            // project; missing entries give empty paths, which count as missing below.
            ProjectInfo projectInfo = ZennoZa.Utils.XmlFileDeal.getProjectInfo();
            string gcListXmlPath = ZennoZa.Utils.XmlFileDeal.getFileFromXML(GC_LIST_XML_ID).xmlFilePath;
            string gcListPdfPath = ZennoZa.Utils.XmlFileDeal.getFileFromXML("99").xmlFilePath;
            // 直接使用 JHGHQ 和 ZLBZ 属性判断数据是否已导入
            bool jhghqHasData = !string.IsNullOrEmpty(projectInfo.JHGHQ);
            bool zlbzHasData = !string.IsNullOrEmpty(projectInfo.ZLBZ);
            // A TBBJ of "0" counts as not entered, the same as empty.
            bool tbbjHasData = !string.IsNullOrEmpty(projectInfo.TBBJ) && projectInfo.TBBJ != "0";
            bool haveGCListPdf = !string.IsNullOrEmpty(gcListPdfPath);
            bool haveGCListXmlFile = !string.IsNullOrEmpty(gcListXmlPath);

            if (GlobalSettings.isPhaseOne)
            {
                menuItems = ZennoZa.Models.MenuManager.GetAllMenuItems().Where(item => item.ID != "GCList" && item.ID != "GCList1").ToList();
            }
            else
            {
                if (GlobalSettings.haveZBGCList)
                {
                    menuItems = ZennoZa.Models.MenuManager.GetAllMenuItems().Where(item => item.ID != "GCList1").ToList();
                    // With a bidding list, the badge counts JHGHQ and ZLBZ: both set gives 0, both
                    // missing gives 2, one missing gives 1.
                    baseInfoBadge = (jhghqHasData && zlbzHasData) ? 0 : ((!jhghqHasData && !zlbzHasData) ? 2 : 1);
                }
                else
                {
                    // 否则移除集采清单菜单项
                    menuItems = ZennoZa.Models.MenuManager.GetAllMenuItems().Where(item => item.ID != "GCList").ToList();
                    // Without a bidding list, one is added for each of JHGHQ, ZLBZ and TBBJ that
                    // is missing. Example: JHGHQ set, ZLBZ empty, TBBJ "0" gives 0+1+1 = 2. In
                    // phase one neither branch runs and the badge stays 0.
                    baseInfoBadge = (jhghqHasData ? 0 : 1) + (zlbzHasData ? 0 : 1) + (tbbjHasData ? 0 : 1);
                }
            }

            if (!GlobalSettings.haveTBFile)
            {
                // One badge on the tender files entry while no tender file exists.
                tbFilesBadge = 1;
            }

            if (GlobalSettings.haveZBGCList)
            {
                // With a bidding list, a single badge shows until the tender list exists.
                if (!GlobalSettings.haveTBGCList)
                {
                    gcListBadge = 1;
                }
            }
            else
            {
                // Without a bidding list, counts the missing PDF and XML list files the same way
                // as the two-field rule above: none missing 0, one 1, both 2.
                gcListBadge = (haveGCListPdf && haveGCListXmlFile) ? 0 : ((!haveGCListPdf && !haveGCListXmlFile) ? 2 : 1);
            }

            // Each menu entry gets the badge that belongs to its ID; a zero badge becomes null so
            // no badge is drawn.
            foreach (var item in menuItems)
            {
                AntdUI.MenuItem menuItem = new AntdUI.MenuItem()
                {
                    Badge = item.ID == "BaseInfo" && baseInfoBadge > 0 ? baseInfoBadge.ToString() : (item.ID == "TBFiles" && tbFilesBadge > 0 ? tbFilesBadge.ToString() : (item.ID == "GCList" && gcListBadge > 0 ? gcListBadge.ToString() : (item.ID == "GCList1" && gcListBadge > 0 ? gcListBadge.ToString() : null))), // 设置角标数量
                    BadgeSize = 0.8f, // 设置角标大小比例
                    Text = item.Text,
                    IconSvg = item.IconSvg, // SVG路径数据
                    IconActiveSvg = item.IconActiveSvg,
                    Tag = item.Tag,
                    ID = item.ID,
                    Font = new Font("Microsoft YaHei UI", 11F, FontStyle.Bold),
                    Select = !string.IsNullOrEmpty(GlobalSettings.nowMenu) && item.ID == GlobalSettings.nowMenu
                };
                // Select marks the entry whose ID equals GlobalSettings.nowMenu; a null nowMenu,
                // as set by Sign, selects nothing.
                menu_inline.Items.Add(menuItem);
            }
            // Refreshes the enable state of the current toolbar items, since the flags behind the
            // badges also drive BtnEnable.
            BtnEnable();
        }

        /// <summary>
        /// On close it packs and clears the work directory, ends helper processes started from this
        /// install, logs the reason, then exits the app. A false result from SaveDeleteWorkDir does
        /// not cancel the close.
        /// </summary>
        private void MainWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs before the process cleanup so the project is packed while its files are still
            // reachable.
            SaveDeleteWorkDir();
            // 关闭本程序目录下的iWebNet2进程
            try
            {
                // Looks up every running process with the helper's name, then keeps only those
                // whose executable path matches this install.
                Process[] processes = Process.GetProcessesByName("iWebNet2");
                foreach (Process process in processes)
                {
                    try
                    {
                        // 获取应用程序的安装路径
                        System.IO.DirectoryInfo exeInfo = new System.IO.DirectoryInfo(Assembly.GetExecutingAssembly().Location);
                        // The helper is expected next to this assembly. Without a file there, the
                        // bare name is checked relative to the current directory.
                        string exePath = exeInfo.Parent.FullName + "\\iWebNet2.exe";

                        // 如果相对路径不存在，则尝试直接使用iWebNet2.exe
                        if (!File.Exists(exePath))
                        {
                            exePath = "iWebNet2.exe";
                        }

                        // 检查进程是否属于当前安装目录
                        if (File.Exists(exePath) && process.MainModule != null &&
                            process.MainModule.FileName.ToLower() == exePath.ToLower())
                        {
                            // 直接终止我们自己程序启动的进程
                            process.CloseMainWindow();
                            // Gives the process 2 seconds to exit on its own before it is killed.
                            process.WaitForExit(2000);
                            if (!process.HasExited)
                            {
                                process.Kill(); // 如果CloseMainWindow不成功，强制终止
                            }
                            // Close releases this handle to the process and does not end the
                            // process itself.
                            process.Close();
                        }
                    }
                    catch
                    {
                        // 静默忽略任何错误
                    }
                }
            }
            catch { }
            // 记录关闭事件
            string closeReason = GetCloseReason(e.CloseReason);
            // Logs both the raw event text and a readable reason from GetCloseReason.
            LogHelper.WriteLog($"窗体正在关闭，e:{e}，原因: {closeReason}");
            // 如果是任务管理器关闭
            if (e.CloseReason == CloseReason.TaskManagerClosing)
            {
                LogHelper.WriteLog("检测到通过任务管理器关闭");
            }
            // Ends the message loop as well, so hidden forms such as a FirstWindow do not keep the
            // process alive.
            Application.Exit();
        }
        /// <summary>
        /// Logging only; treats user and ExitCall closes as normal exits.
        /// </summary>
        private void MainWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            LogHelper.WriteLog("窗体已完全关闭");

            // 如果是正常用户关闭
            if (e.CloseReason == CloseReason.UserClosing ||
                e.CloseReason == CloseReason.ApplicationExitCall)
            {
                LogHelper.WriteLog("应用程序正常退出");
            }
        }

        /// <summary>
        /// Maps CloseReason to a Chinese log label; values outside the listed cases map to an
        /// unknown label.
        /// </summary>
        private string GetCloseReason(CloseReason reason)
        {
            switch (reason)
            {
                case CloseReason.None:
                    return "无明确原因";
                case CloseReason.WindowsShutDown:
                    return "Windows关机";
                case CloseReason.MdiFormClosing:
                    return "MDI父窗体关闭";
                case CloseReason.UserClosing:
                    return "用户关闭";
                case CloseReason.TaskManagerClosing:
                    return "任务管理器关闭";
                case CloseReason.FormOwnerClosing:
                    return "所有者窗体关闭";
                case CloseReason.ApplicationExitCall:
                    return "应用程序退出调用";
                default:
                    return "未知原因";
            }
        }

        /// <summary>
        /// 分段菜单点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void segmented1_ItemClick(object sender, SegmentedItemEventArgs e)
        {
            // Dispatches by item ID; an unknown ID does nothing. Items that were filtered out of
            // the toolbar can never arrive here.
            switch (e.Item.ID)
            {
                case "se_new":
                    NewFile();// 新增
                    break;
                case "se_open":
                    OpenFile();// 打开
                    break;
                case "se_save":
                    Save();// 保存
                    break;
                case "se_saveAs":
                    SaveAs();// 另存为
                    break;
                case "se_sign":
                    Sign();// 签名
                    break;
                case "se_encry":
                    EncrySave();// 加密另存为
                    break;
                case "se_exportList":
                    exportGCList();// 导出集采清单
                    break;
                case "se_openListTool":
                    openGCListTool();// 打开集采清单工具
                    break;
                case "se_hqby":
                    DownLoadFile(1);// 获取补遗或答疑文件
                    break;
                case "se_czsc":
                    DownLoadFile(2);// 下载操作手册
                    break;
                case "se_update":
                    CheckForUpdate(false);// 版本更新
                    break;
                case "se_versionRecord":
                    GetVersionRecord();// 版本更新记录
                    break;
            }
        }

        /// <summary>
        /// 按钮属性设置
        /// </summary>
        public void BtnEnable()
        {
            // Save As is enabled only once the project has been saved at least once
            // (GlobalSettings.isSave).
            SetSegmentedItemEnabled("se_saveAs", GlobalSettings.isSave);

            bool signEnabled = false;
            bool encryEnabled = false;

            // Phase one does not use the list tools, so both are disabled and signing needs only a
            // tender file.
            if (GlobalSettings.isPhaseOne)
            {
                SetSegmentedItemEnabled("se_exportList", false);
                SetSegmentedItemEnabled("se_openListTool", false);

                if (GlobalSettings.haveTBFile)
                {
                    signEnabled = true;
                }

                // Encrypted export needs a save, a tender file and completed signing (isQz).
                if (GlobalSettings.isSave && GlobalSettings.haveTBFile && GlobalSettings.isQz)
                {
                    encryEnabled = true;
                }
            }
            else
            {
                // Outside phase one, signing and export also need the tender list (haveTBGCList).
                if (GlobalSettings.haveTBFile && GlobalSettings.haveTBGCList)
                {
                    signEnabled = true;
                }

                if (GlobalSettings.isSave && GlobalSettings.haveTBFile && GlobalSettings.isQz && GlobalSettings.haveTBGCList)
                {
                    encryEnabled = true;
                }
            }

            SetSegmentedItemEnabled("se_sign", signEnabled);
            // Applied last, after both flags have been decided from the current phase.
            SetSegmentedItemEnabled("se_encry", encryEnabled);
        }

        /// <summary>
        /// 设置分段按钮选项状态
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="enabled"></param>
        private void SetSegmentedItemEnabled(string itemId, bool enabled)
        {
            // A missing ID is ignored, e.g. se_sign in sign mode or se_openListTool when it has
            // been filtered out.
            var item = segmented1.Items.FirstOrDefault(i => i.ID == itemId);
            if (item != null)
            {
                item.Enabled = enabled;
            }
        }

        #region Item点击事件

        /// <summary>
        /// 新增
        /// </summary>
        public void NewFile()
        {
            //遗留工作目录清理
            if (!SaveDeleteWorkDir()) return;
            // Hides this window rather than closing it; closing would run FormClosing, which calls
            // Application.Exit.
            firstWindow = new FirstWindow();
            firstWindow.Show();
            firstWindow.BringToFront();

            this.Hide();
        }

        /// <summary>
        /// 更换文件或退出时删除遗留工作目录
        /// </summary>
        public bool SaveDeleteWorkDir()
        {
            try
            {
                // 首先保存项目配置信息
                SettingsHelper.SaveGlobalSettings();
                if (!String.IsNullOrEmpty(GlobalSettings.zbFilePath))
                {
                    ResultInfo resultInfo = ZennoZa.Utils.XmlFileDeal.PackageProject(GlobalSettings.zbFilePath);
                    // 保存失败时保留工作目录和配置，不丢失未保存的修改
                    if (!resultInfo.result)
                    {
                        ShowModalError(resultInfo.message);
                        return false;
                    }
                    string workPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "work", "user", GlobalSettings.projectDir); // work/user目录路径work/user/PackageDir
                    string workspacePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "workspace"); // work/user目录路径work/workspace/uuid
                                                                                                         // 添加日志，记录使用的工作路径
                    LogHelper.WriteLog("工作路径: " + workPath);
                    // 在尝试删除前解除所有文件锁定
                    ZennoZa.Utils.XmlFileDeal.UnlockFile();
                    // 解除工作目录及其所有子目录中的文件锁定状态
                    UnlockDirectory(workPath);
                    UnlockDirectory(workspacePath);
                    // 等待一段时间确保文件被释放
                    System.Threading.Thread.Sleep(100);
                    // 删除整个目录（包括所有子目录和文件）
                    if (Directory.Exists(workPath))
                    {
                        Directory.Delete(workPath, true);
                    }
                    if (Directory.Exists(workspacePath))
                    {
                        Directory.Delete(workspacePath, true);
                    }

                    // Cleared only after a successful pack and delete, so a failure keeps the
                    // state for a retry.
                    GlobalSettings.ClearAllSettings();
                }
                else
                {
                    LogHelper.WriteLog("项目文件已被清理。");
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"保存失败: {ex}");
                LogHelper.WriteLog($"详细错误: {ex.ToString()}");
            }
            return true;
        }

        //解除目录中所有文件和子目录的锁定
        private void UnlockDirectory(string dirPath)
        {
            try
            {
                // 解除当前目录中所有文件的只读属性
                foreach (string file in Directory.GetFiles(dirPath))
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                }

                // 递归处理所有子目录
                foreach (string dir in Directory.GetDirectories(dirPath))
                {
                    UnlockDirectory(dir);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("解锁目录失败: " + ex.Message);
            }
        }

        /// <summary>
        /// 打开招标文件或投标文件
        /// </summary>
        public void OpenFile()
        {
            try
            {
                using (System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog())
                {
                    openFileDialog.Title = "选择投标文件";
                    openFileDialog.Filter = TENDER_DOC_FILTER;
                    // Filter indexes are 1-based in FileDialog.
                    openFileDialog.FilterIndex = 2;
                    openFileDialog.Multiselect = false;

                    if (openFileDialog.ShowDialog() != DialogResult.OK)
                        return;

                    string selectedFilePath = openFileDialog.FileName;

                    // 验证文件扩展名
                    if (!IsValidFileExtension(selectedFilePath))
                    {
                        ShowInvalidFileExtensionError();
                        return;
                    }
                    // 检查文件路径
                    if (string.IsNullOrEmpty(selectedFilePath))
                    {
                        ShowModalError("请选择有效招标文件或投标文件");
                        return;
                    }
                    // The old project must be packed before the new one replaces GlobalSettings.
                    if (!SaveDeleteWorkDir()) return;
                    // 处理文件
                    ProcessFileUpload(selectedFilePath);
                }
            }
            catch (Exception ex) when (ex is System.Security.SecurityException)
            {
                ShowErrorMessage($"没有足够权限访问文件：{ex.Message}");
            }
            catch (Exception ex)
            {
                ShowErrorMessage($"选择文件时发生错误：{ex.Message}");
            }
        }

        /// <summary>
        /// Loads a chosen file: it clears settings, extracts the file, reloads settings from it and
        /// checks the version. It then sets zbFilePath, works out the list path, saves settings and
        /// rebuilds the menu and a fresh BaseInfo page. Any failed step returns and leaves the
        /// previous page in place, with settings already cleared. Only access and IO exceptions are
        /// caught here; OpenFile's catch handles the rest.
        /// </summary>
        private void ProcessFileUpload(string selectedFilePath)
        {
            GlobalSettings.ClearAllSettings();
            try
            {
                // Must be set before ConfigureWorkDirectory, which builds paths from it.
                _workDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "work\\user");
                // 确保文件存在且可访问
                File.SetAttributes(selectedFilePath, FileAttributes.Normal);

                // 尝试解压操作
                ZennoZa.Utils.ResultInfo result = ZennoZa.Utils.XmlFileDeal.ZBFileZip(selectedFilePath);
                if (!result.result)
                {
                    ShowErrorMessage(result.message);
                    return;
                }
                // Loads the GlobalSettings flags (phase, list presence and others) stored in the
                // extracted project.
                ZennoZa.Utils.SettingsHelper.LoadGlobalSettings();
                // 验证项目信息
                if (!ValidateProjectInfo())
                    return;
                // 处理文件保存逻辑
                if (!HandleFileSave(selectedFilePath))
                    return;

                // 配置工作目录
                ConfigureWorkDirectory();

                // 保存全局配置
                ZennoZa.Utils.SettingsHelper.SaveGlobalSettings();

                // 刷新UI
                LoadMenu();
                BtnEnable();

                // 加载基本信息视图
                BaseInfo view = new BaseInfo(this)
                {
                    Dock = DockStyle.Fill
                };

                // The page is hidden while LoadData fills it, then shown, so partial content is
                // not drawn.
                if (view != null)
                {
                    panel_content.SuspendLayout();
                    // The previous page is removed here without a Dispose call.
                    panel_content.Controls.Clear();
                    view.Visible = false;

                    panel_content.Controls.Add(view);
                    _projectInfo = view;
                    _projectInfo.LoadData();
                    view.Visible = true;
                    panel_content.ResumeLayout(true);
                    BtnEnable();
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                ShowErrorMessage("没有权限访问文件：" + ex.Message);
            }
            catch (IOException ex)
            {
                ShowErrorMessage("文件操作错误：" + ex.Message);
            }
        }

        /// <summary>
        /// Fails when no project record can be read; otherwise the decision passes to the version
        /// check.
        /// </summary>
        private bool ValidateProjectInfo()
        {
            ZennoZa.Models.ProjectInfo projectInfo = ZennoZa.Utils.XmlFileDeal.getProjectInfo();
            if (projectInfo == null)
            {
                ShowModalError("请检查招标文件是否正确");
                return false;
            }
            return ValidateVersionInfo(projectInfo);
        }
        /// <summary>
        /// Decides where later saves go. A bidding file is copied to a new tender path the user
        /// picks, and a cancelled dialog aborts the load. A tender file itself becomes zbFilePath.
        /// </summary>
        private bool HandleFileSave(string sourceFilePath)
        {
            if (_documentType == TYPE_BIDDING_DOCUMENT)
            {
                return SaveBiddingDocument(sourceFilePath);
            }

            GlobalSettings.zbFilePath = sourceFilePath;
            return true;
        }

        /// <summary>
        /// Asks for a target path with the phase's extension, then copies the source there,
        /// overwriting any existing file. Returns false on cancel so loading stops.
        /// </summary>
        private bool SaveBiddingDocument(string sourceFilePath)
        {
            using (System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog())
            {
                string fileExtension = GlobalSettings.isPhaseOne ? TENDER_DOC_EXT_2 : TENDER_DOC_EXT_1;
                saveFileDialog.Title = "选择投标工程文件保存位置";
                saveFileDialog.DefaultExt = fileExtension;
                saveFileDialog.Filter = $"投标工程文件 (*{fileExtension})|*{fileExtension}";
                saveFileDialog.AddExtension = true;

                if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    string targetPath = saveFileDialog.FileName;
                    // Copy keeps the source's attributes, so the read-only flag is cleared on the
                    // target next.
                    File.Copy(sourceFilePath, targetPath, true); // 添加true参数表示如果目标文件存在则覆盖
                    // 确保目标文件是可覆盖的
                    File.SetAttributes(targetPath, FileAttributes.Normal);
                    GlobalSettings.zbFilePath = targetPath;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Records the tender list path when the file with XML ID 98 exists. Example: a list at
        /// …\abc.xml gives &lt;work&gt;\&lt;projectDir&gt;/resources/tb/abc, with no extension.
        /// Otherwise the path is cleared and haveTBGCList is false, which BtnEnable reads.
        /// </summary>
        private void ConfigureWorkDirectory()
        {
            ZennoZa.Utils.FileFromXML gcListFile = ZennoZa.Utils.XmlFileDeal.getFileFromXML(GC_LIST_XML_ID);
            // The ?. guards a null lookup result; LoadMenu reads xmlFilePath from the same lookup
            // without that guard.
            string gcListPath = gcListFile?.xmlFilePath;
            if (!string.IsNullOrEmpty(gcListPath) && File.Exists(gcListPath))
            {
                // 拼接清单文件路径
                GlobalSettings.GCListFilePath = Path.Combine(_workDirectory, GlobalSettings.projectDir + "/resources/tb/" + Path.GetFileNameWithoutExtension(gcListPath));
                GlobalSettings.haveTBGCList = true;
            }
            else
            {
                GlobalSettings.GCListFilePath = string.Empty;
                GlobalSettings.haveTBGCList = false;
            }
        }

        private bool ValidateVersionInfo(ProjectInfo projectInfo)
        {
            // 获取当前应用程序的版本信息
            Version currentVersion = Assembly.GetExecutingAssembly().GetName().Version;

            // 从项目信息中获取版本信息
            if (Version.TryParse(projectInfo.Version.ExeVersion, out Version projectExeVersion))
            {
                // 判断项目版本：若项目文件的exe版本 > 当前客户端exe版本，则返回“请升级软件后重试”
                if (projectExeVersion > currentVersion)
                {
                    ShowModalError("当前客户端版本过低，请升级后重试！");
                    return false;
                }

                // 判断项目版本：仅比对当前客户端的主版本号和次版本号，不比较修订号build
                Version clientComparableVersion = new Version(currentVersion.Major, currentVersion.Minor);
                // Build and revision of the client are dropped, so any 2.3.x file passes as long
                // as it is not newer than the full client version.
                if (projectExeVersion < clientComparableVersion)
                {
                    ShowModalError("当前招标文件版本太低，请联系招标代理机构或重新下载!");
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {
            try
            {
                if (String.IsNullOrEmpty(GlobalSettings.zbFilePath))
                {
                    LogHelper.WriteLog("未找到原始文件路径!" + GlobalSettings.zbFilePath);
                    AntdUI.Message.error(this, "未找到原始文件路径");
                    return;
                }
                // 保存前先强制保存项目配置信息确保序列化执行
                SettingsHelper.SaveGlobalSettings();

                // 然后保存项目文件
                ZennoZa.Utils.ResultInfo resultInfo = ZennoZa.Utils.XmlFileDeal.PackageProject(GlobalSettings.zbFilePath);
                if (resultInfo.result)
                {
                    AntdUI.Modal.open(new AntdUI.Modal.Config(this, "保存提示", "保存成功！")
                    {
                        Icon = AntdUI.TType.Success,
                        Padding = new System.Drawing.Size(24, 20)
                    });
                }
                else
                {
                    AntdUI.Message.error(this, resultInfo.message);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"保存失败: {ex}");
                AntdUI.Message.error(this, "保存失败");
            }
        }

        /// <summary>
        /// 另存为
        /// </summary>
        public void SaveAs()
        {
            try
            {
                using (System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog())
                {
                    // Phase one saves with EXT_2 and the other phase with EXT_1, the same choice
                    // as SaveBiddingDocument.
                    string fileExtension = GlobalSettings.isPhaseOne ? TENDER_DOC_EXT_2 : TENDER_DOC_EXT_1;
                    saveFileDialog.DefaultExt = fileExtension;
                    saveFileDialog.Filter = $"投标工程文件 (*{fileExtension})|*{fileExtension}";
                    saveFileDialog.AddExtension = true;
                    if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        // 保存路径
                        string filePath = saveFileDialog.FileName;
                        // 保存项目基本配置信息
                        // 强制保存投标基本信息配置（即使控件未初始化）
                        SettingsHelper.SaveGlobalSettings();
                        ResultInfo resultInfo = ZennoZa.Utils.XmlFileDeal.PackageProject(filePath);
                        if (resultInfo.result)
                        {
                            ShowModalSuccess("另存为成功！");
                        }
                        else
                        {
                            ShowModalError("另存为失败！" + resultInfo.message);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                ShowModalError("另存为失败！" + ex.Message);
            }
        }

        /// <summary>
        /// 加密导出
        /// </summary>
        public void EncrySave()
        {
            // 确保保存项目配置
            SettingsHelper.SaveGlobalSettings();

            if (!string.IsNullOrEmpty(this.CertificateError))
            {
                AntdUI.Modal.open(new AntdUI.Modal.Config(this, "加密导出提示", this.CertificateError)
                {
                    Icon = AntdUI.TType.Error,
                    Padding = new System.Drawing.Size(24, 20)
                });
                return;
            }
            try
            {
                // 相关功能需要先签章
                if (!GlobalSettings.isQz)
                {
                    AntdUI.Modal.open(new AntdUI.Modal.Config(this, "加密导出提示", "请先完成签章操作")
                    {
                        Icon = AntdUI.TType.Warn,
                        Padding = new System.Drawing.Size(24, 20)
                    });
                    return;
                }
                // A false value here only re-shows the error; this method never loads
                // certificates.
                if (this.CertificatesLoaded)
                {
                    using (System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog())
                    {
                        folderDialog.Description = "请选择导出目录";
                        if (folderDialog.ShowDialog(this) == DialogResult.OK)
                        {
                            using (System.Windows.Forms.Form progressForm = new System.Windows.Forms.Form())
                            {
                                progressForm.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                                progressForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
                                progressForm.MaximizeBox = false;
                                progressForm.MinimizeBox = false;
                                progressForm.Size = new System.Drawing.Size(500, 150);
                                progressForm.Text = "加密导出进度";

                                AntdUI.Progress progressBar = new AntdUI.Progress();
                                progressBar.Size = new System.Drawing.Size(450, 50);
                                progressBar.Location = new System.Drawing.Point(25, 30);
                                progressBar.Value = 0;
                                progressBar.ValueRatio = 0.8f;
                                progressForm.Controls.Add(progressBar);

                                System.Windows.Forms.Label statusLabel = new System.Windows.Forms.Label();
                                statusLabel.Size = new System.Drawing.Size(450, 20);
                                statusLabel.Location = new System.Drawing.Point(25, 80);
                                statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                                // FriendlyName of the sign certificate is shown as the company
                                // name on the dialog.
                                statusLabel.Text = $"准备开始加密导出，当前企业名称：{_signCertificate.FriendlyName}...";
                                progressForm.Controls.Add(statusLabel);

                                ZennoZa.Utils.ResultInfo exportResult = null;
                                Exception exception = null;

                                // The heavy work runs off the UI thread; results and exceptions
                                // come back through captured locals that are read after Wait.
                                Task exportTask = Task.Run(() =>
                                {
                                    try
                                    {
                                        // 确保导出目录是可写入的
                                        File.SetAttributes(folderDialog.SelectedPath, FileAttributes.Normal);

                                        // The callback can come from the worker thread, so it
                                        // marshals to the progress form. Values above 1 are
                                        // clamped, e.g. 1.05 is shown as 1.0.
                                        exportResult = ZennoZa.Utils.EncryptExportLib.EncryptFile(folderDialog.SelectedPath, _signCertificate, _encryptCertificate, (progress) =>
                                        {
                                            if (progressForm.InvokeRequired)
                                            {
                                                progressForm.Invoke(new Action(() =>
                                                {
                                                    float safeProgress = Math.Min(progress, 1.0f);
                                                    progressBar.Value = safeProgress;
                                                    statusLabel.Text = $"正在使用{_signCertificate.FriendlyName}加密锁导出...";
                                                }));
                                            }
                                            else
                                            {
                                                float safeProgress = Math.Min(progress, 1.0f);
                                                progressBar.Value = safeProgress;
                                                statusLabel.Text = $"正在使用：{_signCertificate.FriendlyName}加密锁导出...";
                                            }
                                        });
                                    }
                                    catch (Exception ex)
                                    {
                                        exception = ex;
                                        AntdUI.Modal.open(new AntdUI.Modal.Config(this, "加密导出提示", "加密导出失败！请检查CA锁是否正常！")
                                        {
                                            Icon = AntdUI.TType.Error,
                                            Padding = new System.Drawing.Size(24, 20)
                                        });
                                        LogHelper.WriteLog("加密导出过程中发生错误: " + ex.Message);
                                    }
                                });

                                // Scheduled on the UI context, so it runs once the modal loop
                                // below is pumping, and then closes the form to end ShowDialog.
                                exportTask.ContinueWith(t =>
                                {
                                    if (progressForm.InvokeRequired)
                                    {
                                        progressForm.Invoke(new Action(() =>
                                        {
                                            progressForm.Close();
                                        }));
                                    }
                                    else
                                    {
                                        progressForm.Close();
                                    }
                                }, TaskScheduler.FromCurrentSynchronizationContext());

                                // Blocks here until the continuation closes the form.
                                progressForm.ShowDialog();
                                // The task has already finished when the form closes, so Wait
                                // returns at once and gives a memory barrier for the captured
                                // locals.
                                exportTask.Wait();

                                if (exception != null)
                                {
                                    AntdUI.Modal.open(new AntdUI.Modal.Config(this, "加密导出提示", "加密导出失败！请检查CA锁是否正常！")
                                    {
                                        Icon = AntdUI.TType.Error,
                                        Padding = new System.Drawing.Size(24, 20)
                                    });
                                    LogHelper.WriteLog("加密导出过程中发生错误: " + exception.Message);
                                    return;
                                }

                                // Success needs a non-null result whose result flag is true.
                                if (exportResult != null && exportResult.result)
                                {
                                    AntdUI.Modal.open(new AntdUI.Modal.Config(this, "加密导出提示", "加密导出成功!")
                                    {
                                        Icon = AntdUI.TType.Success,
                                        Padding = new System.Drawing.Size(24, 20)
                                    });
                                }
                                else
                                {
                                    AntdUI.Modal.open(new AntdUI.Modal.Config(this, "加密导出提示", exportResult.message ?? "")
                                    {
                                        Icon = AntdUI.TType.Error,
                                        Padding = new System.Drawing.Size(24, 20)
                                    });
                                    LogHelper.WriteLog("加密导出失败: " + exportResult.message);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Re-asserts the flag and shows a generic CA error when certificates were
                    // never loaded.
                    this.CertificatesLoaded = false;
                    AntdUI.Modal.open(new AntdUI.Modal.Config(this, "加密导出提示", "加密导出失败！请检查CA锁是否正常！")
                    {
                        Icon = AntdUI.TType.Error,
                        Padding = new System.Drawing.Size(24, 20)
                    });
                    LogHelper.WriteLog("加密导出失败: " + this.CertificateError);
                }
            }
            catch (Exception ex)
            {
                AntdUI.Modal.open(new AntdUI.Modal.Config(this, "加密导出提示", "加密导出失败！请检查CA锁是否正常！")
                {
                    Icon = AntdUI.TType.Error,
                    Padding = new System.Drawing.Size(24, 20)
                });
                LogHelper.WriteLog("加密导出失败: " + ex.Message);
            }
        }

        /// <summary>
        /// 导出集采清单文件
        /// </summary>
        public void exportGCList()
        {
            try
            {
                // 获取清单和电子标文件
                var gcListFiles = GetMostFilesFromXML(2);
                var dzbfjFiles = GetMostFilesFromXML(3);

                // 检查是否有可导出的文件
                if (gcListFiles.Count < 1 && dzbfjFiles.Count < 1)
                {
                    ShowModalError("没有可导出的文件");
                    return;
                }

                // 合并所有文件
                var allFiles = new List<FileFromXML>();
                allFiles.AddRange(gcListFiles);
                allFiles.AddRange(dzbfjFiles);

                // 默认导出文件名
                string defaultFileName = "集采清单文件";

                using (System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog())
                {
                    saveFileDialog.FileName = defaultFileName + ".zip";
                    saveFileDialog.Title = "导出集采清单文件";
                    saveFileDialog.Filter = "ZIP文件 (*.zip)|*.zip|所有文件 (*.*)|*.*";
                    saveFileDialog.FilterIndex = 1;

                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        // 创建临时目录
                        string tempDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                        // A new GUID folder under the temp path keeps separate exports apart.
                        Directory.CreateDirectory(tempDir);

                        try
                        {
                            // 将所有文件复制到临时目录
                            foreach (var file in allFiles)
                            {
                                // Entries whose files are missing on disk are skipped silently.
                                if (File.Exists(file.xmlFilePath))
                                {
                                    // 使用内容名称作为文件名，如果内容名称为空则使用原始文件名
                                    string fileName = Path.GetFileName(file.NRMC ?? string.Empty);
                                    if (string.IsNullOrEmpty(fileName))
                                    {
                                        fileName = Path.GetFileName(file.xmlFilePath);
                                    }

                                    string targetFilePath = Path.Combine(tempDir, fileName);
                                    File.Copy(file.xmlFilePath, targetFilePath, true);
                                }
                            }

                            // 创建压缩包（替换用户已确认覆盖的文件）
                            File.Delete(saveFileDialog.FileName);
                            ZipFile.CreateFromDirectory(tempDir, saveFileDialog.FileName);

                            ShowModalSuccess("导出成功！");
                        }
                        finally
                        {
                            // 清理临时目录
                            if (Directory.Exists(tempDir))
                            {
                                // Deletes the temp folder whether zipping succeeded or not.
                                Directory.Delete(tempDir, true);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowModalError($"导出失败: {ex.Message}");
            }
        }

        /// <summary>
        /// 打开集采清单工具
        /// </summary>
        public void openGCListTool()
        {
            try
            {
                string gwzbFilePath = "";
                //清单文件补遗
                var gcListFiles = ZennoZa.Utils.XmlFileDeal.GetMostFilesFromXML(2);
                if (gcListFiles.Count > 0)
                {
                    // When several .gwzb entries exist, the last one in the list is used.
                    foreach (FileFromXML file in gcListFiles)
                    {
                        string fileExtension = Path.GetExtension(file.xmlFilePath).ToLower();
                        // 判断文件类型
                        if (fileExtension == ".gwzb")
                        {
                            gwzbFilePath = file.xmlFilePath;
                        }
                    }
                }
                if (String.IsNullOrEmpty(gwzbFilePath))
                {
                    ShowModalError("投标工程量清单文件不存在");
                    return;
                }

                // Only the extension case changes; on Windows' case-insensitive file system this
                // names the same file, and the upper-case form is what is passed to the shell.
                string toolFilePath = Path.ChangeExtension(gwzbFilePath, ".GWZB");

                bool isToolInstalled = false;
                // 使用注册表的方式进行（旧版本），
                try
                {
                    // The tool counts as installed when this class key exists under HKLM; a read
                    // error counts as not installed.
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Classes\材料清单计价File.GWTB"))
                    {
                        if (key != null)
                        {
                            isToolInstalled = true;
                        }
                    }
                }
                catch (Exception)
                {
                    // 忽略错误
                    isToolInstalled = false;
                }

                if (isToolInstalled)
                {
                    // 如果有文件关联，就使用系统默认程序打开
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = toolFilePath,
                        UseShellExecute = true
                    });
                    return;
                }
                //如果程序没有安装，使用内部安装程序进行安装
                else
                {
                    // 获取安装程序路径（位于Resources文件夹下）
                    string installerPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "材料清单投标版.exe");

                    if (File.Exists(installerPath))
                    {
                        DialogResult result = System.Windows.Forms.MessageBox.Show("材料清单计价软件未安装，是否安装？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (result == DialogResult.Yes)
                        {
                            // 启动安装程序
                            try
                            {
                                Process.Start(new ProcessStartInfo(installerPath) { UseShellExecute = true });
                            }
                            catch (Exception ex)
                            {
                                ShowModalError($"安装程序启动失败: {ex.Message}");
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        ShowModalError("材料清单计价软件安装程序不存在，无法安装！");
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowErrorMessage($"打开失败: {ex.Message}");
            }
        }

        #region 版本更新管理

        /// <summary>
        /// 检查是否有新版本并执行更新
        /// </summary>
        public async void CheckForUpdate(bool IsAuto)
        {
            try
            {
                // Awaited on the UI thread, so the code after each await resumes on the UI thread.
                var versionResult = await CheckVersionAsync();

                if (!versionResult.result)
                {
                    // 发现新版本
                    string apiUrl = ConfigurationManager.AppSettings["updateApiUrl"];

                    using (var httpClient = new HttpClient())
                    {
                        httpClient.Timeout = TimeSpan.FromSeconds(20);
                        string response = await httpClient.GetStringAsync(apiUrl);
                        var updateInfoResponse = JsonConvert.DeserializeObject<UpdateInfoResponse>(response);
                        var updateInfo = updateInfoResponse?.data;

                        // 禁用窗体，防止用户操作
                        this.Enabled = false;

                        // 创建临时文件路径
                        string tempPath = Path.Combine(Path.GetTempPath(), Path.GetFileName(updateInfo.packageName ?? string.Empty));

                        try
                        {
                            // 下载更新包
                            AntdUI.Message.info(this, $"发现新版本 {updateInfo.version}，正在下载...", null, 2);

                            // 创建进度窗体
                            using (var progressForm = new Form())
                            {
                                progressForm.Text = "正在下载更新...";
                                progressForm.Size = new Size(400, 120);
                                progressForm.StartPosition = FormStartPosition.CenterScreen;
                                progressForm.FormBorderStyle = FormBorderStyle.FixedDialog;
                                progressForm.ControlBox = false;
                                progressForm.ShowInTaskbar = false;

                                // 创建进度条
                                var progressBar = new AntdUI.Progress()
                                {
                                    Dock = DockStyle.Top,
                                    Margin = new Padding(15, 3, 15, 3),
                                    Height = 50,
                                    ValueRatio = 0.7f,
                                    Value = 0
                                };

                                // 创建状态标签
                                var statusLabel = new System.Windows.Forms.Label()
                                {
                                    Dock = DockStyle.Bottom,
                                    TextAlign = ContentAlignment.MiddleCenter,
                                    Height = 40,
                                    Text = "准备下载..."
                                };

                                // 添加控件到窗体
                                progressForm.Controls.Add(progressBar);
                                progressForm.Controls.Add(statusLabel);
                                progressForm.Show(this);

                                // ResponseHeadersRead streams the body instead of buffering the
                                // whole package in memory.
                                using (var downloadResponse = await httpClient.GetAsync(updateInfo.downloadPath, HttpCompletionOption.ResponseHeadersRead))
                                {
                                    downloadResponse.EnsureSuccessStatusCode();

                                    // 获取文件总大小
                                    long? totalBytes = updateInfo.fileSize;
                                    long downloadedBytes = 0;

                                    using (var fileStream = new FileStream(tempPath, FileMode.Create, FileAccess.Write))
                                    using (var stream = await downloadResponse.Content.ReadAsStreamAsync())
                                    {
                                        byte[] buffer = new byte[8192];
                                        int bytesRead;

                                        // Copies in 8 KB chunks until the stream ends.
                                        while ((bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                                        {
                                            await fileStream.WriteAsync(buffer, 0, bytesRead);
                                            downloadedBytes += bytesRead;

                                            // 更新进度
                                            if (totalBytes.HasValue)
                                            {
                                                // Example: 4,194,304 of 8,388,608 bytes gives 0.5; a
                                                // size announced too small would pass 1, so it is
                                                // clamped.
                                                float progress = (float)downloadedBytes / totalBytes.Value;
                                                float safeProgress = Math.Min(progress, 1.0f);

                                                // BeginInvoke queues the update without waiting, so
                                                // the download loop is never held up by painting.
                                                progressForm.BeginInvoke(new Action(() =>
                                                {
                                                    progressBar.Value = safeProgress;
                                                    statusLabel.Text = $"已下载: {FormatFileSize(downloadedBytes)} / {FormatFileSize(totalBytes.Value)}";
                                                    progressForm.Refresh(); // 强制刷新进度窗体
                                                }));
                                            }
                                        }
                                    }
                                }

                                // 关闭进度窗体
                                progressForm.Close();
                            }

                            // 下载完成
                            AntdUI.Message.success(this, "更新包下载完成，即将开始安装", null, 3);
                            // The current project is packed and cleaned up before the installer
                            // starts, since the app exits right after.
                            SaveDeleteWorkDir();
                            // 直接启动安装程序
                            Process.Start(new ProcessStartInfo
                            {
                                FileName = tempPath,
                                UseShellExecute = true
                            });

                            // 关闭当前应用程序
                            Application.Exit();
                        }
                        finally
                        {
                            // 不管发生什么，都确保重新启用窗体
                            this.Enabled = true;
                        }
                    }
                }
                // 手动检查时提示：已是最新版本，或检查失败的原因
                if (versionResult.result && !IsAuto)
                {
                    // A manual check shows success only for the exact up-to-date text; failure
                    // messages are shown as errors.
                    if (versionResult.message == "当前已是最新版本") ShowModalSuccess(versionResult.message);
                    else ShowModalError(versionResult.message);
                }
            }
            catch (Exception ex)
            {
                ShowErrorMessage($"更新失败: {ex.Message}");
            }
        }

        /// <summary>
        /// 检查版本是否需要更新  
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ResultInfo> CheckVersionAsync()
        {
            try
            {
                // 获取当前版本
                Version currentVersion = Assembly.GetExecutingAssembly().GetName().Version;

                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromSeconds(20);

                    string apiUrl = ConfigurationManager.AppSettings["updateApiUrl"];

                    string response = await httpClient.GetStringAsync(apiUrl);

                    // 解析JSON响应
                    var updateInfoResponse = JsonConvert.DeserializeObject<UpdateInfoResponse>(response);

                    // A reply with a code other than 200, a missing body or missing data counts as
                    // no update, and the server's msg goes into the text.
                    if (updateInfoResponse == null || updateInfoResponse.code != 200 || updateInfoResponse.data == null)
                    {
                        var errorMessage = updateInfoResponse?.msg ?? "未知错误";
                        return new ResultInfo
                        {
                            result = true,
                            message = $"获取更新信息失败: {errorMessage}"
                        };
                    }
                    var updateInfo = updateInfoResponse.data;

                    // 解析云端版本
                    Version latestVersion;
                    bool parsed = Version.TryParse(updateInfo.version, out latestVersion);

                    // 如果解析失败或者云端版本小于等于当前版本，则无需更新
                    if (parsed && latestVersion > currentVersion)
                    {
                        // 发现新版本
                        return new ResultInfo
                        {
                            result = false,
                            message = $"发现新版本 {updateInfo.version}"
                        };
                    }
                    return new ResultInfo
                    {
                        result = true,
                        message = "当前已是最新版本"
                    };
                }
            }
            catch (Exception ex)
            {
                return new ResultInfo
                {
                    result = true, // 版本检查失败不阻止程序运行，直接返回并运行程序
                    message = $"版本检查失败: {ex.Message}"
                };
            }
        }

        /// <summary>
        /// 格式化文件大小
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private string FormatFileSize(long bytes)
        {
            string[] sizes = { "B", "KB", "MB", "GB", "TB" };
            int order = 0;
            double size = bytes;

            if (bytes > 0)
            {
                while (size >= 1024 && order < sizes.Length - 1)
                {
                    order++;
                    size /= 1024.0;
                }
            }

            return $"{size:0.##} {sizes[order]}";
        }

        /// <summary>
        /// 查看更新记录
        /// </summary>
        public void GetVersionRecord()
        {
            try
            {
                // 构建文件路径
                string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                string filePath = Path.Combine(baseDirectory, "软件版本更新记录.txt");

                // 检查文件是否存在
                if (File.Exists(filePath))
                {
                    // 使用记事本打开文本文件
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = "notepad.exe",
                        Arguments = filePath,
                        UseShellExecute = true
                    });
                }
                else
                {
                    AntdUI.Message.error(this, "版本更新记录文件不存在");
                    LogHelper.WriteLog($"版本更新记录文件不存在: {filePath}");
                }
            }
            catch (Exception ex)
            {
                AntdUI.Message.error(this, $"打开版本更新记录失败: {ex.Message}");
                LogHelper.WriteLog($"打开版本更新记录失败: {ex.Message}");
            }
        }

        #endregion

        /// <summary>
        /// 下载补遗或答疑文件、操作手册
        /// </summary>
        public async void DownLoadFile(int type)
        {
            try
            {
                using (var httpClient = new System.Net.Http.HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromSeconds(20);
                    string title = "";
                    string fileUrl = "";
                    if (type == 1)
                    {
                        ZennoZa.Models.ProjectInfo projectInfo = ZennoZa.Utils.XmlFileDeal.getProjectInfo();

                        string omitFileListApi = ConfigurationManager.AppSettings["omitFileListApi"];
                        if (string.IsNullOrEmpty(omitFileListApi))
                        {
                            ShowModalError("配置文件中未找到补遗或答疑文件API地址!");
                            return;
                        }

                        // 当version为阶段一时，sfzs=0，否则为1
                        int jdCode = GlobalSettings.isPhaseOne ? 0 : 1;
                        // Query parameters are the project ID and the phase flag: 0 in phase one,
                        // 1 otherwise.
                        fileUrl = $"{omitFileListApi}?xmxh={projectInfo.ID}&sfzs={jdCode}";
                        title = "保存补遗或答疑文件";
                        LogHelper.WriteLog($"获取补遗或答疑文件地址: {fileUrl}");

                        string response = await httpClient.GetStringAsync(fileUrl);

                        // 解析JSON响应
                        var omitFileResponse = JsonConvert.DeserializeObject<OmitFileResponse>(response);

                        // An empty list or a state other than 1 both mean there are no files.
                        if (omitFileResponse == null || omitFileResponse.state != 1 || omitFileResponse.data == null || omitFileResponse.data.Length == 0)
                        {
                            ShowModalError("未找到补遗或答疑文件!");
                            return;
                        }

                        // 创建临时目录用于存放下载的文件
                        string tempFolder = Path.Combine(Path.GetTempPath(), $"omit_{Guid.NewGuid()}");
                        Directory.CreateDirectory(tempFolder);
                        // 创建临时ZIP文件路径
                        string tempZipPath = Path.Combine(Path.GetTempPath(), $"omit_{Guid.NewGuid()}.zip");

                        try
                        {
                            AntdUI.Message.info(this, $"共发现{omitFileResponse.data.Length}个补遗或答疑文件，正在下载...", null, 3);

                            // Each file downloads on its own; a failure shows an error and the
                            // loop moves to the next file.
                            foreach (var fileInfo in omitFileResponse.data)
                            {
                                try
                                {
                                    // 清理下载链接中可能存在的引号
                                    string cleanDownloadUrl = fileInfo.downloadUrl.Trim().Trim('"', '\'');

                                    using (var fileResponse = await httpClient.GetAsync(cleanDownloadUrl, HttpCompletionOption.ResponseHeadersRead))
                                    {
                                        fileResponse.EnsureSuccessStatusCode();

                                        // The showname is reduced to its file-name part; duplicate
                                        // shownames overwrite, and the last download wins.
                                        string localFilePath = Path.Combine(tempFolder, Path.GetFileName(fileInfo.showname ?? string.Empty));

                                        using (var fileStream = new FileStream(localFilePath, FileMode.Create, FileAccess.Write))
                                        using (var stream = await fileResponse.Content.ReadAsStreamAsync())
                                        {
                                            await stream.CopyToAsync(fileStream);
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                    ShowModalError($"下载失败：请检查网络或联系系统管理员。");
                                }
                            }

                            // Stops when no download succeeded, so an empty zip is never offered.
                            if (Directory.GetFiles(tempFolder).Length == 0)
                            {
                                ShowModalError("下载失败：请检查网络或联系系统管理员。");
                                return;
                            }

                            // The zip is built in temp first, so a cancelled save dialog leaves
                            // nothing at the user's location.
                            ZipFile.CreateFromDirectory(tempFolder, tempZipPath);

                            // 将ZIP保存到用户指定位置
                            using (System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog())
                            {
                                // 默认文件名：补遗文件_日期时间.zip
                                saveFileDialog.FileName = $"补遗或答疑文件_{DateTime.Now:yyyyMMddHHmmss}.zip";
                                saveFileDialog.Filter = "ZIP文件 (*.zip)|*.zip|所有文件 (*.*)|*.*";
                                saveFileDialog.Title = title;

                                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                                {
                                    // 直接复制文件，忽略权限问题
                                    File.Copy(tempZipPath, saveFileDialog.FileName, true);
                                    ShowModalSuccess("补遗或答疑文件下载成功！");
                                }
                                else
                                {
                                    AntdUI.Message.info(this, "下载已取消。", null, 3);
                                }
                            }
                        }
                        finally
                        {
                            // 清理临时文件
                            if (Directory.Exists(tempFolder))
                            {
                                // Cleanup errors are ignored so they cannot hide the result shown
                                // above.
                                try { Directory.Delete(tempFolder, true); } catch { }
                            }
                            if (File.Exists(tempZipPath))
                            {
                                try { File.Delete(tempZipPath); } catch { }
                            }
                        }
                    }
                    else if (type == 2)
                    {
                        fileUrl = ConfigurationManager.AppSettings["operationManualUrl"];
                        if (string.IsNullOrEmpty(fileUrl))
                        {
                            ShowModalError("未找到操作手册");
                            return;
                        }
                        title = "保存操作手册";
                        // Only the headers are read before the dialog; the body is streamed after
                        // the user picks a path.
                        using (var response = await httpClient.GetAsync(fileUrl, System.Net.Http.HttpCompletionOption.ResponseHeadersRead))
                        {
                            response.EnsureSuccessStatusCode();

                            // 选择保存位置
                            using (System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog())
                            {
                                saveFileDialog.Title = title;
                                // 设置默认文件名（从URL中提取）
                                Uri uri = new Uri(fileUrl);
                                // Default file name is the last URL path segment with escapes
                                // decoded, e.g. /docs/manual%20v1.pdf gives "manual v1.pdf".
                                string fileName = Path.GetFileName(Uri.UnescapeDataString(uri.AbsolutePath));
                                saveFileDialog.FileName = fileName;

                                if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                {
                                    using (var fileStream = new System.IO.FileStream(saveFileDialog.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                                    using (var stream = await response.Content.ReadAsStreamAsync())
                                    {
                                        await stream.CopyToAsync(fileStream);
                                        ShowModalSuccess("文件下载成功！");
                                    }
                                }
                                else
                                {
                                    AntdUI.Message.info(this, "下载已取消。", null, 3);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                ShowModalError("下载失败：请检查网络或联系系统管理员。");
            }
        }

        /// <summary>
        /// 项目签名功能
        /// </summary>
        public void Sign()
        {
            IsSignMode = true;
            // Clearing nowMenu makes LoadMenu select no entry.
            GlobalSettings.nowMenu = null; // 清除当前项目类型
            LoadMenu();
            // Must follow setting IsSignMode, since the filter in LoadSegmentedItems reads it.
            LoadSegmentedItems();

            panel_content.Controls.Clear();

            UserControl view = new SignPage(this)
            {
                Dock = DockStyle.Fill
            };

            if (view != null)
            {
                panel_content.SuspendLayout();
                // AutoDpi is called on the page before it is added to the panel.
                AutoDpi(view);
                panel_content.Controls.Clear();
                view.Visible = false;

                panel_content.Controls.Add(view);
                view.Visible = true;
                panel_content.ResumeLayout(true);
                BtnEnable();
            }
        }

        #endregion


        #region 私有方法

        /// <summary>
        /// 验证文件扩展名
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>文件扩展名是否有效</returns>
        private bool IsValidFileExtension(string filePath)
        {
            // Returns false when the path has no extension. Comparison is lower case, so ".EGPP"
            // matches.
            string fileExtension = Path.GetExtension(filePath)?.ToLowerInvariant();

            // 根据文档类型检查匹配的文件扩展名
            if (_documentType == TYPE_BIDDING_DOCUMENT)
            {
                return fileExtension == BIDDING_DOC_EXT_1 || fileExtension == BIDDING_DOC_EXT_2;
            }
            else
            {
                return fileExtension == TENDER_DOC_EXT_1 || fileExtension == TENDER_DOC_EXT_2;
            }
        }

        /// <summary>
        /// 显示无效文件扩展名错误消息
        /// </summary>
        private void ShowInvalidFileExtensionError()
        {
            // Builds the message from the same document type test as IsValidFileExtension, so the
            // listed extensions match the check.
            string fileExtension = _documentType == TYPE_BIDDING_DOCUMENT ? "(.egp 或 .zs)" : "(.egpp 或 .zsp)";
            string documentName = _documentType == TYPE_BIDDING_DOCUMENT ? BIDDING_DOC_TITLE : TENDER_DOC_TITLE;
            ShowModalError($"请选择有效的{documentName}{fileExtension}");
        }

        /// <summary>
        /// Success modal with a fixed title, used throughout for completed actions.
        /// </summary>
        private void ShowModalSuccess(string message)
        {
            AntdUI.Modal.open(new AntdUI.Modal.Config(this, "成功提示", message)
            {
                Icon = AntdUI.TType.Success,
                Padding = new System.Drawing.Size(24, 20)
            });
        }
        /// <summary>
        /// Error modal for failures the user must acknowledge.
        /// </summary>
        private void ShowModalError(string message)
        {
            AntdUI.Modal.open(new AntdUI.Modal.Config(this, "错误提示", message)
            {
                Icon = AntdUI.TType.Error,
                Padding = new System.Drawing.Size(24, 20)
            });
        }
        /// <summary>
        /// Non-blocking error toast, used for lighter failures and exception text.
        /// </summary>
        private void ShowErrorMessage(string message)
        {
            AntdUI.Message.error(this, message);
        }
        #endregion

        #region 窗体设计器生成的代码

        /// <summary>
        /// Container the Dispose override releases; nothing in the shown setup adds to it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private AntdUI.PageHeader titlebar;
        private AntdUI.Panel panel_title;
        private AntdUI.Image3D image3D_logo;
        private AntdUI.Label label_title;
        private AntdUI.Label label2;
        private AntdUI.Panel panel_content;
        private AntdUI.Segmented segmented1;
        private AntdUI.Menu menu_inline;
        private AntdUI.Panel panel_menu;
        private AntdUI.Panel panel_body;
        private AntdUI.Panel panel_main;
        private AntdUI.Segmented segmented2;
        private AntdUI.Panel panel_logo;
        private AntdUI.Label lb_Version;

        /// <summary>
        /// 清理所有正在使用的资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree: a 40-pixel title bar docked at the top, and panel_main below it
        /// holding the title band (logo plus segmented toolbar) and panel_body. panel_body holds
        /// the 340-wide gradient menu panel and the anchored content panel. AutoScaleMode is None,
        /// so scaling is done by hand in MainWindow_Resize through DpiHelper and Config.Dpi. It
        /// wires the two events the class handles: ItemClick on the toolbar and SelectChanged on
        /// the menu.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWindow));
            titlebar = new AntdUI.PageHeader();
            panel_title = new AntdUI.Panel();
            panel_logo = new AntdUI.Panel();
            lb_Version = new AntdUI.Label();
            label_title = new AntdUI.Label();
            image3D_logo = new AntdUI.Image3D();
            segmented1 = new AntdUI.Segmented();
            segmented2 = new AntdUI.Segmented();
            menu_inline = new AntdUI.Menu();
            panel_content = new AntdUI.Panel();
            panel_body = new AntdUI.Panel();
            panel_menu = new AntdUI.Panel();
            panel_main = new AntdUI.Panel();
            panel_title.SuspendLayout();
            panel_logo.SuspendLayout();
            panel_body.SuspendLayout();
            panel_menu.SuspendLayout();
            panel_main.SuspendLayout();
            SuspendLayout();
            // 
            // titlebar
            // 
            titlebar.DividerShow = true;
            titlebar.Dock = DockStyle.Top;
            titlebar.Font = new Font("Microsoft YaHei UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            titlebar.Location = new Point(0, 0);
            titlebar.Margin = new Padding(0);
            titlebar.Name = "titlebar";
            titlebar.ShowButton = true;
            titlebar.Size = new Size(1940, 40);
            titlebar.SubText = "";
            titlebar.TabIndex = 0;
            titlebar.Text = "远航国采交易平台投标客户端（2026版）";
            // 
            // panel_title
            // 
            panel_title.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panel_title.Controls.Add(panel_logo);
            panel_title.Controls.Add(segmented1);
            panel_title.Location = new Point(0, 0);
            panel_title.Margin = new Padding(0);
            panel_title.Name = "panel_title";
            panel_title.Size = new Size(17015, 115);
            panel_title.TabIndex = 2;
            panel_title.Text = "panel_title";
            // 
            // panel_logo
            // 
            panel_logo.Controls.Add(lb_Version);
            panel_logo.Controls.Add(label_title);
            panel_logo.Controls.Add(image3D_logo);
            panel_logo.Location = new Point(50, 7);
            panel_logo.Name = "panel_logo";
            panel_logo.Size = new Size(275, 100);
            panel_logo.TabIndex = 3;
            panel_logo.Text = "panel1";
            // 
            // lb_Version
            // 
            lb_Version.AutoSizeMode = AntdUI.TAutoSize.Auto;
            lb_Version.BackColor = Color.Transparent;
            lb_Version.Font = new Font("Microsoft YaHei UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lb_Version.Location = new Point(80, 60);
            lb_Version.Name = "lb_Version";
            lb_Version.Size = new Size(35, 16);
            lb_Version.TabIndex = 2;
            lb_Version.Text = "label1";
            // 
            // label_title
            // 
            label_title.AutoSizeMode = AntdUI.TAutoSize.Auto;
            label_title.BackColor = Color.Transparent;
            label_title.Font = new Font("微软雅黑", 15F, FontStyle.Bold);
            label_title.ForeColor = Color.FromArgb(51, 51, 51);
            label_title.Location = new Point(80, 22);
            label_title.Margin = new Padding(4);
            label_title.Name = "label_title";
            label_title.Size = new Size(100, 27);
            label_title.TabIndex = 1;
            label_title.Text = "远航投标版";
            // 
            // image3D_logo
            // 
            image3D_logo.BackColor = Color.Transparent;
            image3D_logo.BackgroundImage = Properties.Resources.logo;
            image3D_logo.BackgroundImageLayout = ImageLayout.Stretch;
            image3D_logo.Location = new Point(12, 33);
            image3D_logo.Margin = new Padding(4);
            image3D_logo.Name = "image3D_logo";
            image3D_logo.Size = new Size(48, 39);
            image3D_logo.TabIndex = 0;
            // 
            // segmented1
            // 
            segmented1.BackColor = Color.Transparent;
            segmented1.Font = new Font("Microsoft YaHei UI", 10F, FontStyle.Bold, GraphicsUnit.Point, 134);
            segmented1.ForeColor = Color.FromArgb(51, 51, 51);
            segmented1.IconGap = 0.3F;
            segmented1.IconRatio = 2.3F;
            segmented1.ItemGap = 1F;
            segmented1.Location = new Point(373, 7);
            segmented1.Margin = new Padding(0);
            segmented1.Name = "segmented1";
            segmented1.Size = new Size(2833, 93);
            segmented1.TabIndex = 2;
            segmented1.Text = "segmented1";
            segmented1.ItemClick += segmented1_ItemClick;
            // 
            // segmented2
            // 
            segmented2.Location = new Point(0, 0);
            segmented2.Name = "segmented2";
            segmented2.Size = new Size(0, 0);
            segmented2.TabIndex = 0;
            // 
            // menu_inline
            // 
            menu_inline.BackColor = Color.Transparent;
            menu_inline.BadgeMode = true;
            menu_inline.BadgeSize = 1F;
            menu_inline.ColorScheme = AntdUI.TAMode.Light;
            menu_inline.Font = new Font("Microsoft YaHei UI", 10F, FontStyle.Regular, GraphicsUnit.Point, 134);
            menu_inline.ForeActive = Color.FromArgb(9, 110, 217);
            menu_inline.ForeColor = Color.White;
            menu_inline.IconRatio = 1.3F;
            menu_inline.Indent = true;
            menu_inline.Location = new Point(10, 44);
            menu_inline.Margin = new Padding(10, 45, 4, 4);
            menu_inline.Name = "menu_inline";
            menu_inline.Size = new Size(315, 595);
            menu_inline.TabIndex = 0;
            menu_inline.Text = "menu1";
            menu_inline.Theme = AntdUI.TAMode.Light;
            menu_inline.SelectChanged += menu_inline_SelectChanged;
            // 
            // panel_content
            // 
            panel_content.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panel_content.Back = Color.Transparent;
            panel_content.BackColor = Color.Transparent;
            panel_content.Location = new Point(364, 30);
            panel_content.Margin = new Padding(0);
            panel_content.Name = "panel_content";
            panel_content.Size = new Size(2490, 2178);
            panel_content.TabIndex = 4;
            // 
            // panel_body
            // 
            panel_body.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panel_body.Back = Color.FromArgb(245, 249, 252);
            panel_body.Controls.Add(panel_menu);
            panel_body.Controls.Add(panel_content);
            panel_body.Location = new Point(0, 115);
            panel_body.Margin = new Padding(4);
            panel_body.Name = "panel_body";
            panel_body.Radius = 0;
            panel_body.Size = new Size(4560, 1600);
            panel_body.TabIndex = 5;
            panel_body.Text = "panel_body";
            // 
            // panel_menu
            // 
            panel_menu.BackExtend = "0,#4464D4,#3387DE";
            panel_menu.Controls.Add(menu_inline);
            panel_menu.Dock = DockStyle.Left;
            panel_menu.Location = new Point(0, 0);
            panel_menu.Margin = new Padding(0);
            panel_menu.Name = "panel_menu";
            panel_menu.Radius = 0;
            panel_menu.Size = new Size(340, 1600);
            panel_menu.TabIndex = 5;
            panel_menu.Text = "panel2";
            // 
            // panel_main
            // 
            panel_main.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panel_main.Controls.Add(panel_title);
            panel_main.Controls.Add(panel_body);
            panel_main.Location = new Point(0, 42);
            panel_main.Margin = new Padding(0);
            panel_main.Name = "panel_main";
            panel_main.Size = new Size(4560, 1715);
            panel_main.TabIndex = 1;
            panel_main.Text = "panel_main";
            // 
            // MainWindow
            // 
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.FromArgb(245, 249, 252);
            ClientSize = new Size(1940, 1100);
            ControlBox = false;
            Controls.Add(titlebar);
            Controls.Add(panel_main);
            Font = new Font("Microsoft YaHei UI", 11F, FontStyle.Regular, GraphicsUnit.Point, 134);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(4);
            Name = "MainWindow";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "远航国采交易平台投标客户端工具";
            panel_title.ResumeLayout(false);
            panel_logo.ResumeLayout(false);
            panel_logo.PerformLayout();
            panel_body.ResumeLayout(false);
            panel_menu.ResumeLayout(false);
            panel_main.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

    }
}
