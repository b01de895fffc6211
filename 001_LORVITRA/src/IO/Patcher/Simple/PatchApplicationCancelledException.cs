using System;
using System.Runtime.Serialization;

namespace LORVITRA.IO.Patcher.Simple
{
	/// <summary>
	/// Thrown to indiciate that the patch application failed because the user cancelled it.
	/// </summary>
	[Serializable]
	public class PatchApplicationCancelledException : SystemException, ISerializable
	{
		/// <summary>
		/// Stays -1 unless the index constructor is used; the serialization constructor does not
		/// restore it.
		/// </summary>
		private int _Index = -1;

		#region Constructors / Destructors
		/// <summary>
		/// Constructor for deserializing the class from an info stream.
		/// </summary>
		protected PatchApplicationCancelledException(SerializationInfo info, StreamingContext context) : 
			base(info, context)
		{
		}

		/// <summary>
		/// Creates an instance of the PatchApplicationCancelledException class with the specified detail
		/// message and inner exception.
		/// </summary>
		public PatchApplicationCancelledException(string message, Exception innerException) : 
			base(message, innerException)
		{}

		/// <summary>
		/// Creates an instance of the PatchApplicationCancelledException class with the specified detail message
		/// </summary>
		public PatchApplicationCancelledException(string message) : 
			this(message, null)
		{}

		/// <summary>
		/// Creates an instance of the PatchApplicationCancelledException class with the 
		/// specified detail message and the index where the application was cancelled.
		/// </summary>
		public PatchApplicationCancelledException(string message, int index) : 
			base(message)
		{
			// Only this constructor sets the index; every other constructor leaves it at -1.
			_Index = index;
		}

		/// <summary>
		/// Creates an instance of the PatchApplicationCancelledException class.
		/// </summary>
		public PatchApplicationCancelledException() : 
			base()
		{}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the index/position in the stream when the exception was thrown.
		/// </summary>
		public int Index
		{
			get
			{
				return _Index;
			}
		}		
		#endregion
	}
}
