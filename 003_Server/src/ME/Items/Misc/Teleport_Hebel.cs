/*
 * Implements a lever that teleports whoever pulls it, together with their pets, to a configured
 * destination and then stays disabled for a delay. A pull needs a living user within the lever's
 * range and height window. It plays a sound, sends one text to the user and another to everyone
 * nearby, swaps the lever's graphic with SourceChangeID and marks the lever inactive. set_active
 * runs after Delay, swaps the graphic back and re-enables the lever. If the lever was saved while
 * inactive, that pending reset is scheduled again on load.
 */
using System;
using Server;

namespace Server.ME.Items.Misc
{
    public class Teleport_Hebel : Item
    {
        private Point3D m_PointDest;
        private Map m_MapDest;
        private int m_SourceChangeID;

        private TimeSpan m_Delay;
        private int m_DclRange;
        private int m_Sound;
        private string m_Text;
        private string m_TextSelf;
        private int m_TextRange;

        private bool m_is_active;

        [PropertyAccessFlag(AccessFlag.AccessibleForGod)]
        public int SourceChangeID { get { return m_SourceChangeID; } set { m_SourceChangeID = value; } }

        [PropertyAccessFlag(AccessFlag.AccessibleForGod)]
        public TimeSpan Delay { get { return m_Delay; } set { m_Delay = value; } }

        [PropertyAccessFlag(AccessFlag.AccessibleForGod)]
        public Point3D PointDest { get { return m_PointDest; } set { m_PointDest = value; } }

        [PropertyAccessFlag(AccessFlag.AccessibleForGod)]
        public Map MapDest { get { return m_MapDest; } set { m_MapDest = value; } }

        [PropertyAccessFlag(AccessFlag.AccessibleForGod)]
        public int DclRange { get { return m_DclRange; } set { m_DclRange = value; } }

        [PropertyAccessFlag(AccessFlag.AccessibleForGod)]
        public int Sound { get { return m_Sound; } set { m_Sound = value; } }

        [PropertyAccessFlag(AccessFlag.AccessibleForGod)]
        public string Text { get { return m_Text; } set { m_Text = value; } }

        [PropertyAccessFlag(AccessFlag.AccessibleForGod)]
        public string TextSelf { get { return m_TextSelf; } set { m_TextSelf = value; } }

        [PropertyAccessFlag(AccessFlag.AccessibleForGod)]
        public int TextRange { get { return m_TextRange; } set { m_TextRange = value; } }


        [Constructable]
        public Teleport_Hebel()
            : this(new Point3D(0, 0, 0), Map.Mittelerde, 4245, TimeSpan.FromSeconds(5), 1, 0x225, "Text an andere", 5, "Text an Person")
        {
        }
        [Constructable]
        public Teleport_Hebel(Point3D pointDest, Map mapDest, int SourceChangeID, TimeSpan Delay, int DclRange, int Sound,  string Text, int TextRange, string TextSelf)
            : base(4244)
        {
            Movable = false;
            m_PointDest = pointDest;
            m_MapDest = mapDest;
            m_SourceChangeID = SourceChangeID;
            m_Delay = Delay;
            m_DclRange = DclRange;
            m_Sound = Sound;
            m_Text = Text;
            m_TextRange = TextRange;
            m_TextSelf = TextSelf;
            m_is_active = true;
        }

        public override void OnDoubleClick(Mobile from)
        {           
            if (from.Alive && this.CheckRange(from.Location, m_DclRange) && m_is_active)
            {
                
                Effects.PlaySound(this.Location, this.Map, m_Sound);

                // Scans every mobile in the world and messages those within TextRange tiles of the
                // user; the user gets TextSelf and everyone else gets Text, both in hue 466.
                foreach (Mobile mobile in World.Mobiles.Values)
                {
                    if (mobile.InRange(from.Location, m_TextRange))
                    {
                        if (mobile != from)
                        {
                            mobile.SendMessage(466,m_Text);
                        }
                        else
                        {
                            mobile.SendMessage(466,m_TextSelf);
                        }
                    }
                }

                // Swapping rather than assigning keeps both graphics. After a pull, ItemID holds
                // the alternate and SourceChangeID the original, so the identical swap in
                // set_active restores them.
                int swap = this.ItemID;
                this.ItemID = m_SourceChangeID;
                m_SourceChangeID = swap;
                m_is_active = false;
                // Pets are moved first, while the user still stands at the lever.
                Server.ME.Mobiles.BaseNPC.TeleportPets(from, m_PointDest, m_MapDest);
                from.MoveToWorld(m_PointDest, m_MapDest);

                // set_active runs once after Delay to undo the swap and re-enable the lever.
                Timer.DelayCall(m_Delay, new TimerCallback(set_active));
            }

        }

        public void set_active()
        {
            int swap = this.ItemID;
            this.ItemID = m_SourceChangeID;
            m_SourceChangeID = swap;
            m_is_active = true;
        }

        public Teleport_Hebel(Serial serial)
            : base(serial)
        {
        }

        public override void Serialize(GenericWriter writer)
        {
            base.Serialize(writer);
            writer.Write((int)0);

            // m_is_active is saved so a lockout in progress can be resumed on load.
            writer.Write(m_is_active);
            writer.Write(m_Delay);
            writer.Write(m_DclRange);
            writer.Write(m_SourceChangeID);
            writer.Write(m_PointDest);
            writer.Write(m_MapDest);
            writer.Write(m_Sound);
            writer.Write(m_TextRange);
            writer.Write(m_Text); 
            writer.Write(m_TextSelf);

        }

        public override void Deserialize(GenericReader reader)
        {
            base.Deserialize(reader);
            int version = reader.ReadInt();

            // Only version 0 data is read; other versions keep the field defaults.
            if (version != 0)
                return;

            m_is_active = reader.ReadBool();
            m_Delay = reader.ReadTimeSpan();
            m_DclRange = reader.ReadInt();
            m_SourceChangeID = reader.ReadInt();
            m_PointDest = reader.ReadPoint3D();
            m_MapDest = reader.ReadMap();
            m_Sound = reader.ReadInt();
            m_TextRange = reader.ReadInt();
            m_Text = reader.ReadString();
            m_TextSelf = reader.ReadString();

            // A lever saved during a lockout waits a full Delay again after loading; because the
            // swapped graphic was saved, set_active still restores it.
            if (!m_is_active)
                Timer.DelayCall(m_Delay, new TimerCallback(set_active));
        }

        public bool CheckRange(Point3D loc, int range)
        {
            // Height window: the user's Z must be above the lever's Z minus 16 and at most its Z
            // plus 8. With the lever at Z 0, users from Z -15 to 8 pass, and then the 2D distance
            // must be within range.
            return ((this.Z + 8) >= loc.Z && (loc.Z + 16) > this.Z && Utility.InRange(this.GetWorldLocation(), loc, range));
        }
    }
}
