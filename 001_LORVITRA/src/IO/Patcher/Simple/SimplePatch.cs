using System;
using System.IO;

namespace LORVITRA.IO.Patcher.Simple
{
	/// <summary>
	/// Builds and applies simple patches using two streams in memory
	/// </summary>
	public class SimplePatch
	{
		#region Constants
		/// <summary>
		/// This defines the number of bytes used in the Stream's default lookahead buffer
		/// </summary>
		/// <value>32768</value>
		/// <remarks>32768 bytes is an arbitrary number of bytes given as default value, it neither corresponds to the max/min values that can be set for the lookahead buffer size</remarks>
		private const int DefaultLookaheadSize = 32768;

		/// <summary>
		/// This defines the number of bytes used by default as the minimum memory block size for determining whether blocks of two streams are equal
		/// </summary>
		/// <remarks>5 bytes is an arbitrary number of bytes given as default value</remarks>
		private const int DefaultBlockSize = 5;
		#endregion

		#region Delegates and events
		public delegate void PatchProgressEvent(PatchProgressEventArgs e);
		#endregion

		#region Private member variables
		/// <summary>
		/// This is never null, because the constructor rejects null.
		/// </summary>
		private PatchOperationCollection _Operations;
		#endregion

		#region Constructors
		protected SimplePatch(PatchOperationCollection operations)
		{
			if (operations == null)
				throw new ArgumentNullException("operations");
			_Operations = operations;		
		}
		#endregion

		#region Public static factory methods
		/// <summary>
		/// Creates a new SimplePatch object based on the old and new streams
		/// </summary>
		/// <param name="oldStream">The content stream to be used to create the Simple Patch</param>
		/// <param name="newStream">The content that we want the old stream to equal when the patch is applied</param>
		/// <param name="lookaheadSize">The maximum size in bytes present in the current streams buffer</param>
		/// <param name="blockSize">The minimum size of a block of memory used to determine if a section in one stream is equal to another section of another buffer</param>
		/// <returns>A SimplePatch object</returns>
		public static SimplePatch Build(Stream oldStream, Stream newStream, int lookaheadSize, int blockSize, PatchProgressEvent progressEvent)
		{
			// Lookahead must be at least 256 bytes. The block size must lie between 1 and the
			// lookahead, because a matching block has to fit inside one buffer.
			if (lookaheadSize < 256)
				throw new ArgumentOutOfRangeException("lookaheadSize");
			if (blockSize < 1 || blockSize > lookaheadSize)
				throw new ArgumentOutOfRangeException("blockSize");
			if (oldStream == null)
				throw new ArgumentNullException("oldStream");
			if (newStream == null)
				throw new ArgumentNullException("newStream");
			// Both buffers read and advance the same stream, so a single stream object would give
			// the two buffers interleaved data.
			if (oldStream == newStream)
				throw new InvalidOperationException("Both oldStream and newStream cannot refer to the same stream object");

			return new SimplePatch(InternalBuild(oldStream, newStream, lookaheadSize, blockSize, progressEvent));
		}
		#endregion

		#region Public static factory methods
		/// <summary>
		/// Creates a new SimplePatch object based on the old and new streams
		/// </summary>
		/// <param name="oldStream">The content stream to be used to create the Simple Patch</param>
		/// <param name="newStream">The content that we want the old stream to equal when the patch is applied</param>
		/// <param name="lookaheadSize">The maximum size in bytes present in the current streams buffer</param>
		/// <param name="blockSize">The minimum size of a block of memory used to determine if a section in one stream is equal to another section of another buffer</param>
		/// <returns>A SimplePatch object</returns>
		public static SimplePatch Build(Stream oldStream, Stream newStream, int lookaheadSize, int blockSize)
		{
			return SimplePatch.Build(oldStream, newStream, lookaheadSize, blockSize, null);
		}
		#endregion

