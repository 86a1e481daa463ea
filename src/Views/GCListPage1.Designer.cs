namespace ZennoZa.Views
{
    partial class GCListPage1
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GCListPage1));
            this.panel_GCListFile = new AntdUI.Panel();
            this.panel_FileBox = new AntdUI.Panel();
            this.tips_panel = new AntdUI.Panel();
            this.panel_FileUpBox = new AntdUI.Panel();
            this.panel_FileUp = new AntdUI.Panel();
            this.lb_tips = new AntdUI.Label();
            this.btn_Upload = new AntdUI.Button();
            this.panel_GCListFile1 = new AntdUI.Panel();
            this.panel_FileBox1 = new AntdUI.Panel();
            this.panel_FileUpBox1 = new AntdUI.Panel();
            this.panel_FileUp1 = new AntdUI.Panel();
            this.lb_tips1 = new AntdUI.Label();
            this.btn_Upload1 = new AntdUI.Button();
            this.panel_contentBox = new AntdUI.Panel();
            this.panel_topBox = new AntdUI.Panel();
            this.panel_FileTitle = new System.Windows.Forms.TableLayoutPanel();
            this.btn_Remove = new AntdUI.Button();
            this.lb_FileName = new AntdUI.Label();
            this.panel_FileTitle1 = new System.Windows.Forms.TableLayoutPanel();
            this.btn_Remove1 = new AntdUI.Button();
            this.lb_FileName1 = new AntdUI.Label();
            this.label_title = new AntdUI.Label();
            this.panel_line = new AntdUI.Panel();
            this.FilesTabs = new ZennoZa.UIControls.CustomTabs();
            this.image3D_tips = new AntdUI.Image3D();
            this.image3D2 = new AntdUI.Image3D();
            this.image3D4 = new AntdUI.Image3D();
            this.image3D1 = new AntdUI.Image3D();
            this.image3D3 = new AntdUI.Image3D();
            this.panel_GCListFile.SuspendLayout();
            this.panel_FileBox.SuspendLayout();
            this.tips_panel.SuspendLayout();
            this.panel_FileUpBox.SuspendLayout();
            this.panel_FileUp.SuspendLayout();
            this.panel_GCListFile1.SuspendLayout();
            this.panel_FileUpBox1.SuspendLayout();
            this.panel_FileUp1.SuspendLayout();
            this.panel_contentBox.SuspendLayout();
            this.panel_topBox.SuspendLayout();
            this.panel_FileTitle.SuspendLayout();
            this.panel_FileTitle1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_GCListFile
            // 
            this.panel_GCListFile.Back = System.Drawing.Color.Transparent;
            this.panel_GCListFile.BackColor = System.Drawing.Color.Transparent;
            this.panel_GCListFile.Controls.Add(this.panel_FileBox);
            this.panel_GCListFile.Controls.Add(this.panel_FileUpBox);
            this.panel_GCListFile.Location = new System.Drawing.Point(11, 176);
            this.panel_GCListFile.Margin = new System.Windows.Forms.Padding(0);
            this.panel_GCListFile.Name = "panel_GCListFile";
            this.panel_GCListFile.Radius = 0;
            this.panel_GCListFile.Size = new System.Drawing.Size(2400, 1200);
            this.panel_GCListFile.TabIndex = 4;
            this.panel_GCListFile.Text = "panel1";
            // 
            // panel_FileBox
            // 
            this.panel_FileBox.Back = System.Drawing.Color.Transparent;
            this.panel_FileBox.BackColor = System.Drawing.Color.Transparent;
            this.panel_FileBox.Location = new System.Drawing.Point(8, 0);
            this.panel_FileBox.Margin = new System.Windows.Forms.Padding(0);
            this.panel_FileBox.Name = "panel_FileBox";
            this.panel_FileBox.Size = new System.Drawing.Size(2400, 1113);
            this.panel_FileBox.TabIndex = 2;
            this.panel_FileBox.Text = "panel2";
            // 
            // tips_panel
            // 
            this.tips_panel.Back = System.Drawing.Color.FromArgb(249, 249, 249);
            this.tips_panel.Controls.Add(this.image3D_tips);
            this.tips_panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tips_panel.Location = new System.Drawing.Point(0, 0);
            this.tips_panel.Margin = new System.Windows.Forms.Padding(200);
            this.tips_panel.Name = "tips_panel";
            this.tips_panel.Size = new System.Drawing.Size(2400, 1113);
            this.tips_panel.TabIndex = 0;
            this.tips_panel.Text = "panel1";
            // 
            // panel_FileUpBox
            // 
            this.panel_FileUpBox.BackColor = System.Drawing.Color.Transparent;
            this.panel_FileUpBox.Controls.Add(this.panel_FileUp);
            this.panel_FileUpBox.Controls.Add(this.btn_Upload);
            this.panel_FileUpBox.Location = new System.Drawing.Point(387, 191);
            this.panel_FileUpBox.Name = "panel_FileUpBox";
            this.panel_FileUpBox.Size = new System.Drawing.Size(1450, 617);
            this.panel_FileUpBox.TabIndex = 1;
            this.panel_FileUpBox.Text = "panel1";
            // 
            // panel_FileUp
            // 
            this.panel_FileUp.AllowDrop = true;
            this.panel_FileUp.Back = System.Drawing.Color.FromArgb(244, 251, 255);
            this.panel_FileUp.BackColor = System.Drawing.Color.Transparent;
            this.panel_FileUp.BorderColor = System.Drawing.Color.FromArgb(153, 153, 153);
            this.panel_FileUp.BorderStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            this.panel_FileUp.BorderWidth = 1F;
            this.panel_FileUp.Controls.Add(this.lb_tips);
            this.panel_FileUp.Controls.Add(this.image3D1);
            this.panel_FileUp.Location = new System.Drawing.Point(0, 0);
            this.panel_FileUp.Margin = new System.Windows.Forms.Padding(0);
            this.panel_FileUp.Name = "panel_FileUp";
            this.panel_FileUp.Size = new System.Drawing.Size(1450, 530);
            this.panel_FileUp.TabIndex = 0;
            this.panel_FileUp.Text = "panel1";
            this.panel_FileUp.DragDrop += new System.Windows.Forms.DragEventHandler(this.panel_FileUp_DragDrop);
            this.panel_FileUp.DragEnter += new System.Windows.Forms.DragEventHandler(this.panel_FileUp_DragEnter);
            // 
            // lb_tips
            // 
            this.lb_tips.AutoSizeMode = AntdUI.TAutoSize.Auto;
            this.lb_tips.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lb_tips.ForeColor = System.Drawing.Color.FromArgb(244, 67, 54);
            this.lb_tips.Location = new System.Drawing.Point(636, 389);
            this.lb_tips.Name = "lb_tips";
            this.lb_tips.Size = new System.Drawing.Size(161, 16);
            this.lb_tips.TabIndex = 2;
            this.lb_tips.Text = "请上传.pdf格式的投标清单";
            this.lb_tips.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btn_Upload
            // 
            this.btn_Upload.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_Upload.Location = new System.Drawing.Point(647, 554);
            this.btn_Upload.Margin = new System.Windows.Forms.Padding(0);
            this.btn_Upload.Name = "btn_Upload";
            this.btn_Upload.Size = new System.Drawing.Size(156, 55);
            this.btn_Upload.TabIndex = 1;
            this.btn_Upload.Text = "文件上传";
            this.btn_Upload.Type = AntdUI.TTypeMini.Primary;
            this.btn_Upload.Click += new System.EventHandler(this.btn_Upload_Click);
            // 
            // panel_GCListFile1
            // 
            this.panel_GCListFile1.Back = System.Drawing.Color.Transparent;
            this.panel_GCListFile1.BackColor = System.Drawing.Color.Transparent;
            this.panel_GCListFile1.Controls.Add(this.panel_FileBox1);
            this.panel_GCListFile1.Controls.Add(this.panel_FileUpBox1);
            this.panel_GCListFile1.Location = new System.Drawing.Point(11, 176);
            this.panel_GCListFile1.Margin = new System.Windows.Forms.Padding(0);
            this.panel_GCListFile1.Name = "panel_GCListFile1";
            this.panel_GCListFile1.Radius = 0;
            this.panel_GCListFile1.Size = new System.Drawing.Size(2400, 1200);
            this.panel_GCListFile1.TabIndex = 4;
            this.panel_GCListFile1.Text = "panel_GCListFile1";
            // 
            // panel_FileBox1
            // 
            this.panel_FileBox1.Back = System.Drawing.Color.Transparent;
            this.panel_FileBox1.BackColor = System.Drawing.Color.Transparent;
            this.panel_FileBox1.Controls.Add(this.tips_panel);
            this.panel_FileBox1.Location = new System.Drawing.Point(8, 0);
            this.panel_FileBox1.Margin = new System.Windows.Forms.Padding(0);
            this.panel_FileBox1.Name = "panel_FileBox1";
            this.panel_FileBox1.Size = new System.Drawing.Size(2400, 1113);
            this.panel_FileBox1.TabIndex = 2;
            this.panel_FileBox1.Text = "panel_FileBox1";
            // 
            // panel_FileUpBox1
            // 
            this.panel_FileUpBox1.BackColor = System.Drawing.Color.Transparent;
            this.panel_FileUpBox1.Controls.Add(this.panel_FileUp1);
            this.panel_FileUpBox1.Controls.Add(this.btn_Upload1);
            this.panel_FileUpBox1.Location = new System.Drawing.Point(387, 191);
            this.panel_FileUpBox1.Name = "panel_FileUpBox1";
            this.panel_FileUpBox1.Size = new System.Drawing.Size(1450, 617);
            this.panel_FileUpBox1.TabIndex = 1;
            this.panel_FileUpBox1.Text = "panel_FileUpBox1";
            // 
            // panel_FileUp1
            // 
            this.panel_FileUp1.AllowDrop = true;
            this.panel_FileUp1.Back = System.Drawing.Color.FromArgb(244, 251, 255);
            this.panel_FileUp1.BackColor = System.Drawing.Color.Transparent;
            this.panel_FileUp1.BorderColor = System.Drawing.Color.FromArgb(153, 153, 153);
            this.panel_FileUp1.BorderStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            this.panel_FileUp1.BorderWidth = 1F;
            this.panel_FileUp1.Controls.Add(this.lb_tips1);
            this.panel_FileUp1.Controls.Add(this.image3D3);
            this.panel_FileUp1.Location = new System.Drawing.Point(0, 0);
            this.panel_FileUp1.Margin = new System.Windows.Forms.Padding(0);
            this.panel_FileUp1.Name = "panel_FileUp1";
            this.panel_FileUp1.Size = new System.Drawing.Size(1450, 530);
            this.panel_FileUp1.TabIndex = 0;
            this.panel_FileUp1.Text = "panel_FileUp1";
            this.panel_FileUp1.DragDrop += new System.Windows.Forms.DragEventHandler(this.panel_FileUp1_DragDrop);
            this.panel_FileUp1.DragEnter += new System.Windows.Forms.DragEventHandler(this.panel_FileUp1_DragEnter);
            // 
            // lb_tips1
            // 
            this.lb_tips1.AutoSizeMode = AntdUI.TAutoSize.Auto;
            this.lb_tips1.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lb_tips1.ForeColor = System.Drawing.Color.FromArgb(244, 67, 54);
            this.lb_tips1.Location = new System.Drawing.Point(636, 389);
            this.lb_tips1.Name = "lb_tips1";
            this.lb_tips1.Size = new System.Drawing.Size(208, 16);
            this.lb_tips1.TabIndex = 2;
            this.lb_tips1.Text = "请上传.xlsx或.xls格式的投标清单";
            this.lb_tips1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btn_Upload1
            // 
            this.btn_Upload1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_Upload1.Location = new System.Drawing.Point(647, 554);
            this.btn_Upload1.Margin = new System.Windows.Forms.Padding(0);
            this.btn_Upload1.Name = "btn_Upload1";
            this.btn_Upload1.Size = new System.Drawing.Size(156, 55);
            this.btn_Upload1.TabIndex = 1;
            this.btn_Upload1.Text = "文件上传";
            this.btn_Upload1.Type = AntdUI.TTypeMini.Primary;
            this.btn_Upload1.Click += new System.EventHandler(this.btn_Upload1_Click);
            // 
            // panel_contentBox
            // 
            this.panel_contentBox.Controls.Add(this.panel_topBox);
            this.panel_contentBox.Controls.Add(this.panel_GCListFile);
            this.panel_contentBox.Controls.Add(this.panel_GCListFile1);
            this.panel_contentBox.Location = new System.Drawing.Point(73, 0);
            this.panel_contentBox.Margin = new System.Windows.Forms.Padding(40, 3, 4, 3);
            this.panel_contentBox.Name = "panel_contentBox";
            this.panel_contentBox.Shadow = 5;
            this.panel_contentBox.Size = new System.Drawing.Size(2427, 1328);
            this.panel_contentBox.TabIndex = 3;
            this.panel_contentBox.Text = "panel1";
            // 
            // panel_topBox
            // 
            this.panel_topBox.Back = System.Drawing.Color.Transparent;
            this.panel_topBox.BackColor = System.Drawing.Color.Transparent;
            this.panel_topBox.Controls.Add(this.panel_FileTitle);
            this.panel_topBox.Controls.Add(this.panel_FileTitle1);
            this.panel_topBox.Controls.Add(this.label_title);
            this.panel_topBox.Controls.Add(this.panel_line);
            this.panel_topBox.Location = new System.Drawing.Point(7, 7);
            this.panel_topBox.Margin = new System.Windows.Forms.Padding(0);
            this.panel_topBox.Name = "panel_topBox";
            this.panel_topBox.Radius = 0;
            this.panel_topBox.Size = new System.Drawing.Size(2474, 158);
            this.panel_topBox.TabIndex = 18;
            this.panel_topBox.Text = "panel2";
            // 
            // panel_FileTitle
            // 
            this.panel_FileTitle.BackColor = System.Drawing.Color.Transparent;
            this.panel_FileTitle.ColumnCount = 3;
            this.panel_FileTitle.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 42F));
            this.panel_FileTitle.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.panel_FileTitle.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.panel_FileTitle.Controls.Add(this.btn_Remove, 2, 0);
            this.panel_FileTitle.Controls.Add(this.image3D2, 0, 0);
            this.panel_FileTitle.Controls.Add(this.lb_FileName, 1, 0);
            this.panel_FileTitle.Location = new System.Drawing.Point(45, 101);
            this.panel_FileTitle.Margin = new System.Windows.Forms.Padding(0);
            this.panel_FileTitle.Name = "panel_FileTitle";
            this.panel_FileTitle.RowCount = 1;
            this.panel_FileTitle.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.panel_FileTitle.Size = new System.Drawing.Size(2246, 45);
            this.panel_FileTitle.TabIndex = 0;
            // 
            // btn_Remove
            // 
            this.btn_Remove.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btn_Remove.IconSize = new System.Drawing.Size(20, 20);
            this.btn_Remove.IconSvg = resources.GetString("btn_Remove.IconSvg");
            this.btn_Remove.Location = new System.Drawing.Point(256, 4);
            this.btn_Remove.Margin = new System.Windows.Forms.Padding(4);
            this.btn_Remove.Name = "btn_Remove";
            this.btn_Remove.Size = new System.Drawing.Size(45, 36);
            this.btn_Remove.TabIndex = 2;
            this.btn_Remove.Click += new System.EventHandler(this.btn_Remove_Click);
            // 
            // lb_FileName
            // 
            this.lb_FileName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lb_FileName.AutoSizeMode = AntdUI.TAutoSize.Auto;
            this.lb_FileName.BackColor = System.Drawing.Color.Transparent;
            this.lb_FileName.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lb_FileName.Location = new System.Drawing.Point(46, 11);
            this.lb_FileName.Margin = new System.Windows.Forms.Padding(4);
            this.lb_FileName.Name = "lb_FileName";
            this.lb_FileName.Size = new System.Drawing.Size(202, 22);
            this.lb_FileName.TabIndex = 1;
            this.lb_FileName.Text = "机构0515（2025-06）.pdf";
            // 
            // panel_FileTitle1
            // 
            this.panel_FileTitle1.BackColor = System.Drawing.Color.Transparent;
            this.panel_FileTitle1.ColumnCount = 3;
            this.panel_FileTitle1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 42F));
            this.panel_FileTitle1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.panel_FileTitle1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.panel_FileTitle1.Controls.Add(this.btn_Remove1, 2, 0);
            this.panel_FileTitle1.Controls.Add(this.image3D4, 0, 0);
            this.panel_FileTitle1.Controls.Add(this.lb_FileName1, 1, 0);
            this.panel_FileTitle1.Location = new System.Drawing.Point(45, 101);
            this.panel_FileTitle1.Margin = new System.Windows.Forms.Padding(0);
            this.panel_FileTitle1.Name = "panel_FileTitle1";
            this.panel_FileTitle1.RowCount = 1;
            this.panel_FileTitle1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.panel_FileTitle1.Size = new System.Drawing.Size(2246, 45);
            this.panel_FileTitle1.TabIndex = 0;
            // 
            // btn_Remove1
            // 
            this.btn_Remove1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btn_Remove1.IconSize = new System.Drawing.Size(20, 20);
            this.btn_Remove1.IconSvg = resources.GetString("btn_Remove1.IconSvg");
            this.btn_Remove1.Location = new System.Drawing.Point(256, 4);
            this.btn_Remove1.Margin = new System.Windows.Forms.Padding(4);
            this.btn_Remove1.Name = "btn_Remove1";
            this.btn_Remove1.Size = new System.Drawing.Size(45, 36);
            this.btn_Remove1.TabIndex = 2;
            this.btn_Remove1.Click += new System.EventHandler(this.btn_Remove1_Click);
            // 
            // lb_FileName1
            // 
            this.lb_FileName1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lb_FileName1.AutoSizeMode = AntdUI.TAutoSize.Auto;
            this.lb_FileName1.BackColor = System.Drawing.Color.Transparent;
            this.lb_FileName1.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lb_FileName1.Location = new System.Drawing.Point(46, 11);
            this.lb_FileName1.Margin = new System.Windows.Forms.Padding(4);
            this.lb_FileName1.Name = "lb_FileName1";
            this.lb_FileName1.Size = new System.Drawing.Size(202, 22);
            this.lb_FileName1.TabIndex = 1;
            this.lb_FileName1.Text = "机构0515（2025-06）.pdf";
            // 
            // label_title
            // 
            this.label_title.BackColor = System.Drawing.Color.Transparent;
            this.label_title.Font = new System.Drawing.Font("Microsoft YaHei UI", 14F, System.Drawing.FontStyle.Bold);
            this.label_title.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.label_title.Location = new System.Drawing.Point(32, 0);
            this.label_title.Margin = new System.Windows.Forms.Padding(0);
            this.label_title.Name = "label_title";
            this.label_title.Size = new System.Drawing.Size(1095, 66);
            this.label_title.TabIndex = 0;
            this.label_title.Text = "【项目名称】20250610-001224456XX市地铁2号线一期工程（第3标段）";
            // 
            // panel_line
            // 
            this.panel_line.Back = System.Drawing.Color.FromArgb(234, 234, 234);
            this.panel_line.BackColor = System.Drawing.Color.Black;
            this.panel_line.Location = new System.Drawing.Point(-18, 80);
            this.panel_line.Margin = new System.Windows.Forms.Padding(0);
            this.panel_line.Name = "panel_line";
            this.panel_line.Radius = 0;
            this.panel_line.Size = new System.Drawing.Size(3286, 1);
            this.panel_line.TabIndex = 17;
            // 
            // FilesTabs
            // 
            this.FilesTabs.Alignment = System.Windows.Forms.TabAlignment.Left;
            this.FilesTabs.AutoHeight = true;
            this.FilesTabs.AutoWidth = false;
            this.FilesTabs.BorderColor = System.Drawing.Color.Transparent;
            this.FilesTabs.BorderWidth = 0;
            this.FilesTabs.CornerRadius = 5;
            this.FilesTabs.Font = new System.Drawing.Font("Microsoft YaHei UI", 14F, System.Drawing.FontStyle.Bold);
            this.FilesTabs.ForeColor = System.Drawing.Color.Black;
            this.FilesTabs.HoverBorderColor = System.Drawing.Color.Transparent;
            this.FilesTabs.HoverLeftBorderColor = System.Drawing.Color.FromArgb(9, 110, 217);
            this.FilesTabs.HoverRightBorderColor = System.Drawing.Color.Transparent;
            this.FilesTabs.HoverTabBackgroundColor = System.Drawing.Color.LightGray;
            this.FilesTabs.HoverTextColor = System.Drawing.Color.FromArgb(9, 110, 217);
            this.FilesTabs.LeftBorderColor = System.Drawing.Color.FromArgb(182, 182, 182);
            this.FilesTabs.LeftBorderWidth = 5;
            this.FilesTabs.Location = new System.Drawing.Point(0, -5);
            this.FilesTabs.Margin = new System.Windows.Forms.Padding(0);
            this.FilesTabs.Name = "FilesTabs";
            this.FilesTabs.RightBorderColor = System.Drawing.Color.Transparent;
            this.FilesTabs.RightBorderWidth = 0;
            this.FilesTabs.SelectedBorderColor = System.Drawing.Color.Gray;
            this.FilesTabs.SelectedIndex = 0;
            this.FilesTabs.SelectedLeftBorderColor = System.Drawing.Color.FromArgb(9, 110, 217);
            this.FilesTabs.SelectedRightBorderColor = System.Drawing.Color.Gray;
            this.FilesTabs.SelectedRightBorderWidth = 1;
            this.FilesTabs.SelectedTabBackgroundColor = System.Drawing.Color.FromArgb(231, 241, 252);
            this.FilesTabs.Size = new System.Drawing.Size(80, 750);
            this.FilesTabs.TabBackgroundColor = System.Drawing.Color.LightGray;
            this.FilesTabs.TabFont = new System.Drawing.Font("Microsoft YaHei UI", 11F);
            this.FilesTabs.TabIndex = 5;
            this.FilesTabs.TabMargin = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.FilesTabs.Text = "customTabs1";
            this.FilesTabs.TextMargin = new System.Windows.Forms.Padding(10);
            this.FilesTabs.VerticalTabWidth = 50;
            this.FilesTabs.WordWrap = true;
            this.FilesTabs.SelectedIndexChanged += new System.EventHandler(this.FilesTabs_SelectedIndexChanged);
            // 
            // image3D_tips
            // 
            this.image3D_tips.Image = global::ZennoZa.Properties.Resources.tips;
            this.image3D_tips.Location = new System.Drawing.Point(566, 191);
            this.image3D_tips.Name = "image3D_tips";
            this.image3D_tips.Size = new System.Drawing.Size(404, 220);
            this.image3D_tips.TabIndex = 0;
            this.image3D_tips.Text = "image3D5";
            // 
            // image3D2
            // 
            this.image3D2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.image3D2.BackColor = System.Drawing.Color.Transparent;
            this.image3D2.Image = global::ZennoZa.Properties.Resources.pdf;
            this.image3D2.Location = new System.Drawing.Point(4, 4);
            this.image3D2.Margin = new System.Windows.Forms.Padding(4);
            this.image3D2.Name = "image3D2";
            this.image3D2.Size = new System.Drawing.Size(34, 36);
            this.image3D2.TabIndex = 0;
            this.image3D2.Text = "image3D2";
            // 
            // image3D4
            // 
            this.image3D4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.image3D4.BackColor = System.Drawing.Color.Transparent;
            this.image3D4.Image = global::ZennoZa.Properties.Resources.pdf;
            this.image3D4.Location = new System.Drawing.Point(4, 4);
            this.image3D4.Margin = new System.Windows.Forms.Padding(4);
            this.image3D4.Name = "image3D4";
            this.image3D4.Size = new System.Drawing.Size(34, 36);
            this.image3D4.TabIndex = 0;
            this.image3D4.Text = "image3D4";
            // 
            // image3D1
            // 
            this.image3D1.BackColor = System.Drawing.Color.Transparent;
            this.image3D1.Image = global::ZennoZa.Properties.Resources.download;
            this.image3D1.Location = new System.Drawing.Point(647, 201);
            this.image3D1.Margin = new System.Windows.Forms.Padding(4);
            this.image3D1.Name = "image3D1";
            this.image3D1.Size = new System.Drawing.Size(156, 167);
            this.image3D1.TabIndex = 1;
            this.image3D1.Text = "image3D1";
            // 
            // image3D3
            // 
            this.image3D3.BackColor = System.Drawing.Color.Transparent;
            this.image3D3.Image = global::ZennoZa.Properties.Resources.download;
            this.image3D3.Location = new System.Drawing.Point(647, 201);
            this.image3D3.Margin = new System.Windows.Forms.Padding(4);
            this.image3D3.Name = "image3D3";
            this.image3D3.Size = new System.Drawing.Size(156, 167);
            this.image3D3.TabIndex = 1;
            this.image3D3.Text = "image3D3";
            // 
            // GCListPage1
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.panel_contentBox);
            this.Controls.Add(this.FilesTabs);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "GCListPage1";
            this.Size = new System.Drawing.Size(2520, 1350);
            this.panel_GCListFile.ResumeLayout(false);
            this.panel_FileBox.ResumeLayout(false);
            this.tips_panel.ResumeLayout(false);
            this.panel_FileUpBox.ResumeLayout(false);
            this.panel_FileUp.ResumeLayout(false);
            this.panel_FileUp.PerformLayout();
            this.panel_GCListFile1.ResumeLayout(false);
            this.panel_FileUpBox1.ResumeLayout(false);
            this.panel_FileUp1.ResumeLayout(false);
            this.panel_FileUp1.PerformLayout();
            this.panel_contentBox.ResumeLayout(false);
            this.panel_topBox.ResumeLayout(false);
            this.panel_FileTitle.ResumeLayout(false);
            this.panel_FileTitle.PerformLayout();
            this.panel_FileTitle1.ResumeLayout(false);
            this.panel_FileTitle1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private AntdUI.Panel panel_GCListFile;
        private AntdUI.Panel panel_GCListFile1;
        private AntdUI.Panel panel_FileBox;
        private AntdUI.Panel panel_FileBox1;
        private AntdUI.Panel panel_FileUpBox;
        private AntdUI.Panel panel_FileUpBox1;
        private AntdUI.Panel panel_FileUp;
        private AntdUI.Panel panel_FileUp1;
        private AntdUI.Image3D image3D1;
        private AntdUI.Image3D image3D3;
        private AntdUI.Button btn_Upload;
        private AntdUI.Button btn_Upload1;
        private AntdUI.Panel panel_contentBox;
        private AntdUI.Panel panel_topBox;
        private System.Windows.Forms.TableLayoutPanel panel_FileTitle;
        private System.Windows.Forms.TableLayoutPanel panel_FileTitle1;
        private AntdUI.Button btn_Remove;
        private AntdUI.Button btn_Remove1;
        private AntdUI.Image3D image3D2;
        private AntdUI.Image3D image3D4;
        private AntdUI.Label lb_FileName;
        private AntdUI.Label lb_FileName1;
        private AntdUI.Label label_title;
        private AntdUI.Panel panel_line;
        private AntdUI.Label lb_tips;
        private AntdUI.Label lb_tips1;
        private ZennoZa.UIControls.CustomTabs FilesTabs;
        private AntdUI.Panel tips_panel;
        private AntdUI.Image3D image3D_tips;
    }
}
