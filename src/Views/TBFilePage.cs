/*
 * Lets the user attach one PDF bid document, record it through XmlFileDeal and preview it,
 * switching between an upload area and a file view. Layout runs in UpdateContentBoxSize in the
 * constructor, once when the handle is created and on every resize. It first rescales each nested
 * control from design values saved in its Tag by setTag, then sizes and centres the main panels
 * explicitly. A dialog pick and a drop on the drop panel take the same path: show the file view,
 * clear the file's attributes, record the file, set GlobalSettings.haveTBFile, refresh the main
 * menu, persist settings, replace any preview and write a log entry. loadTBFile rebuilds the view
 * from the recorded file, and the remove button drops the record and resets the related flags.
 */
using AntdUI;
using ZennoZa.Utils;
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using ZennoZa.Properties;
using Panel = AntdUI.Panel;
using System.IO;

namespace ZennoZa.Views
{
    public partial class TBFilePage : UserControl
    {
        private AntdUI.Window window;  // 实例化窗口引用
        private static MainWindow mainWindow;
        public static string workDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "work\\user"); // 项目工作目录
        /// <summary>
        /// Design-time width and height, captured once in the constructor before any scaling;
        /// ReWinformLayout divides the current size by them to get the scale ratios.
        /// </summary>
        private readonly float x;
        private readonly float y;

        // 投标文件
        public static string _FileName = "";

        /// <summary>
        /// Starts with only the upload area visible. setTag must run before any scaling pass so
        /// every control's Tag holds its unscaled bounds and font size; the first layout here runs
        /// before the handle exists and is repeated once it does.
        /// </summary>
        public TBFilePage(AntdUI.Window _window)
        {
            window = _window;  // 实例赋值
            InitializeComponent();
            panel_FileTitle.Visible = false;
            panel_FileBox.Visible = false;
            panel_FileUp.Visible = true;
            label_title.Text = GlobalSettings.XMMC;

            // 基础布局初始化
            x = this.Width;
            y = this.Height;
            setTag(this);
            UpdateContentBoxSize();

            this.HandleCreated += TBFilePage_HandleCreated;
        }

        /// <summary>
        /// Unsubscribes itself first, so a later handle recreation does not repeat the layout and
        /// reload the preview; the layout and the load of any recorded file run once.
        /// </summary>
        private void TBFilePage_HandleCreated(object sender, EventArgs e)
        {
            this.HandleCreated -= TBFilePage_HandleCreated;
            UpdateContentBoxSize();
            loadTBFile();
        }

