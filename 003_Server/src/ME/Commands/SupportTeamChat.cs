/*
 * Relays a chat line, prefixed with the sender's name, to each connected player whose access flags
 * include Support. The sender gets it too if they carry that flag.
 */
using System;
using Server;
using Server.Mobiles;
using Server.Network;

namespace Server.ME.Commands
{
	class SupportTeamChat
	{
		[Usage("#supm <nachricht>")]
		[Description("Sendet eine Nachricht an alle Supportler, die gerade Ingame sind")]
		public static void SupM_OnCommand( CommandEventArgs args )
		{
			if ( args.Mobile == null || args.Mobile.Name == null )
				return;

			if ( args == null || args.Arguments == null || args.ArgString == null || args.Arguments.Length == 0 )
			{
				args.Mobile.SendMessage("Usage: #supm <nachricht>");
				return;
			}

			string chat = String.Format("SupportChat: <{0}>: {1}", args.Mobile.Name, args.ArgString);

			foreach ( NetState state in NetState.Instances )
			{
				// A state without a mobile is skipped; the flag test is a bitwise AND against the
				// Support bit.
				if ( state.Mobile != null && (state.Mobile.AccessFlags & (ulong)AccessFlag.Support) != (ulong)AccessFlag.None )
				{
					state.Mobile.SendMessage( 0x60, chat );
				}
			}
		}
	}
}
