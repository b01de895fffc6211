/*
 * Copies a hue from one item to another in two target steps. CopyColorSourceTarget reads the
 * picked item's Hue and hands it to a new CopyColorTargetTarget. That second target assigns the
 * hue to the next item picked. Only the hue carried inside the second target links the two steps.
 */
using Server;
using Server.Items;
using Server.ME.Items;
using Server.Targeting;

namespace Server.ME.Commands
{
    public class CopyColor
    {
        private class CopyColor_Arguments
        {
            public string[] Arguments;

            public CopyColor_Arguments(string[] args)
            {
                Arguments = args;
            }
        }

        [Description("Kopiert die Farbe vonn einem Gegenstand auf einen anderen")]
        [Usage("CopyColor")]
        public static void CopyColor_OnCommand(CommandEventArgs e)
        {
            e.Mobile.Target = new CopyColorSourceTarget();
            e.Mobile.SendMessage("Welche Farbe wollt ihr kopieren?");
        }

        public class CopyColorSourceTarget : Target
        {
            public CopyColorSourceTarget()
                : base(-1, true)
            { }

            protected override void OnTarget(Mobile Player, object o)
            {
                Item TargetItem = o as Item;
                if (TargetItem != null)
                {
                    // The hue is copied as an int at this moment, so later changes to the source
                    // item do not carry over.
                    Player.Target = new CopyColorTargetTarget(TargetItem.Hue);
                    Player.SendMessage("Welcher Gegenstand soll gefärbt werden?");
                }
                else
                {
                    // No new target is sent out here, so a wrong pick ends the command and it must
                    // be run again.
                    Player.SendMessage("Ihr müsst auf einen Gegenstand zielen.");
                }
            }
        }

        public class CopyColorTargetTarget : Target
        {
            private int m_Hue;

            public CopyColorTargetTarget(int Hue)
                : base(-1, true)
            {
                m_Hue = Hue;
            }

            protected override void OnTarget(Mobile Player, object o)
            {
                Item TargetItem = o as Item;
                if (TargetItem != null)
                {
                    // Replaces the item's hue outright with the copied value.
                    TargetItem.Hue = m_Hue;
                    Player.SendMessage("Gegenstand erfolgreich gefärbt.");
                }
                else
                {
                    Player.SendMessage("Mit diesem Befehl könnt ihr nur Gegenstände färben.");                    
                }
            }
        }

    }
}
