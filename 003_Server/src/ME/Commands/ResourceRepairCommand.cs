/*
 * Stops and forgets a player's ItemDropTimer. The command opens a target cursor; clicking a player
 * stops the timer stored for them in ItemDropTimer.Instances and removes the entry.
 */
using System;
using Server;
using Server.Mobiles;
using Server.Targeting;
using Server.ME.Engines.Manufacture;
using Server.ME.Logging; 
using Server.Network;

namespace Server.ME.Commands
{
	public class ResourceRepairCommand
	{

		[Description( "Setzt den ItemDropTimer eines Spielers zurück. War nötig wegen Bug ebendort" )]
		[Usage( "FixTimer" )]	
		public static void FixTimer_OnCommand(CommandEventArgs args)
		{
			args.Mobile.Target = new InteralTarget();
		}
		
		private class InteralTarget : Target
		{
			public InteralTarget() : base (-1, false)
			{
			}

			protected override void OnTarget( Mobile from, object targeted ) 
			{
				if (targeted is PlayerMobile)
				{
					PlayerMobile pm = targeted as PlayerMobile;
					if (ItemDropTimer.Instances.Contains(pm))
					{
						ItemDropTimer t = (ItemDropTimer)ItemDropTimer.Instances[pm];
						t.Stop();
						ItemDropTimer.Instances.Remove(pm);
					}
					// done is sent whether or not a timer was found.
					from.SendMessage("done");
				}
				else
				{
					from.SendMessage("Bitte nur auf Spieler anwenden");
				}
			}
		}
	}
}
