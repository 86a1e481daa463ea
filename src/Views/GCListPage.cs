/*
 * Manages a page with two states: an upload area (a button and a drop target) and a file view with
 * a PDF preview. Both the file dialog and a drag-and-drop push the chosen file through the same
 * XmlFileDeal chain: register it under key "98", run GCListFileZip and ExcelToPDF, read the PDF
 * path back under key "99", show a PdfPreview, then parse the "HZB" rows into an amount string and
 * write it with EditTBFileXML. GlobalSettings flags are changed at each stage and persisted with
 * SettingsHelper.SaveGlobalSettings. The main window's menu is reloaded after them. Layout scales
 * every designer control from its captured original geometry and then overrides key panels with
 * sizes derived from the current control size.
 */
using AntdUI;
using CefSharp;
using ZennoZa.Models;
using ZennoZa.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Window = AntdUI.Window;

namespace ZennoZa.Views
{
    public partial class GCListPage : UserControl
    {
        public static string workDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "work\\user");
        #region 变量定义
        private Window window;
        /// <summary>
        /// Static, so every instance shares it; it holds the full path of the most recent file
        /// taken through the dialog or a drop, and the removal paths pass it to UpOrDeleteFile, so
        /// before any upload in this process it is still the empty initial value.
        /// </summary>
        public static string _FileName = "";

        private static MainWindow mainWindow = null;

        /// <summary>
        /// Together with y, the control's size right after InitializeComponent; every later rescale
        /// divides the current size by these, so they must stay the baseline and are never updated.
        /// </summary>
        private readonly float x;//当前窗体宽度
        private readonly float y;//当前窗体高度
        #endregion
        /// <summary>
        /// The order here matters: x and y and the Tag snapshot from setTag must exist before the
        /// first UpdateContentBoxSize, because the scaling divides by x and y and reads each
        /// control's Tag.
        /// </summary>
        public GCListPage(Window _window)
        {
            window = _window;
            InitializeComponent();
            panel_FileTitle.Visible = false;
            panel_FileBox.Visible = false;
            panel_FileUp.Visible = true;
            label_title.Text = GlobalSettings.XMMC;
            // Any resize raised inside InitializeComponent runs before this, while x is 0 and no
            // control has a Tag yet, so that early pass scales nothing.
            x = this.Width;
            y = this.Height;
            setTag(this);
            UpdateContentBoxSize();

            // 添加Handle创建完成事件处理
            this.HandleCreated += GCListPage_HandleCreated;
        }

        /// <summary>
        /// Handle创建完成后加载数据
        /// </summary>
        private void GCListPage_HandleCreated(object sender, EventArgs e)
        {
            // 移除事件处理器，避免重复调用
            this.HandleCreated -= GCListPage_HandleCreated;

            // Loading waits for the handle so the preview and any modal have a live window; the
            // handler unsubscribes itself first so a later handle recreation does not reload the
            // file a second time.
            UpdateContentBoxSize();
            loadGCListFile();
        }


