/*
 * Checks the zlib wrapper against the framework's own codecs, running most data through both. The
 * tests build the same seeded sample text, compress it one way and read it back the other way
 * through ZlibHelper, the raw deflate streams and GzipFileStream, and compare bytes. Corrupt input
 * must raise ZlibDataException. A zip archive built with ZipArchive is walked by ZipFileFormat,
 * whose handler reads each entry through ZipReadStream. The native managers must survive a
 * finalizer run and a second Dispose.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Reflection;
using LORVITRA.IO.Compression.Zip;
using LORVITRA.IO.Compression.Zlib;
using Xunit;

namespace LORVITRA.Tests
{
	public class ZlibTests
	{
		/// <summary>
		/// The fixed seed 7 makes the text the same on every run. Its 20000 numbers below 100, each
		/// followed by a space, give 40000 to 60000 ASCII bytes built from few distinct tokens, so
		/// they compress well.
		/// </summary>
		private static byte[] Sample()
		{
			StringBuilder text = new StringBuilder();
			Random random = new Random(7);
			for (int i = 0; i < 20000; i++)
				text.Append(random.Next(100)).Append(' ');
			return Encoding.ASCII.GetBytes(text.ToString());
		}

		[Fact]
		public void HelperCompressesAndDecompresses()
		{
			byte[] data = Sample();
			MemoryStream packed = new MemoryStream();
			ZlibHelper.Compress(new MemoryStream(data), packed);
			// The sample's few repeated tokens must shrink to below half their size.
			Assert.True(packed.Length < data.Length / 2);
			// 0x78 is the usual first byte of a zlib stream header.
			Assert.Equal(0x78, packed.ToArray()[0]);

			packed.Position = 0;
			MemoryStream unpacked = new MemoryStream();
			// Decompress returns the number of bytes it wrote, here the whole sample.
			Assert.Equal(data.Length, ZlibHelper.Decompress(packed, unpacked));
			Assert.Equal(data, unpacked.ToArray());
		}

		[Fact]
		public void RawDeflateStreamsMatchOtherDeflateImplementations()
		{
			byte[] data = Sample();
			MemoryStream packed = new MemoryStream();
			// The framework's DeflateStream reads only raw deflate data, and it is the one that
			// decodes this stream below.
			using (ZlibCompressionStream stream = new ZlibCompressionStream(packed, ZlibStreamMode.Write, 1024, 2048, ZlibCompressionLevel.Fastest, false))
			{
				// Writes at odd offsets and sizes go through the manager's partial buffers; the
				// collections between them may move managed objects, but not the z_stream.
				for (int offset = 0; offset < data.Length; offset += 777)
				{
					stream.Write(data, offset, Math.Min(777, data.Length - offset));
					GC.Collect();
				}
			}

			packed.Position = 0;
			MemoryStream viaFramework = new MemoryStream();
			// Reads the stream from its start, as Position was reset just above.
			new DeflateStream(packed, CompressionMode.Decompress).CopyTo(viaFramework);
			Assert.Equal(data, viaFramework.ToArray());

			MemoryStream frameworkPacked = new MemoryStream();
			// leaveOpen true keeps frameworkPacked usable after disposal flushes the last block.
			using (DeflateStream deflate = new DeflateStream(frameworkPacked, CompressionMode.Compress, true))
				deflate.Write(data, 0, data.Length);
			frameworkPacked.Position = 0;
			MemoryStream unpacked = new MemoryStream();
			using (ZlibDecompressionStream stream = new ZlibDecompressionStream(frameworkPacked, ZlibStreamMode.Read, 512, 1000, false))
			{
				// A 333-byte buffer makes the reads end at odd points in the output.
				byte[] buffer = new byte[333];
				int read;
				while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
					unpacked.Write(buffer, 0, read);
			}
			Assert.Equal(data, unpacked.ToArray());
		}

		[Fact]
		public void CorruptDataIsReported()
		{
			// A zlib header followed by bytes that are not valid deflate data.
			MemoryStream corrupt = new MemoryStream(new byte[] { 0x78, 0x9C, 0xFF, 0xFF, 0xFF, 0xFF, 0x00 });
			Assert.Throws<ZlibDataException>(() => ZlibHelper.Decompress(corrupt, new MemoryStream()));
		}

		[Fact]
		public void GzipFilesAreWrittenAndRead()
		{
			byte[] data = Sample();
			// A fixed name in the temporary folder; the test deletes the file at its end.
			string path = Path.Combine(Path.GetTempPath(), "lorvitra-test.gz");
			using (GzipFileStream gz = new GzipFileStream(path, ZlibCompressionLevel.Level6))
			{
				gz.Write(data, 0, 1000);
				gz.Write(data, 1000, data.Length - 1000);
				// Position counts uncompressed bytes written, not bytes in the file.
				Assert.Equal(data.Length, gz.Position);
			}

			MemoryStream viaFramework = new MemoryStream();
			using (GZipStream gz = new GZipStream(File.OpenRead(path), CompressionMode.Decompress))
				gz.CopyTo(viaFramework);
			Assert.Equal(data, viaFramework.ToArray());

			using (GzipFileStream gz = new GzipFileStream(path))
			{
				gz.Seek(100, SeekOrigin.Begin);
				byte[] buffer = new byte[50];
				// The 40 bytes land from index 10 on, so buffer[10] holds data[100] and the
				// position moves from 100 to 140.
				Assert.Equal(40, gz.Read(buffer, 10, 40));
				Assert.Equal(data[100], buffer[10]);
				Assert.Equal(140, gz.Position);
				Assert.Equal(data.Length, gz.Length);
				// Seek returns the new position, 10 before the uncompressed length.
				Assert.Equal(data.Length - 10, gz.Seek(-10, SeekOrigin.End));
			}

			File.Delete(path);
			// The file is gone, so opening it for reading fails.
			Assert.Throws<IOException>(() => new GzipFileStream(path));
		}

		[Fact]
		public void ZipDirectoryIsWalkedAndEntriesRead()
		{
			byte[] data = Sample();
			MemoryStream archive = new MemoryStream();
			// leaveOpen true keeps the archive stream open after disposal writes the central
			// directory.
			using (ZipArchive zip = new ZipArchive(archive, ZipArchiveMode.Create, true))
			{
				using (Stream entry = zip.CreateEntry("karten/bree.txt").Open())
					entry.Write(data, 0, data.Length);
				using (Stream entry = zip.CreateEntry("leer.txt").Open())
					entry.WriteByte((byte)'x');
				using (Stream entry = zip.CreateEntry("karten/auenland.txt").Open())
					entry.Write(data, 0, 1000);
			}

			// Each handler reads its entry through the archive stream, and the walk goes on.
			ZipFileFormat format = new ZipFileFormat();
			System.Collections.ArrayList names = new System.Collections.ArrayList(), contents = new System.Collections.ArrayList();
			bool ended = false;
			format.DirectoryEntryDecoded += delegate(object sender, ZipFileFormatDirectoryEntryEventArgs e)
			{
				MemoryStream content = new MemoryStream();
				using (ZipReadStream entry = new ZipReadStream(archive, e.Position, e.FileHeader.CompressedSize, e.FileHeader.UncompressedSize))
				{
					Assert.Equal(e.FileHeader.UncompressedSize, entry.Length);
					entry.CopyTo(content);
				}
				names.Add(e.Name);
				contents.Add(content.ToArray());
			};
			format.End += delegate(object sender, ZipFileFormatEventArgs e) { ended = true; };
			format.Decode(archive);

			// Entries come in the order they were written, with folder paths kept.
			Assert.Equal(new object[] { "karten/bree.txt", "leer.txt", "karten/auenland.txt" }, names.ToArray());
			Assert.Equal(data, contents[0]);
			Assert.Equal(new byte[] { (byte)'x' }, contents[1]);
			Assert.Equal(data.Take(1000).ToArray(), contents[2]);
			Assert.True(ended);
			// Decode leaves the stream open.
			Assert.True(archive.CanRead);
			// Plain sample text holds no zip directory.
			Assert.Throws<ZipFileFormatException>(() => format.Decode(new MemoryStream(data)));
		}

		[Fact]
		public void StreamsLeftToTheFinalizerEndTheirNativeStreamOnce()
		{
			// What the finalizer thread runs for the manager of a stream that was never closed, with
			// its data unfinished: an exception there would end the program.
			MethodInfo finalize = typeof(object).GetMethod("Finalize", BindingFlags.NonPublic | BindingFlags.Instance);
			// Input is compressed but never finished, so the native stream stays open.
			ZlibCompressionManager compression = new ZlibCompressionManager();
			compression.AddInput(Sample(), 0, 1000);
			compression.Compress();
			// Invoked as the finalizer thread would; an exception would reach the test wrapped in
			// TargetInvocationException.
			finalize.Invoke(compression, null);
			finalize.Invoke(new ZlibDecompressionManager(), null);

			// a manager disposed twice releases its buffers once
			ZlibDecompressionManager twice = new ZlibDecompressionManager();
			twice.Dispose();
			// The second call must not throw.
			twice.Dispose();
		}
	}
}
