/*
 * Asks Windows for a temporary file name in a given directory with a given prefix, and turns a
 * zero result into a Win32Exception built from the last error.
 */
using System;
using System.Text;
using System.ComponentModel;
using LORVITRA.Interop;

namespace LORVITRA.IO {

	public sealed class PathHelper {
		private PathHelper() {
		}

		public static string GetTempFilename(string directory, string prefix) {
			if (directory == null || directory.Length == 0) {
				throw new ArgumentNullException("directory");
			}

			if (prefix == null) {
				throw new ArgumentNullException("prefix");
			}

			StringBuilder tempFilename = new StringBuilder(260);

			int res = Kernel32.GetTempFileName(directory, prefix, 0, tempFilename);

			if (res == 0) {
				throw new Win32Exception();
			}

			return tempFilename.ToString();
		}
	}
}
