namespace ZennoZa.Views
{
    partial class HomePage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HomePage));
            this.panel_contentBox = new AntdUI.Panel();
            this.flowPanel_right = new AntdUI.FlowPanel();
            this.btn_open = new AntdUI.Button();
            this.flowPanel_left = new AntdUI.FlowPanel();
            this.btn_new = new AntdUI.Button();
            this.image3D_conTitle = new AntdUI.Image3D();
            this.panel_contentBox.SuspendLayout();
            this.flowPanel_right.SuspendLayout();
            this.flowPanel_left.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_contentBox
            // 
            this.panel_contentBox.Controls.Add(this.flowPanel_right);
            this.panel_contentBox.Controls.Add(this.flowPanel_left);
            this.panel_contentBox.Controls.Add(this.image3D_conTitle);
            this.panel_contentBox.Location = new System.Drawing.Point(679, 127);
            this.panel_contentBox.Margin = new System.Windows.Forms.Padding(60, 20, 60, 20);
            this.panel_contentBox.Name = "panel_contentBox";
            this.panel_contentBox.Radius = 10;
            this.panel_contentBox.Size = new System.Drawing.Size(700, 600);
            this.panel_contentBox.TabIndex = 4;
            this.panel_contentBox.Text = "panel_content";
            // 
            // flowPanel_right
            // 
            this.flowPanel_right.BackColor = System.Drawing.Color.Transparent;
            this.flowPanel_right.Controls.Add(this.btn_open);
            this.flowPanel_right.Location = new System.Drawing.Point(365, 360);
            this.flowPanel_right.Margin = new System.Windows.Forms.Padding(60, 20, 60, 20);
            this.flowPanel_right.Name = "flowPanel_right";
            this.flowPanel_right.Size = new System.Drawing.Size(178, 54);
            this.flowPanel_right.TabIndex = 2;
            this.flowPanel_right.Text = "flowPanel_right";
            // 
            // btn_open
            // 
            this.btn_open.Font = new System.Drawing.Font("Microsoft YaHei UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_open.ForeColor = System.Drawing.Color.FromArgb(9, 110, 217);
            this.btn_open.Ghost = true;
            this.btn_open.IconGap = 0.5F;
            this.btn_open.IconSize = new System.Drawing.Size(28, 28);
            this.btn_open.IconSvg = resources.GetString("btn_open.IconSvg");
            this.btn_open.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.btn_open.Location = new System.Drawing.Point(0, 0);
            this.btn_open.Margin = new System.Windows.Forms.Padding(0);
            this.btn_open.Name = "btn_open";
            this.btn_open.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.btn_open.Size = new System.Drawing.Size(141, 54);
            this.btn_open.TabIndex = 4;
            this.btn_open.TabStop = false;
            this.btn_open.Text = "打开...";
            this.btn_open.Type = AntdUI.TTypeMini.Primary;
            this.btn_open.Click += new System.EventHandler(this.btn_open_Click);
            // 
            // flowPanel_left
            // 
            this.flowPanel_left.BackColor = System.Drawing.Color.Transparent;
            this.flowPanel_left.Controls.Add(this.btn_new);
            this.flowPanel_left.Location = new System.Drawing.Point(38, 364);
            this.flowPanel_left.Margin = new System.Windows.Forms.Padding(60, 20, 60, 20);
            this.flowPanel_left.Name = "flowPanel_left";
            this.flowPanel_left.Size = new System.Drawing.Size(178, 54);
            this.flowPanel_left.TabIndex = 2;
            this.flowPanel_left.Text = "flowPanel_left";
            // 
            // btn_new
            // 
            this.btn_new.Font = new System.Drawing.Font("Microsoft YaHei UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_new.ForeColor = System.Drawing.Color.FromArgb(9, 110, 217);
            this.btn_new.Ghost = true;
            this.btn_new.HandDragFolder = false;
            this.btn_new.IconGap = 0.5F;
            this.btn_new.IconSize = new System.Drawing.Size(28, 28);
            this.btn_new.IconSvg = resources.GetString("btn_new.IconSvg");
            this.btn_new.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.btn_new.Location = new System.Drawing.Point(0, 0);
            this.btn_new.Margin = new System.Windows.Forms.Padding(0);
            this.btn_new.Name = "btn_new";
            this.btn_new.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.btn_new.Size = new System.Drawing.Size(141, 54);
            this.btn_new.TabIndex = 4;
            this.btn_new.TabStop = false;
            this.btn_new.Text = "新建...";
            this.btn_new.Type = AntdUI.TTypeMini.Primary;
            this.btn_new.Click += new System.EventHandler(this.btn_new_Click);
            // 
            // image3D_conTitle
            // 
            this.image3D_conTitle.BackColor = System.Drawing.Color.Transparent;
            this.image3D_conTitle.BackgroundImage = global::ZennoZa.Properties.Resources.title_bg;
            this.image3D_conTitle.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.image3D_conTitle.Location = new System.Drawing.Point(0, 0);
            this.image3D_conTitle.Margin = new System.Windows.Forms.Padding(60, 20, 60, 20);
            this.image3D_conTitle.Name = "image3D_conTitle";
            this.image3D_conTitle.Size = new System.Drawing.Size(700, 325);
            this.image3D_conTitle.TabIndex = 0;
            this.image3D_conTitle.Text = "image3D_contentTitle";
            // 
            // HomePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.panel_contentBox);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(60, 20, 60, 20);
            this.Name = "HomePage";
            this.Size = new System.Drawing.Size(2058, 854);
            this.panel_contentBox.ResumeLayout(false);
            this.flowPanel_right.ResumeLayout(false);
            this.flowPanel_left.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private AntdUI.Panel panel_contentBox;
        private AntdUI.FlowPanel flowPanel_right;
        private AntdUI.Button btn_open;
        private AntdUI.FlowPanel flowPanel_left;
        private AntdUI.Button btn_new;
        private AntdUI.Image3D image3D_conTitle;
    }
}
