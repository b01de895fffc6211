using System;
using System.IO;

namespace LORVITRA.IO.Compression.Zlib
{
	/// <summary>
	/// Summary description for ZlibCompressionStream.
	/// High-level interface to the zlib file compression code
	/// </summary>
	public class ZlibCompressionStream : Stream
	{
		/// <summary>
		/// Wraps a caller-supplied stream and runs every byte through a ZlibCompressionManager; the
		/// mode fixes once whether this instance reads or writes.
		/// </summary>
		private Stream _InnerStream = null;
		private ZlibStreamMode _Mode;
		private ZlibCompressionManager _Manager = null;
		private long _Position;

		#region Constructors / Destructors
		/// <summary>
		/// Initializes a new instance of the ZlibCompressionStream.
		/// </summary>
		public ZlibCompressionStream(Stream innerStream, ZlibStreamMode mode, int inputBufferSize, int outputBufferSize, ZlibCompressionLevel compressionLevel, bool writeHeader)
		{
			// Ensure arguments are not null
			if (innerStream == null)
				throw new ArgumentNullException("innerStream");

			// Ensure buffer sizes are at least 256 bytes
			if (inputBufferSize < 256)
				throw new ArgumentOutOfRangeException("inputBufferSize");
			// Both buffers must hold at least 256 bytes; smaller sizes are rejected before any
			// native zlib state is created.
			if (outputBufferSize < 256)
				throw new ArgumentOutOfRangeException("outputBufferSize");

			_InnerStream = innerStream;
			// The manager is created before the mode is stored, so a failing native init leaves no
			// half-built stream behind.
			_Manager = new ZlibCompressionManager(inputBufferSize, outputBufferSize, compressionLevel, writeHeader);
			_Mode = mode;
			_Position = 0;
		}

		/// <summary>
		/// Initializes a new instance of the ZlibCompressionStream class, writing a zlib header.
		/// </summary>
		public ZlibCompressionStream(Stream innerStream, ZlibStreamMode mode, int inputBufferSize, int outputBufferSize, ZlibCompressionLevel compressionLevel) : 
			this(innerStream, mode, inputBufferSize, outputBufferSize, compressionLevel, true) 
		{}

		/// <summary>
		/// Initializes a new instance of the ZlibCompressionStream class with the default
		/// zlib compression level.
		/// </summary>
		public ZlibCompressionStream(Stream innerStream, ZlibStreamMode mode, int inputBufferSize, int outputBufferSize) : 
			this(innerStream, mode, inputBufferSize, outputBufferSize, ZlibCompressionLevel.Level9, true) 
		{}

		/// <summary>
		/// Initializes a new instance of the ZlibCompressionStream class with defaults applied 
		/// except for the stream mode.
		/// </summary>
		public ZlibCompressionStream(Stream innerStream, ZlibStreamMode mode) : 
			this(innerStream, mode, 32768, 32768, ZlibCompressionLevel.Level9, true) 
		{}

		/// <summary>
		/// Initializes a new instance of the ZlibCompressionStream class with defaults applied.
		/// </summary>
		public ZlibCompressionStream(Stream innerStream) : 
			this(innerStream, ZlibStreamMode.Write, 32768, 32768, ZlibCompressionLevel.Level9, true) 
		{}

		/// <summary>
		/// Initializes a new instance of the ZlibCompressionStream class with defaults applied 
		/// except for the zlib compression level.
		/// </summary>
		public ZlibCompressionStream(Stream innerStream, ZlibCompressionLevel compressionLevel) : 
			this(innerStream, ZlibStreamMode.Write, 32768, 32768, compressionLevel, true) 
		{}
		#endregion

		#region Stream Properties

		/// <summary>
		/// When overridden in a derived class, gets a value indicating whether the current stream supports reading.
		/// For the ZlibCompressionStream, this class is says it only supports reading if the mode is Read.
		/// </summary>
		public override bool CanRead
		{
			get
			{
				return (_Mode == ZlibStreamMode.Read);
			}
		}	
	
