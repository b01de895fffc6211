/*
 * Stores a targeted spot's coordinates as a new row in the death system's portal table; the
 * command only opens the cursor, and the insert runs once a location is picked.
 */
using System;
using Server.Gumps;
using Server.Network;
using Server.Misc;
using Server.Targeting;


namespace Server.ME.Commands
{
	public class AddDeathGate
	{

		[Description("Fügt eine Koordinate zu den Todessystem-Portalen dazu")]
		[Usage("AddDeathGate")]
		public static void AddDeathGate_OnCommand(  CommandEventArgs e )
		{
			e.Mobile.Target = new AddDeathGateTarget( );
		}


		private class AddDeathGateTarget : Target
		{

			public AddDeathGateTarget( ) : base( 10, true )
			{
			}


            protected override void OnTarget(Mobile from, object o)
            {
                // Targets without coordinates are ignored, with no message to the user.
                IPoint3D p = o as IPoint3D;
				if ( p!= null )
				{
					string insert = String.Format("INSERT INTO tod_portal_positionen(x, y, z) VALUES ({0}, {1}, {2})", p.X, p.Y, p.Z);
					Database.Database.ExecuteNonQuery(insert);
				}
			}
		}
	}
}
