using System;

namespace LORVITRA.Internet.WinInet {
    /// <summary>
    /// An object that owns a WinInet handle.
    /// </summary>
    public interface IHandle {
        IntPtr Handle {
            get;
        }
    }
}
