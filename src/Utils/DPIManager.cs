/*
 * Keeps WinForms windows inside the working area of their current screen. EnableDPIAwareness
 * centres the form, sets its minimum size and hooks three events. On Load, the form's MaximumSize
 * is capped and the window is pulled on screen; on ResizeEnd, the on-screen check runs again; on
 * HandleCreated, a FormMessageHandler is attached that rewrites WM_GETMINMAXINFO so a maximized
 * window fills the working area. GetDPIScale and GetAdjustedScreenBounds shrink that area by a
 * margin when scaling is above 100%. DisableDPIAwareness removes only the three event
 * subscriptions, so a FormMessageHandler that is already attached stays in place.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZennoZa.Utils
{
    public static class DPIManager
    {
        /// <summary>
        /// Windows sends this message to ask a window for its size and position limits before it is
        /// sized or maximized.
        /// </summary>
        private const int WM_GETMINMAXINFO = 0x0024;

        // 设置窗口支持DPI感知
        public static void EnableDPIAwareness(Form form, int minWidth = 800, int minHeight = 600)
        {
            if (form == null) throw new ArgumentNullException(nameof(form));
            
            // 设置窗口的默认启动位置为屏幕中央
            form.StartPosition = FormStartPosition.CenterScreen;
            // 设置最小尺寸
            form.MinimumSize = new Size(minWidth, minHeight);
            // 注册窗口事件
            form.Load += OnFormLoad;
            form.ResizeEnd += OnFormResizeEnd;
            // Calling this twice subscribes each handler twice. If the form already has a handle,
            // HandleCreated fires only when the handle is recreated.
            form.HandleCreated += OnFormHandleCreated;
        }

        // 禁用DPI支持
        public static void DisableDPIAwareness(Form form)
        {
            if (form == null) return;
            
            form.Load -= OnFormLoad;
            form.ResizeEnd -= OnFormResizeEnd;
            form.HandleCreated -= OnFormHandleCreated;
        }

        private static void OnFormLoad(object sender, EventArgs e)
        {
            if (sender is Form form)
            {
                // 根据当前屏幕更新最大尺寸
                UpdateFormMaximumSize(form);
                // 确保窗口位置合适
                EnsureWindowInBounds(form);
            }
        }

        private static void OnFormResizeEnd(object sender, EventArgs e)
        {
            if (sender is Form form)
            {
                // 窗口大小改变后重新检查位置
                EnsureWindowInBounds(form);
            }
        }

        private static void OnFormHandleCreated(object sender, EventArgs e)
        {
            if (sender is Form form)
            {
                // 注册消息处理以限制最大化尺寸
                new FormMessageHandler(form);
            }
        }

        // 更新窗口最大尺寸
        public static void UpdateFormMaximumSize(Form form)
        {
            // Returns without changes until the form has a window handle, because the scale lookup
            // needs one.
            if (form == null || !form.IsHandleCreated) return;

            var workingArea = GetAdjustedScreenBounds(form);
            
            // 设置最大尺寸
            form.MaximumSize = workingArea.Size;
            
            // 如果窗口已最大化，则更新位置
            if (form.WindowState == FormWindowState.Maximized)
            {
                // An already-maximized form is moved to the new area at once instead of waiting
                // for the next maximize.
                form.Bounds = workingArea;
            }
        }

        // 确保窗口位置在可见范围内
        public static void EnsureWindowInBounds(Form form)
        {
            // Minimized forms are left alone.
            if (form == null || form.WindowState == FormWindowState.Minimized) return;

            var screen = Screen.FromControl(form);
            var workingArea = screen.WorkingArea;

            // 如果窗口超出屏幕范围，则调整其位置
            if (!workingArea.Contains(form.Bounds))
            {
                // Clamps each edge: Math.Min stops the far edge from passing the area, and
                // Math.Max keeps the near edge inside. With an area of 0..1920, a width of 800 and
                // Left 1500, newLeft = max(0, min(1500, 1120)) = 1120. A form wider than the area
                // ends up aligned to the area's left edge.
                int newLeft = Math.Max(workingArea.Left, 
                    Math.Min(form.Left, workingArea.Right - form.Width));
                int newTop = Math.Max(workingArea.Top, 
                    Math.Min(form.Top, workingArea.Bottom - form.Height));
                
                form.Location = new Point(newLeft, newTop);

                // 如果窗口大小大于可用区域，则调整大小
                if (form.Right > workingArea.Right)
                {
                    // Only a form still sticking out after the move is shrunk: width 2000 at Left
                    // 0 becomes 1920.
                    form.Width = workingArea.Right - form.Left;
                }
                if (form.Bottom > workingArea.Bottom)
                {
                    form.Height = workingArea.Bottom - form.Top;
                }
            }
        }

        // 获取当前DPI缩放比例
        public static float GetDPIScale(Form form)
        {
            // Without a handle no Graphics object can be made, so the method reports 1 (no
            // scaling).
            if (form?.IsHandleCreated ?? false)
            {
                using (Graphics graphics = form.CreateGraphics())
                {
                    // 144 DPI gives 1.5, and 120 DPI gives 1.25.
                    return graphics.DpiX / 96f; // 标准DPI为96
                }
            }
            return 1f;
        }

        // 获取调整后的屏幕边界
        public static Rectangle GetAdjustedScreenBounds(Form form)
        {
            var screen = Screen.FromControl(form);
            var bounds = screen.WorkingArea;
            
            // 根据DPI缩放调整边界
            float scale = GetDPIScale(form);
            if (scale > 1f)
            {
                // 在高DPI下增加一些边距
                int margin = (int)(5 * scale);
                return new Rectangle(
                    bounds.Left + margin,
                    bounds.Top + margin,
                    bounds.Width - 2 * margin,
                    bounds.Height - 2 * margin
                );
            }
            return bounds;
        }

        // 自定义消息处理类
        private class FormMessageHandler : NativeWindow
        {
            private readonly Form _parentForm;

            public FormMessageHandler(Form form)
            {
                _parentForm = form;
                if (form.IsHandleCreated)
                {
                    // AssignHandle subclasses the form's window, so WndProc below sees its
                    // messages before they are passed on.
                    AssignHandle(form.Handle);
                }
                else
                {
                    // Covers a form whose handle does not exist yet; the handle is attached once
                    // it is created.
                    form.HandleCreated += (s, e) => AssignHandle(form.Handle);
                }
            }

            protected override void WndProc(ref Message m)
            {
                if (m.Msg == WM_GETMINMAXINFO)
                {
                    HandleGetMinMaxInfo(ref m);
                }
                // The message is always passed on after any edit, so normal processing still
                // happens.
                base.WndProc(ref m);
            }

            private void HandleGetMinMaxInfo(ref Message m)
            {
                var screen = Screen.FromControl(_parentForm);
                var workingArea = screen.WorkingArea;
                
                var mmi = (MINMAXINFO)Marshal.PtrToStructure(m.LParam, typeof(MINMAXINFO));
                
                // 设置最大化时的尺寸和位置
                mmi.ptMaxPosition.X = workingArea.Left - screen.Bounds.Left;
                mmi.ptMaxPosition.Y = workingArea.Top - screen.Bounds.Top;
                mmi.ptMaxTrackSize.X = workingArea.Width;
                mmi.ptMaxTrackSize.Y = workingArea.Height;
                mmi.ptMaxSize.X = workingArea.Width;
                mmi.ptMaxSize.Y = workingArea.Height;
                
                // Copies the edited structure back into the buffer Windows supplied in LParam, so
                // the new limits take effect.
                Marshal.StructureToPtr(mmi, m.LParam, true);
            }
        }

        #region Windows API 结构体
        /// <summary>
        /// Field order and sequential layout match the Win32 MINMAXINFO structure of five POINTs;
        /// each Point is two ints, like a POINT.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MINMAXINFO
        {
            public Point ptReserved;
            public Point ptMaxSize;
            public Point ptMaxPosition;
            public Point ptMinTrackSize;
            public Point ptMaxTrackSize;
        }
        #endregion
    }
}
