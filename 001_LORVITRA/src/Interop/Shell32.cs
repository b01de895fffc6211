/*
 * Declares shell32's Shell_NotifyIconW, which adds, changes or deletes a taskbar notification icon
 * according to the NIM value passed in dwMessage.
 */
using System;
using System.Runtime.InteropServices;
using LORVITRA.Interop.Types;

namespace LORVITRA.Interop
{
	/// <summary>
	/// The shell32.dll functions the library calls.
	/// </summary>
	public sealed class Shell32
	{
		private Shell32()
		{
		}

		[DllImport("shell32.dll", EntryPoint = "Shell_NotifyIconW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool Shell_NotifyIcon(int dwMessage, ref NOTIFYICONDATA lpData);
	}
}
