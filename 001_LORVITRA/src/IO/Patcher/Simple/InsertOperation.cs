using System;
using System.IO;

namespace LORVITRA.IO.Patcher.Simple
{
	/// <summary>
	/// Summary description for InsertOperation.
	/// </summary>
	public class InsertOperation : PatchOperation
	{
		private long _Amount;
		/// <summary>
		/// Offset in the patch stream where the inserted bytes begin, recorded while reading.
		/// </summary>
		private long _Position;

		/// <summary>
		/// Creates an instance of the InsertOperation class.
		/// </summary>
		public InsertOperation(long amount, long position)
		{
			if (amount < 0)
				throw new ArgumentOutOfRangeException("amount");
			if (position < 0)
				throw new ArgumentOutOfRangeException("position");

			// Store the values
			_Amount = amount;
			_Position = position;
		}

		/// <summary>
		/// Gets the amount of bytes inserted.
		/// </summary>
		public long Amount
		{
			get
			{
				return _Amount;
			}
		}

		/// <summary>
		/// Gets the position of the bytes inserted.
		/// </summary>
		public long Position
		{
			get
			{
				return _Position;
			}
		}

		/// <summary>
		/// Applies this InsertOperation to the given streams.
		/// </summary>
		public override void Apply(Stream sourceStream, Stream oldStream, Stream newStream)
		{
			if (sourceStream == null)
				throw new ArgumentNullException("sourceStream");
			if (newStream == null)
				throw new ArgumentNullException("newStream");

			// The source stream must be seekable; each insert repositions it to its own data.
			sourceStream.Position = _Position;

			StreamUtils.Copy(sourceStream, _Amount, newStream);
		}


		/// <summary>
		/// Saves instructions for this InsertOperation to the given binary writer.
		/// </summary>
		public override void Save(Stream newStream, BinaryWriter outputWriter)
		{
			if (newStream == null)
				throw new ArgumentNullException("newStream");
			if (outputWriter == null)
				throw new ArgumentNullException("outputWriter");

			// Write this opcode to the stream
			if (_Amount <= 152)
				outputWriter.Write((byte)(_Amount + 8));
			else if (_Amount <= 152 + 1 + byte.MaxValue)
			{
				// Opcodes 9-160 hold 1-152 inline; 3 covers 153 to 408 via one byte offset by 153.
				outputWriter.Write((byte)3);
				outputWriter.Write((byte)(_Amount - (152 + 1)));
			}
			else if (_Amount <= 152 + byte.MaxValue + 1 + ushort.MaxValue)
			{
				outputWriter.Write((byte)4);
				// The ushort is offset by 409; for amounts 409 to 65688 it fits.
				outputWriter.Write((ushort)(_Amount - (152 + 1 + byte.MaxValue + 1)));
			}
			else
			{
				outputWriter.Write((byte)5);
				outputWriter.Write((uint)_Amount);
			}

			// The inserted bytes follow the opcode directly, read from newStream's current
			// position.
			StreamUtils.Copy(newStream, _Amount, outputWriter.BaseStream);
		}

		/// <summary>
		/// Checks if this PatchOperation class can handle the given opcode.
		/// </summary>
		public static bool HandlesOpcode(byte opcode)
		{
			// An amount of 0 encodes as 8, which falls in DeleteOperation's range 6-8, not here.
			return (opcode >= 9 && opcode <= 160) || (opcode >= 3 && opcode <= 5);
		}

		/// <summary>
		/// Loads an InsertOperation from the given binary reader.
		/// </summary>
		public static InsertOperation FromReader(BinaryReader reader, byte opcode)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (!HandlesOpcode(opcode))
				throw new ArgumentOutOfRangeException("opcode");

			long amount = 0;

			// Read incoming opcode
			if (opcode >= 9 && opcode <= 160)
				amount = opcode - 8;
			else if (opcode == 3)
				amount = reader.ReadByte() + 152 + 1;
			else if (opcode == 4)
				amount = reader.ReadUInt16() + 152 + 1 + byte.MaxValue + 1;
			else if (opcode == 5)
				amount = reader.ReadUInt32();

			// The data sits inline after the opcode; its position is recorded and the reader skips
			// past it so the next opcode is read.
			long position = reader.BaseStream.Position;
			reader.BaseStream.Position += amount;

			return new InsertOperation(amount, position);
		}
	}
}
