/*
 * A dice item that, when double-clicked from within two tiles, rolls a configurable number of
 * six-sided dice and shows the results as an overhead message. The die count and a shifted mean
 * are set through context-menu entries that open text-input gumps. The gump callbacks get the item
 * back as the first element of their argument array and write the parsed value into it. Through
 * the gump the mean can be changed only once, after which the menu entry is hidden. Count, mean
 * and flag are saved in a version 0 record.
 */
using System;
using System.Collections;
using Server.ContextMenus;
using Server.Gumps;
using Server.Items;
using Server.Mobiles;
using Server.Multis;
using Server.Network;
using Server.ME.ContextMenus;
using Server.ME.Gumps;


namespace Server.ME.Items.Misc
{
	public class Wuerfel : Item
	{

        private int m_Anzahl;
        [PropertyAccessFlag(AccessFlag.AccessibleForCounsi)]
        public int Anzahl
        { 
            get { return m_Anzahl; } 
            // Values below 1 become 1, so the setter never stores a zero or negative count.
            set { m_Anzahl =  Math.Max(value, 1); } 
        }

        private double m_Mittelwert;
        [PropertyAccessFlag(AccessFlag.AccessibleForCounsi)]
        public double Mittelwert
        { 
            get { return m_Mittelwert; } 
            set { m_Mittelwert = value; } 
        }

        private bool m_Manipuliert;
        [PropertyAccessFlag(AccessFlag.AccessibleForCounsi)]
        public bool Manipuliert
        {
            get { return m_Manipuliert; }
            set { m_Manipuliert = value; }
        }
	
		[Constructable]
		public Wuerfel() : base( 0xFAB )
		{
            m_Anzahl = 1;
            // 3.5 is the mean of a fair six-sided die, so Throw applies no shift by default.
            m_Mittelwert = 3.5;
            m_Manipuliert = false;
        }

        public Wuerfel(Serial serial) : base(serial)
		{
        }

        public override void OnDoubleClick(Mobile from)
        {
            if (from.InRange(GetWorldLocation(), 2))
            {
                // Würfelamount Würfel werden geworfen

                string message = String.Format("*{0} würfelt {1}", from.Name, Throw());

                // The first die is already in the message and the last one is appended after
                // "und", so this loop adds the middle m_Anzahl - 2 dice; for example, 4 dice give
                // "würfelt a, b, c und d".
                for (int i = 1; i < m_Anzahl - 1; i++)
                    message = String.Format("{0}, {1}", message, Throw());

                if (m_Anzahl > 1)
                    message = String.Format("{0} und {1}*", message, Throw());
                else
                    message = message + "*";

                PublicOverheadMessage(MessageType.Regular, 0, message);

            }
        }

        double Throw()
        {
            // The uniform range [1, 7) is moved by (mean - 3.5), floored and clamped to 1..6. With
            // mean 5 the range becomes [2.5, 8.5), so a 1 never shows and about 42% of throws are
            // clamped to 6.
            return Math.Min(Math.Max(Math.Floor(Utility.RandomDouble() * 6 + 1 + m_Mittelwert - 3.5), 1), 6);
        }

        public static void AnzahlCallback(Mobile from, Item item)
        {
            from.SendGump
            (
                new TextInputGump(
                            "Würfelanzahl ändern",

                    "Wie viele Würfel sollen im Becher liegen?",

                    m_AnzahlSetCallback,

                    item)
            );
        }

        public static void MittelwertCallback(Mobile from, Item item)
        {
            from.SendGump
            (
                new TextInputGump("Würfel manipulieren",

                    "Wie soll der neue Mittelwert eines Würfels sein?",

                    m_MittelwertSetCallback,

                    item)
            );
        }

        /// <summary>
        /// TextInputGump passes the item as Args[0] to this callback.
        /// </summary>
        private static TextInputGumpCallback m_MittelwertSetCallback = new TextInputGumpCallback(MittelwertSetCallback);
        public static void MittelwertSetCallback(string Text, object[] Args)
        {
            Wuerfel w = (Wuerfel)Args[0];

            double Mittelwert = Utility.ToDouble(Text.Replace(".", ","));

            // A parsed 0 is ignored, as is any input once the die is flagged. Setting the flag
            // also removes the menu entry.
            if (!w.Manipuliert && Mittelwert != 0)
            {
                w.m_Mittelwert = Mittelwert;
                w.Manipuliert = true;
            }
        }

        private static TextInputGumpCallback m_AnzahlSetCallback = new TextInputGumpCallback(AnzahlSetCallback);
        public static void AnzahlSetCallback(string Text, object[] Args)
        {
            Wuerfel w = (Wuerfel)Args[0];


            int Anzahl = Utility.ToInt32(Text);

            // Zero is skipped. Negative values go through the Anzahl setter, which raises them to
            // 1.
            if (Anzahl != 0)
                w.Anzahl = Anzahl;

        }
		
		public override void GetContextMenuEntries( Mobile from, ArrayList list ) 
		{
			base.GetContextMenuEntries( from, list );

            list.Add(new ItemCallbackContextMenuEntry(this, m_AnzahlCallback, 2, String.Format("Würfelanzahl ({0}) ändern", m_Anzahl)));

            // Once the mean has been changed, the option to change it is no longer offered.
            if (!m_Manipuliert)
            list.Add(new ItemCallbackContextMenuEntry(this, m_MittelwertCallback, 2, "Würfel manipulieren"));

		}

        public override void Serialize(GenericWriter writer)
        {
            base.Serialize(writer);
            // The version comes first; Deserialize reads the fields in this same order.
            writer.Write((int)0);
            writer.Write((int)m_Anzahl);
            writer.Write((double)m_Mittelwert);
            writer.Write((bool)m_Manipuliert);
        }

        public override void Deserialize(GenericReader reader)
        {
            base.Deserialize(reader);
            int version = reader.ReadInt();

            // For any other version the fields keep their type defaults (count 0, mean 0, not
            // manipulated), because the serial constructor sets none of them.
            if (version != 0)
                return;

            m_Anzahl = reader.ReadInt();
            m_Mittelwert = reader.ReadDouble();
            m_Manipuliert = reader.ReadBool();  
        }

        private static ItemContextMenuEntryCallback m_AnzahlCallback = new ItemContextMenuEntryCallback(AnzahlCallback);
        private static ItemContextMenuEntryCallback m_MittelwertCallback = new ItemContextMenuEntryCallback(MittelwertCallback);
	}
}
