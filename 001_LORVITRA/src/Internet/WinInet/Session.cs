/*
 * Opens one WinInet session handle with the preconfigured proxy settings and closes it on Dispose,
 * or in the finalizer if Dispose was never called.
 */
using System;

using LORVITRA.Interop;

namespace LORVITRA.Internet.WinInet {
    /// <summary>
    /// A WinInet session (InternetOpen); connections to hosts are made inside it.
    /// </summary>
    public class Session : IHandle, IDisposable {
        private IntPtr _Handle = IntPtr.Zero;

        public Session() {
            _Handle = Interop.WinInet.InternetOpen("LORVITRA", (uint)InternetConstants.INTERNET_OPEN_TYPE_PRECONFIG, null, null, 0);
            // A zero handle means InternetOpen failed, and the constructor then throws
            // WinInetException.
            if (_Handle == IntPtr.Zero) {
                Interop.WinInet.ThrowWinInetException();
            }
        }
        ~Session() {
            Dispose();
        }

        public IntPtr Handle {
            get {
                return _Handle;
            }
        }

        public void Dispose() {
            if (_Handle != IntPtr.Zero) {
                Interop.WinInet.InternetCloseHandle(_Handle);
                // Zeroing the handle makes repeated Dispose calls, including the finalizer's, do
                // nothing.
                _Handle = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }
    }
}