		/// <summary>
		/// When overridden in a derived class, gets a value indicating whether the current stream supports writing.
		/// For the ZlibCompressionStream, this class says it only supports writing if the mode is Write.
		/// </summary>
		public override bool CanWrite
		{
			get
			{
				return (_Mode == ZlibStreamMode.Write);
			}
		}

		/// <summary>
		/// When overridden in a derived class, gets a value indicating whether the current stream supports seeking.
		/// For the ZlibCompressionStream, this class always returns false.
		/// </summary>
		public override bool CanSeek
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// When overridden in a derived class, gets the length in bytes of the stream.
		/// For the ZlibCompressionStream, Length is not supported and throws NotSupportedException.
		/// </summary>
		public override long Length
		{
			get
			{
				throw new NotSupportedException(this.GetType().Name + " does not support Length");
			}
		}

		/// <summary>
		/// When overridden in a derived class, gets or sets the position within the current stream.
		/// For the ZlibCompressionStream, this will keep the read or write position for the inner stream.
		/// </summary>
		public override long Position
		{
			get
			{
				return _Position;
			}
			set
			{
				throw new NotSupportedException(this.GetType().Name + " does not support setting the Position");
			}
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// Internal helper function to read the stream.
		/// </summary>
		private int InternalRead(byte[] buffer, int offset, int count)
		{
			// Fills the caller's buffer from compressed output; ends early when the manager
			// reports the stream finished or no output comes back.
			int result = 0;
			bool atEnd = false;
			while (count > 0 && !atEnd)
			{
				// Keep providing output until count is zero
				if (!_Manager.HasInput)
				{
					// A fresh buffer is allocated per refill; a zero-length read from the inner
					// stream adds nothing, which pushes the loop into the flush branch.
					byte[] inputBuffer = new byte[_Manager.InputBufferSize];
					int readLength = _InnerStream.Read(inputBuffer, 0, inputBuffer.Length);	// Read data from inner stream
					if (readLength > 0)
						_Manager.AddInput(inputBuffer, 0, readLength);							// Copy data to ZlibManager
				}

				// While input is pending it is processed first; only when the inner stream is
				// drained does Flush decide whether the zlib stream is done.
				if (_Manager.HasInput)													// check if we have data to process
					_Manager.Compress();												// Process buffers
				else
				{
					// No data to process.  See if there is any data left to read
					bool finished = _Manager.Flush();									// Attempt to flush remaining data
					if (finished)														// Check if the zip stream is finished
						atEnd = true;
				}
				
				if (_Manager.HasOutput)													// Check if we have output
				{
					// Output is capped at count so the copy below never overruns the caller's
					// buffer.
					byte[] outputBuffer = _Manager.GetOutput(count);					// get all the output data
					// An empty result here breaks the loop instead of spinning when zlib has
					// nothing more to give.
					if (outputBuffer.Length == 0)										// Check if we got any output
						break;															// No output available

					Array.Copy(outputBuffer, 0, buffer, offset, outputBuffer.Length);	// Copy data to buffer
					result += outputBuffer.Length;										// Keep track of returned length
					count -= outputBuffer.Length;										// Keep track of amount left
					offset += outputBuffer.Length;										// Keep track of offset
					// Position counts bytes handed to the caller, not bytes consumed from the
					// inner stream.
					_Position += outputBuffer.Length;									// Track position
				}
			}

			return result;
		}

		/// <summary>
		/// Internal helper function to write the stream.
		/// </summary>
		private void InternalWrite(byte[] buffer, int offset, int count)
		{
			// New input is only added once the previous chunk is consumed, so a large write is fed
			// in slices of at most InputBufferSize bytes.
			while (count > 0)
			{
				if (!_Manager.HasInput)
				{
					int bytesToAdd = Math.Min(count, _Manager.InputBufferSize);	// Get a maximum amount of bytes to read.
					int writtenlength = _Manager.AddInput(buffer, offset, bytesToAdd);
					// A short AddInput means the manager could not take the slice; throwing avoids
					// silently dropping bytes.
					if (writtenlength < bytesToAdd)
						throw new IOException("Unable to complete write to compression buffers");

					offset += bytesToAdd;
					count -= bytesToAdd;
					// In write mode Position counts uncompressed bytes accepted, not bytes written
					// to the inner stream.
					_Position += bytesToAdd;
				}
				_Manager.Compress();										// Compress the input buffer
				// Output is drained after every step so the manager's output buffer has room for
				// the next call.
				InternalFlush();											// Write any data to inner stream
			}
		}


		/// <summary>
		/// Internal helper function to flush unwritten data to the inner stream.
		/// </summary>
		private void InternalFlush()
		{
			if (_Manager.HasOutput)
			{
				byte[] buffer = _Manager.GetOutput();						// Get all output
				if (buffer.Length > 0)
					_InnerStream.Write(buffer, 0, buffer.Length);			// Write output to inner stream
			}
		}
		#endregion
		
		#region Stream Methods
		/// <summary>
		/// When overridden in a derived class, clears all buffers for this stream and causes any buffered data to be written to the underlying device.
		/// This function is only supported if mode is Write
		/// </summary>
		public override void Flush()
		{
			if (_Mode == ZlibStreamMode.Write)
			{
				// Loops until the manager reports all buffered data emitted, writing each batch to
				// the inner stream in between.
				while (!_Manager.Flush())									// Attempt to flush remaining data
					InternalFlush();										// Write any remaining data
			}
		}
		
		/// <summary>
		/// When overridden in a derived class, reads a sequence of bytes from the current stream and advances the position within the stream by the number of bytes read.
		/// This function is only supported if mode is Read
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			// An offset equal to buffer.Length is rejected even when count is zero.
			if (offset < 0 || offset >= buffer.Length)
				throw new ArgumentOutOfRangeException("offset");
			if (count < 0 || offset + count > buffer.Length)
				throw new ArgumentOutOfRangeException("count");
		
			if (_Mode == ZlibStreamMode.Read)
				return InternalRead(buffer, offset, count);
			else
				throw new NotSupportedException("This " + this.GetType().Name + " has been opened for writing, cannot read from this stream");
		}