        /// <summary>
        /// Runs proportional scaling first through ReWinformLayout and then sets explicit sizes and
        /// positions; because the explicit assignments come later, they win over the scaled values
        /// for the panels they touch.
        /// </summary>
        private void UpdateContentBoxSize()
        {


            panel_contentBox.Location = new Point(0, 0);
            panel_GCListFile.Location = new System.Drawing.Point((int)(7 * Config.Dpi), (int)((panel_topBox.Height + panel_topBox.Location.Y) * Config.Dpi));
            panel_FileBox.Location = new System.Drawing.Point((int)(7 * Config.Dpi), 0);

            if (AntdUI.Config.Dpi > 1)
            {
                panel_FileUpBox.Location = new System.Drawing.Point((int)(110 * Config.Dpi), (int)(10 * Config.Dpi));
            }
            panel_line.Location = new Point(0, panel_line.Location.Y);
            // 计算 panel_Content 的可用高度
            ReWinformLayout();
            panel_contentBox.Width = this.Width - (int)(6 * AntdUI.Config.Dpi);
            panel_contentBox.Height = this.Height - (int)(25 * Config.Dpi); // 减去工具栏高度
            panel_topBox.Width = panel_contentBox.Width;
            panel_line.Width = panel_topBox.Width;

            panel_GCListFile.Width = panel_contentBox.Width - (int)(15 * Config.Dpi);
            // The top strip's bottom edge times Dpi is removed from the content height; with
            // panel_topBox 158 high at Y 7 and Dpi 1, 165 pixels are subtracted.
            panel_GCListFile.Height = panel_contentBox.Height - (int)((panel_topBox.Height + panel_topBox.Location.Y) * Config.Dpi);


            panel_FileTitle.Width = panel_GCListFile.Width - (int)(15 * Config.Dpi);
            panel_FileTitle.Width = panel_GCListFile.Width - (int)(20 * Config.Dpi);

            panel_FileBox.Width = panel_GCListFile.Width - (int)(5 * Config.Dpi);
            panel_FileBox.Height = panel_GCListFile.Height - (int)(10 * Config.Dpi);


            // The upload box takes two thirds of the list panel in each direction, e.g. 2475 by
            // 1200 gives 1650 by 800 after integer division.
            panel_FileUpBox.Width = panel_GCListFile.Width - panel_GCListFile.Width / 3;
            panel_FileUpBox.Height = panel_GCListFile.Height - panel_GCListFile.Height / 3;
            panel_FileUp.Width = panel_FileUpBox.Width;
            panel_FileUp.Height = panel_FileUpBox.Height - btn_Upload.Height - (int)(20 * AntdUI.Config.Dpi);
            // Centres the upload box, then nudges it left by 7 and up by 50 scaled pixels; for
            // 2475 by 1200 against 1650 by 800 at Dpi 1 this gives (412 - 7, 200 - 50) = (405,
            // 150).
            panel_FileUpBox.Location = new Point((panel_GCListFile.Width - panel_FileUpBox.Width) / 2 - (int)(7 * Config.Dpi), (panel_GCListFile.Height - panel_FileUpBox.Height) / 2 - (int)(50 * AntdUI.Config.Dpi));
            image3D1.Location = new Point((panel_FileUp.Width - image3D1.Width) / 2, (panel_FileUp.Height - image3D1.Height) / 2);
            lb_tips.Location = new Point((panel_FileUp.Width - lb_tips.Width) / 2, (panel_FileUp.Height - image3D1.Height) / 2 + image3D1.Height + (int)(10 * AntdUI.Config.Dpi));
            btn_Upload.Location = new Point((panel_FileUp.Width - btn_Upload.Width) / 2, panel_FileUp.Location.Y + panel_FileUp.Height + (int)(20 * AntdUI.Config.Dpi));

        }

        /// <summary>
        /// Recursively records each child's designer geometry once, so later rescales always start
        /// from the originals and repeated resizing does not compound rounding.
        /// </summary>
        private void setTag(Control cons)
        {
            foreach (Control con in cons.Controls)
            {
                // Five fields in fixed order: width, height, left, top, font size; setControls
                // reads them back by these positions.
                con.Tag = con.Width + ";" + con.Height + ";" + con.Left + ";" + con.Top + ";" + con.Font.Size;
                if (con.Controls.Count > 0)
                    setTag(con);
            }
        }
        /// <summary>
        /// Applies the two ratios to every tagged control: widths and lefts use newx, heights, tops
        /// and font size use newy. A control whose Tag is null is skipped together with all its
        /// children, so anything added after setTag, such as the preview, is left alone.
        /// </summary>
        private void setControls(float newx, float newy, Control cons)
        {
            //遍历窗体中的控件，重新设置控件的值
            foreach (Control con in cons.Controls)
            {
                //获取控件的Tag属性值，并分割后存储字符串数组
                if (con.Tag != null)
                {
                    // Split and Convert.ToSingle use the current culture, as did the string
                    // concatenation in setTag, so the round trip holds as long as the culture does
                    // not change between the two.
                    string[] mytag = con.Tag.ToString().Split(';');
                    //根据窗体缩放的比例确定控件的值
                    con.Width = Convert.ToInt32(Convert.ToSingle(mytag[0]) * newx);//宽度
                    con.Height = Convert.ToInt32(Convert.ToSingle(mytag[1]) * newy);//高度
                    con.Left = Convert.ToInt32(Convert.ToSingle(mytag[2]) * newx);//左边距
                    con.Top = Convert.ToInt32(Convert.ToSingle(mytag[3]) * newy);//顶边距
                    // Font size follows the vertical ratio only; e.g. a 12-point font at newy 0.9
                    // becomes 10.8, and a non-positive result keeps the old font.
                    float currentSize = Convert.ToSingle(mytag[4]) * newy;//字体大小
                    if (currentSize > 0)
                        con.Font = new Font(con.Font.Name, currentSize, con.Font.Style, con.Font.Unit);
                    con.Focus();
                    if (con.Controls.Count > 0)
                        setControls(newx, newy, con);
                }
            }
        }

