using System;
using System.Runtime.InteropServices;

namespace LORVITRA.IO.Compression.Zlib
{
	using LORVITRA.Interop;

	/// <summary>
	///		Class doing handling the bookkeeping needed for working with the zlib
	///		library. In general you'd treat an instance of this class as a queuing buffer,
	///		where data that it handles comes in through the <see cref="AddInput"/> method
	///		and is extracted through the <see cref="GetOutput()"/> method.
	///		For this to work, buffers are needed to buffer input and output, the
	///		<see cref="ZlibManager(int, int)"/> constructor defines their sizes.
	/// </summary>
	public class ZlibManager : IDisposable
	{
		/// <summary>
		///		The default buffer size
		/// </summary>
		public const int DefaultBufferSize = 32768;

		/// <summary>
		/// Both buffers stay pinned for the life of the instance because z_stream holds raw
		/// addresses into them, and native zlib reads and writes through those addresses.
		/// </summary>
		private byte[]								_InputBuffer;
		private GCHandle							_InputBufferPin;
		private byte[]								_OutputBuffer;
		private GCHandle							_OutputBufferPin;

		private int									_InputBufferSize;
		private int									_OutputBufferSize;
		/// <summary>
		///		z_stream based on data handled by this instance; zlib refuses a z_stream that has
		///		moved, so it lives in a pinned one-element array
		/// </summary>
		private ZlibStructs.z_stream[]				_ZlibStreamBox = new ZlibStructs.z_stream[1];
		private GCHandle							_ZlibStreamPin;
		protected ref ZlibStructs.z_stream			_ZlibStream { get { return ref _ZlibStreamBox[0]; } }

		private bool								_Disposed = false;

		/// <summary>
		///		Initializes an instance of <see cref="ZlibManager"/>
		/// </summary>
		/// <param name="inputBufferSize">
		///		The input buffer size
		/// </param>
		/// <param name="outputBufferSize">
		///		The output buffer — for this to work right, the buffer must be twice the size of the inputBuffer.
		/// </param>
		protected ZlibManager(int inputBufferSize, int outputBufferSize)
		{
			// Each buffer must be at least 256 bytes.
			if (inputBufferSize < 256)
				throw new ArgumentOutOfRangeException("inputBufferSize");
			if (outputBufferSize < 256)
				throw new ArgumentOutOfRangeException("outputBufferSize");
			_InputBuffer = new byte[inputBufferSize];
			_OutputBuffer = new byte[outputBufferSize];
			// This pinning causes problems if we add a huge amount of gigantic buffers,
			// since the runtime can't run the GC to sanitize the memory. It'll still
			// work sufficiently for most hopefully (4Gb memheap + 100% virtual mem used)
			_InputBufferPin = GCHandle.Alloc(_InputBuffer, GCHandleType.Pinned);
			_OutputBufferPin = GCHandle.Alloc(_OutputBuffer, GCHandleType.Pinned);
			_ZlibStreamPin = GCHandle.Alloc(_ZlibStreamBox, GCHandleType.Pinned);
			_ZlibStream = new ZlibStructs.z_stream();
			// next_in and next_out start at the beginnings of the pinned buffers. avail_in stays 0
			// until AddInput is called, and avail_out covers the whole output buffer.
			_ZlibStream.next_in = _InputBufferPin.AddrOfPinnedObject();
			_ZlibStream.next_out = _OutputBufferPin.AddrOfPinnedObject();
			_ZlibStream.avail_out = (uint) _OutputBuffer.Length;
			_InputBufferSize = inputBufferSize;
			_OutputBufferSize = outputBufferSize;
		}

		/// <summary>
		///		Finalizes the instance
		/// </summary>
		~ZlibManager()
		{
			Dispose(false);
		}

		/// <summary>
		///		Releases resources used by this instance
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		///		Checks if this instance has been disposed - if so an <see cref="ObjectDisposedException"/> will be thrown
		/// </summary>
		protected virtual void CheckNotDisposed()
		{
			if (_Disposed)
				throw new ObjectDisposedException(GetType().Name);
        }

