/*
 * Gives staff members items built from approved rows of the herstellung table, found by
 * manufacture id or by name. The three staff commands share one handler. It tries an exact lookup
 * first and, if that finds nothing, starts an asynchronous LIKE search whose rows appear in a
 * paged gump. Picking a row there runs the same id lookup. Every lookup ends in the row-to-item
 * converter, which maps fixed column positions onto item properties and may write an item log
 * entry. The staff type chosen by the command travels through the query state and the gump, so the
 * created item is flagged with it.
 */
using System;
using Server;
using System.Globalization;
using Server.Network;
using Server.Scripts.Commands;
using Server.Gumps;
using Server.Menus;
using Server.Items;
using Server.Mobiles;
using Server.Accounting;
using Server.ME.Logging;
using Server.ME.Engines.Manufacture;
using Server.ME.Database;
using Server.ME.Items;

namespace Server.ME.Commands
{
	/*
	 * ME: ItemAdd Commands
	 */
	public class MEAddCommand
	{
		/// <summary>
		/// Enum names are read once when the class loads, ordered by their underlying values;
		/// ParseMaterial scans them in this order, so the earliest matching name wins.
		/// </summary>
		private static String[] m_MaterialNames = Enum.GetNames(typeof(Material));
		
		/// <summary>
		/// Decides which of the three IsAddedBy flags is set on an item created through these
		/// commands.
		/// </summary>
		private enum MEAddStaffType
		{
			Support,
			Quest,
			Technik
		}
		
		/*
		 * ME: Items per ME-Command hinzufügen
		 */
		[Usage( "MEAddQ <Name | HerstellungsID>" )]
		[Description( "Für Questler: Fügt ein für ME erstelltes Item hinzu" )]
		public static void MEAddQ_OnCommand( CommandEventArgs args )
		{
			MEAdd_OnCommand(args, MEAddStaffType.Quest);
		}

		/*
		 * ME: Items per ME-Command hinzufügen
		 */
		[Usage("MEAddS <Name | HerstellungsID>")]
		[Description("Für Supportler: Fügt ein für ME erstelltes Item hinzu")]
		public static void MEAddS_OnCommand(CommandEventArgs args)
		{
			MEAdd_OnCommand(args, MEAddStaffType.Support);
		}

		/*
		 * ME: Items per ME-Command hinzufügen
		 */
		[Usage("MEAddT <Name | HerstellungsID>")]
		[Description("Für Techniker: Fügt ein für ME erstelltes Item hinzu")]
		public static void MEAddT_OnCommand(CommandEventArgs args)
		{
			MEAdd_OnCommand(args, MEAddStaffType.Technik);
		}
		
		/// <summary>
		/// Shared by the three staff commands; only the flag set on the resulting item differs
		/// between them.
		/// </summary>
		private static void MEAdd_OnCommand(CommandEventArgs args, MEAddStaffType stafftype)
		{
			if (args.Arguments.Length == 0)
			{
				args.Mobile.SendMessage("Usage: MEAdd <Name | HerstellungsID>");
			}
			else
			{
				Item item = null;
				
				try
				{
					UInt16 id;
					
					// A "0x" prefix selects hex, so "0x1F" gives id 31, while "31" is read as
					// decimal and gives the same id.
					if (args.Arguments[0].StartsWith("0x"))
					{
						id = UInt16.Parse(args.Arguments[0].Substring(2), NumberStyles.HexNumber);
					}
					else 
					{
						id = UInt16.Parse(args.Arguments[0]);
					}
					
					// If parsing throws (a non-numeric text, or a value above 65535), or this
					// lookup throws, control moves to the catch block.
					item = GetItem(id, ItemLogType.NeuCommand);
				}
				catch
				{
					// The whole argument string, spaces included, must equal name_interface
					// exactly; a partial name finds nothing here and goes on to the search gump.
					item = GetItem(args.ArgString, ItemLogType.NeuCommand);
				}
				
				if (item != null)
				{
					switch(stafftype)
					{
						case MEAddStaffType.Quest : item.IsAddedByQuest = true;
							break;
						case MEAddStaffType.Support : item.IsAddedBySupport = true;
							break;
						case MEAddStaffType.Technik : item.IsAddedByTechnik = true;
							break;
					}
					
					// Records the invoking account on the item, whichever staff type was used.
					item.AddedByAccountID = args.Mobile.Account.AccountID;
					
					args.Mobile.AddToBackpack(item);
					args.Mobile.SendMessage("Das Item wurde in euer Backpack gedroppt");
				}
				else
				{
					if (args.Arguments.Length > 0)
					{
						// No exact match by id or name, so the same text goes to a broader search
						// whose results arrive later through SendMEAddGump_CB.
						SendMEAddGump(args.Mobile, args.ArgString, stafftype);
					}
				}
			}
		}
		
