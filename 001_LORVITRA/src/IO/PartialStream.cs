/*
 * Presents a window of another stream, from a start offset for a fixed length, as a stream whose
 * positions run from zero to that length. It keeps no cursor of its own: positions are read from
 * and written to the inner stream, shifted by the start offset, so moving the inner stream moves
 * this one too. Reads stop at the window's end, and writes that would overrun it are refused.
 */
using System;
using System.IO;
using LORVITRA.Exceptions;

namespace LORVITRA.IO {
	/// <summary>
	/// Represents a part of a larger stream which can be used as if it was
	/// a standalone stream.
	/// </summary>
	public class PartialStream : WrapperStream {
		private long _StartPosition;
		private long _Length;

		public PartialStream(Stream innerStream, bool ownsInnerStream, long startPosition, long length) : base(innerStream, ownsInnerStream) {
			if (startPosition < 0 || startPosition > innerStream.Length) {
				throw new ArgumentOutOfRangeException("startPosition");
			}

			// Zero length is rejected, and start plus length may equal the inner length: start 90
			// with length 10 on a 100-byte stream is accepted.
			if (length <= 0 || startPosition + length > innerStream.Length) {
				throw new ArgumentOutOfRangeException("length");
			}

			_StartPosition = startPosition;
			_Length = length;

			InnerStream.Position = startPosition;
		}

		public override long Length {
			get {
				return _Length;
			}
		}

		public override long Position {
			get {
				long pos = InnerStream.Position;

				return pos - _StartPosition;
			}
			set {
				if (value < 0 || value > _Length) {
					throw new ArgumentOutOfRangeException("Position");
				}

				InnerStream.Position = _StartPosition + value;
			}
		}

		public override long Seek(long offset, SeekOrigin origin) {
			long newOffset = Position;

			switch (origin) {
			case SeekOrigin.Begin:
				newOffset = offset;
				break;
			case SeekOrigin.Current:
				newOffset += offset;
				break;
			case SeekOrigin.End:
				newOffset = _Length + offset;
				break;
			default:
				throw new SwitchFallthroughException("Unable to handle SeekOrigin." + origin.ToString());
			}

			Position = newOffset;

			return Position;
		}

		public override int Read(byte[] buffer, int offset, int count) {
			// The count is clipped to what remains: with length 100, position 90 and count 32, at
			// most 10 bytes are read; a position at or past the end returns 0.
			long available = (Length - Position);
			if (available < count) {
				count = (int)available;
			}

			int bytesRead = 0;
			if (count > 0) {
				bytesRead = InnerStream.Read(buffer, offset, count);
			}

			return bytesRead;
		}

		public override void Write(byte[] buffer, int offset, int count) {
			long available = (Length - Position);
			if (available < count) {
				throw new IOException("Unable to write the complete block, not enough space left in the partial stream");
			}

			InnerStream.Write(buffer, offset, count);
		}

		public override void SetLength(long value) {
			throw new NotSupportedException("SetLength not supported on partial streams");
		}
	}
}
