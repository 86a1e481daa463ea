/*
 * Shows a tender project's fixed details beside editable bid fields, builds one price box per bid
 * total at load time, and writes the supplier's entries back to the bid file through XmlFileDeal.
 * The constructor builds the controls and runs LoadData with isLoading set, so filling the boxes
 * does not start a save. It then records each control's original geometry in its Tag so later
 * resizes scale from that baseline. Typing in the delivery, quality or price boxes restarts a 500
 * ms timer; when it fires, SaveData(true) saves without required-field checks, while the save
 * button calls SaveData(false) with them. A successful save refreshes projectInfo and the static
 * tbbj string, sets GlobalSettings.isSave, and asks the main window to enable and reload its menu.
 */
using AntdUI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZennoZa.Utils;
using ZennoZa.Models;
using System.Globalization;
using Label = System.Windows.Forms.Label;
using Panel = System.Windows.Forms.Panel;
using Message = System.Windows.Forms.Message;

namespace ZennoZa.Views
{
    /// <summary>
    /// A UserControl hosted in an AntdUI window. The window reference owns every modal message, and
    /// when it is a MainWindow it is also used to unlock menu navigation after a save.
    /// </summary>
    public class BaseInfo : UserControl
    {
        private readonly AntdUI.Window window;
        private static MainWindow mainWindow;

        /// <summary>
        /// Captured once in the constructor; ReWinformLayout divides the current size by these to
        /// get the scale factors.
        /// </summary>
        private readonly float x;//定义当前窗体的宽度
        private readonly float y;//定义当前窗体的高度

        private AntdUI.Panel panel_contentBox;
        private Panel panel6;
        private AntdUI.Input txt_tbPhone;
        private AntdUI.Input txt_tbCompany;
        private AntdUI.Input txt_agency;
        private AntdUI.Input txt_tbPerson;
        private AntdUI.Input txt_kbDate;
        private AntdUI.Input txt_projectNum;
        private Label label23;
        private Label label14;
        private Label label12;
        private Label label16;
        private Label label18;
        private Label label20;
        private AntdUI.Panel panel_kbBox2;
        private AntdUI.Input txt_quality;
        private Label label10;
        private AntdUI.Input txt_ghDate;
        private Label label8;
        private Panel panel_kbBox1;
        private AntdUI.Input txt_price1;
        private Label label3;
        private AntdUI.Panel panel_kbTitleBox;
        private AntdUI.Label lb_kbtitle;
        private AntdUI.Panel panel_proTitleBox;
        private AntdUI.Label lb_proTitle;
        private AntdUI.Panel panel2;
        private AntdUI.Panel panel1;
        private AntdUI.Button btn_save;
        private AntdUI.Label label_title;
        private System.Windows.Forms.Timer timerAutoSave;

        /// <summary>
        /// Replaced by LoadData and after each successful save; its JHGHQ, ZLBZ and TBBJ hold the
        /// saved delivery period, quality standard and comma-joined bid totals.
        /// </summary>
        private ProjectInfo projectInfo = new ProjectInfo();

        // 添加标志位防止Input控件触发保存
        private bool isLoading = false;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Comma-joined bid totals, shared through a static field. LoadData resets it from the bid
        /// file, and UpdateTbbjValue rebuilds it from the price boxes before every save.
        /// </summary>
        public static string tbbj = "";

        public BaseInfo(AntdUI.Window _window)
        {
            window = _window;
            // 启用双缓冲，减少闪烁
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            // 初始化UI（但不加载数据）
            this.SuspendLayout();
            // InitializeComponent must run before LoadData, because LoadData fills and repositions
            // the designer controls created here.
            InitializeComponent();
            EnableDoubleBuffering(this);
            this.ResumeLayout(false);

            // 加载数据
            LoadData();

            // 更新布局
            UpdateContentBoxSize();

            // 保存窗体原始尺寸
            x = this.Width;
            y = this.Height;
            setTag(this);

            // The timer is armed only by Input_TextChanged; stopping it in the Tick handler makes
            // each countdown fire once.
            timerAutoSave.Interval = 500; // 设置自动保存的时间间隔为500毫秒
            timerAutoSave.Tick += TimerAutoSave_Tick; // 添加定时器的Tick事件处理程序

            // These handlers are attached after LoadData has filled the boxes, so the initial text
            // does not arm the timer. The generated price boxes are wired inside LoadData and rely
            // on isLoading for the same effect.
            txt_ghDate.TextChanged += new EventHandler(Input_TextChanged);
            txt_quality.TextChanged += Input_TextChanged;
        }
        /// <summary>
        /// Converts a design-time pixel value using AntdUI's DPI factor, truncating the result; at
        /// a factor of 1.5, 25 becomes 37.
        /// </summary>
        private int Scale(float value)
        {
            return (int)(value * AntdUI.Config.Dpi);
        }

        /// <summary>
        /// Pins the content panel to the top-left and rescales its children. It then leaves a
        /// DPI-scaled margin of 6 on the right and 25 at the bottom.
        /// </summary>
        private void UpdateContentBoxSize()
        {
            panel_contentBox.Location = new Point(0, 0);
            ReWinformLayout();

            panel_contentBox.Width = this.Width - Scale(6f);
            panel_contentBox.Height = this.Height - Scale(25f);
        }
        #region 自适应窗体缩放
        /// <summary>
        /// 记录窗体和其控件的初始位置和大小
        /// </summary>
        /// <param name="cons"></param>
        private void setTag(Control cons)
        {
            // Stores width;height;left;top;font size as a semicolon string in each control's Tag,
            // recursing into containers. setControls parses this exact five-field order, so both
            // must change together, and a second call overwrites the baseline with the current
            // geometry.
            foreach (Control con in cons.Controls)
            {
                con.Tag = con.Width + ";" + con.Height + ";" + con.Left + ";" + con.Top + ";" + con.Font.Size;
                if (con.Controls.Count > 0)
                {
                    setTag(con);
                }
            }
        }

