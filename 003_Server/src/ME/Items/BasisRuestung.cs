/*
 * Armour built from a parameter array, holding an armour value, a handicap and a count of uses
 * before its quality drops. Double-clicking equips it the same way as clothing, moving whatever
 * occupies its layer into the backpack. It always saves as version 2, and Deserialize still reads
 * the layouts of versions 0 and 1.
 */
using Server.Items;

namespace Server.ME.Items
{
	public class BasisRuestung: Item, IRuestung, IKleidung, IRepairable
	{
		private int m_AnwendungenBisQualitätSinkt;
        private int m_ArmorValue;
        private int m_Handicap;
		
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public int AnwendungenBisQualitätSinkt{ get{ return m_AnwendungenBisQualitätSinkt; } }
		
        [PropertyAccessFlag(AccessFlag.AccessibleForDEV)]
		public int ArmorValue{ get{ return m_ArmorValue; } set{ m_ArmorValue = value; } }

        [PropertyAccessFlag(AccessFlag.AccessibleForDEV)]
        public int Handicap { get { return m_Handicap; } set { m_Handicap = value; } }
		
		/// <summary>
		/// i[0] is the layer, i[1] the use count, i[3] ArmorValue and i[4] Handicap, so i needs at
		/// least five entries; i[2], s and f are not read.
		/// </summary>
		public BasisRuestung(string[] s, int[] i, float[] f):base()
        {
		    Layer = (Layer)(byte)i[0];
		    m_AnwendungenBisQualitätSinkt = i[1];
			ArmorValue = i[3];
            Handicap = i[4];
			VermummtBenutzer = false;
		}

        public BasisRuestung(Serial serial)
            : base( serial )
        {
        }

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );

			// The field order must match case 2 of Deserialize.
			writer.Write( (int) 2 );
			writer.Write(m_AnwendungenBisQualitätSinkt);
			writer.Write( m_ArmorValue );
            writer.Write(m_Handicap);
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );

			// The cases differ only in their prefix: version 1 has a leading Material, and version
			// 0 also has an extra int between the use count and ArmorValue that is read and
			// discarded to keep the stream aligned.
			int version = reader.ReadInt();
			switch(version)
			{
                case 2:
                    m_AnwendungenBisQualitätSinkt = reader.ReadInt();
                    m_ArmorValue = reader.ReadInt();
                    m_Handicap = reader.ReadInt();
                    break;
                case 1:
					Material = (Material)reader.ReadInt();
					m_AnwendungenBisQualitätSinkt = reader.ReadInt();
                    m_ArmorValue = reader.ReadInt();
                    m_Handicap = reader.ReadInt();
					break;
                case 0:
					Material = (Material)reader.ReadInt();
					m_AnwendungenBisQualitätSinkt = reader.ReadInt();
                    reader.ReadInt();
					m_ArmorValue = reader.ReadInt();
                    m_Handicap = reader.ReadInt();
                    break;
			}
		}
		
		public override void OnDoubleClick(Mobile from)
		{
            // Staff act at any range and players within 3 tiles; when there is no backpack, the
            // worn item is not moved before EquipItem is called.
            if (from.AccessLevel > AccessLevel.Player || from.InRange(GetWorldLocation(), 3))
            {
                if (from.FindItemOnLayer(this.Layer)!=null && from.Backpack!=null)
                {
                    from.Backpack.AddItem(from.FindItemOnLayer(this.Layer));
                }
                from.EquipItem(this);
            }
        }
	}
}
