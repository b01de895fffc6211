/*
 * Shows a staff member the details of one call from the calls table and carries out the actions
 * they pick for it. The constructor sets visible = 0 on the call. It then reads both characters'
 * names and serials from chars, reads the message, comment and handler from calls, and builds the
 * window. OnResponse looks both characters up again by serial and runs the case for the pressed
 * button. Many actions first make the clicking player the call's handler when none is set, then
 * change the live PlayerMobile objects, write CharLog entries and reopen a fresh GMCaseDetail so
 * current database values are shown. Closing the window through button 0 runs SecureClose, which
 * sets visible back to 1.
 */
#region Using section
using System;

using MySql.Data.MySqlClient;

using Server;
using Server.Gumps;
using Server.Network;
using Server.ME.Database;
using Server.ME.Logging;
using Server.ME.Gumps;
using Server.Mobiles;
#endregion

namespace Server.ME.Engines.Help
{
    #region Helper class
    /// <summary>
    /// Each instance holds one call's data as it was read at construction and never reloads it. Any
    /// action that changes state therefore rebuilds the window by constructing a new instance with
    /// the same ids and casetime rather than updating this one.
    /// </summary>
    public class GMCaseDetail : Gump
    {
        #region labels memebers
        /// <summary>
        /// Filled by the constructor. m_nameopfer and m_serialopfer come from the charidopfer row,
        /// and m_nametaeter and m_serialtaeter from the charidtaeter row. When a row is not found
        /// they stay null and 0, and the later World.FindMobile lookups in OnResponse use that 0.
        /// </summary>
        String m_nametaeter, m_nameopfer, m_id, m_date;
        /// <summary>
        /// Kept as the boxed value that was passed in, so rebuilt windows receive exactly the same
        /// time. The constructor casts it to DateTime, so it must hold one.
        /// </summary>
        Object m_casetime;
        /// <summary>
        /// m_responsid keeps the raw responsible column text, and m_respons the text shown in the
        /// window. m_respons is the handler's name, the literal "keinem Bearbeiter" when the column
        /// is empty or "0", the raw id when the name lookup fails, or null when the calls row could
        /// not be read.
        /// </summary>
        String m_respons, m_responsid, m_charidtaeter, m_charidopfer;
        /// <summary>
        /// Age of the call at construction time. It is not updated while the window stays open,
        /// only when a new instance is built.
        /// </summary>
        String m_alter;
        int m_serialtaeter, m_serialopfer;
        #endregion

        #region variables.
        /// <summary>
        /// Index 0 holds the call message and index 1 the comment. Both start empty, so the window
        /// still renders when the calls row cannot be read.
        /// </summary>
        String[] m_msgs = { "", "" };
        PlayerMobile m_owner;
        #endregion

        #region Buttons enum
        /// <summary>
        /// The values match the literal button ids passed to AddButton in the constructor and the
        /// case labels in OnResponse. All three must change together. Kommentartxt is the id given
        /// to the comment text entry.
        /// </summary>
        public enum Buttons
        {
            Button_To_Beklagter = 1,
            Button_Klaeger_Einsperren = 2,
            Button_Beklagter_Einsperren = 3,
            Button_Beide_Einsperren = 4,
            Button_Klaeger_Freil = 5,
            Button_Beklagten_Freil = 6,
            Button_Beide_Freil = 7,
            Button_Info_Klaeger = 8,
            Nahcrichtentxt = 18,
            Kommentartxt = 19,
            Button_Del_Comment = 9,
            Button_Set_Comment = 10,
            Button_To_Klaeger = 11,
            Button_Info_Beklagter = 12,
            Button_Beschwerde_Loeschen = 13,
            Button_Bearbeiter_loeschen = 14,
            Button_Comment_To_Klaeger = 15,
            Button_Comment_To_Beklagtem = 16,
            Button_Comment_To_Beide = 17,
        }
        #endregion

