/*
 * Declares PlaySoundW from winmm.dll for P/Invoke, with the flag bits passed in fdwSound; they
 * combine with |, so SND_ASYNC | SND_LOOP | SND_FILENAME is 0x00020009.
 */
using System;
using System.Runtime.InteropServices;

namespace LORVITRA.Interop
{
	/// <summary>
	/// The winmm.dll functions the library calls.
	/// </summary>
	public sealed class WinMM
	{
		public const int SND_ASYNC = 0x0001;
		public const int SND_LOOP = 0x0008;
		public const int SND_PURGE = 0x0040;
		public const int SND_FILENAME = 0x00020000;

		private WinMM()
		{
		}

		[DllImport("winmm.dll", EntryPoint = "PlaySoundW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool PlaySound(string pszSound, IntPtr hmod, int fdwSound);

		/// <summary>
		/// Takes the sound as a pointer, so IntPtr.Zero can be passed.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "PlaySoundW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool PlaySound(IntPtr pszSound, IntPtr hmod, int fdwSound);
	}
}
