/*
 * Base for WinInet objects that work inside a Session: one passed in is borrowed, and passing null
 * makes it create and own one. Dispose(bool) runs once. It always calls DisposeUnmanaged, calls
 * DisposeManaged only for an explicit Dispose, then disposes the session only if it owns it.
 */
using System;

namespace LORVITRA.Internet.WinInet {
    public abstract class SessionBased : IDisposable {

        protected SessionBased(Session session) {
            if (session != null) {
                _Session = session;
                _OwnsSession = false;
            } else {
                _Session = new Session();
                _OwnsSession = true;
            }
        }
        ~SessionBased() {
            Dispose(false);
        }

        protected internal void CheckNotDisposed() {
            if (_Disposed) {
                throw new ObjectDisposedException(GetType().Name);
            }
        }
        protected abstract IntPtr ConnectToServer();
        protected virtual void DisconnectFromServer() {
        }

        public Session Session { 
            get { 
                return _Session; 
            } 
        }
        protected virtual void DisposeManaged() {
        }
        protected virtual void DisposeUnmanaged() {
        }

        private bool _Disposed = false;
        private Session _Session = null;
        private bool _OwnsSession = false;

        #region IDisposable Members

        public void Dispose() {
            // SuppressFinalize runs first, so the finalizer will not run again even if the cleanup
            // throws.
            GC.SuppressFinalize(this);
            Dispose(true);
        }
        protected virtual void Dispose(bool disposing) {
            if (!_Disposed) {
                // The flag is set before the hooks run, so a hook that throws cannot lead to a
                // second cleanup attempt.
                _Disposed = true;
                DisposeUnmanaged();
                if (disposing) {
                    DisposeManaged();
                }
                if (_OwnsSession) {
                    _Session.Dispose();
                }
            }
        }
        #endregion
    }
}
