using System;

namespace LORVITRA.IO.Compression.Zlib
{
	/// <summary>
	///		zlib compression strategies
	/// </summary>
	public enum ZlibCompressionStrategy
	{
		Default = 0
	}
}
