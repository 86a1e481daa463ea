namespace ZennoZa.Views
{
    partial class ZBFiles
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
            AntdUI.Tabs.StyleCard styleCard1 = new AntdUI.Tabs.StyleCard();
            this.panel_contentBox = new AntdUI.Panel();
            this.gp_titleBox = new AntdUI.GridPanel();
            this.zbFileDownLoad = new AntdUI.Button();
            this.label_title = new AntdUI.Label();
            this.PBBF_Box = new AntdUI.Panel();
            this.PBBF_Tab = new AntdUI.Tabs();
            this.ZBGCList_Box = new AntdUI.Panel();
            this.GCList_table = new AntdUI.Table();
            this.ZBFile_Box = new AntdUI.Panel();
            this.button1 = new AntdUI.Button();
            this.label1 = new AntdUI.Label();
            this.panel_File = new AntdUI.Panel();
            this.label2 = new AntdUI.Label();
            this.TBFile_Box = new AntdUI.Panel();
            this.panel_TBFile = new AntdUI.Panel();
            this.FilesTabs = new ZennoZa.UIControls.CustomTabs();
            this.panel_contentBox.SuspendLayout();
            this.gp_titleBox.SuspendLayout();
            this.PBBF_Box.SuspendLayout();
            this.ZBGCList_Box.SuspendLayout();
            this.ZBFile_Box.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_contentBox
            // 
            this.panel_contentBox.Controls.Add(this.gp_titleBox);
            this.panel_contentBox.Controls.Add(this.PBBF_Box);
            this.panel_contentBox.Controls.Add(this.ZBGCList_Box);
            this.panel_contentBox.Controls.Add(this.ZBFile_Box);
            this.panel_contentBox.Controls.Add(this.TBFile_Box);
            this.panel_contentBox.Location = new System.Drawing.Point(73, 0);
            this.panel_contentBox.Margin = new System.Windows.Forms.Padding(0);
            this.panel_contentBox.Name = "panel_contentBox";
            this.panel_contentBox.Shadow = 5;
            this.panel_contentBox.Size = new System.Drawing.Size(2427, 1328);
            this.panel_contentBox.TabIndex = 1;
            this.panel_contentBox.Text = "panel1";
            // 
            // gp_titleBox
            // 
            this.gp_titleBox.Controls.Add(this.zbFileDownLoad);
            this.gp_titleBox.Controls.Add(this.label_title);
            this.gp_titleBox.Location = new System.Drawing.Point(24, 24);
            this.gp_titleBox.Name = "gp_titleBox";
            this.gp_titleBox.Size = new System.Drawing.Size(2354, 78);
            this.gp_titleBox.Span = "90% 10%;";
            this.gp_titleBox.TabIndex = 4;
            this.gp_titleBox.Text = "gridPanel1";
            // 
            // zbFileDownLoad
            // 
            this.zbFileDownLoad.Dock = System.Windows.Forms.DockStyle.Right;
            this.zbFileDownLoad.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.zbFileDownLoad.Location = new System.Drawing.Point(2123, 3);
            this.zbFileDownLoad.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.zbFileDownLoad.Name = "zbFileDownLoad";
            this.zbFileDownLoad.Size = new System.Drawing.Size(227, 72);
            this.zbFileDownLoad.TabIndex = 1;
            this.zbFileDownLoad.Text = "文件下载";
            this.zbFileDownLoad.Type = AntdUI.TTypeMini.Primary;
            this.zbFileDownLoad.Click += new System.EventHandler(this.zbFileDownLoad_Click);
            // 
            // label_title
            // 
            this.label_title.BackColor = System.Drawing.Color.Transparent;
            this.label_title.Font = new System.Drawing.Font("Microsoft YaHei UI", 14F, System.Drawing.FontStyle.Bold);
            this.label_title.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.label_title.Location = new System.Drawing.Point(0, 0);
            this.label_title.Margin = new System.Windows.Forms.Padding(0);
            this.label_title.Name = "label_title";
            this.label_title.Size = new System.Drawing.Size(2119, 78);
            this.label_title.TabIndex = 0;
            this.label_title.Text = "【项目名称】20250610-001224456XX市地铁2号线一期工程（第3标段）";
            // 
            // PBBF_Box
            // 
            this.PBBF_Box.BackColor = System.Drawing.Color.Transparent;
            this.PBBF_Box.Controls.Add(this.PBBF_Tab);
            this.PBBF_Box.Location = new System.Drawing.Point(8, 106);
            this.PBBF_Box.Margin = new System.Windows.Forms.Padding(0);
            this.PBBF_Box.Name = "PBBF_Box";
            this.PBBF_Box.Radius = 0;
            this.PBBF_Box.Size = new System.Drawing.Size(2392, 1170);
            this.PBBF_Box.TabIndex = 3;
            this.PBBF_Box.Text = "panel2";
            this.PBBF_Box.Visible = false;
            // 
            // PBBF_Tab
            // 
            this.PBBF_Tab.BackColor = System.Drawing.Color.Transparent;
            this.PBBF_Tab.Gap = 20;
            this.PBBF_Tab.Location = new System.Drawing.Point(4, 8);
            this.PBBF_Tab.Margin = new System.Windows.Forms.Padding(0);
            this.PBBF_Tab.Name = "PBBF_Tab";
            this.PBBF_Tab.Size = new System.Drawing.Size(2392, 1152);
            this.PBBF_Tab.Style = styleCard1;
            this.PBBF_Tab.TabIndex = 0;
            this.PBBF_Tab.Text = "tabs1";
            // 
            // ZBGCList_Box
            // 
            this.ZBGCList_Box.BackColor = System.Drawing.Color.White;
            this.ZBGCList_Box.Controls.Add(this.GCList_table);
            this.ZBGCList_Box.Location = new System.Drawing.Point(8, 106);
            this.ZBGCList_Box.Margin = new System.Windows.Forms.Padding(0);
            this.ZBGCList_Box.Name = "ZBGCList_Box";
            this.ZBGCList_Box.Size = new System.Drawing.Size(2392, 1170);
            this.ZBGCList_Box.TabIndex = 3;
            this.ZBGCList_Box.Text = "ZBGCList_Box";
            this.ZBGCList_Box.Visible = false;
            // 
            // GCList_table
            // 
            this.GCList_table.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GCList_table.EmptyHeader = true;
            this.GCList_table.Font = new System.Drawing.Font("Microsoft YaHei UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.GCList_table.Gap = 8;
            this.GCList_table.Gaps = new System.Drawing.Size(8, 8);
            this.GCList_table.Location = new System.Drawing.Point(0, 0);
            this.GCList_table.Margin = new System.Windows.Forms.Padding(0);
            this.GCList_table.MultipleRows = true;
            this.GCList_table.Name = "GCList_table";
            this.GCList_table.Size = new System.Drawing.Size(2392, 1170);
            this.GCList_table.TabIndex = 30;
            this.GCList_table.Text = "table1";
            // 
            // ZBFile_Box
            // 
            this.ZBFile_Box.Controls.Add(this.button1);
            this.ZBFile_Box.Controls.Add(this.label1);
            this.ZBFile_Box.Controls.Add(this.panel_File);
            this.ZBFile_Box.Controls.Add(this.label2);
            this.ZBFile_Box.Location = new System.Drawing.Point(8, 106);
            this.ZBFile_Box.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.ZBFile_Box.Name = "ZBFile_Box";
            this.ZBFile_Box.Size = new System.Drawing.Size(2400, 1185);
            this.ZBFile_Box.TabIndex = 3;
            this.ZBFile_Box.Text = "panel1";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(0, 0);
            this.button1.Margin = new System.Windows.Forms.Padding(4);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(0, 0);
            this.button1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 0);
            this.label1.TabIndex = 1;
            // 
            // panel_File
            // 
            this.panel_File.Location = new System.Drawing.Point(3, 22);
            this.panel_File.Margin = new System.Windows.Forms.Padding(0);
            this.panel_File.Name = "panel_File";
            this.panel_File.Size = new System.Drawing.Size(2400, 1185);
            this.panel_File.TabIndex = 2;
            this.panel_File.Text = "panel1";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Margin = new System.Windows.Forms.Padding(4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0, 0);
            this.label2.TabIndex = 3;
            // 
            // TBFile_Box
            // 
            this.TBFile_Box.Location = new System.Drawing.Point(8, 106);
            this.TBFile_Box.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.TBFile_Box.Name = "TBFile_Box";
            this.TBFile_Box.Size = new System.Drawing.Size(2392, 1170);
            this.TBFile_Box.TabIndex = 1;
            this.TBFile_Box.Text = "panel3";
            // 
            // panel_TBFile
            // 
            this.panel_TBFile.Location = new System.Drawing.Point(2, 47);
            this.panel_TBFile.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.panel_TBFile.Name = "panel_TBFile";
            this.panel_TBFile.Size = new System.Drawing.Size(1595, 780);
            this.panel_TBFile.TabIndex = 2;
            this.panel_TBFile.Text = "panel2";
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
            this.FilesTabs.Location = new System.Drawing.Point(3, -5);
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
            this.FilesTabs.Size = new System.Drawing.Size(75, 750);
            this.FilesTabs.TabBackgroundColor = System.Drawing.Color.LightGray;
            this.FilesTabs.TabFont = new System.Drawing.Font("Microsoft YaHei UI", 11F);
            this.FilesTabs.TabIndex = 4;
            this.FilesTabs.TabMargin = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.FilesTabs.Text = "customTabs1";
            this.FilesTabs.TextMargin = new System.Windows.Forms.Padding(10);
            this.FilesTabs.VerticalTabWidth = 50;
            this.FilesTabs.WordWrap = true;
            this.FilesTabs.SelectedIndexChanged += new System.EventHandler(this.FilesTabs_SelectedIndexChanged);
            this.FilesTabs.Click += new System.EventHandler(this.FilesTabs_Click);
            // 
            // ZBFiles
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.FilesTabs);
            this.Controls.Add(this.panel_contentBox);
            this.Name = "ZBFiles";
            this.Size = new System.Drawing.Size(2520, 1422);
            this.panel_contentBox.ResumeLayout(false);
            this.gp_titleBox.ResumeLayout(false);
            this.PBBF_Box.ResumeLayout(false);
            this.ZBGCList_Box.ResumeLayout(false);
            this.ZBFile_Box.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private AntdUI.Panel panel_contentBox;
        private AntdUI.Label label_title;
        private AntdUI.Panel ZBFile_Box;
        private AntdUI.Panel PBBF_Box;
        private AntdUI.Panel TBFile_Box;
        private AntdUI.Panel ZBGCList_Box;
        private AntdUI.Table GCList_table;
        private AntdUI.Label label1;
        private AntdUI.Label label2;
        private AntdUI.Button button1;
        private AntdUI.Button zbFileDownLoad;
        private AntdUI.Panel panel_File;
        private AntdUI.Panel panel_TBFile;
        private AntdUI.Tabs PBBF_Tab;
        private ZennoZa.UIControls.CustomTabs FilesTabs;
        private AntdUI.GridPanel gp_titleBox;
    }
}
