/*
 * Runs the player help menu. A help request or the Hilfe command opens SpielerGump for players
 * below Counselor and GMMenue for staff. From the menu a player can file a page or a complaint. A
 * page first counts the player's open calls asynchronously in ReadPage, then writes a calls row in
 * PageHandle. A complaint goes through CaseTarget to pick the accused player; CaseTarget writes
 * the complaint itself when it has the gump's text, and otherwise hands over to CasePrompt to ask
 * for a reason. Each filed page or complaint is broadcast to online staff and written to the
 * character log.
 */
using System;

using Server;
using Server.Gumps;
using Server.Items;
using Server.Misc;
using Server.Network;
using Server.Mobiles;
using Server.Prompts;
using Server.Targeting;
using LORVITRA;
using MySql.Data.MySqlClient;
using Server.ME.Logging;
using Server.ME.Database;

namespace Server.ME.Engines.Help
{
        public class SpielerGump : Gump
        {
                /// <summary>
                /// The player this gump belongs to; responses, messages, database rows and position
                /// data all use this player rather than the NetState sender.
                /// </summary>
                private Server.Mobiles.PlayerMobile m_Owner;
                /// <summary>
                /// Department code written into the calls row by PageHandle: 2 for Technik, 3 for
                /// Quest, 1 for general requests.
                /// </summary>
                public int callType;
		
		/// <summary>
		/// Holds the rows of the open-call count query, filled in by ReadPage when the query
		/// completes.
		/// </summary>
		object[][] result;
		/// <summary>
		/// Only msgs[0] is ever read, so this constructor opens the menu with an empty message box.
		/// </summary>
		public SpielerGump( Server.Mobiles.PlayerMobile owner ) : this( owner, new string[]
			{
				string.Empty,
				string.Empty,
				string.Empty
			} )
		{
		}
		
		public static void Initialize()
		{
			EventSink.HelpRequest += new HelpRequestEventHandler( EventSink_HelpRequest );
		}
		
		[Description( "Öffnet den Hilfe Dialog" )]
		[Usage( "Hilfe" )]
		public static void Hilfe_OnCommand( CommandEventArgs e )
		{
			PlayerMobile pm = e.Mobile as PlayerMobile;
			// The two access checks are complementary, so a player gets exactly one of the two
			// menus.
			if( pm.AccessLevel < AccessLevel.Counselor )
			{
				pm.SendGump( new SpielerGump( pm ) );
			}
			if( pm.AccessLevel >= AccessLevel.Counselor )
			{
				pm.SendGump( new GMMenue( pm ) );
			}
		}
		
		[Description( "Sofort eine Beschwerde absetzen, ohne Gump" )]
		[Usage( "Beschwerde" )]
		public static void Beschwerde_OnCommand( CommandEventArgs e )
		{
			// Without RelayInfo, CaseTarget's m_info stays null, so the reason is asked through
			// CasePrompt after a player is picked.
			e.Mobile.Target = new CaseTarget( e.Mobile as PlayerMobile );
		}
		
		private static void EventSink_HelpRequest( HelpRequestEventArgs e )
		{
			PlayerMobile pm = e.Mobile as PlayerMobile;
			// Returns early while a SpielerGump is already open, so repeated help requests do not
			// stack copies of the menu.
			foreach( Gump g in e.Mobile.NetState.Gumps )
			{
				if( g is SpielerGump )
				{
					return;
				}
			}
			if( pm.AccessLevel < AccessLevel.Counselor )
			{
				pm.SendGump( new SpielerGump( pm ) );
			}
			if( pm.AccessLevel >= AccessLevel.Counselor )
			{
				pm.SendGump( new GMMenue( pm ) );
			}
		}
		
