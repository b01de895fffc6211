/*
 * Holds a username and password for a WinInet session object. The public properties reject null
 * but keep empty strings. The explicit IAuthenticationRaw view returns null for an empty value,
 * and HostBased passes that form to InternetConnect.
 */
using System;

using LORVITRA.Interop;

namespace LORVITRA.Internet.WinInet {
	public class Authentication : IAuthenticationRaw {
		private SessionBased _Owner = null;
		private string _Username = String.Empty;
		private string _Password = String.Empty;

		public Authentication(SessionBased owner) {
			if (owner == null) {
				throw new System.ArgumentNullException("owner");
			}
			_Owner = owner;
		}

		public Authentication(SessionBased owner, string username, string password) : this(owner) {
			_Username = username;
			_Password = password;
		}

		public string Username {
			get {
				return _Username;
			}
			set {
				if (value == null) {
					throw new System.ArgumentNullException("Username");
				}
				_Username = value;
			}
		}
		public string Password {
			get {
				return _Password;
			}
			set {
				if (value == null) {
					throw new System.ArgumentNullException("Password");
				}
				_Password = value;
			}
		}
		/// <summary>
		/// Empty maps to null here, so a login left at its defaults passes null for both
		/// credentials.
		/// </summary>
		string IAuthenticationRaw.Username {
			get {
				if (_Username.Length == 0) {
					return null;
				}
				return _Username;
			}
		}

		string IAuthenticationRaw.Password {
			get {
				if (_Password.Length == 0) {
					return null;
				}
				return _Password;
			}
		}
	}
}
