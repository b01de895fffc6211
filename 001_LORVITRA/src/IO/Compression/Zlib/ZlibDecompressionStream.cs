using System;
using System.IO;

namespace LORVITRA.IO.Compression.Zlib
{
	/// <summary>
	/// Summary description for ZlibDecompressionStream.
	/// </summary>
	public class ZlibDecompressionStream : Stream
	{
		/// <summary>
		/// Same structure as ZlibCompressionStream, but backed by a ZlibDecompressionManager; read
		/// mode inflates data from the inner stream.
		/// </summary>
		private Stream _InnerStream = null;
		private ZlibStreamMode _Mode;
		private ZlibDecompressionManager _Manager = null;
		private long _Position;

		#region Constructors / Destructors
		/// <summary>
		/// Initializes a new instance of the ZlibDecompressionStream.
		/// </summary>
		public ZlibDecompressionStream(Stream innerStream, ZlibStreamMode mode, int inputBufferSize, int outputBufferSize, bool readHeader)
		{
			// Ensure arguments are not null
			if (innerStream == null)
				throw new ArgumentNullException("innerStream");

			// Ensure buffer sizes are at least 256 bytes
			if (inputBufferSize < 256)
				throw new ArgumentOutOfRangeException("inputBufferSize");
			// Both buffers must hold at least 256 bytes; smaller sizes are rejected before native
			// zlib state is created.
			if (outputBufferSize < 256)
				throw new ArgumentOutOfRangeException("outputBufferSize");

			_InnerStream = innerStream;
			// readHeader picks between zlib-wrapped and raw deflate input; see
			// ZlibDecompressionManager.
			_Manager = new ZlibDecompressionManager(inputBufferSize, outputBufferSize, readHeader);
			_Mode = mode;
			_Position = 0;
		}

		/// <summary>
		/// Initializes a new instance of the ZlibDecompressionStream.
		/// </summary>
		public ZlibDecompressionStream(Stream innerStream, ZlibStreamMode mode, int inputBufferSize, int outputBufferSize) : 
			this(innerStream, mode, inputBufferSize, outputBufferSize, true) 
		{}

		/// <summary>
		/// Initializes a new instance of the ZlibDecompressionStream class with defaults applied 
		/// except for the stream mode.
		/// </summary>
		public ZlibDecompressionStream(Stream innerStream, ZlibStreamMode mode) : 
			this(innerStream, mode, 32768, 32768, true) 
		{}

		/// <summary>
		/// Initializes a new instance of the ZlibDecompressionStream class with defaults applied.
		/// </summary>
		public ZlibDecompressionStream(Stream innerStream) : 
			this(innerStream, ZlibStreamMode.Read, 32768, 32768, true) 
		{}
		#endregion

		#region Stream Properties

		/// <summary>
		/// When overridden in a derived class, gets a value indicating whether the current stream supports reading.
		/// For the ZlibDecompressionStream, this class says it only supports reading if the mode is Read.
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
		/// For the ZlibDecompressionStream, this class says it only supports writing if the mode is Write.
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
		/// For the ZlibDecompressionStream, this class always returns false.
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
		/// For the ZlibDecompressionStream, Length is not supported and throws NotSupportedException.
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
		/// For the ZlibDecompressionStream, this will keep the read or write position for the inner stream.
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
			// Fills the caller's buffer with inflated data, stopping when the manager reports the
			// stream finished or yields no output.
			int result = 0;
			bool atEnd = false;
			while (count > 0 && !atEnd)
			{
				// Keep providing output until count is zero
				if (!_Manager.HasInput)
				{
					// A zero-length read from the inner stream adds no input, which sends the loop
					// into the flush branch below.
					byte[] inputBuffer = new byte[_Manager.InputBufferSize];
					int readLength = _InnerStream.Read(inputBuffer, 0, inputBuffer.Length);	// Read data from inner stream
					if (readLength > 0)
						_Manager.AddInput(inputBuffer, 0, readLength);							// Copy data to _Manager
				}

				// Pending input is processed first; Flush only runs once the inner stream is
				// drained, to detect the end of the zlib stream.
				if (_Manager.HasInput)													// check if we have data to process
					_Manager.Decompress();												// Process buffers
				else
				{
					// No data to process.  See if there is any data left to read
					bool finished = _Manager.Flush();									// Attempt to flush remaining data
					if (finished)														// Check if the zip stream is finished
						atEnd = true;
				}
				
				if (_Manager.HasOutput)													// Check if we have output
				{
					// Output is capped at count so the copy never overruns the caller's buffer.
					byte[] outputBuffer = _Manager.GetOutput(count);					// get all the output data
					// Breaking on empty output keeps the loop from spinning when inflate has
					// nothing to return.
					if (outputBuffer.Length == 0)										// Check if we got any output
						break;															// No output available

					Array.Copy(outputBuffer, 0, buffer, offset, outputBuffer.Length);	// Copy data to buffer
					result += outputBuffer.Length;										// Keep track of returned length
					count -= outputBuffer.Length;										// Keep track of amount left
					offset += outputBuffer.Length;										// Keep track of offset
					// Position counts decompressed bytes returned, not bytes read from the inner
					// stream.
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
			// Input is only added after the previous chunk is consumed, so writes are fed in
			// slices of at most InputBufferSize bytes.
			while (count > 0)
			{
				if (!_Manager.HasInput)
				{
					int bytesToAdd = Math.Min(count, _Manager.InputBufferSize);	// Get a maximum amount of bytes to read.
					int writtenlength = _Manager.AddInput(buffer, offset, bytesToAdd);
					// A short AddInput would lose bytes, so it is treated as an I/O failure.
					if (writtenlength < bytesToAdd)
						throw new IOException("Unable to complete write to decompression buffers");

					offset += bytesToAdd;
					count -= bytesToAdd;
					_Position += bytesToAdd;
				}
				_Manager.Decompress();										// Decompress the input buffer
				// Output is drained after every step so inflate always has output space for the
				// next call.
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
				// Keeps writing output batches until the manager reports all remaining data
				// flushed.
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
			// An offset equal to buffer.Length is rejected even for a zero count.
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
		/// For the ZlibDecompressionStream, this method is not supported and will throw NotSupportedException.
		/// </summary>
		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException(this.GetType().Name + " does not support Seek");
		}

		/// <summary>
		/// When overridden in a derived class, sets the length of the current stream.
		/// For the ZlibDecompressionStream, this method is not supported and will throw NotSupportedException.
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
			// Close runs once; the manager is nulled after disposal so repeated calls are no-ops.
			if (_Manager != null)
			{
				// Flushing precedes Dispose because the native inflate state is ended on disposal.
				Flush();

				_Manager.Dispose();
				_Manager = null;
			}
		}
		#endregion
	}
}
