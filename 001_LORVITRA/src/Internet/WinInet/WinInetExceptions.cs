using System;
using System.ComponentModel;

namespace LORVITRA.Internet.WinInet {
    /// <summary>
    /// A failed WinInet call: the Win32 error code and the server's last response text.
    /// </summary>
    [Serializable()]
    public class WinInetException : Win32Exception {
        private string _Response;

        public WinInetException(int error, string response) : base(error, String.Format("WinInet error {0}{1}", error, response == null || response.Length == 0 ? "" : ": " + response.Trim())) {
            _Response = response;
        }

        public string Response {
            get {
                return _Response;
            }
        }
    }

    /// <summary>
    /// An HTTP answer whose status code gives no response body.
    /// </summary>
    [Serializable()]
    public class HttpResponseException : Exception {
        private uint _StatusCode;

        public HttpResponseException(uint statusCode) : base("HTTP status " + statusCode) {
            _StatusCode = statusCode;
        }

        public uint StatusCode {
            get {
                return _StatusCode;
            }
        }
    }

    /// <summary>
    /// An operation that needs the connection in the other state (connected or not).
    /// </summary>
    [Serializable()]
    public class ObjectConnectedException : InvalidOperationException {
        public ObjectConnectedException(string message) : base(message) {
        }
    }
}
