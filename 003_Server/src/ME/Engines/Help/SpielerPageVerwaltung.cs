/*
 * A gump that lets a player read, edit and delete their own open support calls from the calls
 * table. The constructor counts the calls and loads their ids through ReadPages. It then fills one
 * gump page for each of the first three calls, calling GetPage to load and relabel each record
 * before adding it. GetPage overwrites the shared page field every time, so each block reads
 * page[0] right after its own GetPage call. OnResponse writes the change to the database, opens a
 * new gump built from fresh data, and logs the action.
 */
using MySql.Data.MySqlClient;
using Server;
using Server.Gumps;
using Server.Network;
using Server.ME.Database;
using Server.ME.Logging;

namespace Server.ME.Engines.Help
{
	public class SpielerPageVerwaltung : Gump
	{
		/// <summary>
		/// Values 1–6 are reply IDs, a delete and an edit pair for each of the three call slots.
		/// PageText is used as the text entry ID, and Vor and Zurueck serve as IDs for
		/// page-switching buttons.
		/// </summary>
		public enum Buttons
		{
			delete0 = 1,
			edit0 = 2,
			delete1 = 3,
			edit1 = 4,
			delete2 = 5,
			edit2 = 6,
			PageText = 7,
			Vor = 8,
			Zurueck = 9
		}
		
		Server.Mobiles.PlayerMobile m_Owner;
	
		/// <summary>
		/// m_pagecount is the total number of matching calls and can be larger than three.
		/// m_resultpagesid holds their callid rows in query order.
		/// </summary>
		long m_pagecount;
		object[][] m_resultpagesid;
		object[][] page;
        /// <summary>
        /// These hold the callids of the calls shown in slots 0–2 as strings, so OnResponse knows
        /// which row to change.
        /// </summary>
        public string id0;
		public string id1;
		public string id2;
		
		private void ReadPages( Server.Mobiles.PlayerMobile owner ) 
		{
			long count = 0;
			// AND binds more tightly than OR, so this matches the owner's calls whose type is T,
			// HP, A or Q.
			string query = "SELECT count(*) AS num_rows FROM calls WHERE charid={0} AND call_type='T' OR charid={0} AND call_type='HP' OR  charid={0} AND call_type='A' OR charid={0} AND call_type='Q'";
			object[][] res = Database.Database.ExecuteQuery(query, m_Owner.CharID);
			if (!Database.Database.IsEmptyResult(res))
			{
				// An empty result leaves count at 0. The id array then stays unset, and the
				// constructor's early return catches this case.
				count = (long)res[0][0];
			}
			m_pagecount = count;
			// This query uses the same condition as the count, so the number of ids matches
			// m_pagecount.
			query = "SELECT callid FROM calls WHERE charid={0} AND call_type='T' OR charid={0} AND call_type='HP' OR charid={0} AND call_type='A' OR charid={0} AND call_type='Q'";
			res = Database.Database.ExecuteQuery(query, m_Owner.CharID);
			if (!Database.Database.IsEmptyResult(res))
			{
				m_resultpagesid = res;
			}
		}
		