		/// <summary>
		/// Passes the value through MySqlHelper.EscapeString so it can sit inside the quoted '{0}'
		/// of the query templates; null stays null.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return (value == null) ? null : MySql.Data.MySqlClient.MySqlHelper.EscapeString(value);
		}
		
		/// <summary>
		/// An empty or null search string sends nothing, not even a message; this is also what
		/// happens when the gump's search field is left blank.
		/// </summary>
		private static void SendMEAddGump(Mobile mob, string searchstring, MEAddStaffType stafftype)
		{
			if (searchstring != null && searchstring != String.Empty)
			{
				// The state array is read back by position in the callback: the mobile at index 0
				// and the staff type at index 1. The selected columns become the gump's row fields
				// 0, 1 and 2.
				Database.Database.BeginExecuteQuery(new AsyncCallback(SendMEAddGump_CB), new object[]{mob,stafftype}, "SELECT her_herstellungsid, name_interface, beschreibung FROM herstellung WHERE (name_interface LIKE '%{0}%' OR name LIKE '%{0}%' OR beschreibung LIKE '%{0}%') AND freigeschalten='1'", EscapeSql(searchstring));
			}
		}
		
		/// <summary>
		/// Runs when the asynchronous search ends. A player who logged out or whose mobile is null
		/// gets no gump and no message.
		/// </summary>
		public static void SendMEAddGump_CB(IAsyncResult iares)
		{
			//asynchr. antwort ?
			object[][] data = (iares.IsCompleted)
				? (object[][])((AsyncThread)iares).AsyncResult 
				: (object[][])Database.Database.EndExecuteQuery(iares);
			
			object[] states = (object[])iares.AsyncState;
			Mobile mob = states[0] as Mobile;
			MEAddStaffType type = (MEAddStaffType)states[1];
			
			if (mob != null)
			{
				if (!Database.Database.IsEmptyResult(data))
				{
					mob.SendGump(new MEAddCommandGump(mob, data, type));
				}
				else
				{
					mob.SendMessage("Keine passenden Items gefunden");
				}
			}
		}
		
		/// <summary>
		/// The name overloads match name_interface exactly and the id overloads match
		/// her_herstellungsid, both limited to one approved row. The overloads differ only in which
		/// of vendor and mob reach the converter for logging.
		/// </summary>
		public static Item GetItem(String name, ItemLogType type)
		{
			object[][] result= Database.Database.ExecuteQuery("SELECT her_herstellungsid, ist_endprodukt, ist_werkzeug, rezeptid, bildid_1, bildid_2, bildid_3, bildid_4, name, beschreibung, geschlecht, plural, farbe, gewicht, volumen, geldwert, name_interface FROM herstellung WHERE name_interface='{0}' AND freigeschalten='1' LIMIT 1", EscapeSql(name));
			
			return GetItem(result, type, null, null);
		}
		
		public static Item GetItem(UInt16 manufactureid, ItemLogType type)
		{
			object[][] result = Database.Database.ExecuteQuery("SELECT her_herstellungsid, ist_endprodukt, ist_werkzeug, rezeptid, bildid_1, bildid_2, bildid_3, bildid_4, name, beschreibung, geschlecht, plural, farbe, gewicht, volumen, geldwert, name_interface FROM herstellung WHERE her_herstellungsid='{0}' AND freigeschalten='1' LIMIT 1", manufactureid);
			
			return GetItem(result, type, null, null);
		}
		
