/*
 * Changes the hair or beard of player characters, either by a given item ID or through a selection
 * gump. SelfHaar and SelfBart act on the caller at once. Haar and Bart first hand out a
 * HairChangeTarget, which opens a gump for the picked mobile or applies a stored ID to it. Every
 * path ends in ChangeHair. It checks the ID against IDListe, reports the change to the player's
 * database attributes, swaps the worn item on the hair or facial hair layer, and syncs. The gumps
 * use item IDs as button IDs, so a click passes the ID straight to ChangeHair.
 */
using System;
using Server.Gumps;
using Server.Network;
using Server.Items;
using Server.Mobiles;
using Server.Targeting;
using Server.Scripts.Commands;

namespace Server.ME.Commands
{
    public class HairChangeCommand
    {
        #region Enums

        /// <summary>
        /// Every ID that ChangeHair accepts: hair entries, beard entries and keinHaar. The check
        /// runs over all values at once, so a beard ID passes for hair and the reverse. The same
        /// numbers are the button IDs in the two gumps, so a style offered there must also be
        /// listed here or ChangeHair refuses it.
        /// </summary>
        private enum IDListe : int
        {
            //Haare
            haar1 = 8251,
            haar2 = 8252,
            haar3 = 8253,
            haar4 = 8260,
            haar5 = 8261,
            haar6 = 8262,
            haar7 = 8264,
            haar8 = 8265,
            haar9 = 8266,
            haar10 = 16180,
            haar11 = 15825,
            haar12 = 15841,
            haar13 = 15840,
            haar14 = 15839,
            haar15 = 15838,
            haar16 = 15837,
            haar17 = 15836,
            haar18 = 15835,
            haar19 = 15834,
            haar20 = 15833,
            haar21 = 15832,
            haar22 = 15831,
            haar23 = 15830,
            haar24 = 15829,
            haar25 = 15828,
            haar26 = 15827,
            haar27 = 15826,
            haar28 = 15820,
            haar29 = 15821,
            haar30 = 15822,
            haar31 = 15823,
            haar32 = 15824,

            //Bart

            bart1 = 8256,
            bart2 = 8254,
            bart3 = 8255,
            bart4 = 8257,
            bart5 = 8267,
            bart6 = 8268,
            bart7 = 8269,
            bart8 = 15893,
            bart9 = 15892,
            bart10 = 15891,
            bart11 = 15848,
            bart12 = 15847,
            bart13 = 15846,
            bart14 = 15845,
            bart15 = 15844,
            bart16 = 15843,

            //Kein Haar
            keinHaar = 23
        }

        #endregion

        #region Commands

        [Description("Ändert die Haare einer Person und bietet eine Gump-Auswahl, wenn keine id angegeben wird.")]
        [Usage("SelfHaar [haarid]")]
        public static void SelfHaar_OnCommand(CommandEventArgs e)
        {
            // An ID of 0 is treated as no usable number and falls back to the gump, the same as
            // giving no argument.
            if (e.Arguments.Length != 0)
            {
                int id = e.GetInt32(0);
                if (id != 0)
                {
                    // The caller is both the mobile changed and the one who receives any error
                    // messages.
                    ChangeHair(e.Mobile, e.Mobile, id, false);
                }
                else
                {
                    e.Mobile.SendMessage("Keine Zahl als Paramter übergeben, benutze Gump.");
                    e.Mobile.SendGump(new HairChangeGump(e.Mobile, e.Mobile));
                }
            }
            else
            {
                e.Mobile.SendGump(new HairChangeGump(e.Mobile, e.Mobile));
            }
        }

