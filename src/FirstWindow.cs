/*
 * The start window: the title bar that MainWindow has and, under it, panel_content holding a
 * HomePage that fills it. HomePage's new button and OpenFile's cancel swap the children of
 * panel_content (they find it by name), and both hide this window once MainWindow opens.
 * Closing the window ends the program, as closing MainWindow does.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZennoZa.Views;

namespace ZennoZa
{
    public class FirstWindow : AntdUI.Window
    {
        public FirstWindow()
        {
            InitializeComponent();
            panel_content.Controls.Add(new HomePage(this) { Dock = DockStyle.Fill });
            // Ends the hidden windows too when the user closes this one (Application.Exit itself closes
            // it with another reason).
            this.FormClosed += (sender, e) => { if (e.CloseReason == CloseReason.UserClosing) Application.Exit(); };
        }

        #region 窗体设计器生成的代码

        private System.ComponentModel.IContainer components = null;

        private AntdUI.PageHeader titlebar;
        private AntdUI.Panel panel_content;

        /// <summary>
        /// 清理所有正在使用的资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FirstWindow));
            titlebar = new AntdUI.PageHeader();
            panel_content = new AntdUI.Panel();
            SuspendLayout();
            // 
            // titlebar
            // 
            titlebar.DividerShow = true;
            titlebar.Dock = DockStyle.Top;
            titlebar.Font = new Font("Microsoft YaHei UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            titlebar.Location = new Point(0, 0);
            titlebar.Margin = new Padding(0);
            titlebar.Name = "titlebar";
            titlebar.ShowButton = true;
            titlebar.Size = new Size(1400, 40);
            titlebar.SubText = "";
            titlebar.TabIndex = 0;
            titlebar.Text = "远航国采交易平台投标客户端（2026版）";
            // 
            // panel_content
            // 
            panel_content.Back = Color.Transparent;
            panel_content.BackColor = Color.Transparent;
            panel_content.Dock = DockStyle.Fill;
            panel_content.Location = new Point(0, 40);
            panel_content.Margin = new Padding(0);
            panel_content.Name = "panel_content";
            panel_content.Radius = 0;
            panel_content.Size = new Size(1400, 860);
            panel_content.TabIndex = 1;
            // 
            // FirstWindow
            // 
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.FromArgb(245, 249, 252);
            ClientSize = new Size(1400, 900);
            ControlBox = false;
            Controls.Add(panel_content);
            Controls.Add(titlebar);
            Font = new Font("Microsoft YaHei UI", 11F, FontStyle.Regular, GraphicsUnit.Point, 134);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(4);
            Name = "FirstWindow";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "远航国采交易平台投标客户端工具";
            ResumeLayout(false);
        }

        #endregion
    }
}
