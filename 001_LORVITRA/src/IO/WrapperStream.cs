using System;
using System.IO;

namespace LORVITRA.IO
{
	/// <summary>
	/// Base of streams that work on an inner stream. The inner stream is closed with this one
	/// only when it is owned.
	/// </summary>
	public abstract class WrapperStream : Stream
	{
		private Stream _InnerStream;
		private bool _OwnsInnerStream;

		protected WrapperStream(Stream innerStream, bool ownsInnerStream)
		{
			if (innerStream == null)
			{
				throw new ArgumentNullException("innerStream");
			}

			_InnerStream = innerStream;
			_OwnsInnerStream = ownsInnerStream;
		}

		protected Stream InnerStream
		{
			get
			{
				return _InnerStream;
			}
		}

		public override bool CanRead
		{
			get
			{
				return _InnerStream.CanRead;
			}
		}

		public override bool CanSeek
		{
			get
			{
				return _InnerStream.CanSeek;
			}
		}

		public override bool CanWrite
		{
			get
			{
				return _InnerStream.CanWrite;
			}
		}

		public override void Flush()
		{
			_InnerStream.Flush();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _OwnsInnerStream)
			{
				_InnerStream.Close();
			}

			base.Dispose(disposing);
		}
	}
}
