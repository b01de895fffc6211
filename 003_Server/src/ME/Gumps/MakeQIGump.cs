/*
 * Form that records a quest item in the database. It shows the recipient and the item, and takes
 * the authorising account's name, an explanation and a comment. On the submit button it looks the
 * name up among accounts with a rank above zero, inserts a row into quest_items and writes a char
 * log entry. An unknown name sends the form again instead of inserting anything.
 */
using System;
using Server;
using Server.Gumps;
using Server.Network;
using Server.Mobiles;
using Server.ME.Database;
using Server.ME.Logging;

namespace Server.ME.Gumps
{
    public class MakeQIGump : Gump
    {
        /// <summary>
        /// Despite the enum name, these are the ids of the three text entries; OnResponse reads
        /// them as TextEntries[0], [1] and [2], that is, by position.
        /// </summary>
        public enum Buttons
        {
            TextEntry1 = 0,
            TextEntry2 = 1,
            TextEntry3 = 2
        }
        /// <summary>
        /// The recipient's name and character id and the item are kept from the constructor for use
        /// in OnResponse.
        /// </summary>
        public string EmpfName;
        public int EmpfId;
        public Item item;
        public MakeQIGump( string EmpName, int EmpId, Item Thing ) : base( 0, 0 )
        {
           EmpfName = EmpName;
           EmpfId = EmpId;
           item = Thing;

            this.Closable = true;
            this.Disposable = true;
            this.Dragable = true;
            this.Resizable = false;
            this.AddPage(0);
            this.AddBackground(20, 12, 385, 398, 561);
            this.AddBackground(49, 38, 329, 300, 9300);
            this.AddLabel(154, 44, 0, @"Quest Item Maker");
            this.AddLabel(61, 65, 0, @"Empfänger:");
            this.AddLabel(63, 86, 0, @"Item Info:");
            this.AddLabel(62, 109, 0, @"Authorisiert durch:");
            this.AddLabel(64, 132, 0, @"Erklärung:");
            this.AddLabel(66, 238, 0, @"Kommentar:");
            this.AddBackground(58, 155, 308, 82, 9350);
            this.AddBackground(59, 259, 306, 67, 9350);
            this.AddLabel(138, 65, 0, "" + EmpName + " (" + EmpId + ")" );
            this.AddLabel(128, 86, 0, "" + item.Name + " (" + item.Serial + ")"  );
            this.AddTextEntry(185, 109, 171, 20, 0, (int)Buttons.TextEntry1, @"Hier Namen einfügen...");
            this.AddTextEntry(67, 164, 288, 64, 0, (int)Buttons.TextEntry2, @"");
            this.AddTextEntry(67, 268, 287, 50, 0, (int)Buttons.TextEntry3, @"");
             // Reply button with id 1, the only id OnResponse acts on; every other id falls to the
             // empty default case.
             this.AddTextButton(98, 350, 26, 210, 1, @"Eingaben in die Datenbank übernehmen...", 1, 0, 0x9A, 0, 9200, 9200, 9200, 0, 0x9A, 0, GumpButtonType.Reply, 1);

        }

        /// <summary>
        /// Doubles backslashes and single quotes so a value can sit inside the quoted '{n}'
        /// literals of the queries: Thor's Axe becomes Thor''s Axe. A null value is returned as
        /// null.
        /// </summary>
        private static string EscapeSql( string value )
        {
            if ( value == null )
                return null;

            return value.Replace( "\\", "\\\\" ).Replace( "'", "''" );
        }

        public override void OnResponse( NetState state, RelayInfo info )
        {
            switch ( info.ButtonID )
            {
                case 1:
                    // get account id from db
                    PlayerMobile player_mobile = state.Mobile;

                    ushort accountid = 0;
                    object[][] dbResult = Database.Database.ExecuteQuery( @"SELECT accountid FROM accounts WHERE name='{0}' AND rank > 0", EscapeSql( info.TextEntries[0].Text ) );

                    if ( Database.Database.IsEmptyResult( dbResult ) )
                    {
                        state.Mobile.SendMessage( "Der Name des Authorisierers wurde nicht in der Datenbank gefunden oder der Betreffende besitzt nicht die Berechtigung zu authorisieren." );
                        // The same gump is sent again so the name can be corrected.
                        state.Mobile.SendGump( this );
                        return;
                    }
                    else
                    {
                        accountid = (ushort)dbResult[0][0];
                    }

                    // One timestamp fills lastchanged, zeit and authorisierung_zeitpunkt so all
                    // three match, and the submitting character's CharID fills both lastchangedby
                    // and gm.
                    string timestamp = Database.Database.GetTimeStamp14();

                    // insert into db
                    Database.Database.ExecuteNonQuery( @"INSERT INTO quest_items( lastchanged, lastchangedby, name, serial, grafikid, empfaenger, zeit, gm, erklaerung, authorisierender_gm, authorisierung_zeitpunkt, kommentar ) VALUES ( '{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}', '{11}' )",
                        timestamp, player_mobile.CharID, EscapeSql( item.Name ), (int)item.Serial, item.ItemID, EmpfId, timestamp, player_mobile.CharID, EscapeSql( info.TextEntries[1].Text ), accountid, timestamp, EscapeSql( info.TextEntries[2].Text ) );

                    state.Mobile.SendMessage( "Daten abgesendet und in die Datenbank übernommen." );
                    // The log entry, holding the item serial and the recipient id, is written only
                    // after the insert call has returned.
                    CharLog.Log(LoggingService.support, CharLogType.QuestItemRegistrierung, state.Mobile, item.Serial.ToString(), EmpfId.ToString());
                    break;
                default:

                    break;
            }
        }
    }
}
