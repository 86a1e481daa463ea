/*
 * Lets a supplier attach a bill of quantities twice, once as a PDF and once as an Excel file, on a
 * page with two side tabs. The constructor builds the tabs, records every child control's original
 * size and position in its Tag, and lays the page out. The first PDF load waits until the handle
 * exists. Switching tabs calls loadGCListFilePdf or loadGCListFileExcel; each reads the stored
 * file record from XmlFileDeal and uses SetFileUIState to show either a preview area or an upload
 * area. Picking, dropping or removing a file goes through XmlFileDeal.UpOrDeleteFile, updates
 * GlobalSettings.haveTBGCList, saves the settings, reloads the MainWindow menu and writes a
 * project log. PDF uploads also replace the PdfPreview in panel_FileBox, whose current path is
 * tracked in tbgcFilepathPdf and _currentPdfFilePath.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using AntdUI;

using ZennoZa.Models;
using ZennoZa.UIControls;
using ZennoZa.Utils;

namespace ZennoZa.Views
{
    public partial class GCListPage1 : UserControl
    {
        /// <summary>
        /// Host window. Every message and modal is opened on it, and when it is a MainWindow its
        /// menu is reloaded after each upload or removal.
        /// </summary>
        Window window;
        static MainWindow mainWindow;
        public static String workDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "work\\user");
        /// <summary>
        /// Width of the control, captured in the constructor before any layout runs.
        /// ReWinformLayout divides the current width by it to get the horizontal scale factor, and
        /// y does the same for height.
        /// </summary>
        float x;
        float y;

        /// <summary>
        /// Passed to XmlFileDeal as its decimal string to select the PDF record, while
        /// FILE_TYPE_EXCEL selects the Excel record. The two values must stay distinct, or both
        /// uploads would land in one record.
        /// </summary>
        private const int FILE_TYPE_PDF = 99;
        private const int FILE_TYPE_EXCEL = 98;
        /// <summary>
        /// Argument to ShowOpenFileDialog. Only this value takes the PDF branch; any other value,
        /// including DIALOG_TYPE_EXCEL, takes the Excel branch.
        /// </summary>
        private const int DIALOG_TYPE_PDF = 1;
        private const int DIALOG_TYPE_EXCEL = 2;

        /// <summary>
        /// Static, so it is shared by every instance of the page. Only the PDF upload paths set it,
        /// and both remove handlers pass it to UpOrDeleteFile. It is assigned before the save
        /// result is known, so a failed PDF upload still changes it.
        /// </summary>
        public static string _FileName = "";
        /// <summary>
        /// Static. loadGCListFilePdf sets it before starting the cleanup task, and
        /// CreateNewPdfPreview reads it later in the continuation, so it must hold the path to show
        /// by the time the continuation runs.
        /// </summary>
        public static string tbgcFilepathPdf = "";
        public static int nowTab = 0;

        /// <summary>
        /// The order matters: controls must exist before double buffering and tab setup, x and y
        /// must be captured before the Tags are recorded, and both must be in place before
        /// UpdateContentBoxSize. At that first call ReWinformLayout then computes factors of 1.0,
        /// clamped to at least 0.8 or 0.9.
        /// </summary>
        public GCListPage1(Window _window)
        {
            window = _window;
            InitializeComponent();
            // Runs after InitializeComponent so the recursion reaches every designer child.
            // Controls added later, such as PdfPreview, are not covered.
            EnableDoubleBuffering(this);
            ResumeLayout(false);
            // Adds the tabs in the order of TabItems.QDTabPageItems.
            // FilesTabs_SelectedIndexChanged relies on that order: index 0 is the PDF tab and
            // index 1 is the Excel tab.
            initTabPage();
            // Starts with the upload areas visible and the previews hidden. The real state is set
            // later, once a load method has read the stored record.
            panel_FileTitle.Visible = false;
            panel_FileBox.Visible = false;
            panel_FileUp.Visible = true;

            panel_FileBox1.Visible = false;
            panel_FileUp1.Visible = true;
            label_title.Text = GlobalSettings.XMMC;

            // 保存初始宽高
            x = this.Width;
            // Original height for the vertical scale factor. setTag then records each child's
            // geometry at this same size, so a later factor of 1.0 reproduces the designer layout.
            y = this.Height;
            // 获取子控件所有相关位置和大小数据
            setTag(this);

            // 确保布局正确
            UpdateContentBoxSize();

            // 添加HandleCreated事件以确保在控件显示前设置正确的属性
            this.HandleCreated += GCListPage1_HandleCreated;
        }
        /// <summary>
        /// DoubleBuffered is a protected property of Control, so it is set through reflection with
        /// NonPublic, Instance and SetProperty. The method recurses into every descendant that
        /// exists at the time of the call.
        /// </summary>
        private void EnableDoubleBuffering(Control control)
        {
            typeof(Control).InvokeMember("DoubleBuffered",
              System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.SetProperty,
              null, control, new object[] { true });

            foreach (Control childControl in control.Controls)
            {
                EnableDoubleBuffering(childControl);
            }
        }
        /// <summary>
        /// Creates a fresh CustomTabPage for each shared template and copies its Name, Text, Tag
        /// and font settings. The template objects themselves are never placed in FilesTabs.
        /// </summary>
        public void initTabPage()
        {
            foreach (CustomTabPage tabPage in TabItems.QDTabPageItems)
            {
                CustomTabPage tempTabPage = new CustomTabPage
                {
                    Name = tabPage.Name,
                    Text = tabPage.Text,
                    Tag = tabPage.Tag,
                    Font = tabPage.Font,
                    FontSize = tabPage.FontSize
                };

                this.FilesTabs.TabPages.Add(tempTabPage);
            }
        }

        /// <summary>
        /// Index 0 loads the PDF view and index 1 the Excel view. Any other index falls back to the
        /// PDF panel and a PDF load.
        /// </summary>
        private void FilesTabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (FilesTabs.SelectedIndex)
            {
                case 0:
                    loadGCListFilePdf();
                    break;
                case 1:
                    loadGCListFileExcel();
                    break;
                default:
                    panel_GCListFile.Visible = true;
                    panel_GCListFile1.Visible = false;
                    loadGCListFilePdf();
                    break;
            }
        }

        /// <summary>
        /// Unsubscribes first, so a later handle re-creation neither re-runs layout nor reloads the
        /// preview. The PDF load happens here, rather than in the constructor, because the PDF tab
        /// is selected by default.
        /// </summary>
        private void GCListPage1_HandleCreated(object sender, EventArgs e)
        {
            // 控件已创建句柄，此时属性已正确设置
            // 重新计算布局
            this.HandleCreated -= GCListPage1_HandleCreated; // 解除事件处理，避免重复触发
            UpdateContentBoxSize();
            loadGCListFilePdf();
        }

        private float ConfigDpi => Config.Dpi;

        // 定义辅助方法进行DPI缩放计算
        private int Scale(float value) => (int)(value * Config.Dpi);

        /// <summary>
        /// Called from the constructor, from HandleCreated and from every OnSizeChanged.
        /// ReWinformLayout first rescales all tagged controls from their recorded geometry, and the
        /// explicit sizes and centred positions below are assigned after it, so they take
        /// precedence. Example at Dpi 1.5: Scale(7) = (int)10.5 = 10.
        /// </summary>
        private void UpdateContentBoxSize()
        {
            // 更新位置和尺寸
            panel_contentBox.Location = new Point(FilesTabs.Width-20, 0);
            // Places the file area just below the top box. At Dpi 1 with the designer values (top
            // box height 158, Y 7) this gives (7, 165).
            panel_GCListFile.Location = new Point(
                Scale(7),
                Scale(panel_topBox.Height + panel_topBox.Location.Y));

            // The Excel area sits at the same spot as the PDF area, so switching tabs swaps the
            // two panels in place.
            panel_GCListFile1.Location = panel_GCListFile.Location;

            panel_FileBox.Location = new Point(Scale(7), 0);
            panel_FileBox1.Location = panel_FileBox.Location;

            //上传区域水平垂直居中处理
            if (Config.Dpi > 1)
            {
                panel_FileUpBox.Location = new Point(Scale(110), Scale(10));
                panel_FileUpBox1.Location = panel_FileUpBox.Location;
            }
           
            panel_line.Location = new Point(0, panel_line.Location.Y);

            // Rescales every control that has a recorded Tag. The sizes set after this line
            // overwrite those scaled values for the panels they touch.
            ReWinformLayout();

            // Fills the width left of the tabs plus a scaled overlap. With the designer sizes at
            // Dpi 1 this is 2520 - 80 + 12 = 2452.
            panel_contentBox.Width = this.Width - FilesTabs.Width + Scale(12);
            // With the designer height of 1350 at Dpi 1, this gives 1325.
            panel_contentBox.Height = this.Height - Scale(25); // 上下保留12像素边距

            // 顶部边框
            panel_topBox.Width = panel_contentBox.Width;       // 当前控件的宽度
            

            //打标进度
            panel_line.Width = panel_topBox.Width;       // 当前控件的宽度

            // 计算清单文件相关区域 预览和上传区垂直居中处理
            int panelX = panel_contentBox.Width - Scale(15);
            // Height below the top box. At Dpi 1: panelX = 2452 - 15 = 2437 and panelY = 1325 -
            // (158 + 7) = 1160.
            int panelY = panel_contentBox.Height - Scale(panel_topBox.Height + panel_topBox.Location.Y);

            // The Excel area always gets the same size as the PDF area, so both tabs look alike.
            panel_GCListFile.Width = panelX;
            panel_GCListFile.Height = panelY;
            panel_GCListFile1.Width = panel_GCListFile.Width;
            panel_GCListFile1.Height = panel_GCListFile.Height;

            panel_FileTitle.Width = panel_GCListFile.Width - Scale(20);

            // Preview container with small scaled margins, 2432 by 1150 in the example. PdfPreview
            // sizes are then derived from it.
            panel_FileBox.Width = panel_GCListFile.Width - Scale(5); 
            panel_FileBox.Height = panel_GCListFile.Height - Scale(10);
            panel_FileBox1.Width = panel_FileBox.Width;
            panel_FileBox1.Height = panel_FileBox.Height;

            // Two thirds of the file area, using integer division: 2437 - 2437/3 = 2437 - 812 =
            // 1625 wide, and 1160 - 386 = 774 high.
            panel_FileUpBox.Width = panel_GCListFile.Width - panel_GCListFile.Width/3;
            panel_FileUpBox.Height = panel_GCListFile.Height - panel_GCListFile.Height / 3;
            panel_FileUpBox1.Width = panel_FileUpBox.Width;
            panel_FileUpBox1.Height = panel_FileUpBox.Height;

            panel_FileUp.Width = panel_FileUpBox.Width;
            // Leaves room for the upload button and a 20-unit scaled gap below the drop zone. With
            // the button's 55 height: 774 - 55 - 20 = 699.
            panel_FileUp.Height = panel_FileUpBox.Height - btn_Upload.Height - Scale(20);

            panel_FileUp1.Width = panel_FileUpBox1.Width;
            panel_FileUp1.Height = panel_FileUpBox1.Height - btn_Upload1.Height - Scale(20);

            // Centres the upload box and then shifts it 7 left and 50 up (scaled). Example: X =
            // (2437 - 1625)/2 - 7 = 399 and Y = (1160 - 774)/2 - 50 = 143. Because this runs last,
            // it overrides the Dpi-dependent location set earlier.
            panel_FileUpBox.Location = new Point((panel_GCListFile.Width - panel_FileUpBox.Width) / 2 - Scale(7), (panel_GCListFile.Height - panel_FileUpBox.Height) / 2-Scale(50));
            panel_FileUpBox1.Location = new Point((panel_GCListFile1.Width - panel_FileUpBox1.Width) / 2 - Scale(7), (panel_GCListFile1.Height - panel_FileUpBox1.Height) / 2 - Scale(50));

            // 计算图标水平居中
            image3D1.Location = new Point((panel_FileUp.Width - image3D1.Width) / 2, (panel_FileUp.Height - image3D1.Height) / 2);
            // Centres the Excel drop-zone icon inside its drop panel, the same way as the PDF
            // icon.
            image3D3.Location = new Point((panel_FileUp1.Width - image3D3.Width) / 2, (panel_FileUp1.Height - image3D3.Height) / 2);

            //提示图标
            image3D_tips.Location = new Point((tips_panel.Width - image3D_tips.Width) / 2,(tips_panel.Height - image3D_tips.Height)/2);

            //提示水平居中，垂直居下
            lb_tips.Location = new Point((panel_FileUp.Width-lb_tips.Width)/2, (panel_FileUp.Height - image3D1.Height) / 2 + image3D1.Height + Scale(10));
            // The hint text sits 10 scaled units below the bottom edge of the centred icon.
            lb_tips1.Location = new Point((panel_FileUp1.Width - lb_tips1.Width) / 2, (panel_FileUp1.Height - image3D3.Height) / 2 + image3D3.Height +Scale(10));

            //按钮水平居中
            btn_Upload.Location = new Point((panel_FileUp.Width - btn_Upload.Width) / 2, panel_FileUp.Location.Y+panel_FileUp.Height+Scale(20));
            // Puts the button 20 scaled units under the drop zone. Y = 0 + 699 + 20 = 719, and 719
            // + 55 = 774 fills the upload box exactly.
            btn_Upload1.Location = new Point((panel_FileUp1.Width - btn_Upload1.Width) / 2, panel_FileUp1.Location.Y + panel_FileUp1.Height + Scale(20));

        }


        /// <summary>
        /// Records each descendant's width, height, left, top and font size as a
        /// semicolon-separated Tag, such as "156;55;647;554;12" for btn_Upload. Any Tag already on
        /// a descendant is replaced. This must run once at the original size, because every later
        /// rescale works from these values.
        /// </summary>
        private void setTag(Control cons)
        {
            foreach (Control con in cons.Controls)
            {
                // setControls parses this format back by position. Any non-null Tag must therefore
                // follow it, or the Convert calls there throw.
                con.Tag = con.Width + ";" + con.Height + ";" + con.Left + ";" + con.Top + ";" + con.Font.Size;
                if (con.Controls.Count > 0)
                    setTag(con);
            }
        }

        /// <summary>
        /// Recomputes every tagged descendant from its recorded values, not from its current size,
        /// so repeated resizes never compound. Widths and lefts use newx; heights, tops and font
        /// sizes use newy. Controls with a null Tag, such as a PdfPreview added later, are skipped
        /// together with their children.
        /// </summary>
        private void setControls(float newx, float newy, Control cons)
        {
            //遍历窗体中的控件，重新设置控件的值
            foreach (Control con in cons.Controls)
            {
                //获取控件的Tag属性值，并分割后存储字符串数组
                if (con.Tag == null)
                    continue;
                // The parts come in setTag order: 0 width, 1 height, 2 left, 3 top, 4 font size.
                string[] mytag = con.Tag.ToString().Split(new char[] { ';' });
                //根据窗体缩放的比例确定控件的值
                con.Width = Convert.ToInt32(System.Convert.ToSingle(mytag[0]) * newx);//宽度
                // Example: btn_Upload's width 156 at a factor of 0.8 gives 124.8, which
                // Convert.ToInt32 rounds to 125.
                con.Height = Convert.ToInt32(System.Convert.ToSingle(mytag[1]) * newy);//高度
                con.Left = Convert.ToInt32(System.Convert.ToSingle(mytag[2]) * newx);//左边距
                con.Top = Convert.ToInt32(System.Convert.ToSingle(mytag[3]) * newy);//顶边距
                // Fonts follow the vertical factor only. A 12-point font at newy 0.8 becomes 9.6.
                Single currentSize = Convert.ToSingle(mytag[4]) * newy;//字体大小
                // The guard matters because Font rejects a size of zero or less.
                if (currentSize > 0) con.Font = new Font(con.Font.Name, currentSize, con.Font.Style, con.Font.Unit);
                con.Focus();
                if (con.Controls.Count > 0)
                    setControls(newx, newy, con);
            }
        }

        // Winform全局控件缩放等比自适应比例布局
        private void ReWinformLayout()
        {
            // Each factor is the current size divided by the recorded size, floored at 0.9 when
            // Dpi is above 1 and below 1.5, and at 0.8 otherwise, with no upper limit. Example: a
            // width of 1890 against a recorded 2520 gives 0.75, which is raised to 0.8. A width of
            // 3024 gives 1.2.
            float newx;
            float newy;
            // 自适应宽高比例 按DPI限制最小缩放比例
            if (Config.Dpi > 1 && Config.Dpi < 1.5f)
            {
                newx = Math.Max(0.9f, (this.Width / x));
                newy = Math.Max(0.9f, (this.Height / y));
            }
            else if(Config.Dpi >= 1.5f)
            {
                newx = Math.Max(0.8f, (this.Width / x));
                newy = Math.Max(0.8f, (this.Height / y));
            }
            else
            {
                newx = Math.Max(0.8f, (this.Width / x));
                newy = Math.Max(0.8f, (this.Height / y));
            }
            
            setControls(newx, newy, this);

        }


        //文件上传
        private void btn_Upload_Click(object sender, EventArgs e)
        {
            // Opens the PDF picker on the UI thread. The dialog is modal and bound to the
            // control's thread, so a call from another thread is marshalled with Invoke. Errors
            // are shown as a message on the host window.
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new Action(() => ShowOpenFileDialog(DIALOG_TYPE_PDF)));
                }
                else
                {
                    ShowOpenFileDialog(DIALOG_TYPE_PDF);
                }
            } catch(Exception exception)
            {
                AntdUI.Message.error(window, exception.Message, null, 3);
            }

        }

        //文件上传
        private void btn_Upload1_Click(object sender, EventArgs e)
        {
            // Same as btn_Upload_Click, but passes DIALOG_TYPE_EXCEL, so ShowOpenFileDialog takes
            // its Excel branch.
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new Action(() => ShowOpenFileDialog(DIALOG_TYPE_EXCEL)));
                }
                else
                {
                    ShowOpenFileDialog(DIALOG_TYPE_EXCEL);
                }
            }
            catch (Exception exception)
            {
                AntdUI.Message.error(window, exception.Message, null, 3);
            }
        }

        // 提取公共的文件UI状态设置方法
        private void SetFileUIState(bool showPdfUpload = false, bool showExcelUpload = false,
                                   bool showPdfPreview = false, bool showExcelPreview = false,
                                   string fileName = null, bool isExcel = false)
        {
            // 设置PDF区域控件
            panel_FileBox.Visible = showPdfPreview;
            // Every flag defaults to false, so each helper below turns on one area and hides the
            // other three. ShowPdfPreviewUI, for example, hides both upload areas and the Excel
            // preview. The tips panel is tied to the Excel preview. A null fileName leaves both
            // labels unchanged; otherwise isExcel picks lb_FileName1 or lb_FileName.
            panel_FileBox1.Visible = showExcelPreview;

            panel_FileUpBox.Visible = showPdfUpload;
            panel_FileUpBox1.Visible = showExcelUpload;

            panel_FileTitle.Visible = showPdfPreview;
            panel_FileTitle1.Visible = showExcelPreview;

            panel_FileUp.Visible = showPdfUpload;
            panel_FileUp1.Visible = showExcelUpload;

            tips_panel.Visible = showExcelPreview;
            if (fileName != null)
            {
                if (isExcel)
                    lb_FileName1.Text = fileName;
                else
                    lb_FileName.Text = fileName;
            }
        }

        // UI状态辅助方法，便于调用
        private void ShowPdfUploadUI() => SetFileUIState(showPdfUpload: true);
        /// <summary>
        /// Helpers that call SetFileUIState with a single flag each, so callers cannot leave two
        /// areas visible by mistake.
        /// </summary>
        private void ShowExcelUploadUI() => SetFileUIState(showExcelUpload: true);
        private void ShowPdfPreviewUI(string fileName) => SetFileUIState(showPdfPreview: true, fileName: fileName);
        private void ShowExcelPreviewUI(string fileName) => SetFileUIState(showExcelPreview: true, fileName: fileName, isExcel: true);

        /// <summary>
        /// Handles both uploads. The extension is checked, the source file's attributes are
        /// cleared, and the file is stored through UpOrDeleteFile with mode 1, the mode every
        /// upload path uses. On success the label switches to the chosen file name and both stored
        /// paths are read back, so haveTBGCList becomes true only when PDF and Excel are both
        /// present. The menu is then reloaded. For PDFs the viewer is rebuilt from the stored path,
        /// not the source path. Any exception ends as an error message.
        /// </summary>
        private void ShowOpenFileDialog(int type)
        {
            try
            {
                // The using block disposes the dialog on every exit path, including the early
                // return after a failed save.
                using (OpenFileDialog fileDialog = new OpenFileDialog
                {
                    Title = "选择投标工程量清单文件",
                    Filter = type == DIALOG_TYPE_PDF ? "投标工程量清单|*.pdf" : "投标工程量清单|*.xlsx;*.xls",
                    FilterIndex = 1,
                    Multiselect = false
                })
                {
                    // 确保窗体已经加载完成，没有句柄时强制创建句柄
                    if (this.Handle.Equals(IntPtr.Zero))
                    {
                        this.CreateControl();
                    }

                    DialogResult result = fileDialog.ShowDialog();

                    if (result == DialogResult.OK)
                    {
                        // The extension is checked again because the filter does not stop a typed
                        // file name. Lowercasing lets ".PDF" match, and a name without an
                        // extension fails every check.
                        var ext = Path.GetExtension(fileDialog.FileName)?.ToLowerInvariant();


                        if (type == DIALOG_TYPE_PDF)
                        {
                            if (ext == ".pdf")
                            {
                                _FileName = fileDialog.FileName;

                                FileInfo fileInfo = new FileInfo(fileDialog.FileName);
                                // This rewrites the attributes of the chosen source file on disk,
                                // clearing read-only, hidden and similar flags, before XmlFileDeal
                                // handles it.
                                fileInfo.Attributes = FileAttributes.Normal;
                                bool isSaveSuccess = XmlFileDeal.UpOrDeleteFile(fileDialog.FileName, FILE_TYPE_PDF.ToString(), 1);
                                if (!isSaveSuccess)
                                {
                                    AntdUI.Modal.open(new AntdUI.Modal.Config(this.window, "提示", "投标投标工程量清单上传失败")
                                    {
                                        Icon = TType.Error,
                                        Padding = new Size(24, 20),
                                    });
                                    return;
                                }
                                else
                                {
                                    // 设置UI状态
                                    ShowPdfPreviewUI(fileDialog.SafeFileName);

                                    // 获取文件路径                                        
                                    string excelFilePath = XmlFileDeal.getFileFromXML(FILE_TYPE_EXCEL.ToString()).xmlFilePath;
                                    // Read back after saving, so the preview and the completeness
                                    // check use what XmlFileDeal now holds rather than the
                                    // dialog's path.
                                    string pdfFilePath = XmlFileDeal.getFileFromXML(FILE_TYPE_PDF.ToString()).xmlFilePath;
                                    if (!string.IsNullOrEmpty(pdfFilePath))
                                    {
                                        LogHelper.WriteProjectLog(GlobalSettings.ZBBH, GlobalSettings.GYSBH, "成功上传pdf投标工程量清单，原文件地址：" + fileDialog.FileName);
                                        // haveTBGCList is set and saved only when both records
                                        // have a path. Uploading just one of the two files leaves
                                        // the flag as it was.
                                        if (!string.IsNullOrEmpty(excelFilePath) && !string.IsNullOrEmpty(pdfFilePath))
                                        {
                                            GlobalSettings.haveTBGCList = true;
                                            // 保存全局设置
                                            SettingsHelper.SaveGlobalSettings();
                                        }
                                        if (this.window is MainWindow main)
                                            main.LoadMenu("");

                                        // 处理现有PDF预览控件
                                        CleanupExistingPdfPreview();

                                        // 创建并添加新的PDF预览控件
                                        int pdfPreWidth = panel_FileBox.Width - Scale(5);
                                        // Any old viewer is removed before the new one is added,
                                        // so panel_FileBox holds only this PdfPreview, sized from
                                        // the box minus scaled margins.
                                        int pdfPreHeight = panel_FileBox.Height - Scale(10);
                                        PdfPreview pdfPreview = new PdfPreview(window, pdfFilePath, 3, true) { Width = pdfPreWidth, Height = pdfPreHeight };
                                        panel_FileBox.Controls.Add(pdfPreview);
                                    }
                                }
                            }
                            else
                            {
                                // An extension that does not match only warns. Nothing is stored
                                // and the UI state stays as it was.
                                AntdUI.Modal.open(new AntdUI.Modal.Config(this.window, "提示", "请选择有效的投标投标工程量清单（.pdf）")
                                {
                                    Icon = TType.Warn,
                                    Padding = new Size(24, 20),
                                });
                            }
                        }
                        else // DIALOG_TYPE_EXCEL
                        {
                            // The Excel branch builds no viewer control. Success only switches to
                            // the label and tips panel, and _FileName is not touched.
                            if (ext == ".xlsx" || ext == ".xls")
                            {

                                FileInfo fileInfo = new FileInfo(fileDialog.FileName);
                                fileInfo.Attributes = FileAttributes.Normal;
                                bool isSaveSuccess = XmlFileDeal.UpOrDeleteFile(fileDialog.FileName, FILE_TYPE_EXCEL.ToString(), 1);
                                if (!isSaveSuccess)
                                {
                                    AntdUI.Modal.open(new AntdUI.Modal.Config(this.window, "提示", "投标投标工程量清单上传失败")
                                    {
                                        Icon = TType.Error,
                                        Padding = new Size(24, 20),
                                    });
                                }
                                else
                                {
                                    // 设置UI状态
                                    ShowExcelPreviewUI(fileDialog.SafeFileName);

                                    // 获取文件路径                                        
                                    string excelFilePath = XmlFileDeal.getFileFromXML(FILE_TYPE_EXCEL.ToString()).xmlFilePath;
                                    string pdfFilePath = XmlFileDeal.getFileFromXML(FILE_TYPE_PDF.ToString()).xmlFilePath;

                                    if (!string.IsNullOrEmpty(excelFilePath) && !string.IsNullOrEmpty(pdfFilePath))
                                    {
                                        GlobalSettings.haveTBGCList = true;
                                        // 保存全局设置
                                        SettingsHelper.SaveGlobalSettings();
                                    }
                                    // The menu is reloaded after every successful Excel save,
                                    // whether or not the PDF is present yet.
                                    if (this.window is MainWindow main)
                                        main.LoadMenu("");
                                }
                            }
                            else
                            {
                                AntdUI.Modal.open(new AntdUI.Modal.Config(this.window, "提示", "请选择有效的投标投标工程量清单（.xlsx或.xls）")
                                {
                                    Icon = TType.Warn,
                                    Padding = new Size(24, 20),
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception error)
            {
                // Catches failures from the dialog, from attribute changes on the file, and from
                // XmlFileDeal, and reports them without changing the panels.
                AntdUI.Message.error(window, error.Message, null, 3);
            }
        }

        /// <summary>
        /// Shows the PDF area and hides the Excel area. A stored path switches to the preview label
        /// (NRMC) and either keeps or rebuilds the viewer; an empty path shows the upload area.
        /// Cleanup runs through Task.Run, which marshals back with Invoke. The continuation is
        /// bound to the caller's synchronization context, so this method must be called on the UI
        /// thread. The continuation runs even if cleanup faulted, and such faults are not seen by
        /// the catch below.
        /// </summary>
        public void loadGCListFilePdf()
        {
            panel_GCListFile.Visible = true;
            panel_GCListFile1.Visible = false;

            try
            {
                // 从XML获取PDF文件路径
                var pdfxmlFile = XmlFileDeal.getFileFromXML(FILE_TYPE_PDF.ToString());
                // Stored in the static field so the continuation can read it after this method
                // returns.
                tbgcFilepathPdf = pdfxmlFile.xmlFilePath;

                if (!string.IsNullOrEmpty(tbgcFilepathPdf))
                {
                    // 更新UI状态
                    ShowPdfPreviewUI(pdfxmlFile.NRMC);

                    // 检查当前PDF预览控件是否为同一文件
                    if (tbgcFilepathPdf == _currentPdfFilePath && panel_FileBox.Controls.Count > 0)
                    {
                        // Nothing is rebuilt only when the path matches the last viewer built and
                        // that viewer is still the first child. An emptied panel always gets a
                        // fresh viewer.
                        if(panel_FileBox.Controls[0] is PdfPreview)
                            // 同一文件，不需要重新加载
                            return;
                    }
                    // 在新线程中执行资源清理操作
                    Task.Run(() => 
                    {
                        // 清理现有控件
                        if (panel_FileBox.InvokeRequired)
                        {
                            // The cleanup task runs on a pool thread, so InvokeRequired is true
                            // here and the control work is sent to the panel's UI thread.
                            panel_FileBox.Invoke(new Action(CleanupExistingPdfPreview));
                        }
                        else
                        {
                            CleanupExistingPdfPreview();
                        }
                    }).ContinueWith(t => 
                    {
                        // 返回主线程创建UI控件
                        if (panel_FileBox.InvokeRequired)
                        {
                            // The continuation already runs on the UI context, so this usually
                            // takes the direct branch below.
                            panel_FileBox.Invoke(new Action(CreateNewPdfPreview));
                        }
                        else
                        {
                            CreateNewPdfPreview();
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                }
                else
                {
                    // 未找到PDF文件，显示上传提示
                    ShowPdfUploadUI();
                }
            }
            catch (Exception exception)
            {
                // Only the synchronous part is covered here, such as reading the XML record or a
                // missing synchronization context.
                AntdUI.Message.warn(this.window, "PDF预览加载失败: " + exception.Message, null, 3);
            }
        }

        // 处理现有PDF预览控件
        private void CleanupExistingPdfPreview()
        {
            // Removes the first PdfPreview found, calls CleanupBrowserResources on it after
            // detaching it and disposes it. The loop stops at that control, and Clear then
            // detaches whatever else is left. Controls.Clear does not dispose the removed controls.
            if (panel_FileBox.Controls.Count > 0)
            {

                foreach (Control control in panel_FileBox.Controls)
                {
                    if (control is PdfPreview pdfPreview)
                    {
                        // 从容器中移除控件
                        panel_FileBox.Controls.Remove(pdfPreview);

                        // 使用控件提供的清理方法
                        pdfPreview.CleanupBrowserResources();
                        pdfPreview.Dispose();

                        break;
                    }
                }
                panel_FileBox.Controls.Clear();
            }
        }
        // 创建新的PDF预览控件
        private void CreateNewPdfPreview()
        {
            try
            {
                // At Dpi 1 with the example sizes this is 2432 - 5 = 2427 by 1150 - 30 = 1120.
                int pdfPreWidth = panel_FileBox.Width - Scale(5);
                int pdfPreHeight = panel_FileBox.Height - Scale(30);

                PdfPreview pdfPreview = new PdfPreview(window, tbgcFilepathPdf, 1, true)
                {
                    Width = pdfPreWidth,
                    Height = pdfPreHeight
                };

                panel_FileBox.Controls.Add(pdfPreview);
                // Recorded only after the viewer has been added. If creation throws, the next load
                // does not take the same-file shortcut and tries again.
                _currentPdfFilePath = tbgcFilepathPdf;
            }
            catch (Exception ex)
            {
                // Failures are only logged; the user sees the preview label with an empty area.
                LogHelper.WriteLog("创建PDF预览控件失败: " + ex.Message);
            }
        }


        /// <summary>
        /// Swaps to the Excel area and shows either the stored file's NRMC name with the tips panel
        /// or the upload area. No Excel viewer is created. Any exception becomes a generic warning
        /// modal.
        /// </summary>
        public void loadGCListFileExcel()
        {
            panel_GCListFile.Visible = false;
            panel_GCListFile1.Visible = true;

            try
            {
                // 优先从XML获取文件
                var excelxmlFile = XmlFileDeal.getFileFromXML(FILE_TYPE_EXCEL.ToString());

                string excelFilePath = excelxmlFile.xmlFilePath;
                if (!string.IsNullOrEmpty(excelFilePath))
                {
                    // 显示预览UI
                    ShowExcelPreviewUI(excelxmlFile.NRMC);
                }
                else
                {
                    // 未找到Excel文件，显示上传提示
                    ShowExcelUploadUI();
                }
            }
            catch (Exception)
            {
                AntdUI.Modal.open(new AntdUI.Modal.Config(this.window, "提示", "工程量清单加载失败！")
                {
                    Icon = TType.Warn,
                    Padding = new Size(24, 20),
                });
            }
        }

        // 添加一个标志来跟踪当前已加载的PDF文件
        private string _currentPdfFilePath = null;

        // 移除旧控件 卸载新控件 解决资源占用问题
        private void btn_Remove_Click(object sender, EventArgs e)
        {
            // The viewer is cleaned up, disposed and cleared first so the panel is empty. Because
            // of that, the same-file shortcut in loadGCListFilePdf cannot fire, and re-uploading
            // the same path still builds a viewer. Mode 2 is the mode both remove handlers use
            // with _FileName.
            CleanupExistingPdfPreview();
            ShowPdfUploadUI();
            XmlFileDeal.UpOrDeleteFile(_FileName, FILE_TYPE_PDF.ToString(), 2);
            // Removing the PDF resets the completeness flag and both isQz flags, then saves the
            // settings, so the menu reload below sees the new state.
            GlobalSettings.haveTBGCList = false;
            GlobalSettings.isQz = false;
            GlobalSettings.tbListIsQz = false;
            // 保存全局设置
            SettingsHelper.SaveGlobalSettings();
            if (this.window is MainWindow main)
                main.LoadMenu("");
            LogHelper.WriteProjectLog(GlobalSettings.ZBBH, GlobalSettings.GYSBH, "删除pdf工程量清单文件！");
        }
        private void btn_Remove1_Click(object sender, EventArgs e)
        {
            // Only haveTBGCList and isQz are reset here, then saved before the menu reload. No
            // viewer control needs clearing on the Excel side.
            ShowExcelUploadUI();
            XmlFileDeal.UpOrDeleteFile(_FileName, FILE_TYPE_EXCEL.ToString(), 2);
            GlobalSettings.haveTBGCList = false;
            GlobalSettings.isQz = false;
            // 保存全局设置
            SettingsHelper.SaveGlobalSettings();
            if (this.window is MainWindow main)
                main.LoadMenu("");
            LogHelper.WriteProjectLog(GlobalSettings.ZBBH, GlobalSettings.GYSBH, "删除excel工程量清单文件！");
        }

        /// <summary>
        /// Every resize reruns the full layout. This also fires while InitializeComponent sets
        /// Size, before x, y and the Tags exist; setControls then skips every control because all
        /// Tags are still null.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateContentBoxSize(); // 当控件大小改变时更新尺寸
        }

        // 拖拽上传文件
        private void panel_FileUp_DragEnter(object sender, DragEventArgs e)
        {
            // 判断数据类型是否为文件
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }
        // 拖拽上传文件
        private void panel_FileUp1_DragEnter(object sender, DragEventArgs e)
        {
            // 判断数据类型是否为文件
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        /// <summary>
        /// The drop counterpart of the PDF dialog branch. A drop without file data or with more
        /// than one file only warns. The label receives the full dropped path instead of a file
        /// name only, and the viewer is rebuilt from the stored path.
        /// </summary>
        private void panel_FileUp_DragDrop(object sender, DragEventArgs e)
        {
            // 获取拖拽的文件路径
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];

            // GetData with the as-cast yields null when the drop carries no file list.
            if (files == null)
            {
                AntdUI.Message.warn(window, "未检测到有效的文件", null, 3);
            }
            else if (files.Length != 1)
            {
                AntdUI.Message.warn(window, "只能上传一份文件", null, 3);
            }
            else
            {
                string filePath = files[0];
                string ext = Path.GetExtension(filePath)?.ToLowerInvariant();


                // Only the extension is checked; the file's content is not examined here.
                if (ext == ".pdf")
                {
                    _FileName = filePath;

                    FileInfo fileInfo = new FileInfo(filePath);
                    fileInfo.Attributes = FileAttributes.Normal;
                    bool isSaveSuccess = XmlFileDeal.UpOrDeleteFile(filePath, FILE_TYPE_PDF.ToString(), 1);
                    if (!isSaveSuccess)
                    {
                        AntdUI.Modal.open(new AntdUI.Modal.Config(this.window, "提示", "投标投标工程量清单上传失败")
                        {
                            Icon = TType.Error,
                            Padding = new Size(24, 20),
                        });
                    }
                    else
                    {
                        // 设置UI状态
                        ShowPdfPreviewUI(filePath);

                        // 获取文件路径                                        
                        string excelFilePath = XmlFileDeal.getFileFromXML(FILE_TYPE_EXCEL.ToString()).xmlFilePath;
                        string pdfFilePath = XmlFileDeal.getFileFromXML(FILE_TYPE_PDF.ToString()).xmlFilePath;
                        if (!string.IsNullOrEmpty(pdfFilePath))
                        {
                            LogHelper.WriteProjectLog(GlobalSettings.ZBBH, GlobalSettings.GYSBH, "成功上传pdf投标工程量清单，原文件地址：" + filePath);
                            if (!string.IsNullOrEmpty(excelFilePath) && !string.IsNullOrEmpty(pdfFilePath))
                            {
                                GlobalSettings.haveTBGCList = true;
                                // 保存全局设置
                                SettingsHelper.SaveGlobalSettings();
                            }
                            if (this.window is MainWindow main)
                                main.LoadMenu("");

                            // 处理现有PDF预览控件
                            CleanupExistingPdfPreview();

                            // 创建并添加新的PDF预览控件
                            int pdfPreWidth = panel_FileBox.Width - Scale(5);
                            // Uses the same 30-unit margin as CreateNewPdfPreview, so both
                            // creation paths give the same viewer height.
                            int pdfPreHeight = panel_FileBox.Height - Scale(30);
                            PdfPreview pdfPreview = new PdfPreview(window, pdfFilePath, 3, true) { Width = pdfPreWidth, Height = pdfPreHeight };
                            panel_FileBox.Controls.Add(pdfPreview);
                        }
                    }
                }
                else
                {
                    AntdUI.Modal.open(new AntdUI.Modal.Config(this.window, "提示", "请选择有效的投标投标工程量清单（.pdf）")
                    {
                        Icon = TType.Warn,
                        Padding = new Size(24, 20),
                    });
                }
               

               
            }
        }

        /// <summary>
        /// The drop counterpart of the Excel dialog branch, with the same single-file and extension
        /// checks.
        /// </summary>
        private void panel_FileUp1_DragDrop(object sender, DragEventArgs e)
        {
            // 获取拖拽的文件路径
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];

            if (files == null)
            {
               AntdUI.Message.warn(window, "未检测到有效的文件", null, 3);
            }
            else if (files.Length != 1)
            {
                AntdUI.Message.warn(window, "只能上传一份文件", null, 3);
            }
            else
            {
                string filePath = files[0];
                string ext = Path.GetExtension(filePath)?.ToLowerInvariant();


                if (ext == ".xlsx" || ext == ".xls")
                {

                    FileInfo fileInfo = new FileInfo(filePath);
                    fileInfo.Attributes = FileAttributes.Normal;
                    bool isSaveSuccess = XmlFileDeal.UpOrDeleteFile(filePath, FILE_TYPE_EXCEL.ToString(), 1);
                    if (!isSaveSuccess)
                    {
                        AntdUI.Modal.open(new AntdUI.Modal.Config(this.window, "提示", "投标投标工程量清单上传失败")
                        {
                            Icon = TType.Error,
                            Padding = new Size(24, 20),
                        });
                    }
                    else
                    {
                        // 设置UI状态
                        ShowExcelPreviewUI(filePath);

                        // 获取文件路径                                        
                        string excelFilePath = XmlFileDeal.getFileFromXML(FILE_TYPE_EXCEL.ToString()).xmlFilePath;
                        string pdfFilePath = XmlFileDeal.getFileFromXML(FILE_TYPE_PDF.ToString()).xmlFilePath;
                        if (!string.IsNullOrEmpty(excelFilePath) && !string.IsNullOrEmpty(pdfFilePath))
                        {
                            GlobalSettings.haveTBGCList = true;
                            // 保存全局设置
                            SettingsHelper.SaveGlobalSettings();
                        }
                        // As in the dialog path, the menu is reloaded after haveTBGCList is
                        // updated and saved.
                        if (this.window is MainWindow main)
                            main.LoadMenu("");
                    }
                }
                else
                {
                    AntdUI.Modal.open(new AntdUI.Modal.Config(this.window, "提示", "请选择有效的投标投标工程量清单（.xlsx或.xls）")
                    {
                        Icon = TType.Warn,
                        Padding = new Size(24, 20),
                    });
                }
            }
        }
    }
}
