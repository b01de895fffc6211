/*
 * Lists open complaint calls (call_type 'B', visible 1) to game masters as a paged gump. Opening
 * the list, from the chat command or the menu's second button, first sweeps each charid and
 * charid_accusator pair through CallSort, which deletes calls whose character has a negative
 * serial or no loaded mobile. It then starts an asynchronous count. CountPages starts the row
 * query, and ReadPages resolves both characters of each row and builds one GMCaseVerwaltung row
 * part per call whose two mobiles are found. It sends those parts, with the matching raw rows, as
 * a CasePG, whose detail button checks visibility again before opening GMCaseDetail.
 */
using System;
using System.Collections;

using Server;
using Server.ME.Database;
using Server.ME.Logging;
using Server.Gumps;
using Server.Mobiles;
using Server.Accounting;
using Server.Network;

namespace Server.ME.Engines.Help
{
    /// <summary>
    /// Serves two roles: the PlayerMobile constructor runs the listing, and the ten-argument
    /// constructor lays out one 575 by 14 row that CasePG copies onto its pages.
    /// </summary>
    public class GMCaseVerwaltung : Server.ME.Gumps.DynamicPageGumpPart
    {
        /// <summary>
        /// Static fields are shared by all game masters. Each listing reads its results into locals,
        /// and each CasePG keeps its own rows.
        /// </summary>
        public static object[][] result;
        public static object[][] pages;
        /// <summary>
        /// The mobile whose NetState NetHueOpfer reads for the first column's hue; only the row
        /// constructor sets it, so it is null in a gump built by the listing constructor.
        /// </summary>
        Mobile m_mopfer;
        /// <summary>
        /// The mobile whose NetState NetHueTaeter reads for the second column's hue.
        /// </summary>
        Mobile m_mtaeter;
        public static long pagecount = -1;

