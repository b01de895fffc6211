/*
 * Performs HTTP requests through WinInet in three parts. Http holds the host connection and gives
 * the HTTP service type. HttpRequest gathers the object name, query and body parameters, headers
 * and flags. HttpResponse does all the network work in its constructor: it opens and sends the
 * request and exposes the body as an InternetDownloadStream. The request handle ends up in the
 * response's stream, so the response is the object that must be disposed. The static Get and Post
 * helpers chain connect, request, response and copy to a stream or file, and dispose each of them
 * in reverse order.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using LORVITRA.Interop;
using LORVITRA.IO;

namespace LORVITRA.Internet.WinInet
{
	public class Http : HostBased
	{
		public Http() : base((Session)null)
		{
		}

		public Http(Session session) : base(session)
		{
		}

		/// <summary>
		/// Uses WinInet's default HTTP port and empty credentials, and does not connect.
		/// </summary>
		public Http(Session session, string hostName) : base(session, hostName, (uint)InternetConstants.INTERNET_DEFAULT_HTTP_PORT, string.Empty, string.Empty)
		{
		}

		public Http(Session session, string hostName, uint port, string username, string password, bool autoConnect) : base(session, hostName, port, username, password)
		{
			if (autoConnect)
				Connect();
		}

		public HttpRequest CreateRequest()
		{
			return new HttpRequest(this);
		}

		public HttpRequest Get(string documentName)
		{
			return new HttpRequest(this, HttpRequestType.Get, documentName);
		}

		public HttpRequest Post(string documentName)
		{
			return new HttpRequest(this, HttpRequestType.Post, documentName);
		}

		public HttpRequest Post(string documentName, byte[] data)
		{
			HttpRequest ret = new HttpRequest(this, HttpRequestType.Post, documentName);

			ret.Data = data;

			return ret;
		}

		/// <summary>
		/// Builds a throwaway Http with a null session, connects, and copies the rest of the
		/// response body; a status outside the accepted list surfaces as HttpResponseException from
		/// Retrieve.
		/// </summary>
		public static void Get(string hostName, string documentName, Stream destinationStream)
		{
			using (Http http = new Http(null, hostName))
			{
				http.Connect();

				using (HttpRequest request = http.Get(documentName))
				{
					using (HttpResponse response = request.Retrieve())
					{
						StreamUtils.Copy(response.Stream, destinationStream, StreamCopyMethod.RestOfStream);
					}
				}
			}
		}

		public static void Get(string hostName, string documentName, string destinationFilename)
		{
			// FileMode.Create truncates any existing file, and the file is created before the
			// request is made, so a failed request can leave it empty or partial.
			using (FileStream fs = new FileStream(destinationFilename, FileMode.Create, FileAccess.Write))
			{
				Get(hostName, documentName, (Stream)fs);
			}
		}

		public static void Post(string hostName, string documentName, byte[] body, Stream destinationStream)
		{
			using (Http http = new Http(null, hostName))
			{
				http.Connect();

				using (HttpRequest request = http.Post(documentName))
				{
					request.Data = body;

					using (HttpResponse response = request.Retrieve())
					{
						StreamUtils.Copy(response.Stream, destinationStream, StreamCopyMethod.RestOfStream);
					}
				}
			}
		}

		public static void Post(string hostName, string documentName, byte[] body, string destinationFilename)
		{
			using (FileStream fs = new FileStream(destinationFilename, FileMode.Create, FileAccess.Write))
			{
				Post(hostName, documentName, body, (Stream)fs);
			}
		}

		public static void Post(string hostName, string documentName, string body, Stream destinationStream)
		{
			// The string is encoded as ISO-8859-1, so characters outside Latin-1 are replaced by
			// the encoder's fallback; a null or empty body becomes a POST with no data.
			if (body != null && body.Length > 0)
				Post(hostName, documentName, System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(body), destinationStream);
			else
				Post(hostName, documentName, (byte[])null, destinationStream);
		}

		public static void Post(string hostName, string documentName, string body, string destinationFilename)
		{
			if (body != null && body.Length > 0)
				Post(hostName, documentName, System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(body), destinationFilename);
			else
				Post(hostName, documentName, (byte[])null, destinationFilename);
		}

		/// <summary>
		/// Sends a POST with no body data.
		/// </summary>
		public static void Post(string hostName, string documentName, Stream destinationStream)
		{
			Post(hostName, documentName, (byte[])null, destinationStream);
		}

		public static void Post(string hostName, string documentName, string destinationFilename)
		{
			Post(hostName, documentName, (byte[])null, destinationFilename);
		}

		protected override uint GetServiceType()
		{
			return (uint)InternetConstants.INTERNET_SERVICE_HTTP;
		}
	}

	/// <summary>
	/// Describes one request that can be changed freely; nothing is sent until Retrieve, which
	/// builds a new HttpResponse and so sends the request again on each call.
	/// </summary>
	public class HttpRequest : IDisposable
	{
		private Http _Http = null;
		private string _ObjectName;
		private string _Referrer;
		private Hashtable _QueryStringParameters;
		private Hashtable _BodyParameters;
		private StringCollection _AcceptableTypes;
		private HttpRequestType _RequestType;
		private byte[] _Data;
		private NameValueCollection _Headers;
		private bool _KeepConnection;
		private bool _AutoRedirect;
		private bool _CacheWrite;
		private bool _UseCookies;
		private bool _ForceReload;
		private bool _AllowUI;

		public HttpRequest(Http http)
		{
			if (http == null)
				throw new ArgumentNullException("http");

			_Http = http;
			_ObjectName = "/";
			_Referrer = "";
			_QueryStringParameters = new Hashtable();
			_BodyParameters = new Hashtable();
			_AcceptableTypes = new StringCollection();
			_Data = null;
			_Headers = new NameValueCollection();
			_AutoRedirect = true;
			_CacheWrite = true;
			_UseCookies = true;
			_ForceReload = false;
			_AllowUI = true;
			_KeepConnection = false;
			_AcceptableTypes.Add("*/*");
		}

		public HttpRequest(Http http, HttpRequestType requestType) : this(http)
		{
			_RequestType = requestType;
		}

		public HttpRequest(Http http, HttpRequestType requestType, string objectName) : this(http, requestType)
		{
			this.ObjectName = objectName;
		}

		public Session Session
		{
			get {return _Http.Session;}
		}

		public Http Http
		{
			get {return _Http;}
		}

		public string ObjectName
		{
			get {return _ObjectName;}
			set
			{
				if (value == null || value.Length == 0)
					throw new ArgumentNullException("ObjectName");

				_ObjectName = value;
			}
		}

		public NameValueCollection Headers
		{
			get {return _Headers;}
		}

		public string Referrer
		{
			get {return _Referrer;}
			set
			{
				// Null is rejected but empty is allowed; RetrieveResponse sends an empty referrer
				// as no referrer at all.
				if (value == null)
					throw new ArgumentNullException("Referrer");

				_Referrer = value;
			}
		}

		/// <summary>
		/// When the request is sent, each key and value is turned into a string with ToString and
		/// URL-encoded, so a null value throws at that point.
		/// </summary>
		public Hashtable QueryStringParameters
		{
			get {return _QueryStringParameters;}
		}

		/// <summary>
		/// These are form-encoded into the body when the request is sent; setting them together
		/// with Data makes sending throw.
		/// </summary>
		public Hashtable BodyParameters
		{
			get {return _BodyParameters;}
		}

		public StringCollection AcceptableTypes
		{
			get {return _AcceptableTypes;}
		}

		public HttpRequestType RequestType
		{
			get {return _RequestType;}
			set {_RequestType = value;}
		}

		public byte[] Data
		{
			get {return _Data;}
			set {_Data = value;}
		}

		public bool KeepConnection
		{
			get {return _KeepConnection;}
			set {_KeepConnection = value;}
		}

		public bool AllowUI
		{
			get {return _AllowUI;}
			set {_AllowUI = value;}
		}

		public bool AutoRedirect
		{
			get {return _AutoRedirect;}
			set {_AutoRedirect = value;}
		}

		public bool CacheWrite
		{
			get {return _CacheWrite;}
			set {_CacheWrite = value;}
		}

		public bool UseCookies
		{
			get {return _UseCookies;}
			set {_UseCookies = value;}
		}

		public bool ForceReload
		{
			get {return _ForceReload;}
			set {_ForceReload = value;}
		}

		public HttpResponse Retrieve()
		{
			return new HttpResponse(this);
		}

		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion
	}


	/// <summary>
	/// Creating an instance sends the request. On an accepted status, Stream wraps the request
	/// handle; on any other status the constructor throws.
	/// </summary>
	public class HttpResponse : IDisposable
	{
		private HttpRequest _Request;
		/// <summary>
		/// Becomes null after Dispose, after which Length would throw.
		/// </summary>
		private InternetDownloadStream _Stream = null;

		public HttpResponse(HttpRequest request)
		{
			if (request == null)
				throw new ArgumentNullException("request");

			_Request = request;
			RetrieveResponse();
		}

		/// <summary>
		/// The finalizer only drops the stream reference; see Dispose(bool).
		/// </summary>
		~HttpResponse()
		{
			Dispose(false);
		}

		public HttpRequest Request
		{
			get {return _Request;}
		}

        public Http Http
        {
            get {return _Request.Http;}
        }

		public Session Session
		{
			get {return _Request.Session;}
		}

		public long Length
		{
			get { return _Stream.Length; }
		}

		public InternetDownloadStream Stream
		{
			get { return _Stream; }
		}

		#region Private methods

		private void RetrieveResponse()
		{
			string[] acceptableTypes = null;

			if (Request.AcceptableTypes.Count >= 0)
			{
				acceptableTypes = new string[Request.AcceptableTypes.Count + 1];
				acceptableTypes[acceptableTypes.Length - 1] = null;
				Request.AcceptableTypes.CopyTo(acceptableTypes, (int)0);
			}

			string headers = null;

			// Custom headers are joined as "Key: value" lines. When any header is set, the default
			// form Content-Type for POST is not added, so the caller must supply it.
			if (Request.Headers.Count > 0)
			{
				StringBuilder buff = new StringBuilder();

				foreach (string key in Request.Headers.Keys)
				{
					string value = Request.Headers[key];

					if (buff.Length > 0)
						buff.Append(Environment.NewLine);

					buff.Append(String.Format("{0}: {1}", key, value));
				}

				headers = buff.ToString();
			}
			else if (Request.RequestType == HttpRequestType.Post)
			{
				headers = "Content-Type: application/x-www-form-urlencoded";
			}

			StringBuilder tmpBuff = new StringBuilder();

			// Build the object request in the buffer
			tmpBuff.Append(Request.ObjectName);

			// Check for query string parameters
			if (Request.QueryStringParameters.Count > 0)
			{
				// If ObjectName already contains '?', parameters are appended with '&'. For
				// example, "/a?x=1" plus y=2 gives "/a?x=1&y=2", while "/a" gives "/a?y=2".
				bool first = false;
				if (Request.ObjectName.IndexOf('?') < 0)
					first = true;

				// Hashtable enumeration order is not defined, so with several parameters their
				// order in the URL can vary.
				foreach (DictionaryEntry entry in Request.QueryStringParameters)
				{
					string key = System.Web.HttpUtility.UrlEncode(entry.Key.ToString());
					string val = System.Web.HttpUtility.UrlEncode(entry.Value.ToString());

					if (first)
						tmpBuff.Append("?");
					else
						tmpBuff.Append("&");

                    first = false;

					tmpBuff.AppendFormat("{0}={1}", key, val);
				}
			}

			string objectRequest = tmpBuff.ToString();
			
			// Each request option maps to one WinInet flag; the options that default to true add a
			// NO_ flag only when they are turned off.
			uint flags = 0;
			if (Request.KeepConnection)
				flags |= (uint)InternetConstants.INTERNET_FLAG_KEEP_CONNECTION;
			if (!Request.AutoRedirect)
				flags |= (uint)InternetConstants.INTERNET_FLAG_NO_AUTO_REDIRECT;
			if (!Request.CacheWrite)
				flags |= (uint)InternetConstants.INTERNET_FLAG_NO_CACHE_WRITE;
			if (!Request.UseCookies)
				flags |= (uint)InternetConstants.INTERNET_FLAG_NO_COOKIES;
			if (!Request.AllowUI)
				flags |= (uint)InternetConstants.INTERNET_FLAG_NO_UI;
			if (Request.ForceReload)
				flags |= (uint)InternetConstants.INTERNET_FLAG_RELOAD;

			byte[] data = Request.Data;

			// Check for body parameters
			if (Request.BodyParameters.Count > 0)
			{
				if (data != null)
					throw new InvalidOperationException("Cannot specify both BodyParameters and Data for a HttpRequest at the same time");

				tmpBuff = new StringBuilder();

				bool first = true;

				foreach (DictionaryEntry entry in Request.BodyParameters)
				{
                    string key = System.Web.HttpUtility.UrlEncode(entry.Key.ToString());
                    string val = System.Web.HttpUtility.UrlEncode(entry.Value.ToString());

                    if (!first)
						tmpBuff.Append("&");

					first = false;

					tmpBuff.AppendFormat("{0}={1}", key, val);
				}

				// Encoded body parameters such as a=1&b=x+y are sent as ISO-8859-1 bytes in place
				// of Data.
				data = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(tmpBuff.ToString());
			}

			// WinInet receives null rather than an empty string when no referrer is set.
			string referrer = (Request.Referrer == string.Empty) ? null : Request.Referrer;

			// The verb is the enum name in upper case (Get becomes GET), and "1.0" requests
			// HTTP/1.0.
			IntPtr hRequest = LORVITRA.Interop.WinInet.HttpOpenRequest(Request.Http.Handle, Request.RequestType.ToString().ToUpper(), objectRequest, "1.0", referrer, acceptableTypes, flags, (uint)0);

			if (hRequest == IntPtr.Zero)
				LORVITRA.Interop.WinInet.ThrowWinInetException();

			// headersLen is a count of characters and dataLen a count of bytes.
			uint dataLen = 0;
			uint headersLen = 0;

			if (null != data)
				dataLen = (uint)data.Length;
			if (null != headers)
				headersLen = (uint)headers.Length;

			if (!LORVITRA.Interop.WinInet.HttpSendRequest(hRequest, headers, headersLen, data, dataLen))
				LORVITRA.Interop.WinInet.ThrowWinInetException();

			// Retrieve the status code
			uint statusCode = LORVITRA.Interop.WinInet.HttpGetNumericInfo(hRequest, (uint)InternetConstants.HTTP_QUERY_STATUS_CODE);
			long contentLength = 0;

			try
			{
				// If the content-length query fails (it throws WinInetException), -1 is given to
				// the stream as the length.
				contentLength = (long)LORVITRA.Interop.WinInet.HttpGetNumericInfo(hRequest, (uint)InternetConstants.HTTP_QUERY_CONTENT_LENGTH);
			}
			catch (WinInetException)
			{
				contentLength = -1;
			}

			// Only the listed codes produce a stream; any other code, such as 404, or a 3xx when
			// AutoRedirect is off, throws HttpResponseException carrying the code.
			if (statusCode == (uint)InternetConstants.HTTP_STATUS_CONTINUE
				|| statusCode == (uint)InternetConstants.HTTP_STATUS_SWITCH_PROTOCOLS
				|| statusCode == (uint)InternetConstants.HTTP_STATUS_OK
				|| statusCode == (uint)InternetConstants.HTTP_STATUS_CREATED
				|| statusCode == (uint)InternetConstants.HTTP_STATUS_ACCEPTED
				|| statusCode == (uint)InternetConstants.HTTP_STATUS_NON_AUTHORITATIVE
				|| statusCode == (uint)InternetConstants.HTTP_STATUS_NO_CONTENT
				|| statusCode == (uint)InternetConstants.HTTP_STATUS_RESET_CONTENT
				|| statusCode == (uint)InternetConstants.HTTP_STATUS_PARTIAL_CONTENT)
			{
				_Stream = new InternetDownloadStream(Session, Http, hRequest, contentLength);
			}
			else
				throw new HttpResponseException(statusCode);
		}

		#endregion

		#region IDisposable implementation

		/// <summary>
		/// The lock makes repeated or concurrent calls release the stream only once; from the
		/// finalizer (disposing false) the stream is only dropped, not disposed, because it may
		/// have been finalized already.
		/// </summary>
		private void Dispose(bool disposing)
		{
			lock(this)
			{
				if (_Stream != null)
				{
					if (disposing)
						_Stream.Dispose();

					_Stream = null;
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// The stream is already released, so the finalizer has nothing left to do.
			GC.SuppressFinalize(this);
		}

		#endregion
	}

}