		//Die Strings für den TextEingabeGump
		public string[] msgs = new string[]{ "","","" };
		
			
		public SpielerPageVerwaltung( Server.Mobiles.PlayerMobile owner ) : base( 60, 40 )
		{
			m_Owner = owner;
			
			m_Owner.CloseGump( typeof( SpielerPageVerwaltung ) );
			Closable=true;
			Disposable=true;
			Dragable=true;
			Resizable=false;
			
			ReadPages( m_Owner );
			// When there are no calls, the player gets a message and the SpielerGump instead, and
			// this gump is left without any elements.
			if ( m_pagecount < 1 )
			{
				m_Owner.SendMessage( "Es liegen keine Aktiven Rufe vor." );
				m_Owner.SendGump(new SpielerGump( m_Owner ));
				m_Owner.CloseGump(typeof(SpielerPageVerwaltung));
				return;
			}
			
			AddPage(0);
			//BUS IMAGE
			AddImage(130, 106, 513);
			//BUS IMAGE
			//Page Text
			AddLabel(277, 229, 0, @"B.U.S.S. - Nachrichten Verwaltung");
			// These page 0 backgrounds and labels are drawn under every page. Each numbered page
			// only adds its own values at the same positions.
			AddBackground(237, 258, 150, 30, 9300);
			AddBackground(451, 258, 150, 30, 9300);
			AddBackground(237, 291, 150, 30, 9300);
			AddLabel(167, 264, 0, @"Abteilung :");
			AddLabel(396, 264, 0, @"Datum :");
			AddLabel(158, 297, 0, @"Bearbeiter :");
			AddBackground(239, 341, 362, 146, 9300);
			AddLabel(242, 323, 0, @"Nachricht :");
			AddBackground(154, 341, 83, 146, 9300);
			AddLabel(176, 323, 0, @"Menü");
			//Page Text
			
			if (m_pagecount >= 1)
			{
				// GetPage must run before page[0] is read below, because it replaces page with
				// this call's record.
				GetPage(m_resultpagesid[0][0]);
				id0 = ""+m_resultpagesid[0][0];
				AddPage(1);
				AddLabel(486, 289, 0, "Nachricht 1 von "+m_pagecount);
				//Buttons Pages
				if (m_pagecount >= 2)
				{
					// A forward button is added only if another call follows. With m_pagecount 2,
					// page 1 links to page 2, and page 2 has only a back button.
					AddButton(558, 311, 4005, 4007, (int)Buttons.Vor, GumpButtonType.Page, 2);
				}
				//Buttons Pages
				//Buttons
				AddTextButton(172, 373, 25, 50, (int)Buttons.delete0, "Löschen", 1, 0, 154, 0, 9350, 9300, 9300, 0, 154, 0, GumpButtonType.Reply, 1);
				AddTextButton(172, 433, 25, 50, (int)Buttons.edit0, "Ändern", 1, 0, 154, 0, 9350, 9300, 9300, 0, 154, 0, GumpButtonType.Reply, 1);
				//Buttons						
	
	
				AddLabel(244, 264, 0, ""+page[0][3]);
				AddLabel(458, 264, 0, ""+page[0][4]);
				AddLabel(244, 297, 0, ""+page[0][1]);
				AddTextEntry(248, 350, 342, 127, 0, (int)Buttons.PageText, msgs[0]+page[0][2]);
			}
			
			if (m_pagecount >= 2)
			{
				GetPage(m_resultpagesid[1][0]);
                
                id1 = "" + m_resultpagesid[1][0];
				AddPage(2);
				AddLabel(486, 289, 0, "Nachricht 2 von "+m_pagecount);
				//Buttons Pages
				if (m_pagecount >= 3)
				{
					AddButton(558, 311, 4005, 4007, (int)Buttons.Vor, GumpButtonType.Page, 3);
				}
				// Page-type buttons switch pages on the client and send no response, so OnResponse
				// never sees Vor or Zurueck.
				AddButton(486, 311, 4014, 4016, (int)Buttons.Zurueck, GumpButtonType.Page, 1);
				//Buttons Pages
				//Buttons
				AddTextButton(172, 373, 25, 50, (int)Buttons.delete1, "Löschen", 1, 0, 154, 0, 9350, 9300, 9300, 0, 154, 0, GumpButtonType.Reply, 1);
				AddTextButton(172, 433, 25, 50, (int)Buttons.edit1, "Ändern", 1, 0, 154, 0, 9350, 9300, 9300, 0, 154, 0, GumpButtonType.Reply, 1);
				//Buttons						
	
				AddLabel(244, 264, 0, ""+page[0][3]);
				AddLabel(458, 264, 0, ""+page[0][4]);
				AddLabel(244, 297, 0, ""+page[0][1]);
				AddTextEntry(248, 350, 342, 127, 0, (int)Buttons.PageText, msgs[1]+page[0][2]);
			}
			
			if (m_pagecount >= 3)
			{
				GetPage(m_resultpagesid[2][0]);
				id2 = ""+m_resultpagesid[2][0];
				AddPage(3);
				AddLabel(486, 289, 0, "Nachricht 3 von "+m_pagecount);
				//Buttons Pages
				AddButton(486, 311, 4014, 4016, (int)Buttons.Zurueck, GumpButtonType.Page, 2);
				//Buttons Pages
				//Buttons
				AddTextButton(172, 373, 25, 50, (int)Buttons.delete2, "Löschen", 1, 0, 154, 0, 9350, 9300, 9300, 0, 154, 0, GumpButtonType.Reply, 1);
				AddTextButton(172, 433, 25, 50, (int)Buttons.edit2, "Ändern", 1, 0, 154, 0, 9350, 9300, 9300, 0, 154, 0, GumpButtonType.Reply, 1);
				//Buttons						
	
				AddLabel(244, 264, 0, ""+page[0][3]);
				AddLabel(458, 264, 0, ""+page[0][4]);
				AddLabel(244, 297, 0, ""+page[0][1]);
				AddTextEntry(248, 350, 342, 127, 0, (int)Buttons.PageText, msgs[2]+page[0][2]);
			}
				
		}
	

