using System;
using System.IO;
using System.Text;
using LORVITRA.IO.Compression.Zlib;
using Xunit;

namespace LORVITRA.Tests
{
	public class ZlibTests
	{
		[Fact]
		public void HelperRoundTrip()
		{
			byte[] data = Encoding.ASCII.GetBytes(new string('a', 100000) + "xyz");
			MemoryStream packed = new MemoryStream();
			ZlibHelper.Compress(new MemoryStream(data), packed);
			Assert.True(packed.Length < 2000);
			packed.Position = 0;
			MemoryStream unpacked = new MemoryStream();
			ZlibHelper.Decompress(packed, unpacked);
			Assert.Equal(data, unpacked.ToArray());
		}
	}
}
