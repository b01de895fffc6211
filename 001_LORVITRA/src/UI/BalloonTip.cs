namespace LORVITRA.UI {
    #region Using directives
    using System;
    #endregion

    /// <summary>
    /// The icon shown in a NotifyIcon balloon tip.
    /// </summary>
    public enum BalloonTipIcon {
        None,
        Information,
        Warning,
        Error
    }

    /// <summary>
    /// Options of a NotifyIcon balloon tip.
    /// </summary>
    [Flags]
    public enum BalloonTipOptions {
        Default = 0,
        NoSound = 1
    }
}