        #region Construktor
        /// <summary>
        /// Every construction sets visible = 0 on the call again before reading it, and that
        /// includes each refresh from OnResponse. The call therefore stays hidden for as long as
        /// the window keeps being reopened. casetime must be a boxed DateTime or the cast further
        /// down throws.
        /// </summary>
        public GMCaseDetail(PlayerMobile owner, String id, String charidtaeter, String responsible, Object casetime, String charidopfer)
            : base(0, 0)
        {
            // dauerhaftes Ausblenden des Rufes im Modus GMDetailed
            Database.Database.ExecuteQuery("UPDATE calls SET visible = 0 WHERE callid = '{0}'", id);

            // ID holen
            m_id = id;

            // charids der Personen
            m_charidtaeter = charidtaeter;
            m_charidopfer = charidopfer;

            // Casezeit (DateTime-Objekt holen)
            m_date = casetime.ToString();
            m_casetime = casetime;

            // Spieler holen
            m_owner = owner;

            // Name des Beschwerdeführer holen
            Object[][] result = Database.Database.ExecuteQuery("SELECT name, serial FROM chars WHERE charid={0} AND aktiviert='1' AND testserver='{1}' AND block='0' LIMIT 1", charidopfer, (int)Config.ServerType);
            // Error
            if (Database.Database.IsEmptyResult(result))
                ErrorLog.Log(LoggingService.core, ErrorLogType.Error, "Das Auslesen von name, serial FROM chars WHERE charid={0}.(Casedetail, ctor1)");
                // Ende error
            else
            {
                // Column positions follow the SELECT list: index 0 is name and index 1 is serial.
                m_nameopfer = result[0][0].ToString();
                // Unboxing with (int) requires serial to come back as a boxed 32-bit int. Any
                // other numeric type throws InvalidCastException.
                m_serialopfer = (int)result[0][1];
            }

            // Name des Beschuldigten holen
            result = Database.Database.ExecuteQuery("SELECT name, serial FROM chars WHERE charid={0} AND aktiviert='1' AND testserver='{1}' AND block='0' LIMIT 1", charidtaeter, (int)Config.ServerType);
            // Error
            if (Database.Database.IsEmptyResult(result))
                ErrorLog.Log(LoggingService.core, ErrorLogType.Error, "Das Auslesen von name, serial FROM chars WHERE charid={0}.(Casedetail, ctor1)");
                // Ende error
            else
            {
                // Same lookup for charidtaeter. Both queries only match characters that are
                // activated, not blocked, and on the server type given by Config.ServerType.
                m_nametaeter = result[0][0].ToString();
                m_serialtaeter = (int)result[0][1];
            }

            // Reads the handler, message and comment of the call. If the row is missing, m_respons
            // stays null and m_msgs keeps its empty defaults.
            result = Database.Database.ExecuteQuery("SELECT responsible, message, comment FROM calls WHERE callid={0} LIMIT 1", id);
            // Error
            if (Database.Database.IsEmptyResult(result))
                ErrorLog.Log(LoggingService.core, ErrorLogType.Error, "Das Auslesen von responsible, message, comment FROM calls WHERE callid={0}.(Casedetail, ctor1)");
                // Ende error
            else
            {
                // Bearbeiter laden für Spielername
                m_responsid = "" + result[0][0];
                // Concatenating with an empty string turns a database NULL (DBNull) into "". A
                // NULL, empty or "0" column therefore all count as no handler on the next line.
                String bearbeiterId = "" + result[0][0];

                // The literal "keinem Bearbeiter" set here is the marker that OnResponse compares
                // m_respons against to decide whether the call still needs a handler.
                if (bearbeiterId == "" || bearbeiterId == "0")
                    result[0][0] = "keinem Bearbeiter";

                else
                {
                    // The responsible column holds a character serial, which is the value
                    // OnResponse writes from user.Serial. The name is therefore looked up by
                    // serial, not by charid.
                    Object[][] result1 = Database.Database.ExecuteQuery("SELECT name FROM chars WHERE serial={0} AND aktiviert='1' AND testserver='{1}' AND block='0' LIMIT 1", bearbeiterId, (int)Config.ServerType);
                    // Error
                    if (Database.Database.IsEmptyResult(result1))
                        ErrorLog.Log(LoggingService.core, ErrorLogType.Error, "Das Auslesen von name FROM chars WHERE serial={0}.(Casedetail, ctor1)");
                        // Ende error
                    else
                        result[0][0] = result1[0][0];
                }
                // If the name lookup failed, result[0][0] still holds the raw serial, so the
                // window shows that number instead of a name.
                m_respons = result[0][0].ToString();

                // The comment is kept so the text entry can be prefilled with it, and so button 10
                // can tell whether a comment already existed.
                m_msgs[0] = result[0][1].ToString();
                m_msgs[1] = result[0][2].ToString();
            }

            // Age example: a call created 1 day, 2 hours, 3 minutes and 4 seconds ago gives
            // m_alter "01 Tage 02:03:04". A call 150 days old shows "150 Tage", because FormatDate
            // only pads short values and never truncates long ones.
            DateTime hilfe = (DateTime)casetime;
            TimeSpan diff = DateTime.Now - hilfe;

            m_alter = String.Format("{0} Tage {1}:{2}:{3}",
                                        FormatDate(diff.Days, 2),
                                        FormatDate(diff.Hours, 2),
                                        FormatDate(diff.Minutes, 2),
                                        FormatDate(diff.Seconds, 2));


            // Right-click closing is allowed. The client then replies with button 0, which
            // OnResponse routes to SecureClose to make the call visible again.
            this.Closable = true;
            this.Disposable = true;
            this.Dragable = true;
            this.Resizable = false;
            // Every control is placed on page 0, so the whole window is shown at once without
            // paging.
            this.AddPage(0);
            this.AddImage(128, 110, 556);
            this.AddBackground(266, 446, 337, 50, 9300);
            this.AddBackground(207, 130, 150, 30, 9300);
            this.AddBackground(152, 164, 452, 30, 9300);
            this.AddLabel(152, 136, 0, "Datum :");
            this.AddBackground(266, 209, 335, 120, 9300);
            this.AddLabel(272, 191, 0, "Grund :");
            this.AddBackground(154, 208, 110, 288, 9300);
            this.AddLabel(193, 191, 0, "Menü");
            this.AddLabel(272, 327, 0, "Kommentar:");
            this.AddBackground(266, 346, 335, 97, 9300);
            this.AddLabel(179, 240, 0, "Zum Beklagt.");
            this.AddLabel(179, 265, 0, "Kläger Einsp.");
            this.AddLabel(179, 290, 0, "Bekl. Einsp.");
            this.AddLabel(179, 315, 0, "Beide Einsp.");
            this.AddLabel(179, 340, 0, "Kläger freil.");
            this.AddLabel(179, 365, 0, "Bekl. freil.");
            this.AddLabel(179, 390, 0, "Beide freil.");
            this.AddLabel(179, 415, 0, "Info Kläger");
            // The left menu buttons use literal ids 1 to 8, which must stay in step with the
            // Buttons enum and the switch in OnResponse. Ids 11, 12 and 13 for the same column are
            // added further down.
            this.AddButton(146, 236, 522, 523, 1, GumpButtonType.Reply, 0);
            this.AddButton(146, 261, 522, 523, 2, GumpButtonType.Reply, 0);
            this.AddButton(146, 286, 522, 523, 3, GumpButtonType.Reply, 0);
            this.AddButton(146, 311, 522, 523, 4, GumpButtonType.Reply, 0);
            this.AddButton(146, 336, 522, 523, 5, GumpButtonType.Reply, 0);
            this.AddButton(146, 361, 522, 523, 6, GumpButtonType.Reply, 0);
            this.AddButton(146, 386, 522, 523, 7, GumpButtonType.Reply, 0);
            this.AddButton(146, 411, 522, 523, 8, GumpButtonType.Reply, 0);
            this.AddLabel(509, 468, 0, "Kom. anhängen");
            this.AddLabel(400, 468, 0, "Kom. löschen");
            this.AddLabel(400, 448, 0, "Sage zu Kläg.");
            this.AddLabel(509, 448, 0, "Sage zu Bekl.");
            this.AddLabel(292, 448, 0, "Sage z. Beid.");
            // The message is shown read-only. Only the comment box below can be edited, and
            // OnResponse reads it as TextEntries[0] because it is the only text entry in the
            // window.
            this.AddHtml(272, 216, 316, 105, "" + m_msgs[0], false, false);
            // The box is prefilled with the stored comment, so pressing save without editing
            // writes the same text back.
            this.AddTextEntry(272, 351, 318, 84, 0, (int)Buttons.Kommentartxt, "" + m_msgs[1]);
            // Buttons 17, 15 and 16 open message windows for both parties, for the m_serialopfer
            // character, or for the m_serialtaeter character. Buttons 9 and 10 clear or save the
            // comment.
            this.AddButton(259, 444, 522, 523, 17, GumpButtonType.Reply, 0);
            this.AddButton(367, 444, 522, 523, 15, GumpButtonType.Reply, 0);
            this.AddButton(476, 444, 522, 523, 16, GumpButtonType.Reply, 0);
            this.AddButton(367, 465, 522, 523, 9, GumpButtonType.Reply, 0);
            this.AddButton(476, 465, 522, 523, 10, GumpButtonType.Reply, 0);
            this.AddBackground(452, 130, 150, 30, 9300);
            this.AddLabel(404, 136, 0, "Alter :");
            this.AddLabel(179, 215, 0, "Zum Kläger");
            this.AddButton(146, 211, 522, 523, 11, GumpButtonType.Reply, 0);
            this.AddLabel(179, 440, 0, "Info Bekl.");
            this.AddButton(146, 436, 522, 523, 12, GumpButtonType.Reply, 0);
            this.AddLabel(179, 465, 0, "Besch. lösch.");
            this.AddButton(146, 461, 522, 523, 13, GumpButtonType.Reply, 0);
            // m_respons is null here when the calls row could not be read. String concatenation
            // then shows nothing after the text.
            this.AddLabel(356, 327, 1000, "Besch. bearbeitet von " + m_respons);
            this.AddLabel(292, 468, 0, "Bearb. lösch.");
            this.AddButton(259, 465, 522, 523, 14, GumpButtonType.Reply, 0);
            // Names that could not be read are null and concatenate as empty text, so the sentence
            // stays readable but incomplete.
            this.AddLabel(159, 170, 0, "" + m_nameopfer + " beschwerte sich über " + m_nametaeter);
            // m_date is casetime.ToString(), formatted with the server's current culture.
            this.AddLabel(212, 136, 0, "" + m_date);
            this.AddLabel(458, 136, 0, "" + m_alter);

        }
        #endregion

