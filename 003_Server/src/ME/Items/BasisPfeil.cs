/*
 * Defines an arrow item whose aim, speed, damage and extra modifiers come from the first four
 * entries of the integer argument array and are read-only afterwards. The modifiers are written
 * after the base item data in the order damage, speed, aim, extra, and read back in the same
 * order. CopySingleItem builds a fresh instance through the private copy constructor;
 * Kriegsgeraet.CanAttack uses it to take one arrow off a backpack stack as cached ammunition.
 */
using Server;
using Server.Mobiles;
using Server.ME;
using Server.Targeting;
using Server.Gumps;
using Server.ME.Commands;
using Server.ME.Logging;

namespace Server.ME.Items
{
	public class BasisPfeil : Item
	{
		private int m_Zielmodifikator;
		private int m_Geschwindigkeitsmodifikator;
		private int m_Schadensmodifikator;
		private int m_Extra;

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public int Zielmodifikator
		{ 
			get
			{
				return m_Zielmodifikator;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public int Geschwindigkeitsmodifikator
		{ 
			get
			{
				return m_Geschwindigkeitsmodifikator;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public int Schadensmodifikator
		{ 
			get
			{
				return m_Schadensmodifikator;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public int Extra
		{ 
			get
			{
				return m_Extra;
			}
		}
		
		/// <summary>
		/// Needs at least four integers: ints[0] is aim, ints[1] speed, ints[2] damage and ints[3]
		/// extra.
		/// </summary>
		public BasisPfeil(string[] strings, int[] ints, float[] floats) : base()
		{
			m_Zielmodifikator = ints[0];
			m_Geschwindigkeitsmodifikator = ints[1];
			m_Schadensmodifikator = ints[2];
			m_Extra = ints[3];
		}

		public BasisPfeil(Serial s) : base(s)
		{
		}

		/// <summary>
		/// Starts from the source's ItemID and copies the shared item attributes plus all four
		/// modifiers, so the copy is a separate object rather than part of the source stack.
		/// </summary>
		private BasisPfeil(BasisPfeil tocopy) : base(tocopy.ItemID)
		{
			Hue = tocopy.Hue;
			this.Geschlecht = tocopy.Geschlecht;
			Name = tocopy.Name;
			IsTool = tocopy.IsTool;
			ManufactureID = tocopy.ManufactureID;
			Quality = tocopy.Quality;
			Weight = tocopy.Weight;
			Volume = tocopy.Volume;
			WertInKupfer = tocopy.WertInKupfer;
			m_Zielmodifikator = tocopy.m_Zielmodifikator;
			m_Geschwindigkeitsmodifikator = tocopy.m_Geschwindigkeitsmodifikator;
			m_Schadensmodifikator = tocopy.m_Schadensmodifikator;
			m_Extra = tocopy.m_Extra;
		}

		public override void Serialize(GenericWriter writer)
		{
			base.Serialize(writer);

			writer.Write((int) 0);
			writer.Write((int)m_Schadensmodifikator);
			writer.Write((int)m_Geschwindigkeitsmodifikator);
			writer.Write((int)m_Zielmodifikator);
			writer.Write((int)m_Extra);
		}

		public override void Deserialize(GenericReader reader)
		{
			base.Deserialize(reader);
			
			int version;
			version = reader.ReadInt();
			
			switch(version)
			{
				case 0:
					
					// Reads in exactly the order Serialize writes: damage first, then speed, aim
					// and extra.
					m_Schadensmodifikator = reader.ReadInt();
					m_Geschwindigkeitsmodifikator = reader.ReadInt();
					m_Zielmodifikator = reader.ReadInt();
					m_Extra = reader.ReadInt();
					
					break;
			}
			
		}
		
		public Item CopySingleItem()
		{
			return new BasisPfeil(this as BasisPfeil);
		}
	}
}
