/*
 * Shows the details of one support call from the calls table in a staff gump and carries out the
 * staff actions its buttons offer. One constructor loads the call's message, comment, position and
 * map from the database; the other takes those values ready-made and is what OnResponse uses to
 * rebuild the gump after most actions, carrying over the typed comment text. Both constructors set
 * the call row to visible=0 on success and finish with CreateGump, which resolves the location and
 * homepage state before laying out the controls. Closing the gump resets visible to 1 through
 * SecureClose, and Initialize and every world save reset it for all rows.
 */
using System;
using Server;
using Server.Network;
using Server.Gumps;
using Server.Mobiles;
using Server.ME;
using Server.ME.Logging;
using Server.ME.Database;
using Server.ME.Gumps;

namespace Server.ME.Engines.Help
{
    /// <summary>
    /// Holds one call's data between construction and OnResponse; nearly every button handler reads
    /// these fields and passes them on to a fresh instance.
    /// </summary>
    public class GMPageDetail : Gump
    {
        /// <summary>
        /// Reply IDs for the buttons and the text entry; ButtonID 0 is not among them, so case 0 in
        /// OnResponse only matches closing the gump.
        /// </summary>
        public enum Buttons
        {
            /// <summary>
            /// Later members count on from 1, so Button_Send_Comment is 11 and Kommentartxt, the
            /// comment entry's ID, is 13.
            /// </summary>
            Button_To_Player = 1,
            Button_To_Loc,
            Button_Get_Player,
            Button_Get_Player_Back,
            Button_Playerinfo,
            Button_Del_Responsible,
            Button_Del_Page,
            Button_Page_To_Dev,
			Button_Del_Comment,
			Button_Set_Comment,
			Button_Send_Comment,
			Nahcrichtentxt,
			Kommentartxt
        }

        /// <summary>
        /// Character name of the caller, shown in the third label column.
        /// </summary>
        string m_name;
        string m_id;
        /// <summary>
        /// String form of the call time for display; m_calltime keeps the boxed value so it can be
        /// passed back into the constructor.
        /// </summary>
        string m_date;
        object m_calltime;
        /// <summary>
        /// Display text for the handler: a character name, the placeholder "kein Bearbeiter", or
        /// the raw column value when the name lookup fails. OnResponse compares it with "kein
        /// Bearbeiter" and "0" to decide whether to claim the call.
        /// </summary>
        string m_respons;
        /// <summary>
        /// Raw responsible value as read from the database, written to the log when the handler is
        /// removed.
        /// </summary>
        string m_responsid;
        string m_abt;
        string m_charid;
        /// <summary>
        /// Age of the call as text, built from the difference between now and the call time.
        /// </summary>
        string m_alter;
        /// <summary>
        /// Location text chosen by CreateGump.
        /// </summary>
        string m_place;

        /// <summary>
        /// Serial of the caller's character, used with World.FindMobile to find the target, pick
        /// label hues and fall back to the player's current position. The database constructor
        /// leaves it at 0 when the character lookup fails.
        /// </summary>
        int m_serial;

        /// <summary>
        /// Stored call position; a null map means no usable position was stored, and CreateGump
        /// then substitutes the player's live coordinates.
        /// </summary>
        ushort m_call_x;
        ushort m_call_y;
        short m_call_z;
        Map m_call_Map;

        /// <summary>
        /// Set by CreateGump when there is neither a map nor a player in the world; it hides the
        /// player actions and makes OnResponse use the activator as target.
        /// </summary>
        bool m_hpCall;
        /// <summary>
        /// Written only by NetHue, which runs while CreateGump builds the labels, so OnResponse
        /// sees the online state from when the gump was built.
        /// </summary>
        bool m_online;
		
		/// <summary>
		/// On startup every call row is made visible again. Rows are set to 0 while a detail gump
		/// is open, and a gump still open at shutdown never reaches SecureClose.
		/// </summary>
		public static void Initialize()
		{
			Database.Database.ExecuteNonQuery( "UPDATE calls SET visible = 1" );
			EventSink.WorldSave += new WorldSaveEventHandler( EventSink_WorldSave );
		}
		
		/// <summary>
		/// Applies the same reset at every world save, so a call hidden by an open gump becomes
		/// visible again until a button press rebuilds that gump and hides it once more.
		/// </summary>
		public static void EventSink_WorldSave( WorldSaveEventArgs e )
		{
			Database.Database.ExecuteNonQuery( "UPDATE calls SET visible = 1" );
		}
		
		/// <summary>
		/// Index 0 is the call message shown as HTML and index 1 the comment prefilled in the text
		/// entry; Button_Set_Comment checks index 1 to choose between the new and the changed
		/// comment log.
		/// </summary>
		private string[] msgs = {string.Empty, string.Empty};


