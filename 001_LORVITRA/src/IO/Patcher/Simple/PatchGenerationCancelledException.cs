using System;
using System.Runtime.Serialization;

namespace LORVITRA.IO.Patcher.Simple
{
	/// <summary>
	/// Thrown to indiciate that the patch generation failed because the user cancelled it.
	/// </summary>
	[Serializable]
	public class PatchGenerationCancelledException : SystemException, ISerializable
	{
		/// <summary>
		/// Both positions stay -1 unless the positions constructor is used; deserialization does
		/// not restore them.
		/// </summary>
		private long _OldPosition = -1;
		private long _NewPosition = -1;

		#region Constructors / Destructors
		/// <summary>
		/// Constructor for deserializing the class from an info stream.
		/// </summary>
		protected PatchGenerationCancelledException(SerializationInfo info, StreamingContext context) : 
			base(info, context)
		{
		}

		/// <summary>
		/// Creates an instance of the PatchGenerationCancelledException class with the specified detail
		/// message and inner exception.
		/// </summary>
		public PatchGenerationCancelledException(string message, Exception innerException) : 
			base(message, innerException)
		{}

		/// <summary>
		/// Creates an instance of the PatchGenerationCancelledException class with the specified detail message
		/// </summary>
		public PatchGenerationCancelledException(string message) : 
			this(message, null)
		{}

		/// <summary>
		/// Creates an instance of the PatchGenerationCancelledException class with the 
		/// specified detail message and the stream positions where generation was cancelled.
		/// </summary>
		public PatchGenerationCancelledException(string message, long oldPosition, long newPosition) : 
			base(message)
		{
			// Only this constructor records the positions; others leave both at -1.
			_OldPosition = oldPosition;
			_NewPosition = newPosition;
		}

		/// <summary>
		/// Creates an instance of the PatchGenerationCancelledException class.
		/// </summary>
		public PatchGenerationCancelledException() : 
			base()
		{}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the Position of the old stream when the exception was thrown.
		/// </summary>
		public long OldPosition
		{
			get
			{
				return _OldPosition;
			}
		}

		/// <summary>
		/// Gets the Position of the new stream when the exception was thrown.
		/// </summary>
		public long NewPosition
		{
			get
			{
				return _NewPosition;
			}
		}
		#endregion
						
	}
}
