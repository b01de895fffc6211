/*
 * Turns a loose world item into a manufacture container. The container takes the item's graphic,
 * is placed where the item lay and holds the item itself, which cannot then be lifted out. Only
 * the handler's owner may open it, or store into it while it holds an item. Dissolving it also
 * deletes the container.
 */
#region using

using Server.Mobiles;

#endregion

namespace Server.ME.Items.Manufacture
{
    public class VirtualManufactureContainer : BaseManufactureContainer
    {
        #region Member

        private Item m_OriginalItem;

        #endregion

        #region Properties

        public Item OriginalItem
        {
            get { return m_OriginalItem; }
        }

        public PlayerMobile Owner { get { return m_Handler.Owner; } }

        #endregion

        #region Constructors

        public VirtualManufactureContainer(Item item)
            : base(item.ItemID)
        {
            this.ManufactureID = 3000;
            this.Name = string.Format("[Herstellung] {0}", item.Name);
            this.Hue = 3;

            // The container is placed in the world first and the item is then dropped into it,
            // which takes the item out of its world position.
            this.MoveToWorld(item.Location, item.Map);
            this.DropItem(item);

            m_OriginalItem = item;

            this.Movable = false;
        }
        #endregion
       
        /// <summary>
        /// Runs the base dissolve first, then deletes this container, which is not kept once
        /// dissolved.
        /// </summary>
        public override void Dissolve()
        {
            base.Dissolve();
            Delete();
        }

        #region Serialization
        public VirtualManufactureContainer(Serial s) : base(s)
        {
        }

        public override void Serialize(GenericWriter writer)
        {
            base.Serialize(writer);
            writer.Write((int)0); // version

            // A presence flag precedes the item so Deserialize knows whether to read one; both
            // sides must keep this order.
            writer.Write(m_OriginalItem != null);
            if (m_OriginalItem != null)
            {
                writer.Write(m_OriginalItem);
            }
        }

        public override void Deserialize(GenericReader reader)
        {
            base.Deserialize(reader);

            int version = reader.ReadInt();

            if (reader.ReadBool())
            {
                m_OriginalItem = reader.ReadItem();
            }
        }
        #endregion
        #region overrides
        public override void OnDoubleClick(Mobile from)
        {
            if (Owner == from)
            {
                base.OnDoubleClick(from);
                return;
            }
            from.SendMessage("Dies ist der Herstellungscontainer eines anderen Spielers");
        }

        

        public override bool CheckLift(Mobile from, Item item)
        {
            if (item == m_OriginalItem)
            {
                return false;
            }
            return base.CheckLift(from, item);
        }

        /// <summary>
        /// Anyone may store while no original item is held; otherwise only the owner may.
        /// </summary>
        public override bool CanStore(Mobile m)
        {
            if (m_OriginalItem == null || m == Owner)
            {
                return true;
            }
            
            return false;
        }

        #endregion

    }
}
