/*
 * Opens another player's backpack for the calling staff member. The cursor has range 20, and a
 * player's pack opens only when their access level is below the caller's. A missing backpack gets
 * its own message.
 */
using Server.Items;
using Server.ME.Logging;
using Server.Targeting;
using Server.Mobiles;

namespace Server.ME.Commands
{
	public class RucksackCommand
	{
		[Usage( "Rucksack" )]
		[Description( "Öffnet den Rucksack eines anderen Spielers" )]

		public static void rucksack_onCommand(CommandEventArgs e)
		{
			e.Mobile.Target = new InternalTarget();
		}

		public class InternalTarget : Target
		{
			public InternalTarget() : base(20,true)
			{
			}
			protected override void OnTarget( Mobile from, object targeted )
			{
				if ( targeted is PlayerMobile )
				{
					PlayerMobile target = (PlayerMobile)targeted;
					// An equal access level also blocks, so staff cannot open packs of others at
					// their own rank.
					if ( target.AccessLevel >= from.AccessLevel )
					{
						from.SendUnicodeMessage("Ihr koennt diesen Rucksack nicht einsehen!");
					}
					else
					{
						BaseContainer pack = (BaseContainer) target.Backpack;
						if(pack != null)
							pack.Open(from);
						else
							from.SendMessage("Kein Backpack vorhanden");
					}
				}
				else
				{
					from.SendUnicodeMessage("Das ist kein Spieler!");
				}
			}
		}
	}
}
