/*
 * Event data pairing a ClickableRegion with the ToastPopup it belongs to; both are required, fixed
 * at construction and exposed through read-only properties.
 */
namespace LORVITRA.UI {
    #region Using directives
    using System;
    using LORVITRA.Exceptions;
    #endregion

    public class RegionEventArgs : EventArgs {
        #region Data members
        private ToastPopup _Popup;
        private ClickableRegion _Region;
        #endregion

        #region Constructor
        public RegionEventArgs(ClickableRegion region, ToastPopup popup) {
            // A null region or popup throws here, so handlers can rely on both properties being
            // non-null.
            if (region == null) {
                throw new ArgumentNullException("region");
            }
            if (popup == null) {
                throw new ArgumentNullException("popup");
            }
            _Region = region;
            _Popup = popup;
        }
        #endregion

        #region Properties
        public ClickableRegion Region {
            get {
                return _Region;
            }
        }
        public ToastPopup Popup {
            get {
                return _Popup;
            }
        }
        #endregion
    }
}
