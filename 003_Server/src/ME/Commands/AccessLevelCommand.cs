using System;

namespace Server.ME.Commands
{
	/// <summary>
	/// Test-server command: sets the caller's own access level (PlayerMobile.DBSync lets the char
	/// level exceed the account level on the test server).
	/// </summary>
	public class AccessLevelCommand
	{
		[Usage("AccessLevel [<Level>]")]
		[Description("Zeigt das eigene AccessLevel an, bzw setzt es auf <Level> (Player, Counselor, GameMaster, ElderGameMaster, Developer, Administrator)")]
		public static void AccessLevel_OnCommand( CommandEventArgs args )
		{
			Mobile from = args.Mobile;

			if ( args.Arguments.Length == 0 )
			{
				from.SendMessage( "AccessLevel: {0}", from.AccessLevel );
				return;
			}

			try
			{
				from.AccessLevel = (AccessLevel)Enum.Parse( typeof( AccessLevel ), args.Arguments[0], true );
				from.SendMessage( "AccessLevel: {0}", from.AccessLevel );
			}
			catch ( ArgumentException )
			{
				from.SendMessage( "Usage: AccessLevel [Player | Counselor | GameMaster | ElderGameMaster | Developer | Administrator]" );
			}
		}
	}
}
