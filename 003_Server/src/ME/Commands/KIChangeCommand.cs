/*
 * Lets a staff member swap the AI of a non-player character. The command reads an integer id and
 * opens a target cursor with no range limit. The targeted NPC then gets the AI that BasisKI.GetKI
 * builds from that id and the NPC itself.
 */
using Server.Targeting;
using Server.Mobiles;
using Server.ME.Mobiles;
using Server.ME.KI;

namespace Server.ME.Commands
{
	/// <summary>
	/// Klasse für den KIChange-Befehl
	/// </summary>
	public class KIChangeCommand
	{
		[Usage("KIChange <ID>")]
		[Description("Wechselt die KI eines NPCs")]
		public static void KIChange_OnCommand( CommandEventArgs e )
		{
			if(e.Arguments.Length != 0)
			{
				int id = e.GetInt32(0);
				e.Mobile.Target = new KIChangeTarget( id );
			}
			else
			{
				e.Mobile.SendMessage("Keine KI-ID angegeben. Abgebrochen.");
			}
		}
		
		/// <summary>
		/// Targettingklasse für die KIChange_OnCommand-Methode
		/// </summary>
		class KIChangeTarget : Target
		{
			int id;

			public KIChangeTarget( int _id ) : base(-1, false)
			{
				id = _id;
			}

			protected override void OnTarget(Mobile from, object targ)
			{
				// Anything that is not a BaseNPC, including a null target, is rejected here.
				if(!(targ is BaseNPC))
				{
					from.SendMessage("Das klappt nur mit NPCs!");
					return;
				}
				if(targ != null)
				{
					BaseNPC npc = targ as BaseNPC;
					npc.KI = BasisKI.GetKI( id, npc );
				}
			}
		}
	}
}
