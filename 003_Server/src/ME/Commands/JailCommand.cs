/*
 * Lets staff jail a player into one of twelve fixed cells. The command takes an optional cell
 * number from 1 to 12 and opens a prompt for the reason. The typed reason arms a target cursor.
 * Targeting a player saves their current place in LastLocation/LastMap, which the release command
 * later reads, and moves them into the cell. The jailer and the jailed are both logged with the
 * reason. The cursor re-arms after every target, so several players can be jailed with the same
 * reason and cell.
 */
#region Using Directives
using System;

using Server;
using Server.Gumps;
using Server.Prompts;
using Server.Targeting;
using Server.Accounting;
using Server.Mobiles;
using Server.Network;

using Server.ME.Logging;
#endregion

namespace Server.ME.Commands
{
	/// <summary>
	/// Jails a player
	/// </summary>
	public class JailCommand
	{
		[Description( "Sperrt einen Charakter ein, in Zelle 1 - 12" ), Usage( "Einsperren <ZellenNr>" )]
		public static void Jail_OnCommand( CommandEventArgs e )
		{
			// With no argument, cell index 0 is used, which is cell 1.
			if ( e.Arguments.Length < 1 )
			{
				PlayerMobile from = e.Mobile as PlayerMobile;

				from.Prompt = new JailPrompt( from, 0 );
			}
			else if ( e.Arguments.Length == 1 )
			{
				try
				{
					// A non-numeric argument makes Parse throw, and the catch below prints the
					// usage lines instead.
					if ( Int32.Parse(e.Arguments[0]) >= 1 && Int32.Parse(e.Arguments[0]) <= 12 )
					{
						// Turns the 1-based cell number into an index into the twelve points: "12"
						// becomes 11, the last point.
						int CellNumber = Int32.Parse(e.Arguments[0]) - 1;

						PlayerMobile from = e.Mobile as PlayerMobile;

						from.Prompt = new JailPrompt( from, CellNumber );
					}
					else
					{
						e.Mobile.SendMessage( "Usage: #Einsperren <ZellenNr>" );
						e.Mobile.SendMessage( "Usage: #Einsperren" );
						return;
					}
				}
				catch
				{
					e.Mobile.SendMessage( "Usage: #Einsperren <ZellenNr>" );
					e.Mobile.SendMessage( "Usage: #Einsperren" );
				}
			}
			else
			{
				e.Mobile.SendMessage( "Usage: #Einsperren <ZellenNr>" );
				e.Mobile.SendMessage( "Usage: #Einsperren" );
			}
		}

		public class JailPrompt : Prompt
		{
			/// <summary>
			/// A 0-based cell index that is only passed on to JailTarget.
			/// </summary>
			public int Cell;
			public JailPrompt( PlayerMobile source, int CellNumber )
			{
				Cell = CellNumber;

				source.SendMessage( "Bitte gib den Grund des einsperrens an:" );
			}

			public override void OnCancel( Mobile from )
			{
				from.SendMessage( "Du hast das einsperren abgebrochen." );
			}

			public override void OnResponse( Mobile from, string text )
			{
				PlayerMobile mobile = from as PlayerMobile;

				// The typed text becomes the reason stored in both log entries; the cell index is
				// carried over unchanged.
				from.Target = new JailTarget( mobile, text, Cell );
			}
		}

		public class JailTarget : Target
		{
			public string text;
			public int Cell;

			public JailTarget( PlayerMobile source, string textPrompt, int CellNumber ) : base( -1, false /*allowland*/ )
			{
				Cell = CellNumber;
				text = textPrompt;
			}

			protected override void OnTarget( Mobile from, object targeted )
			{
				PlayerMobile target = targeted as PlayerMobile;
				PlayerMobile from2 = from as PlayerMobile;

				if ( targeted is PlayerMobile )
				{
					// Cell points in cell order, read at index Cell, which is 0 to 11.
					Point3D[] location =
						{
							new Point3D( 5161, 181, 0 ),
							new Point3D( 5161, 208, 0 ),
							new Point3D( 5161, 235, 0 ),
							new Point3D( 5161, 262, 0 ),
							new Point3D( 5161, 289, 0 ),
							new Point3D( 5161, 316, 0 ),
							new Point3D( 5161, 343, 0 ),
							new Point3D( 5161, 370, 0 ),
							new Point3D( 5161, 397, 0 ),
							new Point3D( 5161, 424, 0 ),
							new Point3D( 5161, 452, 0 ),
							new Point3D( 5161, 478, 0 )
						};

					// A player who is already jailed is neither moved nor logged; the jailer only
					// gets a message.
					if ( !target.Jailed )
					{
						// A character on Map.Internal is treated as logged out, so its logout
						// position is rewritten and it appears in the cell at its next login.
						if ( target.Map != Map.Internal )
						{
							// The previous place must be stored before the move, because the
							// release command sends the player back there.
							target.LastLocation = target.Location;
							target.LastMap = target.Map;
							target.MoveToWorld( location[Cell], Map.Cyrorix );
							// Turns the index back into the 1-based number shown to staff.
							int temp = Cell + 1;
							target.SendMessage( "Du wurdest ins Untersuchungsgefängnis Teleportiert." );
							from2.SendMessage( "Du hast"  + target.Name + " ins Untersuchungsgefängnis in Zelle '{0}' Teleportiert", temp );
						}
						else
						{
							target.LastLocation = target.LogoutLocation;
							target.LastMap = target.LogoutMap;
							target.LogoutMap = Map.Cyrorix;
							target.LogoutLocation = location[Cell];
							int temp = Cell + 1;
							from2.SendMessage( ""  + target.Name + "war ausgelogt, wird aber in der Zelle '{0}' einlogen.", temp );
						}

						// Only Player access level is flagged. Staff are moved and logged, but
						// Jailed stays false, so targeting them again repeats the whole jail.
						if ( target.AccessLevel == AccessLevel.Player )
						{
							target.Jailed = true;
						}
						// The jailer's entry carries the target's CharID and the jailed player's
						// entry carries the jailer's, so each log points to the other side.
						CharLog.Log( LoggingService.support, CharLogType.BUSScommandJail, from2, text, target.CharID.ToString() );
						CharLog.Log( LoggingService.support, CharLogType.BUSScommandJailed, target, text, from2.CharID.ToString() );
					}
					else
					{
						from.SendMessage( "" + target.Name + " ist bereits eingesperrt." );
					}
					from2.Target = new JailTarget( from2, text, Cell );
				}
				else
				{
					from.SendMessage( "Du kannst nur Spieler einsperren." );
					from2.Target = new JailTarget( from2, text, Cell );
				}
			}
		}
	}
}
