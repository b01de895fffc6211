/*
 * Two ints in order, matching the Win32 POINT used by GetCursorPos and inside Rect.
 */
using System;
using System.Runtime.InteropServices;

namespace LORVITRA.Interop.Types
{
	/// <summary>
	/// Win32 POINT.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct Point
	{
		public int x;
		public int y;
	}
}