        /// <summary>
        /// Rebuild constructor: takes cached call data plus the current comment text from
        /// OnResponse, and only re-reads the responsible column, so a claim or handler removal
        /// shows up immediately.
        /// </summary>
        public GMPageDetail(PlayerMobile owner, string id, string calltype, object calltime, string charid, string msg0, int serial, string name, string msg1, ushort x, ushort y, short z, Map map) : base(0, 0)
        {
            m_id = id;
            m_abt = calltype;
			m_name = name;
            m_calltime = calltime;
			m_date = calltime.ToString();
			m_charid = charid;
			m_serial = serial;
            msgs[0] = msg0;
            msgs[1] = msg1;

            object[][] response;
            string resstr;
            object[][] _charname;
            DateTime date;
            TimeSpan time;
			
			m_call_x = x;
            m_call_y = y;
            m_call_z = z;
            m_call_Map = map;

            // If the call row is missing, the error is logged, m_respons stays null and the row's
            // visible flag is left untouched.
            response = Database.Database.ExecuteQuery("SELECT responsible FROM calls WHERE callid={0}", id);
            if (Database.Database.IsEmptyResult(response))
            {
                ErrorLog.Log(LoggingService.core, ErrorLogType.Error, String.Format("Das Auslesen von responsible FROM calls WHERE callid={0} ist fehlgeschlagen.(Pagedetail, ctor1)", id));
            }
            else
            {

                // Hides the call while this gump shows it; SecureClose makes it visible again.
                Database.Database.ExecuteQuery("UPDATE calls SET visible=0 WHERE callid='{0}'", id);
                resstr = response[0][0].ToString();
				m_responsid = response[0][0].ToString();
                // Empty, "0" and "-1" all count as unassigned. Button_Del_Responsible writes 0, so
                // after it the rebuilt gump shows the placeholder.
                if (resstr == string.Empty || resstr == "0" || resstr == "-1")
                {
                    // Overwriting the result cell lets the single assignment to m_respons below
                    // cover all three outcomes.
                    response[0][0] = "kein Bearbeiter";
                }
                else
                {
                    // The responsible value is used as a character serial and resolved to a name,
                    // limited to active, unblocked characters of the current server type. If that
                    // fails, the cell keeps the raw serial, so the label shows the number.
                    _charname = Database.Database.ExecuteQuery("SELECT name FROM chars WHERE serial={0} AND aktiviert='1' AND testserver='{1}' AND block='0'", resstr, (int)Config.ServerType);
                    if (Database.Database.IsEmptyResult(_charname))
                    {
                        ErrorLog.Log(LoggingService.core, ErrorLogType.Error, String.Format("Das Auslesen von name FROM chars WHERE serial={0} AND aktiviert='1' AND testserver='{1}' AND block='0' ist fehlgeschlagen.(Pagedetail, ctor1)", resstr, (int)Config.ServerType));
                    }
                    else
                    {
                        response[0][0] = _charname[0][0];
                    }
                }
                m_respons = response[0][0].ToString();

            }

            // calltime must be a boxed DateTime, otherwise the unboxing cast throws. Example: an
            // age of 1 day, 2 h, 3 min and 4 s gives "01 Tage 02:03:04".
            date = (DateTime)calltime;
            time = DateTime.Now - date;
            m_alter = String.Format("{0} Tage {1}:{2}:{3}", FormatDate(time.Days, 2), FormatDate(time.Hours, 2), FormatDate(time.Minutes, 2), FormatDate(time.Seconds, 2));

            // Must run last, since CreateGump reads every field and may overwrite the position and
            // map.
            CreateGump();
        }


