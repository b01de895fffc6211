/*
 * Equipable light that starts unlit; when lit it keeps its current graphic if that is one of five
 * lit ones, and otherwise uses the first.
 */
using System;
using Server.Items;

namespace Server.ME.Items.Lights
{
	public class ElbenLaterne : BaseEquipableLight
	{
		public override int LitItemID
		{
			get
			{
				// Example: ItemID 10210 stays 10210 when lit, while the unlit 10213 lights as
				// 10208.
				if(this.ItemID == 10208 || this.ItemID == 10209 || this.ItemID == 10210 || this.ItemID == 10211 || this.ItemID == 10212)
				{
					return this.ItemID;
				}
				else
				{
					return 10208;
				}
			}
		}

		public override int UnlitItemID{get {return 10213;}}

		[Constructable]
		public ElbenLaterne() : base( 10208 )
		{
			// Burns for 60 minutes only when the global burnout setting is on; otherwise Duration
			// is zero.
			if(BaseLight.Burnout)
			{
				this.Duration = TimeSpan.FromMinutes( 60.0 );
			}
			else
			{
				this.Duration = TimeSpan.Zero;
			}

			this.Burning = false;
			this.Light = LightType.Circle300;
			this.Weight = 1.0;
		}

		public ElbenLaterne( Serial serial ) : base( serial )
		{
		}

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );

			writer.Write( (int) 0 ); // version
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );

			int version = reader.ReadInt();
		}
	}
}
