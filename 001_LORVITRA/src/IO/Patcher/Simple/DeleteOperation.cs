using System;
using System.IO;

namespace LORVITRA.IO.Patcher.Simple
{
	/// <summary>
	/// Summary description for DeleteOperation.
	/// </summary>
	public class DeleteOperation : PatchOperation
	{
		/// <summary>
		/// Delete only skips bytes in the old stream; nothing is written to the new stream.
		/// </summary>
		private long _Amount;

		/// <summary>
		/// Creates an instance of the DeleteOperation class.
		/// </summary>
		public DeleteOperation(long amount)
		{
			if (amount < 0)
				throw new ArgumentOutOfRangeException("amount");

			// Store the values
			_Amount = amount;
		}

		/// <summary>
		/// Gets the amount of bytes deleted.
		/// </summary>
		public long Amount
		{
			get
			{
				return _Amount;
			}
		}

		/// <summary>
		/// Applies this DeleteOperation to the given streams.
		/// </summary>
		public override void Apply(Stream sourceStream, Stream oldStream, Stream newStream)
		{
			if (oldStream == null)
				throw new ArgumentNullException("oldStream");

			// Requires a seekable old stream.
			oldStream.Position += _Amount;
		}

		/// <summary>
		/// Saves instructions for this DeleteOperation to the given binary writer.
		/// </summary>
		public override void Save(Stream newStream, BinaryWriter outputWriter)
		{
			if (outputWriter == null)
				throw new ArgumentNullException("outputWriter");

			// Write this opcode to the stream
			if (_Amount <= 60)
				outputWriter.Write((byte)(_Amount + 160));
			else if (_Amount <= 60 + 1 + byte.MaxValue)
			{
				// Opcodes 161-220 hold 1-60 inline; 6 covers 61 to 316 via one byte offset by 61,
				// e.g. 100 is written as 6 then 39.
				outputWriter.Write((byte)6);
				outputWriter.Write((byte)(_Amount - (60 + 1)));
			}
			else if (_Amount <= 60 + 1 + byte.MaxValue + 1 + ushort.MaxValue)
			{
				outputWriter.Write((byte)7);
				// Opcode 7 covers 317 to 65852 via a ushort offset by 317.
				outputWriter.Write((ushort)(_Amount - (60 + 1 + byte.MaxValue + 1)));
			}
			else
			{
				outputWriter.Write((byte)8);
				// Opcode 8 stores the amount unoffset as a uint, so amounts beyond uint range are
				// truncated.
				outputWriter.Write((uint)_Amount);
			}
		}

		/// <summary>
		/// Checks if this PatchOperation class can handle the given opcode.
		/// </summary>
		public static bool HandlesOpcode(byte opcode)
		{
			// An amount of 0 encodes as 160, which falls inside InsertOperation's inline range
			// instead of this one.
			return (opcode >= 161 && opcode <= 220) || (opcode >= 6 && opcode <= 8);
		}

		/// <summary>
		/// Loads a DeleteOperation from the given binary reader.
		/// </summary>
		public static DeleteOperation FromReader(BinaryReader reader, byte opcode)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (!HandlesOpcode(opcode))
				throw new ArgumentOutOfRangeException("opcode");

			long amount = 0;

			// Read incoming opcode
			if (opcode >= 161 && opcode <= 220)
				amount = opcode - 160;
			else if (opcode == 0x06)
				amount = reader.ReadByte() + 60 + 1;
			else if (opcode == 0x07)
				amount = reader.ReadUInt16() + 60 + 1 + byte.MaxValue + 1;
			else if (opcode == 0x08)
				amount = reader.ReadUInt32();

			return new DeleteOperation(amount);
		}
	}
}
