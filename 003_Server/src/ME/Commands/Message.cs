/*
 * Sends a hued text message to every mobile within a radius of the caller, the caller included,
 * with a default radius of 16 tiles.
 */
using System;
using Server;

namespace Server.ME.Commands
{
	/*
	 * ME: Schickt eine Textnachricht an alle Player im Radius
	 */
	public class Message
	{
		[Usage("Mesage <Radius> <Nachricht>")]
		[Description("Textnachricht an alle Player in Reichweite (Radius: 16 Felder) schicken.")]
		public static void M_OnCommand( CommandEventArgs e )
		{
			if( e.Arguments.Length == 0 )
			{
				e.Mobile.SendMessage( "Usage: #message <Radius> <Nachricht>" );
				e.Mobile.SendMessage( "Usage: #message <Nachricht> (Radius = 16)" );
				return;
			}
			
			Int32 radius;
			
			// A single argument is always the message, even a number; "#message 5" sends "5" at
			// radius 16.
			if (e.Arguments.Length == 1)
			{
				radius = 16;
				
				SendMessage(e, radius, e.ArgString);
			}
			else if (e.Arguments.Length >= 2)
			{
				try
				{
					radius = Int32.Parse(e.Arguments[0]);
					
					// Removes the first token and one separator. "5 Hallo Welt" gives radius 5 and
					// the message "Hallo Welt". A non-numeric first token throws and brings up the
					// usage text.
					String msg = e.ArgString.Remove(0, e.Arguments[0].Length+1);
					
					SendMessage(e, radius, msg);

				}
				catch
				{
					e.Mobile.SendMessage( "Usage: #message <Radius> <Nachricht>" );
					e.Mobile.SendMessage( "Usage: #message <Nachricht> (Radius = 16)" );
				}
			}
			else
			{
				e.Mobile.SendMessage( "Usage: #message <Radius> <Nachricht>" );
				e.Mobile.SendMessage( "Usage: #message <Nachricht> (Radius = 16)" );
			}
		}
		
		public static void SendMessage(CommandEventArgs e, Int32 radius, String msg)
		{
			try
			{
				// Any mobile in range receives the message, not only players.
				IPooledEnumerable mobiles = (e.Mobile.GetMobilesInRange( radius ));
				
				foreach( Mobile m in mobiles)
				{
					m.SendMessage(466, msg);
				}
				
				mobiles.Free();
				
				// Picks "Feldern" for radius 2 or more and "Feld" otherwise.
				e.Mobile.SendMessage("Es wurde die Nachricht an alle Player im Radius von "+radius+" Feld"+((radius > 1) ? "ern" : "")+" gesendet.");
			}
			catch
			{
				e.Mobile.SendMessage( "Usage: #message <Radius> <Nachricht>" );
				e.Mobile.SendMessage( "Usage: #message <Nachricht> (Radius = 16)" );
			}
		}
	}
}
