/*
 * Checks that an out-of-range enum value reaching a switch throws SwitchFallthroughException, an
 * InternalException whose message names the type and the value.
 */
using System;
using System.IO;
using LORVITRA.Exceptions;
using LORVITRA.IO;
using LORVITRA.IO.Compression.Zlib;
using Xunit;

namespace LORVITRA.Tests
{
	public class ExceptionTests
	{
		[Fact]
		public void UnhandledCasesThrowSwitchFallthrough()
		{
			string path = Path.Combine(Path.GetTempPath(), "lorvitra-never.gz");

			SwitchFallthroughException e = Assert.Throws<SwitchFallthroughException>(() => new GzipFileStream(path, (ZlibCompressionLevel)42));
			Assert.IsAssignableFrom<InternalException>(e);
			Assert.Contains("ZlibCompressionLevel.42", e.Message);
			// The level is rejected before the gzip file is created.
			Assert.False(File.Exists(path));

			PartialStream slice = new PartialStream(new MemoryStream(new byte[4]), false, 0, 4);
			Assert.Throws<SwitchFallthroughException>(() => slice.Seek(0, (SeekOrigin)9));
		}
	}
}