        /// <summary>
        /// 更新内容区域尺寸
        /// </summary>
        private void UpdateContentBoxSize()
        {
            // 按钮初始化
            panel_contentBox.Location = new System.Drawing.Point(0, 0);
            panel_TBFile.Location = new System.Drawing.Point((int)(7 * AntdUI.Config.Dpi), (int)((panel_topBox.Height + panel_topBox.Location.Y) * AntdUI.Config.Dpi));
            panel_FileBox.Location = new System.Drawing.Point((int)(7 * AntdUI.Config.Dpi), 0);
            panel_FileUpBox.Location = new System.Drawing.Point((int)(110 * AntdUI.Config.Dpi), (int)(100 * AntdUI.Config.Dpi));
            if (AntdUI.Config.Dpi > 1)
            {
                panel_FileUpBox.Location = new System.Drawing.Point((int)(110 * AntdUI.Config.Dpi), (int)(10 * AntdUI.Config.Dpi));
            }
            panel_line.Location = new System.Drawing.Point(0, panel_line.Location.Y);

            // Order matters: this scaling pass rewrites the size and position of every tagged
            // control from its stored design values, so values set on tagged controls before it
            // are replaced, and the sizes and locations assigned after it are the ones that
            // remain.
            ReWinformLayout();

            // 主容器尺寸计算
            panel_contentBox.Width = this.Width - (int)(6 * AntdUI.Config.Dpi);
            panel_contentBox.Height = this.Height - (int)(25 * AntdUI.Config.Dpi);

            // 子组件尺寸计算
            panel_topBox.Width = panel_contentBox.Width;
            panel_line.Width = panel_topBox.Width;

            // 标准信息区域
            panel_TBFile.Width = panel_contentBox.Width - (int)(15 * AntdUI.Config.Dpi);
            panel_TBFile.Height = panel_contentBox.Height - (int)((panel_topBox.Height + panel_topBox.Location.Y) * AntdUI.Config.Dpi);
            panel_FileTitle.Width = panel_TBFile.Width - (int)(20 * AntdUI.Config.Dpi);
            panel_FileBox.Width = panel_TBFile.Width - (int)(5 * AntdUI.Config.Dpi);
            panel_FileBox.Height = panel_TBFile.Height - (int)(10 * AntdUI.Config.Dpi);
            // The upload box takes two thirds of the file area in each direction, with integer
            // division: a 2460-wide area gives 2460 - 820 = 1640.
            panel_FileUpBox.Width = panel_TBFile.Width - panel_TBFile.Width / 3;
            panel_FileUpBox.Height = panel_TBFile.Height - panel_TBFile.Height / 3;
            panel_FileUp.Width = panel_FileUpBox.Width;
            // The drop panel fills the box except for the button height and a DPI-scaled 20-pixel
            // gap, leaving room for the button placed below it.
            panel_FileUp.Height = panel_FileUpBox.Height - btn_Upload.Height - (int)(20 * AntdUI.Config.Dpi);
            // Centres the upload box in the file area, then shifts it 7 DPI-scaled pixels left and
            // 50 up; at Dpi 1.5 that is 10 and 75 pixels.
            panel_FileUpBox.Location = new System.Drawing.Point((panel_TBFile.Width - panel_FileUpBox.Width) / 2 - (int)(7 * AntdUI.Config.Dpi), (panel_TBFile.Height - panel_FileUpBox.Height) / 2 - (int)(50 * AntdUI.Config.Dpi));
            image3D1.Location = new System.Drawing.Point((panel_FileUp.Width - image3D1.Width) / 2, (panel_FileUp.Height - image3D1.Height) / 2);
            btn_Upload.Location = new System.Drawing.Point((panel_FileUp.Width - btn_Upload.Width) / 2, panel_FileUp.Location.Y + panel_FileUp.Height + (int)(20 * AntdUI.Config.Dpi));
        }

        #region 窗体大小设置

        /// <summary>
        /// 画图空间Tag属性存储原数据
        /// </summary>
        /// <param name="cons"></param>
        private void setTag(Control cons)
        {
            foreach (Control con in cons.Controls)
            {
                // Stores width, height, left, top and font size joined by ';' for the whole
                // control tree; setControls splits on the same separator and reads the fields in
                // this order, so both must change together.
                con.Tag = con.Width + ";" + con.Height + ";" + con.Left + ";" + con.Top + ";" + con.Font.Size;

                if (con.Controls.Count > 0)
                    setTag(con);
            }
        }

        /// <summary>
        /// 同步更新控件状态
        /// </summary>
        /// <param name="newx"></param>
        /// <param name="newy"></param>
        /// <param name="cons"></param>
        private void setControls(float newx, float newy, Control cons)
        {
            foreach (Control con in cons.Controls)
            {
                // Controls without a Tag are skipped together with their children. This covers
                // every control during resizes raised inside InitializeComponent, before setTag
                // has run, so those passes change nothing even though x and y are still zero.
                if (con.Tag != null)
                {
                    string[] mytag = con.Tag.ToString().Split(new char[] { ';' });
                    // Each value comes from the stored design value, not the current one, so
                    // repeated resizes do not compound: a 1450-wide panel at ratio 0.8 becomes
                    // 1160 every time.
                    con.Width = Convert.ToInt32(Convert.ToSingle(mytag[0]) * newx);
                    con.Height = Convert.ToInt32(Convert.ToSingle(mytag[1]) * newy);
                    con.Left = Convert.ToInt32(Convert.ToSingle(mytag[2]) * newx);
                    con.Top = Convert.ToInt32(Convert.ToSingle(mytag[3]) * newy);
                    // Font size follows the vertical ratio only; a zero or negative result keeps
                    // the current font.
                    Single currentSize = Convert.ToSingle(mytag[4]) * newy;
                    if (currentSize > 0)
                        con.Font = new System.Drawing.Font(con.Font.Name, currentSize, con.Font.Style, con.Font.Unit);
                    con.Focus();

                    if (con.Controls.Count > 0)
                        setControls(newx, newy, con);
                }

            }
        }
        /// <summary>
        /// 响应窗口大小变化
        /// </summary>
        void ReWinformLayout()
        {
            // Ratios never drop below a floor: 0.9 when Dpi is strictly between 1 and 1.5,
            // otherwise 0.8. A page 1764 wide against a 2520 design width gives 0.7, raised to
            // 0.8; there is no upper limit, so a larger page scales up freely.
            float newx = 0;
            float newy = 0;
            if (AntdUI.Config.Dpi > 1 && AntdUI.Config.Dpi < 1.5f)
            {
                newx = Math.Max(0.9f, (this.Width / x));
                newy = Math.Max(0.9f, (this.Height / y));
            }
            else if (AntdUI.Config.Dpi >= 1.5f)
            {
                newx = Math.Max(0.8f, (this.Width / x));
                newy = Math.Max(0.8f, (this.Height / y));
            }
            else
            {
                newx = Math.Max(0.8f, (this.Width / x));
                newy = Math.Max(0.8f, (this.Height / y));
            }
            setControls(newx, newy, this);//随窗体改变控件大小
        }

