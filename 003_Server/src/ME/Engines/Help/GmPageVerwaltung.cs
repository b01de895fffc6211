/*
 * Builds the GM list of open calls of types T, HP, A and Q. The rl command, and the PlayerMobile
 * constructor, first run CallSort on each visible call to delete calls whose character no longer
 * resolves, then start an asynchronous count query. CountPages starts the list query only when the
 * count is above zero. ReadPages resolves each row's character name, responsible staff name and
 * type label, builds one part per row and gives the parts and raw rows to GMPG. Results pass
 * between the callbacks through ThreadStatic fields.
 */
#region Using Directives
using System;
using System.Collections;

using Server;
using Server.Accounting;
using Server.Network;
using Server.Gumps;
using Server.Mobiles;
using Server.Prompts;
using Server.Items;
using Server.Targeting;

using Server.ME;
using Server.ME.Commands;
using Server.ME.Database;
using Server.ME.Gumps;
using Server.ME.Logging;
#endregion

namespace Server.ME.Engines.Help
{
	/// <summary>
	/// Description: A nice calls overview gump for GM's
	/// </summary>
	public class GMPageVerwaltung : DynamicPageGumpPart
	{
		#region Variables

		/// <summary>
		/// Each query's callback runs on its own thread, which has its own copy: result holds its
		/// count query and pages its list query; an open list gump keeps its own rows.
		/// </summary>
		[ThreadStatic]
		public static object[][] result = null;
		[ThreadStatic]
		public static object[][] pages = null;
		/// <summary>
		/// Holds the caller's mobile found in ReadPages, which is passed into each part so that
		/// NetState can colour it.
		/// </summary>
		private static  PlayerMobile netmob;
		/// <summary>
		/// Set only by the detail constructor; in the other instances it stays null and NetState
		/// returns hue 0.
		/// </summary>
		private PlayerMobile m_mob;

		#endregion

		/// <summary>
		/// Row count from CountPages, on its thread; it only decides whether the list query is run.
		/// </summary>
		[ThreadStatic]
		public static long pagecount = -1;

		#region constructors

		/// <summary>
		/// Constructor for an empty gump
		/// </summary>
		public GMPageVerwaltung() : base( 570, 14 )
		{
			// Empty
		}

		/// <summary>
		/// Constructor for all GMs
		/// </summary>
		public GMPageVerwaltung( PlayerMobile from ) : base( 570, 14 )
		{
			// Does the same cleanup and asynchronous count as the rl command; the instance itself
			// gets no buttons or labels.
			try
			{
				object[][] callSort = Database.Database.ExecuteQuery( "SELECT count(*) AS num_rows FROM calls WHERE visible = 1 AND (call_type='T' OR call_type='HP' OR call_type='A' OR call_type='Q')" );
				// The count(*) value is read as a long.
				long callcount = (long)callSort[0][0];
				if ( callcount > 0 )
				{
					object[][] result = Database.Database.ExecuteQuery( "SELECT charid FROM calls WHERE visible = 1 AND (call_type='T' OR call_type='HP' OR call_type='A' OR call_type='Q')" );
					if (result.Length != 0)
					{
						// CallSort runs once per visible call, so a character with several calls
						// is checked several times.
						for ( int i = 0; i < callcount; i++ )
						{
							CallSort( result[i][0].ToString() );
						}
					}
					else
					{
						from.SendMessage( "Datenbankfehler bei der Callvorsortierung." );
					}
				}
			}
			catch ( Exception texc )
			{
				ErrorLog.Log( LoggingService.core, ErrorLogType.SQLQuery, texc );
			}

			// The count result arrives later in CountPages, with the requesting mobile as the
			// async state.
			Database.Database.BeginExecuteQuery( CountPages, from, "SELECT count(*) AS num_rows FROM calls WHERE visible = 1 AND (call_type='T' OR call_type='HP' OR call_type='A' OR call_type='Q')" );
		}

		/// <summary>
		/// Constructor with details to add a part
		/// </summary>
		public GMPageVerwaltung( PlayerMobile owner, string id, string responsible, string calltype, string calltime, string charid, PlayerMobile m, string name ) : base( 570, 14 )
		{
			m_mob = m;

			// Reply button ID 3, which GMPG.OnPartResponse handles for this part's index.
			AddButton( 533, 1, 534, 535, 3, GumpButtonType.Reply, 0 );

            // Every label in a row gets the hue from NetState(): 64 if the caller has a network
            // state, 32 if not.
            AddLabel( 0, 0, NetState(), "" + id );
            // Shows the caller as name followed by charid in brackets, for example "Name(17)".
            AddLabel(
                60,
                0,
                NetState(),
                "" + name + "(" + charid + ")" );
            AddLabel( 290, 0, NetState(), "" + calltype );
			AddLabel( 391, 0, NetState(), "" + calltime );
		}
		#endregion

