using System;

namespace LORVITRA.IO.Compression.Zlib
{
	/// <summary>
	///		Whether a zlib stream is read from or written to
	/// </summary>
	public enum ZlibStreamMode
	{
		Read,
		Write
	}
}