        #region Itegerformatter
        /// <summary>
        /// Left-pads num with zeros to length characters. FormatDate(5, 2) turns "5" into "05" on
        /// the first pass and returns at once. FormatDate(12, 2) and FormatDate(123, 2) return the
        /// text unchanged because the loop never runs. A negative value such as -5 is already two
        /// characters long and stays "-5".
        /// </summary>
        public String FormatDate(int num, int length)
        {
            String j = num.ToString();

            while (j.Length < length)
            {
                j = "0" + j;

                if (j.Length == length)
                    return j;
            }

            // Reached when num already has at least length characters, or when length is 0 or
            // less. For example, FormatDate(5, 0) returns "5".
            return j;
        }
        #endregion

        #region Online?
        /// <summary>
        /// Checks whether a party has a live connection. i = 0 checks the m_serialopfer character,
        /// i = 1 checks the m_serialtaeter character, and any other value returns false. A
        /// character that exists in the world but has no NetState counts as offline.
        /// </summary>
        public bool Online(byte i)
        {
            if (i == 0)
            {
                // FindMobile returns null for an unknown serial, which counts as offline.
                Mobile test = World.FindMobile(m_serialopfer);
                if (test != null && test.NetState != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }

            if (i == 1)
            {
                Mobile test = World.FindMobile(m_serialtaeter);
                if (test != null && test.NetState != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            return false;
        }
        #endregion

        #region Response
        /// <summary>
        /// Looks both characters up again by serial on every click, so actions always work on the
        /// current PlayerMobile objects. kaeger is the m_serialopfer character and beklagter the
        /// m_serialtaeter character. Either one is null when the serial finds no mobile or the
        /// mobile is not a PlayerMobile.
        /// </summary>
        public override void OnResponse(NetState sender, RelayInfo info)
        {
            PlayerMobile kaeger = World.FindMobile(m_serialopfer) as PlayerMobile;
            PlayerMobile beklagter = World.FindMobile(m_serialtaeter) as PlayerMobile;

            PlayerMobile user = sender.Mobile as PlayerMobile;

            // The clicking player's serial as an int. This is the value written to
            // calls.responsible and later turned back into a name by the constructor.
            int bearbeiter = user.Serial;
            // Buttons 2, 4, 5, 7 and 11 use kaeger directly, so a missing kaeger stops them here.
            // Example: clicking 5 when m_serialopfer finds no PlayerMobile sets fehltKlaeger,
            // shows the error and reopens the window.
            bool fehltKlaeger = kaeger == null && (info.ButtonID == 2 || info.ButtonID == 4 || info.ButtonID == 5 || info.ButtonID == 7 || info.ButtonID == 11);
            // The buttons that use beklagter directly are 1, 3, 4, 6 and 7. Buttons 8, 12, 15, 16
            // and 17 do their own lookups or online checks instead.
            bool fehltBeklagter = beklagter == null && (info.ButtonID == 1 || info.ButtonID == 3 || info.ButtonID == 4 || info.ButtonID == 6 || info.ButtonID == 7);
            if (fehltKlaeger || fehltBeklagter)
            {
                user.SendMessage("Fehler. Der Spieler existiert auf dem Server nicht.");
                // Reopens the window so the staff member keeps working on the same call after the
                // error message.
                user.SendGump(new GMCaseDetail(user, m_id, m_charidtaeter, m_respons, m_casetime, m_charidopfer));
                return;
            }
            #region switch case
            // Any button id without a case here falls through the switch: nothing happens, not
            // even a refresh.
            switch (info.ButtonID)
            {
                // Button 0 is the reply the client sends when the window is closed without
                // pressing a button.
                case 0:
                    SecureClose();
                    break;

                #region "To Beklagter" Baton(1)
                case 1:
                    // teleport to offenders
                    Map bmap = beklagter.Map;
                    // Tries the current position first. A logged-out character sits on
                    // Map.Internal, so its logout position is used below instead.
                    Point3D bloc = beklagter.Location;

                    // Claims an unhandled call for the clicking player before acting. m_respons is
                    // not updated afterwards; the refreshed window is what shows the new handler's
                    // name.
                    if (m_respons == "keinem Bearbeiter" || m_respons == "0")
                    {
                        // Writes the clicking player's serial into the responsible column. The
                        // call id and the serial fill the placeholders {0} and {1}.
                        Database.Database.ExecuteNonQuery("UPDATE calls SET responsible='{1}' WHERE callid='{0}'", m_id, bearbeiter);
                        user.SendMessage("Berabeiter wurde gesetzt");
                        CharLog.Log(LoggingService.support, CharLogType.BUSScaseSetResponsible, user, m_id);
                    }

                    if (bmap == null || bmap == Map.Internal)
                    {
                        bmap = beklagter.LogoutMap;
                        bloc = beklagter.LogoutLocation;
                    }

                    // If the logout map is also null or Internal there is nowhere to go. No
                    // teleport happens and no CharLog entry is written; only the refresh below
                    // runs.
                    if (bmap != null && bmap != Map.Internal)
                    {
                        user.MoveToWorld(bloc, bmap);
                        user.SendMessage("Du hast dich zum Spieler teleportiert.");
                        // Logged twice, once on the staff member and once on the target, each
                        // entry naming the other character's CharID.
                        CharLog.Log(LoggingService.support, CharLogType.BUSSteleportBeklagter, user, m_id, beklagter.CharID.ToString());
                        CharLog.Log(LoggingService.support, CharLogType.BeklagterBUSSteleport, beklagter, m_id, user.CharID.ToString());
                    }



                    // Closes any open CasePG window before the refresh. Buttons 9 and 10 skip this
                    // step, and buttons 8 and 12 only do it when the character is found.
                    user.CloseGump(typeof(CasePG));
                    // Rebuilding reruns the constructor, which hides the call again, reloads
                    // handler, message and comment, and recomputes the age.
                    user.SendGump(new GMCaseDetail(user, m_id, m_charidtaeter, m_respons, m_casetime, m_charidopfer));
                    break;
                #endregion

                #region "To Klaeger" Baton(11)
                case 11:
                    // teleport to plaintiff
                    Map kmap = kaeger.Map;
                    // Same steps as button 1, applied to kaeger and logged with the Klaeger log
                    // types.
                    Point3D kloc = kaeger.Location;

                    if (m_respons == "keinem Bearbeiter" || m_respons == "0")
                    {
                        Database.Database.ExecuteNonQuery("UPDATE calls SET responsible='{1}' WHERE callid='{0}'", m_id, bearbeiter);
                        user.SendMessage("Berabeiter wurde gesetzt");
                        CharLog.Log(LoggingService.support, CharLogType.BUSScaseSetResponsible, user, m_id);
                    }

                    if (kmap == null || kmap == Map.Internal)
                    {
                        kmap = kaeger.LogoutMap;
                        kloc = kaeger.LogoutLocation;
                    }

                    if (kmap != null && kmap != Map.Internal)
                    {
                        user.MoveToWorld(kloc, kmap);
                        user.SendMessage("Du hast dich zum Spieler teleportiert.");
                        CharLog.Log(LoggingService.support, CharLogType.BUSSteleportKlaeger, user, m_id, kaeger.CharID.ToString());
                        CharLog.Log(LoggingService.support, CharLogType.KlaegerBUSSteleport, kaeger, m_id, user.CharID.ToString());
                    }


                    user.CloseGump(typeof(CasePG));
                    user.SendGump(new GMCaseDetail(user, m_id, m_charidtaeter, m_respons, m_casetime, m_charidopfer));
                    break;
                #endregion

                #region "Kläger einsperren" Baton(2)
                case 2:

                    // Destination point on Map.Mittelerde when jailing kaeger alone. Button 4 uses
                    // a different point for each party.
                    Point3D kna = new Point3D(5187, 236, 1);

                    if (m_respons == "keinem Bearbeiter" || m_respons == "0")
                    {
                        Database.Database.ExecuteNonQuery("UPDATE calls SET responsible='{1}' WHERE callid='{0}'", m_id, bearbeiter);
                        user.SendMessage("Berabeiter wurde gesetzt");
                        CharLog.Log(LoggingService.support, CharLogType.BUSScaseSetResponsible, user, m_id);
                    }

                    // The Jailed check keeps LastLocation and LastMap intact. Jailing a second
                    // time would replace the stored pre-jail position with the destination point.
                    if (!kaeger.Jailed)
                    {
                        // An online character is moved at once. Its previous position goes into
                        // LastLocation and LastMap, which button 5 or 7 later restores.
                        if (kaeger.Map != Map.Internal)
                        {
                            kaeger.LastLocation = kaeger.Location;
                            kaeger.LastMap = kaeger.Map;
                            kaeger.MoveToWorld(kna, Map.Mittelerde);
                            kaeger.SendMessage("Du wurdest ins Untersuchungsgefängnis Teleportiert.");
                            user.SendMessage("Du hast den Kläger ins Untersuchungsgefängnis Teleportiert");
                        }

                        else
                        {
                            // A logged-out character is not moved. Its logout position is saved as
                            // the release point and then replaced with the destination, so it
                            // appears there on its next login.
                            kaeger.LastLocation = kaeger.LogoutLocation;
                            kaeger.LastMap = kaeger.LogoutMap;
                            kaeger.LogoutMap = Map.Mittelerde;
                            kaeger.LogoutLocation = kna;
                            user.SendMessage("Der Kläger war ausgelogt, wird aber in der Zelle 1 einlogen.");
                        }

                        // Set on both the online and the offline path. The release buttons require
                        // this flag together with a non-null LastMap.
                        kaeger.Jailed = true;
                        CharLog.Log(LoggingService.support, CharLogType.BUSSjail, user, m_id, kaeger.CharID.ToString());
                        CharLog.Log(LoggingService.support, CharLogType.BUSSjailed, kaeger, m_id, user.CharID.ToString());
                        if (m_respons == "keinem Bearbeiter" || m_respons == "0")
                        {
                            Database.Database.ExecuteNonQuery("UPDATE calls SET responsible='{1}' WHERE callid='{0}'", m_id, bearbeiter);
                            user.SendMessage("Berabeiter wurde gesetzt");
                            CharLog.Log(LoggingService.support, CharLogType.BUSScaseSetResponsible, user, m_id);
                        }
                    }

                    else
                    {
                        user.SendMessage("Der Kläger ist bereits eingesperrt.");
                    }

                    user.CloseGump(typeof(CasePG));
                    user.SendGump(new GMCaseDetail(user, m_id, m_charidtaeter, m_respons, m_casetime, m_charidopfer));
                    break;
                #endregion

                #region "Beklagter einsperren" Baton(3)
                case 3:

                    // Destination for jailing beklagter alone, a different point from the one
                    // button 2 uses for kaeger.
                    Point3D ben = new Point3D(5187, 479, 1);

                    if (m_respons == "keinem Bearbeiter" || m_respons == "0")
                    {
                        Database.Database.ExecuteNonQuery("UPDATE calls SET responsible='{1}' WHERE callid='{0}'", m_id, bearbeiter);
                        user.SendMessage("Berabeiter wurde gesetzt");
                        CharLog.Log(LoggingService.support, CharLogType.BUSScaseSetResponsible, user, m_id);
                    }

                    // Same online and offline handling as button 2, applied to beklagter.
                    if (!beklagter.Jailed)
                    {
                        if (beklagter.Map != Map.Internal)
                        {
                            beklagter.LastLocation = beklagter.Location;
                            beklagter.LastMap = beklagter.Map;
                            beklagter.MoveToWorld(ben, Map.Mittelerde);
                            beklagter.SendMessage("Du wurdest ins Untersuchungsgefängnis Teleportiert.");
                            user.SendMessage("Du hast den Beklagten ins Untersuchungsgefängnis Teleportiert");
                        }

                        else
                        {
                            beklagter.LastLocation = beklagter.LogoutLocation;
                            beklagter.LastMap = beklagter.LogoutMap;
                            beklagter.LogoutMap = Map.Mittelerde;
                            beklagter.LogoutLocation = ben;
                            user.SendMessage("Der Beklagte war ausgelogt, wird aber in der Zelle 2 einlogen.");
                        }

                        beklagter.Jailed = true;
                        CharLog.Log(LoggingService.support, CharLogType.BUSSjail, user, m_id, beklagter.CharID.ToString());
                        CharLog.Log(LoggingService.support, CharLogType.BUSSjailed, beklagter, m_id, user.CharID.ToString());

                        if (m_respons == "keinem Bearbeiter" || m_respons == "0")
                        {
                            Database.Database.ExecuteNonQuery("UPDATE calls SET responsible='{1}' WHERE callid='{0}'", m_id, bearbeiter);
                            user.SendMessage("Berabeiter wurde gesetzt");
                            CharLog.Log(LoggingService.support, CharLogType.BUSScaseSetResponsible, user, m_id);
                        }
                    }
                    else
                    {
                        user.SendMessage("Der Beklagte ist bereits eingesperrt.");
                    }

                    user.CloseGump(typeof(CasePG));
                    user.SendGump(new GMCaseDetail(user, m_id, m_charidtaeter, m_respons, m_casetime, m_charidopfer));
                    break;
                #endregion

                #region "Beide einsperren" Baton(4)
                case 4:

                    // Button 4 uses its own pair of destination points, one for each party, so the
                    // two are not placed on the same spot.
                    Point3D kne = new Point3D(5187, 237, 1);
                    Point3D bea = new Point3D(5187, 235, 1);

                    if (m_respons == "keinem Bearbeiter" || m_respons == "0")
                    {
                        Database.Database.ExecuteNonQuery("UPDATE calls SET responsible='{1}' WHERE callid='{0}'", m_id, bearbeiter);
                        user.SendMessage("Berabeiter wurde gesetzt");
                        CharLog.Log(LoggingService.support, CharLogType.BUSScaseSetResponsible, user, m_id);
                    }

                    // Each party is handled on its own. An already jailed party only produces a
                    // message, while the other party can still be jailed.
                    if (!kaeger.Jailed)
                    {
                        if (kaeger.Map != Map.Internal)
                        {
                            kaeger.LastLocation = kaeger.Location;
                            kaeger.LastMap = kaeger.Map;
                            kaeger.MoveToWorld(kne, Map.Mittelerde);
                            kaeger.SendMessage("Du wurdest ins Untersuchungsgefängnis Teleportiert.");
                            user.SendMessage("Du hast den Kläger ins Untersuchungsgefängnis Teleportiert");
                        }
                        else
                        {
                            kaeger.LastLocation = kaeger.LogoutLocation;
                            kaeger.LastMap = kaeger.LogoutMap;
                            kaeger.LogoutMap = Map.Mittelerde;
                            kaeger.LogoutLocation = kne;
                            user.SendMessage("Der Beklagte war ausgelogt, wird aber in der Zelle 1 einlogen.");
                        }

                        kaeger.Jailed = true;
                        CharLog.Log(LoggingService.support, CharLogType.BUSSjail, user, m_id, kaeger.CharID.ToString());
                        CharLog.Log(LoggingService.support, CharLogType.BUSSjailed, kaeger, m_id, user.CharID.ToString());

                    }
                    else
                    {
                        user.SendMessage("Der Kläger ist bereits eingesperrt.");
                    }

                    if (!beklagter.Jailed)
                    {
                        if (beklagter.Map != Map.Internal)
                        {
                            beklagter.LastLocation = beklagter.Location;
                            beklagter.LastMap = beklagter.Map;
                            beklagter.MoveToWorld(bea, Map.Mittelerde);
                            beklagter.SendMessage("Du wurdest ins Untersuchungsgefängnis Teleportiert.");
                            user.SendMessage("Du hast den Beklagten ins Untersuchungsgefängnis Teleportiert");
                        }
                        else
                        {
                            beklagter.LastLocation = beklagter.LogoutLocation;
                            beklagter.LastMap = beklagter.LogoutMap;
                            beklagter.LogoutMap = Map.Mittelerde;
                            beklagter.LogoutLocation = bea;
                            user.SendMessage("Der Beklagte war ausgelogt, wird aber in der Zelle 2 einlogen.");
                        }

                        beklagter.Jailed = true;
                        CharLog.Log(LoggingService.support, CharLogType.BUSSjail, user, m_id, beklagter.CharID.ToString());
                        CharLog.Log(LoggingService.support, CharLogType.BUSSjailed, beklagter, m_id, user.CharID.ToString());
                    }
                    else
                    {
                        user.SendMessage("Der Beklagte ist bereits eingesperrt.");
                    }

                    if (!beklagter.Jailed || !kaeger.Jailed)
                    {
                        if (m_respons == "keinem Bearbeiter" || m_respons == "0")
                        {
                            Database.Database.ExecuteNonQuery("UPDATE calls SET responsible='{1}' WHERE callid='{0}'", m_id, bearbeiter);
                            user.SendMessage("Berabeiter wurde gesetzt");
                            CharLog.Log(LoggingService.support, CharLogType.BUSScaseSetResponsible, user, m_id);
                        }
                    }

                    user.CloseGump(typeof(CasePG));
                    user.SendGump(new GMCaseDetail(user, m_id, m_charidtaeter, m_respons, m_casetime, m_charidopfer));
                    break;
                #endregion

                #region "Kläger freil." Baton(5)
                case 5:
                    // Claims the call here even when nothing ends up being released below.
                    if (m_respons == "keinem Bearbeiter" || m_respons == "0")
                    {
                        Database.Database.ExecuteNonQuery("UPDATE calls SET responsible='{1}' WHERE callid='{0}'", m_id, bearbeiter);
                        user.SendMessage("Berabeiter wurde gesetzt");
                        CharLog.Log(LoggingService.support, CharLogType.BUSScaseSetResponsible, user, m_id);
                    }
                    // Release needs both a stored LastMap and the Jailed flag. With Jailed true
                    // and LastMap set, the character is restored. With LastMap set but Jailed
                    // false, the message says a GM fetched the character. With LastMap null, the
                    // message says the character is already free.
                    if (kaeger.LastMap != null && kaeger.Jailed)
                    {
                        // An online character is moved straight back. For an offline one only the
                        // logout position is rewritten, so the next login happens at the pre-jail
                        // spot.
                        if (kaeger.Map != Map.Internal)
                        {
                            kaeger.MoveToWorld(kaeger.LastLocation, kaeger.LastMap);
                            user.SendMessage("Du hast den Kläger frei gelassen.");
                        }
                        else
                        {
                            kaeger.LogoutMap = kaeger.LastMap;
                            kaeger.LogoutLocation = kaeger.LastLocation;
                            user.SendMessage("Der Kläger ist ausgelogt und wird an seinen alten Koordinaten freigelassen.");
                        }

                        // Clearing LastMap marks the release as done, so a second click gives the
                        // "already free" message instead of moving the character again.
                        kaeger.LastMap = null;
                        kaeger.Jailed = false;
                        CharLog.Log(LoggingService.support, CharLogType.BUSScaseRelease, user, m_id, kaeger.CharID.ToString());
                        CharLog.Log(LoggingService.support, CharLogType.BUSScaseReleased, kaeger, m_id, user.CharID.ToString());
                    }
                    else
                        if (kaeger.LastMap != null)
                            user.SendMessage("Der Kläger wurde von einem GM geholt.");

                        else
                            user.SendMessage("Der Kläger ist bereits frei.");

                    user.CloseGump(typeof(CasePG));
                    user.SendGump(new GMCaseDetail(user, m_id, m_charidtaeter, m_respons, m_casetime, m_charidopfer));
                    break;
                #endregion

                #region "Beklagter freil." Baton(6)
                case 6:
                    if (m_respons == "keinem Bearbeiter" || m_respons == "0")
                    {
                        Database.Database.ExecuteNonQuery("UPDATE calls SET responsible='{1}' WHERE callid='{0}'", m_id, bearbeiter);
                        user.SendMessage("Berabeiter wurde gesetzt");
                        CharLog.Log(LoggingService.support, CharLogType.BUSScaseSetResponsible, user, m_id);
                    }
                    // Same release rules as button 5, applied to beklagter.
                    if (beklagter.LastMap != null && beklagter.Jailed)
                    {
                        if (beklagter.Map != Map.Internal)
                        {
                            beklagter.MoveToWorld(beklagter.LastLocation, beklagter.LastMap);
                            user.SendMessage("Du hast den Beklagten frei gelassen.");
                        }
                        else
                        {
                            beklagter.LogoutMap = beklagter.LastMap;
                            beklagter.LogoutLocation = beklagter.LastLocation;
                            user.SendMessage("Der Beklagte ist ausgelogt und wird an seinen alten Koordinaten freigelassen.");
                        }

                        beklagter.LastMap = null;
                        beklagter.Jailed = false;
                        CharLog.Log(LoggingService.support, CharLogType.BUSScaseRelease, user, m_id, beklagter.CharID.ToString());
                        CharLog.Log(LoggingService.support, CharLogType.BUSScaseReleased, beklagter, m_id, user.CharID.ToString());
                    }
                    else
                        if (beklagter.LastMap != null)
                            user.SendMessage("Der Beklagte wurde von einem GM geholt.");

                        else
                            user.SendMessage("Der Beklagte ist bereits frei.");

                    user.CloseGump(typeof(CasePG));
                    user.SendGump(new GMCaseDetail(user, m_id, m_charidtaeter, m_respons, m_casetime, m_charidopfer));
                    break;
                #endregion

                #region "Beide freil." Baton(7)
                case 7:
                    if (m_respons == "keinem Bearbeiter" || m_respons == "0")
                    {
                        Database.Database.ExecuteNonQuery("UPDATE calls SET responsible='{1}' WHERE callid='{0}'", m_id, bearbeiter);
                        user.SendMessage("Berabeiter wurde gesetzt");
                        CharLog.Log(LoggingService.support, CharLogType.BUSScaseSetResponsible, user, m_id);
                    }
                    // Both parties go through the same release check, one after the other. A
                    // failed check for kaeger does not stop the check for beklagter.
                    if (kaeger.LastMap != null && kaeger.Jailed)
                    {
                        if (kaeger.Map != Map.Internal)
                        {
                            kaeger.MoveToWorld(kaeger.LastLocation, kaeger.LastMap);
                            user.SendMessage("Du hast den Kläger frei gelassen.");
                        }
                        else
                        {
                            kaeger.LogoutMap = kaeger.LastMap;
                            kaeger.LogoutLocation = kaeger.LastLocation;
                            user.SendMessage("Der Kläger ist ausgelogt und wird an seinen alten Koordinaten freigelassen.");
                        }

                        kaeger.LastMap = null;
                        kaeger.Jailed = false;
                        CharLog.Log(LoggingService.support, CharLogType.BUSScaseRelease, user, m_id, kaeger.CharID.ToString());
                        CharLog.Log(LoggingService.support, CharLogType.BUSScaseReleased, kaeger, m_id, user.CharID.ToString());
                    }
                    else
                        if (kaeger.LastMap != null)
                            user.SendMessage("Der Kläger wurde von einem GM geholt.");

                        else
                            user.SendMessage("Der Kläger ist bereits frei.");

                    if (beklagter.LastMap != null && beklagter.Jailed)
                    {
                        if (beklagter.Map != Map.Internal)
                        {
                            beklagter.MoveToWorld(beklagter.LastLocation, beklagter.LastMap);
                            user.SendMessage("Du hast den Beklagten frei gelassen.");
                        }
                        else
                        {
                            beklagter.LogoutMap = beklagter.LastMap;
                            beklagter.LogoutLocation = beklagter.LastLocation;
                            user.SendMessage("Der Beklagte ist ausgelogt und wird an seinen alten Koordinaten freigelassen.");
                        }

                        beklagter.LastMap = null;
                        beklagter.Jailed = false;
                        CharLog.Log(LoggingService.support, CharLogType.BUSScaseRelease, user, m_id, beklagter.CharID.ToString());
                        CharLog.Log(LoggingService.support, CharLogType.BUSScaseReleased, beklagter, m_id, user.CharID.ToString());
                    }
                    else
                        if (beklagter.LastMap != null)
                            user.SendMessage("Der Beklagte wurde von einem GM geholt.");

                        else
                            user.SendMessage("Der Beklagte ist bereits frei.");

                    user.CloseGump(typeof(CasePG));
                    user.SendGump(new GMCaseDetail(user, m_id, m_charidtaeter, m_respons, m_casetime, m_charidopfer));
                    break;
                #endregion

                #region "Info kläger" Baton(8)
                case 8:
                    // Looked up again here because button 8 is not in either guard list above.
                    PlayerMobile kiD = World.FindMobile(m_serialopfer) as PlayerMobile;
                    // The case window is reopened before the check, so it stays available whether
                    // or not the character is found. On success the CharSheet opens alongside it.
                    user.SendGump(new GMCaseDetail(user, m_id, m_charidtaeter, m_respons, m_casetime, m_charidopfer));
                    if (kiD != null)
                    {
                        user.SendGump(this);
                        user.SendGump(new Server.ME.Gumps.CharSheet(kiD, true));
                        user.CloseGump(typeof(CasePG));
                    }
                    else
                    {
                        user.SendMessage("Fehler. Der Spieler existiert auf dem Server nicht.");
                        // The error entry records the serial that failed rather than a CharID,
                        // because there is no character object to read one from.
                        CharLog.Log(LoggingService.support, CharLogType.ErrorBUSSserial, user, m_id, m_serialopfer.ToString());
                    }
                    break;
                #endregion

                #region "Info beklagter" Baton(12)
                case 12:

                    // Same as button 8, for the m_serialtaeter character.
                    PlayerMobile biD = World.FindMobile(m_serialtaeter) as PlayerMobile;
                    user.SendGump(new GMCaseDetail(user, m_id, m_charidtaeter, m_respons, m_casetime, m_charidopfer));
                    if (biD != null)
                    {
                        user.SendGump(this);
                        user.SendGump(new Server.ME.Gumps.CharSheet(biD, true));
                        user.CloseGump(typeof(CasePG));
                    }
                    else
                    {
                        user.SendMessage("Fehler. Der Spieler existiert auf dem Server nicht.");
                        CharLog.Log(LoggingService.support, CharLogType.ErrorBUSSserial, user, m_id, m_serialtaeter.ToString());
                    }
                    break;
                #endregion

                #region "Beschwerde loeschen" Baton(13)
                case 13:
                    // Removes the call row entirely. The window switches to the GMCaseVerwaltung
                    // list instead of refreshing, because this call can no longer be loaded.
                    // SecureClose is not run on this path.
                    Database.Database.ExecuteNonQuery("DELETE FROM calls WHERE callid='{0}'", m_id);

                    user.CloseGump(typeof(CasePG));
                    user.SendGump(new GMCaseVerwaltung(user));
                    user.SendMessage("Der ruf wurde gelöscht.");
                    CharLog.Log(LoggingService.support, CharLogType.BUSScaseDelete, user, m_id);
                    break;
                #endregion

                #region "Bearbeiter loeschen" Baton(14)
                case 14:

                    // Any displayed handler other than the literal "keinem Bearbeiter" counts as
                    // set, including a raw id whose name lookup failed.
                    if (m_respons != "keinem Bearbeiter")
                    {
                        // Writes 0, which the constructor on the refresh below shows as "keinem
                        // Bearbeiter". The log entry records m_responsid, the raw id of the
                        // handler that was removed.
                        Database.Database.ExecuteNonQuery("UPDATE calls SET responsible='{1}' WHERE callid='{0}'", m_id, 0);
                        user.SendMessage("Berabeiter wurde gelöscht");
                        CharLog.Log(LoggingService.support, CharLogType.BUSScaseDeleteResponsible, user, m_id, m_responsid);
                    }
                    else
                        user.SendMessage("Kein Bearbeiter gesetzt.");

                    user.CloseGump(typeof(CasePG));
                    user.SendGump(new GMCaseDetail(user, m_id, m_charidtaeter, m_respons, m_casetime, m_charidopfer));
                    break;
                #endregion

                #region "Kommentar loeschen" Baton(9)
                case 9:

                    // Clears the comment without claiming the call and without closing CasePG.
                    Database.Database.ExecuteNonQuery("UPDATE calls SET comment='' WHERE callid='{0}'", m_id);

                    user.SendMessage("Kommentar wurde gelöscht");
                    user.SendGump(new GMCaseDetail(user, m_id, m_charidtaeter, m_respons, m_casetime, m_charidopfer));
                    CharLog.Log(LoggingService.support, CharLogType.BUSScaseDeleteComment, user, m_id);
                    break;
                #endregion

                #region "Kommentar ändern" Baton(10)
                case 10:
                    if (m_respons == "keinem Bearbeiter" || m_respons == "0")
                    {
                        Database.Database.ExecuteNonQuery("UPDATE calls SET responsible='{1}' WHERE callid='{0}'", m_id, bearbeiter);
                        user.SendMessage("Berabeiter wurde gesetzt");
                        CharLog.Log(LoggingService.support, CharLogType.BUSScaseSetResponsible, user, m_id);
                    }
                    // TextEntries[0] is the comment box, the only text entry in the window. An
                    // empty box only shows a prompt and reopens the window; nothing is written.
                    if (info.TextEntries[0].Text.Length != 0)
                    {
                        // m_msgs[1] is the comment as loaded when this window was built. It only
                        // decides which message and log type are used; the UPDATE is the same in
                        // both branches.
                        if (m_msgs[1] == "")
                        {
                            // Input longer than 254 characters is cut to its first 254 and passed
                            // through MySqlHelper.EscapeString before it goes between the quotes.
                            // Example: a 300-character entry stores characters 0 to 253. The
                            // CharLog entry receives the full, uncut text.
                            Database.Database.ExecuteNonQuery("UPDATE calls SET comment='{1}' WHERE callid='{0}'", m_id, MySqlHelper.EscapeString(info.TextEntries[0].Text.Length > 254 ? info.TextEntries[0].Text.Substring(0, 254) : info.TextEntries[0].Text));
                            user.SendMessage("Kommentar wurde angehängt");
                            user.SendGump(new GMCaseDetail(user, m_id, m_charidtaeter, m_respons, m_casetime, m_charidopfer));
                            CharLog.Log(LoggingService.support, CharLogType.BUSScaseNewComment, user, info.TextEntries[0].Text, m_id);
                        }
                        else
                        {
                            Database.Database.ExecuteNonQuery("UPDATE calls SET comment='{1}' WHERE callid='{0}'", m_id, MySqlHelper.EscapeString(info.TextEntries[0].Text.Length > 254 ? info.TextEntries[0].Text.Substring(0, 254) : info.TextEntries[0].Text));
                            user.SendMessage("Kommentar wurde geändert");
                            user.SendGump(new GMCaseDetail(user, m_id, m_charidtaeter, m_respons, m_casetime, m_charidopfer));
                            CharLog.Log(LoggingService.support, CharLogType.BUSScaseChangeComment, user, info.TextEntries[0].Text, m_id);
                        }
                    }
                    else
                    {
                        user.SendMessage("Bitte einen Kommentar eingeben.");
                        user.SendGump(new GMCaseDetail(user, m_id, m_charidtaeter, m_respons, m_casetime, m_charidopfer));
                    }
                    break;
                #endregion

                #region "Nachricht kläger" Baton(15)
                case 15:
                    // Messages can only go to players who are online. Online returns false if the
                    // serial finds no mobile.
                    if (Online(0))
                    {
                        user.SendGump(this);
                        // The case window is resent first so it stays open behind the message
                        // window. SpielernachrichtGMGump receives the staff member and the
                        // recipient.
                        user.SendGump(new SpielernachrichtGMGump(user, kaeger));
                        user.SendMessage("Gib die Nachricht für den Kläger ein.");
                    }

                    else
                    {
                        user.SendGump(this);
                        user.SendMessage("Spieler ist ausgelogt. Du kannst ihm keine Nachricht schicken.");
                    }
                    break;
                #endregion

                #region "Nachricht Beklagter" Baton(16)
                case 16:
                    // Same as button 15 for the m_serialtaeter character, using Online(1).
                    if (Online(1))
                    {
                        user.SendGump(this);
                        user.SendGump(new SpielernachrichtGMGump(user, beklagter));
                        user.SendMessage("Gib die Nachricht für den Beklagten ein.");
                    }

                    else
                    {
                        user.SendGump(this);
                        user.SendMessage("Spieler ist ausgelogt. Du kannst ihm keine Nachricht schicken.");
                    }
                    break;
                #endregion

                #region "Nachricht Beide" Baton(17)
                case 17:

                    // When both parties are online, one SpielernachrichtGMGump addressed to both
                    // opens. The return skips the single-party branches below.
                    if (Online(0) && Online(1))
                    {
                        user.SendGump(this);
                        user.SendGump(new SpielernachrichtGMGump(user, kaeger, beklagter));
                        user.SendMessage("Gib die Nachricht für Beide ein.");
                        return;
                    }

                    // Otherwise each party is checked on its own: an online party gets its own
                    // message window, an offline one only a chat notice. Example: if only kaeger
                    // is online, exactly one window opens, for kaeger.
                    if (Online(1))
                    {
                        user.SendGump(this);
                        user.SendGump(new SpielernachrichtGMGump(user, beklagter));
                        user.SendMessage("Gib die Nachricht für den Beklagten ein.");
                    }

                    else
                    {
                        user.SendGump(this);
                        user.SendMessage("Der Beklagte ist ausgelogt. Die Nachricht wird nur an den Kläger geschickt.");
                    }

                    if (Online(0))
                    {
                        user.SendGump(this);
                        user.SendGump(new SpielernachrichtGMGump(user, kaeger));
                        user.SendMessage("Gib die Nachricht für den Kläger ein.");
                    }

                    else
                    {
                        user.SendMessage("Der Kläger ist ausgelogt. Die Nachricht wird nur an den Beklagten geschickt.");
                        user.SendGump(this);
                    }


                    break;
                    #endregion
            }
            #endregion

        }
        #endregion

        #region "Case Visible"
        /// <summary>
        /// Makes the call visible again in the shared case list when this window is closed. It
        /// reverses the constructor's visible = 0.
        /// </summary>
        public override void SecureClose()
        {
            // dauerhaftes Einblenden des Rufes im Modus GMDetailed
            Database.Database.ExecuteQuery("UPDATE calls SET visible = 1 WHERE callid = '{0}'", m_id);

            return;
        }
        #endregion
    }
    #endregion
}
