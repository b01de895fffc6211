/*
 * Receives one FTP directory entry from FtpFindFirstFile or FtpFindNextFile.
 */
using System;
using System.Runtime.InteropServices;

namespace LORVITRA.Interop.Types
{
	/// <summary>
	/// Win32 WIN32_FIND_DATAW; each FILETIME is read as one long.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
	public struct WIN32_FIND_DATA
	{
		public uint dwFileAttributes;
		/// <summary>
		/// Pack = 4 keeps this long at offset 4, right after the attributes, as in the native
		/// FILETIME layout.
		/// </summary>
		public long ftCreationTime;
		public long ftLastAccessTime;
		public long ftLastWriteTime;
		public uint nFileSizeHigh;
		public uint nFileSizeLow;
		public uint dwReserved0;
		public uint dwReserved1;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		public string cFileName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
		public string cAlternateFilename;

		public long nFileSize
		{
			get
			{
				// Joins the two halves without sign extension: high 1 and low 5 give 4294967301.
				return ((long)nFileSizeHigh << 32) | nFileSizeLow;
			}
		}
	}
}
