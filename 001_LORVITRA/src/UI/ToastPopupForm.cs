namespace LORVITRA.UI {
    #region Using directives
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    #endregion

    /// <summary>
    /// The window of a ToastPopup: it slides up out of the bottom of its slot, stays for
    /// Duration seconds (raising Timeout), then fades out and closes. A mouse move over the
    /// control restarts the wait.
    /// </summary>
    public class ToastPopupForm : Form {
        #region Object data
        /// <hidden />
        private enum PopupState {
            Appearing,
            Waiting,
            Disappearing
        }
        /// <hidden />
        private const int SlideStep = 4;
        /// <hidden />
        private const double FadeStep = 0.05;
        /// <hidden />
        private ToastPopup _ToastPopup = null;
        /// <hidden />
        private PopupState _State = PopupState.Appearing;
        /// <hidden />
        private DateTime _WaitStart;
        /// <hidden />
        private Timer _Timer = new Timer();
        #endregion

        #region Constructor
        /// <hidden />
        public ToastPopupForm() {
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.Manual;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            _Timer.Interval = 15;
            _Timer.Tick += new EventHandler(this.Timer_Tick);
        }
        #endregion

        #region Properties
        /// <summary>
        /// The ToastPopup shown by this form; its Control fills the form.
        /// </summary>
        public ToastPopup ToastPopup {
            get {
                return _ToastPopup;
            }
            set {
                _ToastPopup = value;
                BaseToastPopupControl control = _ToastPopup.Control;
                control.Location = new Point(0, 0);
                ((Control)control).MouseDown += new MouseEventHandler(this.Control_MouseDown);
                this.Controls.Add(control);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Restarts the wait, and brings a fading pop-up back.
        /// </summary>
        public void MouseMovedInPopup() {
            if (_State != PopupState.Appearing) {
                _State = PopupState.Waiting;
                _WaitStart = DateTime.Now;
                this.Opacity = 1.0;
            }
        }
        /// <hidden />
        protected override void OnShown(EventArgs e) {
            base.OnShown(e);
            _Timer.Start();
        }
        /// <hidden />
        protected override void OnClosed(EventArgs e) {
            _Timer.Stop();
            _Timer.Dispose();
            this.Controls.Remove(_ToastPopup.Control);
            ((Control)_ToastPopup.Control).MouseDown -= new MouseEventHandler(this.Control_MouseDown);
            base.OnClosed(e);
            _ToastPopup.OnClosed(EventArgs.Empty);
        }
        /// <hidden />
        private void Control_MouseDown(object sender, MouseEventArgs e) {
            _ToastPopup.Control.OnMouseDown(e);
        }
        /// <hidden />
        private void Timer_Tick(object sender, EventArgs e) {
            switch (_State) {
                case PopupState.Appearing:
                    // The bottom edge stays put while the top moves up.
                    int height = Math.Min(this.Height + SlideStep, _ToastPopup.Control.Height);
                    this.SetBounds(this.Left, this.Bottom - height, this.Width, height);
                    if (height == _ToastPopup.Control.Height) {
                        _State = PopupState.Waiting;
                        _WaitStart = DateTime.Now;
                    }
                    break;
                case PopupState.Waiting:
                    if (DateTime.Now - _WaitStart >= TimeSpan.FromSeconds(_ToastPopup.Duration)) {
                        _State = PopupState.Disappearing;
                        _ToastPopup.OnTimeout(EventArgs.Empty);
                    }
                    break;
                case PopupState.Disappearing:
                    if (this.Opacity > FadeStep) {
                        this.Opacity -= FadeStep;
                    }
                    else {
                        _ToastPopup.Close();
                    }
                    break;
            }
        }
        #endregion
    }
}