		public SpielerGump( PlayerMobile owner, string[] msgs ) : base( 60, 40 )
		{
			m_Owner = owner;
			// Closing any earlier SpielerGump first means a resend, as after FAQ or an empty
			// message, replaces the menu rather than doubling it.
			m_Owner.CloseGump( typeof( SpielerGump ) );
			Closable = true;
			Disposable = true;
			Dragable = true;
			Resizable = false;
			AddPage( 0 );
			AddImage( 107, 41, 513 );
			AddBackground( 134, 210, 154, 120, 9300 );
			AddLabel( 212, 164, 0, @"B.U.S.S. - Das Beschwerde und Support System" );
			AddButton( 131, 209, 522, 523, (int)Buttons.Button_FAQ, GumpButtonType.Reply, 0 ); // (int) Buttons.Button_FAQ
			AddButton( 131, 269, 522, 523, (int)Buttons.Button_ShowPage, GumpButtonType.Reply, 0 ); // (int) Buttons.Button_ShowPage
			AddButton( 131, 299, 522, 523, (int)Buttons.Button_Page, GumpButtonType.Reply, 0 ); // (int) Buttons.Button_Page
			AddLabel( 169, 274, 0, @"Rufe einsehen" );
			AddLabel( 169, 304, 0, @"Ruf senden" );
			AddLabel( 169, 214, 0, @"FAQ" );
			AddBackground( 292, 210, 290, 135, 9300 );
			AddLabel( 292, 192, 0, @"Nachricht:" );
			// This is the gump's only text entry (ID 5), so PageHandle and CaseTarget read it as
			// TextEntries[0].
			AddTextEntry( 301, 218, 270, 117, 0, (int)Buttons.PageText, msgs[0] ); // (int) Buttons.PageText
			AddBackground( 134, 348, 447, 75, 9300 );
			AddLabel( 137, 330, 0, @"Art der Nachricht:" );
			// The three radios form one group with IDs 10 to 12; Allgemein starts selected, so by
			// default callType becomes 1.
			AddRadio( 131, 342, 521, 520, false, (int)Buttons.Radio_Area_Technik ); // (int) Buttons.Radio_Area_Technik
			AddRadio( 278, 342, 521, 520, false, (int)Buttons.Radio_Area_Quest ); // (int) Buttons.Radio_Area_Quest
			AddRadio( 427, 342, 521, 520, true, (int)Buttons.Radio_Area_Allgemein ); // (int) Buttons.Radio_Area_Allgemein
			AddButton( 282, 388, 522, 523, (int)Buttons.Send_Case, GumpButtonType.Reply, 0 ); // (int) Buttons.Send_Case
			AddLabel( 173, 354, 0, @"Technik" );
			AddLabel( 320, 354, 0, @"Quest" );
			AddLabel( 469, 354, 0, @"allg. Anfrage" );
			AddLabel( 320, 393, 0, @"Beschwerde" );
			AddLabel( 191, 192, 0, @"Menü" );
		}
		
		public override void OnResponse( Server.Network.NetState sender, RelayInfo info )
		{
			// Closing the gump returns button 0, which matches no case and does nothing.
			int buttontype = info.ButtonID;
			switch ( buttontype )
			{
					case (int)Buttons.Button_FAQ:
						m_Owner.LaunchBrowser( "http://www.shard.example/faq.php" );
						// Sending this gump again after launching the browser keeps the menu open.
						m_Owner.SendGump( this );
						break;
						
					case (int)Buttons.Button_ForumSearch:
						break;
					case (int)Buttons.Button_Page:
						// The open-call count runs asynchronously, and info is passed as the async
						// state so that ReadPage can later reach the typed text and radio choice.
						Database.Database.BeginExecuteQuery( new AsyncCallback( ReadPage ), info, "SELECT count(*) AS num_rows FROM calls WHERE charid={0} AND (call_type='T' OR call_type='HP' OR call_type='A' OR call_type='Q')", m_Owner.CharID.ToString() );
						break;
					case (int)Buttons.Button_ShowPage:
						m_Owner.SendGump( new SpielerPageVerwaltung( m_Owner ) );
						break;
						
					case (int)Buttons.PageText:
						break;
					case (int)Buttons.Radio_Area_Technik:
						break;
					case (int)Buttons.Radio_Area_Quest:
						break;
					case (int)Buttons.Radio_Area_Allgemein:
						break;
					case (int)Buttons.Send_Case:
						// Passing info lets CaseTarget file the complaint straight from the gump's
						// text without prompting.
						m_Owner.Target = new CaseTarget( m_Owner, info );
						break;
			}
		}
		