        [Description("Ändert den Bart einer Person und bietet eine Gump-Auswahl, wenn keine id angegeben wird.")]
        [Usage("SelfBart [bartid]")]
        public static void SelfBart_OnCommand(CommandEventArgs e)
        {
            // Same flow as SelfHaar with bart set, which selects the facial hair layer and the
            // beard gump.
            if (e.Arguments.Length != 0)
            {
                int id = e.GetInt32(0);
                if (id != 0)
                {
                    ChangeHair(e.Mobile, e.Mobile, id, true);
                }
                else
                {
                    e.Mobile.SendMessage("Keine Zahl als Paramter übergeben, benutze Gump.");
                    e.Mobile.SendGump(new BartChangeGump(e.Mobile, e.Mobile));
                }
            }
            else
            {
                e.Mobile.SendGump(new BartChangeGump(e.Mobile, e.Mobile));
            }
        }

        [Description("Ändert die Haare einer Person und bietet eine Gump-Auswahl, wenn keine id angegeben wird.")]
        [Usage("Haar [haarid]")]
        public static void Haar_OnCommand(CommandEventArgs e)
        {
            if (e.Arguments.Length != 0)
            {
                int id = e.GetInt32(0);
                if (id != 0)
                {
                    // The ID is kept in the target and applied to whichever mobile is picked;
                    // ChangeHair validates it only at that point.
                    e.Mobile.Target = new HairChangeTarget(id, false);
                }
                else
                {
                    e.Mobile.SendMessage("Keine Zahl als Paramter übergeben, benutze Gump.");
                    e.Mobile.Target = new HairChangeTarget(false);
                }
            }
            else
            {
                // Gump mode: the gump opens only after a mobile is picked, and it changes that
                // mobile.
                e.Mobile.Target = new HairChangeTarget(false);
            }
        }


        [Description("Ändert den Bart einer Person und bietet eine Gump-Auswahl, wenn keine id angegeben wird.")]
        [Usage("Bart [bartid]")]
        public static void Bart_OnCommand(CommandEventArgs e)
        {
            // Mirror of Haar_OnCommand for beards, with bart true in both target constructors.
            if (e.Arguments.Length != 0)
            {
                int id = e.GetInt32(0);
                if (id != 0)
                {
                    e.Mobile.Target = new HairChangeTarget(id, true);
                }
                else
                {
                    e.Mobile.SendMessage("Keine Zahl als Paramter übergeben, benutze Gump.");
                    e.Mobile.Target = new HairChangeTarget(true);
                }
            }
            else
            {
                e.Mobile.Target = new HairChangeTarget(true);
            }
        }

        #endregion

        #region Helferlein

