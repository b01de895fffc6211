/*
 * Defines a liquid item that may or may not be drinkable, with a thirst value, an alcohol value
 * and an optional leftover item. Double-clicking within one tile drinks it. Drinking plays a
 * sound, animates unmounted human drinkers, consumes the item and emotes its name with a German
 * article. If a leftover id is set, the leftover item is then placed in the drinker's backpack.
 */
using System;
using Server;
using Server.Mobiles;
using Server.ME;
using Server.Targeting;
using Server.Gumps;
using Server.ME.Commands;
using Server.ME.Logging;

namespace Server.ME.Items
{
	public class Fluessigkeit : Item
	{
		private DateTime m_Created;
		private int m_Durstwert;
		private bool m_Trinkbar;
		private int m_Alcohol;
		private ushort m_AbfallID;
		
		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public DateTime Created { get { return this.m_Created; } }
		
		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public int Durstwert { get { return this.m_Durstwert; } }

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public bool Trinkbar  { get { return this.m_Trinkbar; } }
		
		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public int Alcohol { get { return this.m_Alcohol; } }
		
		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public ushort AbfallID { get { return this.m_AbfallID; } }

		public Fluessigkeit(string[] strings, int[] ints, float[] floats) : base()
		{
			this.m_Trinkbar = (ints[0] == 1);
			this.m_Durstwert = ints[1];
			this.m_Alcohol = ints[2];
			// Int32.MaxValue in ints[3] is stored as 0xFFFF; later, both 0xFFFF and 0 mean no
			// leftover item.
			this.m_AbfallID = ints[3] == Int32.MaxValue ? (ushort) 0xFFFF : (ushort) ints[3];
		}

		public Fluessigkeit(Serial s) : base(s)
		{
		}

		public override void Serialize(GenericWriter writer)
		{
			base.Serialize(writer);

			// Version 1 adds the leftover id in front of the version-0 fields; Deserialize reads
			// it first and then falls through to case 0, so the two orders must stay aligned.
			writer.Write((int) 1);
			writer.Write((ushort) this.m_AbfallID); // Version 1
			writer.Write((int) this.Durstwert);
			writer.Write((DateTime) this.Created);
			writer.Write((int) this.Alcohol);
			writer.Write((bool) this.Trinkbar);
		}

		public override void Deserialize(GenericReader reader)
		{
			base.Deserialize(reader);

			int version = (int) reader.ReadInt();
			switch (version)
			{
				case 1:
				{
					this.m_AbfallID = reader.ReadUShort();
					goto case 0;
				}
				case 0:
				{
					this.m_Durstwert = reader.ReadInt();
					this.m_Created = reader.ReadDateTime();
					this.m_Alcohol = reader.ReadInt();
					this.m_Trinkbar = reader.ReadBool();
					break;
				}
			}
		}

		public override void OnDoubleClick(Mobile @from)
		{
			if (from.InRange(this.GetWorldLocation(), 1))
			    this.Drink( from );
		}

		public void Drink(Mobile from)
		{
			if (this.m_Trinkbar)
			{
				// Picks one of two sounds, 0x30 or 0x31.
				from.PlaySound(Utility.Random(0x30, 2));

				if (from.Body.IsHuman && !(from.Mounted))
					from.Animate(34, 5, 1, true, false, 0);

				this.Consume();

				from.Emote(String.Format("*Trinkt {0}*",this.GetNameArticleSingular()));
				
				if (this.m_AbfallID != 0 && this.m_AbfallID != 0xFFFF)
				{
					// The leftover item is created from its id with the Sonstiges log type; if
					// creation yields null, nothing is added.
					Item item = MEAddCommand.GetItem(this.m_AbfallID,ItemLogType.Sonstiges);
					if (item != null)
					{
						from.AddToBackpack(item);
					}
				}
			}
			else
				from.SendMessage("Das ist nicht trinkbar!");
		}
		
		public string GetNameArticleSingular()
		{
			// Chooses the article by grammatical gender: w gives eine, s gives ein, anything else
			// einen; e.g. gender s with name Wasser gives "ein Wasser".
			return String.Format("{0} {1}",this.Geschlecht == Geschlecht.w ? "eine" : this.Geschlecht == Geschlecht.s ? "ein" : "einen",this.Name);
		}
	}
}