		public void ReadPage( IAsyncResult ares )
		{
			// Rows come either from AsyncThread.AsyncResult when the query has already finished,
			// or from EndExecuteQuery, which waits for it.
			if ( ares.IsCompleted )
			{
				result = ( ares as AsyncThread ).AsyncResult as object[][];
			}
			else
			{
				result = Database.Database.EndExecuteQuery( ares );
			}
			
			// The count is unboxed directly as long. For example, with 3 open calls the page is
			// refused and the player is sent to the page list; with 2 it goes ahead.
			long Helporders = (long)result[0][0];
			if ( Helporders >= 3 )
			{
				m_Owner.SendMessage( "Du darfst nicht mehr als 3 Rufe gleichzeitig aktiv haben" );
				m_Owner.SendGump( new SpielerPageVerwaltung( m_Owner ) );
				return ;
			}
			RelayInfo info = ares.AsyncState as RelayInfo;
			PageHandle( info );
		}
		public void PageHandle( RelayInfo info )
		{
			// An empty message reopens the menu with a hint instead of writing a call.
			if ( info.TextEntries[0].Text.Length != 0 )
			 {
			 	Point3D pl = m_Owner.Location;
				m_Owner.SendMessage( "Ruf Abgeschickt." );
				// Each radio is checked in turn, and only one in the group can be switched; if
				// none is switched, callType keeps its current value.
				if ( info.IsSwitched( (int)Buttons.Radio_Area_Technik ) )
				{
					m_Owner.SendMessage( "An die Technik-Abteilung," );
					callType = 2;
				}
				if ( info.IsSwitched( (int)Buttons.Radio_Area_Quest ) )
				{
					m_Owner.SendMessage( "An die Quest-Abteilung," );
					callType = 3;
				}
				if ( info.IsSwitched( (int)Buttons.Radio_Area_Allgemein ) )
				{
					m_Owner.SendMessage( "An die Gamemaster," );
					callType = 1;
				}
				m_Owner.SendMessage( info.TextEntries[0].Text );
				// The text is cut to its first 254 characters and escaped before it is formatted
				// into the insert. For example, a 300-character message keeps characters 0 to 253.
				// The position and map are the player's at send time, and status and visible are
				// both written as 1.
				Database.Database.ExecuteNonQuery( "INSERT INTO calls(charid, call_time, call_type, message, x, y, z, map, status, visible) VALUES ( '{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', 1, 1 )", m_Owner.CharID, Database.Database.GetTimeStamp14(), callType, MySqlHelper.EscapeString( info.TextEntries[0].Text.Length > 254 ? info.TextEntries[0].Text.Substring( 0, 254 ) : info.TextEntries[0].Text ), pl.X, pl.Y, pl.Z, GetMapByte() );
				// Staff receive the full, untruncated text in hue 1154.
				BroadcastMessage( AccessLevel.Counselor, 1154, "Neuer Ruf liegt vor!" );
				BroadcastMessage( AccessLevel.Counselor, 1154, m_Owner.Name + " hat folgendes Problem:" );
				BroadcastMessage( AccessLevel.Counselor, 1154, info.TextEntries[0].Text );
				CharLog.Log( LoggingService.support, CharLogType.BUSScall, m_Owner, info.TextEntries[0].Text  );
			}
			else
			{
				m_Owner.SendGump( this );
				m_Owner.SendMessage( "Bitte alle Felder ausfüllen." );
			}
		}
		
		/// <summary>
		/// Returns 1 for Mittelerde, 3 for Auslagerungen and 255 for any other map.
		/// </summary>
		public byte GetMapByte()
		{
			if ( m_Owner.Map == Map.Mittelerde )
			{
				return (byte) 1;
			}
			else if ( m_Owner.Map == Map.Auslagerungen )
			{
				return (byte) 3;
			}
			return (byte) 255;
		}
		
		public static void BroadcastMessage( AccessLevel ac, int hue, string message )
		{
			// Goes through every connected state, skips those without a mobile, and sends to
			// mobiles at or above the given access level.
			foreach( NetState ns in NetState.Instances )
			{
				Mobile m = ns.Mobile;
				
				if ( m != null && m.AccessLevel >= ac )
				{
					m.SendMessage( hue, message );
				}
			}
		}
		
		/// <summary>
		/// Implicit values run FAQ 1, ForumSearch 2, Page 3, ShowPage 4, PageText 5; Send_Case is 6
		/// and the radios are 10 to 12. Buttons, the text entry and the radios share this
		/// numbering, so new members must not reuse a value.
		/// </summary>
		public enum Buttons : int
		{
			Button_FAQ = 1,
			Button_ForumSearch,
			Button_Page,
			Button_ShowPage,
			PageText,
			Radio_Area_Technik = 10,
			Radio_Area_Quest,
			Radio_Area_Allgemein,
			Send_Case = 6
		}
		
