/*
 * Static entry points that copy a whole stream through zlib. Compress wraps the destination in a
 * write-mode ZlibCompressionStream and pushes the source into it. Decompress wraps the source in a
 * read-mode ZlibDecompressionStream and pulls from it into the destination. Both use 32768-byte
 * buffers and return the count reported by StreamUtils.Copy.
 */
using System;
using System.IO;

namespace LORVITRA.IO.Compression.Zlib
{
	/// <summary>
	/// Summary description for ZlibHelper.
	/// </summary>
    public sealed class ZlibHelper
    {
		/// <summary>
		/// The private constructor keeps the class from being instantiated, since every member is
		/// static.
		/// </summary>
		private ZlibHelper() 
		{}

		/// <summary>
		/// Compress Stream
		/// </summary>
		public static long Compress(Stream source, Stream destination, ZlibCompressionLevel compressionLevel, bool writeHeader)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			if (destination == null)
				throw new ArgumentNullException("destination");

			// Disposing the stream at the end of the using block runs its Close, which flushes the
			// remaining compressed bytes into destination; destination itself is left open by that
			// Close.
			using(ZlibCompressionStream compressionStream = new ZlibCompressionStream(destination, ZlibStreamMode.Write, 32768, 32768, compressionLevel, writeHeader))
			{
				return StreamUtils.Copy(source, compressionStream, StreamCopyMethod.CompleteSource);
			}
		}
		
		/// <summary>
		/// Compress Stream
		/// </summary>
		public static long Compress(Stream source, Stream destination, ZlibCompressionLevel compressionLevel)
		{
			return Compress(source, destination, compressionLevel, true);
		}

		/// <summary>
		/// Compress Stream
		/// </summary>
		public static long Compress(Stream source, Stream destination)
		{
			return Compress(source, destination, ZlibCompressionLevel.Level9);
		}

		/// <summary>
		/// Decompress Stream
		/// </summary>
		public static long Decompress(Stream source, Stream destination, bool readHeader)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			if (destination == null)
				throw new ArgumentNullException("destination");

			using(ZlibDecompressionStream decompressionStream = new ZlibDecompressionStream(source, ZlibStreamMode.Read, 32768, 32768, readHeader))
			{
				return StreamUtils.Copy(decompressionStream, destination, StreamCopyMethod.RestOfStream);
			}
		}

		/// <summary>
		/// Decompress Stream
		/// </summary>
		public static long Decompress(Stream source, Stream destination)
		{
			return Decompress(source, destination, true);
		}
    }
}