        /// <summary>
        /// Database constructor: loads name, serial, message, comment and position by call and
        /// character ID. The passed responsible value is shown as given, without the placeholder
        /// mapping of the other constructor.
        /// </summary>
        public GMPageDetail(PlayerMobile owner, string id, object responsible, string calltype, object calltime, string charid) : base(0, 0)
        {
            m_id = id;
            m_abt = calltype;
            m_calltime = calltime;
            m_date = calltime.ToString();
            m_respons = responsible.ToString();
            m_charid = charid;


            object[][] _charname;
            object[][] resp;
            string respstr;
            byte respbyt;

            DateTime date = ((DateTime)calltime);
            TimeSpan time = (DateTime.Now - date);
            m_alter = String.Format("{0} Tage {1}:{2}:{3}", FormatDate(time.Days, 2), FormatDate(time.Hours, 2), FormatDate(time.Minutes, 2), FormatDate(time.Seconds, 2));

			

			// If the character lookup fails, m_name stays null, m_serial stays 0 and the call is
			// not hidden, because the visible update sits only in the success branch.
			_charname = Database.Database.ExecuteQuery("SELECT name, serial FROM chars WHERE charid={0} AND aktiviert=1 AND testserver={1} AND block='0'", charid, (int)Config.ServerType);
			if (Database.Database.IsEmptyResult(_charname))
			{
				ErrorLog.Log(LoggingService.core, ErrorLogType.Error, String.Format("Das Auslesen von name, serial FROM chars WHERE charid={0} AND aktiviert=1 AND testserver={1} AND block='0' ist fehlgeschlagen.(Pagedetail, ctor2)", charid, (int)Config.ServerType));
			}
			else
			{
				Database.Database.ExecuteQuery("UPDATE calls SET visible=0 WHERE callid='{0}'", id);
				m_name = _charname[0][0].ToString();
				// The unboxing cast needs the column to arrive as an Int32.
				m_serial = (int)_charname[0][1];
			}


			// A missing call row leaves both messages empty and the map null, so CreateGump falls
			// back to the player or treats the call as a homepage call.
			resp = Database.Database.ExecuteQuery("SELECT message, comment, x, y, z, map FROM calls WHERE callid={0}", id);

			if (Database.Database.IsEmptyResult(resp))
			{
				ErrorLog.Log(LoggingService.core, ErrorLogType.Error, String.Format("Das Auslesen von message, comment, x, y, z, map FROM calls WHERE callid={0} ist fehlgeshcalgen.(Pagedetail, ctor2)", id));
			}
			else
			{
				msgs[0] = resp[0][0].ToString();
				msgs[1] = resp[0][1].ToString();
				// Each column is taken only when its string form is not empty, which skips NULL
				// columns and leaves their field at its default of 0. The casts need the exact
				// boxed types ushort, short and byte.
				respstr = resp[0][2].ToString();
				if (respstr != String.Empty) { m_call_x = (ushort)resp[0][2]; }
				respstr = resp[0][3].ToString();
				if (respstr != String.Empty) { m_call_y = (ushort)resp[0][3]; }
				respstr = resp[0][4].ToString();
				if (respstr != String.Empty) { m_call_z = (short)resp[0][4]; }
				respstr = resp[0][5].ToString();
				if (respstr != String.Empty)
				{
					respbyt = (byte)resp[0][5];
					// Only 1 and 3 name a map. Any other value between 1 and 254 leaves m_call_Map
					// at its default null, and 0 or 255 set it to null explicitly. A null map
					// makes CreateGump use the live player position.
					if (respbyt < 255 && respbyt > 0)
					{
						switch (respbyt)
						{
							case 1:
								m_call_Map = Map.Mittelerde;
								break;
							case 3:
								m_call_Map = Map.Auslagerungen;
								break;
						}
					}
					else
					{
						m_call_Map = null;
					}
				}
				else
				{
					m_call_Map = null;
				}
			}


			
            CreateGump();
        }

        /// <summary>
        /// Left-pads with zeros up to length and leaves longer strings unchanged: 7 with length 2
        /// gives "07", 123 stays "123", and -5 is already two characters long.
        /// </summary>
        public string FormatDate(int num, int length)
        {
            string back = num.ToString();
            while (back.Length < length)
            {
                back = "0" + back;
            }
            return back;
        }

