using System;

namespace LORVITRA.Internet.WinInet {
    /// <summary>
    /// FTP transfer type; Default leaves the choice to WinInet.
    /// </summary>
    public enum FtpFileType {
        Default,
        ASCII,
        Binary
    }
}
