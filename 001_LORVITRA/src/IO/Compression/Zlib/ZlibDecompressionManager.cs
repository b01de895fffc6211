namespace LORVITRA.IO.Compression.Zlib
{
	/// <summary>
	/// Summary description for ZlibDecompressionManager.
	/// </summary>
	public class ZlibDecompressionManager : ZlibManager
	{
		/// <summary>
		/// Guards against ending the native inflate stream twice when Dispose is called more than
		/// once.
		/// </summary>
		private bool _Initialized = false;

		#region Constructors / Destructors
		/// <summary>
		/// Constructs a new instance of the ZlibDecompressionManager class.
		/// </summary>
		public ZlibDecompressionManager(int inputBufferSize, int outputBufferSize, bool readHeader) : 
			base (inputBufferSize, outputBufferSize)
		{
			if (readHeader)
			{
				// With a header, plain inflateInit_ is used; the version string and the z_stream size are passed
				// through to the native library unchanged.
				int result = LORVITRA.Interop.Zlib.inflateInit_(ref _ZlibStream, "1.2.1", System.Runtime.InteropServices.Marshal.SizeOf(typeof(LORVITRA.Interop.ZlibStructs.z_stream)));
				ZlibReturnCodeHelper.HandleReturnCode("inflateInit_", result);
			}
			else
			{
				// A negative window size tells zlib to expect raw deflate data with no zlib header
				// or checksum.
				int result = LORVITRA.Interop.Zlib.inflateInit2_(ref _ZlibStream, -15, "1.2.1", System.Runtime.InteropServices.Marshal.SizeOf(typeof(LORVITRA.Interop.ZlibStructs.z_stream)));
				ZlibReturnCodeHelper.HandleReturnCode("inflateInit2_", result);
			}

			_Initialized = true;
		}

		/// <summary>
		/// Constructs a new instance of the ZlibDecompressionManager class.
		/// </summary>
		public ZlibDecompressionManager(int inputBufferSize, int outputBufferSize) : 
			this(inputBufferSize, outputBufferSize, true)
		{}

		/// <summary>
		/// Constructs a new instance of the ZlibDecompressionManager class with defaults for buffers 
		/// </summary>
		public ZlibDecompressionManager(bool readHeader) : 
			this(32768, 32768, readHeader) 
		{}

		/// <summary>
		/// Constructs a new instance of the ZlibDecompressionManager class.
		/// </summary>
		public ZlibDecompressionManager() : 
			this(32768, 32768, true)
		{}

		#endregion

		#region Overloads
		/// <summary>
		/// Frees any allocated resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_Initialized)
			{
				_Initialized = false;
				int result = LORVITRA.Interop.Zlib.inflateEnd(ref _ZlibStream);
				ZlibReturnCodeHelper.HandleReturnCode("inflateEnd", result);
			}

			base.Dispose(disposing);
		}
		#endregion

		#region Public Functions
		/// <summary>
		/// Tells the ZlibDecompressionManager to process the buffer
		/// </summary>
		public void Decompress()
		{
			// General helper function.  This can handle the entire buffer in one call.
			CheckNotDisposed();
			// Z_STREAM_END is a normal outcome here and is filtered out because HandleReturnCode
			// would turn it into an exception.
			int result = LORVITRA.Interop.Zlib.inflate(ref _ZlibStream, LORVITRA.Interop.Zlib.Z_NO_FLUSH);
			if (result != LORVITRA.Interop.Zlib.Z_STREAM_END)
				ZlibReturnCodeHelper.HandleReturnCode("inflate", result);
		}

		/// <summary>
		/// Attempts to flush all remaining data from the internal buffers.
		/// </summary>
		public bool Flush()
		{
			CheckNotDisposed();
			// With no output space left, Z_FINISH could not progress, so the caller must drain
			// output first.
			if (_ZlibStream.avail_out == 0)		// Check for space in the output buffer
				return false;					// No space, don't flush

			// More space in the output buffer.  Attempt to flush
			int result = LORVITRA.Interop.Zlib.inflate(ref _ZlibStream, LORVITRA.Interop.Zlib.Z_FINISH);
			// Z_BUF_ERROR under Z_FINISH means no progress was possible yet, so it reports not
			// finished instead of throwing.
			if (result == LORVITRA.Interop.Zlib.Z_BUF_ERROR)
				return false;
			// Finished only once all input is consumed and the output buffer is fully empty, i.e.
			// avail_out equals the whole buffer size.
			if (result == LORVITRA.Interop.Zlib.Z_STREAM_END)
				return (_ZlibStream.avail_in == 0 && (_ZlibStream.avail_out == (uint)OutputBufferSize));
			else if (result == LORVITRA.Interop.Zlib.Z_OK)
				return false;
			
			// Any other code is turned into an exception by HandleReturnCode; the return after it
			// is only reached if that does not throw.
			ZlibReturnCodeHelper.HandleReturnCode("inflate", result);
			return true;
		}
		#endregion
	}
}
