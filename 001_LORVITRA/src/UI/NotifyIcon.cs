/*
 * Puts one icon into the Windows notification area through Shell_NotifyIcon and turns the shell's
 * callback messages into .NET events. Each instance lazily creates a hidden message window, whose
 * handle plus a per-instance numeric ID identify the icon to the shell. RefreshIcon adds, modifies
 * or deletes the icon as Visible, Icon and Text change, and the _Added flag records whether the
 * shell currently holds it. Mouse messages arriving on that window go through NotifyIconMessage,
 * which uses a 500 ms timer to tell single clicks from double clicks and shows the context menu on
 * a hidden shared form. Balloon tips are sent as changes to the already added icon, so Visible
 * must be true first.
 */
namespace LORVITRA.UI {
    #region Using directives
    using System;
    using System.Text;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Runtime.InteropServices;
    using LORVITRA.Exceptions;
    using LORVITRA.Interop;
    using LORVITRA.Interop.Types;
    using LORVITRA.Windows;
    using Resources = System.Resources.ResourceManager;
    using Point = System.Drawing.Point;
    #endregion

    /// <summary>
    /// NotifyIcon is a Component that represents an icon in the Windows System tray.
    /// </summary>
    public partial class NotifyIcon : Component, IDisposable {
        #region Static members
        /// <hidden />
        private const int WM_NOTIFYICONMESSAGE = WindowsMessages.WM_USER + 1;
        /// <hidden />
        private const int NIN_BALLOONSHOW = WindowsMessages.WM_USER + 2;
        /// <hidden />
        private const int NIN_BALLOONTIMEOUT = WindowsMessages.WM_USER + 4;
        /// <hidden />
        private const int NIN_BALLOONUSERCLICK = WindowsMessages.WM_USER + 5;
        /// <hidden />
        private static int _NextID = 0;
        /// <hidden />
        private static int WM_TASKBARCREATED;
        /// <hidden />
        private static WeakReference _TrayIconControl = null;

        /// <hidden />
        static NotifyIcon() {
            // TaskbarCreated is registered once per process; the shell broadcasts it after the
            // taskbar is recreated, and NotifyIconMessage compares incoming messages against it to
            // put the icon back.
            WM_TASKBARCREATED = WindowsMessages.Register("TaskbarCreated");
        }
        #endregion

