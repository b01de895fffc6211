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
		/// <summary>
		/// What this process runs as: the first command-line argument that names a ServerType
		/// (e.g. "Server.exe Bau"), else OT. Written as a number into the testserver columns.
		/// </summary>
		public static ServerType ServerType = ServerType.OT;

		/// <summary>
		/// The real time at which the game's calendars (MEZeitBase) stood at 22 September 3001, 06:00.
		/// </summary>
		public static DateTime RLStartTime = new DateTime( 2006, 1, 1 );

		public static void Configure()
		{
			foreach ( string arg in Environment.GetCommandLineArgs() )
			{
				if ( Enum.IsDefined( typeof( ServerType ), arg ) )
				{
					ServerType = (ServerType)Enum.Parse( typeof( ServerType ), arg );
					break;
				}
			}
		}
		#endregion



		#region Engines and items
		#endregion
	}
}
