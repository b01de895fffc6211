/*
 * A test pile created as 10 units of graphic 4155 with Weight and Volume of 2, saved with only a
 * version number.
 */
using Server;
using Server.ME;
using Server.ME.Logging;
using Server.ME.Mobiles;

namespace Server.ME.Items.Testing
{
	public class Piletest: Item
	{
		[Constructable]
		public Piletest(): base(4155)
		{
			Amount = 10;
			Weight = 2.0;
			Volume = 2.0;
		}

		public Piletest(Serial serial): base(serial)
		{
		}

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );
			// Version 0 has no fields of its own, and Deserialize reads just the version.
			writer.Write((int)0);
		}
		public override void Deserialize(GenericReader reader)
		{
			base.Deserialize(reader);
			int version = reader.ReadInt();
		}
	}
}
