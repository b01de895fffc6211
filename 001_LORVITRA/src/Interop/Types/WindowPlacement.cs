using System;
using System.Runtime.InteropServices;

namespace LORVITRA.Interop.Types
{
	/// <summary>
	/// Win32 WINDOWPLACEMENT.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct WindowPlacement
	{
		public int length;
		public int flags;
		public int showCmd;
		public Point ptMinPosition;
		public Point ptMaxPosition;
		public Rect rcNormalPosition;

		/// <summary>
		/// An empty placement with length set, as GetWindowPlacement requires.
		/// </summary>
		public static WindowPlacement Default
		{
			get
			{
				WindowPlacement result = new WindowPlacement();
				result.length = Marshal.SizeOf(typeof(WindowPlacement));
				return result;
			}
		}
	}
}
