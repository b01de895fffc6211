using System;
using System.Runtime.InteropServices;

namespace LORVITRA.Interop
{
	public sealed class MarshalHelper
	{
		private MarshalHelper()
		{
		}

		/// <summary>
		/// Reads a struct of the given type from the start of data.
		/// </summary>
		public static object ToStruct(byte[] data, Type structType)
		{
			GCHandle pin = GCHandle.Alloc(data, GCHandleType.Pinned);

			try
			{
				return Marshal.PtrToStructure(pin.AddrOfPinnedObject(), structType);
			}
			finally
			{
				pin.Free();
			}
		}
	}
}