        private void setControls(float newx, float newy, Control cons)
        {
            foreach (Control con in cons.Controls)
            {
                // A control without a Tag is skipped together with all of its children, because
                // the recursion below is never reached for it.
                if (con.Tag == null) continue;
                var mytag = con.Tag.ToString().Split(';');
                // Bounds are rebuilt from the Tag baseline rather than the current size, so
                // repeated resizes do not accumulate rounding; a 600-wide box at newx 1.25 becomes
                // 750.
                con.Width = Convert.ToInt32(Convert.ToSingle(mytag[0]) * newx);
                con.Height = Convert.ToInt32(Convert.ToSingle(mytag[1]) * newy);
                con.Left = Convert.ToInt32(Convert.ToSingle(mytag[2]) * newx);
                con.Top = Convert.ToInt32(Convert.ToSingle(mytag[3]) * newy);
                // Font size follows the vertical factor only; a 12 pt font at newy 0.8 becomes 9.6
                // pt.
                var currentSize = Convert.ToSingle(mytag[4]) * newy;
                if (currentSize > 0)
                {
                    con.Font = new Font(con.Font.Name, currentSize, con.Font.Style, con.Font.Unit);
                }
                con.Focus();
                if (con.Controls.Count > 0)
                {
                    setControls(newx, newy, con);
                }
            }
        }

        private void ReWinformLayout()
        {
            // Both factors are floored at 0.8, so below 80% of the baseline the contents stop
            // shrinking. For example, a width of 1260 against a baseline of 2520 gives 0.5, which
            // is raised to 0.8.
            float newx = Math.Max(0.8f, this.Width / x); // 防止缩得太小
            float newy = Math.Max(0.8f, this.Height / y); // 防止缩得太小
            setControls(newx, newy, this);
        }
        #endregion


        /// <summary>
        /// DoubleBuffered is protected on Control, so it is set through reflection. The recursion
        /// covers only controls present at the time of the call, which means the price boxes
        /// LoadData adds later are not included.
        /// </summary>
        private void EnableDoubleBuffering(Control control)
        {
            // 通过反射启用控件的双缓冲
            typeof(Control).InvokeMember(
                "DoubleBuffered",
                System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.SetProperty,
                null, control, new object[] { true });

            // 递归处理所有子控件
            foreach (Control child in control.Controls)
            {
                EnableDoubleBuffering(child);
            }
        }

        /// <summary>
        /// 使用AntdUI美化消息提示
        /// </summary>
        /// <param name="message">提示文本</param>
        private void ShowSuccessModal(string message)
        {
            // All three modal helpers share the same title and padding and differ only in icon;
            // each opens over the window passed to the constructor.
            AntdUI.Modal.open(new AntdUI.Modal.Config(window, "保存提示", message)
            {
                Icon = TType.Success,
                Padding = new Size(24, 20)
            });
        }
        /// <summary>
        /// 使用AntdUI美化消息提示
        /// </summary>
        /// <param name="message">提示文本</param>
        private void ShowErrorModal(string message)
        {
            AntdUI.Modal.open(new AntdUI.Modal.Config(window, "保存提示", message)
            {
                Icon = TType.Error,  //错误场景
                Padding = new Size(24, 20)
            });
        }
        /// <summary>
        /// 使用AntdUI美化消息提示
        /// </summary>
        /// <param name="message">提示文本</param>
        private void ShowWarningModal(string message)
        {
            AntdUI.Modal.open(new AntdUI.Modal.Config(window, "保存提示", message)
            {
                Icon = TType.Warn,
                Padding = new Size(24, 20)
            });
        }


