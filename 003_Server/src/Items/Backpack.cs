/*
 * A dyeable backpack that is worn on the backpack layer. While a PlayerMobile holds it directly,
 * its weight limit comes from WeightOverloading.GetMaxWeight. It saves only a version number after
 * the base container data.
 */
using Server.ME.Items;
using Server.ME.Misc;
using Server.Mobiles;

namespace Server.Items
{
	public class Backpack : BaseContainer, IDyeable
	{
		public override int DefaultGumpID{ get{ return 0x3C; } }
		public override int DefaultDropSound{ get{ return 0x48; } }
		
		public override int MaxWeight
		{
			get
			{
				// Only a direct PlayerMobile parent counts, so a backpack lying on the ground or
				// held by a non-player mobile uses base.MaxWeight.
				if(Parent is PlayerMobile)
				{
					return WeightOverloading.GetMaxWeight((Mobile)Parent);
				}
				return base.MaxWeight;
			}
		}

		public override Rectangle2D Bounds
		{
			get{ return new Rectangle2D( 44, 65, 142, 94 ); }
		}

		[Constructable]
		public Backpack() : base(0xE75, false)
		{
			Layer = Layer.Backpack;
			Weight = 3.0; 
			// This replaces the 250 that the base(0xE75, false) constructor has just set.
			this.MaxVolume = 100000;
			this.Hard = false;
		}

		public Backpack( Serial serial ) : base( serial )
		{
		}



		public bool Dye(PlayerMobile from, Faerbebottich sender)
		{
			// A deleted backpack keeps its hue and reports failure to the caller.
			if (Deleted)
				return false;
			Hue = sender.FaerbFarbe;
			return true;
		}
		
		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );

			writer.Write( (int) 1 ); // version
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );

			int version = reader.ReadInt();
		
			// Saves written at version 0 with ItemID 0x9B2 are switched to 0xE75, the graphic the
			// constructor uses.
			if( version == 0 && this.ItemID == 0x9B2 )
				ItemID = 0xE75;
		}
	}
}
