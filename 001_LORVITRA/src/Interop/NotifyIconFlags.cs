using System;

namespace LORVITRA.Interop
{
	/// <summary>
	/// NOTIFYICONDATA.uFlags values.
	/// </summary>
	[Flags]
	public enum NIF
	{
		MESSAGE = 0x01,
		ICON = 0x02,
		TIP = 0x04,
		INFO = 0x10
	}

	/// <summary>
	/// NOTIFYICONDATA.dwInfoFlags values.
	/// </summary>
	[Flags]
	public enum NIIF
	{
		INFO_INFORMATION = 0x01,
		INFO_WARNING = 0x02,
		INFO_ERROR = 0x03,
		INFO_NOSOUND = 0x10
	}

	/// <summary>
	/// Shell_NotifyIcon messages.
	/// </summary>
	public enum NIM
	{
		ADD = 0,
		MODIFY = 1,
		DELETE = 2
	}
}
