/*
 * An item worn on the Mount layer of a rider, linking back to the BaseNPC that serves as the
 * mount. It cannot be moved and it saves the mount reference. On load it deletes itself when that
 * mount no longer exists.
 */
using Server;
using Server.Network;
using Server.Items;

namespace Server.ME.Items
{
    class MountItem : Item
    {
		private ME.Mobiles.BaseNPC m_Mount;

        public MountItem(ME.Mobiles.BaseNPC mount, int itemid) : base(itemid)
        {
            Layer = Layer.Mount;
            Movable = false;
            m_Mount = mount;
        }

        public MountItem(Serial serial) : base(serial)
        {
        }

        public ME.Mobiles.BaseNPC Mount { get { return m_Mount; } }

        /// <summary>
        /// When the rider dies, the mount's Rider is cleared and this item remains equipped.
        /// </summary>
        public override DeathMoveResult OnParentDeath(Mobile parent)
        {
            if (m_Mount != null)
                m_Mount.Rider = null;
            return DeathMoveResult.RemainEquiped;
        }

        public override void Serialize(GenericWriter writer)
        {
            base.Serialize(writer);
            writer.Write((int)0);
            writer.Write(m_Mount);
        }

        public override void Deserialize(GenericReader reader)
        {
            base.Deserialize(reader);
            int version = reader.ReadInt();

            switch (version)
            {
                case 0:
                    {
                        m_Mount = (ME.Mobiles.BaseNPC)reader.ReadMobile();
                        // Without its mount the item has nothing to stand for, so it removes
                        // itself.
                        if (m_Mount == null) Delete();
                        break;
                    }
            }
        }
    }
}