		#region Public static factory methods
		/// <summary>
		/// Creates a new SimplePatch object based on the old and new streams
		/// </summary>
		/// <param name="oldStream">The content stream to be used to create the Simple Patch</param>
		/// <param name="newStream">The content that we want the old stream to equal when the patch is applied</param>
		/// <param name="lookaheadSize">The maximum size in bytes present in the current streams buffer</param>
		/// <returns>A SimplePatch object</returns>
		public static SimplePatch Build(Stream oldStream, Stream newStream, int lookaheadSize)
		{
			return SimplePatch.Build(oldStream, newStream, lookaheadSize, DefaultBlockSize, null);
		}
		#endregion

		#region Public static factory methods
		/// <summary>
		/// Creates a new SimplePatch object based on the old and new streams
		/// </summary>
		/// <param name="oldStream">The content stream to be used to create the Simple Patch</param>
		/// <param name="newStream">The content that we want the old stream to equal when the patch is applied</param>
		/// <param name="lookaheadSize">The maximum size in bytes present in the current streams buffer</param>
		/// <returns>A SimplePatch object</returns>
		public static SimplePatch Build(Stream oldStream, Stream newStream, int lookaheadSize, PatchProgressEvent progressEvent)
		{
			return SimplePatch.Build(oldStream, newStream, lookaheadSize, DefaultBlockSize, progressEvent);
		}
		#endregion

		#region Public static factory methods
		/// <summary>
		/// Creates a new SimplePatch object based on the old and new streams
		/// </summary>
		/// <param name="oldStream">The content stream to be used to create the Simple Patch</param>
		/// <param name="newStream">The content that we want the old stream to equal when the patch is applied</param>
		/// <returns>A SimplePatch object</returns>
		public static SimplePatch Build(Stream oldStream, Stream newStream)
		{
			return SimplePatch.Build(oldStream, newStream, DefaultLookaheadSize, DefaultBlockSize, null);
		}
		#endregion

		#region Public static methods
		/// <summary>
		/// Creates a new SimplePatch object based on the old and new streams
		/// </summary>
		/// <param name="oldStream">The content stream to be used to create the Simple Patch</param>
		/// <param name="newStream">The content that we want the old stream to equal when the patch is applied</param>
		/// <returns>A SimplePatch object</returns>
		public static SimplePatch Build(Stream oldStream, Stream newStream, PatchProgressEvent progressEvent)
		{
			return SimplePatch.Build(oldStream, newStream, DefaultLookaheadSize, DefaultBlockSize, progressEvent);
		}
		#endregion

		#region Public static factory methods
		/// <summary>
		/// Creates a new SimplePatch object from a file created by the Save method
		/// </summary>
		/// <param name="stream">The stream containing the already built Simple Patch</param>
		/// <returns>A new SimplePatch object</returns>
		public static SimplePatch FromStream(Stream stream)
		{
			// The expected layout is this class's signature followed directly by the collection's
			// own signature and data, exactly as Save writes it.
			if (stream == null)
				throw new ArgumentNullException("stream");

			#region Read signature
			byte[] signature = GetSignature();
			byte[] currentSig = new byte[signature.Length];
			int size = stream.Read(currentSig,0,currentSig.Length);
			if (size<signature.Length)
				throw new InvalidOperationException("Stream does not contain a valid SimplePatch object");
			for (int count=0; count < signature.Length; count++)
				if (currentSig[count] != signature[count])
					throw new InvalidOperationException("Stream does not contain a valid SimplePatch object");
			#endregion
			

			return new SimplePatch(PatchOperationCollection.FromStream(stream));
		}
		#endregion

		#region Public properties
		public PatchOperationCollection Operations
		{
			get
			{
				return _Operations;
			}
		}
		#endregion

