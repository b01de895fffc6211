/*
 * Applies death or unconsciousness effects to a player. The command takes exactly one word,
 * "traum" or "bewusstlos", and turns it into the flag held by a target cursor. On a player, the
 * cursor creates EngineDeadEffects with that flag.
 */
using Server;
using Server.ME.Misc;
using Server.Targeting;

namespace Server.ME.Commands
{
	public class TodEffektCommand
	{
		[Description("Belegt einen Spielercharakter mit den Effektes eines Enginestodes, bzw Bewusstlosigkeit")]
		[Usage("TodEffekt <traum | bewusstlos>")]
		public static void TodEffektCommand_OnCommand( CommandEventArgs arg )
		{
			if (arg.Length == 1)
			{
				string flags = arg.GetString(0);
				// The comparison is case-sensitive; any other word prints the usage text and opens
				// no cursor.
				if (flags == "traum") 
				{
					arg.Mobile.Target = new InternalTarget(true);
				} else if (flags == "bewusstlos")
				{
					arg.Mobile.Target = new InternalTarget(false);
				}
				else
				{
					arg.Mobile.SendUnicodeMessage("Tod < [traum] | [bewusstlos] >");
					return;
				}
				arg.Mobile.SendUnicodeMessage("Wer soll die Auswirkungen ertragen?");
			}
			else
			{
				arg.Mobile.SendUnicodeMessage("TodEffekt < [traum] | [bewusstlos] >");
			}
		}
		
		
		private class InternalTarget : Target
		{
			bool m_traumwelt;
			public InternalTarget(bool traumwelt) : base (5, true)
			{
				m_traumwelt = traumwelt;
			}
			
			protected override void OnTarget( Mobile from, object targeted )
			{
				if (targeted is Server.Mobiles.PlayerMobile)
				{
					// The new object is not kept; constructing it is the whole action here.
					new EngineDeadEffects((Server.Mobiles.PlayerMobile)targeted, m_traumwelt);
				}
				else
					from.SendUnicodeMessage("Auf dieses Ziel nicht anwendbar!");
			}
		}
	}
}
