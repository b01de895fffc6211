/*
 * Broadcasts a chat line, prefixed with the sender's name, to every online character holding
 * either quest access flag, for example EventChat: <Name>: hello. The sender receives it too only
 * if they hold one of those flags.
 */
using System;
using Server.Network;
using Server.Gumps;
using Server.ME;

namespace Server.ME.Commands
{
	class EventTeamChat
	{
		[Description( "Sendet eine Nachricht an alle Eventler, die gerade Ingame sind" )]
		[Usage( "#em <nachricht>" )]
		public static void EM_OnCommand( CommandEventArgs args )
		{
			if ( args.Arguments.Length == 0 )
			{
				args.Mobile.SendMessage( "Usage: #em <nachricht>" );
			}
			else
			{
				string name = args.Mobile.Name;

				// ArgString keeps the full text, spaces included.
				string message = String.Format("EventChat: <{0}>: {1}", name, args.ArgString);

                foreach (NetState state in NetState.Instances)
                {
                    if (state.Mobile != null && ((state.Mobile.AccessFlags & (ulong)AccessFlag.AccessibleForQuest) != 0 || (state.Mobile.AccessFlags & (ulong)AccessFlag.AccessibleForQuestTeamleiter) != 0))
                        state.Mobile.SendMessage(156, message);
                }
			}
        }
	}
}
