/*
 * Shows the ItemDropTimer state of a targeted player. It reports whether ItemDropTimer.Instances
 * holds the player and, if it does, that timer's delay, running flag and complete delay. Targets
 * that are not players get no reply.
 */
using System;
using Server;
using Server.Network;
using Server.Mobiles;
using Server.Targeting;

using Server.ME.Database;
using Server.ME.Misc;
using Server.ME.Engines.Manufacture;

namespace Server.ME.Commands
{
	/// <summary>
	/// Zeigt Informationen über den ItemDropTimer eines Spielers an.
	/// </summary>
	public class ManufactureTestCommand
	{
        [ Description( "Zeigt Informationen über den ItemDropTimer eines Spielers an" ) ]
		[ Usage( "ManufactureTest" ) ]
		public static void ManufactureTest_OnCommand( CommandEventArgs args )
		{
			args.Mobile.Target = new InternalTarget();
		}

		private class InternalTarget : Target
		{
			/// <summary>
			/// A range of -1 lifts the range limit, so a player anywhere can be picked.
			/// </summary>
			public InternalTarget() : base( -1, false )
			{}

			protected override void OnTarget(Mobile from, object targeted)
			{
				if ( targeted is PlayerMobile )
				{
					PlayerMobile player = targeted as PlayerMobile;

					from.SendMessage( "ItemDrop.Contains: {0}", ItemDropTimer.Instances.Contains( player ) );

					if ( ItemDropTimer.Instances.Contains( player ) )
					{
						// The entry is cast with as; if it is not an ItemDropTimer the result is
						// null, and only "Cannot cast" is shown.
						ItemDropTimer timer = ItemDropTimer.Instances[ player ] as ItemDropTimer;

						if ( timer == null )
						{
							from.SendMessage( "Cannot cast" );
							return;
						}

						from.SendMessage( "Delay: {0}", timer.Delay );
						from.SendMessage( "Running: {0}", timer.Running );
						from.SendMessage( "CompleteDelay: {0}", timer.m_CompleteDelay );
					}
				}
			}
		}
	}
}