        /// <summary>
        /// m is the mobile whose look changes and commanduser gets every message; bart selects
        /// Layer.FacialHair and the "bart" attribute instead of Layer.Hair and "haare".
        /// </summary>
        public static void ChangeHair(Mobile m, Mobile commanduser, int id, bool bart)
        {
            bool isValidid = false;
            // Example: 15841 equals haar12 and sets isValidid; 9999 matches no value and ends in
            // the invalid-ID message further down.
            foreach (int Value in System.Enum.GetValues(typeof(IDListe)))
            {
                if (Value == id)
                {
                    isValidid = true;
                }
            }

            // Placed after the check so that keinHaar still passes; from here on 0 is both the
            // value sent to the database and the ID used for the new item.
            if (id == 23)
                id = 0; //Damit die Datenbank immer synchron ist.
            
            // The player check comes before the ID check, so an NPC target always gets the NPC
            // message, even with a bad ID.
            if (m is PlayerMobile)
            {
                if (isValidid)
                {
                    PlayerMobile Spieler = m as PlayerMobile;
                    if (!bart) //Dann nehmen wir die Haare
                    {
                        Item Haare = Spieler.FindItemOnLayer(Layer.Hair);
                        if (Haare == null)
                        {//Wenn keine Haar vorhanden, dann fügen wir eine hinzu und schreiben auch den neue Wert in die DB, ansonsten wird nur in der Datenbank geändert. 
                            Spieler.OnDatabaseAttributeChanged("haare", 0, id);
                        }
                        else
                        {
                            // ItemID is read before Delete, so the database change carries the old
                            // style next to the new one.
                            Spieler.OnDatabaseAttributeChanged("haare", Haare.ItemID, id);
                            Haare.Delete();
                        }
                        // When this runs, the old item is already deleted and the database already
                        // told, so a failure here only sends a message to commanduser.
                        try
                        {
                            Item neueHaare = new Item(id);
                            neueHaare.Layer = Layer.Hair;
                            // Movable false keeps the worn style from being lifted off the
                            // character like an ordinary item.
                            neueHaare.Movable = false;
                            neueHaare.Name = "Haare";
                            Spieler.EquipItem(neueHaare);
                        }
                        catch
                        {
                            commanduser.SendMessage("Keine gültige ID. Abgebrochen.");
                        }
                    }
                    else //Dann nehmen wir den Bart
                    {
                        // Same sequence as the hair branch, on Layer.FacialHair with the "bart"
                        // attribute.
                        Item Bart = Spieler.FindItemOnLayer(Layer.FacialHair);
                        if (Bart == null)
                        {
                            Spieler.OnDatabaseAttributeChanged("bart", 0, id);
                        }
                        else
                        {
                            Spieler.OnDatabaseAttributeChanged("bart", Bart.ItemID, id);
                            Bart.Delete();
                        }
                        try
                        {
                            Item neuerBart = new Item(id);
                            neuerBart.Layer = Layer.FacialHair;
                            neuerBart.Movable = false;
                            neuerBart.Name = "Bart";
                            Spieler.EquipItem(neuerBart);
                        }
                        catch
                        {
                            commanduser.SendMessage("Keine gültige ID. Abgebrochen.");
                        }
                    }
                    // Reached after either branch once the ID was valid, including when creating
                    // the new item threw.
                    Spieler.DBSync();
                } //Abbruch, wenn keine gültige Haar-ID
                else
                {
                    commanduser.SendMessage("Keine gültige Haar- oder Bart-ID. Abgebrochen.");
                }
            } //Abbruch, wenn kein Spieler
            else
            {
                commanduser.SendMessage("Das funktioniert nicht auf NSCs.");
            }
        }

        #endregion

        #region Target

        /// <summary>
        /// Carries the choice between gump and direct ID from the command to the moment a mobile is
        /// picked; in gump mode id stays 0 and is not used.
        /// </summary>
        private class HairChangeTarget : Target
        {
            private bool bart;
            private bool gump;
            private int id;

            /// <summary>
            /// Range -1 sets no distance limit and ground tiles are not allowed, the same as in the
            /// ID constructor below.
            /// </summary>
            public HairChangeTarget(bool _bart)
                : base(-1, false)
            {
                bart = _bart;
                gump = true;
            }

            public HairChangeTarget(int _id, bool _bart)
                : base(-1, false)
            {
                bart = _bart;
                id = _id;
                gump = false;
            }

            protected override void OnTarget(Mobile from, object targ)
            {
                // Items and ground picks stop here, so only mobiles reach the gump or ChangeHair.
                if (!(targ is Mobile))
                {
                    from.SendMessage("Das klappt nur mit Mobiles!");
                    return;
                }

                if (targ != null)
                {
                    Mobile m = targ as Mobile;

                    // The inner if has no braces around it: the first else belongs to !bart and
                    // the second to gump, so the direct-ID path runs only when gump is false.
                    if (gump)
                        if (!bart)
                        {
                            // The gump gets the picked mobile to change and the caller as the
                            // receiver of messages.
                            from.SendGump(new HairChangeGump(m, from));
                        }
                        else
                        {
                            from.SendGump(new BartChangeGump(m, from));
                        }
                    else
                    {
                        if (m != null)
                        {
                            ChangeHair(m, from, id, bart);
                        }
                    }
                }
            }
        }
        #endregion

        #region Gumps