        #region Data members
        /// <hidden />
        private int _ID = _NextID++;
        /// <hidden />
        private ContextMenu _ContextMenu = null;
        /// <hidden />
        private string _Text = String.Empty;
        /// <hidden />
        private Icon _Icon = null;
        /// <hidden />
        private bool _Visible = false;
        /// <hidden />
        private bool _Added = false;
        /// <hidden />
        private MessageHandlerWindow _Window = null;
        /// <hidden />
        private Timer _ButtonClickTimer = null;
        /// <hidden />
        private Control _Control = null;
        /// <hidden />
        private MouseButtons _Button = MouseButtons.None;
        /// <hidden />
        private object _EventClick = new object();
        /// <hidden />
        private object _EventDoubleClick = new object();
        /// <hidden />
        private object _EventMouseDown = new object();
        /// <hidden />
        private object _EventMouseUp = new object();
        /// <hidden />
        private object _EventMouseMove = new object();
        /// <hidden />
        private object _EventBalloonShow = new object();
        /// <hidden />
        private object _EventBalloonHide = new object();
        /// <hidden />
        private object _EventBalloonTimeout = new object();
        /// <hidden />
        private object _EventBalloonClick = new object();
        /// <hidden />
        [Category("Icon")]
        [Description("This event is fired when the icon is clicked on by the left or middle mouse button.")]
        public event EventHandler Click {
            // Handlers live in the Component's EventHandlerList under a per-instance key object,
            // so an event with no subscribers costs no delegate field; the matching On... method
            // looks the delegate up by the same key.
            add {
                base.Events.AddHandler(this._EventClick, value);
            }
            remove {
                base.Events.RemoveHandler(this._EventClick, value);
            }
        }
        /// <hidden />
        [Category("Icon")]
        [Description("This event is fired when the icon is double-clicked on by the left or middle mouse button.")]
        public event EventHandler DoubleClick {
            add {
                base.Events.AddHandler(this._EventDoubleClick, value);
            }
            remove {
                base.Events.RemoveHandler(this._EventDoubleClick, value);
            }
        }
        /// <hidden />
        [Category("Icon")]
        [Description("This event is fired when any of the mouse buttons are pressed over the icon.")]
        public event MouseEventHandler MouseDown {
            add {
                base.Events.AddHandler(this._EventMouseDown, value);
            }
            remove {
                base.Events.RemoveHandler(this._EventMouseDown, value);
            }
        }
        /// <hidden />
        [Category("Icon")]
        [Description("This event is fired when any of the mouse buttons are released over the icon.")]
        public event MouseEventHandler MouseUp {
            add {
                base.Events.AddHandler(this._EventMouseUp, value);
            }
            remove {
                base.Events.RemoveHandler(this._EventMouseUp, value);
            }
        }
        /// <hidden />
        [Category("Icon")]
        [Description("This event is fired when the mouse is moved over the icon.")]
        public event MouseEventHandler MouseMove {
            add {
                base.Events.AddHandler(this._EventMouseMove, value);
            }
            remove {
                base.Events.RemoveHandler(this._EventMouseMove, value);
            }
        }
        /// <hidden />
        [Category("Balloon")]
        [Description("This event is fired when the balloon tip is shown.")]
        public event EventHandler BalloonShow {
            add {
                base.Events.AddHandler(this._EventBalloonShow, value);
            }
            remove {
                base.Events.RemoveHandler(this._EventBalloonShow, value);
            }
        }
        /// <hidden />
        [Category("Balloon")]
        [Description("This event is fired when the balloon tip disappears.")]
        public event EventHandler BalloonHide {
            add {
                base.Events.AddHandler(this._EventBalloonHide, value);
            }
            remove {
                base.Events.RemoveHandler(this._EventBalloonHide, value);
            }
        }
        /// <hidden />
        [Category("Balloon")]
        [Description("This event is fired when the balloon tip times out.")]
        public event EventHandler BalloonTimeout {
            add {
                base.Events.AddHandler(this._EventBalloonTimeout, value);
            }
            remove {
                base.Events.RemoveHandler(this._EventBalloonTimeout, value);
            }
        }
        /// <hidden />
        [Category("Balloon")]
        [Description("This event is fired when the balloon tip is dismissed by the user clicking on it.")]
        public event EventHandler BalloonClick {
            add {
                base.Events.AddHandler(this._EventBalloonClick, value);
            }
            remove {
                base.Events.RemoveHandler(this._EventBalloonClick, value);
            }
        }
        #endregion

        #region Constructor
        /// <hidden />
        public NotifyIcon() {
        }
        /// <hidden />
        public NotifyIcon(IContainer container) {
            // A null container is skipped; when one is given, it takes over disposal of this
            // component together with its other components.
            if (container != null) {
                container.Add(this);
            }
        }
        #endregion

