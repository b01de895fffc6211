using System;

namespace LORVITRA.Reflection
{
	public sealed class TypeHelper
	{
		private TypeHelper()
		{
		}

		/// <summary>
		/// True only for the integral types (sbyte to ulong), which format with "X".
		/// </summary>
		public static bool IsInteger(object value)
		{
			return value is sbyte || value is byte || value is short || value is ushort
				|| value is int || value is uint || value is long || value is ulong;
		}
	}
}
