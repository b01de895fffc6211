/*
 * Wearable, dyeable clothing built from a parameter array. Double-clicking equips it, first moving
 * whatever the wearer has on the same layer into the backpack. Dye recolours it from a dye tub.
 * MaxUses and MinQuality are saved after the base item data under version 1.
 */
using Server;
using Server.ME;
using Server.Mobiles;

namespace Server.ME.Items
{
	public class BasisKleidung: Item, IKleidung, IDyeable
	{
		private int m_MaxUses;
		private int m_MinQuality;

        [PropertyAccessFlag(AccessFlag.AccessibleForDEV)]
        public int MaxUses{ get{ return m_MaxUses; } set{ m_MaxUses = value; } }
        [PropertyAccessFlag(AccessFlag.AccessibleForDEV)]
        public int MinQuality{ get{ return m_MinQuality; } set{ m_MinQuality = value; } }

		/// <summary>
		/// Only i is read: i[0] is the layer, i[1] MaxUses and i[2] MinQuality, so i needs at least
		/// three entries; s and f are ignored.
		/// </summary>
		public BasisKleidung(string[] s, int[] i, float[] f):base()
        {
		    Layer = (Layer)(byte)i[0];
            MaxUses = i[1];
            MinQuality = i[2];
			VermummtBenutzer = false;
		}

        public BasisKleidung(Serial serial)
            : base( serial )
        {
        }

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );

			writer.Write( (int) 1 );
			writer.Write( m_MaxUses );
			writer.Write( m_MinQuality );
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );

			// Version 0 saves held a Material before the two counters, while version 1 goes
			// straight to them, so both paths end by reading MaxUses and MinQuality.
			int version = reader.ReadInt();
			switch(version)
			{
				case 0:
					Material = (Material)reader.ReadInt();
					break;
			}
			m_MaxUses = reader.ReadInt();
			m_MinQuality = reader.ReadInt();
		}
		
		public override void OnDoubleClick(Mobile from)
		{
            // Staff may equip from any distance; players must be within 3 tiles.
            if (from.AccessLevel > AccessLevel.Player || from.InRange(GetWorldLocation(), 3))
            {
                if (from.FindItemOnLayer(this.Layer)!=null && from.Backpack!=null)
                {
                    // With no backpack the worn item is not moved before EquipItem is called.
                    from.Backpack.AddItem(from.FindItemOnLayer(this.Layer));
                }
                from.EquipItem(this);
            }
        }

        /// <summary>
        /// A deleted item refuses the dye and reports false; otherwise the hue becomes the tub's
        /// colour and true is returned.
        /// </summary>
        public bool Dye(PlayerMobile from, Faerbebottich sender)
        {
            if (this.Deleted)
                return false;
            
            Hue = sender.FaerbFarbe;
            
            return true;
        }
	}
}
