/*
 * A silver coin worth 100 copper, stacked by Amount. TotalGold is counted in copper, so silver and
 * copper totals add up. Drop sounds and amount handling match the copper coin, with totals scaled
 * by 100.
 */
using System;
using Server;
using Server.ME;
using Server.ME.Items;
    
namespace Server.ME.Items
{
	public class MESilber : Item, IMoney
	{
		int IMoney.WertInKupfer { get { return 100; } }
		
		public override QualityClass QualityClass { get { return QualityClass.Hervorragend; } }
		
		[Constructable]
		public MESilber() : this(1)
		{
		}

		[Constructable]
		public MESilber(int amountFrom, int amountTo) : this(Utility.Random(amountFrom, amountTo - amountFrom))
		{
		}

		[Constructable]
		public MESilber(int amount) : base(0xEF0)
		{
			Weight = 0.02;
			Amount = amount;
            WertInKupfer = 100;
            ManufactureID = 1899;
            Name = "Silbermünze";
            Plural = "Silbermünzen";
			this.Geschlecht = Geschlecht.w;
		}


        /// <summary>
        /// The parameter arrays are ignored; this always creates one coin.
        /// </summary>
        public MESilber(string[] sparams, int[] iparams, float[] fparams):this(1){}
		public MESilber(Serial serial) : base(serial)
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
			// Example: going from 2 to 5 coins adds 300 to TotalGold.
			TotalGold += (Amount - oldValue)*100;
		}

		public override void UpdateTotals()
		{
			base.UpdateTotals();

			// Recomputes the total from scratch: 4 coins give 400.
			SetTotalGold(Amount * 100);
		}

		public override Item Dupe( int amount )
		{
			return base.Dupe( new MESilber( amount ), amount );
		}

		public override void Serialize(GenericWriter writer)
		{
			base.Serialize(writer);

			writer.Write((int)1); // version
		}

		public override void Deserialize(GenericReader reader)
		{
			base.Deserialize(reader);

			int version = reader.ReadInt();
		}
	}
}