		/// <summary>
		///		Releases resources used by this instance
		/// </summary>
		/// <param name="disposing">
		///		<c>true</c> if the instance is currently being disposed - <c>false</c> otherwise (i.e. the instance is being finalized)
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
			lock (this)
			{
				_Disposed = true;
				if (_InputBufferPin.IsAllocated)
					_InputBufferPin.Free();
				if (_OutputBufferPin.IsAllocated)
					_OutputBufferPin.Free();
				if (_ZlibStreamPin.IsAllocated)
					_ZlibStreamPin.Free();
				// Freed handles are replaced by empty ones after release.
				_InputBufferPin = new GCHandle();
				_OutputBufferPin = new GCHandle();
			}
			// After an explicit Dispose the finalizer is suppressed, so Dispose(false) does not
			// run later.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		///		Adds data to the internal input buffer
		/// </summary>
		/// <returns>
		///		The number of bytes consumed from the input buffer
		/// </returns>
		public int AddInput(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			// The offset must be below buffer.Length, so an empty array throws even when count is
			// 0.
			if (offset < 0 || offset >= buffer.Length)
				throw new ArgumentOutOfRangeException("offset");
			if (count < 0 || offset + count > buffer.Length)
				throw new ArgumentOutOfRangeException("count");

			this.CheckNotDisposed();

			if (count == 0)
				return 0;
			// Input is taken only when the input buffer is not full. Otherwise nothing is copied
			// and 0 is returned.
			if (_ZlibStream.avail_in < _InputBuffer.Length)
			{
				IntPtr			bufferStart, dataStart;
				int				dataOffset, fillAmount;
				
				bufferStart = _InputBufferPin.AddrOfPinnedObject();
				dataStart = _ZlibStream.next_in;
				// Bytes zlib has not consumed yet start at next_in. They are moved to the front so
				// that the free space forms one run at the end. Example: a 256-byte buffer with 40
				// unread bytes at offset 200 moves them to 0..39, leaving room for up to 216 new
				// bytes from offset 40.
				if (bufferStart != dataStart)		// There's data in the end...
				{
					dataOffset = (int)(dataStart.ToInt64() - bufferStart.ToInt64());
					Array.Copy(_InputBuffer, dataOffset, _InputBuffer, 0, (int)_ZlibStream.avail_in);	// Move data to the beginning
					_ZlibStream.next_in = bufferStart;
				}
				// Returns how many bytes were taken. The caller must pass the rest again later.
				fillAmount = Math.Min(_InputBuffer.Length - (int) _ZlibStream.avail_in, count);
				Array.Copy(buffer, offset, _InputBuffer, (int) _ZlibStream.avail_in, fillAmount);
				// Done filling the front part - fix available and next_in
				_ZlibStream.next_in = _InputBufferPin.AddrOfPinnedObject();
				_ZlibStream.avail_in += (uint)fillAmount;
				return fillAmount;
			}
			return 0;
		}

		/// <summary>
		///		Gets decompressed output - buffer space in the output buffer placed before the
		///		output data is reset, if <paramref name="count"/> is specified only the amount specified
		///		is returned, if not all data in the buffer is returned
		/// </summary>
		/// <param name="count">
		///		The number of bytes (at the most) to retrieve, 0 signifies all available data should be retrieved
		/// </param>
		public byte[] GetOutput(int count)
		{
			int		avail;
			byte[]	data;

			if (count < 0)
				throw new ArgumentOutOfRangeException("count");

			// Pending output occupies the front of the output buffer, from 0 up to
			// OutputBufferSize minus avail_out.
			if (count == 0)
				count = _OutputBufferSize - (int) _ZlibStream.avail_out;
			if (count == 0)
				return new byte[0];

			avail = _OutputBufferSize - (int) _ZlibStream.avail_out;
			count = Math.Min(count, avail);
			// Taking everything resets next_out and avail_out to an empty buffer.
			if (count == avail)							// Don't need to optimize copying
			{
				data = new byte[count];
				Array.Copy(_OutputBuffer, 0, data, 0, count);					// Copy data into data
				_ZlibStream.next_out = _OutputBufferPin.AddrOfPinnedObject();	// Fix up output buffer start
				_ZlibStream.avail_out = (uint)_OutputBuffer.Length;				// Fix up output buffer available
			}
			else
			{
				data = new byte[count];
				Array.Copy(_OutputBuffer, 0, data, 0, count);		// Copy data into data
				// Untaken bytes move to the front, and zlib continues writing right after them.
				// Example: with size 256, 100 pending bytes and count 30, 30 bytes are returned,
				// 70 move to the front, next_out becomes start + 70 and avail_out becomes 186.
				avail -= count;										// Determine how much data should be moved back
				Array.Copy(_OutputBuffer, count, _OutputBuffer, 0, avail);	// Move data to the beginning
				_ZlibStream.next_out = (IntPtr)(_OutputBufferPin.AddrOfPinnedObject().ToInt64() + avail);
				_ZlibStream.avail_out = (uint) (_OutputBufferSize - avail);
			}
			return data;
		}
        
