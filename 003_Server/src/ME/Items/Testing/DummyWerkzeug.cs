/*
 * Test item with graphic 5187 and ManufactureID 50000, with IsTool set. It has no fields of its
 * own, so serialization only defers to Item.
 */
using Server.ME.Logging;
using Server.Network;
using Server;
using Server.Items;

namespace Server.ME.Items.Testing
{
	public class DummyWerkzeug : Item
	{
		[Constructable]
		public DummyWerkzeug() : base ( 5187 )
		{
            this.ManufactureID = 50000;
			this.Name = "DummyWerkzeug";
            this.IsTool = true;
		}

        public DummyWerkzeug( Serial s ) 
            : base( s )
		{
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );
		}

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );
		}
	}
}
