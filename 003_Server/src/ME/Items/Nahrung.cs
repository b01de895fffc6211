/*
 * Food that a player eats by double-clicking within one tile. Eating checks how full the player
 * is, lowers Hunger by the food's fill value, consumes the item, emotes with a German article, and
 * may put a waste item into the backpack. Spoilage time, fill value, spoiled hue and waste item id
 * come from the creation ints and are saved with a versioned layout.
 */
using System;
using Server;
using Server.Network;
using Server.Items;
using Server.ME.Gumps;
using Server.Gumps;
using Server.ME.Logging;

namespace Server.ME.Items
{
	public class Nahrung : Item
	{
		private bool m_Vergammelt;
		private static string m_VergammeltString = "[vergammelt]";
		private DateTime m_Created;
		[PropertyAccessFlag(AccessFlag.AccessibleForTechGM)]
		public bool Vergammelt
		{
			get{ return m_Vergammelt; }
			// Setting this, whether to true or false, also sets Hue to the spoiled hue.
			set{ m_Vergammelt = value; Hue = m_FarbeWennVergammelt; }
		}
		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public DateTime Created
		{
			get{ return m_Created; }
		}
		private int m_VergammelZeitInTagen;
		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public int VergammelZeitInTagen
		{
			get{ return m_VergammelZeitInTagen; }
		}
		private int m_Saettigungswert;
		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public int Saettigungswert
		{
			get{ return m_Saettigungswert; }
		}
		private int m_FarbeWennVergammelt;
		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public int FarbeWennVergammelt
		{
			get{ return m_FarbeWennVergammelt; }
		}
		private ushort m_AbfallID;
		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public ushort AbfallID
		{
			get{ return m_AbfallID; }
		}

		/* Beispiel:
		 * [add me 14519 1 Apfel 0 0 0 /1/0/13/65535 /0/0
		 * */
		public Nahrung( string[] strings, int[] ints, float[] floats )
		{
			// The creation ints map in order to spoil days, fill value, spoiled hue and waste id;
			// the example "/1/0/13/65535" gives 1 day, fill 0, hue 13 and waste 65535.
			m_VergammelZeitInTagen = ints[0];
			m_Saettigungswert = ints[1];
			m_FarbeWennVergammelt = ints[2];
			// int.MaxValue becomes 0xFFFF. Like 0, this value means no waste item in Eat.
			m_AbfallID = ints[3] == int.MaxValue ? (ushort)0xFFFF : (ushort)ints[3];
		}

		public Nahrung( Serial s ) : base( s )
		{
		}

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );
			// Version 1 added the waste id in front of the version 0 fields.
			writer.Write( (int) 1 ); // Version
			
			// Field order here must match Deserialize exactly.
			writer.Write( m_AbfallID ); // Version 1
			writer.Write( m_FarbeWennVergammelt );
			writer.Write( m_Saettigungswert );
			writer.Write( m_VergammelZeitInTagen );
			writer.Write( m_Vergammelt );
			writer.Write( m_Created );
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );
			int version = reader.ReadInt();
			switch( version )
			{
				case 1:
				{
					// Version 1 data reads the waste id first, then falls through to the shared
					// version 0 fields.
					m_AbfallID = reader.ReadUShort();
					goto case 0;
				}
				case 0:
				{
					// For version 0 data the waste id stays 0, so that food drops no waste item.
					m_FarbeWennVergammelt = reader.ReadInt();
					m_Saettigungswert = reader.ReadInt();
					m_VergammelZeitInTagen = reader.ReadInt();
					m_Vergammelt = reader.ReadBool();
					m_Created = reader.ReadDateTime();
					break;
				}
			}
		}

		public override void OnDoubleClick(Mobile from)
		{
			if( from.InRange( GetWorldLocation(), 1 ) )
			{ Eat(from); }
		}

		public void Eat(Mobile from)
		{
			// Eating is refused when Hunger is below -35, or when Hunger minus the fill value
			// would be below -200. For example, Hunger -40 fails the first test.
			if(from.Hunger - 15 < - 50 || from.Hunger - Saettigungswert < - 200){
				from.SendMessage("Ihr seid schon zu satt, um das noch zu essen");
				return;
			}
			
			from.PlaySound( Utility.Random( 0x3A, 3 ) );
			if( from.Body.IsHuman && !from.Mounted )
				from.Animate( 34, 5, 1, true, false, 0 );
			// The item is consumed before Hunger changes and before the emote. The emote's name
			// text is read from this item after the consume.
			Consume();
			// Hunger drops by the smaller of Hunger and the fill value. Hunger 10 with fill 13
			// goes to 0. Hunger 30 with fill 13 goes to 17. A negative Hunger such as -20 gives
			// min -20, so Hunger becomes 0.
			from.Hunger -= Math.Min( from.Hunger, Saettigungswert );
			from.Emote( "*Isst {0}*", GetNameArticleSingular() );
			
			if(m_AbfallID != 0 && m_AbfallID != 0xFFFF)
			{
				// The waste item is built from its id through the add command's factory. If
				// nothing is built, nothing is added.
				Item abfall = Commands.MEAddCommand.GetItem(m_AbfallID, ItemLogType.Sonstiges);
				if(abfall != null)
					from.AddToBackpack(abfall);
			}
		}
		
		public string GetNameArticleSingular(){
			// The article follows Geschlecht: w gives "eine", s gives "ein" and anything else
			// gives "einen". The spoiled tag is added only when m_Vergammelt is set.
			return string.Format("{0} {1} {2}", (this.Geschlecht == Geschlecht.w ? "eine": (this.Geschlecht == Geschlecht.s ? "ein":"einen")), Name, (m_Vergammelt ? m_VergammeltString : string.Empty));
		}
	}
}