        #region Methods
        /// <hidden />
        public void Show() {
            // Show and Hide go only through the Visible setter, which adds or deletes the shell
            // icon.
            this.Visible = true;
        }
        /// <hidden />
        public void Hide() {
            this.Visible = false;
        }
        /// <hidden />
        public void HideToTray(Form form) {
            if (form == null) {
                throw new ArgumentNullException("form");
            }
            // A form that is already hidden is left alone, so no animation toward the tray plays
            // for it.
            if (form.Visible == false) {
                return;
            }
            Rect fromRect;
            // The animation runs from the form's current screen rectangle to the tray area
            // rectangle filled in by GetTrayAreaRect.
            User32.GetWindowRect(form.Handle, out fromRect);

            Rect toRect;
            GetTrayAreaRect(out toRect);

            User32.DrawAnimatedRects(form.Handle, 3, ref fromRect, ref toRect);

            // ShowInTaskbar is cleared so the hidden form has no taskbar button while it sits in
            // the tray.
            form.ShowInTaskbar = false;
            form.Hide();
        }
        /// <hidden />
        public void RestoreFromTray(Form form) {
            if (form == null) {
                throw new ArgumentNullException("form");
            }
            // Mirror of HideToTray: an already visible form is left alone, and the animation runs
            // the other way, from the tray area to the form's own rectangle.
            if (form.Visible) {
                return;
            }
            Rect toRect;
            User32.GetWindowRect(form.Handle, out toRect);

            Rect fromRect;
            GetTrayAreaRect(out fromRect);

            User32.DrawAnimatedRects(form.Handle, 3, ref fromRect, ref toRect);

            // The form is shown before its taskbar button is restored, and is then raised above
            // other windows.
            form.Show();
            form.ShowInTaskbar = true;
            form.BringToFront();
        }
        /// <hidden />
        public void ShowBalloonTip(string title, string message) {
            // The shorter overloads fill in a 30000 ms timeout, no icon and default options.
            ShowBalloonTip(title, message, BalloonTipIcon.None, 30000, BalloonTipOptions.Default);
        }
        /// <hidden />
        public void ShowBalloonTip(string title, string message, BalloonTipIcon icon) {
            ShowBalloonTip(title, message, icon, 30000, BalloonTipOptions.Default);
        }
        /// <hidden />
        public void ShowBalloonTip(string title, string message, BalloonTipIcon icon, int timeout) {
            ShowBalloonTip(title, message, icon, timeout, BalloonTipOptions.Default);
        }
        /// <hidden />
        public void ShowBalloonTip(string title, string message, BalloonTipIcon icon, int timeout, BalloonTipOptions options) {
            // Only the message is required; a null title is passed on as it is.
            if (message == null) {
                throw new ArgumentNullException("message");
            }
            // The timeout is in milliseconds and must lie in 10000..30000 inclusive; for example
            // 5000 or 31000 throws, while 10000 and 30000 are accepted.
            if ((timeout < 10000) || (timeout > 30000)) {
                throw new ArgumentOutOfRangeException("timeout");
            }
            // The balloon is sent as a change to the existing icon, so the icon must be visible.
            if (_Visible == false) {
                throw new InvalidOperationException(new Resources(typeof(NotifyIcon)).GetString("CanOnlyShowBalloonWhenVisible"));
            }
            int sizeOfNotifyIconData = Marshal.SizeOf(typeof(NOTIFYICONDATA));

            // Every field is assigned because a struct local declared without new must be
            // definitely assigned before it can be passed by ref to Shell_NotifyIcon.
            NOTIFYICONDATA iconData;
            iconData.cbSize = 0;
            iconData.hWnd = IntPtr.Zero;
            iconData.uID = 0;
            iconData.uFlags = 0;
            iconData.uCallbackMessage = 0;
            iconData.hIcon = IntPtr.Zero;
            iconData.szTip = null;
            iconData.dwState = 0;
            iconData.dwStateMask = 0;
            iconData.szInfo = null;
            iconData.uTimeout = 0;
            iconData.szInfoTitle = null;
            iconData.dwInfoFlags = 0;

            // In design mode RefreshIcon returns early, so a visible icon may still have no
            // window; it is created here so its handle can go into hWnd.
            if (_Window == null) {
                CreateWindow();
            }
            iconData.cbSize = sizeOfNotifyIconData;
            iconData.hWnd = _Window.Handle;
            iconData.uID = _ID;
            // Only MESSAGE and INFO are flagged, so the shell takes the balloon fields and leaves
            // the icon image and tooltip as they are.
            iconData.uFlags = (int)(NIF.MESSAGE | NIF.INFO);
            iconData.uCallbackMessage = WM_NOTIFYICONMESSAGE;
            iconData.hIcon = IntPtr.Zero;
            iconData.szTip = null;

            iconData.szInfo = message;
            iconData.szInfoTitle = title;
            iconData.uTimeout = timeout;

            // NoSound is tested as a bit, so it can be combined with other option bits.
            if ((options & BalloonTipOptions.NoSound) > 0) {
                iconData.dwInfoFlags |= (int)NIIF.INFO_NOSOUND;
            }
            
            // One icon flag is ORed in beside the optional no-sound bit; an enum value outside the
            // four known ones is treated as an internal error.
            switch (icon) {
                case BalloonTipIcon.Information:
                    iconData.dwInfoFlags |= (int)NIIF.INFO_INFORMATION;
                    break;
                case BalloonTipIcon.Warning:
                    iconData.dwInfoFlags |= (int)NIIF.INFO_WARNING;
                    break;
                case BalloonTipIcon.Error:
                    iconData.dwInfoFlags |= (int)NIIF.INFO_ERROR;
                    break;
                case BalloonTipIcon.None:
                    break;
                default:
                    throw new InternalException(String.Format(new Resources(typeof(NotifyIcon)).GetString("ShowBalloonTipInternalErrorIcon"), icon));
            }
            Shell32.Shell_NotifyIcon((int)NIM.MODIFY, ref iconData);
        }
        /// <hidden />
        public void HideBalloonTip() {
            // As with ShowBalloonTip, the icon must be visible because the request goes out as a
            // change to the existing icon.
            if (_Visible == false) {
                throw new InvalidOperationException(new Resources(typeof(NotifyIcon)).GetString("CanOnlyHideBalloonWhenVisible"));
            }
            int sizeOfNotifyIconData = Marshal.SizeOf(typeof(NOTIFYICONDATA));

            NOTIFYICONDATA iconData;
            iconData.cbSize = 0;
            iconData.hWnd = IntPtr.Zero;
            iconData.uID = 0;
            iconData.uFlags = 0;
            iconData.uCallbackMessage = 0;
            iconData.hIcon = IntPtr.Zero;
            iconData.szTip = null;
            iconData.dwState = 0;
            iconData.dwStateMask = 0;
            iconData.szInfo = null;
            iconData.uTimeout = 0;
            iconData.szInfoTitle = null;
            iconData.dwInfoFlags = 0;

            if (_Window == null) {
                CreateWindow();
            }
            iconData.cbSize = sizeOfNotifyIconData;
            iconData.hWnd = _Window.Handle;
            iconData.uID = _ID;
            iconData.uFlags = (int)(NIF.MESSAGE | NIF.INFO);
            iconData.uCallbackMessage = WM_NOTIFYICONMESSAGE;
            iconData.hIcon = IntPtr.Zero;
            iconData.szTip = null;

            // This INFO update carries no balloon text or title, so it replaces the balloon
            // content the shell holds for this icon; the no-sound bit keeps the update silent.
            iconData.szInfo = null;
            iconData.szInfoTitle = null;
            iconData.uTimeout = 30000;
            iconData.dwInfoFlags |= (int)NIIF.INFO_NOSOUND;

            Shell32.Shell_NotifyIcon((int)NIM.MODIFY, ref iconData);
        }
        /// <hidden />
        public void OnClick(EventArgs e) {
            // Each On... method reads the delegate stored under its key and invokes it only if a
            // handler is attached; they are public, so outside code can raise the events as well.
            EventHandler h = (EventHandler)base.Events[_EventClick];
            if (h != null) {
                h(this, e);
            }
        }
        /// <hidden />
        public void OnDoubleClick(EventArgs e) {
            EventHandler h = (EventHandler)base.Events[_EventDoubleClick];
            if (h != null) {
                h(this, e);
            }
        }
        /// <hidden />
        public void OnMouseDown(MouseEventArgs e) {
            MouseEventHandler h = (MouseEventHandler)base.Events[_EventMouseDown];
            if (h != null) {
                h(this, e);
            }
        }
        /// <hidden />
        public void OnMouseMove(MouseEventArgs e) {
            MouseEventHandler h = (MouseEventHandler)base.Events[_EventMouseMove];
            if (h != null) {
                h(this, e);
            }
        }
        /// <hidden />
        public void OnMouseUp(MouseEventArgs e) {
            MouseEventHandler h = (MouseEventHandler)base.Events[_EventMouseUp];
            if (h != null) {
                h(this, e);
            }
        }
        /// <hidden />
        public void OnBalloonShow(EventArgs e) {
            EventHandler h = (EventHandler)base.Events[_EventBalloonShow];
            if (h != null) {
                h(this, e);
            }
        }
        /// <hidden />
        public void OnBalloonHide(EventArgs e) {
            EventHandler h = (EventHandler)base.Events[_EventBalloonHide];
            if (h != null) {
                h(this, e);
            }
        }
        /// <hidden />
        public void OnBalloonTimeout(EventArgs e) {
            EventHandler h = (EventHandler)base.Events[_EventBalloonTimeout];
            if (h != null) {
                h(this, e);
            }
        }
        /// <hidden />
        public void OnBalloonClick(EventArgs e) {
            EventHandler h = (EventHandler)base.Events[_EventBalloonClick];
            if (h != null) {
                h(this, e);
            }
        }
        /// <hidden />
        protected override void Dispose(bool disposing) {
            // The base class is disposed first; when called from Dispose, Hide then deletes the
            // icon from the shell through the Visible setter, and on both paths the message window
            // is released and cleared so CreateWindow could build a new one.
            base.Dispose(disposing);

            if (disposing) {
                this.Hide();
            }
            if (_Window != null) {
                _Window.Dispose();
                _Window = null;
            }
        }
        /// <hidden />
        private bool EnumTaskBarChilds(IntPtr hWnd, ref Rect lParam) {
            // Inspects one child window of the taskbar per call and narrows the rectangle in
            // lParam to the tray's icon area; the class name is read into a 256-character buffer.
            StringBuilder builder = new StringBuilder(256);
            User32.GetClassName(hWnd, builder, builder.Capacity);

            string className = builder.ToString();
            // The notification area window supplies the starting rectangle and the walk goes on,
            // so it must be met before the clock for the trim below to apply to it.
            if (className == "TrayNotifyWnd") {
                User32.GetWindowRect(hWnd, out lParam);
                return true;
            }
            if (className == "TrayClockWClass") {
                Rect clockRect;
                User32.GetWindowRect(hWnd, out clockRect);

                // The clock is cut off the tray rectangle: if its bottom lies more than 4 pixels
                // above the tray's bottom, the tray's top moves down to the clock's bottom, else
                // the tray's right edge moves to the clock's left. Example: tray
                // (1200,1040)-(1400,1080), clock (1330,1040)-(1400,1080); 1080 is not below 1076,
                // so the right edge becomes 1330.
                if (clockRect.lowerRight.y < lParam.lowerRight.y-4) {
                    lParam.topLeft.y = clockRect.lowerRight.y;
                } else {
                    lParam.lowerRight.x = clockRect.topLeft.x;
                }
                // Returning false after the clock ends the walk, since the rectangle is then
                // final.
                return false;
            }
            return true;
        }
        /// <hidden />
        private void CreateWindow() {
            // Repeated calls do nothing; the window, its message handler and the click timer are
            // created together, so any message reaching NotifyIconMessage finds the timer already
            // built.
            if (_Window == null) {
                _Window = new MessageHandlerWindow();
                _Window.Message += new WindowsMessageDelegate(this.NotifyIconMessage);
                _ButtonClickTimer = new Timer();
                _ButtonClickTimer.Enabled = false;
                // 500 ms is how long a pending single Click waits for a double-click message that
                // would cancel it.
                _ButtonClickTimer.Interval = 500;
                _ButtonClickTimer.Tick += new EventHandler(this.ButtonClickTimer_Tick);
            }
        }
        /// <hidden />
        private Control GetTrayIconControl() {
            // Returns a hidden form used as the owner for the context menu. All instances share
            // one form through a static weak reference; each instance also holds a strong
            // reference in _Control, so the form stays alive while any instance has used it, and a
            // new one is made only when none exists or the old one was collected.
            if (_Control != null) {
                return _Control;
            }
            if (_TrayIconControl == null) {
                _Control = this.CreateTrayIconControl();
                _TrayIconControl = new WeakReference(_Control);
            }
            else {
                _Control = _TrayIconControl.Target as Control;
                if (_Control == null) {
                    _Control = this.CreateTrayIconControl();
                    _TrayIconControl = new WeakReference(_Control);
                }
            }
            return _Control;
        }
        /// <hidden />
        private Control CreateTrayIconControl() {
            // The form is shown so that it gets a window handle, but it is placed far off screen
            // at (-7500,-7500), 10x10 pixels, borderless and without a taskbar button.
            Form form = new Form();
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new Point(-7500, -7500);
            form.Size = new Size(10, 10);
            form.ShowInTaskbar = false;
            form.Text = "Tray Icon Control Form 1.0";
            form.FormBorderStyle = FormBorderStyle.None;
            form.Show();
            return form;
        }
        /// <hidden />
        private void ShowContextMenu() {
            // Without a context menu, a right press only raises MouseDown and later MouseUp.
            if (_ContextMenu != null) {
                LORVITRA.Interop.Types.Point cursor;
                // The menu opens at the cursor: the screen position from GetCursorPos is turned
                // into client coordinates of the hidden form, since ContextMenu.Show takes a
                // position relative to its control.
                User32.GetCursorPos(out cursor);
            
                Control ctrl = this.GetTrayIconControl();
                Point pos = ctrl.PointToClient(new Point(cursor.x, cursor.y));
                _ContextMenu.Show(ctrl, pos);
            }
        }
        #endregion

