using System;
using System.Runtime.InteropServices;

namespace LORVITRA.Interop.Types
{
	/// <summary>
	/// Win32 RECT: left, top, right, bottom.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct Rect
	{
		public Point topLeft;
		public Point lowerRight;
	}
}
