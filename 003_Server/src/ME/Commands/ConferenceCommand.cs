/*
 * Staff command that reads an optional room number and then lets the caller target players to send
 * to that conference room. The handler turns the argument into a zero-based index for a
 * ConferenceTarget. That target moves the chosen player, flags and logs the move for both
 * characters, and then re-arms itself.
 */
using System;
using Server;
using Server.Mobiles;
using Server.Targeting;

namespace Server.ME.Commands
{
	public class ConferenceCommand
	{
		[Usage( "Besprechung <RaumNr>" )]
		[Description( "Teleportiert einen Charakter in einen Besprechungsraum 1 - 12" )]
		public static void Conference_OnCommand( CommandEventArgs e )
		{
			// With no argument the room index defaults to 0, and the else branch below still runs,
			// so the usage lines are sent as well.
			if( e.Arguments.Length < 1 )
			{
				PlayerMobile m = e.Mobile as PlayerMobile;
				m.Target = new ConferenceTarget( m, 0 );
			}

			if( e.Arguments.Length == 1 )
			{
				try
				{
					// Accepts 1 to 12, so "3" gives index 2 and selects p[2]; a non-numeric
					// argument makes Parse throw and lands in the catch.
					if( Int32.Parse( e.Arguments[0] ) >= 1 && Int32.Parse( e.Arguments[0] ) <= 12 ) 
					{
						int iNewCell = Int32.Parse( e.Arguments[0] ) - 1;
						PlayerMobile m = e.Mobile as PlayerMobile;
						m.Target = new ConferenceTarget( m, iNewCell );
					}
					else 
					{
						e.Mobile.SendMessage( "Usage: #Besprechung <RaumNr>" );
						e.Mobile.SendMessage( "Usage: #Besprechung" );
						return;
					}
				}
				catch
				{
				e.Mobile.SendMessage( "Usage: #Besprechung <RaumNr>" );
				e.Mobile.SendMessage( "Usage: #Besprechung" );
				}
			}
			else
			{
				e.Mobile.SendMessage( "Usage: #Besprechung <RaumNr>" );
				e.Mobile.SendMessage( "Usage: #Besprechung" );
			}
		}

		public class ConferenceTarget : Target
		{
			/// <summary>
			/// Zero-based room index into the table in OnTarget, from 0 to 11.
			/// </summary>
			public int Cell;
			
			public ConferenceTarget( PlayerMobile source, int CellNumber ) : base( -1, false )
			{
				Cell = CellNumber;
			}

			protected override void OnTarget( Mobile from, object targeted )
			{
				PlayerMobile m = targeted as PlayerMobile;
				PlayerMobile g = from as PlayerMobile;
				if( targeted is PlayerMobile )
				{
					int iCell;
					// The rooms share x and z and step 27 tiles along y, starting at 182.
					Point3D[] p = new Point3D[12]
				{
					new Point3D( 5187, 182, 1 ),
					new Point3D( 5187, 209, 1 ),
					new Point3D( 5187, 236, 1 ),
					new Point3D( 5187, 263, 1 ),
					new Point3D( 5187, 290, 1 ),
					new Point3D( 5187, 317, 1 ),
					new Point3D( 5187, 344, 1 ),
					new Point3D( 5187, 371, 1 ),
					new Point3D( 5187, 398, 1 ),
					new Point3D( 5187, 425, 1 ),
					new Point3D( 5187, 452, 1 ),
					new Point3D( 5187, 479, 1 ),
				};

					if( !m.Jailed )
					{
						// A player on Map.Internal is logged out, so instead of moving them, their
						// logout position is rewritten and they log in inside the room.
						if( m.Map != Map.Internal )
						{
							m.LastLocation = m.Location;
							m.LastMap = m.Map;
							m.MoveToWorld( p[Cell], Map.Mittelerde );
							iCell = Cell + 1;
							m.SendMessage( "Du wurdest in den Besprechungsraum Teleportiert." );
							g.SendMessage( "Du hast" + m.Name + " in Besprechungsraum Nummer '{0}' Teleportiert", iCell.ToString() );
						}
						else
						{
							m.LastLocation = m.LogoutLocation;
							m.LastMap = m.LogoutMap;
							m.LogoutMap = Map.Mittelerde;
							m.LogoutLocation = p[Cell];
							iCell = Cell + 1;
							g.SendMessage( "" + m.Name + "war ausgelogt, wird aber in Besprechungsraum Nummer '{0}' einlogen.", iCell.ToString() );
						}		
						// Only player-level characters get Catched set.
						if( m.AccessLevel == AccessLevel.Player )
						{
							m.Catched = true;
						}
						string strTarget = "in Besprechungsraum" + iCell + " teleportiert";
						ME.Logging.CharLog.Log( ME.Logging.LoggingService.support, ME.Logging.CharLogType.BUSScommandConference, g, strTarget, m.CharID.ToString() );
						ME.Logging.CharLog.Log( ME.Logging.LoggingService.support, ME.Logging.CharLogType.BUSScommandConferenced, m, strTarget, g.CharID.ToString() );
					}
					else
					{
						from.SendMessage( "" + m.Name + " ist bereits eingesperrt." );
					}
					// Re-arms the cursor with the same room, so the caller can keep picking
					// players.
					g.Target = new ConferenceTarget( g, Cell );
					return;
				}
				from.SendMessage( "Du kannst nur Spieler in Besprechungsräume teleportieren." );
				g.Target = new ConferenceTarget( g, Cell );
			}
		}
	}
}