        /// <summary>
        /// First settles the location and homepage state, then adds the controls. Fields changed
        /// here are passed on to every rebuilt gump.
        /// </summary>
        public void CreateGump()
        {


            
            // A stored map wins; the stored z is kept but not shown.
            if (m_call_Map != null)
            {
                m_place = String.Format("(X/Y/Map): ({0}/{1}/{2})", m_call_x, m_call_y, m_call_Map.Name);
                m_hpCall = false;
            }
            else
            {
                // Without a stored map, the caller's live position is taken. The map is set to
                // Map.Mittelerde whatever map the player is on, and these coordinates then become
                // the target of Button_To_Loc in later rebuilds.
                PlayerMobile _player = World.FindMobile(m_serial) as PlayerMobile;
                if (_player != null)
                {
                    m_hpCall = false;
                    m_call_x = (ushort)_player.X;
                    m_call_y = (ushort)_player.Y;
                    m_call_z = (short)_player.Z;
                    m_call_Map = Map.Mittelerde;
                    m_place = String.Format("(X/Y/Map): ({0}/{1}/{2}), von Homepage", m_call_x, m_call_y, m_call_Map.Name);
                }
                else
                {
                    // No stored map and no player in the world: the call is treated as coming from
                    // the homepage, which hides the player actions below.
                    m_place = "Ruf von Homepage";
                    m_hpCall = true;
                }
            }

            // Closable means right-click closing sends ButtonID 0 to OnResponse, which lands in
            // SecureClose.
            Closable = true;
            Disposable = true;
            Dragable = true;
            Resizable = false;

            // Everything is on page 0. Static backgrounds and captions come first, then the left
            // menu column, the message box and the comment box.
            AddPage(0);
            AddImage(128, 110, 556);
            AddBackground(237, 130, 150, 30, 9300);
            AddBackground(451, 130, 150, 30, 9300);
            AddBackground(237, 163, 150, 30, 9300);

            AddLabel(167, 136, 0, "Abteilung :");
            AddLabel(396, 136, 0, "Datum :");
            AddLabel(158, 169, 0, "Bearbeiter :");

            AddBackground(266, 241, 335, 120, 9300);
            AddLabel(272, 223, 0, "Nachricht :");
            AddBackground(154, 241, 110, 255, 9300);
            AddLabel(193, 223, 0, "Menü");
            AddLabel(272, 360, 0, "Kommentar:");
            AddBackground(266, 379, 335, 117, 9300);

            AddBackground(237, 196, 150, 30, 9300);
            AddLabel(173, 202, 0, "Ruf von :");

            AddBackground(450, 163, 150, 30, 9300);
            AddLabel(401, 169, 0, "Alter :");
            AddBackground(450, 196, 150, 30, 9300);
            AddLabel(412, 202, 0, "Ort :");

            // The player-action labels here and their buttons below are guarded by the same flag,
            // so captions and buttons appear or vanish together.
            if (!m_hpCall)
            {
                AddLabel(180, 250, 0, "Zum Spieler");
                AddLabel(180, 281, 0, "Zum Ort");
                AddLabel(180, 312, 0, "Sp. holen");
                AddLabel(180, 343, 0, "Sp. zurück");
                AddLabel(180, 374, 0, "Spielerinfo");
                AddLabel(291, 473, 0, "Sage zu Sp.");
            }

            // These three actions are offered for every call, including homepage calls.
            AddLabel(180, 405, 0, "Bearb. lösch.");
            AddLabel(180, 436, 0, "Ruf löschen");
            AddLabel(180, 467, 0, "Ruf an Dev");
            if (!m_hpCall)
            {
                AddButton(147, 277, 522, 523, (int)Buttons.Button_To_Loc, GumpButtonType.Reply, 0);
                AddButton(147, 246, 522, 523, (int)Buttons.Button_To_Player, GumpButtonType.Reply, 0);
                AddButton(147, 308, 522, 523, (int)Buttons.Button_Get_Player, GumpButtonType.Reply, 0);
                AddButton(147, 339, 522, 523, (int)Buttons.Button_Get_Player_Back, GumpButtonType.Reply, 0);
                AddButton(147, 370, 522, 523, (int)Buttons.Button_Playerinfo, GumpButtonType.Reply, 0);
                AddButton(259, 469, 522, 523, (int)Buttons.Button_Send_Comment, GumpButtonType.Reply, 0);
            }

            AddButton(147, 401, 522, 523, (int)Buttons.Button_Del_Responsible, GumpButtonType.Reply, 0);
            AddButton(147, 432, 522, 523, (int)Buttons.Button_Del_Page, GumpButtonType.Reply, 0);
            AddButton(147, 463, 522, 523, (int)Buttons.Button_Page_To_Dev, GumpButtonType.Reply, 0);

            AddLabel(501, 473, 0, "Kom. anhängen");
            AddLabel(390, 473, 0, "Kom. löschen");
            
            // The message is shown as non-scrolling HTML. The comment entry is the gump's only
            // text entry, which is why OnResponse reads it as TextEntries[0].
            AddHtml(275, 248, 316, 105, msgs[0], false, false);
			AddTextEntry(277, 386, 312, 84, 0, (int)Buttons.Kommentartxt, msgs[1]);

            AddButton(358, 469, 522, 523, (int)Buttons.Button_Del_Comment, GumpButtonType.Reply, 0);
            AddButton(470, 469, 522, 523, (int)Buttons.Button_Set_Comment, GumpButtonType.Reply, 0);

            // NetHue runs once per label, and each call recomputes the hue and rewrites m_online.
            AddLabel(244, 136, NetHue(), m_abt);
            AddLabel(244, 170, NetHue(), m_respons);
            AddLabel(244, 203, NetHue(), m_name);
            AddLabel(456, 136, NetHue(), m_date);
            AddLabel(456, 169, NetHue(), m_alter);
            AddLabel(456, 202, NetHue(), m_place);
        }

        /// <summary>
        /// Returns 64 when the caller's character is in the world with a network state, 32 when it
        /// is in the world without one, and 0 when no PlayerMobile has that serial. Only the first
        /// two cases set m_online; in the third it keeps its previous value, false by default.
        /// </summary>
        public int NetHue()
        {
            PlayerMobile player = null;
            if (World.FindMobile(m_serial) is PlayerMobile)
            {
                player = World.FindMobile(m_serial) as PlayerMobile;
            }
            if (player != null)
            {
                int blue = 32;
                int green = 64;

                NetState state = player.NetState;
                if (state == null)
                {
                    m_online = false;
                    return blue;
                }
                m_online = true;
                return green;
            }
            else
            {
                return 0;
            }

        }

