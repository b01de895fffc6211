/*
 * Holds an ordered list of patch operations and converts it to and from a binary form: a fixed
 * signature, a variable-length operation count, then each operation as written by its own Save.
 * Optimize merges runs of the same operation kind to shorten the list. Reading and writing go
 * through DisposableStreamWrapper, so disposing the BinaryReader or BinaryWriter leaves the
 * caller's stream open for further use.
 */
using System;
using System.Collections;
using System.IO;

namespace LORVITRA.IO.Patcher.Simple
{
	/// <summary>
	/// Summary description for PatchOperationCollection.
	/// </summary>
	public class PatchOperationCollection : CollectionBase 
	{
		#region Constructors
		public PatchOperationCollection()
		{
		}
		#endregion

		#region Properties
		public PatchOperation this[int index]
		{
			get
			{
				return (PatchOperation) this.List[index];
			}
			set
			{
				this.List[index] = (object) value;
			}
		}
		#endregion

		#region Public methods
		public int Add(PatchOperation operation)
		{
			return this.List.Add(operation);
		}
		#endregion

		#region Public methods
		public bool Contains(PatchOperation operation)
		{
			return this.List.Contains(operation);
		}
		#endregion

		#region Public methods
		public int IndexOf(PatchOperation operation)
		{
			return this.List.IndexOf(operation);
		}
		#endregion

		#region Public methods
		public void Insert(int index, PatchOperation operation)
		{
			this.List.Insert(index, operation);
		}
		#endregion

		#region Public methods
		public void Remove(PatchOperation operation)
		{
			this.List.Remove(operation);
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Merges adjacent operations of the same kind by summing their amounts. i stays in place
		/// after a merge, so a longer run keeps folding into the same slot. For example, Insert(3
		/// at 10), Insert(4 at 13), Copy(5) becomes Insert(7 at 10), Copy(5); a merged insert keeps
		/// the first one's position.
		/// </summary>
		public void Optimize()
		{
			int i = 0;
			if (this.List.Count>0)
			{
				PatchOperation previous, next;
				next = (PatchOperation)this.List[i];
				while (i<this.List.Count-1) 
				{
					previous = next;
					next = (PatchOperation)this.List[i+1];

					if (previous is InsertOperation && next is InsertOperation)
					{
						this.List[i] = new InsertOperation(((InsertOperation)previous).Amount + ((InsertOperation)next).Amount , ((InsertOperation)previous).Position);
						this.List.RemoveAt(i+1);
						// Reloads the merged entry, so the next comparison is made against the
						// combined operation.
						next = (PatchOperation) this.List[i];
					}
					else if (previous is DeleteOperation && next is DeleteOperation)
					{
						this.List[i] = new DeleteOperation(((DeleteOperation)previous).Amount + ((DeleteOperation)next).Amount);
						this.List.RemoveAt(i+1);
						next = (PatchOperation) this.List[i];
					}
					else if (previous is CopyOperation && next is CopyOperation)
					{
						this.List[i] = new CopyOperation(((CopyOperation)previous).Amount + ((CopyOperation)next).Amount);
						this.List.RemoveAt(i+1);
						next = (PatchOperation) this.List[i];
					}
					else
					{
						i++;
					}
				}
			}
		}
		#endregion

		#region Public methods
		public void Save(Stream newStream, Stream outputStream) 
		{
			if (newStream == null)
				throw new ArgumentNullException("newStream");
			if (outputStream == null)
				throw new ArgumentNullException("outputStream");

			using (BinaryWriter writer = new BinaryWriter(new DisposableStreamWrapper(outputStream)))
			{
				// Write signature
				writer.Write(GetSignature());
	
				// Write number of operations
				if (this.List.Count<=252)
				{
					// Up to 252 operations, the count is the single byte itself.
					writer.Write((byte)this.List.Count);
				}
				else if (this.List.Count <= (252+256))
				{
					// Counts of 253 to 508 are written as marker 253, then the count minus 253;
					// for example, 300 becomes 253, 47.
					writer.Write((byte)253);
					writer.Write((byte)(this.List.Count-253));
				}
				else if (this.List.Count <= (252+256+65536))
				{
					// Counts of 509 to 66044 are written as marker 254, then the count minus 509
					// as a ushort; for example, 1000 becomes 254, 491.
					writer.Write((byte)254);
					writer.Write((ushort)(this.List.Count-509));
				}
				else
				{
					// Larger counts are written as marker 255 followed by the full count in four
					// bytes.
					writer.Write((byte)255);
					writer.Write((uint)this.List.Count);
				}
	
				// Write all the operations
				foreach (PatchOperation op in this.List)
				{
					// Operations are written in list order, which is the order FromStream reads
					// them back; each one is handed newStream along with the writer.
					op.Save(newStream, writer);
				}
			}
		}
		#endregion

		#region Public static methods
		public static PatchOperationCollection FromStream(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			using (BinaryReader reader = new BinaryReader(new DisposableStreamWrapper(stream)))
			{
				// Check signature
				byte[] signature = GetSignature();
				byte[] currentSig = new byte[signature.Length];
				// The signature is read straight from the stream before any reader call; a short
				// read or any differing byte rejects the stream.
				int size = stream.Read(currentSig,0,currentSig.Length);
				if (size<signature.Length)
					throw new InvalidOperationException("Stream does not contain a valid PatchOperationCollection object");
				for (int count=0; count < signature.Length; count++)
					if (currentSig[count] != signature[count])
						throw new InvalidOperationException("Stream does not contain a valid PatchOperationCollection object");

				// Read num oper.
				byte numOpsSize = reader.ReadByte();
				int numOps = 0;
				// Mirrors the count encoding in Save: markers 253 and 254 add back their offsets,
				// and 255 reads four bytes.
				if (numOpsSize <= 252)
					numOps = numOpsSize;
				else if (numOpsSize == 253)
					numOps = reader.ReadByte()+253;
				else if (numOpsSize == 254)
					numOps = reader.ReadUInt16()+509;
				else
					numOps = reader.ReadInt32();
				
				// Read all operations
				PatchOperationCollection result = new PatchOperationCollection();
				for (uint loop=0; loop < numOps; loop++)
				{
					byte op = reader.ReadByte();
					// Each opcode byte is offered to the copy, delete and insert types in that
					// order. The first type that accepts it parses the rest of the operation, and
					// an opcode that none accepts aborts the whole read.
					if (CopyOperation.HandlesOpcode(op))
						result.Add(CopyOperation.FromReader(reader,op));
					else if (DeleteOperation.HandlesOpcode(op))
						result.Add(DeleteOperation.FromReader(reader,op));
					else if (InsertOperation.HandlesOpcode(op))
						result.Add(InsertOperation.FromReader(reader,op));
					else
						throw new InvalidOperationException("Stream does not contain a valid PatchOperationCollection object");
				}
				return result;
			}
		}
		#endregion

		#region Private static methods
		/// <summary>
		/// Returns a new array on each call, so changing a returned copy cannot affect later
		/// checks.
		/// </summary>
		private static byte[] GetSignature()
		{
			// LPOC1
			return new byte[] {0x4C, 0x50, 0x4F, 0x43, 0x31};
		}
		#endregion
	}
}
