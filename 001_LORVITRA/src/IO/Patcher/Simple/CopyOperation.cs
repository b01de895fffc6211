using System;
using System.IO;

namespace LORVITRA.IO.Patcher.Simple
{
	/// <summary>
	/// Summary description for CopyOperation.
	/// </summary>
	public class CopyOperation : PatchOperation
	{
		/// <summary>
		/// Bounded to uint range because the largest opcode form stores the amount as a 32-bit
		/// value.
		/// </summary>
		private long _Amount;

		/// <summary>
		/// Creates an instance of the CopyOperation class.
		/// </summary>
		public CopyOperation(long amount)
		{
			if (amount < 0 || amount > uint.MaxValue)
				throw new ArgumentOutOfRangeException("amount");

			// Store the values
			_Amount = amount;
		}

		/// <summary>
		/// Gets the amount of bytes copied.
		/// </summary>
		public long Amount
		{
			get
			{
				return _Amount;
			}
		}

		/// <summary>
		/// Applies this CopyOperation to the given streams.
		/// </summary>
		public override void Apply(Stream sourceStream, Stream oldStream, Stream newStream)
		{
			if (oldStream == null)
				throw new ArgumentNullException("oldStream");
			if (newStream == null)
				throw new ArgumentNullException("newStream");

			// Copies from the old stream's current position, so operations must be applied in
			// their saved order.
			StreamUtils.Copy(oldStream, _Amount, newStream);
		}

		/// <summary>
		/// Saves instructions for this CopyOperation to the given binary writer.
		/// </summary>
		public override void Save(Stream newStream, BinaryWriter outputWriter)
		{
			if (newStream == null)
				throw new ArgumentNullException("newStream");
			if (outputWriter == null)
				throw new ArgumentNullException("outputWriter");

			// Advances the new stream past the copied bytes so the next operation's Save reads
			// from the right place.
			newStream.Position += _Amount;

			// Write this opcode to the stream
			if (_Amount <= 35)
				outputWriter.Write((byte)(_Amount + 220));
			else if (_Amount <= 35 + 1 + byte.MaxValue)
			{
				// Opcodes 221-255 hold 1-35 inline; 0 takes one extra byte offset by 36, e.g. 100
				// is written as 0 then 64.
				outputWriter.Write((byte)0);
				outputWriter.Write((byte)(_Amount - (35 + 1)));
			}
			else if (_Amount <= 35 + 1 + byte.MaxValue + 1 + ushort.MaxValue)
			{
				outputWriter.Write((byte)1);
				// Opcode 1 covers 292 to 65827 via a ushort offset by 292; e.g. 300 is written as
				// 1 then 8.
				outputWriter.Write((ushort)(_Amount - (35 + 1 + byte.MaxValue + 1)));
			}
			else
			{
				outputWriter.Write((byte)2);
				// Opcode 2 stores the amount directly, with no offset.
				outputWriter.Write((uint)_Amount);
			}
		}

		/// <summary>
		/// Checks if this PatchOperation class can handle the given opcode.
		/// </summary>
		public static bool HandlesOpcode(byte opcode)
		{
			// An amount of 0 encodes as 220, which this range excludes and DeleteOperation claims
			// instead.
			return (opcode >= 221 && opcode <= 255) || (opcode >= 0 && opcode <= 2);
		}

		/// <summary>
		/// Loads a CopyOperation from the given binary reader.
		/// </summary>
		public static CopyOperation FromReader(BinaryReader reader, byte opcode)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (!HandlesOpcode(opcode))
				throw new ArgumentOutOfRangeException("opcode");

			// The decode below mirrors Save's offsets; changing one side without the other breaks
			// existing patches.
			long amount = 0;

			// Read incoming opcode
			if (opcode >= 221 && opcode <= 255)
				amount = opcode - 220;
			else if (opcode == 0x00)
				amount = reader.ReadByte() + 35 + 1;
			else if (opcode == 0x01)
				amount = reader.ReadUInt16() + 35 + 1 + byte.MaxValue + 1;
			else if (opcode == 0x02)
				amount = reader.ReadUInt32();

			return new CopyOperation(amount);
		}
	}
}