		/// <summary>
		/// Loads a single call by id into page, then replaces the raw responsible and call_type
		/// values in page[0] with readable text for display.
		/// </summary>
		public void GetPage( object res )
		{
			page = Database.Database.ExecuteQuery("SELECT callid, responsible, message, call_type, call_time FROM calls WHERE callid={0}", res);
			if ( Database.Database.IsEmptyResult( page ) )
			{
				ErrorLog.Log( LoggingService.core, ErrorLogType.Error,  "Das Auslesen von callid, responsible, message, call_type, call_time FROM calls WHERE callid={0}.(SpielerPageVerwaltung, GetPage)" );
				return;
			}
			string respo = ""+page[0][1];
			// An empty or "0" responsible value means the call has not been assigned to anyone.
			if ( respo == "" || respo == "0" )
			{
				page[0][1] = "kein Bearbeiter";
			}
			else
			{
				object[][] resp = Database.Database.ExecuteQuery("SELECT name FROM chars WHERE serial={0} AND aktiviert=1 AND testserver={1} AND block=0", respo, (int)Config.ServerType);
				if ( Database.Database.IsEmptyResult( resp ) )
				{
					// If the lookup finds no active character, the raw responsible value is kept
					// and shown.
					ErrorLog.Log( LoggingService.core, ErrorLogType.Error, "Das Auslesen von name FROM chars WHERE serial={0} AND aktiviert=1 AND testserver=0.(SpielerPageVerwaltung, GetPage)" );
				}
				else
				{
					page[0][1] = resp[0][0];
				}
			}
			// The type codes are mapped to department names, and any other code is displayed
			// unchanged.
			string type = ""+page[0][3];
			if (type == "T")
			{
				page[0][3] = "Technik";
			}
			if (type == "A")
			{
				page[0][3] = "Gamemaster";
			}
			if (type == "Q")
			{
				page[0][3] = "Quest";
			}
			if (type == "HP")
			{
				page[0][3] = "Homepage";
			}

		}

		
		/// <summary>
		/// The close button (ID 0) matches no case, so nothing changes.
		/// </summary>
		public override void OnResponse( Server.Network.NetState sender, RelayInfo info )
		{
			switch ( info.ButtonID )
			{
				case (int)Buttons.delete0:
					Database.Database.ExecuteNonQuery( "DELETE FROM calls WHERE callid='{0}'", id0 );
					// The database change runs before the new gump is built, so the new gump
					// reloads the updated list; after a delete, later calls move up a slot.
					m_Owner.SendGump(new SpielerPageVerwaltung( m_Owner ));
					CharLog.Log( LoggingService.support, CharLogType.BUSScallDeletePlayer, m_Owner, id0 );
					break;
				case (int)Buttons.edit0:
					// An edit replaces the message with the escaped text from the matching text
					// entry and sets call_time to the current timestamp.
					Database.Database.ExecuteNonQuery( "UPDATE calls SET message= '{1}', call_time='{2}' WHERE callid='{0}'", id0, MySqlHelper.EscapeString( info.TextEntries[0].Text ), Database.Database.GetTimeStamp14() );
					m_Owner.SendGump(new SpielerPageVerwaltung( m_Owner ));
					CharLog.Log( LoggingService.support, CharLogType.BUSScallEdit, m_Owner, info.TextEntries[0].Text, id0  );
					break;
				case (int)Buttons.delete1:
					Database.Database.ExecuteNonQuery( "DELETE FROM calls WHERE callid='{0}'", id1 );
					m_Owner.SendGump(new SpielerPageVerwaltung( m_Owner ));
					CharLog.Log( LoggingService.support, CharLogType.BUSScallDeletePlayer, m_Owner, id1 );
					break;		
				case (int)Buttons.edit1:
					Database.Database.ExecuteNonQuery( "UPDATE calls SET message= '{1}', call_time='{2}' WHERE callid='{0}'", id1, MySqlHelper.EscapeString( info.TextEntries[1].Text ), Database.Database.GetTimeStamp14() );
					m_Owner.SendGump(new SpielerPageVerwaltung( m_Owner ));
					CharLog.Log( LoggingService.support, CharLogType.BUSScallEdit, m_Owner, info.TextEntries[1].Text, id1  );
					break;
				case (int)Buttons.delete2:
					Database.Database.ExecuteNonQuery( "DELETE FROM calls WHERE callid='{0}'", id2 );
					m_Owner.SendGump(new SpielerPageVerwaltung( m_Owner ));
					CharLog.Log( LoggingService.support, CharLogType.BUSScallDeletePlayer, m_Owner, id2 );
					break;
				case (int)Buttons.edit2:
					Database.Database.ExecuteNonQuery( "UPDATE calls SET message= '{1}', call_time='{2}' WHERE callid='{0}'", id2, MySqlHelper.EscapeString( info.TextEntries[2].Text ), Database.Database.GetTimeStamp14() );
					m_Owner.SendGump(new SpielerPageVerwaltung( m_Owner ));
					CharLog.Log( LoggingService.support, CharLogType.BUSScallEdit, m_Owner, info.TextEntries[2].Text, id2  );
					break;
			}
			
		}
	}
}
