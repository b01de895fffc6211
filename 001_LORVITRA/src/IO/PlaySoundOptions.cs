using System;

namespace LORVITRA.IO
{
	/// <summary>
	/// How Sound.Play plays: by default asynchronously and once.
	/// </summary>
	[Flags]
	public enum PlaySoundOptions
	{
		Default = 0,
		Synchronous = 1,
		Loop = 2
	}
}
