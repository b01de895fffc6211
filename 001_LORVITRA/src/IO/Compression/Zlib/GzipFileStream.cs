using System;
using System.IO;

using LORVITRA.Exceptions;

namespace LORVITRA.IO.Compression.Zlib
{
	using LORVITRA.Interop;

	/// <summary>
	///		Class for providing streaming access to Gzip (tho not very well at the moment)
	/// </summary>
	public class GzipFileStream : Stream
	{
		/// <summary>
		/// Holds the native handle from gzopen. It is IntPtr.Zero once the stream has been closed.
		/// </summary>
		private IntPtr			_GzipFile;
		private bool			_WriteMode;

		/// <summary>
		///		Initializes a <see cref="GzipFileStream"/> from a file for writing only
		/// </summary>
		public GzipFileStream(string path, ZlibCompressionLevel compressionLevel)
		{
			string		mode;

			// The mode is "wb" plus one level digit. Default is written as "wb9". Every other
			// listed level appends its own integer value, which gzopen reads as the compression
			// level.
			mode = "wb";
			switch (compressionLevel)
			{
				case ZlibCompressionLevel.Default:
					mode += "9";
					break;
				case ZlibCompressionLevel.None:
				case ZlibCompressionLevel.Fastest:
				case ZlibCompressionLevel.Level2:
				case ZlibCompressionLevel.Level3:
				case ZlibCompressionLevel.Level4:
				case ZlibCompressionLevel.Level5:
				case ZlibCompressionLevel.Level6:
				case ZlibCompressionLevel.Level7:
				case ZlibCompressionLevel.Level8:
				case ZlibCompressionLevel.Level9:
					mode += ((int)compressionLevel).ToString();
					break;
				default:
					// Any value outside the listed members throws before any file is opened.
					throw new SwitchFallthroughException("Don't know how to handle " + typeof(ZlibCompressionLevel).Name + "." + compressionLevel.ToString());
			}
			_GzipFile = Zlib.gzopen(path, mode);
			// gzopen returns a null handle both when the file cannot be opened and when buffers
			// cannot be allocated, so one message covers both cases.
			if (_GzipFile == IntPtr.Zero)
				throw new IOException("Unable to open file, or insufficient memory to allocate compression buffers");
			_WriteMode = true;
		}

		/// <summary>
		///		Initializes a <see cref="GzipFileStream"/> from a file for reading only
		/// </summary>
		public GzipFileStream(string path)
		{
			_GzipFile = Zlib.gzopen(path, "rb");
			if (_GzipFile == IntPtr.Zero && _GzipFile == IntPtr.Zero)
				throw new IOException("Unable to open file, or insufficient memory to allocate decompression buffers");
			_WriteMode = false;
		}

		/// <summary>
		///		Finalizer
		/// </summary>
		~GzipFileStream()
		{
			// Releases the native handle when Close was never called. In write mode, Close also
			// flushes first.
			if (_GzipFile != IntPtr.Zero)
				this.Close();
		}

		/// <summary>
		///		Closes the stream and flushes any output
		/// </summary>
		public override void Close()
		{
			int	result;

			if (_GzipFile != IntPtr.Zero)
			{
				// Pending compressed data is flushed before gzclose, and only in write mode.
				if (_WriteMode)
					this.Flush();
				result = Zlib.gzclose(_GzipFile);
				ZlibReturnCodeHelper.HandleReturnCode("gzclose", result);
				// Clearing the handle makes later Close calls and the finalizer do nothing.
				_GzipFile = IntPtr.Zero;
			}
		}

		/// <summary>
		///		Flushes the stream - i.e. forces all unwritten compressed data to be output
		/// </summary>
		public override void Flush()
		{
			int	result;

			// Z_FULL_FLUSH forces all pending output to be written
			result = Zlib.gzflush(_GzipFile, (int) ZlibFlushMode.FullFlush);
			ZlibReturnCodeHelper.HandleReturnCode("gzflush", result);
		}

		/// <summary>
		///		Reads up to <paramref name="count"/> uncompressed bytes from compressed stream
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			int		bytesRead;

			if (buffer == null)
				throw new ArgumentNullException("buffer");
			if (offset < 0 || offset >= buffer.Length)
				throw new ArgumentOutOfRangeException("offset");
			if (count < 0 || offset + count > buffer.Length)
				throw new ArgumentOutOfRangeException("count");
			if (count == 0)	// Just to be safe - perhaps gzread fails or somesuch?
				return 0;