        /// <summary>
        /// Resolves the target first. For a non-homepage call whose player is no longer in the
        /// world, the call is deleted before any button is looked at, even when the gump was only
        /// closed. Most branches then end by sending a rebuilt gump with the typed comment text, so
        /// unsaved edits are kept.
        /// </summary>
        public override void OnResponse(NetState sender, RelayInfo info)
        {
            PlayerMobile activator = sender.Mobile as PlayerMobile;
            PlayerMobile target;
            // The activator's serial as an int; this is the value written to the responsible
            // column when a call is claimed, matching the serial lookup in the rebuild
            // constructor.
            int accountid = (int)activator.Serial;
            Map map;
            Point3D point;

            if (!m_hpCall)
            {
                if (World.FindMobile(m_serial) is PlayerMobile)
                {
                    target = World.FindMobile(m_serial) as PlayerMobile;
                }
                else
                {
                    activator.SendMessage("Konnte Spieler nicht finden und kein Homepage-Call => Lösche Ruf");
                    Database.Database.ExecuteNonQuery("DELETE FROM calls WHERE callid='{0}'", m_id);

                    activator.CloseGump(typeof(GMPG));
                    activator.SendGump(new GMPageVerwaltung(activator));
                    activator.SendMessage("Der Ruf wurde gelöscht.");
                    CharLog.Log(LoggingService.support, CharLogType.BUSScallDeleteGm, activator, m_id);

                    return;
                }
            }
            else
            {
                // Homepage calls have no player, so the activator stands in; the player buttons
                // are not shown for such calls.
                target = activator;
            }

            switch (info.ButtonID)
            {
                // Only this branch and the delete branches leave without showing the detail gump
                // again; SecureClose makes the call visible in the lists.
                case 0:
                    SecureClose();
                    break;

                #region "Teleport zum Spieler"
                case (int)Buttons.Button_To_Player:

                    map = target.Map;
                    point = target.Location;

                    // Acting on an unclaimed call claims it for the activator. The check uses the
                    // display text from build time, so it also matches when the name lookup failed
                    // on a raw value of "0".
                    if (m_respons == "kein Bearbeiter" || m_respons == "0")
                    {

                        Database.Database.ExecuteNonQuery("UPDATE calls SET responsible='{1}' WHERE callid='{0}'", m_id, accountid);
                        activator.SendMessage("Bearbeiter wurde gesetzt");
                        CharLog.Log(LoggingService.support, CharLogType.BUSScallSetResponsible, activator, m_id);
                    }

                    // A logged-out character sits on the internal map, so its logout map and
                    // location are used instead. If those are also unusable, no move happens.
                    if (map == null || map == Map.Internal)
                    {
                        map = target.LogoutMap;
                        point = target.LogoutLocation;
                    }

                    if (map != null && map != Map.Internal)
                    {
                        activator.MoveToWorld(point, map);
                        activator.SendMessage("Du hast dich zum Spieler teleportiert.");
                        CharLog.Log(LoggingService.support, CharLogType.BUSSteleportPlayer, activator, m_id, target.CharID.ToString());
                        CharLog.Log(LoggingService.support, CharLogType.PlayerBUSSteleport, target, m_id, activator.CharID.ToString());
                    }
                    
                    activator.CloseGump(typeof(GMPG));
                    // The rebuild re-reads responsible, so a claim made above shows at once.
                    activator.SendGump(new GMPageDetail(activator, m_id, m_abt, m_calltime, m_charid, msgs[0], m_serial, m_name, info.TextEntries[0].Text, m_call_x, m_call_y, m_call_z, m_call_Map));
                    break;
                #endregion
                #region "Teleport zum Callort"
                case (int)Buttons.Button_To_Loc:
                    if (!m_hpCall)
                    {
                        // Uses the stored position or the one CreateGump substituted from the live
                        // player.
                        int xloc = m_call_x;
                        
                        int yloc = m_call_y;
                        
                        int zloc = m_call_z;
                        Point3D _locati = new Point3D(xloc, yloc, zloc);
                        Map _mapp = m_call_Map;

                        if (m_respons == "kein Bearbeiter" || m_respons == "0")
                        {

                            Database.Database.ExecuteNonQuery("UPDATE calls SET responsible='{1}' WHERE callid='{0}'", m_id, accountid);
                            activator.SendMessage("Berabeiter wurde gesetzt");
                            CharLog.Log(LoggingService.support, CharLogType.BUSScallSetResponsible, activator, m_id);
                        }

                        if (_mapp != null && !m_hpCall)
                        {
                            activator.MoveToWorld(_locati, _mapp);
                            activator.SendMessage("Du hast dich zum Ort des Rufes Teleportiert.");
                            CharLog.Log(LoggingService.support, CharLogType.BUSSteleportPlace, activator, m_id, _locati.ToString());
                        }
                        else if (m_hpCall)
                        {
                            activator.SendMessage("Du kannst dich zu keinem Ort Teleportieren. Der Ruf kam von der Homepage!");
                        }
                        else
                        {
                            activator.SendMessage("Datenbank Fehler, keine gültige Position!");
                            CharLog.Log(LoggingService.support, CharLogType.ErrorBUSSposition, target, m_id);
                        }

                    }
                    else
                    {
                        activator.SendMessage("Das ist ein Call von der Homepage, da geht das nicht!");
                    }
                    activator.SendGump(new GMPageDetail(activator, m_id, m_abt, m_calltime, m_charid, msgs[0], m_serial, m_name, info.TextEntries[0].Text, m_call_x, m_call_y, m_call_z, m_call_Map));
                    break;
                #endregion
                #region "Geholter"
                // Pulls the player to the activator. The previous position is saved in
                // LastLocation and LastMap, and Catched blocks a second pull until the player is
                // released.
                case (int)Buttons.Button_Get_Player:

                    if (target !=null && !m_hpCall)
                    {
                        
                        if (m_respons == "kein Bearbeiter" || m_respons == "0")
                        {

                            Database.Database.ExecuteNonQuery("UPDATE calls SET responsible='{1}' WHERE callid='{0}'", m_id, accountid);
                            activator.SendMessage("Bearbeiter wurde gesetzt");
                            CharLog.Log(LoggingService.support, CharLogType.BUSScallSetResponsible, activator, m_id);
                        }

                        if (target.Map != Map.Internal)
                        {
                            // Jailed players and players already pulled are refused; when both
                            // apply, both messages are sent.
                            if (!target.Catched && !target.Jailed)
                            {
                                target.LastLocation = target.Location;
                                target.LastMap = target.Map;
                                target.Catched = true;
                                target.MoveToWorld(activator.Location, activator.Map);
                                activator.SendMessage("Du hast den Spieler geholt.");
                                CharLog.Log(LoggingService.support, CharLogType.BUSSplayerTeleport, activator, m_id, target.CharID.ToString());
                                CharLog.Log(LoggingService.support, CharLogType.TeleportBUSSplayer, target, m_id, activator.CharID.ToString());
                            }
                            else
                            {
                                if (target.Catched)
                                {
                                    activator.SendMessage("Der Spieler wurde schon von einem GM geholt.");
                                }
                                if (target.Jailed)
                                {
                                    activator.SendMessage("Der Spieler steht im Jail.");
                                }
                            }
                        }
                        else
                        {
                            // A logged-out player is not moved. The saved logout position goes to
                            // LastLocation and LastMap, and the logout position is set to the
                            // activator's, so the player logs in at the activator.
                            if (!target.Catched && !target.Jailed)
                            {
                                target.LastLocation = target.LogoutLocation;
                                target.LastMap = target.LogoutMap;
                                target.LogoutMap = activator.Map;
                                target.LogoutLocation = activator.Location;
                                target.Catched = true;
                                activator.SendMessage("Der Spieler ist ausgelogt und wird an deinen Koordinaten einlogen.");
                                CharLog.Log(LoggingService.support, CharLogType.BUSSplayerTeleport, activator, m_id, target.CharID.ToString());
                            }
                            else
                            {
                                if (target.Catched)
                                {
                                    activator.SendMessage("Der Spieler wurde schon von einem GM geholt.");
                                }
                                if (target.Jailed)
                                {
                                    activator.SendMessage("Der Spieler steht im Jail.");
                                }
                            }
                        }
                        
                    }
                    else
                    {
                        activator.SendMessage("Du kannst dihc nicht hin teleportieren.");
                    }

                    activator.CloseGump(typeof(GMPG));
                    activator.SendGump(new GMPageDetail(activator, m_id, m_abt, m_calltime, m_charid, msgs[0], m_serial, m_name, info.TextEntries[0].Text, m_call_x, m_call_y, m_call_z, m_call_Map));
                    break;
                #endregion
                #region "Entlassen"
                // Reverses Button_Get_Player. It needs Catched and not Jailed, and returns the
                // player to LastLocation and LastMap, either at once or at the next login. Catched
                // is cleared either way.
                case (int)Buttons.Button_Get_Player_Back:
                    if (target != null && target.Catched && !target.Jailed && !m_hpCall)
                    {
                       
                        if (target.Map != Map.Internal)
                        {
                            target.MoveToWorld(target.LastLocation, target.LastMap);
                            target.Catched = false;
                            activator.SendMessage("Du hast den Spieler zurück gebracht.");
                            CharLog.Log(LoggingService.support, CharLogType.BUSScharRelease, activator, m_id, target.CharID.ToString());
                            CharLog.Log(LoggingService.support, CharLogType.CharBUSSRelease, target, m_id, activator.CharID.ToString());
                        }
                        else
                        {
                            target.LogoutMap = target.LastMap;
                            target.LogoutLocation = target.LastLocation;
                            target.Catched = false;
                            activator.SendMessage("Der Spieler ist ausgelogt und wird an seinen alten Koordinaten einlogen.");
                            CharLog.Log(LoggingService.support, CharLogType.BUSScharRelease, activator, m_id, target.CharID.ToString());
                            CharLog.Log(LoggingService.support, CharLogType.CharBUSSRelease, target, m_id, activator.CharID.ToString());
                        }
                    }
                    else
                    {
                        // The failure messages are checked separately, so more than one can be
                        // sent for the same press.
                        if (!target.Catched && !target.Jailed)
                        {
                            activator.SendMessage("Der Spieler ist bereits entlassen");
                        }
                        if (target.Jailed)
                        {
                            activator.SendMessage("Der Spieler ist im Jail, du kannst ihn so nicht frei lassen.");
                        }
                        if (m_hpCall)
                        {
                            activator.SendMessage("Der Call kam von der Homepage!");
                        }
                        if (target == null)
                        {
                            activator.SendMessage("Keinen Spieler im Fokus");
                        }
                    }

                    activator.SendGump(new GMPageDetail(activator, m_id, m_abt, m_calltime, m_charid, msgs[0], m_serial, m_name, info.TextEntries[0].Text, m_call_x, m_call_y, m_call_z, m_call_Map));
                    break;
                #endregion
                #region "Spielerinfo"
                // Sends back this same instance instead of a rebuilt one, so text typed into the
                // comment field since the gump was built is not kept, then opens the character
                // sheet.
                case (int)Buttons.Button_Playerinfo:
                    PlayerMobile _player = World.FindMobile(m_serial) as PlayerMobile;
                    if (_player != null)
                    {
                        activator.CloseGump(typeof(GMPG));
                        sender.Mobile.SendGump(this);
                        sender.Mobile.SendGump(new CharSheet(_player, true));
                    }
                    else
                    {
                        sender.Mobile.SendMessage("Fehler. Der Spieler existiert auf dem Server nicht.");
                        sender.Mobile.SendGump(this);
                        CharLog.Log(LoggingService.support, CharLogType.ErrorBUSSserial, activator, m_id, m_serial.ToString());
                    }
                    break;
                #endregion
                #region "Bearbeiter löschen"
                // Writes 0, which the rebuilt gump shows as "kein Bearbeiter". The log gets the
                // raw value read at build time.
                case (int)Buttons.Button_Del_Responsible:
                    if (m_respons != "kein Bearbeiter")
                    {

                        Database.Database.ExecuteNonQuery("UPDATE calls SET responsible='{1}' WHERE callid='{0}'", m_id, 0);
                        activator.SendMessage("Berabeiter wurde gelöscht");
                        CharLog.Log(LoggingService.support, CharLogType.BUSScallDeleteResponsible, activator, m_id, m_responsid);
                    }
                    else
                    {
                        activator.SendMessage("Es ist kein Bearbeiter gesetzt");
                    }
                    activator.CloseGump(typeof(GMPG));
                    activator.SendGump(new GMPageDetail(activator, m_id, m_abt, m_calltime, m_charid, msgs[0], m_serial, m_name, info.TextEntries[0].Text, m_call_x, m_call_y, m_call_z, m_call_Map));
                    break;
                #endregion
                #region "Ruf löschen"
                // The row is removed, so no visible reset is needed, and the activator goes back
                // to GMPageVerwaltung.
                case (int)Buttons.Button_Del_Page:


                    Database.Database.ExecuteNonQuery("DELETE FROM calls WHERE callid='{0}'", m_id);

                    activator.CloseGump(typeof(GMPG));
                    activator.SendGump(new GMPageVerwaltung(activator));
                    activator.SendMessage("Der Ruf wurde gelöscht.");
                    CharLog.Log(LoggingService.support, CharLogType.BUSScallDeleteGm, activator, m_id);
                    break;
                #endregion
                #region "Ruf Dev"
                case (int)Buttons.Button_Page_To_Dev:
                    sender.Mobile.SendMessage("Sorry muss noch eingebaut werden!");
                    sender.Mobile.SendGump(this);
                    break;
                #endregion
                #region "Kommentar löschen"
                // The rebuilt gump gets an empty string rather than the entry text, so the field
                // is cleared no matter what was typed.
                case (int)Buttons.Button_Del_Comment:

                    Database.Database.ExecuteNonQuery("UPDATE calls SET comment='' WHERE callid='{0}'", m_id);
                    activator.SendMessage("Kommentar wurde gelöscht");
                    string _comment = string.Empty;
                    activator.SendGump(new GMPageDetail(activator, m_id, m_abt, m_calltime, m_charid, msgs[0], m_serial, m_name, _comment, m_call_x, m_call_y, m_call_z, m_call_Map));
                    CharLog.Log(LoggingService.support, CharLogType.BUSScallDeleteComment, activator, m_id);
                    break;
                #endregion
                #region "Kommentar hinzufügen"
                // Claims an unclaimed call, then stores the entry text escaped with
                // MySqlHelper.EscapeString and cut to its first 254 characters; a 300-character
                // entry stores 254. The rebuilt gump still shows the full typed text.
                case (int)Buttons.Button_Set_Comment:
                    if (m_respons == "kein Bearbeiter" || m_respons == "0")
                    {

                        Database.Database.ExecuteNonQuery("UPDATE calls SET responsible='{1}' WHERE callid='{0}'", m_id, accountid);
                        activator.SendMessage("Berabeiter wurde gesetzt");
                        CharLog.Log(LoggingService.support, CharLogType.BUSScallSetResponsible, activator, m_id);
                    }
                    if (info.TextEntries[0].Text.Length != 0)
                    {
                    	// Both branches run the same UPDATE; only the message and the log type
                    	// differ, chosen by whether a comment existed when the gump was built.
                    	if (msgs[1] == string.Empty)
                        {
	                        Database.Database.ExecuteNonQuery("UPDATE calls SET comment='{1}' WHERE callid='{0}'", m_id, MySql.Data.MySqlClient.MySqlHelper.EscapeString((info.TextEntries[0].Text.Length > 254) ? info.TextEntries[0].Text.Substring(0,254) : info.TextEntries[0].Text));
	                        activator.SendMessage("Kommentar wurde angehängt");
	                        activator.SendGump(new GMPageDetail(activator, m_id, m_abt, m_calltime, m_charid, msgs[0], m_serial, m_name, info.TextEntries[0].Text, m_call_x, m_call_y, m_call_z, m_call_Map));
	                        CharLog.Log(LoggingService.support, CharLogType.BUSScallNewComment, activator, info.TextEntries[0].Text, m_id);
                        }
                        else
                        {
                            Database.Database.ExecuteNonQuery("UPDATE calls SET comment='{1}' WHERE callid='{0}'", m_id, MySql.Data.MySqlClient.MySqlHelper.EscapeString((info.TextEntries[0].Text.Length > 254) ? info.TextEntries[0].Text.Substring(0,254) : info.TextEntries[0].Text));
                        	activator.SendMessage("Kommentar wurde geändert");
                        	activator.SendGump(new GMPageDetail(activator, m_id, m_abt, m_calltime, m_charid, msgs[0], m_serial, m_name, info.TextEntries[0].Text, m_call_x, m_call_y, m_call_z, m_call_Map));
                        	CharLog.Log(LoggingService.support, CharLogType.BUSScallChangeComment, activator, info.TextEntries[0].Text, m_id);
                        	
                        }
                    }
                    else
                    {
                    	activator.SendMessage("Bitte einen Kommentar eingeben.");
                    	activator.SendGump(new GMPageDetail(activator, m_id, m_abt, m_calltime, m_charid, msgs[0], m_serial, m_name, info.TextEntries[0].Text, m_call_x, m_call_y, m_call_z, m_call_Map));
                    }

                    break;
                #endregion
                #region "schicke nachricht"
                // Relies on m_online from build time, not on a fresh check. When online, this gump
                // stays open next to the message gump for the target.
                case (int)Buttons.Button_Send_Comment:
                    if (m_online)
                    {
                        activator.SendGump(this);
                        activator.SendGump(new SpielernachrichtGMGump(activator, target));
                        activator.SendMessage("Gib die Nachricht ein");
                    }
                    else
                    {
                        activator.SendGump(this);
                        activator.SendMessage("Der Spieler ist ausgelogt. Du kannst ihm keine Nachricht schicken.");
                    }
                    break;
                #endregion
            }
        }

        /// <summary>
        /// Makes the call visible again; in this code it runs only when the gump is closed with
        /// ButtonID 0.
        /// </summary>
        public override void SecureClose()
        {
            Database.Database.ExecuteQuery("UPDATE calls SET visible=1 WHERE callid='{0}'", m_id);
        }
    }
}
