using System;
using System.IO;

namespace LORVITRA.IO {
	/// <summary>
	/// This class contains some static helper methods for streams
	/// </summary>
	public sealed class StreamUtils {
		private StreamUtils() {
		}



		// STATIC METHODS
		private static long InternalStreamCopyAll(Stream source, Stream destination) {
			if (source == null) {
				throw new ArgumentNullException("source");
			}

			if (destination == null) {
				throw new ArgumentNullException("destination");
			}

			source.Position = 0;

			return InternalStreamCopyRest(source, destination);
		}

		/// <summary>
		/// Copies from the current position until Read returns 0, so the source length does not
		/// need to be known. An exhausted source gives 0.
		/// </summary>
		private static long InternalStreamCopyRest(Stream source, Stream destination) {
			if (source == null) {
				throw new ArgumentNullException("source");
			}

			if (destination == null) {
				throw new ArgumentNullException("destination");
			}

			// Fixed 32 KB chunks keep memory use independent of the stream size.
			byte[] readBuffer = new byte[32768];
			long totalBytesWritten = 0;
			int bytesRead = 0;
			do {
				bytesRead = source.Read(readBuffer, 0, readBuffer.Length);
				if (bytesRead > 0) {
					destination.Write(readBuffer, 0, bytesRead);
					totalBytesWritten += bytesRead;
				}
			} while (bytesRead > 0);

			return totalBytesWritten;
		}

		/// <summary>
		/// This method copies a number of bytes from the source stream to the destination stream.
		/// </summary>
		/// <param name="source">The source stream</param>
		/// <param name="numberOfBytes">The number of bytes to copy</param>
		/// <param name="destination">The destination stream</param>
		private static long InternalStreamCopy(Stream source, long numberOfBytes, Stream destination) {
			if (source == null) {
				throw new ArgumentNullException("source");
			}

			if (destination == null) {
				throw new ArgumentNullException("destination");
			}

			// This is checked up front, so a request beyond the source end fails before anything
			// is written.
			if (numberOfBytes < 0 || numberOfBytes > (source.Length - source.Position)) {
				throw new ArgumentOutOfRangeException("numberOfBytes");
			}

			byte[] readBuffer = new byte[32768];

			long totalBytesWritten = 0;

			while (numberOfBytes > 0) {
				// Chunks are at most the buffer size. Copying 70000 bytes reads 32768, then 32768,
				// then 4464.
				int bytesToRead = (int)Math.Min(numberOfBytes, readBuffer.Length);

				int bytesRead = source.Read(readBuffer, 0, bytesToRead);

				// A short read is not retried. Chunks read before it have already been written to
				// the destination when this throws.
				if (bytesRead != bytesToRead) {
					throw new IOException("Unable to complete read operation from source stream in StreamUtils.Copy(Stream,Int32,Stream");
				}

				destination.Write(readBuffer, 0, bytesToRead);

				totalBytesWritten += bytesToRead;
				numberOfBytes -= bytesToRead;
			}

			return totalBytesWritten;
		}

		public static long Copy(Stream source, Stream destination, StreamCopyMethod copyMethod) {
			switch (copyMethod) {
				case StreamCopyMethod.CompleteSource:
					return InternalStreamCopyAll(source, destination);
				case StreamCopyMethod.RestOfStream:
					return InternalStreamCopyRest(source, destination);
				default:
					throw new InvalidOperationException("Internal error, unknown StreamCopyMethod passed to Copy(Stream,Stream,StreamCopyMethod): " + copyMethod.ToString());
			}
		}

		/// <summary>
		/// The default copy rewinds the source.
		/// </summary>
		public static long Copy(Stream source, Stream destination) {
			return Copy(source, destination, StreamCopyMethod.CompleteSource);
		}

		public static long Copy(Stream source, long numberOfBytes, Stream destination) {
			return InternalStreamCopy(source, numberOfBytes, destination);
		}

		/// <summary>
		/// This method reads all bytes from an input stream and places the result in <paramref name="buffer" />, which
		/// needs to be large enough to contain all bytes.
		/// </summary>
		/// <param name="stream">The source stream</param>
		/// <param name="buffer">The destination for the data read from the stream</param>
		/// <exception cref="System.IO.IOException">Thrown if the requested number of bytes could not be read</exception>
		public static void Read(Stream stream, byte[] buffer) {
			if (stream == null) {
				throw new ArgumentNullException("stream");
			}

			if (buffer == null) {
				throw new ArgumentNullException("buffer");
			}

			// An empty buffer would fail the offset check below (offset 0 >= length 0), so it is
			// skipped and nothing is read.
			if (buffer.Length > 0) {
				Read(stream, buffer, 0, buffer.Length);
			}
		}

		/// <summary>
		/// This method reads all bytes specified from an input stream and places the result in <paramref name="buffer" />, which
		/// needs to be large enough to contain all bytes.
		/// </summary>
		/// <param name="stream">The source stream</param>
		/// <param name="buffer">The destination for the data read from the stream</param>
		/// <param name="offset">Read offset in the buffer</param>
		/// <param name="count">The number of bytes to read</param>
		/// <exception cref="System.IO.IOException">Thrown if the requested number of bytes could not be read</exception>
		public static void Read(Stream stream, byte[] buffer, int offset, int count) {
			if (stream == null) {
				throw new ArgumentNullException("stream");
			}

			if (buffer == null) {
				throw new ArgumentNullException("buffer");
			}

			// The offset must point inside the buffer, so an empty buffer is always rejected here.
			if (offset < 0 || offset >= buffer.Length) {
				throw new ArgumentOutOfRangeException("index");
			}

			if (count < 0 || (offset + count) > buffer.Length) {
				throw new ArgumentOutOfRangeException("count");
			}

			if (count > 0) {
				// Remembered so that a failed read on a seekable stream leaves the stream where it
				// started.
				long initialPosition = stream.Position;

				// A single Read call must deliver all count bytes. Any shorter result counts as a
				// failure.
				int bytesRead = stream.Read(buffer, offset, count);

				if (bytesRead < count) {
					if (stream.CanSeek) {
						stream.Position = initialPosition;
					}

					throw new IOException("Unable to complete read, attempted to read " + count.ToString() + " bytes, only got " + bytesRead.ToString());
				}
			}
		}

		/// <summary>
		/// This method reads all bytes specified from an input stream and places the result in an array.
		/// </summary>
		/// <param name="stream">The source stream</param>
		/// <param name="count">The number of bytes to read</param>
		/// <exception cref="System.IO.IOException">Thrown if the requested number of bytes could not be read</exception>
		public static byte[] Read(Stream stream, int count) {
			if (stream == null) {
				throw new ArgumentNullException("stream");
			}

			if (count < 0) {
				throw new ArgumentOutOfRangeException("count");
			}

			// A count of 0 gives an empty array, which Read(Stream, byte[]) returns without
			// reading.
			byte[] result = new byte[count];

			Read(stream, result);

			return result;
		}
	}
}