        /// <summary>
        /// Shows every hair style as a button whose ID is the style's item ID, plus button 23 for
        /// keinHaar. A response passes that ID to ChangeHair for the stored mobile, with bart
        /// false.
        /// </summary>
        public class HairChangeGump : Gump
        {
            #region Instanzvariablen
            private Mobile spieler;
            private Mobile commanduser;
            public bool HairChanged { get { return m_HairChanged; } }
            private bool m_HairChanged = false;
            #endregion


            public HairChangeGump(Mobile _spieler, Mobile _commanduser)
                : base(0, 0)
            {
                this.Closable = true;
                this.Disposable = true;
                this.Dragable = true;
                this.Resizable = false;
                this.AddPage(0);
                // The width of 432 fits two columns: buttons at x 40 and 200 or 201, each with its
                // label 20 pixels to the right.
                this.AddBackground(0, 0, 432, 390, 9200);
                this.AddLabel(60, 10, 0, "kurzes Haar");
                this.AddLabel(60, 30, 0, "Langes Haar 01");
                this.AddLabel(60, 50, 0, "Pferdeschwanz");
                this.AddLabel(60, 70, 0, "Mohawk");
                this.AddLabel(60, 90, 0, "Haar schulterlang");
                this.AddLabel(60, 110, 0, "Haarschnecken");
                this.AddLabel(60, 130, 0, "Haar spärlich");
                this.AddLabel(60, 150, 0, "Zöpfe");
                this.AddLabel(60, 170, 0, "Haarknoten");
                this.AddLabel(60, 190, 0, "Orkhaar");
                this.AddLabel(60, 210, 0, "Hobbithaar 01");
                this.AddLabel(60, 230, 0, "Straehnen");
                this.AddLabel(60, 250, 0, "Doppelzopf lang 01");
                this.AddLabel(60, 270, 0, "Doppelzopf lang 02");
                // Left column, top to bottom in label order; each button sits about 5 pixels below
                // its label's y, in rows 20 pixels apart.
                this.AddButton(40, 15, 216, 216, 8251, GumpButtonType.Reply, 0);
                this.AddButton(40, 35, 216, 216, 8252, GumpButtonType.Reply, 0);
                this.AddButton(40, 55, 216, 216, 8253, GumpButtonType.Reply, 0);
                this.AddButton(40, 75, 216, 216, 8260, GumpButtonType.Reply, 0);
                this.AddButton(40, 95, 216, 216, 8261, GumpButtonType.Reply, 0);
                this.AddButton(40, 115, 216, 216, 8262, GumpButtonType.Reply, 0);
                this.AddButton(40, 135, 216, 216, 8264, GumpButtonType.Reply, 0);
                this.AddButton(40, 155, 216, 216, 8265, GumpButtonType.Reply, 0);
                this.AddButton(40, 174, 216, 216, 8266, GumpButtonType.Reply, 0);
                this.AddButton(40, 194, 216, 216, 16180, GumpButtonType.Reply, 0);
                this.AddButton(40, 214, 216, 216, 15825, GumpButtonType.Reply, 0);
                this.AddButton(40, 234, 216, 216, 15841, GumpButtonType.Reply, 0);
                this.AddButton(40, 254, 216, 216, 15840, GumpButtonType.Reply, 0);
                this.AddButton(40, 274, 216, 216, 15839, GumpButtonType.Reply, 0);
                this.AddButton(40, 293, 216, 216, 15838, GumpButtonType.Reply, 0);
                this.AddButton(40, 313, 216, 216, 15837, GumpButtonType.Reply, 0);
                // The right column starts a few pixels lower than the left one but keeps the same
                // order against its labels.
                this.AddButton(201, 18, 216, 216, 15836, GumpButtonType.Reply, 0);
                this.AddButton(201, 38, 216, 216, 15835, GumpButtonType.Reply, 0);
                this.AddButton(201, 58, 216, 216, 15834, GumpButtonType.Reply, 0);
                this.AddButton(201, 78, 216, 216, 15833, GumpButtonType.Reply, 0);
                this.AddButton(201, 98, 216, 216, 15832, GumpButtonType.Reply, 0);
                this.AddButton(201, 118, 216, 216, 15831, GumpButtonType.Reply, 0);
                this.AddButton(201, 137, 216, 216, 15830, GumpButtonType.Reply, 0);
                this.AddButton(201, 157, 216, 216, 15829, GumpButtonType.Reply, 0);
                this.AddButton(201, 177, 216, 216, 15828, GumpButtonType.Reply, 0);
                this.AddButton(201, 198, 216, 216, 15827, GumpButtonType.Reply, 0);
                this.AddButton(200, 217, 216, 216, 15826, GumpButtonType.Reply, 0);
                this.AddButton(201, 237, 216, 216, 15820, GumpButtonType.Reply, 0);
                this.AddButton(201, 258, 216, 216, 15821, GumpButtonType.Reply, 0);
                this.AddButton(201, 278, 216, 216, 15822, GumpButtonType.Reply, 0);
                this.AddButton(201, 297, 216, 216, 15823, GumpButtonType.Reply, 0);
                this.AddButton(201, 317, 216, 216, 15824, GumpButtonType.Reply, 0);
                // Centered below both columns; 23 is keinHaar in IDListe and is turned into 0 by
                // ChangeHair.
                this.AddButton(150, 357, 216, 216, 23, GumpButtonType.Reply, 0);
                this.AddLabel(60, 288, 0, "Langes Haar 02");
                this.AddLabel(60, 308, 0, "Langes Haar 03");
                this.AddLabel(221, 13, 0, "Haar lang und kraus");
                this.AddLabel(221, 33, 0, "Langes Haar 04");
                this.AddLabel(221, 53, 0, "Igelhaar");
                this.AddLabel(221, 73, 0, "Haare verziert");
                this.AddLabel(221, 93, 0, "Haare edel verziert");
                this.AddLabel(221, 113, 0, "Haare Albert Einstein");
                this.AddLabel(221, 133, 0, "Haare unfrisiert");
                this.AddLabel(221, 153, 0, "Langes Haar mit Zoepfchen");
                this.AddLabel(221, 173, 0, "Langes Haar mit Schleife");
                this.AddLabel(221, 193, 0, "Langes Haar 05");
                this.AddLabel(221, 213, 0, "Langer Einzelzopf");
                this.AddLabel(221, 233, 0, "Haare spärlich, lang");
                this.AddLabel(221, 254, 0, "Haare mittellang, locker");
                this.AddLabel(221, 274, 0, "Haare kurz, enganliegend");
                this.AddLabel(221, 292, 0, "Haare kurz, in die Stirn fallend");
                this.AddLabel(221, 312, 0, "Haare lang und kraus");
                this.AddLabel(171, 352, 0, "Keine Haare");
                // Overrides the 0/0 given to the base constructor, so the gump opens at 90/90.
                X = 90;
                Y = 90;
                // Stored for OnResponse, which runs only later, when the client answers.
                spieler = _spieler;
                commanduser = _commanduser;
            }
            public override void OnResponse(NetState state, RelayInfo info)
            {
                // No button here uses ID 0, and it is what a closed gump reports, so closing
                // changes nothing.
                if (info.ButtonID != 0)
                {
                    ChangeHair(spieler, commanduser, info.ButtonID, false);
                    // Set for any nonzero button, whether or not ChangeHair accepted the ID.
                    m_HairChanged = true;
                }
            }
        }

