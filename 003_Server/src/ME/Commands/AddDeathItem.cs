/*
 * Works like the portal command but writes the targeted coordinates to the death system's item
 * position table instead; opening the cursor is the only step before OnTarget, which does the
 * insert.
 */
using System;
using Server.Gumps;
using Server.Network;
using Server.Misc;
using Server.Targeting;

namespace Server.ME.Commands
{
	public class AddDeathItem
	{
		public static void AddDeathItem_OnCommand( CommandEventArgs e )
		{
			e.Mobile.Target = new AddDeathItemTarget( );
		}

		private class AddDeathItemTarget : Target
		{

			public AddDeathItemTarget( ) : base( 10, true )
			{
			}


            protected override void OnTarget(Mobile from, object o)
            {
                IPoint3D p = o as IPoint3D;
				if ( p!= null )
				{
					string insert = String.Format("INSERT INTO tod_item_positionen(x, y, z) VALUES ({0}, {1}, {2})", p.X, p.Y, p.Z);
					Database.Database.ExecuteNonQuery(insert);
				}
			}
		}
	}
}