		public static Item GetItem(UInt16 manufactureid,ItemLogType type, Mobile vendor, Mobile mob)
		{
			object[][] result = Database.Database.ExecuteQuery("SELECT her_herstellungsid, ist_endprodukt, ist_werkzeug, rezeptid, bildid_1, bildid_2, bildid_3, bildid_4, name, beschreibung, geschlecht, plural, farbe, gewicht, volumen, geldwert, name_interface FROM herstellung WHERE her_herstellungsid='{0}' AND freigeschalten='1' LIMIT 1", manufactureid);
			
			return GetItem(result, type, vendor, mob);
		}
		
		public static Item GetItem(UInt16 manufactureid, ItemLogType type, Mobile mob)
		{
			object[][] result = Database.Database.ExecuteQuery("SELECT her_herstellungsid, ist_endprodukt, ist_werkzeug, rezeptid, bildid_1, bildid_2, bildid_3, bildid_4, name, beschreibung, geschlecht, plural, farbe, gewicht, volumen, geldwert, name_interface FROM herstellung WHERE her_herstellungsid='{0}' AND freigeschalten='1' LIMIT 1", manufactureid);
			
			return GetItem(result, type, null, mob);
		}
		
		public static Item GetItem(String name, ItemLogType type, Mobile vendor, Mobile mob)
		{
			object[][] result= Database.Database.ExecuteQuery("SELECT her_herstellungsid, ist_endprodukt, ist_werkzeug, rezeptid, bildid_1, bildid_2, bildid_3, bildid_4, name, beschreibung, geschlecht, plural, farbe, gewicht, volumen, geldwert, name_interface FROM herstellung WHERE name_interface='{0}' AND freigeschalten='1' LIMIT 1", EscapeSql(name));
			
			return GetItem(result, type, vendor, mob);
		}
		
		public static Item GetItem(String name, ItemLogType type, Mobile mob)
		{
			object[][] result= Database.Database.ExecuteQuery("SELECT her_herstellungsid, ist_endprodukt, ist_werkzeug, rezeptid, bildid_1, bildid_2, bildid_3, bildid_4, name, beschreibung, geschlecht, plural, farbe, gewicht, volumen, geldwert, name_interface FROM herstellung WHERE name_interface='{0}' AND freigeschalten='1' LIMIT 1", EscapeSql(name));
			
			return GetItem(result, type, null, mob);
		}
		