		/// <summary>
		/// Default handler for the page list
		/// </summary>
		[Usage( "rl" ), Description( "Zeigt die Liste der aktuellen Rufe an" )]
		public static void GMGump_OnCommand( CommandEventArgs args )
		{
			PlayerMobile mobile = args.Mobile as PlayerMobile;

			try
			{
				object[][] callSort = Database.Database.ExecuteQuery( "SELECT count(*) AS num_rows FROM calls WHERE visible = 1 AND (call_type='T' OR call_type='HP' OR call_type='A' OR call_type='Q')" );
				long callcount = (long)callSort[0][0];
				if ( callcount > 0 )
				{
					object[][] result = Database.Database.ExecuteQuery( "SELECT charid FROM calls WHERE visible = 1 AND (call_type='T' OR call_type='HP' OR call_type='A' OR call_type='Q')" );
					if (result.Length != 0)
					{
						for ( int i = 0; i < callcount; i++ )
						{
							CallSort( result[i][0].ToString() );
						}
					}
					else
					{
						mobile.SendMessage( "Datenbankfehler bei der Callvorsortierung." );
					}
				}
			}
			catch ( Exception texc )
			{
				ErrorLog.Log( LoggingService.core, ErrorLogType.SQLQuery, texc );
			}

			// Counts the same set of calls as the constructor, with the conditions written in a
			// different order.
			Database.Database.BeginExecuteQuery( CountPages, mobile, "SELECT count(*) AS num_rows FROM calls WHERE (call_type='T' OR call_type='HP' OR call_type='A' OR call_type='Q') AND visible = 1" );
		}

		#region functions
		/// <summary>
		/// Counts the number of pages
		/// </summary>
		public static void CountPages( IAsyncResult ares )
		{
			PlayerMobile mobile = ares.AsyncState as PlayerMobile;

			// If the query has already finished, its rows are taken from the AsyncThread;
			// otherwise EndExecuteQuery supplies them.
			if ( ares.IsCompleted )
			{
				result = ( (Database.AsyncThread)ares ).AsyncResult as object[][];
			}
			else
			{
				result = Database.Database.EndExecuteQuery( ares );
			}

			if ( Database.Database.IsEmptyResult( result ) )
			{
				mobile.SendMessage( "Es liegen keine Pages vor." );
				return;
			}

			// The count only decides whether the list query runs; the list itself has its own
			// length.
			pagecount = (long)result[0][0];

			if ( pagecount > 0 )
			{
				// The rows come back newest first, and that order becomes the order of the parts.
				Database.Database.BeginExecuteQuery( ReadPages, mobile, "SELECT callid, responsible, call_type, call_time, charid FROM calls WHERE visible = 1 AND (call_type='T' OR call_type='HP' OR call_type='A' OR call_type='Q') ORDER BY call_time DESC" );
			}
			else
			{
				mobile.SendMessage( "Es liegen keine Pages vor." );
			}
		}

