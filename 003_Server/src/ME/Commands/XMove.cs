/*
 * Moves a targeted item by offsets relative to its current position, taken from the first argument
 * as comma-separated x, y and z.
 */
using System;
using Server.Targeting;

namespace Server.ME.Commands
{
	public class XMove
	{
        [Description( "Bewegt ein Item zu den angegebenen Koordinaten" )]
        [Usage( "XMove <x>[,<y>,<z>]" )]
        public static void XMove_OnCommand( CommandEventArgs e )
        {
			if ( e.Length == 0 )
			{
				e.Mobile.SendMessage("Syntax: XMove <x>[,<y>,<z>]");
				return;
			}

			e.Mobile.Target = new XMoveTarget( e.Arguments );
			e.Mobile.SendMessage( "Was wollt ihr bewegen?" );
        }

		public class XMoveTarget : Target
		{
			private string[] m_Args;
			
			public XMoveTarget( string[] args ) : base( -1, true )
			{
				m_Args = args;
			}

			protected override void OnTarget( Mobile Player, object o )
			{
				Item item = o as Item;

				// Targets that are not items are ignored without a message.
				if ( item != null )
				{
					// Only the first argument is used, and a missing y or z keeps the item's
					// value. "XMove 5,-2" moves an item at 100,200,0 to 105,198,0.
					string[] split = m_Args[0].Split( ',' );
					int x;
					int y;
					int z;

					if ( split.Length > 2 )
						z = Utility.ToInt32( split[2] ) + item.Z;
					else
						z = item.Z;

					if ( split.Length > 1 )
						y = Utility.ToInt32( split[1] ) + item.Y;
					else
						y = item.Y;

					x = Utility.ToInt32( split[0] ) + item.X;

					item.MoveToWorld( new Point3D( x, y, z ), item.Map );
				}
			}
		}
	}
}