		/// <summary>
		///		Equivalent to <c>GetOutput(0)</c>
		/// </summary>
		public byte[] GetOutput()
		{
			return GetOutput(0);
		}
		
		/// <summary>
		///		Returns <c>true</c> if the internal input buffer has space left
		/// </summary>
		public bool CanAddInput
		{
			// The input buffer is full when avail_in equals its size.
			get { return _ZlibStream.avail_in < _InputBufferSize; }
		}

		/// <summary>
		///		Returns <c>true</c> if the internal input buffer contains data
		/// </summary>
		public bool HasInput
		{
			get { return _ZlibStream.avail_in != 0; }
		}

		/// <summary>
		///		Returns <c>true</c> if the internal output buffer contains data
		/// </summary>
		public bool HasOutput
		{
			get { return _ZlibStream.avail_out < _OutputBufferSize; }
		}

		/// <summary>
		///		Returns <c>true</c> if the internal output buffer is non-empty (data pending to be read)
		/// </summary>
		public bool CanGetOutput
		{
			get { return _ZlibStream.avail_out < _OutputBuffer.Length; }
		}

		/// <summary>
		///		Gets the size of the input buffer
		/// </summary>
		public int InputBufferSize
		{
			get { return _InputBufferSize; }
		}

		/// <summary>
		///		Gets the size of the output buffer
		/// </summary>
		public int OutputBufferSize
		{
			get { return _OutputBufferSize; }
		}
	}

	/// <summary>
	///		Class that wraps the zlib compression part
	/// </summary>
	public class ZlibCompressionManager : ZlibManager
	{
		private bool		_Initialized = false;

		/// <summary>
		///		Creates an instance, with the internal input and output buffers being of the
		///		size specified
		/// </summary>
		/// <param name="inputBufferSize">
		///		The size of the internal input buffer
		/// </param>
		/// <param name="outputBufferSize">
		///		The size of the internal output buffer. NOTE: twice the size of the input buffer is required
		///		for this to work for now.
		/// </param>
		/// <param name="compressionLevel">
		///		The <see cref="ZlibCompressionLevel"/> used by the compression
		/// </param>
		/// <param name="writeHeader">
		///		If <c>true</c> zlib uses a header in the compressed data to describe compression type
		///		(zlib or deflate). If <c>false</c> deflate is used without a header
		/// </param>
		public ZlibCompressionManager(int inputBufferSize, int outputBufferSize, ZlibCompressionLevel compressionLevel, bool writeHeader)
			: base(inputBufferSize, outputBufferSize)
		{
			int		result;

			if (writeHeader)
			{
				// zlib checks the version string and the last argument against its own build. On a
				// mismatch, init fails and the code goes to HandleReturnCode.
				result = Zlib.deflateInit_(ref this._ZlibStream, (int) compressionLevel, "1.2.1", Marshal.SizeOf(typeof(ZlibStructs.z_stream)));
				ZlibReturnCodeHelper.HandleReturnCode("deflateInit_", result);
			}
			else
			{
				// A negative window size makes deflate write raw deflate data with no zlib header
				// or checksum. 8 is the memory level.
				result = Zlib.deflateInit2_(ref this._ZlibStream, (int) compressionLevel, Zlib.Z_DEFLATED, -(Zlib.MAX_WBITS), 8, (int) ZlibCompressionStrategy.Default, "1.2.1", Marshal.SizeOf(typeof(ZlibStructs.z_stream)));
				ZlibReturnCodeHelper.HandleReturnCode("deflateInit2_", result);
			}
			// Set only after init has returned, so Dispose calls deflateEnd only for a stream that
			// was initialized.
			_Initialized = true;
		}

