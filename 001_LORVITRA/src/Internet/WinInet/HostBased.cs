/*
 * Manages a WinInet connection handle to one host on top of a session. Setting Connected to true
 * calls ConnectToServer, which passes the session handle, host, port, raw credentials, the
 * subclass's service type and the connection flags to InternetConnect. Setting it to false runs
 * DisconnectFromServer and closes the handle. The host and port can change only while
 * disconnected, and disposal disconnects.
 */
using System;
using System.ComponentModel;

using LORVITRA.Interop;

namespace LORVITRA.Internet.WinInet {
    public abstract class HostBased : SessionBased, IHandle {
        // Conceptually, this provides a simple way to connect to an host
        protected HostBased() : base(null) {
            _Login = new Authentication(this);
        }

        public HostBased(Session session) : base(session) {
            _Login = new Authentication(this);
        }
        public HostBased(Session session, string hostName, uint port, string username, string password) : base(session) {
            if (hostName == null || hostName.Length == 0) {
                throw new ArgumentNullException("hostName");
            }
            // port is unsigned, so only the upper bound needs a check.
            if (port > 65535) {
                throw new ArgumentOutOfRangeException("port", port, "Port must be in the range of 0.." + 65535);
            }
            _HostName = hostName;
            _Port = port;
            _Login = new Authentication(this, username, password);
        }

        protected abstract UInt32 GetServiceType();
        private string _HostName = "127.0.0.1";
        private UInt32 _Port = 0;
        private Authentication _Login = null;
        /// <summary>
        /// A non-zero handle is the only connection state, and setting the current value again does
        /// nothing.
        /// </summary>
        public bool Connected {
            get {
                return _Handle != IntPtr.Zero;
            }
            set {
                if (value) {
                    if (_Handle == IntPtr.Zero) {
                        _Handle = ConnectToServer();
                        if (_Handle == IntPtr.Zero) {
                            throw new Win32Exception();
                        }
                    }
                } else {
                    if (_Handle != IntPtr.Zero) {
                        // The subclass hook runs before the handle is closed. If closing fails,
                        // Win32Exception is thrown and the handle is kept, so Connected stays
                        // true.
                        DisconnectFromServer();
                        if (!Interop.WinInet.InternetCloseHandle(_Handle)) {
                            throw new Win32Exception();
                        }
                        _Handle = IntPtr.Zero;
                    }
                }
            }
        }

        public string HostName {
            get {
                return _HostName;
            }
            set {
                CheckNotDisposed();
                // The connected check runs before the equality test, so even assigning the same
                // host name while connected throws; Port checks only when the value differs.
                CheckNotConnected("change hostname");
                if (value != _HostName) {
                    if (value == null || value.Length == 0) {
                        throw new ArgumentNullException("HostName");
                    }
                    _HostName = value;
                }
            }
        }
        public UInt32 Port {
            get {
                return _Port;
            }
            set {
                CheckNotDisposed();
                if (value != _Port) {
                    CheckNotConnected("change port");
                    if (value > 65535) {
                        throw new ArgumentOutOfRangeException("Port");
                    }
                    _Port = value;
                }
            }
        }
        public Authentication Login {
            get {
                return _Login;
            }
        }

        public void Connect() {
            Connected = true;
        }
        public void Disconnect() {
            Connected = false;
        }
        /// <summary>
        /// The base hook runs first and the handle is closed afterwards; this runs only from
        /// Dispose(true), not from the finalizer.
        /// </summary>
        protected override void DisposeManaged() {
            base.DisposeManaged();
            Disconnect();
        }
        internal void CheckNotConnected(string action) {
            if (Connected) {
                throw new ObjectConnectedException("Cannot " + action + " because object is currently connected");
            }
        }
        internal void CheckConnected(string action) {
            if (!Connected) {
                throw new ObjectConnectedException("Cannot " + action + " because object is currently not connected");
            }
        }
        protected override IntPtr ConnectToServer() {
            // Login is read through IAuthenticationRaw, so empty credentials reach InternetConnect
            // as null.
            IntPtr result = (IntPtr) Interop.WinInet.InternetConnect(((IHandle) Session).Handle, HostName, Port, ((IAuthenticationRaw) Login).Username, ((IAuthenticationRaw) Login).Password, GetServiceType(), GetConnectionFlags(), 0);
            if (result == IntPtr.Zero) {
                Interop.WinInet.ThrowWinInetException();
            }
            return result;
        }

        protected virtual uint GetConnectionFlags() {
            return 0;
        }
    
        public IntPtr Handle {
            get { return _Handle; }
        }
        IntPtr _Handle = IntPtr.Zero;
    }
}
