using System;

namespace LORVITRA.Data
{
	/// <summary>
	/// Options of a SqlBatch. Default matches the delimiter case-insensitively.
	/// </summary>
	[Flags]
	public enum SqlBatchOptions
	{
		None = 0,
		CaseInsensitiveDelimiter = 1,
		Default = CaseInsensitiveDelimiter
	}
}
