using System;
using System.Xml.Serialization;

using Server.Targeting;
using Server.Mobiles;

namespace Server.ME.Commands
{
	/// <summary>
	/// Klasse für den Kommandos ##$-HungerCommand
	/// </summary>
	public class HungerCommand
	{
		/// <summary>
		/// Zeigt dem Char, wie hungrig er ist
		/// </summary>
		/// <param name="args">Die Daten zur Ausführung des Kommandozugriffs</param>
		/// <remarks>Benutzung: ##$-HungerCommand</remarks>
        [Usage("Hunger")]
		[Description("Zeigt dem Char, wie hungrig er ist")]
		public static void Hunger_OnCommand(CommandEventArgs args)
		{
			// Checked from the highest threshold down, so the first match wins. Hunger 25 gives
			// "sehr hungrig", exactly -20 still gives "angenehm satt", and only values below -20
			// give "vollkommen satt".
			if ( args.Mobile.Hunger >= 40 )
			{
				args.Mobile.SendMessage("Du bist schier am Verhungern");
			}
			else if ( args.Mobile.Hunger >= 20 )
			{
				args.Mobile.SendMessage("Du bist sehr hungrig");
			}
			else if ( args.Mobile.Hunger >= 0 )
			{
				args.Mobile.SendMessage("Du bist ein wenig hungrig");
			}
			else if ( args.Mobile.Hunger >= -20 )
			{
				args.Mobile.SendMessage("Du bist angenehm satt");
			}
			else
			{
				args.Mobile.SendMessage("Du bist vollkommen satt");
			}
		}
	}
}
