using System;

namespace Server.ME
{
	public enum ServerType
	{
		OT = 0,
		Bau = 1,
		Test = 2
	}

	/// <summary>
	/// Static settings of the shard.
	/// </summary>
	public class Config
	{
		#region Server
		#endregion



		#region Engines and items
		#endregion
	}
}
