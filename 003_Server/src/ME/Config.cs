using System;

namespace Server.ME
{
	public enum ServerType
	{
		OT = 0,
		Bau = 1,
		Test = 2
	}

	public class Config
	{
	}
}
