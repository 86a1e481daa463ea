namespace ZennoZa.Views
{
    partial class GCListPage
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GCListPage));
            this.panel_GCListFile = new AntdUI.Panel();
            this.panel_FileBox = new AntdUI.Panel();
            this.panel_FileUpBox = new AntdUI.Panel();
            this.panel_FileUp = new AntdUI.Panel();
            this.lb_tips = new AntdUI.Label();
            this.btn_Upload = new AntdUI.Button();
            this.panel_contentBox = new AntdUI.Panel();
            this.panel_topBox = new AntdUI.Panel();
            this.panel_FileTitle = new System.Windows.Forms.TableLayoutPanel();
            this.btn_Remove = new AntdUI.Button();
            this.lb_FileName = new AntdUI.Label();
            this.label_title = new AntdUI.Label();
            this.panel_line = new AntdUI.Panel();
            this.image3D2 = new AntdUI.Image3D();
            this.image3D1 = new AntdUI.Image3D();
            this.panel_GCListFile.SuspendLayout();
            this.panel_FileUpBox.SuspendLayout();
            this.panel_FileUp.SuspendLayout();
            this.panel_contentBox.SuspendLayout();
            this.panel_topBox.SuspendLayout();
            this.panel_FileTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_GCListFile
            // 
            this.panel_GCListFile.Controls.Add(this.panel_FileBox);
            this.panel_GCListFile.Controls.Add(this.panel_FileUpBox);
            this.panel_GCListFile.Location = new System.Drawing.Point(11, 176);
            this.panel_GCListFile.Margin = new System.Windows.Forms.Padding(0);
            this.panel_GCListFile.Name = "panel_GCListFile";
            this.panel_GCListFile.Radius = 0;
            this.panel_GCListFile.Size = new System.Drawing.Size(2475, 1200);
            this.panel_GCListFile.TabIndex = 4;
            this.panel_GCListFile.Text = "panel1";
            this.panel_GCListFile.Back = System.Drawing.Color.Transparent;
            this.panel_GCListFile.BackColor = System.Drawing.Color.Transparent;
            // 
            // panel_FileBox
            // 
            this.panel_FileBox.Location = new System.Drawing.Point(8, 0);
            this.panel_FileBox.Margin = new System.Windows.Forms.Padding(0);
            this.panel_FileBox.Name = "panel_FileBox";
            this.panel_FileBox.Size = new System.Drawing.Size(2460, 1113);
            this.panel_FileBox.TabIndex = 2;
            this.panel_FileBox.Text = "panel2";
            this.panel_FileBox.Back = System.Drawing.Color.Transparent;
            this.panel_FileBox.BackColor = System.Drawing.Color.Transparent;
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
            this.lb_tips.Text = "请上传GWTB格式的投标清单";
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
            // panel_contentBox
            // 
            this.panel_contentBox.Controls.Add(this.panel_topBox);
            this.panel_contentBox.Controls.Add(this.panel_GCListFile);
            this.panel_contentBox.Location = new System.Drawing.Point(11, 0);
            this.panel_contentBox.Margin = new System.Windows.Forms.Padding(40, 3, 4, 3);
            this.panel_contentBox.Name = "panel_contentBox";
            this.panel_contentBox.Shadow = 5;
            this.panel_contentBox.Size = new System.Drawing.Size(2498, 1328);
            this.panel_contentBox.TabIndex = 3;
            this.panel_contentBox.Text = "panel1";
            // 
            // panel_topBox
            // 
            this.panel_topBox.Back = System.Drawing.Color.Transparent;
            this.panel_topBox.BackColor = System.Drawing.Color.Transparent;
            this.panel_topBox.Controls.Add(this.panel_FileTitle);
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
            // GCListPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.panel_contentBox);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "GCListPage";
            this.Size = new System.Drawing.Size(2520, 1350);
            this.panel_GCListFile.ResumeLayout(false);
            this.panel_FileUpBox.ResumeLayout(false);
            this.panel_FileUp.ResumeLayout(false);
            this.panel_FileUp.PerformLayout();
            this.panel_contentBox.ResumeLayout(false);
            this.panel_topBox.ResumeLayout(false);
            this.panel_FileTitle.ResumeLayout(false);
            this.panel_FileTitle.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private AntdUI.Panel panel_GCListFile;
        private AntdUI.Panel panel_FileBox;
        private AntdUI.Panel panel_FileUpBox;
        private AntdUI.Panel panel_FileUp;
        private AntdUI.Image3D image3D1;
        private AntdUI.Button btn_Upload;
        private AntdUI.Panel panel_contentBox;
        private AntdUI.Panel panel_topBox;
        private System.Windows.Forms.TableLayoutPanel panel_FileTitle;
        private AntdUI.Button btn_Remove;
        private AntdUI.Image3D image3D2;
        private AntdUI.Label lb_FileName;
        private AntdUI.Label label_title;
        private AntdUI.Panel panel_line;
        private AntdUI.Label lb_tips;
    }
}