		/// <summary>
		/// Reads only the first row and depends on the fixed column order of the GetItem queries: 0
		/// id, 1 ist_endprodukt, 2 ist_werkzeug, 4 bildid_1, 8 name, 10 geschlecht, 11 plural, 12
		/// farbe, 13 gewicht, 14 volumen, 15 geldwert, 16 name_interface.
		/// </summary>
		public static Item GetItem(object[][] data, ItemLogType type, Mobile vendor, Mobile mob)
		{
			if (Database.Database.IsEmptyResult(data))
				return null;
			
			Item item = null;
			UInt16 id = (UInt16)data[0][0];
			
			// Rows marked as end products first ask EndProduct for an item. If it returns null,
			// the plain Item below takes over.
			if ((byte)data[0][1] == 1)
			{
				item = EndProduct.GetItem(id, ItemLogType.NeuCommand);
			}
			
			if (item == null)
			{
				item = new Item();
				item.ManufactureID = id;
			}
			
			item.IsTool = (byte)data[0][2] == 1 ? true : false;
			// Only the first image column sets the graphic.
			item.ItemID = (Int32)data[0][4];
			
			if (data[0][8] != null && !(data[0][8] is DBNull))
				item.Name = (String)data[0][8];
			else
				item.Name = "Item";
			
			// Unlike the other columns, geschlecht has no null or DBNull check before the cast.
			item.Geschlecht = Utility.GetGeschlechtFromString((String)data[0][10]);
			
			if (data[0][11] != null && !(data[0][11] is DBNull))
				item.Plural = (String)data[0][11];
			else
				item.Plural = null;
			
			if (data[0][12] != null && !(data[0][12] is DBNull))
				item.Hue = (Int32)data[0][12];
			else
				item.Hue = 0;
			
			// Missing numeric columns fall back to zero, so an unset weight, volume or value never
			// leaves the previous state of the item.
			if (data[0][13] != null && !(data[0][13] is DBNull))
				item.Weight = (UInt32)data[0][13];
			else
				item.Weight = 0.0;
			
			if (data[0][14] != null && !(data[0][14] is DBNull))
				item.Volume = (UInt32)data[0][14];
			else
				item.Volume = 0.0;
			
			if (data[0][15] != null && !(data[0][15] is DBNull))
				item.WertInKupfer = (UInt32)data[0][15];
			else
				item.WertInKupfer = 0;
			
			// The material is taken from the text of name_interface, not from a separate column.
			if (data[0][16] != null && !(data[0][16] is DBNull))
				item.Material = ParseMaterial(data[0][16].ToString());
			else
				item.Material = Material.Unbekannt;
			
			// The log entry is written only when a mob is given, and the vendor overload is used
			// only when both are given. The command paths pass null for both, so they write no
			// entry here.
			if (mob != null && vendor != null)
				ItemLog.Log(type, item, (PlayerMobile)mob, vendor);
			else if (mob != null)
				ItemLog.Log(type, item, (PlayerMobile)mob);
			
			return item;
		}
		
		// Parsed ein Material aus einem Item anhand seiner Factory
		// Wir machen es jetzt per String-Search
		public static Material ParseMaterial( string str)
		{
			Material res = Material.Unbekannt;
			
			for( int i = 0; i < m_MaterialNames.Length; ++i)
			{
				String iname = m_MaterialNames[i];
				
				// A match counts wherever it starts in the text, including at position 0.
				if( str.IndexOf( iname) >= 0)
				{
					return (Material)Enum.Parse( typeof( Material), iname);
				}
			}
			
			return res;
		}
		/// <summary>
		/// Ids 0 and 65535 (UInt16.MaxValue) return Unbekannt without a query. Any other id runs a
		/// synchronous lookup and reads the material from name_interface, as the converter does.
		/// </summary>
		public static Material GetMaterialFor( Item item)
		{
			if( item.ManufactureID == 0 || item.ManufactureID == 65535)
			{
				return Material.Unbekannt;
			}
			
			object[][] factories = Database.Database.ExecuteQuery("SELECT name_interface FROM herstellung WHERE her_herstellungsid={0}", item.ManufactureID);
			
			if( !Database.Database.IsEmptyResult( factories))
			{
				return ParseMaterial( factories[0][0].ToString());
			}
			
			return Material.Unbekannt;
		}
		
		/// <summary>
		/// Holds the search rows, so button presses refer back to the same result set that was
		/// drawn.
		/// </summary>
		private class MEAddCommandGump : Gump
		{
			private Mobile m_Owner;
			private object[][] m_Data;
			private MEAddStaffType m_StaffType;
			
