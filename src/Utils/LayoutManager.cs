/*
 * Keeps one shared record of each registered control's starting location, size, anchor and dock,
 * keyed weakly by the control itself, and uses it to rearrange controls when their container is resized. A
 * parent is registered together with all its descendants. A Resize handler then does one of two
 * things: it scales every undocked control below the parent by the ratio of the client area to a
 * 2400 by 1210 design size, or it only makes the single child of each control whose name contains
 * "content" fill it.
 * A separate mode docks a menu on the left and sizes it and a content panel from the window width.
 * Registration should happen while controls still have their designed bounds, because scaling
 * always starts from the recorded values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace ZennoZa.Utils
{
    /// <summary>
    /// 布局管理器，用于管理窗体控件的布局和缩放
    /// </summary>
    public class LayoutManager
    {
        // 设计时的基准分辨率
        private const int DesignWidth = 2400;
        /// <summary>
        /// All scaling ratios divide the current client size by this design size, so a client area
        /// of exactly 2400 by 1210 gives ratio 1 and puts controls back at their recorded bounds.
        /// </summary>
        private const int DesignHeight = 1210;

        // 单例实例
        private static LayoutManager _instance;

        // DPI 设置函数声明
        [DllImport("user32.dll")]
        private static extern bool SetProcessDPIAware();

        public static LayoutManager Instance
        {
            get
            {
                // The instance is created lazily on first access, which is also the moment the
                // constructor marks the process DPI aware.
                return _instance ?? (_instance = new LayoutManager());
            }
        }

        // 控件原始布局信息
        private ConditionalWeakTable<Control, ControlLayoutInfo> _controlLayoutMap = new ConditionalWeakTable<Control, ControlLayoutInfo>();

        private LayoutManager()
        {
            // 启用系统 DPI 感知
            if (Environment.OSVersion.Version.Major >= 6)
            {
                // Called only on Windows major version 6 or later; it makes the process see real
                // pixel sizes, so the ratios below work on physical pixels.
                SetProcessDPIAware();
            }
        }

        /// <summary>
        /// 注册控件并保存其原始布局信息
        /// </summary>
        public void RegisterControl(Control control)
        {
            // Controls are keyed by the control itself, so one already recorded is skipped together
            // with all its children, and registering the same tree again changes nothing.
            if (control == null || _controlLayoutMap.TryGetValue(control, out _)) return;

            var layoutInfo = new ControlLayoutInfo
            {
                OriginalLocation = control.Location,
                OriginalSize = control.Size,
                OriginalAnchor = control.Anchor,
                OriginalFont = control.Font,
                OriginalDock = control.Dock
            };

            _controlLayoutMap.Add(control, layoutInfo);

            // 递归注册所有子控件
            foreach (Control child in control.Controls)
            {
                RegisterControl(child);
            }
        }

        /// <summary>
        /// 设置自适应布局
        /// </summary>
        public void SetAdaptiveLayout(Control parent, bool useScaling = false)
        {
            // 注册主容器及其所有子控件
            RegisterControl(parent);

            // 设置父容器的 Resize 事件
            parent.Resize += (sender, e) =>
            {
                // 避免最小化时调整大小
                if (parent is Form form && form.WindowState == FormWindowState.Minimized)
                    return;

                // useScaling is captured by the handler, so the choice made here holds for the
                // life of the parent. Each call adds one more Resize handler rather than replacing
                // an earlier one.
                if (useScaling)
                {
                    // 使用比例缩放
                    ApplyLayout(parent);
                }
                else
                {
                    // 尝试保持内容区域填充
                    EnsureContentFilled(parent);
                }
            };
        }

        /// <summary>
        /// 应用布局调整
        /// </summary>
        public void ApplyLayout(Control parent)
        {
            try
            {
                if (parent == null) return;

                // 计算当前窗口与设计分辨率的比例，添加最小比例限制
                float widthRatio = Math.Max((float)parent.ClientSize.Width / DesignWidth, 0.5f);
                // Example: a client area of 1200 by 1210 gives ratios 0.5 and 1.0. At 960 wide the
                // raw 0.4 is raised to the 0.5 floor, so the ratio alone never shrinks controls
                // below half their recorded size.
                float heightRatio = Math.Max((float)parent.ClientSize.Height / DesignHeight, 0.5f);

                // 递归调整所有子控件；父容器自身的位置和大小由用户或其容器决定
                foreach (Control child in parent.Controls)
                {
                    ApplyLayoutToControl(child, widthRatio, heightRatio);
                }

                // 确保内容面板填充可用空间
                EnsureContentFilled(parent);
            }
            catch (Exception ex)
            {
                // 记录错误但不中断程序
                LogHelper.WriteLog($"应用布局时发生错误: {ex.Message}");
            }
        }

        /// <summary>
        /// 应用布局到单个控件及其子控件
        /// </summary>
        private void ApplyLayoutToControl(Control control, float widthRatio, float heightRatio)
        {
            // Controls never registered, such as ones added after registration, are left as they
            // are, and so are their children.
            if (control == null || !_controlLayoutMap.TryGetValue(control, out var layoutInfo)) return;

            // 如果控件有 Dock 属性设置（Fill, Top, Left 等），则保持该设置
            // 这对于菜单栏和内容区域尤其重要
            if (layoutInfo.OriginalDock != DockStyle.None)
            {
                // Docked controls get their recorded Dock back and keep whatever size docking
                // gives them. Their children are not visited, so layout inside a docked container
                // is left to docking and anchoring.
                control.Dock = layoutInfo.OriginalDock;
            }
            else
            {
                // 计算新位置和大小
                int newX = (int)(layoutInfo.OriginalLocation.X * widthRatio);
                // Scaling starts from the recorded values, not the current ones, so repeated
                // resizes do not compound rounding. The casts truncate: a recorded X of 301 at
                // ratio 0.5 becomes 150.
                int newY = (int)(layoutInfo.OriginalLocation.Y * heightRatio);
                int newWidth = (int)(layoutInfo.OriginalSize.Width * widthRatio);
                int newHeight = (int)(layoutInfo.OriginalSize.Height * heightRatio);

                // 确保最小尺寸
                newWidth = Math.Max(newWidth, 50);
                // The floors apply after scaling: an 80 by 40 control at ratio 0.5 would become 40
                // by 20 and is raised to 50 by 25.
                newHeight = Math.Max(newHeight, 25);

                // 设置新的位置和大小
                control.Location = new Point(newX, newY);
                control.Size = new Size(newWidth, newHeight);

                // 恢复原始锚定设置
                control.Anchor = layoutInfo.OriginalAnchor;

                // 递归处理子控件
                foreach (Control child in control.Controls)
                {
                    ApplyLayoutToControl(child, widthRatio, heightRatio);
                }
            }
        }

        /// <summary>
        /// 确保内容面板填充可用空间
        /// </summary>
        private void EnsureContentFilled(Control parent)
        {
            // 查找内容区域控件（通常是特定名称或类型的控件）
            var contentControls = parent.Controls.FindAll(c =>
                c.Name.IndexOf("content", StringComparison.OrdinalIgnoreCase) >= 0);

            // FindAll searches every descendant of parent, not only its direct children, and
            // matches any Name containing "content" in any letter case. Only a match's single direct
            // child is changed; several children keep their own layout instead of overlapping.
            foreach (var contentControl in contentControls)
            {
                // 确保内容区的子控件正确填充
                if (contentControl.Controls.Count == 1)
                {
                    foreach (Control child in contentControl.Controls)
                    {
                        // 如果是可见的表格或其他填充控件，设置为填充
                        if (child.Dock != DockStyle.Fill)
                        {
                            // The only child of a matched control gets Fill and four-side
                            // anchoring, whatever its type.
                            child.Dock = DockStyle.Fill;
                            child.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置菜单和内容分离式布局
        /// </summary>
        public void SetMenuContentLayout(Control menuPanel, Control contentPanel, Control parent)
        {
            // Any null argument ends the call before anything is registered or docked.
            if (menuPanel == null || contentPanel == null || parent == null) return;

            // 注册控件
            RegisterControl(menuPanel);
            RegisterControl(contentPanel);

            // 设置菜单面板布局
            menuPanel.Dock = DockStyle.Left;
            menuPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;

            // 设置内容面板布局
            contentPanel.Dock = DockStyle.Fill;
            contentPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            // 确保内容区域填充
            parent.Resize += (sender, e) =>
            {
                // 避免最小化时调整大小
                if (parent is Form form && form.WindowState == FormWindowState.Minimized)
                    return;

                // 调整菜单宽度以适应窗口大小
                menuPanel.Width = (int)(281 * ((float)parent.ClientSize.Width / DesignWidth));
                menuPanel.Height = parent.ClientSize.Height;

                // 调整内容面板
                contentPanel.Left = menuPanel.Width;
                contentPanel.Width = parent.ClientSize.Width - menuPanel.Width;
                contentPanel.Height = parent.ClientSize.Height;
            };
        }
    }

    /// <summary>
    /// 控件布局信息类
    /// </summary>
    internal class ControlLayoutInfo
    {
        /// <summary>
        /// A snapshot taken at registration. Entries are never updated, only dropped with their control, so they always
        /// describe a control as it was when first registered.
        /// </summary>
        public Point OriginalLocation { get; set; }
        public Size OriginalSize { get; set; }
        public AnchorStyles OriginalAnchor { get; set; }
        public Font OriginalFont { get; set; }
        public DockStyle OriginalDock { get; set; }
    }

    /// <summary>
    /// 控件扩展方法
    /// </summary>
    public static class ControlExtensions
    {
        /// <summary>
        /// 查找满足条件的所有控件
        /// </summary>
        public static IEnumerable<Control> FindAll(this Control.ControlCollection controls, Predicate<Control> match)
        {
            // The search is depth-first and lazy: each control is tested before its descendants,
            // and nothing is searched until the result is enumerated.
            foreach (Control control in controls)
            {
                if (match(control))
                    yield return control;

                if (control.Controls.Count > 0)
                {
                    foreach (var child in FindAll(control.Controls, match))
                    {
                        yield return child;
                    }
                }
            }
        }
    }
}
