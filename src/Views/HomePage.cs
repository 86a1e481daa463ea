/*
 * The start page keeps a rounded content panel centred in the host window and moves it again on
 * every resize. The new-bid button replaces the children of the window's panel_content with an
 * OpenFile view. The open button runs a chain of checks: file dialog, extension, XmlFileDeal
 * unpacking, project info, then version. It stores the path in GlobalSettings only when all of
 * them pass, after loading the project's global settings. NavigateToMainWindow then derives
 * project-list flags, saves them, shows MainWindow and hides the host window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.UI.WebControls;
using System.Windows.Forms;
using AntdUI;
using Button = AntdUI.Button;
using Panel = AntdUI.Panel;
using ZennoZa.Models;
using MessageBox = AntdUI.Modal;
using ZennoZa.Utils;
using ZennoZa.Properties;

namespace ZennoZa.Views
{
    /// <summary>
    /// 首页用户控件，负责文件选择、窗口切换及界面元素管理
    /// </summary>
    public partial class HomePage : UserControl
    {
        /// <summary>
        /// Host window: its ClientSize positions the panel, its panel_content is swapped by the
        /// new-bid button, and it is hidden once MainWindow opens.
        /// </summary>
        private readonly AntdUI.Window _window;
        /// <summary>
        /// Static, so it holds the MainWindow most recently opened by any HomePage instance, and
        /// each successful open replaces it.
        /// </summary>
        private static MainWindow _mainWindow;

        private AntdUI.AntList<FileListItem> _fileList;
        private FileListItem _currentFileList;

        // 常量定义
        private const int PanelCornerRadius = 10;
        /// <summary>
        /// Pixels the panel is raised above true vertical centre. For example, a 1000-high client
        /// area and the 600-high panel give (1000-600)/2-120 = 80.
        /// </summary>
        private const int CenterYOffset = 120;
        private const string WarningModalTitle = "温馨提示";
        private const string ErrorModalTitle = "错误提示";
        private const string InvalidFileExtensionMessage = "请选择有效的投标文件（.egpp 或 .zsp）";
        private const string SelectFileMessage = "请选择有效招标文件或投标文件";
        /// <summary>
        /// Shown for a null ProjectInfo and also for any exception thrown while the file is
        /// processed.
        /// </summary>
        private const string InvalidProjectInfoMessage = "该资审文件/招标文件已经损坏，请联系管理员。";
        private const string LowClientVersionMessage = "当前客户端版本过低，请升级后重试！";
        /// <summary>
        /// Shown when the file's version is below the running client's Major.Minor.0.0.
        /// </summary>
        private const string LowFileVersionMessage = "当前招标文件版本太低，请联系招标代理机构或重新下载";

        // 工具类实例
        private readonly ThemeHelper _themeHelper = new ThemeHelper();
        private bool _isUpdatingTabs = false; // 防止重复切换
        /// <summary>
        /// Starts true and is overwritten by the system light or dark result in InitData.
        /// </summary>
        private bool _isLight = true;

        /// <summary>
        /// 构造函数，初始化界面组件
        /// </summary>
        public HomePage(AntdUI.Window window)
        {
            // The window must be stored before InitializeUI, because CenterPanelContent reads its
            // ClientSize.
            this._window = window;
            // Designer controls must exist before InitializeUI rounds and positions
            // panel_contentBox.
            InitializeComponent();
            InitializeUI();
            InitData();
            // Subscribed after the first placement, so only later resizes move the panel again.
            this._window.SizeChanged += Window_SizeChanged;
        }

        /// <summary>
        /// 初始化界面样式
        /// </summary>
        private void InitializeUI()
        {
            // 设置面板圆角
            _themeHelper.SetRoundPanel(panel_contentBox, PanelCornerRadius);
            // Sets the initial position, because SizeChanged fires only on later resizes.
            CenterPanelContent();
        }

        /// <summary>
        /// Reads the system colour mode, applies it to the host window and sets AntdUI's global
        /// ShowInWindow flag.
        /// </summary>
        private void InitData()
        {
            // 初始化主题
            _isLight = ThemeHelper.IsLightMode();
            ThemeHelper.SetColorMode(this._window, _isLight);
            AntdUI.Config.ShowInWindow = true;
        }

        #region 事件处理

        // 窗口大小变化事件
        private void Window_SizeChanged(object sender, EventArgs e)
        {
            CenterPanelContent();
        }

        #endregion

        #region 按钮事件处理

        // ReSharper disable once InconsistentNaming
        private void btn_new_Click(object sender, EventArgs e)
        {
            // Searches the host window's whole control tree, since the second argument is true. If
            // no control is named panel_content, or it is not an AntdUI Panel, the click does
            // nothing.
            var panelContent = this._window.Controls.Find("panel_content", true)
                .FirstOrDefault() as Panel;
            if (panelContent == null) return;

            // 清空并添加新控件
            panelContent.Controls.Clear();
            // The new OpenFile view fills the panel and receives the same host window.
            panelContent.Controls.Add(new OpenFile(this._window)
            {
                Dock = DockStyle.Fill
            });
        }

        private void btn_open_Click(object sender, EventArgs e)
        {
            // Disabled while the dialog and validation run. It is re-enabled on cancel, on
            // failed validation or when opening the main window fails, and left disabled on
            // success because the start window is then hidden.
            btn_open.Enabled = false;
            // 初始化文件选择对话框
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                ConfigureOpenFileDialog(openFileDialog);

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // The chosen path is validated as it is; percent signs such as %20 are part of
                    // the file name.
                    string filePath = openFileDialog.FileName;
                    if (ValidateAndProcessFile(filePath))
                    {
                        this.NavigateToMainWindow();
                    }
                    else
                    {
                        btn_open.Enabled = true;
                    }
                }
                else
                {
                    btn_open.Enabled = true;
                }
            }
        }

        private void ConfigureOpenFileDialog(OpenFileDialog dialog)
        {
            dialog.Title = "选择投标文件";
            dialog.Filter = "投标文件|*.egpp;*.zsp";
            dialog.FilterIndex = 2;
            dialog.Multiselect = false;
        }

        /// <summary>
        /// Each check shows its own modal and returns false at the first failure. The method
        /// returns true only after every step passes and the path is recorded.
        /// </summary>
        private bool ValidateAndProcessFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                ShowWarningModal(SelectFileMessage);
                return false;
            }

            // Lower-casing lets .EGPP pass. A path without an extension yields an empty string and
            // is rejected.
            string fileExtension = Path.GetExtension(filePath)?.ToLowerInvariant();
            if (fileExtension != ".egpp" && fileExtension != ".zsp")
            {
                ShowErrorModal(InvalidFileExtensionMessage);
                return false;
            }

            // Any exception below, for example a missing or locked file, is reported with the
            // corrupted-file message rather than the exception's own text.
            try
            {
                // 移除只读属性并处理文件
                File.SetAttributes(filePath, FileAttributes.Normal);

                // getProjectInfo takes no path, so it must be called only after this call
                // succeeds.
                ResultInfo result = XmlFileDeal.ZBFileZip(filePath);
                if (!result.result)
                {
                    ShowWarningModal(result.message);
                    return false;
                }

                ProjectInfo projectInfo = XmlFileDeal.getProjectInfo();
                if (projectInfo == null)
                {
                    ShowWarningModal(InvalidProjectInfoMessage);
                    return false;
                }

                // The version check shows its own modal, so this branch only returns.
                if (!ValidateVersionCompatibility(projectInfo))
                {
                    return false;
                }

                // 加载设置，再设置全局文件路径（打开的文件即保存的文件）
                SettingsHelper.LoadGlobalSettings();
                // 设置全局文件路径
                GlobalSettings.zbFilePath = filePath;

                // GlobalSettings.zbFilePath is set only on this path, after all checks pass.
                return true;
            }
            catch (Exception)
            {
                ShowWarningModal(InvalidProjectInfoMessage);
                return false;
            }
        }

        private bool ValidateVersionCompatibility(ProjectInfo projectInfo)
        {
            Version currentAppVersion = Assembly.GetExecutingAssembly().GetName().Version;

            if (Version.TryParse(projectInfo.Version.ExeVersion, out Version zbfileVersion))
            {
                if (zbfileVersion > currentAppVersion)
                {
                    ShowWarningModal(LowClientVersionMessage);
                    return false;
                }

                // Build and revision are left unset, so any file of the same major and minor version
                // is new enough, "5.3" included.
                Version compareVersion = new Version(currentAppVersion.Major, currentAppVersion.Minor);
                if (zbfileVersion < compareVersion)
                {
                    ShowWarningModal(LowFileVersionMessage);
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region 辅助方法

        /// <summary>
        /// 计算面板的理想位置以实现垂直居中偏移
        /// 使用 DPI 缩放因子对中心位置进行微调，以解决显示缩放差异导致的视觉偏移问题
        /// </summary>
        private void CenterPanelContent()
        {
            // 计算水平居中位置 不加dpi了 会对齐左侧
            int left = (int)((_window.ClientSize.Width - panel_contentBox.Width) / 2.0);

            // 计算垂直居中位置并向上偏移，缩放因子
            int top = (int)((_window.ClientSize.Height - panel_contentBox.Height) / 2.0) - CenterYOffset;
            // For client areas wider than 1920 pixels, left is divided and then multiplied by
            // DpiX/96. At 144 DPI the factor is 1.5, so a left of 600 becomes (int)(600/1.5*1.5) =
            // 600.
            if (this._window.ClientSize.Width > 1920)
            {
                using (var g = _window.CreateGraphics())
                {
                    float dpiScaleFactor_x = g.DpiX / 96;
                    left = (int)(left / dpiScaleFactor_x * dpiScaleFactor_x);
                }
            }
            // 设置控件位置
            panel_contentBox.Location = new Point(left, top);
        }

        /// <summary>
        /// 显示警告信息
        /// </summary>
        /// <param name="message">警告信息内容</param>
        private void ShowWarningModal(string message)
        {
            MessageBox.open(new MessageBox.Config(this._window, WarningModalTitle, message)
            {
                Icon = TType.Warn,
                Padding = new Size(24, 20)
            });
        }

        /// <summary>
        /// 显示错误信息
        /// </summary>
        /// <param name="message">错误信息内容</param>
        private void ShowErrorModal(string message)
        {
            // Differs from ShowWarningModal only in its title; both use the Warn icon.
            MessageBox.open(new MessageBox.Config(this._window, ErrorModalTitle, message)
            {
                Icon = TType.Warn,
                Padding = new Size(24, 20)
            });
        }

        /// <summary>
        /// 导航到主窗口
        /// </summary>
        private void NavigateToMainWindow()
        {
            if (_window == null) return;

            // Any exception while loading settings, deriving flags or opening MainWindow shows its
            // message and leaves the start window visible, with the open button enabled again.
            try
            {
                // 初始化必要参数
                string workDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "work\\user");

                // 加载项目信息
                // Project info is read again here because the ProjectInfo from validation is not
                // kept.
                ProjectInfo projectInfo = XmlFileDeal.getProjectInfo();

                // 配置项目列表设置
                ConfigureProjectListSettings(workDir, projectInfo);
                // Saved only after ConfigureProjectListSettings, so the derived flags are stored
                // together.
                SettingsHelper.SaveGlobalSettings();

                // 创建并显示主窗口
                _mainWindow = new MainWindow();
                _mainWindow.Show();
                _mainWindow.BringToFront();
                // The start window is hidden rather than closed.
                _window.Hide();
            }
            catch (Exception ex)
            {
                // 统一错误处理
                ShowWarningModal(ex.Message);
                btn_open.Enabled = true;
            }
        }

        /// <summary>
        /// 配置项目列表相关设置
        /// </summary>
        private void ConfigureProjectListSettings(string workDir, ProjectInfo projectInfo)
        {
            // 设置招标编号
            GlobalSettings.ZBBH = projectInfo.ZBBH;

            // 检查并设置TB文件状态
            FileFromXML tbFileInfo = XmlFileDeal.getFileFromXML("4");
            // haveTBFile is true only when entry "4" has a non-empty path that exists on disk.
            if (!string.IsNullOrEmpty(tbFileInfo.xmlFilePath) && File.Exists(tbFileInfo.xmlFilePath))
            {
                GlobalSettings.haveTBFile = true;
            }
            else
            {
                GlobalSettings.haveTBFile = false;
            }

            // isSave is true only when both JHGHQ and ZLBZ are non-empty.
            if (!string.IsNullOrEmpty(projectInfo.JHGHQ) && !string.IsNullOrEmpty(projectInfo.ZLBZ))
            {
                GlobalSettings.isSave = true;
            }
            else
            {
                GlobalSettings.isSave = false;
            }

            FileFromXML tbGCListFile = XmlFileDeal.getFileFromXML("98");
            if (!string.IsNullOrEmpty(tbGCListFile.xmlFilePath) && File.Exists(tbGCListFile.xmlFilePath))
            {
                GlobalSettings.GCListFilePath = Path.Combine(workDir,
                    $"{GlobalSettings.projectDir}/resources/tb/{Path.GetFileNameWithoutExtension(tbGCListFile.xmlFilePath)}");
                GlobalSettings.haveTBGCList = true;
            }
            else
            {
                GlobalSettings.GCListFilePath = string.Empty;
                GlobalSettings.haveTBGCList = false;
            }

            FileFromXML tbGCListPdfFile = XmlFileDeal.getFileFromXML("99");
            // File.Exists returns false for a null or empty path. Entry "99" can therefore set
            // haveTBGCList to true but never clears a true set by entry "98".
            if (File.Exists(tbGCListPdfFile.xmlFilePath))
            {
                GlobalSettings.haveTBGCList = true;
            }

            List<FileFromXML> zbFiles = XmlFileDeal.GetMostFilesFromXML(2);
            // haveZBGCList is true when at least one file is returned for argument 2.
            GlobalSettings.haveZBGCList = zbFiles.Count > 0;
        }
        #endregion
    }
}