		/// <summary>
		/// Lets the reporter pick the accused player, with unlimited range (-1) and no ground
		/// targets.
		/// </summary>
		public class CaseTarget : Target
		{
			private RelayInfo m_info;
			
			public CaseTarget( PlayerMobile owner ) : base( -1, false )
			{
				owner.SendMessage( "Bitte wähle den Übeltäter." );
			}
			
			public CaseTarget( PlayerMobile owner, RelayInfo info ) : base( -1, false )
			{
				m_info = info;
				
				owner.SendMessage( "Bitte wähle den Übeltäter." );
			}
			
			protected override void OnTarget( Mobile from, object targeted )
			{
				try
				{
					PlayerMobile targ = targeted as PlayerMobile;
					PlayerMobile plr = from as PlayerMobile;
					
					// Choosing oneself is caught before any database work.
					if ( from.Equals( targeted ) )
					{
						from.SendMessage( "Du kannst dich nicht über dich selber beschweren." );
					}
					else if ( targeted is PlayerMobile )
					{
						// With gump text the complaint is written here; without it, the reason is
						// asked through CasePrompt.
						if ( m_info != null && m_info.TextEntries.Length > 0 )
						{
							// The timestamp is taken once, so the same value is inserted and then
							// used to find the new call's id.
							string time = Database.Database.GetTimeStamp14();
							
							// Checks that the accused has a character row that is active, matches
							// this server type and is not blocked. If not, the error is logged and
							// the method returns without telling the player and without writing a
							// call.
							object[][] ret = Database.Database.ExecuteQuery( "SELECT accountID FROM chars WHERE charid={0} AND aktiviert=1 AND testserver={1} AND block=0", targ.CharID, (int) Config.ServerType );
							
							if ( Database.Database.IsEmptyResult( ret ) )
							{
								ErrorLog.Log( LoggingService.core, ErrorLogType.Error, "Das Auslesen der accountID FROM chars WHERE charid AND aktiviert=1 AND testserver=0 ist fehlgeschlagen.(Beschwerde, Target)" );
								return;
							}
							
							// A complaint is stored with call_type 'B'. charid is the accused and
							// charid_accusator is the reporter.
							Database.Database.ExecuteNonQuery( "INSERT INTO calls( charid, charid_accusator, call_type, call_time, message) VALUES ( '{0}', '{1}', 'B', '{2}', '{3}' )", targ.CharID, plr.CharID, time, MySqlHelper.EscapeString( m_info.TextEntries[0].Text.Length > 254 ? m_info.TextEntries[0].Text.Substring( 0, 254 ) : m_info.TextEntries[0].Text ) );
							plr.SendMessage( "Beschwerde an die Gamemaster abgeschickt." );
							
							// Reads back the callid by accused, reporter and timestamp; that id is
							// logged as the case number for both characters.
							object[][] caseid = Database.Database.ExecuteQuery( "SELECT callid FROM calls WHERE charid={0} AND charid_accusator={1} AND call_time={2}", targ.CharID, plr.CharID, time);
							if ( Database.Database.IsEmptyResult( caseid ) )
							{
								ErrorLog.Log( LoggingService.core, ErrorLogType.Error, "Das Auslesen der callid FROM calls WHERE charid AND.... ist fehlgeschlagen.(Beschwerde, Target)" );
								return;
							}
							if ( caseid.Length > 0 )
							{
								CharLog.Log( LoggingService.support, CharLogType.BUSSaccusation, plr, caseid[0][0].ToString(), targ.CharID.ToString() );
								CharLog.Log( LoggingService.support, CharLogType.CharBUSSaccused, targ, caseid[0][0].ToString(), plr.CharID.ToString() );
							}
							else
							{
								plr.SendMessage( "Datenbankfehler bei der CaseID abfrage." );
							}
							// Complaint broadcasts use hue 32, unlike the 1154 used for pages.
							BroadcastMessage( AccessLevel.Counselor, 32, "Neue Beschwerde liegt vor!" );
							BroadcastMessage( AccessLevel.Counselor, 32, string.Format( "{0} hat sich über {1} beschwert", plr.Name, targ.Name ) );
							BroadcastMessage( AccessLevel.Counselor, 32, m_info.TextEntries[0].Text );
						}
						else
						{
							SpielerGump.CasePrompt.PromptReason( plr, targ );
						}
					}
					else
					{
						from.SendMessage( "Du kannst dich nur über andere Spieler Beschweren." );
					}
				}
				catch ( Exception e )
				{
					from.SendMessage( "Error im Supportsystem, bitte erneut versuchen" );
					ErrorLog.Log( LoggingService.support, ErrorLogType.Error, e );
				}
			}
		}
		