        /// <summary>
        /// Single-column counterpart for beards: the 16 beard IDs from IDListe plus 23, answered
        /// with bart true.
        /// </summary>
        public class BartChangeGump : Gump
        {
            #region Instanzvariablen
            private Mobile spieler;
            private Mobile commanduser;
            public bool BartChanged { get { return m_BartChanged; } }
            private bool m_BartChanged = false;
            #endregion

            public BartChangeGump(Mobile _spieler, Mobile _commanduser)
                : base(0, 0)
            {
                this.Closable = true;
                this.Disposable = true;
                this.Dragable = true;
                this.Resizable = false;
                this.AddPage(0);
                // Narrower, at 230, because there is only one column.
                this.AddBackground(0, 0, 230, 390, 9200);
                this.AddLabel(60, 10, 0, "Kinnbart");
                this.AddLabel(60, 30, 0, "Bart lang");
                this.AddLabel(60, 50, 0, "Bart");
                this.AddLabel(60, 70, 0, "Schnurrbart");
                this.AddLabel(60, 90, 0, "Vollbart");
                this.AddLabel(60, 110, 0, "Vollbart lang");
                this.AddLabel(60, 130, 0, "Bärtchen mit Schnurrbart");
                this.AddLabel(60, 150, 0, "Zwergenbart mit Zöpfen");
                this.AddLabel(60, 170, 0, "dichter Bart");
                this.AddLabel(60, 190, 0, "Zwergenbart lang");
                this.AddLabel(60, 210, 0, "ungepflegter Bart");
                this.AddLabel(60, 230, 0, "wilder kurzer Bart");
                this.AddLabel(60, 250, 0, "langer Spitzbart");
                this.AddLabel(60, 270, 0, "feiner Bart");
                this.AddLabel(60, 290, 0, "Kotletten 01");
                this.AddLabel(60, 310, 0, "Kotletten 02");
                this.AddLabel(60, 350, 0, "Kein Bart");
                this.AddButton(40, 15, 216, 216, 8256, GumpButtonType.Reply, 0);
                this.AddButton(40, 35, 216, 216, 8254, GumpButtonType.Reply, 0);
                this.AddButton(40, 55, 216, 216, 8255, GumpButtonType.Reply, 0);
                this.AddButton(40, 75, 216, 216, 8257, GumpButtonType.Reply, 0);
                this.AddButton(40, 95, 216, 216, 8267, GumpButtonType.Reply, 0);
                this.AddButton(40, 115, 216, 216, 8268, GumpButtonType.Reply, 0);
                this.AddButton(40, 135, 216, 216, 8269, GumpButtonType.Reply, 0);
                this.AddButton(40, 155, 216, 216, 15893, GumpButtonType.Reply, 0);
                this.AddButton(40, 175, 216, 216, 15892, GumpButtonType.Reply, 0);
                this.AddButton(40, 195, 216, 216, 15891, GumpButtonType.Reply, 0);
                this.AddButton(40, 215, 216, 216, 15848, GumpButtonType.Reply, 0);
                this.AddButton(40, 235, 216, 216, 15847, GumpButtonType.Reply, 0);
                this.AddButton(40, 255, 216, 216, 15846, GumpButtonType.Reply, 0);
                this.AddButton(40, 275, 216, 216, 15845, GumpButtonType.Reply, 0);
                this.AddButton(40, 295, 216, 216, 15844, GumpButtonType.Reply, 0);
                this.AddButton(40, 315, 216, 216, 15843, GumpButtonType.Reply, 0);
                // Sits 40 pixels below the last style, next to the "Kein Bart" label.
                this.AddButton(40, 355, 216, 216, 23, GumpButtonType.Reply, 0);
                X = 90;
                Y = 90;
                spieler = _spieler;
                commanduser = _commanduser;
            }
            public override void OnResponse(NetState state, RelayInfo info)
            {
                if (info.ButtonID != 0)
                {
                    // bart true sends the ID to the facial hair layer and the "bart" attribute.
                    ChangeHair(spieler, commanduser, info.ButtonID, true);
                    m_BartChanged = true;
                }
            }
        }

        #endregion

    }
}
