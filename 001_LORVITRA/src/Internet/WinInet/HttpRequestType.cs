using System;

namespace LORVITRA.Internet.WinInet {
    /// <summary>
    /// HTTP verb of a request; the upper-cased name is sent.
    /// </summary>
    public enum HttpRequestType {
        Get,
        Post
    }
}