		#region Public member methods
		/// <summary>
		/// Writes the SimplePatch signature and then the operation collection. outputStream is left
		/// open.
		/// </summary>
		public void Save(Stream newStream, Stream outputStream) 
		{
			if (newStream == null)
				throw new ArgumentNullException("newStream");
			if (outputStream == null)
				throw new ArgumentNullException("outputStream");

			// Write signature
			byte[] signature = GetSignature();
			outputStream.Write(signature,0,signature.Length);

			// Write everything else
			// Current buffer should be at the start!
			newStream.Position = 0;
			_Operations.Save(newStream, outputStream);
		}
		#endregion

		#region Public member methods
		/// <summary>
		/// Applies a Simple Patch against an output stream with options for showing progress and cancelling the operation via delegates and events
		/// </summary>
		/// <param name="sourceStream">The source content stream to be used to create the Simple Patch</param>
		/// <param name="oldStream">This is the original content from the source stream used to build a simple patch</param>
		/// <param name="outputStream">The content that should be in the source stream when this method returns</param>
		/// <param name="progressEvent">A delegate of PatchProgressEvent type that is called back after every time a simple patch operation has been applied</param>
		public void Apply(Stream sourceStream, Stream oldStream, Stream outputStream, PatchProgressEvent progressEvent)
		{
			if (sourceStream == null)
				throw new ArgumentNullException("sourceStream");
			if (oldStream == null)
				throw new ArgumentNullException("oldStream");
			if (outputStream == null)
				throw new ArgumentNullException("outputStream");

			// Operations are applied strictly in sequence, because each one continues from where
			// the previous one left the streams.
			for (int operation=0; operation<_Operations.Count; operation++)
			{
				_Operations[operation].Apply(sourceStream, oldStream, outputStream);

				if (progressEvent != null)
				{
					// The progress arguments count completed operations. For example, after the
					// first of 10 operations they report 1/10.
					PatchProgressEventArgs e = new PatchProgressEventArgs(operation+1,_Operations.Count);
					progressEvent(e);
					if (e.Cancel)
					{
						// The exception carries the index of the last operation that was applied,
						// so output written up to that point remains in outputStream.
						throw new PatchApplicationCancelledException("Patch appliance was cancelled",operation);
					}
				}
			} //for
		}
		#endregion

		#region Public member methods
		/// <summary>
		/// Applies a Simple Patch against an output stream
		/// </summary>
		/// <param name="sourceStream">The source content stream to be used to create the Simple Patch</param>
		/// <param name="oldStream">This is the original content from the source stream used to build a simple patch</param>
		/// <param name="outputStream">The content that should be in the source stream when this method returns</param>
		public void Apply(Stream sourceStream, Stream oldStream, Stream outputStream)
		{
			if (sourceStream == null)
				throw new ArgumentNullException("sourceStream");
			if (oldStream == null)
				throw new ArgumentNullException("oldStream");
			if (outputStream == null)
				throw new ArgumentNullException("outputStream");

			Apply(sourceStream, oldStream, outputStream, null);
		}
		#endregion


