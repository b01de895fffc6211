/*
 * Makes a targeted mobile or item speak or emote the caller's text. sx and ex pass the text and an
 * emote flag to a target cursor, and the click decides how the text is sent.
 */
using Server;
using Server.Targeting;
using Server.Network;

namespace Server.ME.Commands
{
	public class Sxundex
	{
		[Usage( "sx <Nachricht>" )]
		[Description( "Lässt einem anderen Player oder NPC oder ein Item etwas sagen." )]
		public static void Sx_OnCommand( CommandEventArgs e )
		{ 
			e.Mobile.Target = new SxundexTarget(e.ArgString, false);
		}

		[Usage( "ex <Nachricht>" )]
		[Description( "Lässt einen anderen Player oder NPC oder ein Item etwas emoten." )]
		public static void Ex_OnCommand( CommandEventArgs e )
		{
			e.Mobile.Target = new SxundexTarget(e.ArgString, true);
		}
		
		
		private class SxundexTarget : Target
		{
			private string sagen;
			private bool emote;

			public SxundexTarget( string gelaber, bool emotes ) : base ( 10, true )
			{
				sagen = gelaber;
				emote = emotes;
			}

			protected override void OnTarget( Mobile from, object o )
			{
				if ( o is Mobile )
				{
					Mobile targ = (Mobile) o;
					
					if (emote == true) {
						// Emotes are wrapped in asterisks, so "waves" becomes "*waves*". Items use
						// an overhead message of emote or regular type instead of speech.
						targ.Emote("*"+sagen+"*");
					}
					else
						targ.Say(sagen);
				}
				else if ( o is Item )
				{
					Item targ = (Item) o;
					
					if (emote == true) {
						targ.PublicOverheadMessage( MessageType.Emote, 0x0000, "*"+sagen+"*" );
					}
					else	
						targ.PublicOverheadMessage( MessageType.Regular, 0x0000, sagen ); 
				}

				else
				{
					// Any other target reopens the same cursor with the same text so the caller
					// can try again.
					from.SendMessage( "Es muss ein Player oder NPC oder Item sein." );
					from.Target = new SxundexTarget(sagen, emote);
				}
			}
		}
	}
}
