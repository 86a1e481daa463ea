/*
 * Drives a three-step form in which two button handlers fill read-only inputs, and a confirm
 * handler then acts on those inputs. The file picker fills input_zbFile, and the certificate
 * reader fills input_tbCompany from the signing certificate. Confirm runs its checks in a fixed
 * order: inputs, clearing attributes, unpacking, project info, version, existing settings, then
 * the save dialog. Each failed step restores both buttons and returns. On success it copies the
 * file, records its path in GlobalSettings and calls NavigateToMainWindow, which derives further
 * GlobalSettings flags, saves them and swaps to a new MainWindow.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using AntdUI;
using CertificateLib;
using ZennoZa.Models;
using ZennoZa.Utils;
using Button = AntdUI.Button;
using Input = AntdUI.Input;
using Label = AntdUI.Label;
using Panel = AntdUI.Panel;

namespace ZennoZa.Views
{
    public class OpenFile : UserControl
    {
        // Utils
        private ThemeHelper themeHelper = new ThemeHelper();

        // 父窗体
        private Window window;

        // mainwindow
        private static MainWindow mainWindow;

        // 界面控件
        private Panel panel_openBox;
        private Label label_zb_title;
        private Label label_tb_title;
        private Input input_zbFile;
        private Input input_tbCompany;
        private Button btn_selectFile;
        private Button btn_readCA;
        private Button btn_sure;
        private Button btn_Cancel;

        // 证书数据
        private CertificateXClass SignCer = null; // 签名证书
        /// <summary>
        /// Filled together with SignCer on a successful read; only SignCer's FriendlyName is read
        /// in this class.
        /// </summary>
        private CertificateXClass EncCer = null; // 加密证书

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The label and button text set here run after InitializeComponent, so they replace the
        /// designer text for those two controls.
        /// </summary>
        public OpenFile(Window _window)
        {
            window = _window;
            InitializeComponent();
            themeHelper.SetRoundPanel(panel_openBox, 10);
            themeHelper.CenterPanel(window, panel_openBox, 0, -50);
            label_zb_title.Text = "招标文件：";
            btn_selectFile.Text = "选择招标文件";
        }

        // 选择招标文件
        private void btn_selectFile_Click(object sender, EventArgs e)
        {
            // 选取文件
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Title = "选择招标文件";
                // 接受: .egp (旧格式) 和 .zs (新格式)
                openFileDialog.Filter = "资格预审或招标文件|*.egp;*.zs";
                // Multiselect off means FileName always holds the single chosen path.
                openFileDialog.FilterIndex = 2;
                openFileDialog.Multiselect = false;

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // 检查文件扩展名
                    string extension = Path.GetExtension(openFileDialog.FileName)?.ToLowerInvariant();
                    // ToLowerInvariant lets ".ZS" or ".Egp" pass; a path with no extension gives
                    // an empty string and gets the warning.
                    if (extension == ".egp" || extension == ".zs")
                    {
                        // The chosen path is kept as it is, e.g. "bid%20doc.zs" stays
                        // "bid%20doc.zs"; this text is the path that confirm later opens and
                        // copies.
                        input_zbFile.Text = openFileDialog.FileName;
                    }
                    else
                    {
                        Modal.open(new Modal.Config(window, "错误提示", "请选择有效的招标文件（.egp 或 .zs）")
                        {
                            Icon = TType.Warn,
                            Padding = new Size(24, 20)
                        });
                    }
                }
            }
        }

        // 证书读取
        private void btn_readCA_Click(object sender, EventArgs e)
        {
            // The outer catch covers exceptions thrown by the Certificate constructor or its init
            // calls, which the inner checks cannot turn into messages.
            try
            {
                Certificate certificate = new Certificate();
                bool success = false;
                string errorMessage = string.Empty;

                // 检查CA组件和加密证书是否初始化成功
                if (!certificate.CAInit() || !certificate.InitEncCer())
                {
                    errorMessage = "CA组件初始化失败: " + certificate.message;
                }
                // 检查签名证书是否成功
                else if (!certificate.InitSignCer())
                {
                    errorMessage = "签名证书初始化失败: " + certificate.message;
                }
                else
                {
                    success = true;
                }

                // 只有在成功时才尝试读取证书
                if (success)
                {
                    // Any exception while fetching the certificates or reading FriendlyName is
                    // turned into a message, and success is reset so the modal below still shows.
                    try
                    {
                        // 使用多态方法获取证书（支持兼容CA和新SDK）
                        SignCer = certificate.GetSignCer;
                        EncCer = certificate.GetEncCer;

                        // Confirm checks only that this text is non-empty, so filling it is what
                        // unlocks the rest of the flow.
                        input_tbCompany.Text = SignCer.FriendlyName;
                    }
                    catch (Exception certEx)
                    {
                        errorMessage = "读取证书信息失败: " + certEx.Message;
                        success = false;
                    }
                }

                // One modal serves both the init failures and the read failure, and errorMessage
                // already names which step failed.
                if (!success)
                {
                    // 显示具体的错误信息
                    Modal.open(new Modal.Config(window, "错误提示",
                        errorMessage + "\n请检查证书、驱动程序是否正常或重新插拔证书！")
                    {
                        Icon = TType.Error,
                        Padding = new Size(24, 20)
                    });
                }
            }
            catch (Exception ex)
            {
                Modal.open(new Modal.Config(window, "错误提示",
                    "操作过程中发生异常: " + ex.Message + "\n请检查证书、驱动程序是否正常或重新插拔证书！")
                {
                    Icon = TType.Error,
                    Padding = new Size(24, 20)
                });
            }
        }

        // 确定
        private void btn_sure_Click(object sender, EventArgs e)
        {
            // 禁止操作
            btn_sure.Enabled = false;
            // Both buttons are disabled first so a second click cannot start a parallel run; every
            // early return below re-enables them, while the success path leaves them off because
            // the window is hidden.
            btn_Cancel.Enabled = false;

            if (String.IsNullOrEmpty(input_zbFile.Text))
            {
                ShowWarningModal("请选择有效招标文件或投标文件");
                btn_sure.Enabled = true;
                btn_Cancel.Enabled = true;
                return;
            }

            if (String.IsNullOrEmpty(input_tbCompany.Text))
            {
                ShowWarningModal("请插入CA锁并点击读取信息。");
                btn_sure.Enabled = true;
                btn_Cancel.Enabled = true;
                return;
            }

            // 先将文件设置为可读
            FileInfo file = new FileInfo(input_zbFile.Text);
            // Clears read-only and similar flags on the chosen file before it is unpacked and
            // later copied. A file moved, renamed or deleted since it was chosen fails here, and
            // the user is asked to choose again.
            try
            {
                file.Attributes = FileAttributes.Normal;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"报错：{ex}");
                ShowWarningModal("请选择有效招标文件或投标文件");
                btn_sure.Enabled = true;
                btn_Cancel.Enabled = true;
                return;
            }

            // 解压文件
            ResultInfo result = XmlFileDeal.ZBFileZip(input_zbFile.Text);

            // 解压的结果
            if (!result.result)
            {
                ShowWarningModal(result.message);
                btn_sure.Enabled = true;
                btn_Cancel.Enabled = true;
                return;
            }

            // 判断是否为有效文件
            ProjectInfo projectInfo = XmlFileDeal.getProjectInfo();
            // A null result after a successful unpack is the only sign here that the content is
            // not a usable tender document.
            if (projectInfo == null)
            {
                ShowWarningModal("请检查招标文件是否正确。");
                btn_sure.Enabled = true;
                btn_Cancel.Enabled = true;
                return;
            }

            // 检查客户端版本和招标文件版本之间的兼容性
            Version clientVersion = Assembly.GetExecutingAssembly().GetName().Version;
            // If ExeVersion does not parse, both version checks are skipped and the flow
            // continues.
            if (Version.TryParse(projectInfo.Version.ExeVersion, out Version zbGenVer))
            {
                Version clientComparableVersion = new Version(clientVersion.Major, clientVersion.Minor);
                if (zbGenVer > clientVersion)
                {
                    ShowWarningModal("当前客户端版本过低，请升级后重试！");
                    btn_sure.Enabled = true;
                    btn_Cancel.Enabled = true;
                    return;
                }
                if (zbGenVer < clientComparableVersion)
                {
                    // 如果招标文件版本小于客户端版本，则提示招标文件版本过低
                    ShowWarningModal("当前招标文件版本太低，请联系招标代理机构或重新下载");
                    btn_sure.Enabled = true;
                    btn_Cancel.Enabled = true;
                    return;
                }
            }

            // 检查是否已有之前保存的设置
            string tempDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"work\user");
            string savefile = Path.Combine(tempDir, GlobalSettings.projectDir, "settings.json");
            if (File.Exists(savefile))
            {
                // 已经存在此文件
                ShowWarningModal("当前招标文件不是初始招标文件，请重新下载招标文件！");
                btn_sure.Enabled = true;
                btn_Cancel.Enabled = true;
                return;
            }

            try
            {
                using (SaveFileDialog saveFileDialog = new SaveFileDialog())
                {
                    // 根据阶段判断文件格式
                    // isPhaseOne = true: .zsp
                    // isPhaseOne = false: .egpp
                    string fileExtension = GlobalSettings.isPhaseOne ? ".zsp" : ".egpp";
                    saveFileDialog.Title = "选择投标工程文件保存位置";
                    saveFileDialog.DefaultExt = fileExtension;
                    saveFileDialog.Filter = $"投标工程文件 (*{fileExtension})|*{fileExtension}";
                    // With AddExtension, typing "bid" saves as "bid.zsp" or "bid.egpp", depending
                    // on the phase.
                    saveFileDialog.AddExtension = true;

                    if (saveFileDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                    {
                        // 点击了确定
                        LogHelper.WriteLog("点击确认");
                        LogHelper.WriteLog($"文件地址: {saveFileDialog.FileName}");

                        // 复制得到的文件
                        string aimFilePath = saveFileDialog.FileName;
                        // The overwrite flag replaces any existing file at the chosen target
                        // instead of throwing.
                        File.Copy(input_zbFile.Text, aimFilePath, true);

                        // 对新文件也设置为可读
                        FileInfo newzb = new FileInfo(saveFileDialog.FileName);
                        // Gives the copy the same attribute reset as the source.
                        newzb.Attributes = FileAttributes.Normal;

                        // 设置全局配置地址
                        GlobalSettings.zbFilePath = saveFileDialog.FileName;

                        // 跳转到首页
                        NavigateToMainWindow();
                    }
                    else
                    {
                        // 点击了取消
                        btn_sure.Enabled = true;
                        btn_Cancel.Enabled = true;
                        LogHelper.WriteLog("点击取消");
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the dialog, copy or navigation are logged and shown, and the
                // buttons come back so the user can retry.
                btn_sure.Enabled = true;
                btn_Cancel.Enabled = true;
                LogHelper.WriteLog($"报错：{ex}");
                ShowWarningModal("操作过程中发生异常: " + ex.Message);
            }
        }

        // 展示弹窗
        private void ShowWarningModal(string message)
        {
            Modal.open(new Modal.Config(window, "温馨提示", message)
            {
                Icon = TType.Warn,
                Padding = new Size(24, 20)
            });
        }

        /// <summary>
        /// 跳转到主页
        /// </summary>
        private void NavigateToMainWindow()
        {
            // Without a parent window there is nothing to hide, so navigation is skipped entirely.
            if (window == null)
            {
                return;
            }

            string tempDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"work\user");

            // 载入配置文件
            SettingsHelper.LoadGlobalSettings();

            // 获取项目信息
            ProjectInfo projectInfo = XmlFileDeal.getProjectInfo();

            // 检查是否有投标工程文件
            string TBFilePath = XmlFileDeal.getFileFromXML("98").xmlFilePath;
            string bidFilePath = XmlFileDeal.getFileFromXML("4").xmlFilePath;
            // haveTBFile depends only on the "4" entry, and needs a non-empty path that exists on
            // disk.
            if (!String.IsNullOrEmpty(bidFilePath) && File.Exists(bidFilePath))
            {
                // 投标文件存在
                GlobalSettings.haveTBFile = true;
            }
            else
            {
                // 投标文件不存在
                GlobalSettings.haveTBFile = false;
            }

            // 检查是否需要保存文件功能
            if (!string.IsNullOrEmpty(projectInfo.JHGHQ) && !string.IsNullOrEmpty(projectInfo.ZLBZ))
            {
                // 都不为空则需要
                GlobalSettings.isSave = true;
            }
            else
            {
                // 有一个为空则不需要
                GlobalSettings.isSave = false;
            }

            // 对于之前已经下载过投标文件的用户来说需要检查有没有GCList
            if (!String.IsNullOrEmpty(TBFilePath) && File.Exists(TBFilePath))
            {
                // 存在投标文件GCList信息
                GlobalSettings.GCListFilePath =
                    Path.Combine(tempDir,
                        GlobalSettings.projectDir + @"/resources/tb/" +
                        Path.GetFileNameWithoutExtension(TBFilePath));

                GlobalSettings.haveTBGCList = true;
            }
            else
            {
                // 投标文件中不存在对应信息
                GlobalSettings.GCListFilePath = string.Empty;
                GlobalSettings.haveTBGCList = false;
            }

            // 检查走投标流程的项目中有没有清单信息
            FileFromXML tbFile99 = XmlFileDeal.getFileFromXML(@"99");
            // The value of haveTBGCList that reaches SaveGlobalSettings comes from this check,
            // whatever the branch above set; GCListFilePath keeps the branch's value.
            if (File.Exists(tbFile99.xmlFilePath))
            {
                GlobalSettings.haveTBGCList = true;
            }
            else
            {
                GlobalSettings.haveTBGCList = false;
            }

            // 检查走招标流程的项目中有没有清单信息
            var zbTbFile = XmlFileDeal.GetMostFilesFromXML(2);
            // Any result from GetMostFilesFromXML(2) counts; the entries themselves are not
            // inspected.
            if (zbTbFile.Count > 0)
            {
                GlobalSettings.haveZBGCList = true;
            }
            else
            {
                GlobalSettings.haveZBGCList = false;
            }

            // 招标编号重新获取一遍
            GlobalSettings.ZBBH = projectInfo.ZBBH;

            // 重新保存项目文件
            SettingsHelper.SaveGlobalSettings();

            // The new MainWindow replaces any instance held in the static field. The parent window
            // is hidden rather than closed, so it stays alive behind the main window.
            mainWindow = new MainWindow();
            mainWindow.Show();
            mainWindow.BringToFront();
            window.Hide();
        }

        // 取消按钮点击
        private void btn_Cancel_Click(object sender, EventArgs e)
        {
            if (window != null)
            {
                // Only a FirstWindow parent is handled; for any other window type, cancel does
                // nothing.
                if (window is FirstWindow)
                {
                    // The search is recursive (true), so panel_content is found even when it sits
                    // inside nested containers.
                    var panel_contents = window.Controls.Find("panel_content", true);

                    // 检查是否找到了符合条件的控件
                    if (panel_contents.Length > 0 && panel_contents[0] is Panel panelContent)
                    {
                        // 访问第一个找到的控件实例
                        // 清除此Panel中的所有子组件（记下它们，换页后释放）
                        Control[] removed = new Control[panelContent.Controls.Count];
                        panelContent.Controls.CopyTo(removed, 0);
                        panelContent.Controls.Clear();

                        // 然后添加新的HomePage实例到此Panel中
                        HomePage homePage = new HomePage(window);
                        // The HomePage gets the same parent window, so its own navigation can act
                        // on the same panel_content.
                        homePage.Dock = DockStyle.Fill;
                        panelContent.Controls.Add(homePage);

                        // 确保Panel变化后触发重绘
                        Application.DoEvents();
                        // DoEvents first processes pending messages from the control swap, so the
                        // refresh paints the new HomePage.
                        window.Refresh();

                        // 释放被移除的控件（包括本控件）
                        foreach (Control control in removed)
                        {
                            control.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Releases the designer container when one exists, then the base control's resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both inputs are created disabled, so their text comes only from the file picker and the
        /// certificate reader, never from typing. Layout stays suspended until every child is added
        /// and placed in the 860 by 420 panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel_openBox = new Panel();
            this.btn_Cancel = new Button();
            this.btn_sure = new Button();
            this.btn_readCA = new Button();
            this.btn_selectFile = new Button();
            this.input_tbCompany = new Input();
            this.input_zbFile = new Input();
            this.label_tb_title = new Label();
            this.label_zb_title = new Label();
            this.panel_openBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_openBox
            // 
            this.panel_openBox.Controls.Add(this.btn_Cancel);
            this.panel_openBox.Controls.Add(this.btn_sure);
            this.panel_openBox.Controls.Add(this.btn_readCA);
            this.panel_openBox.Controls.Add(this.btn_selectFile);
            this.panel_openBox.Controls.Add(this.input_tbCompany);
            this.panel_openBox.Controls.Add(this.input_zbFile);
            this.panel_openBox.Controls.Add(this.label_tb_title);
            this.panel_openBox.Controls.Add(this.label_zb_title);
            this.panel_openBox.Location = new Point(0, 0);
            this.panel_openBox.Margin = new Padding(3, 2, 3, 2);
            this.panel_openBox.Name = "panel_openBox";
            this.panel_openBox.Radius = 10;
            this.panel_openBox.Shadow = 5;
            this.panel_openBox.Size = new Size(860, 420);
            this.panel_openBox.TabIndex = 0;
            this.panel_openBox.Text = "panel1";
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.BorderWidth = 1F;
            this.btn_Cancel.Font = new Font("Microsoft YaHei UI", 12F);
            this.btn_Cancel.Location = new Point(456, 230);
            this.btn_Cancel.Margin = new Padding(3, 2, 3, 2);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new Size(142, 44);
            this.btn_Cancel.TabIndex = 7;
            this.btn_Cancel.Text = "取消";
            this.btn_Cancel.Click += new EventHandler(this.btn_Cancel_Click);
            // 
            // btn_sure
            // 
            this.btn_sure.Font = new Font("Microsoft YaHei UI", 12F);
            this.btn_sure.Location = new Point(245, 230);
            this.btn_sure.Margin = new Padding(3, 2, 3, 2);
            this.btn_sure.Name = "btn_sure";
            this.btn_sure.Size = new Size(142, 44);
            this.btn_sure.TabIndex = 6;
            this.btn_sure.Text = "确定";
            this.btn_sure.Type = TTypeMini.Primary;
            this.btn_sure.Click += new EventHandler(this.btn_sure_Click);
            // 
            // btn_readCA
            // 
            this.btn_readCA.BorderWidth = 1F;
            this.btn_readCA.Location = new Point(657, 135);
            this.btn_readCA.Margin = new Padding(3, 2, 3, 2);
            this.btn_readCA.Name = "btn_readCA";
            this.btn_readCA.Size = new Size(125, 40);
            this.btn_readCA.TabIndex = 5;
            this.btn_readCA.TabStop = false;
            this.btn_readCA.Text = "读取投标锁信息";
            this.btn_readCA.Click += new EventHandler(this.btn_readCA_Click);
            // 
            // btn_selectFile
            // 
            this.btn_selectFile.BorderWidth = 1F;
            this.btn_selectFile.Location = new Point(657, 66);
            this.btn_selectFile.Margin = new Padding(3, 2, 3, 2);
            this.btn_selectFile.Name = "btn_selectFile";
            this.btn_selectFile.Size = new Size(125, 40);
            this.btn_selectFile.TabIndex = 4;
            this.btn_selectFile.TabStop = false;
            this.btn_selectFile.Text = "选取招标文件";
            this.btn_selectFile.Click += new EventHandler(this.btn_selectFile_Click);
            // 
            // input_tbCompany
            // 
            this.input_tbCompany.Enabled = false;
            this.input_tbCompany.Location = new Point(194, 135);
            this.input_tbCompany.Margin = new Padding(3, 2, 3, 2);
            this.input_tbCompany.Name = "input_tbCompany";
            this.input_tbCompany.Size = new Size(440, 40);
            this.input_tbCompany.TabIndex = 3;
            // 
            // input_zbFile
            // 
            this.input_zbFile.Enabled = false;
            this.input_zbFile.Location = new Point(194, 66);
            this.input_zbFile.Margin = new Padding(3, 2, 3, 2);
            this.input_zbFile.Name = "input_zbFile";
            this.input_zbFile.Size = new Size(440, 40);
            this.input_zbFile.TabIndex = 2;
            // 
            // label_tb_title
            // 
            this.label_tb_title.BackColor = Color.Transparent;
            this.label_tb_title.Font = new Font("Microsoft YaHei UI", 12F);
            this.label_tb_title.Location = new Point(84, 141);
            this.label_tb_title.Margin = new Padding(3, 2, 3, 2);
            this.label_tb_title.Name = "label_tb_title";
            this.label_tb_title.Size = new Size(114, 25);
            this.label_tb_title.TabIndex = 1;
            this.label_tb_title.Text = "投标单位名称：";
            // 
            // label_zb_title
            // 
            this.label_zb_title.BackColor = Color.Transparent;
            this.label_zb_title.Font = new Font("Microsoft YaHei UI", 12F);
            this.label_zb_title.Location = new Point(116, 72);
            this.label_zb_title.Margin = new Padding(3, 2, 3, 2);
            this.label_zb_title.Name = "label_zb_title";
            this.label_zb_title.Size = new Size(82, 24);
            this.label_zb_title.TabIndex = 0;
            this.label_zb_title.Text = "招标文件：";
            // 
            // OpenFile
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.Controls.Add(this.panel_openBox);
            this.DoubleBuffered = true;
            this.Margin = new Padding(3, 2, 3, 2);
            this.Name = "OpenFile";
            this.Size = new Size(1646, 683);
            this.panel_openBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
