using System;

namespace LORVITRA.IO.Compression.Zlib
{
	/// <summary>
	///		zlib compression levels, from None (stored) to Level9 (best compression)
	/// </summary>
	public enum ZlibCompressionLevel
	{
		Default = -1,
		None = 0,
		Fastest = 1,
		Level2 = 2,
		Level3 = 3,
		Level4 = 4,
		Level5 = 5,
		Level6 = 6,
		Level7 = 7,
		Level8 = 8,
		Level9 = 9
	}
}
