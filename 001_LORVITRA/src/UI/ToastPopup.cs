namespace LORVITRA.UI {
    #region Using directives
    using System;
    using System.Drawing;
    using System.Collections;
    using System.Windows.Forms;
    using System.Web.UI.WebControls;
    using System.Runtime.CompilerServices;
    #endregion

    /// <summary>
    /// ToastPopup is a standard implementation of all of the window behavior logic
    /// required for the display of a ToastPopupForm.
    /// </summary>
    public class ToastPopup {
        #region Object data
        /// <hidden />
        private static string _SyncRoot = Guid.NewGuid().ToString();
        /// <hidden />
        private static int _PopupCount = 0;
        /// <hidden />
        private static int _MaxCount = 0;
        /// <hidden />
        private static ArrayList _Forms = new ArrayList();
        /// <hidden />
        private int _Duration = 10;
        /// <hidden />
        private int _Left;
        /// <hidden />
        private int _Top;
        /// <hidden />
        private BaseToastPopupControl _Control = null;
        /// <hidden />
        private ToastPopupForm _Form = null;
        /// <hidden />
        private ToastPopupStyle _Style = ToastPopupStyle.MSNMessenger;
        /// <hidden />
        private EventHandler _Timeout;
        /// <hidden />
        private EventHandler _Closed;
        /// <hidden />
        private EventHandler _PopupClosed;
        #endregion

        #region Constructor
        /// <hidden />
        public ToastPopup() {
        }
        #endregion

        #region Misc private methods
        /// <hidden />
        internal void MouseMovedInPopup() {
            // This is forwarded only while a form is showing and ignored otherwise.
            if (_Form != null) {
                _Form.MouseMovedInPopup();
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Event subscribed to in order to get notifications every time a pop-up has been open for Duration seconds.
        /// </summary>
        /// <seealso cref="Duration">Popup.Duration</seealso>
        public event EventHandler Timeout {
            // Synchronized accessors lock on the instance, so concurrent add and remove calls do
            // not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                _Timeout += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                _Timeout -= value;
            }
        }
        /// <summary>
        /// Event subscribed to in order to get notifications once the Pop-up makes it to the closed state.
        /// </summary>
        /// <seealso cref="PopupClosed">Popup.PopupClosed</seealso>
        public event EventHandler Closed {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                _Closed += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                _Closed -= value;
            }
        }
        /// <summary>
        /// Event subscribed to in order to get notifications once the Pop-up transitions to the closed state (as oppsed to the not-visible).  Once
        /// PopupClosed has been received no more attempt will be made to show the Popup.  Once Closed (as oppsed to PopupClosed) has been received, the pop-up
        /// may be re-used (Show() called to show the pop-up, if required).
        /// </summary>
        /// <seealso cref="Closed">Popup.Closed</seealso>
        public event EventHandler PopupClosed {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                _PopupClosed += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                _PopupClosed -= value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Show method, it will show the pop-up if one is needed.
        /// </summary>
        /// <remarks>
        /// It is safe to call this method with <code>Control == null</code>, in which case this will be a no-op.
        /// </remarks>
        public void Show() {
            // Nothing happens while a form is already open or no Control is set, so an instance
            // shows at most one form at a time.
            if (_Form == null && _Control != null) {
                _Form = new ToastPopupForm();
                _Form.ToastPopup = this;
                // _Form must be assigned before IncreasePopupCount, which sets its bounds.
                _Forms.Add(_Form);
                this.IncreasePopupCount();
                _Form.Show();
            }
        }
        /// <summary>
        /// Close method, causes the ToastPopup form to close.
        /// </summary>
        public void Close() {
            if (_Form != null) {
                // _Form is cleared before closing, so Visible is already false and a nested Close
                // returns at once. PopupClosed is raised before the count drops.
                ToastPopupForm popup = _Form;
                _Form = null;
                _Forms.Remove(popup);
                popup.Close();
                this.OnPopupClosed(EventArgs.Empty);
                this.DecreasePopupCount();
            }
        }
        /// <summary>
        /// Raises the PopupClosed event.
        /// </summary>
        /// <param name="e"></param>
        public void OnPopupClosed(EventArgs e) {
            if (_PopupClosed != null) {
                _PopupClosed(this, e);
            }
        }
        /// <summary>
        /// Event delegate fired when the pop-up has been up for <code>Duration</code> seconds
        /// </summary>
        /// <param name="e"></param>
        /// <seealso cref="Duration">Popup.Duration</seealso>
        public void OnTimeout(EventArgs e) {
            if (_Timeout != null) {
                _Timeout(this, e);
            }
        }
        /// <summary>
        /// Event delegate fired when the Pop-up has transitioned to the closed state.
        /// </summary>
        /// <param name="e"></param>
        public void OnClosed(EventArgs e) {
            if (_Closed != null) {
                _Closed(this, e);
            }
        }
        /// <hidden />
        private void IncreasePopupCount() {
            // _PopupCount counts open popups. _MaxCount numbers slots and resets only when the
            // last popup closes, so a new popup takes the next slot and does not reuse a gap.
            lock (_SyncRoot) {
                _PopupCount++;
                _MaxCount++;
            }
            // This is how many popups fit in one column. A control taller than the working area
            // gives 0, and the divisions below then throw DivideByZeroException.
            int displayCount = Screen.PrimaryScreen.WorkingArea.Height / _Control.Height;

            // Slots fill a column from the bottom up, then move one control width left. Example:
            // working area 1040 high and control 100 high give 10 per column. The 12th popup has
            // index 11, so it sits two widths plus 25 px in from the right and 200 px above the
            // working-area bottom.
            _Left = Screen.PrimaryScreen.Bounds.Width - 25 - _Control.Width * (1 + (_MaxCount-1) / displayCount);
            _Top = Screen.PrimaryScreen.WorkingArea.Top + Screen.PrimaryScreen.WorkingArea.Height - _Control.Height * (1 + (_MaxCount-1) % displayCount);
            // The form starts with zero height at the bottom edge of its slot.
            _Form.Bounds = new Rectangle(_Left, _Top + _Control.Height, _Control.Width, 0);
        }
        /// <hidden />
        private void DecreasePopupCount() {
            lock (_SyncRoot) {
                _PopupCount--;
                // Once no popup is open, placement starts again from the bottom-right slot.
                if (_PopupCount == 0) {
                    _MaxCount = 0;
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Read Only property indicating whether or not a pop-up is being shown.
        /// </summary>
        public bool Visible {
            get {
                return (_Form != null);
            }
        }
        /// <summary>
        /// Default PopupControl object begin displayed.
        /// </summary>
        public BaseToastPopupControl Control {
            get {
                return _Control;
            }
            set {
                // The old control's back-reference is cleared before the new one is attached, so a
                // control points only at the popup now using it.
                if (_Control != null) {
                    _Control.ToastPopup = null;
                }
                _Control = value;
                if (_Control != null) {
                    _Control.ToastPopup = this;
                }
            }
        }
        /// <summary>
        /// The length of time the pop-up must remain visible for before it will terminate, termination means it will fade out and disappear.
        /// </summary>
        public int Duration {
            get {
                return _Duration;
            }
            set {
                // Zero is accepted; only negative durations throw.
                if (value < 0) {
                    throw new ArgumentOutOfRangeException("Duration");
                }
                _Duration = value;
            }
        }
        /// <summary>
        /// Which default widget to use if no other widget has been specified.
        /// </summary>
        public ToastPopupStyle Style {
            get {
                return _Style;
            }
            set {
                _Style = value;
            }
        }
        #endregion
    }
}
