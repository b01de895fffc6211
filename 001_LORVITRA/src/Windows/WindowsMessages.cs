using System;
using System.ComponentModel;
using LORVITRA.Interop;

namespace LORVITRA.Windows
{
	/// <summary>
	/// Window message numbers, and registration of named messages.
	/// </summary>
	public sealed class WindowsMessages
	{
		public const int WM_USER = 0x0400;
		public const int WM_MOUSEMOVE = 0x0200;
		public const int WM_LBUTTONDOWN = 0x0201;
		public const int WM_LBUTTONUP = 0x0202;
		public const int WM_LBUTTONDBLCLK = 0x0203;
		public const int WM_RBUTTONDOWN = 0x0204;
		public const int WM_RBUTTONUP = 0x0205;
		public const int WM_RBUTTONDBLCLK = 0x0206;
		public const int WM_MBUTTONDOWN = 0x0207;
		public const int WM_MBUTTONUP = 0x0208;
		public const int WM_MBUTTONDBLCLK = 0x0209;

		private WindowsMessages()
		{
		}

		/// <summary>
		/// Returns the system-wide message number for name; every caller of the same name gets
		/// the same number.
		/// </summary>
		public static int Register(string name)
		{
			int message = User32.RegisterWindowMessage(name);

			if (message == 0)
			{
				throw new Win32Exception();
			}

			return message;
		}
	}
}