        /// <summary>
        /// Computes the ratios of current to baseline size, each with a floor: 0.9 when Dpi is
        /// between 1 and 1.5, otherwise 0.8. With the designer width 2520 shrunk to 2016, the ratio
        /// is 0.8; at Dpi 1.25 it is raised to 0.9, at Dpi 1 it stays 0.8.
        /// </summary>
        private void ReWinformLayout()
        {
            float newx = 0f;
            float newy = 0f;
            if (Config.Dpi > 1f && Config.Dpi < 1.5f)
            {
                // 外部缩放
                newx = Math.Max(0.9f, (this.Width) / x);
                newy = Math.Max(0.9f, (this.Height) / y);
            }
            else if (Config.Dpi >= 1.5f)
            {
                newx = Math.Max(0.8f, (this.Width) / x);
                newy = Math.Max(0.8f, (this.Height) / y);
            }
            else
            {
                newx = Math.Max(0.8f, (this.Width) / x);
                newy = Math.Max(0.8f, (this.Height) / y);
            }

            // Starts at this control, so every tagged descendant in the page is rescaled on each
            // call.
            setControls(newx, newy, this);

        }
        #region 方法
        /// <summary>
        /// Runs the dialog flow on the thread that owns the handle, using Invoke when called from
        /// elsewhere; only errors escaping that marshalling reach this catch, since the dialog flow
        /// catches its own.
        /// </summary>
        private void btn_Upload_Click(object sender, EventArgs e)
        {
            try
            {
                // 确保在UI线程中执行
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() => ShowOpenFileDialog()));
                }
                else
                {
                    ShowOpenFileDialog();
                }
            }
            catch (Exception ex)
            {
                AntdUI.Message.error(window, ex.Message,null,3);
            }
        }
        /// <summary>
        /// Drives the whole upload synchronously on the UI thread: each XmlFileDeal step must
        /// succeed before the next runs, and a small progress window is refreshed between steps by
        /// pumping messages.
        /// </summary>
        private void ShowOpenFileDialog()
        {
            try
            {
                using (var openFileDialog = new OpenFileDialog())
                {
                    openFileDialog.Title = "选择投标工程量清单文件";
                    openFileDialog.Filter = "投标工程量清单|*.GWTB";
                    openFileDialog.FilterIndex = 1;
                    openFileDialog.Multiselect = false;

                    // 确保对话框在正确的线程中显示
                    if (this.Handle == IntPtr.Zero)
                    {
                        this.CreateControl();
                    }

                    // The extension is checked again in lower case even though the filter offers
                    // only .GWTB, since the dialog still lets the user type any file name.
                    if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        var extension = System.IO.Path.GetExtension(openFileDialog.FileName)?.ToLowerInvariant();
                        if (extension == ".gwtb")  // 压缩包
                        {
                            // 创建进度条对话框
                            using (var progressForm = new Form())
                            {
                                progressForm.Text = "文件正在上传...";
                                progressForm.Size = new Size(400, 120);
                                progressForm.StartPosition = FormStartPosition.CenterScreen;
                                progressForm.FormBorderStyle = FormBorderStyle.FixedDialog;
                                progressForm.ControlBox = false;
                                progressForm.ShowInTaskbar = false;

                                // The bar runs from 0 to 100; the flow sets it to 20, 60, 98 and
                                // 100 at fixed stages rather than from measured progress.
                                var progressBar = new ProgressBar
                                {
                                    Dock = System.Windows.Forms.DockStyle.Top,
                                    Margin = new Padding(15, 3, 15, 3),
                                    Height = 30,
                                    Minimum = 0,
                                    Maximum = 100,
                                    Value = 0,
                                    Style = ProgressBarStyle.Continuous
                                };

                                progressForm.Controls.Add(progressBar);
                                // Shown modeless with this page as owner, so the code below keeps
                                // running; the using block disposes it on every exit path,
                                // including the early returns.
                                progressForm.Show(this);

                                panel_FileUpBox.Visible = false;
                                panel_FileTitle.Visible = true;
                                panel_FileBox.Visible = true;
                                lb_FileName.Text = openFileDialog.SafeFileName;
                                _FileName = openFileDialog.FileName;
                                // Resets the chosen file's attributes to Normal before it is
                                // handed on; a failure here, such as a missing file, lands in the
                                // outer catch as an error message.
                                System.IO.File.SetAttributes(openFileDialog.FileName, FileAttributes.Normal);
                                // Mode 1 with key "98" registers the file; a false result shows an
                                // error modal and stops before any conversion.
                                bool result = XmlFileDeal.UpOrDeleteFile(openFileDialog.FileName, "98", 1);
                                if (!result)
                                {
                                    AntdUI.Modal.open(new AntdUI.Modal.Config(window, "提示", "投标投标工程量清单上传失败")
                                    { Icon = TType.Error, Padding = new Size(24, 20) });
                                    progressForm.Close();
                                    return;
                                }
                                // The stored path under "98" is read back rather than using the
                                // dialog path, so the later steps work on whatever path
                                // UpOrDeleteFile recorded.
                                var xmlFileInfo = XmlFileDeal.getFileFromXML("98");
                                string xmlPath = xmlFileInfo.xmlFilePath;
                                if (!string.IsNullOrEmpty(xmlPath))
                                {
                                    // 获取工程量清单文件PDF地址
                                    var unzipResult = XmlFileDeal.GCListFileZip(xmlPath);

                                    // An empty "98" path or a false result here ends the flow with
                                    // no message; the using block then closes the progress window.
                                    if (unzipResult.result)
                                    {
                                        // The work runs on the UI thread, so BeginInvoke only
                                        // queues the update; Application.DoEvents lets the queued
                                        // update and repaint run before the next blocking step.
                                        progressForm.BeginInvoke(new Action(() =>
                                        {
                                            progressBar.Value = 20;
                                            progressForm.Refresh();
                                        }));
                                        Application.DoEvents();

                                        // When this step fails, the else branch below rolls back
                                        // the upload; when it succeeds, the PDF path is read from
                                        // the "99" entry next.
                                        var convertResult = XmlFileDeal.ExcelToPDF();
                                        if (convertResult.result)
                                        {
                                            progressForm.BeginInvoke(new Action(() =>
                                            {
                                                progressBar.Value = 60;
                                                progressForm.Refresh();
                                            }));
                                            Application.DoEvents();
                                            // 判断PDF文件受否存在 
                                            var xmlFileInfoUp = XmlFileDeal.getFileFromXML("99");
                                            // The preview and all bookkeeping depend on this path
                                            // being non-empty; otherwise the flow ends without a
                                            // message.
                                            string pdfPath = xmlFileInfoUp.xmlFilePath;
                                            if (!string.IsNullOrEmpty(pdfPath))
                                            {
                                                // 记录有工程量清单
                                                GlobalSettings.haveTBGCList = true;
                                                // haveTBGCList is persisted before the menu reload
                                                // so LoadMenu sees the new state.
                                                SettingsHelper.SaveGlobalSettings();

                                                (window as MainWindow)?.LoadMenu("");
                                                // 如果已经有加载控件，先移除并释放资源
                                                if (panel_FileBox.Controls.Count > 0)
                                                {
                                                    // Removes only the first PdfPreview and cleans up
                                                    // its browser resources; the loop breaks right after
                                                    // Remove because the collection has just changed,
                                                    // and Clear then drops any remaining children
                                                    // without that cleanup.
                                                    foreach (Control control in panel_FileBox.Controls)
                                                    {
                                                        if (control is PdfPreview oldPreview)
                                                        {
                                                            panel_FileBox.Controls.Remove(oldPreview);
                                                            oldPreview.CleanupBrowserResources();
                                                            Thread.Sleep(50);
                                                            break;
                                                        }
                                                    }
                                                    panel_FileBox.Controls.Clear();
                                                }

                                                // 创建新的PDF预览控件并添加到panel中
                                                int panelWidth = 0;
                                                int panelHeight = 0;
                                                // The preview is sized from panel_FileBox minus
                                                // scaled margins; at Dpi 1.5 a 2460 by 1113 panel
                                                // gives 2453 by 1068, since (int)7.5 is 7.
                                                panelWidth = panel_FileBox.Width - (int)(5 * Config.Dpi);
                                                panelHeight = panel_FileBox.Height - (int)(30 * Config.Dpi);
                                                var pdfPreview = new PdfPreview(window, pdfPath, 3, true) { Width = panelWidth, Height = panelHeight };
                                                panel_FileBox.Controls.Add(pdfPreview);
                                                progressForm.BeginInvoke(new Action(() =>
                                                {
                                                    progressBar.Value = 98;
                                                    progressForm.Refresh();
                                                }));
                                                Application.DoEvents();
                                                // The progress window is closed after a 500 ms
                                                // pause, before the price data is read, so the 100
                                                // step below is skipped for the closed window.
                                                Thread.Sleep(500);

                                                progressForm.Close();

                                                // 取出工程工程量清单．价格进行保存
                                                var priceData = XmlFileDeal.GetDataFromXML(GlobalSettings.GCListFilePath, "工程信息及汇总", "HZB");
                                                // An empty result skips price saving entirely, and
                                                // the upload is still logged as successful below.
                                                if (!string.IsNullOrEmpty(priceData))
                                                {
                                                    try
                                                    {
                                                        // Comments in the JSON are skipped and trailing
                                                        // commas are accepted, so slightly loose JSON from
                                                        // GetDataFromXML still parses.
                                                        var options = new JsonSerializerOptions
                                                        {
                                                            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                                                            ReadCommentHandling = JsonCommentHandling.Skip,
                                                            AllowTrailingCommas = true
                                                        };
                                                        // Each row must map names to string values;
                                                        // System.Text.Json does not turn numbers into
                                                        // strings by default, so a numeric je throws and
                                                        // ends up in the catch below.
                                                        var data = JsonSerializer.Deserialize<List<Dictionary<string, string>>>(priceData, options);
                                                        if (data != null && data.Count > 0)
                                                        {
                                                            // Joins every je value with a trailing comma in row
                                                            // order and skips rows without je; e.g. rows {je:
                                                            // 100.50}, {mc: x}, {je: 20} give "100.50,20,". With
                                                            // no je at all the empty string is written.
                                                            string sum = "";
                                                            // 遍历JSON数据，获取所有jsonData对象中的je属性
                                                            foreach (var item in data)
                                                            {
                                                                if (item.ContainsKey("je"))
                                                                {
                                                                    sum += item["je"] + ",";
                                                                }
                                                            }
                                                            // The stored JHGHQ and ZLBZ are read back and passed
                                                            // through unchanged, so only the amount string is
                                                            // replaced.
                                                            ProjectInfo tbInfo = XmlFileDeal.getProjectInfo();
                                                            var sumResult = XmlFileDeal.EditTBFileXML(tbInfo.JHGHQ, tbInfo.ZLBZ, sum);
                                                            if (sumResult)
                                                            {
                                                                // isSave ends up true only when JHGHQ and ZLBZ are
                                                                // non-empty and the joined amount string holds an
                                                                // amount other than "0" or "0.00", and it is
                                                                // persisted right after.
                                                                if (IsBidDataComplete(tbInfo, sum))
                                                                {
                                                                    GlobalSettings.isSave = true;
                                                                }
                                                                else
                                                                {
                                                                    GlobalSettings.isSave = false;
                                                                }
                                                                SettingsHelper.SaveGlobalSettings();

                                                                // 在后台线程加载
                                                                if (window is MainWindow mainWindow)
                                                                {
                                                                    mainWindow.BtnEnable();
                                                                    // The second menu reload is delayed 150 ms on a pool
                                                                    // thread and then marshalled back with Invoke, so it
                                                                    // runs on the UI thread after this handler has
                                                                    // returned.
                                                                    Task.Run(() =>
                                                                    {
                                                                        Thread.Sleep(150);
                                                                        mainWindow.Invoke(new MethodInvoker(() =>
                                                                        {
                                                                            mainWindow.LoadMenu("");
                                                                        }));
                                                                    });
                                                                }
                                                                LogHelper.WriteProjectLog(GlobalSettings.ZBBH, GlobalSettings.GYSBH, "成功保存投标工程量清单信息，计划供货期：" + tbInfo.JHGHQ + ",质量标准：" + tbInfo.ZLBZ + ",清单报价：" + sum);
                                                            }
                                                        }
                                                        // Reached only when parsing succeeded, whether or
                                                        // not any rows were present; a closed progress
                                                        // window has no handle to update.
                                                        if (progressForm.IsHandleCreated)
                                                        {
                                                            progressForm.BeginInvoke(new Action(() =>
                                                            {
                                                                progressBar.Value = 100;
                                                                progressForm.Refresh();
                                                            }));
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        // A parse or save failure is only written to the
                                                        // log; the preview is still shown and the upload is
                                                        // still logged below.
                                                        progressForm.Close();
                                                        LogHelper.WriteLog($"解析工程量清单价格数据失败: {ex.Message}");
                                                    }
                                                }

                                                // Logs the user's original path, not the path stored
                                                // under "98".
                                                progressForm.Close();
                                                LogHelper.WriteProjectLog(GlobalSettings.ZBBH, GlobalSettings.GYSBH, "成功上传投标工程量清单，原文件地址：" + openFileDialog.FileName);
                                            }
                                        }
                                        else
                                        {
                                            // Rollback when this conversion step fails: the
                                            // GCListFilePath directory is deleted recursively,
                                            // both the "98" and "99" entries go through mode 2,
                                            // and haveTBGCList is cleared, saved and shown in the
                                            // menu.
                                            AntdUI.Modal.open(new AntdUI.Modal.Config(window, "提示", "请选择有效的投标投标工程量清单（.GWTB）")
                                            { Icon = TType.Warn, Padding = new Size(24, 20) });
                                            if (Directory.Exists(GlobalSettings.GCListFilePath))
                                            {
                                                Directory.Delete(GlobalSettings.GCListFilePath, true);
                                            }
                                            // 删除对应文件
                                            XmlFileDeal.UpOrDeleteFile(_FileName, "98", 2);
                                            XmlFileDeal.UpOrDeleteFile(_FileName, "99", 2);
                                            // 记录删除文件
                                            GlobalSettings.haveTBGCList = false;
                                            SettingsHelper.SaveGlobalSettings();
                                            (window as MainWindow)?.LoadMenu("");
                                            progressForm.Close();
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Any extension other than .gwtb, compared without regard to case, is
                            // rejected before the page state or any file is touched.
                            AntdUI.Modal.open(new AntdUI.Modal.Config(window, "提示", "请选择有效的投标投标工程量清单（.GWTB）")
                            { Icon = TType.Warn, Padding = new Size(24, 20) });
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AntdUI.Message.error(window, ex.Message,null,3);
            }
        }

        /// <summary>
        /// Public and repeatable: it rebuilds the file view from the stored "98" and "99" entries
        /// and replaces any existing preview, so calling it again refreshes the page.
        /// </summary>
        public void loadGCListFile()
        {
            try
            {
                var xmlFileInfo = XmlFileDeal.getFileFromXML("98");
                var xmlFileInfoUp = XmlFileDeal.getFileFromXML("99");
                string xmlPath = xmlFileInfo.xmlFilePath;
                string pdfPath = xmlFileInfoUp.xmlFilePath;
                // Only the "99" PDF path decides whether the file view is shown; without it the
                // upload area stays as set in the constructor.
                if (!string.IsNullOrEmpty(pdfPath) && !string.IsNullOrEmpty(pdfPath))
                {
                    panel_FileUpBox.Visible = false;
                    panel_FileTitle.Visible = true;
                    panel_FileBox.Visible = true;
                    // The label comes from the NRMC field of the "98" entry rather than from
                    // _FileName, so it also works after a restart when _FileName is still empty.
                    lb_FileName.Text = xmlFileInfo.NRMC;

                    // 如果已经有加载控件，先移除并释放资源
                    if (panel_FileBox.Controls.Count > 0)
                    {
                        foreach (Control control in panel_FileBox.Controls)
                        {
                            if (control is PdfPreview oldPreview)
                            {
                                panel_FileBox.Controls.Remove(oldPreview);
                                oldPreview.CleanupBrowserResources();
                                Thread.Sleep(50);
                                break;
                            }
                        }
                        panel_FileBox.Controls.Clear();
                    }

                    // 创建新的PDF预览控件并添加到panel中
                    int panelWidth = 0;
                    int panelHeight = 0;
                    panelWidth = panel_FileBox.Width - (int)(5 * Config.Dpi);
                    panelHeight = panel_FileBox.Height - (int)(30 * Config.Dpi);
                    var pdfPreview = new PdfPreview(window, pdfPath, 3, true) { Width = panelWidth, Height = panelHeight };
                    panel_FileBox.Controls.Add(pdfPreview);
                }
            }
            catch (Exception)
            {
                // Any exception, whether from the lookups or from building the preview, ends in
                // the same warning modal and leaves the panels as they were when it was thrown.
                AntdUI.Modal.open(new AntdUI.Modal.Config(window, "提示", "工程量清单加载失败！")
                { Icon = TType.Warn, Padding = new Size(24, 20) });
            }

        }
        #endregion

        /// <summary>
        /// The bid data is complete when JHGHQ and ZLBZ are filled and the joined amounts hold one
        /// other than "0" or "0.00".
        /// </summary>
        private static bool IsBidDataComplete(ProjectInfo tbInfo, string sum) =>
            !string.IsNullOrEmpty(tbInfo.JHGHQ) && !string.IsNullOrEmpty(tbInfo.ZLBZ) && !string.IsNullOrEmpty(sum) && Array.Exists(sum.Split(','), je => je != "" && je != "0" && je != "0.00");

        #region 事件
        /// <summary>
        /// Resets everything an upload set: the view, both stored entries, the list and signing
        /// flags, and the stored amount string, keeping JHGHQ and ZLBZ.
        /// </summary>
        private void btn_Remove_Click(object sender, EventArgs e)
        {
            // The removed preview is disposed; leaving its panel runs its CleanupBrowserResources.
            foreach (Control control in panel_FileBox.Controls.Cast<Control>().ToList()) control.Dispose();
            panel_FileBox.Controls.Clear();

            panel_FileUpBox.Visible = true;
            panel_FileTitle.Visible = false;
            panel_FileBox.Visible = false;

            // 删除对应文件
            XmlFileDeal.UpOrDeleteFile(_FileName, "98", 2);
            // Mode 2 removes both the "98" and "99" entries, keyed by the static _FileName.
            XmlFileDeal.UpOrDeleteFile(_FileName, "99", 2);

            // 记录删除文件
            GlobalSettings.haveTBGCList = false;
            // isQz and tbListIsQz are cleared together with haveTBGCList and are persisted by the
            // SaveGlobalSettings call below; isSave is not changed here.
            GlobalSettings.isQz = false;
            GlobalSettings.tbListIsQz = false;
            ProjectInfo tbInfo = XmlFileDeal.getProjectInfo();
            // Writes an empty amount string in place of the joined je values; the first log entry
            // depends on this succeeding, while the second is always written.
            var sumResult = XmlFileDeal.EditTBFileXML(tbInfo.JHGHQ, tbInfo.ZLBZ, "");
            if (sumResult)
            {
                LogHelper.WriteProjectLog(GlobalSettings.ZBBH, GlobalSettings.GYSBH, "删除工程量清单信息！");
            }
            SettingsHelper.SaveGlobalSettings();

            (window as MainWindow)?.LoadMenu("");
            LogHelper.WriteProjectLog(GlobalSettings.ZBBH, GlobalSettings.GYSBH, "删除工程量清单文件！");
        }
        #endregion



        /// <summary>
        /// Every size change reruns the full layout, which rescales all tagged controls from their
        /// original geometry and resets the explicit panel sizes.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateContentBoxSize();
        }

     
        /// <summary>
        /// Offers a copy effect only for file-list drags; anything else shows as not droppable, so
        /// DragDrop is not raised for it.
        /// </summary>
        private void panel_FileUp_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = System.Windows.Forms.DragDropEffects.Copy; // 允许文件拖放
            }
            else
            {
                e.Effect = System.Windows.Forms.DragDropEffects.None;
            }
        }

     
        /// <summary>
        /// Follows the same chain as the dialog path, but without a progress window and without a
        /// surrounding catch.
        /// </summary>
        private void panel_FileUp_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            string[] files = (string[])e.Data.GetData(System.Windows.Forms.DataFormats.FileDrop);
            if (files != null)
            {
                // Exactly one file is accepted; a multi-file drop only shows a warning and changes
                // nothing.
                if (files.Length == 1)  // 限制为一个文件
                {
                    string filePath = files[0];


                    // The extension comes from the dropped path itself, so any dropped file is
                    // checked here, since no dialog filter applies.
                    var extension = System.IO.Path.GetExtension(filePath)?.ToLowerInvariant();
                    if (extension == ".gwtb")  // 压缩包
                    {
                        panel_FileUpBox.Visible = false;
                        panel_FileTitle.Visible = true;
                        panel_FileBox.Visible = true;
                        lb_FileName.Text = System.IO.Path.GetFileName(filePath);
                        _FileName = filePath;
                        System.IO.File.SetAttributes(filePath, FileAttributes.Normal);
                        bool result = XmlFileDeal.UpOrDeleteFile(filePath, "98", 1);
                        if (!result)
                        {
                            AntdUI.Modal.open(new AntdUI.Modal.Config(window, "提示", "投标投标工程量清单上传失败")
                            { Icon = TType.Error, Padding = new Size(24, 20) });
                            return;
                        }
                        var xmlFileInfo = XmlFileDeal.getFileFromXML("98");
                        string xmlPath = xmlFileInfo.xmlFilePath;
                        if (!string.IsNullOrEmpty(xmlPath))
                        {
                            // 获取工程量清单文件PDF地址
                            var unzipResult = XmlFileDeal.GCListFileZip(xmlPath);

                            if (unzipResult.result)
                            {
                                // On failure the same rollback as the dialog path runs below: the
                                // directory is deleted, both entries are removed, and haveTBGCList
                                // is cleared, saved and shown in the menu.
                                var convertResult = XmlFileDeal.ExcelToPDF();
                                if (convertResult.result)
                                {
                                    // 判断PDF文件受否存在 
                                    var xmlFileInfoUp = XmlFileDeal.getFileFromXML("99");
                                    string pdfPath = xmlFileInfoUp.xmlFilePath;
                                    if (!string.IsNullOrEmpty(pdfPath))
                                    {
                                        // 记录有工程量清单
                                        GlobalSettings.haveTBGCList = true;
                                        SettingsHelper.SaveGlobalSettings();

                                        (window as MainWindow)?.LoadMenu("");
                                        // 如果已经有加载控件，先移除并释放资源
                                        if (panel_FileBox.Controls.Count > 0)
                                        {
                                            foreach (Control control in panel_FileBox.Controls)
                                            {
                                                if (control is PdfPreview oldPreview)
                                                {
                                                    panel_FileBox.Controls.Remove(oldPreview);
                                                    oldPreview.CleanupBrowserResources();
                                                    Thread.Sleep(50);
                                                    break;
                                                }
                                            }
                                            panel_FileBox.Controls.Clear();
                                        }

                                        // 创建新的PDF预览控件并添加到panel中
                                        int panelWidth = 0;
                                        int panelHeight = 0;
                                        panelWidth = panel_FileBox.Width - (int)(5 * Config.Dpi);
                                        panelHeight = panel_FileBox.Height - (int)(30 * Config.Dpi);
                                        var pdfPreview = new PdfPreview(window, pdfPath, 3, true) { Width = panelWidth, Height = panelHeight };
                                        panel_FileBox.Controls.Add(pdfPreview);

                                        // 取出工程工程量清单．价格进行保存
                                        var priceData = XmlFileDeal.GetDataFromXML(GlobalSettings.GCListFilePath, "工程信息及汇总", "HZB");
                                        if (!string.IsNullOrEmpty(priceData))
                                        {
                                            try
                                            {
                                                var options = new JsonSerializerOptions
                                                {
                                                    Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                                                    ReadCommentHandling = JsonCommentHandling.Skip,
                                                    AllowTrailingCommas = true
                                                };
                                                var data = JsonSerializer.Deserialize<List<Dictionary<string, string>>>(priceData, options);
                                                if (data != null && data.Count > 0)
                                                {
                                                    string sum = "";
                                                    // 遍历JSON数据，获取所有jsonData对象中的je属性
                                                    foreach (var item in data)
                                                    {
                                                        if (item.ContainsKey("je"))
                                                        {
                                                            sum += item["je"] + ",";
                                                        }
                                                    }
                                                    // Only the amount string is replaced; a successful
                                                    // write sets and saves isSave as the dialog path
                                                    // does, updates the main window and is logged; a
                                                    // parse failure is just logged in the catch.
                                                    ProjectInfo tbInfo = XmlFileDeal.getProjectInfo();
                                                    var sumResult = XmlFileDeal.EditTBFileXML(tbInfo.JHGHQ, tbInfo.ZLBZ, sum);
                                                    if (sumResult)
                                                    {
                                                        GlobalSettings.isSave = IsBidDataComplete(tbInfo, sum);
                                                        SettingsHelper.SaveGlobalSettings();
                                                        (window as MainWindow)?.LoadMenu("");
                                                        LogHelper.WriteProjectLog(GlobalSettings.ZBBH, GlobalSettings.GYSBH, "成功保存投标工程量清单信息，计划供货期：" + tbInfo.JHGHQ + ",质量标准：" + tbInfo.ZLBZ + ",清单报价：" + sum);
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                LogHelper.WriteLog($"解析工程量清单价格数据失败: {ex.Message}");
                                            }
                                        }

                                        LogHelper.WriteProjectLog(GlobalSettings.ZBBH, GlobalSettings.GYSBH, "成功上传投标工程量清单，原文件地址：" + filePath);
                                    }
                                }
                                else
                                {
                                    // The same warning text as for a wrong extension is shown
                                    // here, although the extension has already passed.
                                    AntdUI.Modal.open(new AntdUI.Modal.Config(window, "提示", "请选择有效的投标投标工程量清单（.GWTB）")
                                    { Icon = TType.Warn, Padding = new Size(24, 20) });
                                    if (Directory.Exists(GlobalSettings.GCListFilePath))
                                    {
                                        Directory.Delete(GlobalSettings.GCListFilePath, true);
                                    }
                                    // 删除对应文件
                                    XmlFileDeal.UpOrDeleteFile(_FileName, "98", 2);
                                    XmlFileDeal.UpOrDeleteFile(_FileName, "99", 2);
                                    // 记录删除文件
                                    GlobalSettings.haveTBGCList = false;
                                    SettingsHelper.SaveGlobalSettings();
                                    (window as MainWindow)?.LoadMenu("");
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        AntdUI.Modal.open(new AntdUI.Modal.Config(window, "提示", "请选择有效的投标投标工程量清单（.GWTB）")
                        { Icon = TType.Warn, Padding = new Size(24, 20) });
                        return;
                    }
                }
                else
                {
                    AntdUI.Message.warn(window, "只能上传一份文件",null,3);
                    return;
                }
            }
            else
            {
                AntdUI.Message.warn(window, "未检测到有效的文件",null,3);
                return;
            }
        }
    }
}