		#region Private static methods
		/// <summary>
		/// This is a greedy diff. The method repeatedly emits a copy for a common prefix, otherwise
		/// it looks for a nearby resynchronisation point, and finally it emits a delete and insert
		/// for whatever is left.
		/// </summary>
		private static PatchOperationCollection InternalBuild(Stream oldStream, Stream newStream, int lookaheadSize, int blockSize, PatchProgressEvent progressEvent)
		{
			if (lookaheadSize < 256)
				throw new ArgumentOutOfRangeException("lookaheadSize");
			if (blockSize < 1 || blockSize > lookaheadSize)
				throw new ArgumentOutOfRangeException("blockSize");
			if (oldStream == null)
				throw new ArgumentNullException("oldStream");
			if (newStream == null)
				throw new ArgumentNullException("newStream");
			if (oldStream == newStream)
				throw new InvalidOperationException("Both oldStream and newStream cannot refer to the same stream object");

			// Both streams are rewound, so the diff always covers the whole content whatever the
			// caller's current position. Both streams must therefore be seekable.
			oldStream.Position = 0;
			newStream.Position = 0;
			
			StreamBuffer oldBuffer = new StreamBuffer(oldStream, lookaheadSize);
			StreamBuffer newBuffer = new StreamBuffer(newStream, lookaheadSize);
			PatchOperationCollection result = new PatchOperationCollection();
			// Progress is measured in bytes consumed from both streams together. For example, with
			// an old stream of 100 bytes and a new stream of 150, the total is 250.
			long totalBytes = oldStream.Length + newStream.Length;
			while (oldBuffer.More || newBuffer.More) 
			{
				// Are we at the end of one of the streams?
				if (oldBuffer.More != newBuffer.More)
				{
					// Once one stream is exhausted, the other's buffered bytes are removed or
					// added in one step. Further loop passes drain any remainder beyond the
					// lookahead.
					if (oldBuffer.More) 
					{
						result.Add(new DeleteOperation(oldBuffer.Available));
						oldBuffer.Skip(oldBuffer.Available);
					}
					else
					{
						result.Add(new InsertOperation(newBuffer.Available,newBuffer.Position));
						newBuffer.Skip(newBuffer.Available);
					}
				}
				else
				{
					// This compares only from the front of both buffers, so equalSize is the
					// length of the common prefix.
					int equalSize = oldBuffer.GetEqualSize(newBuffer);
					if (equalSize>0)
					{
						// Store the old data
						result.Add(new CopyOperation(equalSize));
						// Skip equal data - at the current position, we have found an equal window of data between the two streams
						oldBuffer.Skip(equalSize);
						newBuffer.Skip(equalSize);
					}
					else 
					{

						// We haven't found two equal buffers at the current position, so we try to see if we find a window of equal data somewhere else in both buffers
						// if so, we stop at that point and store a delete and/or insert operation as such. Else, we store both a delete and insert operation for the rest
						// of both buffers and stop.
						int oldPoint, newPoint;
						if (oldBuffer.Resynchronize(newBuffer, blockSize, out oldPoint, out newPoint)) 
						{
							// The old bytes before oldPoint are deleted and the new bytes before
							// newPoint are inserted. The next pass then finds an equal prefix of
							// at least blockSize bytes.
							if (oldPoint > 0 && newPoint > 0) 
							{
								result.Add(new DeleteOperation(oldPoint));
								result.Add(new InsertOperation(newPoint, newBuffer.Position));
								oldBuffer.Skip(oldPoint);
								newBuffer.Skip(newPoint);
							}
							else if (oldPoint > 0)
							{
								result.Add(new DeleteOperation(oldPoint)); 
								oldBuffer.Skip(oldPoint);
							}
							else
							{
								result.Add(new InsertOperation(newPoint, newBuffer.Position)); 
								newBuffer.Skip(newPoint);
							}
						} 
						else 
						{
							// If no block of blockSize bytes matches within the buffers, both
							// buffered regions are replaced wholesale.
							result.Add(new DeleteOperation(oldBuffer.Available));
							result.Add(new InsertOperation(newBuffer.Available, newBuffer.Position));
							oldBuffer.Skip(oldBuffer.Available);
							newBuffer.Skip(newBuffer.Available);
						} //if
					}
				} //else
				
				// Raise progress event (if any!)
				if (progressEvent != null)
				{
					// This position sum never exceeds totalBytes while the stream lengths stay
					// unchanged, so the progress arguments constructor does not throw.
					PatchProgressEventArgs args = new PatchProgressEventArgs(oldBuffer.Position+newBuffer.Position,totalBytes);
					progressEvent(args);
					if (args.Cancel)
					{
						throw new PatchGenerationCancelledException("Patch generation was cancelled",oldBuffer.Position,newBuffer.Position);
					}
				}
			} //while
	
			// optimize patch trying to optimize consecutive commands into one big command
			result.Optimize();
			return result;
		}
		#endregion

		#region Private static methods
		/// <summary>
		/// Any change to these bytes makes previously saved patches unreadable.
		/// </summary>
		private static byte[] GetSignature()
		{
			// LSPTC1
			return new byte[] {0x4C, 0x53, 0x50, 0x54, 0x43, 0x31};
		}
		#endregion