		/// <summary>
		/// Asks the reporter for a free-text reason once an accused player has been chosen without
		/// gump text.
		/// </summary>
		public class CasePrompt : Prompt
		{
			private PlayerMobile m_source;
			private PlayerMobile m_target;
			
			public CasePrompt( PlayerMobile source, PlayerMobile target )
			{
				m_source = source;
				m_target = target;
				m_source.SendMessage( "Bitte gib den Grund für deine Beschwerde ein." );
			}
			public static void PromptReason( Mobile msource, Mobile mtarg )
			{
				PlayerMobile source = msource as PlayerMobile;
				PlayerMobile target = mtarg as PlayerMobile;
				
				// Staff characters are turned away here, before any prompt is set.
				if ( target.IsGM )
				{
					source.SendMessage( "Beschwerden über Staffler bitte über die Beschwerdestelle." );
					return;
				}
				source.Prompt = new CasePrompt( source, target );
			}
			
			public override void OnCancel( Mobile from )
			{
				m_source.SendMessage( "Du hast deine Beschwerde abgebrochen." );
			}
			
			public override void OnResponse( Mobile from, string text )
			{
					// Empty or null input counts as a cancel, and nothing is written.
					if ( text == null || text.Length == 0 )
					{
						from.SendMessage( "Du hast deine Beschwerde abgebrochen" );
						return;
					}
					string time = Database.Database.GetTimeStamp14();
					
					object[][] ret = Database.Database.ExecuteQuery( "SELECT accountID FROM chars WHERE charid={0} AND aktiviert=1 AND testserver={1} AND block=0", m_target.CharID, (int) Config.ServerType );
					
					if ( Database.Database.IsEmptyResult( ret ) )
					{
						ErrorLog.Log( LoggingService.core, ErrorLogType.Error, "Das Auslesen der accountID FROM chars WHERE charid ist fehlgeshcalgen.(Beschwerde, Prompt)" );
						return ;
					}
					
					Database.Database.ExecuteNonQuery( "INSERT INTO calls( charid, charid_accusator, call_type, call_time, message) VALUES ( '{0}', '{1}', 'B', '{2}', '{3}' )", m_target.CharID, m_source.CharID, time, MySqlHelper.EscapeString( text.Length > 254 ? text.Substring( 0, 254 ) : text ) );
					
					m_source.SendMessage( "Beschwerde an die Gamemaster abgeschickt." );
					
					object[][] caseid = Database.Database.ExecuteQuery( "SELECT callid FROM calls WHERE charid={0} AND charid_accusator={1} AND call_time={2}", m_target.CharID, m_source.CharID, time);
					
					// In this path, a missing callid is only logged, and the staff broadcast still
					// follows.
					if ( Database.Database.IsEmptyResult( caseid ) )
					{
						ErrorLog.Log( LoggingService.core, ErrorLogType.Error, "Das Auslesen der callid FROM calls WHERE charid AND... ist fehlgeshcalgen.(Beschwerde, Prompt)" );
					}
					else if ( caseid.Length > 0 )
					{
						CharLog.Log( LoggingService.support, CharLogType.BUSSaccusation, m_source, caseid[0][0].ToString(), m_target.CharID.ToString() );
						CharLog.Log( LoggingService.support, CharLogType.CharBUSSaccused, m_target, caseid[0][0].ToString(), m_source.CharID.ToString() );
					}
					else
					{
						m_source.SendMessage( "Datenbankfehler bei der CaseID abfrage." );
					}
					BroadcastMessage( AccessLevel.Counselor, 32, "Neue Beschwerde liegt vor!" );
					BroadcastMessage( AccessLevel.Counselor, 32, string.Format( "{0} hat sich über {1} beschwert", m_source.Name, m_target.Name ) );
					BroadcastMessage( AccessLevel.Counselor, 32, text );
			}
		}
	}
}