        /// <summary>
        /// 加载项目基本信息及开标一览表信息，从当前路径的XML文件中
        /// </summary>
        public void LoadData()
        {
            // Set first and cleared at the end, so TextChanged events raised while the boxes are
            // filled, and SaveData itself, return at once during the load.
            isLoading = true;

            // 暂停布局以防止闪烁
            this.SuspendLayout();

            string filePath = XmlFileDeal.getFileFromXML("1").xmlFilePath;

            // 预读取文件以确保文件状态刷新
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
            fileInfo.Refresh();

            // 分批读取数据
            ProjectInfo tempInfo = null;
            // Makes up to three reads 50 ms apart and stops early once the project info has a
            // delivery period or a quality standard.
            for (int attempts = 0; attempts < 3; attempts++)
            {
                tempInfo = XmlFileDeal.getProjectInfo();
                if (tempInfo != null && (!string.IsNullOrEmpty(tempInfo.JHGHQ) || !string.IsNullOrEmpty(tempInfo.ZLBZ)))
                {
                    break;
                }
                System.Threading.Thread.Sleep(50);
            }

            // If every attempt returned null, one more read is made; if that is also null, the
            // field assignments further down are skipped.
            projectInfo = tempInfo ?? XmlFileDeal.getProjectInfo();
            tbbj = projectInfo?.TBBJ ?? "";

            // In the prequalification phase the price panel is hidden and the delivery/quality
            // panel moves to a fixed spot in its place. The quality label also reads as a
            // requirement there, and the placeholders refer to the prequalification document.
            if (GlobalSettings.isPhaseOne)
            {
                // 资格预审阶段不显示投标总价
                panel_kbBox1.Visible = false;
                panel_kbBox2.Location = new Point(30, 240);
                txt_ghDate.PlaceholderText = "请根据资格预审文件要求填写计划供货期。";
                txt_quality.PlaceholderText = "请根据资格预审文件要求填写质量要求内容。";
                label10.Text = "质量要求";
            }
            else
            {
                txt_ghDate.PlaceholderText = "请根据招标文件要求填写计划供货期。";
                txt_quality.PlaceholderText = "请根据招标文件要求填写质量标准。";
                // Removes the designer's txt_price1 and label3, so every price box from here on is
                // created below with the names txt_price1, txt_price2, and so on.
                panel_kbBox1.Controls.Clear();
                try
                {
                    // The box count comes from the control-price count in the file. When that is
                    // below 1, it falls back to the number of comma-separated parts in TBBJ, and
                    // to a single box when TBBJ is empty; TBBJ "100,200" with no control prices
                    // gives two boxes.
                    int priceCount = XmlFileDeal.GetControlPriceCount(filePath);
                    int totalPrices = priceCount;
                    if (totalPrices < 1)
                    {
                        if (!string.IsNullOrEmpty(projectInfo?.TBBJ))
                        {
                            var tbbjParts = projectInfo.TBBJ.Split(',');
                            totalPrices = tbbjParts.Length;
                        }
                        else
                        {
                            // 没有任何价格数据时，显示1个投标总价框
                            totalPrices = 1;
                        }
                    }

                    if (totalPrices > 0)
                    {
                        int controlWidth = 800;
                        int verticalSpacing = 75;
                        int yStartPosition = 11;

                        int currentIndex = 0;
                        // Boxes go two per row. Indexes 0 and 1 share row 0 at y 11, index 2
                        // starts row 1 at y 11 + 75 = 86, and the second column is shifted right
                        // by controlWidth plus the first column's offsets.
                        for (int i = 0; i < totalPrices; i++)
                        {
                            int row = currentIndex / 2;
                            int col = currentIndex % 2;

                            // 计算精确的垂直位置，使标签和输入框垂直对齐
                            int verticalOffset = yStartPosition + (row * verticalSpacing);

                            // 动态确定标题文本
                            string labelText = "投标总价(元)：";
                            if (priceCount > 1)
                            {
                                // Numbered labels appear only when the file declares more than one
                                // control price. Boxes created from the TBBJ fallback keep the
                                // plain label even when there are several.
                                labelText = $"投标总价{currentIndex + 1}(元)：";
                            }

                            // 创建标题标签
                            Label titleLabel = new Label()
                            {
                                Name = "lb_title" + (currentIndex + 1),
                                Text = labelText,
                                TextAlign = ContentAlignment.MiddleRight,
                                Location = new Point(col == 0 ? 52 : controlWidth + 182, verticalOffset + 11),
                                Size = new Size(210, 31),
                                Font = new Font("Microsoft YaHei UI", 12F, FontStyle.Bold),
                                Margin = new Padding(5, 0, 5, 0),
                                BackColor = Color.Transparent
                            };
                            panel_kbBox1.Controls.Add(titleLabel);

                            // 创建输入框
                            AntdUI.Input priceInput = new AntdUI.Input()
                            {
                                Name = "txt_price" + (currentIndex + 1),
                                Font = new Font("Microsoft YaHei UI", 12F),
                                ForeColor = Color.FromArgb(51, 51, 51),
                                Location = new Point(col == 0 ? 279 : controlWidth + 409, verticalOffset),
                                Margin = new Padding(5, 2, 5, 2),
                                Radius = 2,
                                Text = "",
                                PlaceholderText = "请输入投标总价", // 添加提示文本
                                Size = new Size(600, 60)
                            };
                            panel_kbBox1.Controls.Add(priceInput);
                            // Each generated box arms the auto-save timer and filters keystrokes
                            // through Input_VerifyChar. UpdateTbbjValue and the fill-in code below
                            // find the boxes again by the names set above.
                            priceInput.TextChanged += Input_TextChanged;
                            priceInput.VerifyChar += Input_VerifyChar;

                            currentIndex++;
                        }

                        // 根据控件数量动态调整容器高度
                        int rows = (totalPrices + 1) / 2; // 向上取整
                        // The row count rounds up, so 3 boxes give (3 + 1) / 2 = 2 rows and a
                        // height of 11 + 2 * 75 = 161.
                        int requiredHeight = yStartPosition + (rows * verticalSpacing);
                        panel_kbBox1.Size = new Size(panel_kbBox1.Width, requiredHeight);

                        // 向下移动panel_kbBox2
                        int newY = panel_kbBox1.Location.Y + panel_kbBox1.Height;
                        // The delivery/quality panel is placed 20 below the resized price panel,
                        // so it stays clear of the last price row.
                        panel_kbBox2.Location = new Point(panel_kbBox2.Location.X, newY + 20);

                    }


                    // 如果XML中有价格数据，则显示在输入框中
                    var priceDataList = XmlFileDeal.GetMostFilesFromXML(2);
                    // When GetMostFilesFromXML(2) returns any entries, the boxes are locked and
                    // filled from the HZB JSON in the file at GCListFilePath. Otherwise they stay
                    // editable and are filled from TBBJ.
                    if (priceDataList.Count > 0)
                    {
                        // 设置控件为只读
                        for (int i = 0; i < totalPrices; i++)
                        {
                            var control = panel_kbBox1.Controls["txt_price" + (i + 1)] as AntdUI.Input;
                            if (control != null)
                            {
                                control.ReadOnly = true;
                                // Disabled boxes still feed UpdateTbbjValue, which reads only
                                // Text, so their values are still saved.
                                control.Enabled = false;  // 禁用控件
                                control.BackColor = Color.LightGray;
                                control.ForeColor = Color.DarkSlateGray;
                            }
                        }

                        // 优先从安装清单Excel文件读取价格数据
                        string priceData = XmlFileDeal.GetDataFromXML(GlobalSettings.GCListFilePath, "工程信息及汇总", "HZB");
                        // Empty HZB data leaves the locked boxes blank.
                        if (!string.IsNullOrEmpty(priceData))
                        {
                            try
                            {
                                var options = new System.Text.Json.JsonSerializerOptions
                                {
                                    Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                                    ReadCommentHandling = System.Text.Json.JsonCommentHandling.Skip,
                                    AllowTrailingCommas = true
                                };

                                // Expects a JSON array of string-to-string objects; the je value
                                // of object i goes into box i+1. Objects beyond the box count are
                                // ignored, and a parse failure is only logged, leaving the boxes
                                // locked.
                                var priceList = System.Text.Json.JsonSerializer.Deserialize<List<Dictionary<string, string>>>(priceData, options);
                                if (priceList != null && priceList.Count > 0)
                                {
                                    for (int i = 0; i < Math.Min(priceList.Count, totalPrices); i++)
                                    {
                                        if (priceList[i].ContainsKey("je") && panel_kbBox1.Controls["txt_price" + (i + 1)] is AntdUI.Input priceInput)
                                        {
                                            if (!string.IsNullOrEmpty(priceList[i]["je"]))
                                            {
                                                priceInput.Text = priceList[i]["je"];
                                            }
                                            else
                                            {
                                                priceInput.Text = "";
                                                priceInput.PlaceholderText = "请输入投标总价";
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                LogHelper.WriteLog("解析priceData失败: " + ex.Message);
                            }
                        }
                    }
                    else
                    {
                        // 从投标文件XML中读取投标价格数据，即用户最初写入的投标报价数据
                        if (!string.IsNullOrEmpty(projectInfo?.TBBJ))
                        {
                            // The split is positional: "100,,300" fills boxes 1 and 3, and leaves
                            // box 2 blank with its placeholder. Parts beyond the box count are
                            // dropped.
                            string[] tbVal = projectInfo.TBBJ.Split(',');
                            for (int i = 0; i < Math.Min(tbVal.Length, totalPrices); i++)
                            {
                                if (panel_kbBox1.Controls["txt_price" + (i + 1)] is AntdUI.Input priceInput)
                                {
                                    // 只有当有实际数据时才显示，否则显示空文本和提示文本
                                    if (!string.IsNullOrEmpty(tbVal[i]))
                                    {
                                        priceInput.Text = tbVal[i];
                                    }
                                    else
                                    {
                                        priceInput.Text = "";
                                        priceInput.PlaceholderText = "请输入投标总价";
                                    }
                                }
                            }
                        }
                        else
                        {
                            // 如果没有投标价格数据，则为所有输入框设置提示文本
                            if (totalPrices > 0)
                            {
                                for (int i = 0; i < totalPrices; i++)
                                {
                                    AntdUI.Input priceInput = panel_kbBox1.Controls["txt_price" + (i + 1)] as AntdUI.Input;
                                    if (priceInput != null)
                                    {
                                        priceInput.Text = "";
                                        priceInput.PlaceholderText = "请输入投标总价";
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("加载数据时发生异常: " + ex.Message);
                }
            }


            // This block sits outside the price section's try, so the project fields and the two
            // editable text fields are filled even when building the price boxes threw.
            if (projectInfo != null)
            {
                txt_projectNum.Text = projectInfo.ZBBH;
                txt_agency.Text = projectInfo.DLJGMC;
                txt_kbDate.Text = projectInfo.KBSJ;
                txt_tbCompany.Text = projectInfo.GYSMC;
                txt_tbPerson.Text = projectInfo.ZB_BMGYS_GYSLXR;
                txt_tbPhone.Text = projectInfo.ZB_BMGYS_GYSLXDH;
                label_title.Text = projectInfo.XMMC;
                txt_ghDate.Text = projectInfo.JHGHQ;
                txt_quality.Text = projectInfo.ZLBZ;
                GlobalSettings.XMMC = projectInfo.XMMC;

            }

            // 恢复布局
            this.ResumeLayout(false);
            this.PerformLayout();

            // Records the generated price boxes' baseline geometry so resizing can scale them. It
            // runs after ResumeLayout, so the Tags hold the laid-out bounds.
            setTag(panel_kbBox1);

            ReWinformLayout();
            isLoading = false;
        }

        /// <summary>
        /// 从动态生成的价格输入框中更新tbbj值
        /// </summary>
        private void UpdateTbbjValue()
        {
            // Walks txt_price1, txt_price2 and so on until a name is missing, so a gap in the
            // numbering ends the scan.
            try
            {
                var priceValues = new System.Text.StringBuilder();
                int index = 1;

                // 动态获取所有价格输入框的值
                while (true)
                {
                    AntdUI.Input priceInput = panel_kbBox1.Controls["txt_price" + index] as AntdUI.Input;
                    if (priceInput == null)
                    {
                        break;
                    }

                    string value = priceInput.Text;
                    // Blank, "0" and "0.00" entries are kept as empty slots so each amount stays
                    // in its box's position; boxes "100", "", "300" give "100,,300".
                    if (!string.IsNullOrEmpty(value) && value != "0" && value != "0.00")
                    {
                        priceValues.Append(value);
                    }
                    priceValues.Append(",");

                    index++;
                }

                // 移除末尾的逗号
                tbbj = priceValues.ToString().TrimEnd(',');
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("更新tbbj值时发生异常: " + ex.Message);
            }
        }

        /// <summary>
        /// Returning zero for WM_ERASEBKGND without calling the base skips background erasing and
        /// leaves all drawing to the paint pass.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // 屏蔽背景擦除消息，减少闪烁
            if (m.Msg == 0x14) // WM_ERASEBKGND
            {
                m.Result = IntPtr.Zero;
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// A manual save (isAuto false) enforces the required fields with warnings; an auto-save
        /// skips those checks, so a partly filled form is still written. The length limits apply to
        /// both, and any warning returns before the file is touched.
        /// </summary>
        public void SaveData(bool isAuto)
        {
            try
            {
                // Drops saves fired while LoadData is filling the form.
                if (isLoading) return;

                // 获取输入框的值
                string jhghq = txt_ghDate.Text.Trim();
                string zlbz = txt_quality.Text.Trim();

                // 动态获取所有价格输入框的值并转换为tbbj格式
                UpdateTbbjValue();

                // The required-field checks run in a fixed order and stop at the first failure, so
                // only one warning is shown per click.
                if (!isAuto)
                {
                    // 只有手动保存（按钮点击）时才进行严格的字段验证
                    // 这样可以避免前端加载时因字段验证失败而触发错误消息框
                    if (!GlobalSettings.isPhaseOne)
                    {
                        // 如果外标文件中有工程项目清单表，则必须输入至少一个投标总价
                        if (GlobalSettings.haveZBGCList)
                        {
                            // UpdateTbbjValue keeps blank, "0" and "0.00" entries only as empty
                            // slots and trims the trailing ones, so tbbj is empty here exactly
                            // when every price box is blank, "0" or "0.00".
                            if (string.IsNullOrEmpty(tbbj) || tbbj == "0" || tbbj == "0.00")
                            {
                                ShowWarningModal("请输入投标总价（必填项）");
                                return;
                            }
                        }
                    }
                    if (string.IsNullOrEmpty(jhghq))
                    {
                        ShowWarningModal("请输入计划供货期（必填项）");
                        return;
                    }

                    if (string.IsNullOrEmpty(zlbz))
                    {
                        ShowWarningModal("请输入质量标准（必填项）");
                        return;
                    }
                }

                // 长度验证
                if (jhghq.Length > 500)
                {
                    // The 500-character caps apply to the trimmed text on auto-saves too, so an
                    // over-long entry shows this warning while the user is still typing.
                    ShowWarningModal("计划供货期字段超长，最多可输入500个字符！");
                    return;
                }
                if (zlbz.Length > 500)
                {
                    ShowWarningModal("质量标准字段超长，最多可输入500个字符！");
                    return;
                }

                // 调用保存方法
                bool saveResult = XmlFileDeal.EditTBFileXML(jhghq, zlbz, tbbj);

                // On success the project info is read back from the file, then overwritten with
                // the values just saved, so projectInfo matches this save whatever the read
                // returned.
                if (saveResult)
                {
                    // 保存成功，重新读取文件以确认保存结果
                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(XmlFileDeal.getFileFromXML("1").xmlFilePath);
                    fileInfo.Refresh();

                    // Pauses the UI thread for 100 ms before reading the file back.
                    System.Threading.Thread.Sleep(100);

                    // 更新后的数据
                    projectInfo = XmlFileDeal.getProjectInfo();
                    projectInfo.JHGHQ = jhghq;
                    projectInfo.ZLBZ = zlbz;
                    projectInfo.TBBJ = tbbj;
                    tbbj = projectInfo.TBBJ;

                    // 全局变量标记
                    if (!GlobalSettings.isPhaseOne)
                    {
                        // isSave records completeness. In the bid phase it needs a delivery
                        // period, a quality standard and a non-empty tbbj; in prequalification it
                        // needs only the first two.
                        if (!string.IsNullOrEmpty(jhghq) && !string.IsNullOrEmpty(zlbz) &&
                            !string.IsNullOrEmpty(tbbj) && (tbbj != "0" || tbbj != "0.00"))
                        {
                            GlobalSettings.isSave = true;
                        }
                        else
                        {
                            GlobalSettings.isSave = false;
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(jhghq) && !string.IsNullOrEmpty(zlbz))
                        {
                            GlobalSettings.isSave = true;
                        }
                        else
                        {
                            GlobalSettings.isSave = false;
                        }
                    }

                    // 保存到配置文件
                    SettingsHelper.SaveGlobalSettings();

                    // 如果所有必填项都已填写，则启用菜单导航
                    if (window is MainWindow mainWindow)
                    {
                        // BtnEnable runs at once on the UI thread. The menu reload waits 150 ms on
                        // a pool thread and is marshalled back with Invoke, because Windows Forms
                        // controls may only be touched from their own thread.
                        mainWindow.BtnEnable();

                        // 创建UI线程安全的异步任务，避免阻塞主线程
                        System.Threading.Tasks.Task.Run(() =>
                        {
                            // 添加合理的延迟，确保数据已完全刷新
                            System.Threading.Thread.Sleep(150);

                            // 通过 Invoke 到 UI 线程执行菜单加载
                            mainWindow.Invoke(new System.Windows.Forms.MethodInvoker(() =>
                            {
                                mainWindow.LoadMenu(""); // 刷新菜单状态
                            }));
                        });
                    }

                    // Auto-saves log here as well, so the project log gets an entry after every
                    // debounced save that succeeds.
                    LogHelper.WriteProjectLog(GlobalSettings.ZBBH, GlobalSettings.GYSBH,
                        "成功保存开标一览表信息，计划供货期：" + jhghq + ",质量标准：" + zlbz);

                    if (!isAuto)
                    {
                        ShowSuccessModal("保存成功！");
                    }
                }
                else
                {
                    if (!isAuto)
                    {
                        ShowErrorModal("保存失败！");
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from any step, including an auto-save, opens an error modal. A
                // false result from EditTBFileXML stays silent for auto-saves.
                LogHelper.WriteProjectLog(GlobalSettings.ZBBH, GlobalSettings.GYSBH, "保存开标一览表信息时发生异常：" + ex.Message);
                ShowErrorModal("保存过程中发生错误：" + ex.Message);
            }
        }


        private void btn_save_Click(object sender, EventArgs e)
        {
            SaveData(false);
        }
        /// <summary>
        /// Every size change re-pins and resizes the content panel. The Resize handler below also
        /// calls ReWinformLayout, so one resize rescales twice.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e); // 调用基类的事件处理
            UpdateContentBoxSize(); // 更新 _contentBox 的大小
        }

        private void BaseInfo_Resize(object sender, EventArgs e)
        {
            ReWinformLayout();
        }

        private void TimerAutoSave_Tick(object sender, EventArgs e)
        {
            // Stopping first makes each burst of typing produce a single auto-save.
            timerAutoSave.Stop();
            SaveData(true); // true表示自动保存
        }

        private void Input_TextChanged(object sender, EventArgs e) //文本防抖
        {

            // Keeps the text assignments made during LoadData from starting an auto-save.
            if (isLoading) return; // 如果正在加载数据，则不触发保存

            // 空值处理逻辑
            if (sender is AntdUI.InputNumber control)
            {
                if (string.IsNullOrEmpty(control.Text))
                {
                    control.Text = ""; // 确保显示空而不是0
                }

            }


            // Debounce: every change restarts the 500 ms countdown, so a save happens only after
            // half a second with no further edits.
            timerAutoSave.Stop();
            timerAutoSave.Start();
        }

        private void Input_VerifyChar(object sender, InputVerifyCharEventArgs e)
        {
            // Limits price boxes to non-negative amounts with at most two decimals, using the
            // current culture's decimal separator. It accepts digits, one separator after at least
            // one digit, backspace, and the full-width stop, which is turned into '.'.
            System.Globalization.NumberFormatInfo numberFormat = System.Globalization.CultureInfo.CurrentCulture.NumberFormat;
            string NumberDecimalSeparator = numberFormat.NumberDecimalSeparator;
            string s1 = e.Char.ToString();
            if (!(sender is AntdUI.Input tb)) { e.Result = false; return; }

            string tx = tb.Text;
            // The checks below look only at the existing text, not the caret position, so once
            // "12.34" is entered any further digit is refused, even one typed before the
            // separator.
            if (e.Char == '-') // 完全禁止负数
            {
                e.Result = false;
            }
            else if (Char.IsDigit(e.Char))// 首先判断是数字
            {

                //小数点之后不能超过2位
                //找出小数点在第几位
                int pint = tx.IndexOf(NumberDecimalSeparator);
                ////小数点<0 说明用户没有输入小数点,是小数点之前的位数
                if (pint >= 0)
                {
                    //获取小数点后输入文本的位数
                    int dotpoint = tx.Length - pint - 1;
                    //判断小数点后输入文本的位数是否超过2位
                    if (dotpoint >= 2)
                    {
                        //超过2位，则不允许输入
                        e.Result = false; return;
                    }
                }
                e.Result = true;
            }
            else if (s1.Equals(NumberDecimalSeparator)) //把Keys转换成string类型，然后跟DecimalSeparator进行比较
            {
                //首先判断小数点有没有输入//Contains方法在字符串中查找另一个字符串，是否被包含//
                if (tx.Contains(NumberDecimalSeparator))
                {
                    e.Result = false; return;
                }
                //判断以前有没有输入值
                else if (string.IsNullOrEmpty(tx))
                {
                    e.Result = false; return;
                }
                //字符串表示小数点
                else
                {
                    e.Result = true; return;
                }

            }
            else if (e.Char == (char)8)// 退格
            {
                e.Result = true;
            }
            // 处理中文句号（。）
            else if (e.Char == '。')
            {
                // Follows the same rules as the separator branch; ReplaceText then makes the box
                // receive '.' in place of the full-width stop.
                if (tx.Contains(NumberDecimalSeparator))
                {
                    e.Result = false; return;
                }

                // 判断以前有没有输入值
                if (string.IsNullOrEmpty(tx))
                {
                    e.Result = false; return;
                }

                // 设置替换文本为标准点号
                e.ReplaceText = ".";
                e.Result = true;
                return;
            }
            else//过滤所有其他字符
            {
                e.Result = false;
                return;
            }
        }

        /// <summary>
        /// Disposing the container also disposes timerAutoSave, which stops it together with the
        /// control.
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
        /// Designer layout in unscaled pixels with AutoScaleMode.None. These sizes become the
        /// baselines setTag records, and txt_price1 and label3 are cleared by LoadData in the bid
        /// phase.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            panel_contentBox = new AntdUI.Panel();
            btn_save = new AntdUI.Button();
            panel2 = new AntdUI.Panel();
            panel1 = new AntdUI.Panel();
            panel_proTitleBox = new AntdUI.Panel();
            lb_proTitle = new AntdUI.Label();
            panel_kbTitleBox = new AntdUI.Panel();
            lb_kbtitle = new AntdUI.Label();
            panel6 = new Panel();
            txt_tbPhone = new AntdUI.Input();
            txt_tbCompany = new AntdUI.Input();
            txt_agency = new AntdUI.Input();
            txt_tbPerson = new AntdUI.Input();
            txt_kbDate = new AntdUI.Input();
            txt_projectNum = new AntdUI.Input();
            label23 = new Label();
            label14 = new Label();
            label12 = new Label();
            label16 = new Label();
            label18 = new Label();
            label20 = new Label();
            panel_kbBox2 = new AntdUI.Panel();
            txt_quality = new AntdUI.Input();
            label10 = new Label();
            txt_ghDate = new AntdUI.Input();
            label8 = new Label();
            panel_kbBox1 = new Panel();
            txt_price1 = new AntdUI.Input();
            label3 = new Label();
            label_title = new AntdUI.Label();
            timerAutoSave = new System.Windows.Forms.Timer(components);
            panel_contentBox.SuspendLayout();
            panel_proTitleBox.SuspendLayout();
            panel_kbTitleBox.SuspendLayout();
            panel6.SuspendLayout();
            panel_kbBox2.SuspendLayout();
            panel_kbBox1.SuspendLayout();
            SuspendLayout();
            // 
            // panel_contentBox
            // 
            panel_contentBox.Controls.Add(btn_save);
            panel_contentBox.Controls.Add(panel2);
            panel_contentBox.Controls.Add(panel1);
            panel_contentBox.Controls.Add(panel_proTitleBox);
            panel_contentBox.Controls.Add(panel_kbTitleBox);
            panel_contentBox.Controls.Add(panel6);
            panel_contentBox.Controls.Add(panel_kbBox2);
            panel_contentBox.Controls.Add(panel_kbBox1);
            panel_contentBox.Controls.Add(label_title);
            panel_contentBox.Location = new Point(0, 0);
            panel_contentBox.Margin = new Padding(0);
            panel_contentBox.Name = "panel_contentBox";
            panel_contentBox.Shadow = 5;
            panel_contentBox.Size = new Size(2497, 1327);
            panel_contentBox.TabIndex = 0;
            panel_contentBox.Text = "panel1";
            // 
            // btn_save
            // 
            btn_save.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            btn_save.Location = new Point(888, 963);
            btn_save.Margin = new Padding(5);
            btn_save.Name = "btn_save";
            btn_save.Size = new Size(190, 55);
            btn_save.TabIndex = 19;
            btn_save.Text = "保存";
            btn_save.Type = TTypeMini.Primary;
            btn_save.Click += btn_save_Click;
            // 
            // panel2
            // 
            panel2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panel2.Back = Color.FromArgb(216, 235, 255);
            panel2.BackColor = Color.Black;
            panel2.Location = new Point(294, 678);
            panel2.Margin = new Padding(0);
            panel2.Name = "panel2";
            panel2.Size = new Size(2196, 1);
            panel2.TabIndex = 18;
            panel2.Text = "panel2";
            // 
            // panel1
            // 
            panel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panel1.Back = Color.FromArgb(216, 235, 255);
            panel1.BackColor = Color.Black;
            panel1.Location = new Point(294, 189);
            panel1.Margin = new Padding(0);
            panel1.Name = "panel1";
            panel1.Size = new Size(2196, 1);
            panel1.TabIndex = 16;
            panel1.Text = "panel1";
            // 
            // panel_proTitleBox
            // 
            panel_proTitleBox.BackgroundImage = ZennoZa.Properties.Resources.bs_title_bg;
            panel_proTitleBox.Controls.Add(lb_proTitle);
            panel_proTitleBox.Location = new Point(7, 621);
            panel_proTitleBox.Margin = new Padding(5);
            panel_proTitleBox.Name = "panel_proTitleBox";
            panel_proTitleBox.Radius = 0;
            panel_proTitleBox.Size = new Size(288, 58);
            panel_proTitleBox.TabIndex = 15;
            panel_proTitleBox.Text = "panel1";
            // 
            // lb_proTitle
            // 
            lb_proTitle.BackColor = Color.Transparent;
            lb_proTitle.Font = new Font("宋体", 14F, FontStyle.Bold, GraphicsUnit.Point, 134);
            lb_proTitle.ForeColor = Color.FromArgb(255, 255, 255);
            lb_proTitle.Location = new Point(31, 13);
            lb_proTitle.Margin = new Padding(5);
            lb_proTitle.Name = "lb_proTitle";
            lb_proTitle.Size = new Size(221, 35);
            lb_proTitle.TabIndex = 0;
            lb_proTitle.Text = "项目基本信息";
            // 
            // panel_kbTitleBox
            // 
            panel_kbTitleBox.BackgroundImage = ZennoZa.Properties.Resources.bs_title_bg;
            panel_kbTitleBox.Controls.Add(lb_kbtitle);
            panel_kbTitleBox.Location = new Point(7, 132);
            panel_kbTitleBox.Margin = new Padding(5);
            panel_kbTitleBox.Name = "panel_kbTitleBox";
            panel_kbTitleBox.Radius = 0;
            panel_kbTitleBox.Size = new Size(288, 58);
            panel_kbTitleBox.TabIndex = 14;
            panel_kbTitleBox.Text = "panel1";
            // 
            // lb_kbtitle
            // 
            lb_kbtitle.BackColor = Color.Transparent;
            lb_kbtitle.Font = new Font("宋体", 14F, FontStyle.Bold, GraphicsUnit.Point, 134);
            lb_kbtitle.ForeColor = Color.FromArgb(255, 255, 255);
            lb_kbtitle.Location = new Point(31, 13);
            lb_kbtitle.Margin = new Padding(5);
            lb_kbtitle.Name = "lb_kbtitle";
            lb_kbtitle.Size = new Size(221, 35);
            lb_kbtitle.TabIndex = 0;
            lb_kbtitle.Text = "开标一览表信息";
            // 
            // panel6
            // 
            panel6.BackColor = Color.Transparent;
            panel6.Controls.Add(txt_tbPhone);
            panel6.Controls.Add(txt_tbCompany);
            panel6.Controls.Add(txt_agency);
            panel6.Controls.Add(txt_tbPerson);
            panel6.Controls.Add(txt_kbDate);
            panel6.Controls.Add(txt_projectNum);
            panel6.Controls.Add(label23);
            panel6.Controls.Add(label14);
            panel6.Controls.Add(label12);
            panel6.Controls.Add(label16);
            panel6.Controls.Add(label18);
            panel6.Controls.Add(label20);
            panel6.Location = new Point(30, 686);
            panel6.Margin = new Padding(5, 2, 5, 2);
            panel6.Name = "panel6";
            panel6.Size = new Size(1871, 270);
            panel6.TabIndex = 11;
            // 
            // txt_tbPhone
            // 
            txt_tbPhone.BackColor = Color.FromArgb(245, 247, 252);
            txt_tbPhone.Enabled = false;
            txt_tbPhone.Font = new Font("Microsoft YaHei UI", 12F);
            txt_tbPhone.ForeColor = Color.FromArgb(51, 51, 51);
            txt_tbPhone.Location = new Point(1217, 166);
            txt_tbPhone.Margin = new Padding(5, 2, 5, 2);
            txt_tbPhone.Name = "txt_tbPhone";
            txt_tbPhone.Radius = 2;
            txt_tbPhone.Size = new Size(600, 60);
            txt_tbPhone.TabIndex = 20;
            // 
            // txt_tbCompany
            // 
            txt_tbCompany.BackColor = Color.FromArgb(245, 247, 252);
            txt_tbCompany.Enabled = false;
            txt_tbCompany.Font = new Font("Microsoft YaHei UI", 12F);
            txt_tbCompany.ForeColor = Color.FromArgb(51, 51, 51);
            txt_tbCompany.Location = new Point(1217, 89);
            txt_tbCompany.Margin = new Padding(5, 2, 5, 2);
            txt_tbCompany.Name = "txt_tbCompany";
            txt_tbCompany.Radius = 2;
            txt_tbCompany.ReadOnly = true;
            txt_tbCompany.Size = new Size(600, 60);
            txt_tbCompany.TabIndex = 19;
            // 
            // txt_agency
            // 
            txt_agency.BackColor = Color.FromArgb(245, 247, 252);
            txt_agency.Enabled = false;
            txt_agency.Font = new Font("Microsoft YaHei UI", 12F);
            txt_agency.ForeColor = Color.FromArgb(51, 51, 51);
            txt_agency.Location = new Point(1217, 12);
            txt_agency.Margin = new Padding(5, 2, 5, 2);
            txt_agency.Name = "txt_agency";
            txt_agency.Radius = 2;
            txt_agency.ReadOnly = true;
            txt_agency.Size = new Size(600, 60);
            txt_agency.TabIndex = 18;
            // 
            // txt_tbPerson
            // 
            txt_tbPerson.BackColor = Color.FromArgb(245, 247, 252);
            txt_tbPerson.Enabled = false;
            txt_tbPerson.Font = new Font("Microsoft YaHei UI", 12F);
            txt_tbPerson.ForeColor = Color.FromArgb(51, 51, 51);
            txt_tbPerson.Location = new Point(279, 166);
            txt_tbPerson.Margin = new Padding(5, 2, 5, 2);
            txt_tbPerson.Name = "txt_tbPerson";
            txt_tbPerson.Radius = 2;
            txt_tbPerson.Size = new Size(600, 60);
            txt_tbPerson.TabIndex = 17;
            // 
            // txt_kbDate
            // 
            txt_kbDate.BackColor = Color.FromArgb(245, 247, 252);
            txt_kbDate.Enabled = false;
            txt_kbDate.Font = new Font("Microsoft YaHei UI", 12F);
            txt_kbDate.ForeColor = Color.FromArgb(51, 51, 51);
            txt_kbDate.Location = new Point(279, 89);
            txt_kbDate.Margin = new Padding(5, 2, 5, 2);
            txt_kbDate.Name = "txt_kbDate";
            txt_kbDate.Radius = 2;
            txt_kbDate.ReadOnly = true;
            txt_kbDate.Size = new Size(600, 60);
            txt_kbDate.TabIndex = 16;
            // 
            // txt_projectNum
            // 
            txt_projectNum.BackColor = Color.FromArgb(245, 247, 252);
            txt_projectNum.Enabled = false;
            txt_projectNum.Font = new Font("Microsoft YaHei UI", 12F);
            txt_projectNum.ForeColor = Color.FromArgb(51, 51, 51);
            txt_projectNum.Location = new Point(279, 12);
            txt_projectNum.Margin = new Padding(5, 2, 5, 2);
            txt_projectNum.Name = "txt_projectNum";
            txt_projectNum.Radius = 2;
            txt_projectNum.ReadOnly = true;
            txt_projectNum.Size = new Size(600, 60);
            txt_projectNum.TabIndex = 15;
            // 
            // label23
            // 
            label23.Font = new Font("Microsoft YaHei UI", 12F, FontStyle.Bold);
            label23.Location = new Point(984, 102);
            label23.Margin = new Padding(5, 0, 5, 0);
            label23.Name = "label23";
            label23.Size = new Size(210, 31);
            label23.TabIndex = 13;
            label23.Text = "投标单位：";
            label23.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label14
            // 
            label14.Font = new Font("Microsoft YaHei UI", 12F, FontStyle.Bold);
            label14.Location = new Point(984, 179);
            label14.Margin = new Padding(5, 0, 5, 0);
            label14.Name = "label14";
            label14.Size = new Size(210, 31);
            label14.TabIndex = 11;
            label14.Text = "投标联系人电话：";
            label14.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label12
            // 
            label12.Font = new Font("Microsoft YaHei UI", 12F, FontStyle.Bold);
            label12.Location = new Point(52, 179);
            label12.Margin = new Padding(5, 0, 5, 0);
            label12.Name = "label12";
            label12.Size = new Size(210, 31);
            label12.TabIndex = 9;
            label12.Text = "投标联系人：";
            label12.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label16
            // 
            label16.Font = new Font("Microsoft YaHei UI", 12F, FontStyle.Bold);
            label16.Location = new Point(52, 102);
            label16.Margin = new Padding(5, 0, 5, 0);
            label16.Name = "label16";
            label16.Size = new Size(210, 31);
            label16.TabIndex = 7;
            label16.Text = "开标时间：";
            label16.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label18
            // 
            label18.Font = new Font("Microsoft YaHei UI", 12F, FontStyle.Bold);
            label18.Location = new Point(984, 26);
            label18.Margin = new Padding(5, 0, 5, 0);
            label18.Name = "label18";
            label18.Size = new Size(210, 31);
            label18.TabIndex = 4;
            label18.Text = "代理机构：";
            label18.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label20
            // 
            label20.Font = new Font("Microsoft YaHei UI", 12F, FontStyle.Bold);
            label20.Location = new Point(52, 26);
            label20.Margin = new Padding(5, 0, 5, 0);
            label20.Name = "label20";
            label20.Size = new Size(210, 31);
            label20.TabIndex = 1;
            label20.Text = "项目编号：";
            label20.TextAlign = ContentAlignment.MiddleRight;
            // 
            // panel_kbBox2
            // 
            panel_kbBox2.Controls.Add(txt_quality);
            panel_kbBox2.Controls.Add(label10);
            panel_kbBox2.Controls.Add(txt_ghDate);
            panel_kbBox2.Controls.Add(label8);
            panel_kbBox2.Location = new Point(30, 297);
            panel_kbBox2.Margin = new Padding(5, 2, 5, 2);
            panel_kbBox2.Name = "panel_kbBox2";
            panel_kbBox2.Size = new Size(1871, 311);
            panel_kbBox2.TabIndex = 9;
            panel_kbBox2.Text = "panel3";
            // 
            // txt_quality
            // 
            txt_quality.Font = new Font("Microsoft YaHei UI", 12F);
            txt_quality.ForeColor = Color.FromArgb(51, 51, 51);
            txt_quality.Location = new Point(279, 118);
            txt_quality.Margin = new Padding(5, 2, 5, 2);
            txt_quality.Multiline = true;
            txt_quality.Name = "txt_quality";
            txt_quality.PlaceholderText = "";
            txt_quality.Radius = 2;
            txt_quality.Size = new Size(1538, 100);
            txt_quality.TabIndex = 14;
            // 
            // label10
            // 
            label10.BackColor = Color.Transparent;
            label10.Font = new Font("Microsoft YaHei UI", 12F, FontStyle.Bold);
            label10.Location = new Point(52, 137);
            label10.Margin = new Padding(5, 0, 5, 0);
            label10.Name = "label10";
            label10.Size = new Size(210, 31);
            label10.TabIndex = 13;
            label10.Text = "质量标准：";
            label10.TextAlign = ContentAlignment.MiddleRight;
            // 
            // txt_ghDate
            // 
            txt_ghDate.Font = new Font("Microsoft YaHei UI", 12F);
            txt_ghDate.ForeColor = Color.FromArgb(51, 51, 51);
            txt_ghDate.Location = new Point(279, 0);
            txt_ghDate.Margin = new Padding(5, 2, 5, 2);
            txt_ghDate.Multiline = true;
            txt_ghDate.Name = "txt_ghDate";
            txt_ghDate.PlaceholderText = "";
            txt_ghDate.Radius = 2;
            txt_ghDate.Size = new Size(1538, 100);
            txt_ghDate.TabIndex = 11;
            // 
            // label8
            // 
            label8.BackColor = Color.Transparent;
            label8.Font = new Font("Microsoft YaHei UI", 12F, FontStyle.Bold);
            label8.Location = new Point(52, 18);
            label8.Margin = new Padding(5, 0, 5, 0);
            label8.Name = "label8";
            label8.Size = new Size(210, 31);
            label8.TabIndex = 10;
            label8.Text = "计划供货期：";
            label8.TextAlign = ContentAlignment.MiddleRight;
            // 
            // panel_kbBox1
            // 
            panel_kbBox1.BackColor = Color.Transparent;
            panel_kbBox1.Controls.Add(txt_price1);
            panel_kbBox1.Controls.Add(label3);
            panel_kbBox1.Location = new Point(30, 197);
            panel_kbBox1.Margin = new Padding(5, 2, 5, 2);
            panel_kbBox1.Name = "panel_kbBox1";
            panel_kbBox1.Size = new Size(1871, 98);
            panel_kbBox1.TabIndex = 8;
            // 
            // txt_price1
            // 
            txt_price1.BackColor = Color.FromArgb(245, 247, 252);
            txt_price1.Enabled = false;
            txt_price1.ForeColor = Color.FromArgb(51, 51, 51);
            txt_price1.Location = new Point(279, 17);
            txt_price1.Margin = new Padding(5, 2, 5, 2);
            txt_price1.Name = "txt_price1";
            txt_price1.Radius = 2;
            txt_price1.Size = new Size(600, 60);
            txt_price1.TabIndex = 6;
            // 
            // label3
            // 
            label3.BackColor = Color.Transparent;
            label3.Font = new Font("Microsoft YaHei UI", 12F, FontStyle.Bold);
            label3.Location = new Point(52, 32);
            label3.Margin = new Padding(5, 0, 5, 0);
            label3.Name = "label3";
            label3.Size = new Size(210, 31);
            label3.TabIndex = 1;
            label3.Text = "投标总价(元)：";
            label3.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label_title
            // 
            label_title.BackColor = Color.Transparent;
            label_title.Font = new Font("Microsoft YaHei UI", 14F, FontStyle.Bold);
            label_title.ForeColor = Color.FromArgb(51, 51, 51);
            label_title.Location = new Point(30, 41);
            label_title.Margin = new Padding(5, 2, 5, 2);
            label_title.Name = "label_title";
            label_title.Size = new Size(1066, 50);
            label_title.TabIndex = 0;
            label_title.Text = "【项目名称】20250610-001224456XX市地铁2号线一期工程（第3标段）";
            // 
            // BaseInfo
            // 
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.FromArgb(245, 249, 252);
            this.Controls.Add(panel_contentBox);
            Margin = new Padding(0);
            Name = "BaseInfo";
            Size = new Size(2520, 1422);
            this.Resize += BaseInfo_Resize;
            panel_contentBox.ResumeLayout(false);
            panel_proTitleBox.ResumeLayout(false);
            panel_kbTitleBox.ResumeLayout(false);
            panel6.ResumeLayout(false);
            panel_kbBox2.ResumeLayout(false);
            panel_kbBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
