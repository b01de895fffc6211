/*
 * Binds the zlib entry points for in-memory deflate and inflate and for gzip files, with the
 * return codes, flush modes and seek origins they use. A z_stream is passed by ref to an init
 * call, then to deflate or inflate as often as needed, then to the matching End call, which frees
 * the state zlib allocated into it. The gz functions work on the IntPtr handle that gzopen returns
 * until gzclose.
 */
using System;
using System.Runtime.InteropServices;

namespace LORVITRA.Interop
{
	/// <summary>
	/// The zlib functions (zlib1.dll; LORVITRA.dll.config maps it to libz.so.1 under Mono).
	/// </summary>
	public sealed class Zlib
	{
		private const string ZlibDll = "zlib1.dll";

		public const int Z_OK = 0;
		public const int Z_STREAM_END = 1;
		public const int Z_NEED_DICT = 2;
		public const int Z_STREAM_ERROR = -2;
		public const int Z_DATA_ERROR = -3;
		public const int Z_MEM_ERROR = -4;
		public const int Z_BUF_ERROR = -5;
		public const int Z_VERSION_ERROR = -6;

		/// <summary>
		/// Z_NO_FLUSH lets deflate or inflate hold back output; Z_FINISH asks for the stream to be
		/// completed, and a complete run then returns Z_STREAM_END.
		/// </summary>
		public const int Z_NO_FLUSH = 0;
		public const int Z_FINISH = 4;
		public const int Z_DEFLATED = 8;
		public const int MAX_WBITS = 15;

		/// <summary>
		/// Passed as whence to gzseek: from the start, from the current position, or from the end.
		/// </summary>
		public const int SEEK_SET = 0;
		public const int SEEK_CUR = 1;
		public const int SEEK_END = 2;

		private Zlib()
		{
		}

		/// <summary>
		/// The version string and stream_size, the byte size of the caller's z_stream, let zlib
		/// check that the caller's struct matches its own; a mismatch returns Z_VERSION_ERROR.
		/// </summary>
		[DllImport(ZlibDll, CallingConvention = CallingConvention.Cdecl)]
		public static extern int deflateInit_(ref ZlibStructs.z_stream strm, int level, string version, int stream_size);
		[DllImport(ZlibDll, CallingConvention = CallingConvention.Cdecl)]
		public static extern int deflateInit2_(ref ZlibStructs.z_stream strm, int level, int method, int windowBits, int memLevel, int strategy, string version, int stream_size);
		[DllImport(ZlibDll, CallingConvention = CallingConvention.Cdecl)]
		public static extern int deflate(ref ZlibStructs.z_stream strm, int flush);
		[DllImport(ZlibDll, CallingConvention = CallingConvention.Cdecl)]
		public static extern int deflateEnd(ref ZlibStructs.z_stream strm);

		[DllImport(ZlibDll, CallingConvention = CallingConvention.Cdecl)]
		public static extern int inflateInit_(ref ZlibStructs.z_stream strm, string version, int stream_size);
		[DllImport(ZlibDll, CallingConvention = CallingConvention.Cdecl)]
		public static extern int inflateInit2_(ref ZlibStructs.z_stream strm, int windowBits, string version, int stream_size);
		[DllImport(ZlibDll, CallingConvention = CallingConvention.Cdecl)]
		public static extern int inflate(ref ZlibStructs.z_stream strm, int flush);
		[DllImport(ZlibDll, CallingConvention = CallingConvention.Cdecl)]
		public static extern int inflateEnd(ref ZlibStructs.z_stream strm);

		[DllImport(ZlibDll, CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr gzopen(string path, string mode);
		[DllImport(ZlibDll, CallingConvention = CallingConvention.Cdecl)]
		public static extern int gzclose(IntPtr file);
		[DllImport(ZlibDll, CallingConvention = CallingConvention.Cdecl)]
		public static extern int gzflush(IntPtr file, int flush);
		[DllImport(ZlibDll, CallingConvention = CallingConvention.Cdecl)]
		public static extern int gzread(IntPtr file, byte[] buf, uint len);
		[DllImport(ZlibDll, CallingConvention = CallingConvention.Cdecl)]
		public static extern int gzwrite(IntPtr file, byte[] buf, uint len);
		/// <summary>
		/// z_off_t is a C long: 64 bits on Linux x64.
		/// </summary>
		[DllImport(ZlibDll, CallingConvention = CallingConvention.Cdecl)]
		public static extern long gztell(IntPtr file);
		[DllImport(ZlibDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "gzseek")]
		private static extern long gzseek_native(IntPtr file, long offset, int whence);

		/// <summary>
		/// Keeps an int signature for callers: the offset widens to the native long, and the
		/// returned position, or -1 on error, is narrowed back to int.
		/// </summary>
		public static int gzseek(IntPtr file, int offset, int whence)
		{
			return (int)gzseek_native(file, offset, whence);
		}
	}

	public sealed class ZlibStructs
	{
		private ZlibStructs()
		{
		}

		/// <summary>
		/// zlib's z_stream; uLong fields are UIntPtr, the size of a C long on Linux.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct z_stream
		{
			public IntPtr next_in;
			public uint avail_in;
			public UIntPtr total_in;
			public IntPtr next_out;
			public uint avail_out;
			public UIntPtr total_out;
			public IntPtr msg;
			public IntPtr state;
			public IntPtr zalloc;
			public IntPtr zfree;
			public IntPtr opaque;
			public int data_type;
			public UIntPtr adler;
			public UIntPtr reserved;
		}
	}
}
