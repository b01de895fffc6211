using System;

namespace LORVITRA.Internet.WinInet {
    /// <summary>
    /// The credentials as they are handed to WinInet: null where none is set.
    /// </summary>
    public interface IAuthenticationRaw {
        string Username {
            get;
        }
        string Password {
            get;
        }
    }
}
