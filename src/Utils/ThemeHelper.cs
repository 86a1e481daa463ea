/*
 * Reads the Windows app theme from the current user's registry, applies a light or dark color mode
 * to an AntdUI window, and positions or rounds AntdUI panels. IsLightMode returns a flag of the
 * kind SetColorMode takes, and both are static. CenterPanel and SetRoundPanel need an instance and
 * work from the panel's current size.
 */
using Microsoft.Win32;
using System.Drawing;

namespace ZennoZa.Utils
{
    // 主题助手类，用于检测系统主题
    public class ThemeHelper
    {
        public static bool IsLightMode()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Themes\\Personalize"))
            {
                if (key != null)
                {
                    // AppsUseLightTheme is read as an int. A value of 1 gives light, while 0 or an
                    // absent value (the -1 default) gives dark. Only a missing key falls back to
                    // light.
                    var value = key.GetValue("AppsUseLightTheme", -1);
                    if (value is int && (int)value == 1)
                    {
                        return true; // 亮色模式
                    }
                    return false; // 暗色模式
                }
                return true; // 默认亮色模式
            }
        }

        // 设置窗体色彩模式
        public static void SetColorMode(AntdUI.Window window, bool isLight)
        {
            if (isLight)
            {
                AntdUI.Config.IsLight = true;
                window.BackColor = System.Drawing.Color.White;
                window.ForeColor = System.Drawing.Color.Black;
            }
            else
            {
                AntdUI.Config.IsDark = true;
                // Dark mode uses an RGB 31,31,31 background with white text.
                window.BackColor = System.Drawing.Color.FromArgb(31, 31, 31);
                window.ForeColor = System.Drawing.Color.White;
            }
        }
        /// <summary>
        /// 将指定的 Panel 控件在父容器中垂直和水平居中。
        /// </summary>
        /// <param name="panel">要居中的 Panel 控件。</param>
        public void CenterPanel(AntdUI.Window window, AntdUI.Panel panel, int Xoffset, int Yoffset)
        {
            //当前窗口DPI
            using (Graphics g = window.CreateGraphics())
            {
                // DpiX / 96 gives the scale against the 96-DPI default; for example, 144 DPI gives
                // 1.5.
                float dpiScale = g.DpiX / 96;
                int panelX;
                
                // 如果屏幕宽度大于1920，考虑DPI缩放
                if (window.ClientSize.Width > 1920)
                {
                    // Example: a 2400-wide client and an 800-wide panel with offset 0 give X 800.
                    // The next line divides by dpiScale, multiplies back and truncates to an int.
                    panelX = (int)((window.ClientSize.Width - panel.Width) / 2.0) + Xoffset;
                    panelX = (int)(panelX / dpiScale * dpiScale);
                }
                else
                {
                    // 对于1920及以下屏幕，直接计算位置
                    panelX = (window.ClientSize.Width - panel.Width) / 2 + Xoffset;
                }
                // The vertical position uses the same centering with no DPI step. Both offsets are
                // added after centering, so they shift the panel away from the center.
                int panelY = (window.ClientSize.Height - panel.Height) / 2+Yoffset;

                panel.Location = new System.Drawing.Point(panelX, panelY);
            }
          
        }

        /// <summary>
        /// 将控件设置为圆角矩形（兼容 .NET 4.8）
        /// </summary>
        /// <param name="panel">要设置的控件</param>
        /// <param name="radius">圆角半径</param>
        public void SetRoundPanel(AntdUI.Panel panel, int radius)
        {
            // 创建圆角路径
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, panel.Width, panel.Height);

            // Each arc's bounding square is radius pixels wide, so the curve's own radius is half
            // of that; 20 gives corners of radius 10. The arcs run clockwise from the top-left
            // corner, and CloseFigure joins the last arc back to the first.
            path.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
            path.AddArc(rect.Right - radius, rect.Y, radius, radius, 270, 90);
            path.AddArc(rect.Right - radius, rect.Bottom - radius, radius, radius, 0, 90);
            path.AddArc(rect.X, rect.Bottom - radius, radius, radius, 90, 90);
            path.CloseFigure();

            // 应用圆角到控件
            panel.Region = new System.Drawing.Region(path);
            path.Dispose();
            // The Region is built from the panel's size at this moment and does not follow later
            // resizes, so the call has to be repeated after the panel changes size.
            panel.BackColor = System.Drawing.Color.Transparent;


        }
    }
}
