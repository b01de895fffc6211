/*
 * Declares kernel32's GetTempFileNameW, which writes a temporary file name into the caller's
 * StringBuilder.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace LORVITRA.Interop
{
	/// <summary>
	/// The kernel32.dll functions the library calls.
	/// </summary>
	public sealed class Kernel32
	{
		private Kernel32()
		{
		}

		/// <summary>
		/// Returns zero on failure; Marshal.GetLastWin32Error then gives the reason.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetTempFileNameW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int GetTempFileName(string lpPathName, string lpPrefixString, uint uUnique, StringBuilder lpTempFileName);
	}
}
