/*
 * Forwards every read, write, seek, length and flush call to a wrapped stream until Close or
 * Dispose runs. After that it only drops its reference to that stream, and every member except
 * Close and Dispose throws ObjectDisposedException. Because closing never touches the wrapped
 * stream, a BinaryReader or BinaryWriter built on this wrapper can be disposed in a using block
 * while the caller's stream stays open and usable.
 */
using System;
using System.IO;

namespace LORVITRA.IO
{
	/// <summary>
	/// Provides an IDisposable wrapper around stream objects so that they can be used in using blocks
	/// </summary>
	public class DisposableStreamWrapper : Stream, IDisposable
	{
		#region Private variables
		/// <summary>
		/// Null marks the closed state; CheckNotDisposed tests for it before each forwarded call.
		/// </summary>
		private Stream _CoreStream = null;
		#endregion

		#region Constructors
		public DisposableStreamWrapper(Stream coreStream)
		{
			if (coreStream == null)
				throw new ArgumentNullException("coreStream");

			_CoreStream = coreStream;
		}
		#endregion

		#region Private methods
		private void CheckNotDisposed()
		{
			if (_CoreStream == null)
				throw new ObjectDisposedException(base.GetType().Name, "Cannot operate on this object any more, object has been closed/disposed of");
		}
		#endregion

		#region Public overrides
		public override void Close()
		{
			// Only the reference is cleared, so the wrapped stream is neither flushed nor closed.
			// Calling this more than once has no further effect.
			_CoreStream = null;
		}
		public override void Flush()
		{
			CheckNotDisposed();
			_CoreStream.Flush();
		}
		public override int Read(byte[] buffer, int offset, int count)
		{
			CheckNotDisposed();
			return _CoreStream.Read(buffer, offset, count);
		}
		public override void Write(byte[] buffer, int offset, int count)
		{
			CheckNotDisposed();
			_CoreStream.Write(buffer, offset, count);
		}
		public override void SetLength(long value)
		{
			CheckNotDisposed();
			_CoreStream.SetLength(value);
		}
		public override long Seek(long offset, SeekOrigin origin)
		{
			CheckNotDisposed();
			return _CoreStream.Seek(offset, origin);
		}
		#endregion

		#region Public properties
		public override bool CanRead
		{
			get
			{
				CheckNotDisposed();
				return _CoreStream.CanRead;
			}
		}
		public override bool CanSeek
		{
			get
			{
				CheckNotDisposed();
				return _CoreStream.CanSeek;
			}
		}
		public override bool CanWrite
		{
			get
			{
				CheckNotDisposed();
				return _CoreStream.CanWrite;
			}
		}
		public override long Length
		{
			get
			{
				CheckNotDisposed();
				return _CoreStream.Length;
			}
		}
		public override long Position
		{
			get
			{
				CheckNotDisposed();
				return _CoreStream.Position;
			}
			set
			{
				CheckNotDisposed();
				_CoreStream.Position = value;
			}
		}
		#endregion

		#region IDisposable Members
		/// <summary>
		/// Same effect as Close: the wrapped stream stays open.
		/// </summary>
		public void Dispose()
		{
			Close();
		}
		#endregion
	}
}