		/// <summary>
		///		Creates an instance, with the internal input and output buffers being of the
		///		size specified, including adding the zlib delfate header (<c>true</c> as
		///		<c>writeHeader</c> parameter)
		/// </summary>
		/// <param name="inputBufferSize">
		///		The size of the internal input buffer
		/// </param>
		/// <param name="outputBufferSize">
		///		The size of the internal output buffer. NOTE: twice the size of the input buffer is required
		///		for this to work for now.
		/// </param>
		/// <param name="compressionLevel">
		///		The <see cref="ZlibCompressionLevel"/> used by the compression
		/// </param>
		public ZlibCompressionManager(int inputBufferSize, int outputBufferSize, ZlibCompressionLevel compressionLevel)
			: this(inputBufferSize, outputBufferSize, compressionLevel, true)
		{
		}

		/// <summary>
		///		Creates an instance, with the default internal input and
		///		output buffers
		/// </summary>
		/// <param name="compressionLevel">
		///		The <see cref="ZlibCompressionLevel"/> used by the compression
		/// </param>
		/// <param name="writeHeader">
		///		If <c>true</c> zlib uses a header in the compressed data to describe compression type
		///		(zlib or deflate). If <c>false</c> deflate is used without a header
		/// </param>
		public ZlibCompressionManager(ZlibCompressionLevel compressionLevel, bool writeHeader)
			: this(ZlibManager.DefaultBufferSize, ZlibManager.DefaultBufferSize, compressionLevel, writeHeader)
		{
		}

		/// <summary>
		///		Creates an instance, with the default internal input and
		///		output buffers and adding the zlib deflate header (i.e. <c>true</c> as
		///		<c>writeHeader</c> parameter)
		/// </summary>
		/// <param name="compressionLevel">
		///		The <see cref="ZlibCompressionLevel"/> used by the compression
		/// </param>
		public ZlibCompressionManager(ZlibCompressionLevel compressionLevel)
			: this(ZlibManager.DefaultBufferSize, ZlibManager.DefaultBufferSize, compressionLevel, true)
		{
		}

		/// <summary>
		///		Creates an instance, with the default internal input and
		///		output buffers. Compression level is <c>Level9</c> and zlib
		///		deflate header is added (i.e. <c>writeHeader == true</c>).
		/// </summary>
		public ZlibCompressionManager()
			: this(ZlibManager.DefaultBufferSize, ZlibManager.DefaultBufferSize, ZlibCompressionLevel.Level9, true)
		{
		}

		/// <summary>
		///		Releases resources used by this instance
		/// </summary>
		/// <param name="disposing">
		///		<c>true</c> if the instance is currently being disposed - <c>false</c> otherwise (i.e. the instance is being finalized)
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (_Initialized)
			{
				// Cleared before deflateEnd so that a second Dispose does not end the stream
				// again.
				_Initialized = false;
				int		result;
			
				result = Zlib.deflateEnd(ref this._ZlibStream);
				// A stream dropped with its data unfinished ends with Z_DATA_ERROR; thrown on the
				// finalizer thread it would end the program.
				if (disposing)
					ZlibReturnCodeHelper.HandleReturnCode("deflateEnd", result);
			}
			base.Dispose(disposing);
		}

		/// <summary>
		///		This method consumes data in the internal input buffer, adding it to the output buffer,
		///		until either:
		///		<list type="number">
		///		<item>The output buffer is full</item>
		///		<item>There is no more data in the input buffer</item>
		///		</list>
		/// </summary>
		public void Compress()
		{
			int		result;

			this.CheckNotDisposed();

			// With NoFlush, zlib may keep input in its internal state, so the output buffer can
			// stay empty even after input was consumed.
			result = Zlib.deflate(ref this._ZlibStream, (int) ZlibFlushMode.NoFlush);
			ZlibReturnCodeHelper.HandleReturnCode("deflate", result);
		}

