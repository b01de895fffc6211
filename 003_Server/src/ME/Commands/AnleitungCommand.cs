/*
 * Hands out crafting instruction items by recipe ID or name, falling back to a searchable list
 * gump. The command first reads the first argument as a decimal UInt16, or as hex after "0x". If
 * that fails, it looks up the whole argument string as an exact name. If no instruction results,
 * an async LIKE search on name and text starts, and its callback opens the gump with at most 48
 * hits. Row buttons in the gump drop an instruction into the backpack and show the gump again; the
 * search button starts a new search.
 */
using System;
using MySql.Data.MySqlClient;
using Server;
using Server.Gumps;
using Server.Network;
using Server.ME.Items.Manufacture;

namespace Server.ME.Commands
{
    public class AnleitungCommand
    {
        public static void SendAnleitungGump(Mobile mob,string searchstring)
        {
            // A null or empty search string does nothing and sends no message. The escaped string
            // fills both LIKE patterns, so a row matches when the string appears anywhere in its
            // name or text.
            if(searchstring != null && searchstring != String.Empty)
                Database.Database.BeginExecuteQuery(SendAnleitungGump_CB,mob,"SELECT rezeptid, name, text FROM rezepte WHERE name LIKE '%{0}%' OR text LIKE '%{0}%'",MySqlHelper.EscapeString(searchstring));
        }
        public static void SendAnleitungGump_CB(IAsyncResult iares)
        {
            // If the async result has already completed, the rows are taken straight from the
            // AsyncThread; otherwise they come from EndExecuteQuery.
            Object[][] result = iares.IsCompleted ? (Object[][])(iares as Database.AsyncThread).AsyncResult : Database.Database.EndExecuteQuery(iares);
            // AsyncState is the mobile handed to BeginExecuteQuery; the gump or the no-match
            // message goes to it.
            Mobile m = iares.AsyncState as Mobile;

            if (m != null)
            {
                if (!Database.Database.IsEmptyResult(result))
                    m.SendGump(new AnleitungCommandGump(m, result));
                else
                    m.SendMessage("Keine passende Anleitung gefunden");
            }
        }
		[Usage( "Anleitung <ID | Name>" )]
        [Description("Erstellt die passende Herstellungsanleitung zu <ID | Name>")]
		public static void Anleitung_OnCommand( CommandEventArgs args ) 
        {

            if (args.Arguments.Length < 1)
            {
                args.Mobile.SendMessage( "Usage: #Anleitung <ID | Name>" );
                return;
            }
			Instruction result;
            try{
                UInt16 id;
                // Example: "0x1F" loses its prefix, and "1F" is parsed as hex to 31. Text that is
                // not a number, or a value above 65535, throws and falls into the catch.
                if(args.Arguments[0].StartsWith("0x"))
                    id = UInt16.Parse(args.Arguments[0].Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    id = UInt16.Parse(args.Arguments[0]);
                // An ID that parses but does not exist returns null here, and the name lookup is
                // skipped; control goes straight to the search.
                result = GetInstruction(id);
            }catch{
    		    // Uses the whole argument string, so a name of several words can match exactly.
    		    result = GetInstruction(args.ArgString);
            }
            if (result != null)
            {
                args.Mobile.AddToBackpack(result);
                args.Mobile.SendMessage("Die Anleitung wurde in euer Backpack gedroppt");
                return;
            }
            if (args.Arguments.Length > 0)
            {
                // Example: "#Anleitung Schwert" with no exact name match lists every recipe whose
                // name or text contains "Schwert".
                SendAnleitungGump(args.Mobile, args.ArgString);
            }
            
		}
        #region Anleitung Hilfsfunktionen
        /// <summary>
        /// Gibt eine Herstellungsanleitung zur angegebenen ID aus
        /// </summary>
        /// <param name="id">ID für die gesuchte Anleitung</param>
        /// <returns>Die entsprechende Herstellungsanleitung oder null wenn diese nicht existiert</returns>
        public static Instruction GetInstruction(UInt16 id)
        {
            // An Instruction whose Name comes back as "Fehler" is treated as not found and is
            // dropped.
            Instruction result = new Instruction(id);
            if (result.Name != "Fehler")
                return result;
            else
                return null;
        }
        /// <summary>
        /// Gibt eine Herstellungsanleitung zum angegebenen Namen aus
        /// </summary>
        /// <param name="name">Name für die gesuchte Anleitung</param>
        /// <returns>Die entsprechende Herstellungsanleitung oder null wenn diese nicht existiert</returns>
        public static Instruction GetInstruction(string name)
        {
            // Exact name match; LIMIT 0,1 keeps only the first row, whose ID is then resolved
            // through the UInt16 overload.
            object[][] result = Database.Database.ExecuteQuery("SELECT rezeptid FROM rezepte WHERE name='{0}' LIMIT 0,1", name == null ? name : MySqlHelper.EscapeString(name));
            if (!Database.Database.IsEmptyResult(result))
                return GetInstruction((UInt16)result[0][0]);
            return null;
        }
        #endregion
        #region Anleitung Gump
        private class AnleitungCommandGump : Gump
        {
            private Mobile m_Owner;
            private Object[][] m_Data;

            public AnleitungCommandGump(Mobile owner, Object[][] data) : base(60, 40)
            {
                this.m_Owner = owner;
                this.m_Data = data;
                // Closes any list already open for this owner, so only one copy is shown at a
                // time.
                m_Owner.CloseGump(typeof(AnleitungCommandGump));

                Closable = true;
                Disposable = true;
                Dragable = true;
                AddPage(0);
                AddBackground(10, 10, 600, 400, 5054);
                AddImageTiled(14, 14, 592, 392, 2624);
                AddAlphaRegion(14, 14, 592, 392);

                AddLabel(170, 16, 1153, "Anleitungen Menu");
                // Button 1 is the search; reply IDs from 10 upward stand for result rows, and 0
                // means closing.
                AddButton(365, 40, 4005, 4007, 1, GumpButtonType.Reply, 0);
                //Searchbox
                AddBackground(26, 36, 318, 28, 9350);
                AddTextEntry(30, 40, 310, 20, 1153, 1, "");

                UInt16 page = 0;

                if (!Database.Database.IsEmptyResult(m_Data))
                {
                    // Twelve rows per page and at most 48 rows give up to four pages. Row i sits
                    // at y = 70 + (i % 12) * 25; for example, i = 13 lands on page 2 at y = 95.
                    for (int i = 0; i < Math.Min(m_Data.Length, 48); i++)
                    {
                        // Each block of twelve starts a page. For i = 12: page 1 first gets a next
                        // button to page 2, then page 2 is opened and gets a previous button back
                        // to page 1. Page 1 never gets a previous button.
                        if (i % 12 == 0)
                        {
                            if (page != 0)
                                AddButton(70, 380, 5540, 5542, 0, GumpButtonType.Page, page + 1);
                            page++;
                            AddPage(page);

                            if (page != 1)
                                AddButton(30, 380, 5537, 5539, 0, GumpButtonType.Page, page - 1);

                        }
                        // Reply ID 10 + i lets OnResponse map the button back to row i of m_Data.
                        AddButton(20, 70 + i % 12 * 25, 4005, 4007, 10 + i, GumpButtonType.Reply, 0);
                        // Columns that are null or DBNull leave their label out. Name and text are
                        // cropped to 90 and 360 pixels wide.
                        if (m_Data[i][0] != null && !(m_Data[i][0] is DBNull))
                            AddLabel(60, 70 + i % 12 * 25, 1153, ((UInt16)m_Data[i][0]).ToString());
                        if (m_Data[i][1] != null && !(m_Data[i][1] is DBNull))
                            AddLabelCropped(120, 70 + i % 12 * 25, 90, 20, 1153, (string)m_Data[i][1]);
                        if (m_Data[i][2] != null && !(m_Data[i][2] is DBNull))
                            AddLabelCropped(220, 70 + i % 12 * 25, 360, 20, 1153, (string)m_Data[i][2]);

                    }
                }
                else
                    AddLabel(60, 70, 1153, "Keine Daten zu diesem Namen gefunden");
            }
            public override void OnResponse(NetState state, RelayInfo info)
            {
                // Button 0 is sent when the gump is closed; with no data, there is no row to pick.
                if (info.ButtonID == 0 || Database.Database.IsEmptyResult(m_Data))
                    return;
                Mobile m = state.Mobile;
                if (m == null)
                    return;

                // Keeps only IDs from 10 up to 9 + row count. Button 1 gives -9 and falls through
                // to the switch.
                if (info.ButtonID - 10 < m_Data.Length && info.ButtonID - 10 >= 0)
                {
                    //Anleitung droppen + cmd nochmal an den User senden
                    Instruction res = GetInstruction((UInt16)m_Data[info.ButtonID - 10][0]);
                    if (res != null)
                    {
                        m.AddToBackpack(res);
                        m.SendMessage("Die Anleitung wurde in euer Backpack gedroppt");

                    }
                    else
                        m.SendMessage("Keine passende Anleitung in der Datenbank gefunden");
                    // The same list is shown again, so several instructions can be taken in a row.
                    m.SendGump(this);
                }
                else
                {
                    switch (info.ButtonID)
                    {
                        case 1: //Searchbutton
                            TextRelay te = info.GetTextEntry(1);
                            // A missing entry becomes an empty string, which SendAnleitungGump
                            // ignores, so no new gump appears.
                            string searchstring = (te == null) ? "" : te.Text.Trim();
                            AnleitungCommand.SendAnleitungGump(m, searchstring);
                            break;
                    }
                }
            }
        }
        #endregion

    }
}
