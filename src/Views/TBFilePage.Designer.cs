namespace ZennoZa.Views
{
    partial class TBFilePage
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

        #region Windows 窗体设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TBFilePage));
            this.panel_contentBox = new AntdUI.Panel();
            this.panel_topBox = new AntdUI.Panel();
            this.panel_FileTitle = new System.Windows.Forms.TableLayoutPanel();
            this.btn_Remove = new AntdUI.Button();
            this.image3D2 = new AntdUI.Image3D();
            this.lb_FileName = new AntdUI.Label();
            this.label_title = new AntdUI.Label();
            this.panel_line = new AntdUI.Panel();
            this.panel_TBFile = new AntdUI.Panel();
            this.panel_FileBox = new AntdUI.Panel();
            this.panel_FileUpBox = new AntdUI.Panel();
            this.panel_FileUp = new AntdUI.Panel();
            this.image3D1 = new AntdUI.Image3D();
            this.btn_Upload = new AntdUI.Button();
            this.panel_contentBox.SuspendLayout();
            this.panel_topBox.SuspendLayout();
            this.panel_FileTitle.SuspendLayout();
            this.panel_TBFile.SuspendLayout();
            this.panel_FileUpBox.SuspendLayout();
            this.panel_FileUp.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_contentBox
            // 
            this.panel_contentBox.Controls.Add(this.panel_topBox);
            this.panel_contentBox.Controls.Add(this.panel_TBFile);
            this.panel_contentBox.Location = new System.Drawing.Point(0, 0);
            this.panel_contentBox.Margin = new System.Windows.Forms.Padding(40, 3, 4, 3);
            this.panel_contentBox.Name = "panel_contentBox";
            this.panel_contentBox.Shadow = 5;
            this.panel_contentBox.Size = new System.Drawing.Size(2498, 1328);
            this.panel_contentBox.TabIndex = 2;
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
            this.btn_Remove.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btn_Remove.Name = "btn_Remove";
            this.btn_Remove.Size = new System.Drawing.Size(45, 36);
            this.btn_Remove.TabIndex = 2;
            this.btn_Remove.Click += new System.EventHandler(this.btn_Remove_Click);
            // 
            // image3D2
            // 
            this.image3D2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.image3D2.BackColor = System.Drawing.Color.Transparent;
            this.image3D2.Image = global::ZennoZa.Properties.Resources.pdf;
            this.image3D2.Location = new System.Drawing.Point(4, 4);
            this.image3D2.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.image3D2.Name = "image3D2";
            this.image3D2.Size = new System.Drawing.Size(34, 36);
            this.image3D2.TabIndex = 0;
            this.image3D2.Text = "image3D2";
            // 
            // lb_FileName
            // 
            this.lb_FileName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lb_FileName.AutoSizeMode = AntdUI.TAutoSize.Auto;
            this.lb_FileName.BackColor = System.Drawing.Color.Transparent;
            this.lb_FileName.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lb_FileName.Location = new System.Drawing.Point(46, 11);
            this.lb_FileName.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.lb_FileName.Name = "lb_FileName";
            this.lb_FileName.Size = new System.Drawing.Size(202, 22);
            this.lb_FileName.TabIndex = 1;
            this.lb_FileName.Text = "机构0515（2025-06）.pdf";
            // 
            // label_title
            // 
            this.label_title.BackColor = System.Drawing.Color.Transparent;
            this.label_title.Font = new System.Drawing.Font("Microsoft YaHei UI", 14F, System.Drawing.FontStyle.Bold);
            this.label_title.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.label_title.Location = new System.Drawing.Point(32, 0);
            this.label_title.Margin = new System.Windows.Forms.Padding(0);
            this.label_title.Name = "label_title";
            this.label_title.Size = new System.Drawing.Size(1095, 66);
            this.label_title.TabIndex = 0;
            this.label_title.Text = "【项目名称】20250610-001224456XX市地铁2号线一期工程（第3标段）";
            // 
            // panel_line
            // 
            this.panel_line.Back = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.panel_line.BackColor = System.Drawing.Color.Black;
            this.panel_line.Location = new System.Drawing.Point(-18, 80);
            this.panel_line.Margin = new System.Windows.Forms.Padding(0);
            this.panel_line.Name = "panel_line";
            this.panel_line.Radius = 0;
            this.panel_line.Size = new System.Drawing.Size(3286, 1);
            this.panel_line.TabIndex = 17;
            // 
            // panel_TBFile
            // 
            this.panel_TBFile.Back = System.Drawing.Color.Transparent;
            this.panel_TBFile.BackColor = System.Drawing.Color.Transparent;
            this.panel_TBFile.Controls.Add(this.panel_FileBox);
            this.panel_TBFile.Controls.Add(this.panel_FileUpBox);
            this.panel_TBFile.Location = new System.Drawing.Point(11, 176);
            this.panel_TBFile.Margin = new System.Windows.Forms.Padding(0);
            this.panel_TBFile.Name = "panel_TBFile";
            this.panel_TBFile.Radius = 0;
            this.panel_TBFile.Size = new System.Drawing.Size(2475, 1200);
            this.panel_TBFile.TabIndex = 4;
            this.panel_TBFile.Text = "panel1";
            // 
            // panel_FileBox
            // 
            this.panel_FileBox.Location = new System.Drawing.Point(8, 0);
            this.panel_FileBox.Margin = new System.Windows.Forms.Padding(0);
            this.panel_FileBox.Name = "panel_FileBox";
            this.panel_FileBox.Size = new System.Drawing.Size(2460, 1113);
            this.panel_FileBox.TabIndex = 2;
            this.panel_FileBox.Text = "panel2";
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
            this.panel_FileUp.Back = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(251)))), ((int)(((byte)(255)))));
            this.panel_FileUp.BackColor = System.Drawing.Color.Transparent;
            this.panel_FileUp.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.panel_FileUp.BorderStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            this.panel_FileUp.BorderWidth = 1F;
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
            // image3D1
            // 
            this.image3D1.BackColor = System.Drawing.Color.Transparent;
            this.image3D1.Image = global::ZennoZa.Properties.Resources.download;
            this.image3D1.Location = new System.Drawing.Point(647, 201);
            this.image3D1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.image3D1.Name = "image3D1";
            this.image3D1.Size = new System.Drawing.Size(156, 167);
            this.image3D1.TabIndex = 1;
            this.image3D1.Text = "image3D1";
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
            // TBFilePage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.panel_contentBox);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "TBFilePage";
            this.Size = new System.Drawing.Size(2520, 1350);
            this.panel_contentBox.ResumeLayout(false);
            this.panel_topBox.ResumeLayout(false);
            this.panel_FileTitle.ResumeLayout(false);
            this.panel_FileTitle.PerformLayout();
            this.panel_TBFile.ResumeLayout(false);
            this.panel_FileUpBox.ResumeLayout(false);
            this.panel_FileUp.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private AntdUI.Panel panel_contentBox;
        private AntdUI.Label label_title;
        private AntdUI.Panel panel_TBFile;
        private System.Windows.Forms.TableLayoutPanel panel_FileTitle;
        private AntdUI.Button btn_Remove;
        private AntdUI.Image3D image3D2;
        private AntdUI.Label lb_FileName;
        private AntdUI.Panel panel_FileBox;
        private AntdUI.Panel panel_line;
        private AntdUI.Panel panel_topBox;
        private AntdUI.Button btn_Upload;
        private AntdUI.Panel panel_FileUpBox;
        private AntdUI.Panel panel_FileUp;
        private AntdUI.Image3D image3D1;
    }
}