		/// <summary>
		/// This is a sliding window over a stream. The bytes from index 0 up to _InBuffer are the
		/// next unread data, and _Position counts bytes already skipped.
		/// </summary>
		private class StreamBuffer
		{
			private Stream _Stream;
			private byte[] _Buffer;
			private int _InBuffer;
			private long _Position = 0;
			public StreamBuffer(Stream stream, int bufferSize)
			{
				_Stream = stream;
				_Buffer = new byte[bufferSize];
				_InBuffer = 0;
				FillBuffer();
			}
			public void FillBuffer() 
			{
				if (_InBuffer < _Buffer.Length)
				{
					int toRead = _Buffer.Length - _InBuffer;
					// Read may return fewer bytes than requested. The buffer is only topped up
					// again on the next Skip.
					int read = _Stream.Read(_Buffer, _InBuffer, toRead);
					_InBuffer += read;
				}
			}
			public int GetEqualSize(StreamBuffer buffer)
			{
				int size = 0;
				// The comparison is limited to the shorter window, so neither buffer is read past
				// its valid data.
				int max = Math.Min(Available, buffer.Available);
				while (size < max) 
				{
					if (_Buffer[size] != buffer._Buffer[size])
						break;
					size++;
				}
				return size;
			}
			public void Skip(int amount)
			{
				if (amount > 0)
				{
					_Position += amount;
					// The unread tail is moved down to index 0, which keeps the invariant that
					// unread data starts at the front of the buffer.
					if (amount < _InBuffer)
						Array.Copy(_Buffer, amount, _Buffer, 0, _InBuffer - amount);
					_InBuffer -= amount;
					FillBuffer();
				}
			}

			// Find two points in two streams where we have a certain amount of data until block size works
			// This uses an O(n^2) algorithm
			public bool Resynchronize(StreamBuffer newBuffer, int blockSize, out int oldPoint, out int newPoint)
			{
				// Initialize points
				oldPoint = 0;
				newPoint = 0;
				// If we're looking for more bytes than what is in a stream buffer, we cannot comply
				if (blockSize > this.Available || blockSize > newBuffer.Available) 
					return false;

				// Define an increase rate - we'll be actually traversing buffers using this amount as we go up and up
				// until we have found a resynch point
				int fIncrease = 8;
				
				if (newBuffer.Available < blockSize || Available < blockSize)
					return false;
				
				// Repeat until found a match or cannot match return false
				while (true)
				{
					// Subtracting blockSize keeps old + count and n + count inside the valid data
					// of each buffer.
					int oldMax = Math.Min(fIncrease, Available - blockSize);
					int newMax = Math.Min(fIncrease, newBuffer.Available - blockSize);
					for(int old=0; old<oldMax; old++) 
					{
						for(int n=0; n<newMax; n++)
						{
							if (_Buffer[old] == newBuffer._Buffer[n])
							{
								bool found = true;
								int count = 1;
								while (found && count < blockSize) 
								{
									if (_Buffer[old+count] != newBuffer._Buffer[n+count])
										found=false;
									else
										count++;
								} //if
								if (found)
								{
									oldPoint = old;
									newPoint = n;
									return true;
								}
							}
						}
					}
					// The search window grows 8, 24, 72 and so on. The method gives up once the
					// window covers both buffers and still no block has matched.
					if (fIncrease >= Available && fIncrease >= newBuffer.Available)
						return false;
					fIncrease *= 3;
				} //while
			}
			/// <summary>
			/// A buffer with nothing left reports false here, because FillBuffer could read no more
			/// data into it.
			/// </summary>
			public bool More 
			{
				get 
				{
					return _InBuffer > 0;
				}
			}
			public long Position
			{
				get 
				{
					return _Position;
				}
			}
			public int Available 
			{
				get 
				{
					return _InBuffer;
				}
			}
		} //class
	} //class
} //namespace
