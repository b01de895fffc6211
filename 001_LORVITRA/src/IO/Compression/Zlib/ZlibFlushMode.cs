using System;

namespace LORVITRA.IO.Compression.Zlib
{
	/// <summary>
	///		zlib flush values
	/// </summary>
	public enum ZlibFlushMode
	{
		NoFlush = 0,
		FullFlush = 3,
		Finish = 4
	}
}