        #endregion 窗体大小设置

        #region 辅助方法

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Runs the whole layout, scaling pass included, on every size change.
            UpdateContentBoxSize();
        }

        #endregion 辅助方法

        #region 系统方法

        private void btn_Upload_Click(object sender, EventArgs e)
        {
            try
            {
                // 确保在UI线程中执行
                if (this.InvokeRequired)
                {
                    // Off the UI thread the dialog is queued with BeginInvoke and this call
                    // returns at once, so any exception inside it is handled by
                    // ShowOpenFileDialog's own catch rather than the one here.
                    this.BeginInvoke(new Action(() =>
                    {
                        ShowOpenFileDialog();
                    }));
                    return;
                }

                ShowOpenFileDialog();
            }
            catch (Exception ex)
            {
                AntdUI.Message.error(window, ex.Message);
            }
        }

        private void ShowOpenFileDialog()
        {
            try
            {
                // 确保窗口句柄已创建
                if (this.Handle == IntPtr.Zero)
                {
                    this.CreateControl();
                }

                // The dialog is disposed when the using block ends on every path, including the
                // early return after a failed upload.
                using (OpenFileDialog openFileDialog = new OpenFileDialog())
                {
                    openFileDialog.Title = "选择投标文件";
                    openFileDialog.Filter = "投标文件|*.pdf";
                    openFileDialog.FilterIndex = 1;
                    openFileDialog.Multiselect = false; // 单文件选择

                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        // 获取文件扩展名（自动兼容大小写）
                        string extension = Path.GetExtension(openFileDialog.FileName)?.ToLowerInvariant();

                        // The filter only narrows the listing and a typed name can still select
                        // another type, so the extension is checked again, lowercased so .PDF also
                        // passes.
                        if (extension == ".pdf")
                        {
                            // 标书文件上传

                            panel_FileUpBox.Visible = false;
                            panel_FileTitle.Visible = true;
                            panel_FileBox.Visible = true;

                            lb_FileName.Text = openFileDialog.SafeFileName;
                            _FileName = openFileDialog.FileName;
                            // Sets the source file's attributes to Normal, clearing flags such as
                            // read-only, before it is recorded; an exception here is reported by
                            // the catch below, which shows the page as recorded again.
                            File.SetAttributes(openFileDialog.FileName, FileAttributes.Normal);
                            // 上传、更新XML
                            bool UpFile = XmlFileDeal.UpOrDeleteFile(openFileDialog.FileName, "4", 1);
                            // Key "4" is the same one loadTBFile and removal use, with mode 1
                            // here. On failure the method returns before the flag, menu refresh,
                            // settings save and preview, after loadTBFile has shown the page as
                            // recorded again.
                            if (!UpFile)
                            {
                                AntdUI.Message.error(window, "招标文件上传失败");
                                loadTBFile();
                                return;
                            }
                            GlobalSettings.haveTBFile = true;
                            (window as MainWindow)?.LoadMenu("");

                            // Only the first PdfPreview is removed and the loop breaks right
                            // after, because removing from Controls while enumerating it would
                            // break the enumeration; Clear then drops anything left.
                            // CleanupBrowserResources releases the old preview's browser before a
                            // new preview is created.
                            if (panel_FileBox.Controls.Count > 0)
                            {
                                foreach (Control control in panel_FileBox.Controls)
                                {
                                    if (control is PdfPreview pdfPreview)
                                    {
                                        panel_FileBox.Controls.Remove(pdfPreview);
                                        pdfPreview.CleanupBrowserResources();
                                        System.Threading.Thread.Sleep(50); // 给浏览器进程时间资源
                                        break;
                                    }
                                }
                                panel_FileBox.Controls.Clear();
                            }
                            // Persists the haveTBFile value set above.
                            SettingsHelper.SaveGlobalSettings();

                            // The preview opens the path read back from the record, not the picked
                            // source file.
                            FileFromXML tbFile = XmlFileDeal.getFileFromXML("4");
                            var pdfFilePath = tbFile.xmlFilePath;
                            int width_pdf = 0, height_pdf = 0;
                            // The preview fills the file box less 5 and 30 DPI-scaled pixels; at
                            // Dpi 1.5 a 2460 by 1113 box gives 7 and 45 off, so 2453 by 1068.
                            width_pdf = panel_FileBox.Width - (int)(5 * AntdUI.Config.Dpi);
                            height_pdf = panel_FileBox.Height - (int)(30 * AntdUI.Config.Dpi);
                            PdfPreview pdfPreview1 = new PdfPreview(window, pdfFilePath, 2, true)
                            {
                                Width = width_pdf,
                                Height = height_pdf,
                            };
                            panel_FileBox.Controls.Add(pdfPreview1);
                            // Written only after the preview is added, so a failure anywhere above
                            // leaves no log entry.
                            LogHelper.WriteProjectLog(GlobalSettings.ZBBH, GlobalSettings.GYSBH, $"成功上传投标文件，原文件地址：{openFileDialog.FileName}");
                        }
                        else
                        {
                            AntdUI.Message.warn(window, "请选择有效的投标文件（.pdf）");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AntdUI.Message.error(window, ex.Message);
                loadTBFile();
            }
        }

        /// <summary>
        /// 加载投标文件
        /// </summary>
        public void loadTBFile()
        {
            // Rebuilds the page from the record alone: a non-empty path shows the file view, named
            // from the record's NRMC rather than the path, with a new preview replacing any old
            // one; a null or empty path switches back to the upload area.
            try
            {
                FileFromXML tbFile = XmlFileDeal.getFileFromXML("4");
                var pdfFilePath = tbFile.xmlFilePath;

                // 检查文件路径是否为空
                if (!string.IsNullOrEmpty(pdfFilePath))
                {
                    // 更新UI状态
                    panel_FileUpBox.Visible = false;
                    panel_FileTitle.Visible = true;
                    panel_FileBox.Visible = true;

                    lb_FileName.Text = tbFile.NRMC;

                    // 清理现有的PDF预览控件和资源
                    if (panel_FileBox.Controls.Count > 0)
                    {
                        foreach (Control control in panel_FileBox.Controls)
                        {
                            if (control is PdfPreview pdfPreview)
                            {
                                panel_FileBox.Controls.Remove(pdfPreview);
                                pdfPreview.CleanupBrowserResources();
                                System.Threading.Thread.Sleep(50); // 给浏览器进程时间资源
                                break;
                            }
                        }
                        panel_FileBox.Controls.Clear();
                    }

                    int width_pdf = 0, height_pdf = 0;
                    width_pdf = panel_FileBox.Width - (int)(5 * AntdUI.Config.Dpi);
                    height_pdf = panel_FileBox.Height - (int)(30 * AntdUI.Config.Dpi);
                    PdfPreview pdfPreview1 = new PdfPreview(window, pdfFilePath, 2, true)
                    {
                        Width = width_pdf,
                        Height = height_pdf,
                    };
                    panel_FileBox.Controls.Add(pdfPreview1);
                }
                else
                {
                    panel_FileBox.Controls.Clear();
                    panel_FileUpBox.Visible = true;
                    panel_FileTitle.Visible = false;
                    panel_FileBox.Visible = false;
                }
            }
            catch (Exception ex)
            {
                // Errors, including those from reading the record, become a warning and leave the
                // page as far as it got.
                AntdUI.Message.warn(window, "投标文件加载失败: " + ex.Message);
            }
        }

        private void btn_Remove_Click(object sender, EventArgs e)
        {
            // The view switches back to the upload area before removal is attempted, so it changes
            // even when removal fails. The removed preview is disposed; leaving its panel runs its
            // CleanupBrowserResources.
            foreach (Control control in panel_FileBox.Controls.Cast<Control>().ToList()) control.Dispose();
            panel_FileBox.Controls.Clear();

            panel_FileUpBox.Visible = true;
            panel_FileTitle.Visible = false;
            panel_FileBox.Visible = false;
            // 上传、更新XML
            bool DelFile = XmlFileDeal.UpOrDeleteFile(_FileName, "4", 2);
            // Removal uses _FileName, the static path last picked or dropped, with mode 2; only a
            // successful removal clears haveTBFile, isQz and tbIsQz, saves them and refreshes the
            // menu.
            if (DelFile)
            {
                GlobalSettings.haveTBFile = false;
                GlobalSettings.isQz = false;
                GlobalSettings.tbIsQz = false;
                SettingsHelper.SaveGlobalSettings();
                (window as MainWindow)?.LoadMenu("");
            }
        }
        #endregion 系统方法

        /// <summary>
        /// 拖入文件方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void panel_FileUp_DragEnter(object sender, DragEventArgs e)
        {
            // Accepts only file-list drags, shown as a copy; any other data gets None, so no drop
            // is offered for it.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void panel_FileUp_DragDrop(object sender, DragEventArgs e)
        {
            // Any exception, such as a dropped file whose attributes cannot be changed or a
            // preview that cannot be created, is reported and the page is shown as recorded.
            try
            {
                // GetData yields null when the drop carries no file list, which gets its own warning
                // below.
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);

                // Exactly one path is accepted; an empty array and several paths both end in the
                // single-file warning.
                if (files != null)
                {
                    // 验证文件数量
                    if (files.Length == 1)
                    {
                        string filePath = files[0];
                        // 验证文件类型
                        string extension = Path.GetExtension(filePath)?.ToLowerInvariant();

                        // Same sequence as a dialog pick, with the shown name taken from
                        // Path.GetFileName of the dropped path.
                        if (extension == ".pdf")
                        {
                            // 标书文件上传
                            panel_FileUpBox.Visible = false;
                            panel_FileTitle.Visible = true;
                            panel_FileBox.Visible = true;

                            lb_FileName.Text = Path.GetFileName(filePath);
                            // Stored in the static field so the remove button can pass this path on.
                            TBFilePage._FileName = filePath;
                            File.SetAttributes(filePath, FileAttributes.Normal);
                            // 上传、更新XML
                            bool UpFile = XmlFileDeal.UpOrDeleteFile(filePath, "4", 1);
                            if (!UpFile)
                            {
                                AntdUI.Message.error(window, "招标文件上传失败");
                                loadTBFile();
                                return;
                            }
                            GlobalSettings.haveTBFile = true;
                            (window as MainWindow)?.LoadMenu("");

                            if (panel_FileBox.Controls.Count > 0)
                            {
                                foreach (Control control in panel_FileBox.Controls)
                                {
                                    if (control is PdfPreview pdfPreview)
                                    {
                                        panel_FileBox.Controls.Remove(pdfPreview);
                                        pdfPreview.CleanupBrowserResources();
                                        System.Threading.Thread.Sleep(50); // 给浏览器进程时间资源
                                        break;
                                    }
                                }
                                panel_FileBox.Controls.Clear();
                            }

                            SettingsHelper.SaveGlobalSettings();

                            FileFromXML tbFile = XmlFileDeal.getFileFromXML("4");
                            var pdfFilePath = tbFile.xmlFilePath;
                            int width_pdf = 0, height_pdf = 0;
                            width_pdf = panel_FileBox.Width - (int)(5 * AntdUI.Config.Dpi);
                            height_pdf = panel_FileBox.Height - (int)(30 * AntdUI.Config.Dpi);
                            PdfPreview pdfPreview1 = new PdfPreview(window, pdfFilePath, 2, true)
                            {
                                Width = width_pdf,
                                Height = height_pdf,
                            };
                            panel_FileBox.Controls.Add(pdfPreview1);
                            // Logs the dropped source path only after the new preview is in place.
                            LogHelper.WriteProjectLog(GlobalSettings.ZBBH, GlobalSettings.GYSBH, $"成功上传投标文件，原文件地址：{filePath}");
                        }
                        else
                        {
                            AntdUI.Message.warn(window, "请选择有效的投标文件（.pdf）");
                        }
                    }
                    else
                    {
                        // 只能上传一份文件
                        AntdUI.Message.warn(window, "只能上传一份文件");
                        return;
                    }
                }
                else
                {
                    AntdUI.Message.warn(window, "未检测到有效的文件");
                }
            }
            catch (Exception ex)
            {
                AntdUI.Message.error(window, ex.Message);
                loadTBFile();
            }

        }
    }
}
