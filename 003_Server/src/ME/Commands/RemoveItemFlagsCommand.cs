/*
 * Clears the MEFlags of items a staff member clicks, one after another. The command opens a target
 * cursor, and after every click, hit or miss, InternalTarget opens a fresh one. The staff member
 * can keep clicking until the cursor is cancelled.
 */
using System;
using Server;
using Server.Mobiles;
using Server.Targeting;
using Server.ME.Logging; 
using Server.Network;

namespace Server.ME.Commands
{
	public class RemoveItemFlagsCommand
	{
		[Description( "Entfernt alle Item-Flags von einem angewählten Item" )]
		[Usage( "RemoveItemFlags" )]	
		public static void RemoveItemFlags_OnCommand( CommandEventArgs args )
		{
			args.Mobile.SendMessage("Von welchem Item wollt Ihr die Flags entfernen?");
		    args.Mobile.Target = new InternalTarget();
		}
        private class InternalTarget : Target
        {
            public InternalTarget() :
            base(-1, false)
            { }
		    protected override void OnTarget(Mobile from, object targeted)
            {
                if (targeted is Item)
                {
			        Item target = targeted as Item;
			        // Setting 0 clears every flag at once.
			        target.MEFlags = 0;
			        from.SendMessage("Die Flags wurden zurückgesetzt");
                }
                else
                {
                    from.SendMessage("Ihr könnt nur von Items die Flags entfernen");
                }
                from.Target = new InternalTarget();
            }
        }	
	}	
}
