using System.IO;

namespace LORVITRA.IO.Patcher.Simple
{
	/// <summary>
	/// PatchOperation to be used in a IPatchStrategy.
	/// </summary>
	public abstract class PatchOperation
	{
		/// <summary>
		/// Applies this opertion to the given streams.
		/// </summary>
		public abstract void Apply(Stream sourceStream, Stream oldStream, Stream newStream);

		/// <summary>
		/// Writes this opertion to a BinaryWriter.
		/// </summary>
		public abstract void Save(Stream newStream, BinaryWriter outputWriter);
	}
}