        /**
        * GMCaseVerwaltung::GMCaseVerwaltung(PlayerMobile m_owner)
        * Prüft ob die Case Zusammengehören und ob der m_owner schon zugewissen ist.
        */
        public GMCaseVerwaltung(PlayerMobile from)
            : base(575, 14)
        {
            // A database or cast failure in the sweep is logged and skipped, and the asynchronous
            // listing below still starts.
            try
            {
                // Prüft die Anzahl der Cases
                object[][] result = Database.Database.ExecuteQuery("SELECT count(*) AS num_rows FROM calls WHERE visible = 1 AND call_type='B'");

                // Holt Infos über die Callanzahl (Auslesen Anzahl Cases für das Prüfen ob die Cases zusammengehören und ob bereits ein zugewiesener GM da ist.)
                long anzahl_callid = (long)result[0][0];

                // Hat Arrays nach Chars (charid und charid_accusator) die in dieser Case involviert sind.
                if (anzahl_callid > 0)
                {
                    // Reads the charid and charid_accusator pair of every visible complaint so
                    // that each pair can be checked for characters that are gone.
                    object[][] resultpaket = Database.Database.ExecuteQuery("SELECT charid, charid_accusator FROM calls WHERE visible = 1 AND call_type='B'");

                    if (resultpaket.Length != 0)
                    {
                        for (int i = 0; i < anzahl_callid; i++)
                        {
                            // Caseverwaltung() - wir das aufgerufen fuer jede Beschwerde (die noch nicht zugewiesen ist)
                            CallSort(resultpaket[i][0].ToString(), resultpaket[i][1].ToString());
                        }
                    }
                    else
                    {
                        // An empty row set after a positive count is reported to the caller, and
                        // no pair is swept.
                        from.SendMessage("Datenbankfehler bei der Callvorsortierung.");
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Log(LoggingService.core, ErrorLogType.SQLQuery, ex);
            }

            // Returns without waiting; CountPages gets the PlayerMobile back as AsyncState and
            // carries on the listing.
            Database.Database.BeginExecuteQuery(new AsyncCallback(CountPages), from, "SELECT count(*) AS num_rows FROM calls WHERE visible = 1 AND call_type='B'");
        }

        /**
        * Konstruktor für einen Eintrag
        */
        public GMCaseVerwaltung(PlayerMobile owner, string id, string charidtaeter, string responsible, string casetime, string charidopfer, Mobile opfer, Mobile taeter, string nameopfer, string nametaeter)
            : base(575, 14)
        {
            // Both mobiles must be set before the hue methods run a few lines below.
            m_mopfer = opfer;
            m_mtaeter = taeter;
            // Button 3 is the row's detail button. DynamicPageGump adds 50 times the row index, so
            // the row at index 2 answers as 103, and that is decoded back to part 2, button 3.
            AddButton(542, 1, 534, 535, 3, GumpButtonType.Reply, 0);
            int xhero = 2;
            int yhero = 0;
            int colordn1 = NetHueOpfer();
            // Coordinates are relative to the row. CasePG adds its left margin of 26, so this
            // label lands at x 28, inside the first column background at x 23.
            AddLabel(xhero, yhero, colordn1, "" + nameopfer + "(" + charidopfer + ")");
            int xhero3 = 205;
            int yhero3 = 0;
            int colordn3 = NetHueTaeter();
            // After the margin this label lands at x 231, inside the second column background at x
            // 225.
            AddLabel(xhero3, yhero3, colordn3, "" + nametaeter + "(" + charidtaeter + ")");
            // The call time goes in the third column, at x 431 after the margin; the id and
            // responsible arguments are not drawn.
            AddLabel(405, 0, 0, "" + casetime);
        }

        /**
        * Globale Methode für jeden User aufrufbar zum Prüfen nach offenen Cases!
        */
        [Description("Zeigt eine Liste der aktuellen Beschwerden an")]
        [Usage("bl")]
        public static void CaseGump_OnCommand(CommandEventArgs args)
        {
            PlayerMobile from = args.Mobile as PlayerMobile;

            // Repeats the listing constructor's sweep, so complaints about characters that are
            // gone are deleted before the rows are counted and read.
            try
            {
                //Prüft nach Cases und sortiert Cases die Zusammengehören
                // Prüft die Anzahl der Cases
                object[][] result = Database.Database.ExecuteQuery("SELECT count(*) AS num_rows FROM calls WHERE visible = 1 AND call_type='B'");

                // Holt Infos über die Callanzahl (stellt ein bzw Query macht Fehler)
                long anzahl_callid = (long)result[0][0];

                // Hat Arrays nach Chars (charid und charid_accusator) die in dieser Case involviert sind.
                if (anzahl_callid > 0)
                {
                    object[][] resultpaket = Database.Database.ExecuteQuery("SELECT charid, charid_accusator FROM calls WHERE visible = 1 AND call_type='B'");

                    if (resultpaket.Length != 0)
                    {
                        for (int i = 0; i < anzahl_callid; i++)
                        {
                            // Caseverwaltung() - wir das aufgerufen fuer jede Beschwerde (die noch nicht zugewiesen ist)
                            CallSort(resultpaket[i][0].ToString(), resultpaket[i][1].ToString());
                        }
                    }
                    else
                    {
                        from.SendMessage("Datenbankfehler bei der Callvorsortierung.");
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Log(LoggingService.core, ErrorLogType.SQLQuery, ex);
            }

            // The player reaches CountPages as AsyncState; this method sends no gump itself.
            Database.Database.BeginExecuteQuery(new AsyncCallback(CountPages), from, "SELECT count(*) AS num_rows FROM calls WHERE visible = 1 AND call_type='B'");
        }

        /// <summary>
        /// Second step of the chain: reads the count, then either starts the row query or tells the
        /// player there are no complaints.
        /// </summary>
        public static void CountPages(IAsyncResult ares)
        {
            PlayerMobile from = ares.AsyncState as PlayerMobile;
            object[][] result;

            // A request that has already finished is read straight from the AsyncThread's
            // AsyncResult; otherwise EndExecuteQuery is called to obtain it.
            if (ares.IsCompleted)
                result = ((AsyncThread)ares).AsyncResult as object[][];
            else
                result = Database.Database.EndExecuteQuery(ares) as object[][];

            // A missing or empty result ends the chain silently, and the player gets no message.
            if (result == null || result.Length == 0 || result[0].Length == 0)
                return;

            // The count only decides whether rows are read. ReadPages loops over the rows it
            // receives.
            long pagecount = (long)result[0][0];

            if (pagecount > 0)
            {
                // mit den letzen Cases soll das Gump angezeigt werden, deshalb wird hier wird nach der Call Zeit "desc" sortiert
                Database.Database.BeginExecuteQuery(new AsyncCallback(ReadPages), from, "SELECT callid, charid, responsible, call_time, charid_accusator FROM calls WHERE visible = 1 AND call_type='B' ORDER BY call_time DESC");
            }
            else
            {
                from.SendMessage("Es liegen keine Beschwerden vor.");
            }
        }

        /// <summary>
        /// Final step: turns each call row into a row part, drops rows whose characters cannot be
        /// resolved, and sends the list.
        /// </summary>
        public static void ReadPages(IAsyncResult ares)
        {
            try
            {
                // list and rows only grow together, so index k in the gump's parts and index k in
                // m_rows describe the same call.
                ArrayList list = new ArrayList();
                ArrayList rows = new ArrayList();
                object[][] pages;

                PlayerMobile from = ares.AsyncState as PlayerMobile;

                if (ares.IsCompleted)
                    pages = ((AsyncThread)ares).AsyncResult as object[][];
                else
                    pages = Database.Database.EndExecuteQuery(ares) as object[][];

                // A missing or empty row set ends here without any message to the player.
                if (pages == null || pages.Length == 0 || pages[0].Length == 0)
                    return;

                // le mes anzahl der Cases aus, die wir von der DB zur Anzeige bekommen
                for (int i = 0; i < pages.Length; ++i)
                {
                    Mobile taeter = null;
                    Mobile opfer = null;

                    string nametaeter = "";
                    string nameopfer = "";

                    // Holt Infos über den Namen des Chars
                    object[][] result_characcusator;
                    string query_characcusator = "SELECT name, serial FROM chars WHERE charid={0} AND aktiviert='1' AND testserver='{1}' AND block='0' LIMIT 1";
                    object[] queryparamter_characcusator = new object[2];
                    // Column 4 is charid_accusator; its character supplies the opfer name and
                    // mobile shown in the first column.
                    queryparamter_characcusator[0] = pages[i][4].ToString();
                    // The cast to int lets only characters of the running server type match.
                    queryparamter_characcusator[1] = (int)Config.ServerType;

                    result_characcusator = Database.Database.ExecuteQuery(query_characcusator, queryparamter_characcusator);

                    // Wenn das Ergebnis gleich mit 0 ist wird die Case gelöscht weil es keinen Char charid_accusator gibt. --> (chaos)
                    if (Database.Database.IsEmptyResult(result_characcusator))
                    {
                        ErrorLog.Log(LoggingService.core, ErrorLogType.Error, "Das Auslesen von name, serial FROM chars WHERE charid_accusator={0} AND aktiviert='1' AND testserver='{1}' AND block='0'.(Caseverwaltung, ReadPages) => Lösche Pages dieses Chars");
                        string query_page_where_charid_is_deleted_charid_accusator = "DELETE FROM calls WHERE charid_accusator={0}";
                        queryparamter_characcusator = new object[1];
                        queryparamter_characcusator[0] = pages[i][4].ToString();
                        // Deletes every call with this charid_accusator, not just this row; the
                        // row is then skipped because opfer stays null.
                        Database.Database.ExecuteNonQuery(query_page_where_charid_is_deleted_charid_accusator, queryparamter_characcusator);
                    }
                    else
                    {
                        nameopfer = result_characcusator[0][0].ToString();
                        int serialopfer = (int)result_characcusator[0][1];
                        // FindMobile may return null for this serial; such a row is skipped below
                        // but, unlike a missing character, is not deleted.
                        opfer = World.FindMobile((Serial)serialopfer);
                    }

                    // Query zum aktuellen Char.
                    object[][] result_charid;
                    string query_charid = "SELECT name, serial FROM chars WHERE charid={0} AND aktiviert='1' AND testserver='{1}' AND block='0' LIMIT 1";
                    object[] queryparamter_charid = new object[2];
                    // Column 1 is charid, resolved the same way for the second column.
                    queryparamter_charid[0] = pages[i][1].ToString();
                    queryparamter_charid[1] = (int)Config.ServerType;

                    result_charid = Database.Database.ExecuteQuery(query_charid, queryparamter_charid);

                    // Wenn das Ergebnis gleich mit 0 ist wird die Case gelöscht weil es keinen Char charid gibt. --> (chaos)
                    if (Database.Database.IsEmptyResult(result_charid))
                    {
                        ErrorLog.Log(LoggingService.core, ErrorLogType.Error, "Das Auslesen von name, serial FROM chars WHERE charid={0} AND aktiviert=1 AND testserver=0.(Caseverwaltung, ReadPages) => Lösche Pages dieses Chars");
                        string query_page_where_charid_is_deleted_charid = "DELETE FROM calls WHERE charid={0}";
                        queryparamter_charid = new object[1];
                        queryparamter_charid[0] = pages[i][1].ToString();
                        // Deletes every call with this charid; the row is then skipped because
                        // taeter stays null.
                        Database.Database.ExecuteNonQuery(query_page_where_charid_is_deleted_charid, queryparamter_charid);
                    }
                    else
                    {
                        nametaeter = result_charid[0][0].ToString();
                        int serialop = (int)result_charid[0][1];
                        taeter = World.FindMobile((Serial)serialop);
                    }

                    // A row with either mobile missing is neither shown nor kept in rows.
                    if (opfer != null && taeter != null)

                    {
                        // The argument order maps columns 0 to 4 to id, charidtaeter, responsible,
                        // casetime and charidopfer.
                        list.Add(new GMCaseVerwaltung(from, pages[i][0].ToString(), pages[i][1].ToString(),
                        pages[i][2].ToString(),
                        pages[i][3].ToString(), pages[i][4].ToString(),
                        opfer, taeter, nameopfer, nametaeter));
                        // The raw row is kept so the detail button can read callid and the other
                        // columns without rebuilding them from labels.
                        rows.Add(pages[i]);
                    }
                }

                if (list.Count != 0)
                {
                    // Rows arrive newest first because of the ORDER BY, so page 1 holds the 16
                    // newest calls that are shown.
                    CasePG gump = new CasePG(list);
                    // m_rows is assigned after construction; only OnPartResponse reads it, and it
                    // is in place before the gump is sent.
                    gump.m_rows = rows;
                    from.SendGump(gump);
                }
                else
                    from.SendMessage("Es liege keine Rufe vor");
            }
            catch (Exception ex)
            {
                // Any exception while resolving rows is logged, and the player then gets neither
                // the gump nor a message.
                ErrorLog.Log(LoggingService.core, ErrorLogType.SQLQuery, ex);
            }
        }

        /// <summary>
        /// Returns 32 when the mobile has no NetState, 64 when it has one, and 0 when the row has
        /// no mobile.
        /// </summary>
        public int NetHueOpfer()
        {
            int HUED_WHITE = 32;
            int HUED_GREEN = 64;

            if (m_mopfer != null)
            {
                Server.Network.NetState state = m_mopfer.NetState;
                if (state == null)
                {
                    return HUED_WHITE;
                }
                else
                {
                    return HUED_GREEN;
                }
            }
            return 0;
        }

        /// <summary>
        /// Uses the same hue values for the second column, read from m_mtaeter's NetState.
        /// </summary>
        public int NetHueTaeter()
        {
            int HUED_WHITE = 32;
            int HUED_GREEN = 64;

            if (m_mopfer != null)
            {
                Server.Network.NetState state = m_mtaeter.NetState;
                if (state == null)
                {
                    return HUED_WHITE;
                }
                else
                {
                    return HUED_GREEN;
                }
            }
            return 0;
        }

        /**
        * Pruefung nach NotExists
        * Und wenn nicht mehr vorhanden dann löschen Stansdardfunktion.
        */
        public static void CallSort(string charid, string charid_accusator)
        {
            //holt nach Todesfolge was Passiert ist funktioniert nur wenn kein Char mehr existiert!
            object[][] result1;
            // Looks up the character for charid; unlike ReadPages, this lookup has no block
            // filter.
            string g1 = "SELECT name, serial FROM chars WHERE charid={0} AND aktiviert=1 AND testserver={1} LIMIT 1";
            object[] gp1 = new object[2];
            gp1[0] = charid;
            gp1[1] = (int)Config.ServerType;
            result1 = Database.Database.ExecuteQuery(g1, gp1);

            object[][] result1a;
            string g1a = "SELECT name, serial FROM chars WHERE charid={0} AND aktiviert=1 AND testserver={1} LIMIT 1";
            object[] gp1a = new object[2];
            gp1a[0] = charid_accusator;
            gp1a[1] = (int)Config.ServerType;
            result1a = Database.Database.ExecuteQuery(g1a, gp1a);

            // sortiert nach CallID falls noch ein Call nicht geschlossen wurde bevor der CharTod.
            object[][] result2;
            // Fetches only the first call of this exact pair; its callid is what the logs record,
            // even when a DELETE below removes several calls.
            string g2 = "SELECT callid FROM calls WHERE charid={0} AND charid_accusator={1} LIMIT 1";
            object[] gp2 = new object[2];
            gp2[0] = charid;
            gp2[1] = charid_accusator;
            result2 = Database.Database.ExecuteQuery(g2, gp2);

            // Nothing is deleted when the character lookup is empty. Only an existing character
            // with a negative serial, no mobile, or an empty name leads to deletion.
            if (!Database.Database.IsEmptyResult(result1) && !Database.Database.IsEmptyResult(result2))
            {
                string nopfer = result1[0][0].ToString();
                int sopfer = (int)result1[0][1];
                string caseid = result2[0][0].ToString();

                // A negative serial is treated as gone without any World lookup: all complaint
                // calls with this charid are deleted and logged under the Serial type.
                if (sopfer < 0)
                {
                    string query_calls_delete = "DELETE FROM calls WHERE charid='{0}' AND call_type='B'";
                    object[] queryparam_calls_delete = new object[1];
                    queryparam_calls_delete[0] = charid;
                    Database.Database.ExecuteNonQuery(query_calls_delete, queryparam_calls_delete);
                    CharLog.Log(LoggingService.support, CharLogType.BUSSautoDeleteCaseSerial, caseid, charid);
                }
                else
                {
                    // A serial that finds no mobile, or an empty name, also deletes all complaint
                    // calls with this charid, logged as NoMob rather than Serial.
                    Mobile opfer = World.FindMobile(sopfer);

                    if (opfer == null || nopfer == null || nopfer == "")
                    {
                        string query_calls_delete = "DELETE FROM calls WHERE charid='{0}' AND call_type='B'";
                        object[] queryparam_calls_delete = new object[1];
                        queryparam_calls_delete[0] = charid;
                        Database.Database.ExecuteNonQuery(query_calls_delete, queryparam_calls_delete);
                        CharLog.Log(LoggingService.support, CharLogType.BUSSautoDeleteCaseNoMob, caseid, charid);
                    }
                }
            }

            // The accuser side applies the same rules to charid_accusator, checking Length
            // directly instead of calling IsEmptyResult.
            if (result1a.Length != 0 && result2.Length != 0)
            {
                string ntaeter = result1a[0][0].ToString();
                int staeter = (int)result1a[0][1];
                string caseid = result2[0][0].ToString();

                if (staeter < 0)
                {
                    string query_calls_delete = "DELETE FROM calls WHERE charid_accusator='{0}' AND call_type='B'";
                    object[] queryparam_calls_delete = new object[1];
                    queryparam_calls_delete[0] = charid_accusator;
                    Database.Database.ExecuteNonQuery(query_calls_delete, queryparam_calls_delete);
                    CharLog.Log(LoggingService.support, CharLogType.BUSSautoDeleteCaseSerial, caseid, charid_accusator);
                }
                else
                {
                    Mobile taeter = World.FindMobile(staeter);

                    if (taeter == null || ntaeter == null || ntaeter == "")
                    {
                        string query_calls_delete = "DELETE FROM calls WHERE charid_accusator='{0}' AND call_type='B'";
                        object[] queryparam_calls_delete = new object[1];
                        queryparam_calls_delete[0] = charid_accusator;
                        Database.Database.ExecuteNonQuery(query_calls_delete, queryparam_calls_delete);
                        CharLog.Log(LoggingService.support, CharLogType.BUSSautoDeleteCaseNoMob, caseid, charid_accusator);
                    }
                }


            }


        }
    }

    /// <summary>
    /// Paged list gump for complaint rows, holding 16 rows per page, with its layout figures passed
    /// on to DynamicPageGump.
    /// </summary>
    public class CasePG : Server.ME.Gumps.DynamicPageGump
    {
        /// <summary>
        /// Raw call rows, in the same order as the parts list; ReadPages fills them after
        /// construction.
        /// </summary>
        internal ArrayList m_rows;

        /// <summary>
        /// Base arguments: position 25,25; 16 parts per page; spacing 10; margins 26 left, 20
        /// right, 60 top and 20 bottom. With 575 by 14 rows the gump is 621 wide and 14*16 + 60 +
        /// 20 + 22 + 10*16 = 486 high.
        /// </summary>
        public CasePG(ArrayList parts)
            : base(25, 25, parts, 16, 10, 26, 20, 60, 20, 554, 555, 518, 519, 22, -4, 45, 14, "Seite {0} von {1}")
        {
        }

        /// <summary>
        /// Called from the base constructor before the rows are copied, so these entries sit on
        /// page 0 and show under every page.
        /// </summary>
        public override void SetPage0()
        {
            // A fixed size covers an empty list, because CalculateWidth and CalculateHeight read
            // the first part.
            if (m_Count == 0)
            {
                AddBackground(0, 0, 615, 450, 561);
                return;
            }

            AddBackground(0, 0, CalculateWidth(), CalculateHeight(), 561);
            AddLabel(25, 15, 1000, "B.U.S.S. für GMs - Die GM Verwaltung für Beschwerden");

            AddLabel(60, 38, 1000, "Beschwerde von (ID)");
            AddLabel(260, 38, 1000, "Beschwerde über (ID)");
            AddLabel(480, 38, 1000, "Datum");

            // The three column backgrounds start below the headers at y 56 and are 486 - 95 = 391
            // high; rows start at the top margin of 60 and step down by 14 + 10 = 24.
            AddBackground(23, 56, 200, CalculateHeight() - 95, 9300);
            AddBackground(225, 56, 200, CalculateHeight() - 95, 9300);
            AddBackground(427, 56, 137, CalculateHeight() - 95, 9300);
        }

        public override void OnPartResponse(NetState sender, RelayInfo info, int partidx)
        {
            switch (info.ButtonID)
            {
                // This is the detail button of a row. partidx indexes the rows kept with this
                // gump, in the same order as the rows shown.
                case 3:
                    try
                    {
                        // Sends the list again so that it stays open beside the detail gump or the
                        // message.
                        sender.Mobile.SendGump(this);
                        sender.Mobile.SendGump(this);

                        object[][] result_open_page;
                        string query_open_page = "SELECT visible FROM calls WHERE callid={0}";
                        object[] queryparam_open_page = new object[1];
                        object[] row = (object[])m_rows[partidx];
                        queryparam_open_page[0] = row[0].ToString();
                        result_open_page = Database.Database.ExecuteQuery(query_open_page, queryparam_open_page);

                        // Only a call still marked visible 1 opens the detail gump. visible is
                        // read as an sbyte, and row[3] is passed on as the raw call_time object.
                        if (!Database.Database.IsEmptyResult(result_open_page) && (sbyte)result_open_page[0][0] == 1)
                        {
                            sender.Mobile.SendGump(new GMCaseDetail(sender.Mobile,
                                row[0].ToString(), row[1].ToString(),
                                row[2].ToString(), row[3],
                                row[4].ToString()));
                        }
                        else
                        {
                            sender.Mobile.SendMessage("Die Beschwerde ist schon in Bearbeitung.");
                        }

                        // The read is logged whether or not the detail gump opened.
                        CharLog.Log(LoggingService.support, CharLogType.BUSScaseRead, sender.Mobile, row[0].ToString());
                    }
                    catch
                    {
                        // Any exception in this block, such as a partidx beyond m_rows or a failed
                        // cast, ends with this message.
                        sender.Mobile.SendMessage("Die Beschwerde wurde bereits gelöscht.");
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Entry menu with three reply buttons whose IDs match the Buttons values.
    /// </summary>
    public class GMMenue : Gump
    {
        public enum Buttons
        {
            Button1 = 1,
            Button2 = 2,
            Button3 = 3
        }

        private PlayerMobile m_owner;

        public GMMenue(PlayerMobile owner)
            :base(0, 0)
        {
            m_owner = owner;

            this.Closable = true;
            this.Disposable = true;
            this.Dragable = true;
            this.Resizable = false;
            AddPage(0);

            AddBackground(234, 211, 232, 227, 561);
            AddLabel(297, 226, 1000, "Game Master Menü");

            AddLabel(305, 262, 0, "Liste der Rufe");
            AddLabel(281, 314, 0, "Liste der Beschwerden");
            AddLabel(298, 369, 0, "gelöste Probleme");

            AddButton(330, 277, 522, 523, 1, GumpButtonType.Reply, 0);
            AddButton(330, 329, 522, 523, 2, GumpButtonType.Reply, 0);
            AddButton(330, 384, 522, 523, 3, GumpButtonType.Reply, 0);
        }

        /// <summary>
        /// Only button 3 sends the menu again; the other two answer with a list instead.
        /// </summary>
        public override void OnResponse(NetState sender, RelayInfo info)
        {
            switch (info.ButtonID)
            {
                case 1:
                    m_owner.SendGump(new GMPageVerwaltung(m_owner));
                break;

                case 2:
                    // Building GMCaseVerwaltung runs the sweep and starts the asynchronous
                    // listing; the gump sent here adds no entries of its own.
                    m_owner.SendGump(new GMCaseVerwaltung(m_owner));
                break;

                case 3:
                    m_owner.LaunchBrowser("http://board.example/search.php");
                    m_owner.SendGump(this);
                break;
            }
        }
    }
}
