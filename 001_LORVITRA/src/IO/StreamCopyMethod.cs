using System;

namespace LORVITRA.IO
{
	/// <summary>
	/// Where StreamUtils.Copy starts reading the source: at its beginning or at its position.
	/// </summary>
	public enum StreamCopyMethod
	{
		CompleteSource,
		RestOfStream
	}
}