		/// <summary>
		/// When overridden in a derived class, writes a sequence of bytes from the current stream and advances the position within the stream by the number of bytes written.
		/// This function is only supported if mode is Write
		/// </summary>
		public override void Write(byte[] buffer, int offset, int count)
		{
			if (_Mode == ZlibStreamMode.Write)
				InternalWrite(buffer, offset, count);
			else
				throw new NotSupportedException("This " + this.GetType().Name + " has been opened for reading, cannot write to this stream");
		}

		/// <summary>
		/// When overridden in a derived class, sets the position within the current stream.
		/// For the ZlibCompressionStream, this method is not supported and will throw NotSupportedException.
		/// </summary>
		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException(this.GetType().Name + " does not support Seek");
		}

		/// <summary>
		/// When overridden in a derived class, sets the length of the current stream.
		/// For the ZlibCompressionStream, this method is not supported and will throw NotSupportedException.
		/// </summary>
		public override void SetLength(long value)
		{
			throw new NotSupportedException(this.GetType().Name + " does not support SetLength");
		}

		/// <summary>
		/// Closes the current stream and releases any resources (such as file handles) associated with the current stream.
		/// </summary>
		public override void Close()
		{
			// Close is idempotent: the manager is nulled after disposal, so a second call does
			// nothing.
			if (_Manager != null)
			{
				// Flush must run before Dispose so trailing compressed data reaches the inner
				// stream while native state still exists.
				Flush();

				_Manager.Dispose();
				_Manager = null;
			}
		}
		#endregion
	}
}
