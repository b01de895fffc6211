namespace LORVITRA.UI {
    #region Using directives
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using LORVITRA.Interop;
    using LORVITRA.Interop.Types;
    #endregion

    public partial class NotifyIcon {
        /// <hidden />
        private void GetTrayAreaRect(out Rect rect) {
            // The notification area of the taskbar, less the clock (see EnumTaskBarChilds).
            rect = new Rect();
            IntPtr taskBar = User32.FindWindow("Shell_TrayWnd", null);
            if (taskBar != IntPtr.Zero) {
                User32.EnumChildWindows(taskBar, new User32.EnumChildProc(this.EnumTaskBarChilds), ref rect);
            }
            // Without a taskbar the animation ends in the bottom right corner of the working
            // area.
            if (rect.lowerRight.x <= rect.topLeft.x || rect.lowerRight.y <= rect.topLeft.y) {
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                rect.topLeft.x = area.Right - 16;
                rect.topLeft.y = area.Bottom - 16;
                rect.lowerRight.x = area.Right;
                rect.lowerRight.y = area.Bottom;
            }
        }
    }
}