        #region Event handling methods
        /// <hidden />
        private void ButtonClickTimer_Tick(object sender, EventArgs e) {
            // The timer fires once per press: it disables itself, then raises Click for the button
            // recorded at press time. A double-click message arriving within the interval disables
            // the timer first, so that press gives DoubleClick and no Click.
            _ButtonClickTimer.Enabled = false;
            switch (_Button) {
                case MouseButtons.Left:
                    this.OnClick(EventArgs.Empty);
                    break;
                case MouseButtons.Right:
                    this.OnClick(EventArgs.Empty);
                    break;
                case MouseButtons.Middle:
                    this.OnClick(EventArgs.Empty);
                    break;
            }
        }
        /// <hidden />
        private void NotifyIconMessage(object sender, WindowsMessageEventArgs e) {
            // After the taskbar is recreated, the shell no longer holds the icon, so _Added is
            // reset and a visible icon is added again with NIM ADD rather than modified.
            if (e.Message.Msg == WM_TASKBARCREATED) {
                _Added = false;
                if (this.Visible) {
                    this.RefreshIcon(true);
                }
            }
            else if (e.Message.Msg == WM_NOTIFYICONMESSAGE) {
                // For the callback message, LParam holds the mouse or balloon notification code;
                // the mouse events built here carry zero coordinates and a click count of 1 for
                // presses and 0 otherwise.
                switch ((int)e.Message.LParam) {
                    case WindowsMessages.WM_MOUSEMOVE:
                        this.OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
                        break;
                        
                    // A left press raises MouseDown, then starts the single-click timer and
                    // records the button for ButtonClickTimer_Tick.
                    case WindowsMessages.WM_LBUTTONDOWN:
                        this.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                        _ButtonClickTimer.Enabled = true;
                        _Button = MouseButtons.Left;
                        break;
                    case WindowsMessages.WM_LBUTTONUP:
                        this.OnMouseUp(new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0));
                        break;
                    case WindowsMessages.WM_LBUTTONDBLCLK:
                        _ButtonClickTimer.Enabled = false;
                        this.OnDoubleClick(EventArgs.Empty);
                        break;
                        
                    // A right press opens the context menu before raising MouseDown and does not
                    // start the click timer.
                    case WindowsMessages.WM_RBUTTONDOWN:
                        this.ShowContextMenu();
                        this.OnMouseDown(new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0));
                        break;
                    case WindowsMessages.WM_RBUTTONUP:
                        this.OnMouseUp(new MouseEventArgs(MouseButtons.Right, 0, 0, 0, 0));
                        break;
                    case WindowsMessages.WM_RBUTTONDBLCLK:
                        _ButtonClickTimer.Enabled = false;
                        this.OnDoubleClick(EventArgs.Empty);
                        break;
                        
                    // The middle button takes the same timer path as the left one, but records the
                    // button before raising MouseDown.
                    case WindowsMessages.WM_MBUTTONDOWN:
                        _ButtonClickTimer.Enabled = true;
                        _Button = MouseButtons.Middle;
                        this.OnMouseDown(new MouseEventArgs(MouseButtons.Middle, 1, 0, 0, 0));
                        break;
                    case WindowsMessages.WM_MBUTTONUP:
                        this.OnMouseUp(new MouseEventArgs(MouseButtons.Middle, 0, 0, 0, 0));
                        break;
                    case WindowsMessages.WM_MBUTTONDBLCLK:
                        _ButtonClickTimer.Enabled = false;
                        this.OnDoubleClick(EventArgs.Empty);
                        break;

                    case NIN_BALLOONSHOW:
                        this.OnBalloonShow(EventArgs.Empty);
                        break;
                    
                    // Timeout and user click each raise their own event, followed by BalloonHide,
                    // so BalloonHide subscribers see both ways a balloon goes away.
                    case NIN_BALLOONTIMEOUT:
                        this.OnBalloonTimeout(EventArgs.Empty);
                        this.OnBalloonHide(EventArgs.Empty);
                        break;
                    
                    case NIN_BALLOONUSERCLICK:
                        this.OnBalloonClick(EventArgs.Empty);
                        this.OnBalloonHide(EventArgs.Empty);
                        break;
                }
            }
            else {
                // Messages not recognised here are marked Default, so the handler window can treat
                // them in its usual way.
                e.Default = true;
            }
        }
        /// <hidden />
        private void RefreshIcon(bool add) {
            // Skipped in design mode, so placing the component on a designer surface touches
            // neither the shell nor the message window.
            if (base.DesignMode) {
                return;
            }
            // Builds the icon data from the current state; the shell reads only the fields whose
            // NIF flag is set.
            int sizeOfNotifyIconData = Marshal.SizeOf(typeof(NOTIFYICONDATA));

            NOTIFYICONDATA iconData;
            iconData.cbSize = 0;
            iconData.hWnd = IntPtr.Zero;
            iconData.uID = 0;
            iconData.uFlags = 0;
            iconData.uCallbackMessage = 0;
            iconData.hIcon = IntPtr.Zero;
            iconData.szTip = null;
            iconData.dwState = 0;
            iconData.dwStateMask = 0;
            iconData.szInfo = null;
            iconData.uTimeout = 0;
            iconData.szInfoTitle = null;
            iconData.dwInfoFlags = 0;

            if (_Window == null) {
                this.CreateWindow();
            }
            iconData.cbSize = sizeOfNotifyIconData;
            iconData.hWnd = _Window.Handle;
            iconData.uID = _ID;
            // MESSAGE is always set so the shell keeps sending callbacks to the window; TIP is
            // added only for non-empty text, and ICON only when an icon is assigned.
            iconData.uFlags = (int)NIF.MESSAGE;
            iconData.uCallbackMessage = WM_NOTIFYICONMESSAGE;
            iconData.hIcon = IntPtr.Zero;
            iconData.szTip = null;
            if (_Text != String.Empty) {
                iconData.szTip = _Text;
                iconData.uFlags |= (int)NIF.TIP;
            }
            if (_Icon != null) {
                iconData.uFlags |= (int)NIF.ICON;
                iconData.hIcon = _Icon.Handle;
            }
            // add=true with _Added set modifies the existing icon, and add=true without it adds
            // the icon and sets _Added; add=false deletes only an icon that was added, so hiding a
            // never-added icon does nothing. A failed shell call throws Win32Exception and leaves
            // _Added unchanged.
            if (add) {
                if(_Added) {
                    if (!Shell32.Shell_NotifyIcon((int)NIM.MODIFY, ref iconData)) {
                        throw new Win32Exception();
                    }
                    return;
                }
                else {
                    if (!Shell32.Shell_NotifyIcon((int)NIM.ADD, ref iconData)) {
                        throw new Win32Exception();
                    }
                    _Added = true;
                    return;
                }
            }
            else {
                if (_Added) {
                    if (!Shell32.Shell_NotifyIcon((int)NIM.DELETE, ref iconData)) {
                        throw new Win32Exception();
                    }
                    _Added = false;
                }
            }
        }
        #endregion

        #region Properties
        /// <hidden />
        [DefaultValue(null)]
        [Category("Icon")]
        [Description("The context menu to show on right-click on the menu.")]
        public ContextMenu ContextMenu {
            get {
                return _ContextMenu;
            }
            set {
                // Only stored; it is read when the right button is pressed.
                _ContextMenu = value;
            }
        }
        /// <hidden />
        [DefaultValue(null)]
        [Category("Icon")]
        [Description("The icon to show for the tray icon.")]
        public Icon Icon {
            get {
                return _Icon;
            }
            set {
                // A different icon refreshes the shell with add=_Visible: a visible icon is
                // modified in place, while a hidden one, not held by the shell, is only stored.
                if (_Icon != value) {
                    _Icon = value;
                    this.RefreshIcon(_Visible);
                }
            }
        }
        /// <hidden />
        [Category("Icon")]
        [DefaultValue(false)]
        [Description("Wether to show the tray icon or not.")]
        public bool Visible {
            get {
                return _Visible;
            }
            set {
                // RefreshIcon runs before _Visible changes, so if the shell call throws, the
                // property keeps its old value.
                if (_Visible != value) {
                    if (value) {
                        this.RefreshIcon(true);
                    }
                    else {
                        this.RefreshIcon(false);
                    }
                    _Visible = value;
                }
            }
        }
        /// <hidden />
        [Category("Icon")]
        [DefaultValue("")]
        [Description("The text to show as a simple tooltip of the tray icon.")]
        public string Text {
            get {
                return _Text;
            }
            set {
                if (_Text != value) {
                    // Null is checked after the equality test; since _Text starts empty and is
                    // never set to null, a null value always reaches this throw.
                    if (value == null) {
                        throw new ArgumentNullException("Text");
                    }
                    // At most 63 characters are accepted; a 64-character string throws before
                    // anything is stored.
                    if (value.Length > 63) {
                        throw new ArgumentException(new Resources(typeof(NotifyIcon)).GetString("TextTooLong"));
                    }
                    _Text = value;
                    this.RefreshIcon(_Visible);
                }
            }
        }
        #endregion
    }
}
