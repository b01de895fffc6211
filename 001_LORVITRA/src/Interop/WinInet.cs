/*
 * Wraps the WinInet API: sessions and connections, reading and writing open handles, FTP commands,
 * listings and transfers, and HTTP requests with numeric header queries. The functions report
 * failure with a false or zero result. Callers then call ThrowWinInetException, which turns the
 * Win32 error and the server's last response text into a WinInetException. Externs that take a
 * pointer-sized context are private and are reached through public overloads that cast the uint.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using LORVITRA.Interop.Types;
using LORVITRA.Internet.WinInet;

namespace LORVITRA.Interop
{
	/// <summary>
	/// The wininet.dll functions the library calls. The dwContext arguments (DWORD_PTR) are
	/// passed as IntPtr; the public overloads take the uint the callers hand in.
	/// </summary>
	public sealed class WinInet
	{
		/// <summary>
		/// One constant so that every import names the same library.
		/// </summary>
		private const string WinInetDll = "wininet.dll";

		/// <summary>
		/// Private so the class is never instantiated and holds only static members.
		/// </summary>
		private WinInet()
		{
		}

		#region Sessions and handles
		/// <summary>
		/// Returns the session handle that the other calls build on, or zero on failure; with the
		/// preconfigured access type the proxy and bypass arguments are null.
		/// </summary>
		[DllImport(WinInetDll, EntryPoint = "InternetOpenW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr InternetOpen(string lpszAgent, uint dwAccessType, string lpszProxy, string lpszProxyBypass, uint dwFlags);

		[DllImport(WinInetDll, EntryPoint = "InternetConnectW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern IntPtr InternetConnect(IntPtr hInternet, string lpszServerName, ushort nServerPort, string lpszUserName, string lpszPassword, uint dwService, uint dwFlags, IntPtr dwContext);

		/// <summary>
		/// The port is checked to be at most 65535 by HostBased before it gets here.
		/// </summary>
		public static IntPtr InternetConnect(IntPtr hInternet, string serverName, uint serverPort, string userName, string password, uint service, uint flags, uint context)
		{
			// The ushort cast keeps only the low 16 bits, so 70000 would reach WinInet as 4464;
			// the uint context is widened to pointer size.
			return InternetConnect(hInternet, serverName, (ushort)serverPort, userName, password, service, flags, (IntPtr)context);
		}

		/// <summary>
		/// Closes any WinInet handle; Session and both streams each call it once for the handle
		/// they hold.
		/// </summary>
		[DllImport(WinInetDll, EntryPoint = "InternetCloseHandle", ExactSpelling = true, SetLastError = true)]
		public static extern bool InternetCloseHandle(IntPtr hInternet);

		/// <summary>
		/// Returns true with zero bytes read once the data is used up.
		/// </summary>
		[DllImport(WinInetDll, EntryPoint = "InternetReadFile", ExactSpelling = true, SetLastError = true)]
		public static extern bool InternetReadFile(IntPtr hFile, byte[] lpBuffer, uint dwNumberOfBytesToRead, out uint lpdwNumberOfBytesRead);

		/// <summary>
		/// May accept fewer bytes than asked; lpdwNumberOfBytesWritten gives the count, which is
		/// why InternetUploadStream loops.
		/// </summary>
		[DllImport(WinInetDll, EntryPoint = "InternetWriteFile", ExactSpelling = true, SetLastError = true)]
		public static extern bool InternetWriteFile(IntPtr hFile, byte[] lpBuffer, uint dwNumberOfBytesToWrite, out uint lpdwNumberOfBytesWritten);

		/// <summary>
		/// lpdwBufferLength goes in as the buffer capacity in characters and comes back as the text
		/// length.
		/// </summary>
		[DllImport(WinInetDll, EntryPoint = "InternetGetLastResponseInfoW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool InternetGetLastResponseInfo(out uint lpdwError, StringBuilder lpszBuffer, ref uint lpdwBufferLength);
		#endregion

		#region FTP
		/// <summary>
		/// These FTP commands act on the connection handle's server and current directory, and
		/// return false on failure.
		/// </summary>
		[DllImport(WinInetDll, EntryPoint = "FtpCreateDirectoryW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool FtpCreateDirectory(IntPtr hConnect, string lpszDirectory);

		[DllImport(WinInetDll, EntryPoint = "FtpRemoveDirectoryW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool FtpRemoveDirectory(IntPtr hConnect, string lpszDirectory);

		[DllImport(WinInetDll, EntryPoint = "FtpRenameFileW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool FtpRenameFile(IntPtr hConnect, string lpszExisting, string lpszNew);

		[DllImport(WinInetDll, EntryPoint = "FtpDeleteFileW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool FtpDeleteFile(IntPtr hConnect, string lpszFileName);

		/// <summary>
		/// Returns a find handle and fills in the first entry, or returns zero when nothing matches
		/// or the call fails; the handle is closed with InternetCloseHandle.
		/// </summary>
		[DllImport(WinInetDll, EntryPoint = "FtpFindFirstFileW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern IntPtr FtpFindFirstFile(IntPtr hConnect, string lpszSearchFile, ref WIN32_FIND_DATA lpFindFileData, uint dwFlags, IntPtr dwContext);

		public static IntPtr FtpFindFirstFile(IntPtr hConnect, string searchFile, ref WIN32_FIND_DATA findFileData, uint flags, uint context)
		{
			return FtpFindFirstFile(hConnect, searchFile, ref findFileData, flags, (IntPtr)context);
		}

		/// <summary>
		/// Continues an FtpFindFirstFile listing (the export is InternetFindNextFileW).
		/// </summary>
		[DllImport(WinInetDll, EntryPoint = "InternetFindNextFileW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool FtpFindNextFile(IntPtr hFind, ref WIN32_FIND_DATA lpvFindData);

		/// <summary>
		/// The length is in characters both ways: capacity going in, the path length coming back.
		/// </summary>
		[DllImport(WinInetDll, EntryPoint = "FtpGetCurrentDirectoryW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool FtpGetCurrentDirectory(IntPtr hConnect, StringBuilder lpszCurrentDirectory, ref uint lpdwCurrentDirectory);

		[DllImport(WinInetDll, EntryPoint = "FtpSetCurrentDirectoryW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool FtpSetCurrentDirectory(IntPtr hConnect, string lpszDirectory);

		[DllImport(WinInetDll, EntryPoint = "FtpPutFileW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool FtpPutFile(IntPtr hConnect, string lpszLocalFile, string lpszNewRemoteFile, uint dwFlags, IntPtr dwContext);

		public static bool FtpPutFile(IntPtr hConnect, string localFile, string newRemoteFile, uint flags, uint context)
		{
			return FtpPutFile(hConnect, localFile, newRemoteFile, flags, (IntPtr)context);
		}

		/// <summary>
		/// When fFailIfExists is true, the call fails instead of overwriting an existing local
		/// file.
		/// </summary>
		[DllImport(WinInetDll, EntryPoint = "FtpGetFileW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool FtpGetFile(IntPtr hConnect, string lpszRemoteFile, string lpszNewFile, bool fFailIfExists, uint dwFlagsAndAttributes, uint dwFlags, IntPtr dwContext);

		public static bool FtpGetFile(IntPtr hConnect, string remoteFile, string newFile, bool failIfExists, uint flagsAndAttributes, uint flags, uint context)
		{
			return FtpGetFile(hConnect, remoteFile, newFile, failIfExists, flagsAndAttributes, flags, (IntPtr)context);
		}

		/// <summary>
		/// The returned handle is read with InternetReadFile or written with InternetWriteFile,
		/// depending on the access asked for; zero means failure.
		/// </summary>
		[DllImport(WinInetDll, EntryPoint = "FtpOpenFileW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern IntPtr FtpOpenFile(IntPtr hConnect, string lpszFileName, uint dwAccess, uint dwFlags, IntPtr dwContext);

		public static IntPtr FtpOpenFile(IntPtr hConnect, string fileName, uint access, uint flags, uint context)
		{
			return FtpOpenFile(hConnect, fileName, access, flags, (IntPtr)context);
		}

		/// <summary>
		/// Returns the low 32 bits of the size and puts the high 32 bits in lpdwFileSizeHigh; join
		/// them as WIN32_FIND_DATA.nFileSize does.
		/// </summary>
		[DllImport(WinInetDll, EntryPoint = "FtpGetFileSize", ExactSpelling = true, SetLastError = true)]
		public static extern uint FtpGetFileSize(IntPtr hFile, out uint lpdwFileSizeHigh);
		#endregion

		#region HTTP
		/// <summary>
		/// The string array is marshaled as an array of string pointers, which WinInet reads up to
		/// the null entry.
		/// </summary>
		[DllImport(WinInetDll, EntryPoint = "HttpOpenRequestW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern IntPtr HttpOpenRequest(IntPtr hConnect, string lpszVerb, string lpszObjectName, string lpszVersion, string lpszReferrer, string[] lplpszAcceptTypes, uint dwFlags, IntPtr dwContext);

		/// <summary>
		/// acceptTypes, when given, ends with a null entry.
		/// </summary>
		public static IntPtr HttpOpenRequest(IntPtr hConnect, string verb, string objectName, string version, string referrer, string[] acceptTypes, uint flags, uint context)
		{
			return HttpOpenRequest(hConnect, verb, objectName, version, referrer, acceptTypes, flags, (IntPtr)context);
		}

		/// <summary>
		/// dwHeadersLength is in characters; lpOptional carries the request body, such as POST
		/// data, with its length in bytes.
		/// </summary>
		[DllImport(WinInetDll, EntryPoint = "HttpSendRequestW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool HttpSendRequest(IntPtr hRequest, string lpszHeaders, uint dwHeadersLength, byte[] lpOptional, uint dwOptionalLength);

		/// <summary>
		/// lpBuffer is a single uint, so this declaration serves only numeric queries made with
		/// HTTP_QUERY_FLAG_NUMBER.
		/// </summary>
		[DllImport(WinInetDll, EntryPoint = "HttpQueryInfoW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool HttpQueryInfo(IntPtr hRequest, uint dwInfoLevel, ref uint lpBuffer, ref uint lpdwBufferLength, IntPtr lpdwIndex);

		/// <summary>
		/// Reads a response header as a number; a header the response lacks throws
		/// WinInetException.
		/// </summary>
		public static uint HttpGetNumericInfo(IntPtr hRequest, uint infoLevel)
		{
			uint value = 0;
			// The buffer length is in bytes: four, the size of the uint that WinInet fills.
			uint length = sizeof(uint);

			// The number flag makes WinInet convert the header text into the uint; for example, a
			// status of 404 comes back as the number 404.
			if (!HttpQueryInfo(hRequest, infoLevel | (uint)InternetConstants.HTTP_QUERY_FLAG_NUMBER, ref value, ref length, IntPtr.Zero))
				ThrowWinInetException();

			return value;
		}
		#endregion

		/// <summary>
		/// Throws a WinInetException with the last Win32 error and the server's last response
		/// text. Call it right after the failed WinINet call.
		/// </summary>
		public static void ThrowWinInetException()
		{
			// Read first, because the InternetGetLastResponseInfo call below would overwrite the
			// thread's last Win32 error.
			int error = Marshal.GetLastWin32Error();
			uint responseError;
			// Up to 1024 characters of server text are kept. When the call fails, for example when
			// the text does not fit, the buffer is cleared so the message holds only the error
			// code.
			StringBuilder response = new StringBuilder(1024);
			uint length = (uint)response.Capacity;

			if (!InternetGetLastResponseInfo(out responseError, response, ref length))
				response.Length = 0;

			// Always throws, so callers place it right after a failed call and never use a return
			// value.
			throw new WinInetException(error, response.ToString());
		}
	}
}
