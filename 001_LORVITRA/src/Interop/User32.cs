/*
 * Declares the user32 functions for window placement and rectangles, animated rectangles, class
 * names, the cursor position, finding windows, enumerating child windows and registering window
 * messages.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using LORVITRA.Interop.Types;

namespace LORVITRA.Interop
{
	/// <summary>
	/// The user32.dll functions the library calls.
	/// </summary>
	public sealed class User32
	{
		private const string User32Dll = "user32.dll";

		/// <summary>
		/// EnumChildWindows callback; lParam is the Rect handed to EnumChildWindows.
		/// </summary>
		public delegate bool EnumChildProc(IntPtr hWnd, ref Rect lParam);

		/// <summary>
		/// Private so the class is only a holder of static declarations.
		/// </summary>
		private User32()
		{
		}

		/// <summary>
		/// lpwndpl.length must already hold the struct size, which WindowPlacement.Default sets; a
		/// zero result means failure.
		/// </summary>
		[DllImport(User32Dll, EntryPoint = "GetWindowPlacement", ExactSpelling = true, SetLastError = true)]
		public static extern int GetWindowPlacement(IntPtr hWnd, ref WindowPlacement lpwndpl);

		[DllImport(User32Dll, EntryPoint = "GetWindowRect", ExactSpelling = true, SetLastError = true)]
		public static extern bool GetWindowRect(IntPtr hWnd, out Rect lpRect);

		[DllImport(User32Dll, EntryPoint = "DrawAnimatedRects", ExactSpelling = true, SetLastError = true)]
		public static extern bool DrawAnimatedRects(IntPtr hWnd, int idAni, ref Rect lprcFrom, ref Rect lprcTo);

		/// <summary>
		/// nMaxCount is the StringBuilder's capacity in characters; the result is the length of the
		/// name, or zero on failure.
		/// </summary>
		[DllImport(User32Dll, EntryPoint = "GetClassNameW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

		[DllImport(User32Dll, EntryPoint = "GetCursorPos", ExactSpelling = true, SetLastError = true)]
		public static extern bool GetCursorPos(out Point lpPoint);

		[DllImport(User32Dll, EntryPoint = "FindWindowW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

		/// <summary>
		/// Declared without SetLastError. The same Rect is passed by reference to every callback
		/// call, so the callback can update it across child windows.
		/// </summary>
		[DllImport(User32Dll, EntryPoint = "EnumChildWindows", ExactSpelling = true)]
		public static extern bool EnumChildWindows(IntPtr hWndParent, EnumChildProc lpEnumFunc, ref Rect lParam);

		/// <summary>
		/// Returns the same message id for the same string in every process, or zero on failure.
		/// </summary>
		[DllImport(User32Dll, EntryPoint = "RegisterWindowMessageW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int RegisterWindowMessage(string lpString);
	}
}
