/*
 * A copper coin worth one copper unit, stacked by Amount. TotalGold mirrors the coin count: it is
 * adjusted on each amount change and recomputed on a full update. Dupe yields a new coin pile
 * carrying the split amount.
 */
using System;
using Server;
using Server.ME;

namespace Server.ME.Items
{
	public class MEKupfer : Item, IMoney
	{
		int IMoney.WertInKupfer { get { return 1; } }
		
		public override QualityClass QualityClass { get { return QualityClass.Hervorragend; } }

		[Constructable]
		public MEKupfer() : this(1)
		{
		}

		[Constructable]
		public MEKupfer(int amountFrom, int amountTo) : this(Utility.Random(amountFrom, amountTo - amountFrom))
		{
		}

		[Constructable]
		public MEKupfer(int amount) : base(0xEEA)
		{
			Weight = 0.02;
			Amount = amount;
            WertInKupfer = 1;
            ManufactureID = 1900;
            Name = "Kupfermünze";
            Plural = "Kupfermünzen";
            Geschlecht = Geschlecht.w;
		}


        /// <summary>
        /// The parameter arrays are ignored; this always makes a single coin.
        /// </summary>
        public MEKupfer(string[] sparams, int[] iparams, float[] fparams):this(1){}
		public MEKupfer(Serial serial) : base(serial)
		{
		}

		

		public override int GetDropSound()
		{
			// One coin uses the first sound, 2 to 5 coins the second, and 6 or more the third.
			if (Amount <= 1)
				return 0x2E4;
			else if (Amount <= 5)
				return 0x2E5;
			else
				return 0x2E6;
		}

		protected override void OnAmountChange(int oldValue)
		{
			// Example: going from 3 to 7 coins adds 4 to TotalGold.
			TotalGold += (Amount - oldValue);
		}

		public override void UpdateTotals()
		{
			base.UpdateTotals();

			SetTotalGold(Amount);
		}

		public override Item Dupe( int amount )
		{
			return base.Dupe( new MEKupfer( amount ), amount );
		}

		public override void Serialize(GenericWriter writer)
		{
			base.Serialize(writer);

			writer.Write((int)1); // version
		}

		public override void Deserialize(GenericReader reader)
		{
			base.Deserialize(reader);

			// Nothing follows the version number.
			int version = reader.ReadInt();
		}
	}
}
