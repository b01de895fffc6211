/*
 * Extends the region event data with a mouse button and an X and Y position, stored as given and
 * read back through read-only properties.
 */
namespace LORVITRA.UI {
    #region Using directives
    using System.Windows.Forms;
    #endregion

    public class RegionMouseEventArgs : RegionEventArgs {
        private MouseButtons _Button;
        private int _X;
        private int _Y;

        /// <summary>
        /// The base constructor still rejects a null region or popup.
        /// </summary>
        public RegionMouseEventArgs(ClickableRegion region, ToastPopup popup, MouseButtons button, int x, int y) : base(region, popup) {
            _Button = button;
            _X = x;
            _Y = y;
        }
        public MouseButtons Button {
            get {
                return _Button;
            }
        }
        public int X {
            get {
                return _X;
            }
        }
        public int Y {
            get {
                return _Y;
            }
        }
    }
}
