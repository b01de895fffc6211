using System;
using System.Xml.Serialization;
using Server.Targeting;

using Server.Mobiles;
using Server.ME.Targeting;

namespace Server.ME.Commands
{
	/// <summary>
	/// Klasse für das Kommandos ##$-Merken, ##$-Merkenlöschen
	/// </summary>
	public class KnownByCommands
	{
		/// <summary>
		/// Merkt sich einen Spieler unter einem Namen
		/// </summary>
		/// <param name="args">Die Daten zur Ausführung des Kommandozugriffs</param>
		/// <remarks>Benutzung: ##$-Merken [&lt;Name&gt;]</remarks>
        [Usage("merken <Name>")]
		[Description("Du merkst dir einen Spieler als <Name>")]
		public static void Command_Introduce( CommandEventArgs args )
		{
			if ( args.Arguments.Length > 0 )
			{
				// ArgString keeps the whole rest of the line, so names with spaces stay intact.
				// Arguments.Length only ensures it is not empty.
				args.Mobile.Target = new IntroducingTarget( args.ArgString );
			}
			else
			{
				args.Mobile.SendMessage( "Usage: merken <Name>" );
			}
		}
        [Usage("merkenlöschen")]
        [Description("Macht dich bei allen Spielern unbekannt")]
        public static void Command_DeleteKnownBy(CommandEventArgs args)
        {
            if (args.Mobile is PlayerMobile)
            {
                ((PlayerMobile)args.Mobile).KnownBy.Clear();
                args.Mobile.SendMessage("Dein Char ist nun bei allen unbekannt");
            }
            else
            {
                args.Mobile.SendMessage("Bug! Bitte posten!");
            }
        }
        [Usage("verkleiden")]
        [Description("Dein Char verkleidet sich und wird so bei allen anderen wieder unbekannt, bis du die Verkleidung mit diesem Befehl wieder aufhebst")]
		public static void Command_DressUp( CommandEventArgs args )
		{	
			PlayerMobile player = args.Mobile as PlayerMobile;

			if ( player != null )
			{
				// GMs cannot toggle the disguise, so the DressedUp state of a GM character is left
				// unchanged.
				if ( player.IsGM )
				{
					player.SendMessage ( "In Staffrobe kannst du dich nicht verkleiden" );
					return;
				}

				// The same command both puts on and takes off the disguise.
				player.DressedUp = !player.DressedUp;

				player.SendMessage( "Ihr seid nun {0}.",  player.DressedUp ?
					                                      "verkleidet" : 
														  "nicht mehr verkleidet");
				// Wenn der State verkleidet ist muss ich einige Veränderungen an der KnownByListe vornehmen, 
				// lösche sie am sichersten und einfachsten.
				// (Überlegung: Was passiert, wenn ein nicht verkleideter Spieler verkleidet wird und die KnownByListe
				// wurde noch nicht gelöscht/überschrieben, jetzt ist sie nicht mehr wahr, obwohl sie soll)
				if (!player.DressedUp)
				{
					player.DressedUpKnownBy.Clear();
				}
			}
		}
	}
}
