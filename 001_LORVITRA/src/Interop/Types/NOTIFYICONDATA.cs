/*
 * Mirrors the Unicode notification icon record that is passed by reference to Shell_NotifyIcon.
 */
using System;
using System.Runtime.InteropServices;

namespace LORVITRA.Interop.Types
{
	/// <summary>
	/// Win32 NOTIFYICONDATAW (shell 5.0 layout).
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct NOTIFYICONDATA
	{
		/// <summary>
		/// Callers set this to Marshal.SizeOf of the struct so the shell knows which layout it
		/// receives.
		/// </summary>
		public int cbSize;
		public IntPtr hWnd;
		public int uID;
		public int uFlags;
		public int uCallbackMessage;
		public IntPtr hIcon;
		/// <summary>
		/// The strings are fixed-length inline character buffers, and longer text is cut to fit.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
		public string szTip;
		public int dwState;
		public int dwStateMask;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
		public string szInfo;
		public int uTimeout;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string szInfoTitle;
		public int dwInfoFlags;
	}
}
