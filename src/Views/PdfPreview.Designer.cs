/*
 * Lays out the control: a panel at the origin holding a loading spinner docked to fill it, with
 * DPI autoscaling; the constructor then resizes the panel to the control.
 */
using System.ComponentModel;
using System.Dynamic;
using System.Windows.Forms;
using AntdUI;
using CefSharp;
using CefSharp.WinForms;
using EpQzDocShowAPI;
using ZennoZa.Utils;

namespace ZennoZa.Views
{
    public partial class PdfPreview : UserControl
    {
        // 初始化Designer生成的组件
        private void InitializeComponent()
        {
            this.panel_pdf = new AntdUI.Panel();
            this.spin1 = new AntdUI.Spin();
            this.panel_pdf.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_pdf
            // 
            this.panel_pdf.Controls.Add(this.spin1);
            this.panel_pdf.Location = new System.Drawing.Point(0, 0);
            this.panel_pdf.Name = "panel_pdf";
            this.panel_pdf.Size = new System.Drawing.Size(1617, 652);
            this.panel_pdf.TabIndex = 0;
            this.panel_pdf.Text = "panel1";
            // 
            // spin1
            // 
            this.spin1.BackColor = System.Drawing.Color.Transparent;
            this.spin1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spin1.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.spin1.Location = new System.Drawing.Point(0, 0);
            this.spin1.Name = "spin1";
            this.spin1.Size = new System.Drawing.Size(1617, 652);
            this.spin1.TabIndex = 0;
            this.spin1.Text = "PDF文件加载中";
            // 
            // PdfPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.panel_pdf);
            this.Name = "PdfPreview";
            this.Size = new System.Drawing.Size(1617, 658);
            this.panel_pdf.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        // 声明Designer中的控件
        private AntdUI.Panel panel_pdf;
        private AntdUI.Spin spin1;
        private System.ComponentModel.IContainer components = null;

        // 释放资源
        protected override void Dispose(bool disposing)
        {
            // Component disposal runs only on an explicit Dispose call, never from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