			// gzread writes from the start of the array it is given. A nonzero offset therefore
			// reads into a temporary array of count bytes and then copies the result in. Example:
			// offset 10 and count 100 read into a 100-byte array, and the bytes read are copied to
			// buffer[10] onward.
			if (offset == 0)
			{
				bytesRead = Zlib.gzread(_GzipFile, buffer, (uint) count);
				if (bytesRead < 0)
				{
					ZlibReturnCodeHelper.HandleReturnCode("gzread", bytesRead);	// Indirectly throws exception
					return -1;
				}
			}
			else
			{
				byte[]		dummy;

				dummy = new byte[count];
				bytesRead = this.Read(dummy, 0, count);
				if (bytesRead > 0)
					Array.Copy(dummy, 0, buffer, offset, bytesRead);
			}
			return bytesRead;
		}

		/// <summary>
		///		Writes at most <paramref name="count"/> bytes to the stream
		/// </summary>
		public override void Write(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			if (offset < 0 || offset >= buffer.Length)
				throw new ArgumentOutOfRangeException("offset");
			if (count < 0 || offset + count > buffer.Length)
				throw new ArgumentOutOfRangeException("count");

			if (count > 0)
			{
				// Writing works the same way: a nonzero offset copies the slice to a new array,
				// which is then written from offset 0.
				if (offset == 0)
				{
					int result;
					
					result = Zlib.gzwrite(_GzipFile, buffer, (uint) count);
					if (result == 0)
						throw new IOException("gzwrite failed to write data");
					if (result < 0)
					{
						ZlibReturnCodeHelper.HandleReturnCode("gzwrite", result);
						return;
					}
				}
				else
				{
					byte[]	data;

					data = new byte[count];
					Array.Copy(buffer, offset, data, 0, count);
					this.Write(data, 0, count);
				}
			}
		}

		/// <summary>
		///		Seeks the stream to position from origin
		/// </summary>
		public override long Seek(long offset, SeekOrigin origin)
		{
			int		whence;
			int		position;

			whence = 0;
			switch (origin)
			{
				case SeekOrigin.Begin:
					whence = Zlib.SEEK_SET;
					break;
				case SeekOrigin.Current:
					whence = Zlib.SEEK_CUR;
					break;
				case SeekOrigin.End:
					offset += this.Length;
					whence = Zlib.SEEK_SET;
					break;
				default:
					throw new SwitchFallthroughException("Don't know how to handle " + typeof(SeekOrigin).Name + "." + origin.ToString());
			}
			position = Zlib.gzseek(_GzipFile, (int) offset, whence);
			if (position < 0)
			{
				ZlibReturnCodeHelper.HandleReturnCode("gzseek", position);	// Indirectly throws an exception
				return -1;
			}
			return position;
		}

		/// <summary>
		///		Does not return, throws <see cref="NotSupportedException"/>
		/// </summary>
		public override void SetLength(long value)
		{
			throw new NotSupportedException("SetLength not supported on GzipFileStream");
		}

		/// <summary>
		///		Returns true if the instance was opened in reading mode, false otherwise
		/// </summary>
		public override bool CanRead
		{
			get { return !_WriteMode; }
		}

		/// <summary>
		///		Returns true if the instance was opened in writing mode, false otherwise
		/// </summary>
		public override bool CanWrite
		{
			get { return _WriteMode; }
		}

		/// <summary>
		///		Returns true if the instance was opened in reading mode, false otherwise
		/// </summary>
		public override bool CanSeek
		{
			// Seeking is offered only in read mode.
			get { return CanRead; }
		}

		/// <summary>
		///		Returns current compressed length when in write mode, actual length otherwise
		/// </summary>
		public override long Length
		{
			get
			{
				long	position;
				long	length;
				byte[]	chunk;
				int		bytesRead;

				// In write mode the length is the current gztell position. In read mode the
				// position is saved, the stream is read to its end, and the position is
				// restored.
				if (_WriteMode)
					return this.Position;
				position = this.Position;
				length = position;
				chunk = new byte[4096];
				while ((bytesRead = this.Read(chunk, 0, chunk.Length)) > 0)
					length += bytesRead;
				this.Position = position;
				return length;
			}
		}

		/// <summary>
		///		Gets or sets the compressed stream position - probably very slow if writing and decreasing the position
		/// </summary>
		public override long Position
		{
			get { return Zlib.gztell(_GzipFile); }
			set { this.Seek(value, SeekOrigin.Begin); }
		}
	}
}
