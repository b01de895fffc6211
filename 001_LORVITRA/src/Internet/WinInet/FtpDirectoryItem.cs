/*
 * Holds a fixed copy of one WIN32_FIND_DATA entry, as produced by FTP.GetDirectoryListing. The
 * constructor copies the name, alternate name, attributes and size and converts the three file
 * times to DateTime; the properties only return those copies.
 */
using System;
using System.IO;
using LORVITRA.Interop.Types;

namespace LORVITRA.Internet.WinInet
{
	public class FtpDirectoryItem
	{
		private string _Name = String.Empty;
		private string _AlternateName = String.Empty;
		private FileAttributes _Attributes = (FileAttributes)0;
		private long _Size;
		private DateTime _CreationTime, _LastAccessTime, _LastWriteTime;

		public FtpDirectoryItem(WIN32_FIND_DATA findData)
		{
			_Name = findData.cFileName;
			_AlternateName = findData.cAlternateFilename;
			_Attributes = (FileAttributes)findData.dwFileAttributes;
			_Size = findData.nFileSize;
			// DateTime.FromFileTime reads the value as a Windows file time and converts it to
			// local time, so the results depend on the machine's time zone.
			_CreationTime = DateTime.FromFileTime(findData.ftCreationTime);
			_LastAccessTime = DateTime.FromFileTime(findData.ftLastAccessTime);
			_LastWriteTime = DateTime.FromFileTime(findData.ftLastWriteTime);
		}

		public string Name
		{
			get {return _Name;}
		}

		public string AlternateName
		{
			get {return _AlternateName;}
		}

		public FileAttributes Attributes
		{
			get {return _Attributes;}
		}

		public long Size
		{
			get {return _Size;}
		}

		public DateTime CreationTime
		{
			get {return _CreationTime;}
		}

		public DateTime LastAccessTime
		{
			get {return _LastAccessTime;}
		}

		public DateTime LastWriteTime
		{
			get {return _LastWriteTime;}
		}
	}
}
