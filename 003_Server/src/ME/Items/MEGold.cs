/*
 * A stackable gold coin whose share of TotalGold is counted in copper, each coin counting 1000.
 * The total is kept current by adding the difference on every amount change, and is reset to
 * Amount * 1000 when totals are rebuilt.
 */
using System;
using Server;
using Server.ME;

namespace Server.ME.Items
{
	/// <summary>
	/// Gold coin worth 1000 copper (10 silver). TotalGold counts in copper, so a pile of 2 adds 2000.
	/// </summary>
	public class MEGold : Item, IMoney
	{
		int IMoney.WertInKupfer { get { return 1000; } }

		public override QualityClass QualityClass { get { return QualityClass.Hervorragend; } }

		[Constructable]
		public MEGold() : this(1)
		{
		}

		[Constructable]
		public MEGold(int amount) : base(0xEED)
		{
			Weight = 0.02;
			Amount = amount;
			WertInKupfer = 1000;
			ManufactureID = 1898;
			Name = "Goldmünze";
			Plural = "Goldmünzen";
			Geschlecht = Geschlecht.w;
		}

		public MEGold(Serial serial) : base(serial)
		{
		}

		public override int GetDropSound()
		{
			// The sound depends on pile size: one coin, two to five coins, or more.
			if (Amount <= 1)
				return 0x2E4;
			else if (Amount <= 5)
				return 0x2E5;
			else
				return 0x2E6;
		}

		protected override void OnAmountChange(int oldValue)
		{
			// Only the change is added: a pile going from 3 to 5 coins raises TotalGold by 2000.
			TotalGold += (Amount - oldValue)*1000;
		}

		public override void UpdateTotals()
		{
			base.UpdateTotals();

			SetTotalGold(Amount * 1000);
		}

		public override Item Dupe( int amount )
		{
			return base.Dupe( new MEGold( amount ), amount );
		}

		public override void Serialize(GenericWriter writer)
		{
			base.Serialize(writer);

			writer.Write((int)0); // version
		}

		public override void Deserialize(GenericReader reader)
		{
			base.Deserialize(reader);

			int version = reader.ReadInt();
		}
	}
}