			public MEAddCommandGump(Mobile owner, object[][] itemdata, MEAddStaffType stafftype)
				: base( 60, 40)
			{
				m_Owner = owner;
				m_Data = itemdata;
				m_StaffType = stafftype;
				
				// Closes any open copy of this gump first, so the owner sees only one result list
				// at a time.
				m_Owner.CloseGump(typeof(MEAddCommandGump));
				Closable = true;
				Disposable = true;
				Dragable = true;
				
				AddPage(0);
				AddBackground(10, 10, 600, 400, 5054);
				AddImageTiled(14, 14, 592, 392, 2624);
				AddAlphaRegion(14, 14, 592, 392);
				
				AddLabel(170, 16, 1153, "ME Add Menu");
				// Reply button 1 starts a new search from text entry 1. Row buttons use 10 plus
				// the row index, and 0 is left for closing the gump.
				AddButton(365, 40, 4005, 4007, 1, GumpButtonType.Reply, 0);
				AddBackground(26, 36, 318, 28, 9350);
				AddTextEntry(30, 40, 310, 20, 1153, 1, "");
				
				UInt16 pagecount = 0;
				
				if (!Database.Database.IsEmptyResult(m_Data))
				{
					// At most 48 rows are shown, 12 per page, so at most four pages. For example,
					// 30 rows fill pages 1 and 2 and put 6 rows on page 3.
					for (int i = 0; i < Math.Min(m_Data.Length,48); i++)
					{
						if ((i % 12) == 0) //MAX 12 Entries/Seite
						{
							if (pagecount != 0)
							{
								// Added before AddPage, so this "next" button lands on the page
								// just finished and points to the one about to open.
								AddButton(70, 380, 5540, 5542, 0, GumpButtonType.Page, pagecount + 1);
							}
							
							pagecount++;
							AddPage(pagecount);
							
							if (pagecount != 1)
							{
								AddButton(30, 380, 5537, 5539, 0, GumpButtonType.Page, pagecount - 1);
							}
						}
						
						// Y starts at 70 and grows by 25 per slot on each page; row 13 is slot 1
						// of page 2, at y = 95.
						AddButton(20, 70+ ((i % 12) * 25), 4005, 4007, 10 + i, GumpButtonType.Reply, 0);
						
						if (m_Data[i][0] != null && !(m_Data[i][0] is DBNull))
							AddLabel( 60, 70 + ((i % 12) * 25), 1153, ((UInt16)m_Data[i][0]).ToString());
						
						if (m_Data[i][1] != null && !(m_Data[i][1] is DBNull))
							AddLabelCropped( 140, 70 + ((i % 12) * 25), 90, 20, 1153, (String)m_Data[i][1]);
						
						if (m_Data[i][2] != null && !(m_Data[i][2] is DBNull))
							AddLabelCropped( 240, 70 + ((i % 12) * 25), 360, 20, 1153, (String)m_Data[i][2]);
					}
				}
				else
				{
					AddLabel(60, 70, 1153, "Keine Daten zu diesem Namen gefunden");
				}
			}
			
			public override void OnResponse( NetState state, RelayInfo info)
			{
				// Button 0 (closing) and an empty result set both end the response without
				// resending.
				if (info.ButtonID == 0 || Database.Database.IsEmptyResult(m_Data))
				{
					return;
				}
				
				Mobile m = state.Mobile;

				if (m == null)
				{
					return;
				}
				
				// Turns the button id back into a row index, so button 10 selects row 0. Ids
				// outside the stored rows fall through to the search-button check.
				if (info.ButtonID - 10 < m_Data.Length && info.ButtonID - 10 >= 0)
				{
					// Runs the same id lookup and flagging as the typed command, so the item is
					// built from current data and not from the search row.
					Item item = GetItem((UInt16)m_Data[info.ButtonID-10][0], ItemLogType.NeuCommand);
					if (item != null)
					{
						switch(m_StaffType)
						{
							case MEAddStaffType.Quest : item.IsAddedByQuest = true;
								break;
							case MEAddStaffType.Support : item.IsAddedBySupport = true;
								break;
							case MEAddStaffType.Technik : item.IsAddedByTechnik = true;
								break;
						}
						
						item.AddedByAccountID = state.Mobile.Account.AccountID;
						
						m.AddToBackpack(item);
						m.SendMessage("Das Item wurde in euer Backpack gedroppt");
					}
					else
					{
						m.SendMessage("Kein passendes Item in der Datenbank gefunden");
					}

					// Sends the same gump again, so more items can be added from the list without
					// searching again.
					m.SendGump(this);
				}
				else if (info.ButtonID == 1)
				{
					TextRelay text = info.GetTextEntry(1);
					// A blank field yields "", which SendMEAddGump ignores, so nothing more is
					// shown.
					string searchstring = (text == null) ? "" : text.Text.Trim();
					
					SendMEAddGump(m, searchstring, m_StaffType);
				}
			}
		}
	}
}
