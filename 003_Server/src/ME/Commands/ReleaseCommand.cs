/*
 * Lets staff release a jailed or caught player with a target cursor. Targeting a player flagged
 * Jailed or Catched sends them back to the LastLocation/LastMap stored when jailing. If they are
 * logged out, their logout position is set instead. Both flags are cleared and both sides are
 * logged. The cursor re-arms after every target.
 */
#region Using Directives

using Server;
using Server.Targeting;
using Server.Items;
using Server.Mobiles;
using Server.Network;

using Server.ME.Logging;
#endregion

namespace Server.ME.Commands
{
	/// <summary>
	/// Releases a player from jail
	/// </summary>
	public class ReleaseCommand
	{
		[Usage( "Freilassen" ), Description( "Entlässt einen Spieler aus dem Jail" )]
		public static void Release_OnCommand( CommandEventArgs e )
		{
			PlayerMobile from = e.Mobile as PlayerMobile;

			from.Target = new ReleaseTarget( from );
		}

		public class ReleaseTarget : Target
		{
			public ReleaseTarget( PlayerMobile from ) : base( -1, false /*allowland*/ )
			{}
			protected override void OnTarget( Mobile from, object targeted )
			{
				PlayerMobile from2 = from as PlayerMobile;
				PlayerMobile target = targeted as PlayerMobile;

				if ( targeted is PlayerMobile )
				{
					// Only staff who are above Player and wear a BaseSuit on the outer torso are
					// refused; staff without the suit go on like players.
					if ( target.AccessLevel > AccessLevel.Player && target.FindItemOnLayer( Layer.OuterTorso ) is BaseSuit )
					{
						from.SendMessage( "Staffler kannst du nicht freilassen" );
						from2.Target = new ReleaseTarget( from2 );
					}
					else
					{
						// Either flag is enough, and both are cleared below.
						if ( target.Jailed || target.Catched )
						{
							if ( target.Map != Map.Internal )
							{
								target.MoveToWorld( target.LastLocation, target.LastMap );
								target.SendMessage( "Du wurdest freigelassen." );
								from2.SendMessage( "Du hast" + target.Name + " freigelassen." );
							}
							else
							{
								// A logged-out character on Map.Internal gets its saved place as
								// its logout position, so it appears there at its next login.
								target.LogoutMap = target.LastMap;
								target.LogoutLocation = target.LastLocation;
								from2.SendMessage( ""  + target.Name + "war ausgelogt, wird aber an seiner alten Position freigelassen." );
							}

							target.Jailed = false;
							target.Catched = false;
							CharLog.Log( LoggingService.support, CharLogType.BUSScommandRelease, from2, target.CharID.ToString() );
							CharLog.Log( LoggingService.support, CharLogType.BUSScommandReleased, target, from2.CharID.ToString() );
						}
						else
						{
							from.SendMessage( "" + target.Name + " ist bereits freigelassen." );
						}
						from2.Target = new ReleaseTarget( from2 );
					}
				}
				else
				{
					from.SendMessage( "Du kannst nur Spieler freilassen." );
					from2.Target = new ReleaseTarget( from2 );
				}
			}
		}
	}
}
