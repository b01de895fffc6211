/*
 * Wraps the FTP side of WinInet on the connection kept by HostBased. The constructors set the
 * default port 21 and can connect at once, and the GetServiceType and GetConnectionFlags overrides
 * supply the service type and the passive flag for that connection. Each command method checks its
 * arguments, checks that the object is not disposed and is connected, and calls the matching
 * WinInet function on Handle. A false or zero result is turned into a WinInetException.
 * GC.KeepAlive(this) after each native call keeps this object reachable until the call on Handle
 * has returned. StartDownload and StartUpload open a handle for one file and give it to a stream
 * that does the transfer.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using LORVITRA.Interop.Types;
using LORVITRA.Interop;
using LORVITRA.IO;

namespace LORVITRA.Internet.WinInet
{
	public sealed class FTP : HostBased
	{
		/// <summary>
		/// Read only by GetConnectionFlags, so it takes effect only when a connection is opened;
		/// the Passive setter refuses to change it while connected.
		/// </summary>
		private bool _Passive = false;

		/// <summary>
		/// The cast selects the base constructor that takes a Session, so the object is built with
		/// a null session.
		/// </summary>
		public FTP() : base((Session)null)
		{
			Port = 21;
		}

		public FTP(Session session) : base(session)
		{
			Port = 21;
		}

		/// <summary>
		/// Passive is stored before the optional Connect so the flag is in place when the
		/// connection opens; here the port comes from the caller rather than defaulting to 21.
		/// </summary>
		public FTP(Session session, string hostName, uint port, string username, string password, bool passive, bool autoConnect) : base(session, hostName, port, username, password)
		{
			_Passive = passive;

			if (autoConnect)
				Connect();
		}

		protected override uint GetConnectionFlags()
		{
			if (_Passive)
				return (uint)InternetConstants.INTERNET_FLAG_PASSIVE;

			return (uint)0;
		}

		protected override uint GetServiceType()
		{
			return (uint)InternetConstants.INTERNET_SERVICE_FTP;
		}

		/// <summary>
		/// Default yields 0 and leaves the transfer type to WinInet; any value outside the three
		/// cases, such as an integer cast to the enum, throws.
		/// </summary>
		private uint FtpFileTypeToUInt32(FtpFileType fileType)
		{
			switch (fileType)
			{
				case FtpFileType.Default:
					return (uint)0;
				case FtpFileType.ASCII:
					return (uint)InternetConstants.FTP_TRANSFER_TYPE_ASCII;
				case FtpFileType.Binary:
					return (uint)InternetConstants.FTP_TRANSFER_TYPE_BINARY;
				default:
					throw new InvalidOperationException("Unknown filetype: " + fileType.ToString() );
			}
		}

		public bool Passive
		{
			get
			{
				return _Passive;
			}
			set
			{
				CheckNotDisposed();

				// Assigning the current value does nothing even while connected; only a real
				// change requires the connection to be closed.
				if (value != _Passive)
				{
					CheckNotConnected("change passive");
					_Passive = value;
				}
			}
		}

		public string CurrentDirectory
		{
			get
			{
				return GetCurrentDirectory();
			}
			set
			{
				// An empty string is rejected too, with ArgumentNullException, the same as in
				// SetCurrentDirectory.
				if ((value == null) || (value.Length == 0))
					throw new ArgumentNullException("CurrentDirectory");

				SetCurrentDirectory(value);
			}
		}

		public void CreateDirectory(string directory)
		{
			if (directory == null || directory.Length == 0)
				throw new ArgumentNullException("directory");

			CheckNotDisposed();
			CheckConnected("create new directory");

			if (!LORVITRA.Interop.WinInet.FtpCreateDirectory(Handle, directory))
				LORVITRA.Interop.WinInet.ThrowWinInetException();

			System.GC.KeepAlive(this);
		}

		public void RemoveDirectory(string directory)
		{
			if (directory == null || directory.Length == 0)
				throw new ArgumentNullException("directory");

			CheckNotDisposed();
			CheckConnected("remove directory");

			if (!LORVITRA.Interop.WinInet.FtpRemoveDirectory(Handle, directory))
				LORVITRA.Interop.WinInet.ThrowWinInetException();

			System.GC.KeepAlive(this);
		}

		public void RenameFile(string oldFilename, string newFilename)
		{
			if (oldFilename == null || oldFilename.Length == 0)
				throw new ArgumentNullException("oldFilename");
			if (newFilename == null || newFilename.Length == 0)
				throw new ArgumentNullException("newFilename");
			// Identical names return before the disposed and connected checks, so renaming a file
			// to its own name succeeds even without a connection.
			if (oldFilename == newFilename)
				return;

			CheckNotDisposed();
			CheckConnected("rename file");

			if (!LORVITRA.Interop.WinInet.FtpRenameFile(Handle, oldFilename, newFilename))
				LORVITRA.Interop.WinInet.ThrowWinInetException();

			System.GC.KeepAlive(this);
		}

		public void DeleteFile(string filename)
		{
			if (filename == null || filename.Length == 0)
				throw new ArgumentNullException("filename");

			CheckNotDisposed();
			CheckConnected("delete file");

			if (!LORVITRA.Interop.WinInet.FtpDeleteFile(Handle, filename))
				LORVITRA.Interop.WinInet.ThrowWinInetException();

			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// FtpFindFirstFile fills findData with the first match and returns an enumeration handle.
		/// The do-while adds that entry before calling FtpFindNextFile and stops at the first false
		/// result, so a failed next call ends the list rather than throwing. A zero handle throws
		/// before the try, so the finally block never closes it.
		/// </summary>
		public FtpDirectoryItem[] GetDirectoryListing(string pattern, bool forceReload)
		{
			if (pattern == null || pattern.Length == 0)
				throw new ArgumentNullException("pattern");

			CheckNotDisposed();
			CheckConnected("get directory listing");

			uint flags = (uint)0;

			// RELOAD makes WinInet fetch the listing from the server instead of its cache.
			if (forceReload)
				flags |= (uint)InternetConstants.INTERNET_FLAG_RELOAD;

			WIN32_FIND_DATA findData = new WIN32_FIND_DATA();
			IntPtr hInternet = LORVITRA.Interop.WinInet.FtpFindFirstFile(Handle, pattern, ref findData, flags, (uint)0);

			if (hInternet == IntPtr.Zero)
				LORVITRA.Interop.WinInet.ThrowWinInetException();

			try
			{
				ArrayList items = new ArrayList();
				
				do
				{
					items.Add(new FtpDirectoryItem(findData));
				}
				while (LORVITRA.Interop.WinInet.FtpFindNextFile(hInternet, ref findData) == true);

				FtpDirectoryItem[] ret = new FtpDirectoryItem[items.Count];
				items.CopyTo(ret);
				System.GC.KeepAlive(this);
				return ret;
			}
			finally
			{
				// The find handle is closed on success and on exception; a failed close throws,
				// which replaces any exception that is already propagating.
				if (!LORVITRA.Interop.WinInet.InternetCloseHandle(hInternet))
					LORVITRA.Interop.WinInet.ThrowWinInetException();
			}
		}

		public string GetCurrentDirectory()
		{
			CheckNotDisposed();
			CheckConnected("get current directory");

			// size goes in as the buffer capacity of 2048 and comes back as the length WinInet
			// wrote, so buff.Length is cut to that before ToString.
			StringBuilder buff = new StringBuilder(2048);
			uint size = 2048;

			if (!LORVITRA.Interop.WinInet.FtpGetCurrentDirectory(Handle, buff, ref size))
				LORVITRA.Interop.WinInet.ThrowWinInetException();

			buff.Length = (int)size;
			System.GC.KeepAlive(this);
			return buff.ToString();
		}

		public void SetCurrentDirectory(string directory)
		{
			if (directory == null || directory.Length == 0)
				throw new ArgumentNullException("directory");
		
			CheckNotDisposed();
			CheckConnected("set current directory");

			if (!LORVITRA.Interop.WinInet.FtpSetCurrentDirectory(Handle, directory))
				LORVITRA.Interop.WinInet.ThrowWinInetException();

			System.GC.KeepAlive(this);
		}

		public void UploadFile(string localFilename, string remoteFilename)
		{
			if (localFilename == null || localFilename.Length == 0)
				throw new ArgumentNullException("localFilename");
			if (remoteFilename == null || remoteFilename.Length == 0)
				throw new ArgumentNullException("remoteFilename");
			// Checking locally first means a missing file gives FileNotFoundException instead of a
			// WinInet error.
			if (!File.Exists(localFilename))
				throw new FileNotFoundException("Local file not found for upload");

			CheckNotDisposed();
			CheckConnected("upload file");

			// Flags 0 passes no transfer-type flag, so uploads use WinInet's default type.
			if (!LORVITRA.Interop.WinInet.FtpPutFile(Handle, localFilename, remoteFilename, (uint)0, (uint)0))
				LORVITRA.Interop.WinInet.ThrowWinInetException();

			System.GC.KeepAlive(this);
		}

		public void UploadFile(string localFilename)
		{
			if (localFilename == null || localFilename.Length == 0)
				throw new ArgumentNullException("localFilename");
			if (!File.Exists(localFilename))
				throw new FileNotFoundException("Local file not found for upload");

			CheckNotDisposed();
			CheckConnected("upload file");

			string remoteFilename = Path.GetFileName(localFilename);
			UploadFile(localFilename, remoteFilename);
		}

		public void DownloadFile(string remoteFilename, string localFilename, FtpFileType fileType, uint fileAttributes, bool forceDownload)
		{
			if (remoteFilename == null || remoteFilename.Length == 0)
				throw new ArgumentNullException("remoteFilename");
			if (localFilename == null || localFilename.Length == 0)
				throw new ArgumentNullException("localFilename");

			CheckNotDisposed();
			CheckConnected("download file");

			uint fileTypeFlags = FtpFileTypeToUInt32(fileType);

			if (forceDownload)
				fileTypeFlags |= (uint)InternetConstants.INTERNET_FLAG_RELOAD;

			// false is passed as the fail-if-exists argument, so an existing local file is
			// overwritten; fileAttributes apply to the local file that is created.
			if (!LORVITRA.Interop.WinInet.FtpGetFile(Handle, remoteFilename, localFilename, false, fileAttributes, fileTypeFlags, (uint)0))
				LORVITRA.Interop.WinInet.ThrowWinInetException();

			System.GC.KeepAlive(this);
		}

		public Stream StartDownload(string remoteFilename, FtpFileType fileType, bool forceDownload)
		{
			if (remoteFilename == null || remoteFilename.Length == 0)
				throw new ArgumentNullException("remoteFilename");

			uint fileTypeFlags = FtpFileTypeToUInt32(fileType);

			if (forceDownload)
				fileTypeFlags |= (uint)InternetConstants.INTERNET_FLAG_RELOAD;

			// Opens a read handle on the remote file; the handle is passed to the returned stream,
			// which reads the data.
			IntPtr hInternet = LORVITRA.Interop.WinInet.FtpOpenFile(Handle, remoteFilename, (uint)InternetConstants.GENERIC_READ, fileTypeFlags, (uint)0);

			if (hInternet == IntPtr.Zero)
				LORVITRA.Interop.WinInet.ThrowWinInetException();

			System.GC.KeepAlive(this);

			uint low, high;

			low = LORVITRA.Interop.WinInet.FtpGetFileSize(hInternet, out high);
			// Joins the two 32-bit halves; for example, high=1 and low=5 give 4294967301.
			long size = (low | (((long) high) << 32));

			return new InternetDownloadStream(Session, this, hInternet, size);
		}

		public Stream StartUpload(string remoteFilename, FtpFileType fileType)
		{
			if (remoteFilename == null || remoteFilename.Length == 0)
				throw new ArgumentNullException("remoteFilename");

			uint fileTypeFlags = FtpFileTypeToUInt32(fileType);
			// GENERIC_WRITE opens the remote file for writing, and the caller sends the data
			// through the returned stream.
			IntPtr hInternet = LORVITRA.Interop.WinInet.FtpOpenFile(Handle, remoteFilename, (uint)InternetConstants.GENERIC_WRITE, fileTypeFlags, (uint)0);

			if (hInternet == IntPtr.Zero)
				LORVITRA.Interop.WinInet.ThrowWinInetException();

			System.GC.KeepAlive(this);

			return new InternetUploadStream(Session, this, hInternet);

		}

	}

}
