using System;

namespace LORVITRA.IO
{
	/// <summary>
	/// What FormSettings saves and restores.
	/// </summary>
	[Flags]
	public enum FormSettingsOptions
	{
		Position = 1,
		Size = 2,
		PositionAndSize = Position | Size,
		WindowState = 4,
		PositionSizeAndWindowState = PositionAndSize | WindowState
	}
}
