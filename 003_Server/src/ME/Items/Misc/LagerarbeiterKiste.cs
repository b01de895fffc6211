/*
 * Provides a fixed container that belongs to one player. Only that player can store items in it,
 * and staff open it by double-click. Close takes it off the world map and clears the owner's
 * OpenedLagerarbeiterKiste reference. The owner is saved with the box, and on load a box whose
 * owner is gone deletes itself.
 */
using Server;
using Server.Gumps;
using Server.Network;
using Server.ContextMenus;
using Server.Items;
using Server.Mobiles;
using Server.Multis;

namespace Server.ME.Items.Misc
{
    public class LagerarbeiterKiste : BaseContainer
    {       
        private PlayerMobile m_Owner;

        public override int DefaultGumpID { get { return 0x4A; } }
        public override int DefaultDropSound { get { return 0x42; } }
        /// <summary>
        /// Holds twice the global container weight limit.
        /// </summary>
        public override int DefaultMaxWeight { get { return Container.GlobalMaxWeight * 2; } }

        public override Rectangle2D Bounds { get { return new Rectangle2D(18, 105, 144, 73); } }

        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public PlayerMobile Owner { get { return m_Owner; } }
        

        public LagerarbeiterKiste(PlayerMobile owner)
            : base(0x9AB, true, 100000)
        {
            m_Owner = owner;
            Movable=false;
        }

        public LagerarbeiterKiste(Serial s)
            : base(s)
        {
        }

        public override void Serialize(GenericWriter writer)
        {
            base.Serialize(writer);

            writer.Write((int)1); // version

            writer.Write(m_Owner);
        }

        public override void Deserialize(GenericReader reader)
        {
            base.Deserialize(reader);

            int version = reader.ReadInt();

            // The owner is read back as a PlayerMobile; a missing, deleted or non-player owner
            // makes the box delete itself.
            m_Owner = reader.ReadMobile() as PlayerMobile;

            if (m_Owner == null || m_Owner.Deleted)
                Delete();
        }

        /// <summary>
        /// The empty override means the base single-click handling never runs.
        /// </summary>
        public override void OnSingleClick(Mobile from)
        {
        }

        public override void OnDoubleClick(Mobile from)
        {
              // Only accounts at an access level other than Player can open it by double-click.
              if(from.AccessLevel!=AccessLevel.Player)
                 Open(from);
        }

               
        public void Close()
        {
            // Moving the box to the internal map takes it out of the world, and the remove packet
            // clears it from the owner's client.
            this.Map = Map.Internal;
            m_Owner.Send(RemovePacket);
            m_Owner.OpenedLagerarbeiterKiste = null;
        }

        public override bool CanStore(Mobile m)
        {
            return m == m_Owner;
        }
    }
}