		/// <summary>
		/// Combines the pages
		/// </summary>
		public static void ReadPages( IAsyncResult ares )
		{
			try
			{
				ArrayList list = new ArrayList();
				ArrayList rows = new ArrayList();
				PlayerMobile mobile = ares.AsyncState as PlayerMobile;

				if ( ares.IsCompleted )
				{
					pages = ( (Database.AsyncThread)ares ).AsyncResult as object[][];
				}
				else
				{
					pages = Database.Database.EndExecuteQuery( ares );
				}

				// An empty list result ends the callback without any message to the mobile.
				if ( pages == null || pages.Length == 0 || pages[0].Length == 0 )
				{
					return;
				}

				

				// Index i follows the ORDER BY call_time DESC order, newest first; GMPG later uses
				// the part index to reach the same row in the rows kept with it.
				for ( int i = 0; i < pages.Length; i++ )
				{
                    // The testserver value comes from Config.ServerType, so only characters of the
                    // running server type match.
                    object[][] playerNameandSerResult = Database.Database.ExecuteQuery("SELECT name, serial FROM chars WHERE charid={0} AND aktiviert=1 AND testserver={1}", pages[i][4].ToString(), (int)Config.ServerType);
                    if (Database.Database.IsEmptyResult(playerNameandSerResult))
                    {
                        ErrorLog.Log(LoggingService.core, ErrorLogType.Error, String.Format("Das Auslesen von name, serial FROM chars WHERE charid={0} AND aktiviert=1 AND testserver=0.(PageVerwaltung, ReadPages) => Lösche Pages dieses Chars", pages[i][4].ToString()));
                        // A call whose character has no active row is deleted with all other calls
                        // of that charid, and the row is skipped.
                        Database.Database.ExecuteNonQuery("DELETE FROM calls WHERE charid={0}", pages[i][4].ToString());
                        continue;
                    }
                    String playerName = playerNameandSerResult[0][0].ToString();
                    int playerSerial = (int)playerNameandSerResult[0][1];
					if ( World.FindMobile( playerSerial ) is PlayerMobile )
					{
						netmob = World.FindMobile( playerSerial ) as PlayerMobile;
					}
					if (netmob != null)
					{
                        // A null responsible becomes 0; 0, -1 and empty are all shown as "kein
                        // Bearbeiter". Any other value is treated as a serial and replaced by that
                        // character's name, and it stays raw if no name is found.
                        if ( pages[i][1] == null )
                        {
                            pages[i][1] = 0;
                        }
						String responsibleChar = "" + pages[i][1];
                        if ( responsibleChar == "" || ( responsibleChar ==  "0" || responsibleChar == "-1" ) )
                        {
                            pages[i][1] = "kein Bearbeiter";
                        }
                        else
                        {
                            object[][] responsibleCharName = Database.Database.ExecuteQuery("SELECT name FROM chars WHERE serial={0} AND aktiviert=1 AND testserver={1} AND block='0'", responsibleChar, (int)Config.ServerType);
                            if (Database.Database.IsEmptyResult(responsibleCharName))
                            {
                                ErrorLog.Log(LoggingService.core, ErrorLogType.Error, String.Format("Das Auslesen von name FROM chars WHERE serial={0} AND aktiviert=1 AND testserver=0.(PageVerwaltung, ReadPages)", responsibleChar));
                            }
                            else
                            {
                                pages[i][1] = responsibleCharName[0][0];
                            }
                        }

                        // Maps the four type codes to German labels; any other code is shown
                        // unchanged.
                        String rufTyp = "" + pages[i][2];
						if ( rufTyp == "T" )
						{
							pages[i][2] = "Technik";
						}
						if ( rufTyp == "A" )
						{
							pages[i][2] = "Gamemaster";
						}
						if ( rufTyp == "Q" )
						{
							pages[i][2] = "Quest";
						}
						if ( rufTyp == "HP" )
						{
							pages[i][2] = "Homepage";
						}

						// The part and its raw row are added together, so part index i and
						// m_rows[i] always describe the same call; skipped rows go into neither
						// list.
						list.Add( new GMPageVerwaltung( mobile, pages[i][0].ToString(), pages[i][1].ToString(), pages[i][2].ToString(), pages[i][3].ToString(), pages[i][4].ToString(), netmob, playerName ) );
						rows.Add( pages[i] );
					}
				}

				if ( list.Count != 0 )
				{
					GMPG gump = new GMPG( list );
					// Must be set before sending, because OnPartResponse reads the rows by part
					// index.
					gump.m_rows = rows;
					mobile.SendGump( gump );
				}
				else
				{
					mobile.SendMessage("Es liege keine Rufe vor");
				}
			}
			catch ( Exception texc )
			{
				ErrorLog.Log( LoggingService.core, ErrorLogType.SQLQuery, texc );
			}
		}

		/// <summary>
		/// Checks for an open session -> red = offline / green = ingame
		/// </summary>
		public int NetState()
		{
			// Only detail parts have a mobile; the other instances return hue 0.
			if ( m_mob != null )
			{
				int red = 32; // Red
				int green = 64; // Green

				Server.Network.NetState state = m_mob.NetState;

				if ( state == null )
				{
					return red;
				}
				else
				{
					return green;
				}
			}
			else
			{
				return 0;
			}
		}
		
		/// <summary>
		/// Checks the database for pages of non-existent or deleted characters
		/// </summary>
		public static void CallSort( string charid )
		{
            // Nothing is deleted unless both the active character row (block=0) and at least one
            // call for the charid are found.
            object[][] seachChar = Database.Database.ExecuteQuery("SELECT name, serial FROM chars WHERE charid={0} AND aktiviert=1 AND testserver={1} AND block=0", charid, (int)Config.ServerType);
            object[][] searchCall = Database.Database.ExecuteQuery("SELECT callid FROM calls WHERE charid={0} ",charid);
			if (seachChar.Length != 0 && searchCall.Length != 0)
			{
				string playerName = seachChar[0][0].ToString();
				int netmobSerial = (int)seachChar[0][1];
				string callid = searchCall[0][0].ToString();

				// A negative serial deletes all calls of the four types for this charid, and the
				// log records the first callid found.
				if ( netmobSerial < 0 )
				{
					Database.Database.ExecuteNonQuery( "DELETE FROM calls WHERE charid='{0}' AND (call_type='T' OR call_type='HP' OR call_type='A' OR call_type='Q')", charid );
					CharLog.Log( LoggingService.support, CharLogType.BUSSautoDeleteCallSerial, callid, charid );
				}
				else
				{
					PlayerMobile m = null;

					if ( World.FindMobile( netmobSerial ) is PlayerMobile )
					{
						m = World.FindMobile( netmobSerial ) as PlayerMobile;
					}

					// A serial that does not resolve to a PlayerMobile in the world, or an empty
					// name, deletes the calls the same way as a negative serial.
					if ( m == null || playerName == null || playerName == "" )
					{
						Database.Database.ExecuteNonQuery( "DELETE FROM calls WHERE charid='{0}' AND (call_type='T' OR call_type='HP' OR call_type='A' OR call_type='Q')", charid );
						CharLog.Log( LoggingService.support, CharLogType.BUSSautoDeleteCallNoMob, callid, charid );
					}
				}
			}
		}
		#endregion
	}
}
