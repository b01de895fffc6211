/*
 * Test item with graphic 2117 and ManufactureID 50002 for exercising manufacture with a plain
 * resource. It has no fields of its own, so serialization only defers to Item.
 */
using Server.ME.Logging;
using Server.Network;
using Server;

namespace Server.ME.Items.Testing
{
	public class DummyResource : Item
	{
		[Constructable]
		public DummyResource() : base ( 2117 )
		{
            this.ManufactureID = 50002;
			this.Name = "DummyResource";
		}

        public DummyResource( Serial s ) 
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
