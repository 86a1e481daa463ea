/*
 * Dialog that takes a bidding or tender document package, unpacks it, loads settings, checks the
 * package version against the client and records the working file and project list paths in
 * GlobalSettings. documentType fixes the mode once in the constructor. A value of 1 selects
 * bidding texts and filters plus a save-as step that copies the package to a new tender file; any
 * other value treats the file as a tender document used where it is. On success it sets
 * DialogResult.OK and closes, so a caller can read the result. Each confirm clears GlobalSettings
 * first, so a failed attempt leaves the earlier project's settings cleared while the dialog stays
 * open with a message.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ZennoZa.Utils;

using AntdUI;

using Label = AntdUI.Label;
using Version = System.Version;
using ZennoZa.Models;

namespace ZennoZa
{
    /// <summary>
    /// An AntdUI Window with its own PageHeader title bar; ControlBox is off, so the user closes it
    /// through the buttons or the header.
    /// </summary>
    public class UploadForm : Window
    {
        /// <summary>
        /// TYPE_BIDDING_DOCUMENT
        /// </summary>
        private const int TYPE_BIDDING_DOCUMENT = 1;

        /// <summary>
        /// TYPE_TENDER_DOCUMENT
        /// </summary>
        private const int TYPE_TENDER_DOCUMENT = 0;

        /// <summary>
        /// BIDDING_DOC_TITLE
        /// </summary>
        private const string BIDDING_DOC_TITLE = "招标文件";

        /// <summary>
        /// TENDER_DOC_TITLE
        /// </summary>
        private const string TENDER_DOC_TITLE = "投标文件";
        /// <summary>
        /// BIDDING_DOC_FILTER
        /// </summary>
        private const string BIDDING_DOC_FILTER = "资格预审或招标文件|*.egp;*.zs";
        /// <summary>
        /// TENDER_DOC_FILTER
        /// </summary>
        private const string TENDER_DOC_FILTER = "投标文件|*.egpp;*.zsp";
        /// <summary>
        /// .egp
        /// </summary>
        private const string BIDDING_DOC_EXT_1 = ".egp";

        /// <summary>
        /// .zs
        /// </summary>
        private const string BIDDING_DOC_EXT_2 = ".zs";

        /// <summary>
        /// .egpp
        /// </summary>
        private const string TENDER_DOC_EXT_1 = ".egpp";

        /// <summary>
        /// .zsp
        /// </summary>
        private const string TENDER_DOC_EXT_2 = ".zsp";
        /// <summary>
        /// 获取工程清单的XML标识
        /// </summary>
        internal const string GC_LIST_XML_ID = "98";

        private readonly ThemeHelper _themeHelper;
        private AntList<FileListItem> _fileList;
        private FileListItem _selectedFile = null;
        /// <summary>
        /// _formTitle is static, so every instance shares the title of the most recently
        /// constructed UploadForm.
        /// </summary>
        private static MainWindow _mainWindow;
        private static string _formTitle;
        /// <summary>
        /// Root for per-project working folders; set in InitializeThemeAndConfig.
        /// </summary>
        private string _workDirectory;
        /// <summary>
        /// Read once from the system setting at construction.
        /// </summary>
        private bool _isLight = true;
        /// <summary>
        /// 文档类型 0:投标文件 1:招标文件
        /// </summary>
        private int _documentType = 0;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="formTitle">窗口标题</param>
        /// <param name="documentType">文档类型 (0:投标文件 1:招标文件)</param>
        public UploadForm(string formTitle, int documentType)
        {
            // Controls must exist before titlebar and the labels are set below.
            InitializeComponent();

            _formTitle = formTitle;
            _documentType = documentType;
            _themeHelper = new ThemeHelper();

            titlebar.Text = _formTitle;

            InitializeThemeAndConfig();
            // Only the value 1 gets bidding texts; any other value, not just 0, gets tender texts,
            // as in every other branch on _documentType.
            SetDocumentTypeUI(_documentType);
        }

        /// <summary>
        /// 初始化主题和配置
        /// </summary>
        private void InitializeThemeAndConfig()
        {
            _isLight = ThemeHelper.IsLightMode();
            ThemeHelper.SetColorMode(this, _isLight);
            // A global AntdUI setting, so it affects every later AntdUI message and modal in the
            // application, not only this form.
            AntdUI.Config.ShowInWindow = true;

            // Must match the path Program.SetupProjectListFile builds, or the two start paths
            // would store different list paths.
            _workDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "work\\user");
        }

        /// <summary>
        /// 设置文档类型相关的UI
        /// </summary>
        private void SetDocumentTypeUI(int documentType)
        {
            if (documentType == TYPE_BIDDING_DOCUMENT)
            {
                label_zb_title.Text = "招标文件：";
                btn_selectFile.Text = "选择招标文件";
            }
            else
            {
                label_zb_title.Text = "投标文件：";
                btn_selectFile.Text = "选择投标文件";
            }
        }

        /// <summary>
        /// 选择文件按钮点击事件处理
        /// </summary>
        private void btn_selectFile_Click(object sender, EventArgs e)
        {
            try
            {
                // The using block disposes the native dialog even when the extension check rejects
                // the choice.
                using (var openFileDialog = new OpenFileDialog())
                {
                    ConfigureFileDialog(openFileDialog);

                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        string selectedFile = openFileDialog.FileName;
                        // Rechecked because a name typed into the dialog can bypass the filter.
                        if (IsValidFileExtension(selectedFile))
                        {
                            // The path is kept as chosen; ProcessFileUpload later opens it.
                            input_zbFile.Text = selectedFile;
                        }
                        else
                        {
                            ShowInvalidFileExtensionError();
                        }
                    }
                }
            }
            catch (System.Security.SecurityException ex)
            {
                ShowErrorMessage("没有足够权限访问文件：" + ex.Message);
            }
            catch (Exception ex)
            {
                ShowErrorMessage("选择文件时发生错误：" + ex.Message);
            }
        }

        /// <summary>
        /// 配置文件选择对话框
        /// </summary>
        private void ConfigureFileDialog(OpenFileDialog dialog)
        {
            dialog.Title = _documentType == TYPE_BIDDING_DOCUMENT ?
                          "选择招标文件" : "选择投标文件";
            dialog.Filter = _documentType == TYPE_BIDDING_DOCUMENT ?
                           BIDDING_DOC_FILTER : TENDER_DOC_FILTER;
            // FilterIndex is 1-based, so this selects the only filter entry.
            dialog.FilterIndex = 1;
            dialog.Multiselect = false;
        }

        /// <summary>
        /// 验证文件扩展名是否有效
        /// </summary>
        private bool IsValidFileExtension(string filePath)
        {
            // A name without an extension gives an empty string and fails both comparisons;
            // lower-casing lets "X.EGP" pass.
            string ext = Path.GetExtension(filePath)?.ToLowerInvariant();

            if (_documentType == TYPE_BIDDING_DOCUMENT)
            {
                return ext == BIDDING_DOC_EXT_1 || ext == BIDDING_DOC_EXT_2;
            }
            else
            {
                return ext == TENDER_DOC_EXT_1 || ext == TENDER_DOC_EXT_2;
            }
        }

        /// <summary>
        /// 显示无效文件扩展名错误
        /// </summary>
        private void ShowInvalidFileExtensionError()
        {
            string fileTypeHint = (_documentType == TYPE_BIDDING_DOCUMENT) ?
                                "(.egp 或 .zs)" : "(.egpp 或 .zsp)";
            string docType = _documentType == TYPE_BIDDING_DOCUMENT ?
                           BIDDING_DOC_TITLE : TENDER_DOC_TITLE;

            ShowModalError($"请选择有效的{docType}{fileTypeHint}");
        }

        /// <summary>
        /// 显示模态错误对话框
        /// </summary>
        private void ShowModalError(string message)
        {
            // Warning modal for results that need acknowledging, while ShowErrorMessage gives a
            // toast that closes after 3 seconds.
            AntdUI.Modal.open(new AntdUI.Modal.Config(this, "错误提示", message)
            {
                Icon = TType.Warn,
                Padding = new Size(24, 20)
            });
        }

        /// <summary>
        /// 显示简单错误消息
        /// </summary>
        private void ShowErrorMessage(string message)
        {
            AntdUI.Message.error(this, message, null, 3);
        }

        /// <summary>
        /// 确定按钮点击事件处理
        /// </summary>
        private void btn_sure_Click(object sender, EventArgs e)
        {
            try
            {
                // input_zbFile is disabled, so its text only ever comes from btn_selectFile_Click.
                if (string.IsNullOrEmpty(input_zbFile.Text))
                {
                    ShowErrorMessage("请选择有效招标文件或投标文件");
                    return;
                }

                // Exceptions that ProcessFileUpload does not catch, such as ArgumentException, end
                // up in the toast below.
                ProcessFileUpload();
            }
            catch (Exception ex)
            {
                ShowErrorMessage("处理文件时发生错误：" + ex.Message);
            }
        }

        /// <summary>
        /// 处理文件上传逻辑
        /// </summary>
        private void ProcessFileUpload()
        {
            // 清理全局设置
            GlobalSettings.ClearAllSettings();

            string sourceFilePath = input_zbFile.Text;

            try
            {
                // Clears read-only so the package can be unpacked; a file removed since selection
                // throws FileNotFoundException, an IOException caught below.
                File.SetAttributes(sourceFilePath, FileAttributes.Normal);

                var zipResult = XmlFileDeal.ZBFileZip(sourceFilePath);
                // On failure the dialog stays open with the ResultInfo message, and GlobalSettings
                // is already cleared.
                if (!zipResult.result)
                {
                    ShowErrorMessage(zipResult.message);
                    return;
                }

                // Loaded after unpacking, the same order as Program.RunMainWindowWithFile.
                SettingsHelper.LoadGlobalSettings();

                if (!ValidateProjectInfo())
                    return;

                // Always true for tender documents; for bidding documents it is false when the
                // user cancels the save dialog.
                if (!HandleFileSave(sourceFilePath))
                    return;

                // Settings are saved only after the version check and the save step have both
                // passed.
                ConfigureWorkDirectory();
                SettingsHelper.SaveGlobalSettings();

                // Setting DialogResult makes a modal caller's ShowDialog return OK.
                this.DialogResult = DialogResult.OK;
                this.Close();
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
        /// 验证项目信息和版本
        /// </summary>
        private bool ValidateProjectInfo()
        {
            // A null result means the unpacked content had no readable project info.
            var projectInfo = XmlFileDeal.getProjectInfo();
            if (projectInfo == null)
            {
                ShowModalError("请检查招标文件是否正确");
                return false;
            }

            return ValidateVersionInfo(projectInfo);
        }

        /// <summary>
        /// 验证版本信息
        /// </summary>
        private bool ValidateVersionInfo(ProjectInfo projectInfo)
        {
            Version currentVersion = Assembly.GetExecutingAssembly().GetName().Version;

            // An ExeVersion that does not parse skips both checks and the file is accepted.
            if (System.Version.TryParse(projectInfo.Version.ExeVersion, out var requiredVersion))
            {
                if (requiredVersion > currentVersion)
                {
                    ShowModalError("当前客户端版本过低，请升级后重试！");
                    return false;
                }

                var minAcceptableVersion = new Version(
                    currentVersion.Major,
                    currentVersion.Minor);

                if (requiredVersion < minAcceptableVersion)
                {
                    ShowModalError("当前招标文件版本太低，请联系招标代理机构或重新下载!");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 处理文件保存逻辑
        /// </summary>
        private bool HandleFileSave(string sourceFilePath)
        {
            // Only bidding documents are copied; a tender document is worked on at its chosen
            // path.
            if (_documentType == TYPE_BIDDING_DOCUMENT)
            {
                return SaveBiddingDocument(sourceFilePath);
            }

            GlobalSettings.zbFilePath = sourceFilePath;
            return true;
        }

        /// <summary>
        /// 保存招标文件
        /// </summary>
        private bool SaveBiddingDocument(string sourceFilePath)
        {
            using (var saveFileDialog = new SaveFileDialog())
            {
                // Phase one gives .zsp, any other case gives .egpp.
                string fileExt = GlobalSettings.isPhaseOne ?
                                TENDER_DOC_EXT_2 : TENDER_DOC_EXT_1;

                saveFileDialog.Title = "选择投标工程文件保存位置";
                saveFileDialog.DefaultExt = fileExt;
                saveFileDialog.Filter = $"投标工程文件 (*{fileExt})|*{fileExt}";
                saveFileDialog.AddExtension = true;

                if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    string destFilePath = saveFileDialog.FileName;
                    // Overwrites an existing target, which the save dialog asks the user to
                    // confirm by default.
                    File.Copy(sourceFilePath, destFilePath, true);
                    // Cleared so the copy can be written to later.
                    File.SetAttributes(destFilePath, FileAttributes.Normal);
                    // From here on the copy, not the selected package, is the working file.
                    GlobalSettings.zbFilePath = destFilePath;
                    return true;
                }
            }

            // Cancelling returns false; the dialog stays open with settings loaded but not saved.
            return false;
        }

        /// <summary>
        /// 配置工作目录
        /// </summary>
        private void ConfigureWorkDirectory()
        {
            var gcListFileInfo = XmlFileDeal.getFileFromXML(GC_LIST_XML_ID);
            // Null-safe lookup; a missing entry or file clears both settings.
            string gcListFilePath = gcListFileInfo?.xmlFilePath;

            if (!string.IsNullOrEmpty(gcListFilePath) && File.Exists(gcListFilePath))
            {
                string projectListFile = Path.Combine(
                    _workDirectory,
                    $"{GlobalSettings.projectDir}/resources/tb/{Path.GetFileNameWithoutExtension(gcListFilePath)}");

                GlobalSettings.GCListFilePath = projectListFile;
                GlobalSettings.haveTBGCList = true;
            }
            else
            {
                GlobalSettings.GCListFilePath = string.Empty;
                GlobalSettings.haveTBGCList = false;
            }
        }

        /// <summary>
        /// Closes without setting DialogResult, so a modal caller sees Cancel.
        /// </summary>
        private void btn_Cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; the constructor replaces the label, button and title texts set here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UploadForm));
            titlebar = new AntdUI.PageHeader();
            panel_content = new AntdUI.Panel();
            btn_Cancel = new AntdUI.Button();
            btn_sure = new AntdUI.Button();
            btn_selectFile = new AntdUI.Button();
            input_zbFile = new AntdUI.Input();
            label_zb_title = new AntdUI.Label();
            panel_content.SuspendLayout();
            this.SuspendLayout();
            // 
            // titlebar
            // 
            titlebar.DividerShow = true;
            titlebar.Dock = DockStyle.Top;
            titlebar.Font = new Font("Microsoft YaHei UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            titlebar.Location = new Point(0, 0);
            titlebar.Margin = new Padding(72, 36, 72, 36);
            titlebar.Name = "titlebar";
            titlebar.ShowButton = true;
            titlebar.ShowIcon = true;
            titlebar.Size = new Size(997, 39);
            titlebar.SubText = "";
            titlebar.TabIndex = 0;
            titlebar.Text = "新建";
            // 
            // panel_content
            // 
            panel_content.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panel_content.Back = Color.Transparent;
            panel_content.BackColor = Color.White;
            panel_content.Controls.Add(btn_Cancel);
            panel_content.Controls.Add(btn_sure);
            panel_content.Controls.Add(btn_selectFile);
            panel_content.Controls.Add(input_zbFile);
            panel_content.Controls.Add(label_zb_title);
            panel_content.Location = new Point(0, 42);
            panel_content.Margin = new Padding(72, 36, 72, 36);
            panel_content.Name = "panel_content";
            panel_content.Size = new Size(1000, 357);
            panel_content.TabIndex = 3;
            panel_content.Text = "panel1";
            // 
            // btn_Cancel
            // 
            btn_Cancel.BorderWidth = 1F;
            btn_Cancel.Font = new Font("Microsoft YaHei UI", 12F);
            btn_Cancel.Location = new Point(514, 171);
            btn_Cancel.Margin = new Padding(4, 3, 4, 3);
            btn_Cancel.Name = "btn_Cancel";
            btn_Cancel.Size = new Size(188, 57);
            btn_Cancel.TabIndex = 12;
            btn_Cancel.Text = "取消";
            btn_Cancel.Click += new EventHandler(btn_Cancel_Click);
            // 
            // btn_sure
            // 
            btn_sure.Font = new Font("Microsoft YaHei UI", 12F);
            btn_sure.Location = new Point(297, 171);
            btn_sure.Margin = new Padding(4, 3, 4, 3);
            btn_sure.Name = "btn_sure";
            btn_sure.Size = new Size(188, 57);
            btn_sure.TabIndex = 11;
            btn_sure.Text = "确定";
            btn_sure.Type = AntdUI.TTypeMini.Primary;
            btn_sure.Click += new EventHandler(btn_sure_Click);
            // 
            // btn_selectFile
            // 
            btn_selectFile.BorderWidth = 1F;
            btn_selectFile.Location = new Point(759, 70);
            btn_selectFile.Margin = new Padding(4, 3, 4, 3);
            btn_selectFile.Name = "btn_selectFile";
            btn_selectFile.Size = new Size(188, 60);
            btn_selectFile.TabIndex = 10;
            btn_selectFile.Text = "选取招标文件";
            btn_selectFile.Click += new EventHandler(btn_selectFile_Click);
            // 
            // input_zbFile
            // 
            input_zbFile.Enabled = false;
            input_zbFile.Location = new Point(136, 70);
            input_zbFile.Margin = new Padding(4, 3, 4, 3);
            input_zbFile.Name = "input_zbFile";
            input_zbFile.Size = new Size(600, 60);
            input_zbFile.TabIndex = 9;
            // 
            // label_zb_title
            // 
            label_zb_title.BackColor = Color.Transparent;
            label_zb_title.Font = new Font("Microsoft YaHei UI", 12F);
            label_zb_title.Location = new Point(20, 80);
            label_zb_title.Margin = new Padding(4, 3, 4, 3);
            label_zb_title.Name = "label_zb_title";
            label_zb_title.Size = new Size(123, 36);
            label_zb_title.TabIndex = 8;
            label_zb_title.Text = "招标文件：";
            // 
            // UploadForm
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.ClientSize = new Size(997, 392);
            this.ControlBox = false;
            this.Controls.Add(panel_content);
            this.Controls.Add(titlebar);
            this.Font = new Font("Microsoft YaHei UI", 11F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(72, 36, 72, 36);
            this.Name = "UploadForm";
            this.Resizable = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "新建";
            panel_content.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private AntdUI.PageHeader titlebar;
        private AntdUI.Label label2;
        private AntdUI.Panel panel_content;
        private AntdUI.Button btn_Cancel;
        private AntdUI.Button btn_sure;
        private AntdUI.Button btn_selectFile;
        private AntdUI.Input input_zbFile;
        private AntdUI.Label label_zb_title;

    }
}