		/// <summary>
		///		Ensures all buffered compressed data is flushed to the output buffer - flush type is
		///		<see cref="ZlibFlushMode.Finish"/>.
		///		It is perfectly valid to keep adding data to this class after a flush, as the
		///		behaviour is the same as if the buffers became full
		/// </summary>
		/// <returns>
		///		<c>true</c> if all compressed data has been flushed to the output buffer (i.e. no compressed data remains from the call to
		///		<see cref="Compress"/>, <c>false</c> otherwise - this means the output buffer is full
		/// </returns>
		/// <remarks>
		///		Return value based on zlib 1.2.1.
		///		It should always be OK to call <see cref="AddInput"/> after a successful call to <see cref="Flush"/>, but some undocumented behaviour seems
		///		to indicate calls to <see cref="AddInput"/> should be done once the output buffer is empty again (i.e. via <see cref="GetOutput()"/> method).
		///		After flushing, do not call <see cref="Compress"/> again. No compression is done if flush returns successfully (i.e. not the return
		///		values documented with the <see cref="ZlibFlushMode.Finish"/> value).
		///		It's harmless to call this method if the internal output buffer is full, but no data will be flushed from the internal write buffer to it.
		///		Return values are:
		///		<list type="number">
		///		<item>
		///		<c>true</c> - all compressed data has been flushed to the output buffer - the output buffer is not full
		///		</item>
		///		<item>
		///		<c>false</c> - no data was flushed since the output buffer is full
		///		</item>
		///		<item>
		///		<para>Exception <see cref="ZlibBufferException"/> - indicative of an internal error in this class</para>
		///		<para>
		///		<c>true</c> - there is insufficient vm to allocate internal buffer (<see cref="ZlibException"/> thrown)
		///		</para>
		///		<para>
		///		<c>true</c> - a <see cref="ZlibException"/> is thrown if the avail_out is 0, but this is checked and guarded for, so it should happen.
		///		</para>
		///		</item>
		///		</list>
		///		The algorithm works like this:
		///		<list type="number">
		///		<item>Check if the output buffer has space, if not flushing is aborted.</item>
		///		<item>
		///		Try flushing the internal input buffer content. This should make zlib return <c>Z_OK</c>, which in turns means
		///		that all compressed data has been flushed and the output buffer isn't full (still some space right?). Buffers
		///		are now in an initial state where further operations can be performed without first emptying the output buffer.
		///		<para>
		///		If the return value is <c>Z_BUF_ERROR</c> the output buffer was full - no compression was performed and
		///		zlib 1.2.1 documentation says the buffer should be emptied and the flush method should be called again.
		///		However, this may not be achievable when using this class, since the output buffer container may need
		///		to be resized.
		///		</para>
		///		</item>
		///		</list>
		///		<para>
		///		See the zlib documentation on deflate for more information.
		///		</para>
		/// </remarks>
		public bool Flush()
		{
			int		result;

			CheckNotDisposed();
			// With no output space, deflate would return a buffer error, so a full buffer reports
			// false without calling zlib.
			if (_ZlibStream.avail_out == 0)
				return false;
			result = Zlib.deflate(ref _ZlibStream, (int) ZlibFlushMode.Finish);
			// Stream end gives true only when the input buffer is drained and the output buffer
			// holds no pending bytes. Z_OK means Finish still has output to write because the
			// output buffer filled up.
			if (result == Zlib.Z_STREAM_END)
				return _ZlibStream.avail_in == 0 && _ZlibStream.avail_out == OutputBufferSize;
			else if (result == Zlib.Z_OK)
				return false;
			// Any other code goes to HandleReturnCode. The true after it is returned only if that
			// call returns.
			ZlibReturnCodeHelper.HandleReturnCode("deflate", result);
			return true;
		}
	}
}
