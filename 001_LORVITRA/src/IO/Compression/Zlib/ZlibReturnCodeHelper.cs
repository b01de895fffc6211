/*
 * Turns a native zlib return code into either a normal return or a thrown exception whose message
 * names the calling zlib function, so each native call can be checked in one line.
 */
using System;

namespace LORVITRA.IO.Compression.Zlib
{
	/// <summary>
	/// Summary description for ZlibReturnCodeHelper.
	/// </summary>
	internal class ZlibReturnCodeHelper
	{
		public static void HandleReturnCode(string methodName, int returnCode)
		{
			switch (returnCode)
			{
				case LORVITRA.Interop.Zlib.Z_OK:
					return;
				// Z_STREAM_END is treated as an error here, so callers that expect it, such as the
				// decompression manager, test for it before calling this.
				case LORVITRA.Interop.Zlib.Z_STREAM_END:
					throw new ZlibStreamException(methodName + " returned a stream error (Z_STREAM_END)");
				case LORVITRA.Interop.Zlib.Z_NEED_DICT:
					throw new System.Exception("Z_NEED_DICT");
				case LORVITRA.Interop.Zlib.Z_STREAM_ERROR:
					throw new ZlibStreamException(methodName + " returned a stream error (Z_STREAM_ERROR)");
				case LORVITRA.Interop.Zlib.Z_DATA_ERROR:
					throw new ZlibDataException(methodName + " returned a data error (Z_DATA_ERROR)");
				case LORVITRA.Interop.Zlib.Z_MEM_ERROR:
					throw new ZlibMemoryException(methodName + " returned a memory error (Z_MEM_ERROR)");
				case LORVITRA.Interop.Zlib.Z_BUF_ERROR:
					throw new ZlibBufferException(methodName + " returned a buffer error (Z_BUF_ERROR)");
				case LORVITRA.Interop.Zlib.Z_VERSION_ERROR:
					throw new ZlibVersionException(methodName + " returned a version error (Z_VERSION_ERROR)");
				// Codes not listed fall back to the base ZlibException carrying the raw number.
				default:
					throw new ZlibException(methodName + " return an unknown error code (#" + returnCode.ToString() + ")");
			}
		}
	}
}
