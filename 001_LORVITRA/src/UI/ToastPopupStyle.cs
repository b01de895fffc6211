namespace LORVITRA.UI {
    /// <summary>
    /// The look of a ToastPopup.
    /// </summary>
    public enum ToastPopupStyle {
        MSNMessenger
    }
}
