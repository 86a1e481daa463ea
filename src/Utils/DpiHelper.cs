/*
 * Wraps Win32 calls to set the process DPI mode and to read the system DPI, plus a helper that
 * switches off automatic scaling across a control tree. SetDPIAware calls the shcore function on
 * Windows 6.3 and later and the user32 one otherwise, writing exceptions to debug output.
 * GetDpiScale divides the screen's LOGPIXELSX by 96, and CheckDpiStatus prints that ratio to the
 * console. FixAllControlsScaling walks the children recursively.
 */
using System;
using System.Runtime.InteropServices;

namespace ZennoZa.Utils
{
    public static class DpiHelper
    {
        /// <summary>
        /// GDI index for horizontal pixels per logical inch.
        /// </summary>
        private const int LOGPIXELSX = 88;

        [DllImport("user32.dll")]
        private static extern bool SetProcessDPIAware();

        [DllImport("shcore.dll")]
        private static extern int SetProcessDpiAwareness(int value);

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        public static void SetDPIAware()
        {
            // The integer result of SetProcessDpiAwareness is not checked; only exceptions, such
            // as shcore.dll not loading, reach the catch.
            try
            {
                // Windows 8.1及以上版本
                if (Environment.OSVersion.Version >= new Version(6, 3))
                {
                    // 设置DPI感知
                    SetProcessDpiAwareness(0); // PROCESS_DPI_UNAWARE 完全禁用DPI感知
                }
                else
                {
                    // Windows 8.1以下版本
                    SetProcessDPIAware();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("DPI设置失败: " + ex.Message);
            }
        }

        public static float GetDpiScale()
        {
            // A zero window handle returns the DC for the whole screen; it is released as soon as
            // the value has been read.
            IntPtr hdc = GetDC(IntPtr.Zero);
            int dpiX = GetDeviceCaps(hdc, LOGPIXELSX);
            ReleaseDC(IntPtr.Zero, hdc);
            // 120 DPI gives 1.25, and 96 DPI gives 1.
            return dpiX / 96f; // 标准DPI为96
        }

        public static void CheckDpiStatus()
        {
            float currentScale = GetDpiScale();
            Console.WriteLine($"当前DPI缩放比例: {currentScale * 100}%");

            // 检查是否为100%
            if (currentScale != 1.0f)
            {
                // Exact float comparison: any DPI other than 96 prints the warning, for example
                // 1.25, shown as 125%.
                Console.WriteLine(
                    $"警告：当前DPI缩放比例为{currentScale * 100}%，不是100%，界面可能显示异常");
            }
        }

        // 修复控件缩放问题
        public static void FixAllControlsScaling(System.Windows.Forms.Control parent)
        {
            // Only the children of parent are changed; parent's own settings stay as they are.
            foreach (System.Windows.Forms.Control control in parent.Controls)
            {
                // 设置每个控件的自动缩放
                if (control is System.Windows.Forms.Form form)
                {
                    // A Form appears in a Controls collection only when it is not top-level, for
                    // example when embedded as a child.
                    form.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
                    form.AutoSize = false;
                }
                else if (control is System.Windows.Forms.UserControl userControl)
                {
                    userControl.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
                    userControl.AutoSize = false;
                }
                else if (control is System.Windows.Forms.ContainerControl containerControl)
                {
                    // This branch comes after the Form and UserControl checks because both derive
                    // from ContainerControl.
                    containerControl.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
                }
                else
                {
                    // Only controls that are not containers get AutoSize turned off here.
                    control.AutoSize = false;
                }

                // 如果控件有Font属性，确保字体不会被缩放
                if (control.Font != null)
                {
                    // Assigning an explicit Font stops the control from inheriting its parent's
                    // font later; this Font constructor uses points, whatever unit the original
                    // font used.
                    control.Font = new System.Drawing.Font(
                        control.Font.FontFamily,
                        control.Font.Size,
                        control.Font.Style);
                }

                // 递归处理子控件
                if (control.HasChildren)
                {
                    // Recursion depth equals the nesting depth of the control tree.
                    FixAllControlsScaling(control);
                }
            }
        }
    }
}
