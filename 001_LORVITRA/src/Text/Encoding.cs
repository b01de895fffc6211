/*
 * Exposes the platform's text encodings through static members and adds an HP Roman-8 encoding.
 * GetEncoding intercepts that name or one code page and otherwise delegates to
 * System.Text.Encoding.GetEncoding. The HP Roman-8, ISO-8859-1 and Windows-1252 properties build
 * their instance on first read and reuse it afterwards.
 */
using System;
using System.Resources;

namespace LORVITRA.Text {

	public class Encoding {
		private Encoding() {
		}

		public byte[] Convert(System.Text.Encoding srcEncoding, System.Text.Encoding dstEncoding, byte[] bytes, int index, int count) {
			return System.Text.Encoding.Convert(srcEncoding, dstEncoding, bytes, index, count);
		}

		public byte[] Convert(System.Text.Encoding srcEncoding, System.Text.Encoding dstEncoding, byte[] bytes) {
			return System.Text.Encoding.Convert(srcEncoding, dstEncoding, bytes);
		}

		public static System.Text.Encoding GetEncoding(string name) {
			// ToUpper makes the match case-insensitive, so "hp-roman8" also returns HPRoman8; a
			// null name throws before any lookup.
			if (name.ToUpper() == "HP-ROMAN8") {
				return HPRoman8;
			} else {
				return System.Text.Encoding.GetEncoding(name);
			}
		}

		public static System.Text.Encoding GetEncoding(int codepage) {
			// Code page 1051 resolves to HPRoman8 here; every other number goes to the platform,
			// which throws for unknown ones.
			if (codepage == 1051) {
				return HPRoman8;
			} else {
				return System.Text.Encoding.GetEncoding(codepage);
			}
		}

		public static System.Text.Encoding ASCII {
			get {
				return System.Text.Encoding.ASCII;
			}
		}

		public static System.Text.Encoding BigEndianUnicode {
			get {
				return System.Text.Encoding.BigEndianUnicode;
			}
		}

		public static System.Text.Encoding Default {
			get {
				return System.Text.Encoding.Default;
			}
		}

		public static System.Text.Encoding Unicode {
			get {
				return System.Text.Encoding.Unicode;
			}
		}

		public static System.Text.Encoding UTF7 {
			get {
				return System.Text.Encoding.UTF7;
			}
		}

		public static System.Text.Encoding UTF8 {
			get {
				return System.Text.Encoding.UTF8;
			}
		}

		/// <summary>
		/// Cached instance, null until HPRoman8 is first read; the same object is returned after
		/// that.
		/// </summary>
		private static System.Text.Encoding _HPRoman8 = null;
		public static System.Text.Encoding HPRoman8 {
			get {
				if (_HPRoman8 == null) {
					_HPRoman8 = new HPRoman8Encoding();
				}

				return _HPRoman8;
			}
		}

		private static System.Text.Encoding _ISO_8859_1 = null;
		public static System.Text.Encoding ISO_8859_1 {
			get {
				if (_ISO_8859_1 == null) {
					_ISO_8859_1 = System.Text.Encoding.GetEncoding("ISO-8859-1");
				}
				return _ISO_8859_1;
			}
		}

		private static System.Text.Encoding _Windows1252 = null;
		public static System.Text.Encoding Windows1252 {
			get {
				if (_Windows1252 == null) {
					_Windows1252 = System.Text.Encoding.GetEncoding("Windows-1252");
				}
				return _Windows1252;
			}
		}
	}
}
