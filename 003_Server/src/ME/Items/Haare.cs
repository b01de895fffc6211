/*
 * Defines an immovable item worn on the hair layer; it is built through the generic argument
 * constructor, whose arguments it ignores, and saves only a version number after the base item
 * data.
 */
using System; 
using Server;
using Server.Mobiles;
using Server.ME;
using Server.Targeting;
using Server.Gumps;
using Server.Network;
using Server.Items;
using Server.ME.Commands;
using Server.ME.Logging;

namespace Server.ME.Items
{
	public class Haare : Item
	{
        public Haare(string[] strings, int[] ints, float[] floats) : base()
		{
			Movable = false;
			Layer = Layer.Hair;
		}
        public Haare(Serial s)
            : base(s)
        {
        }

		public override void Serialize(GenericWriter writer)
		{
			base.Serialize( writer );

			writer.Write((int)0); // Version
		}

		public override void Deserialize(GenericReader reader)
		{
			base.Deserialize( reader );		
			int version;
			version = reader.ReadInt();
			
			switch(version)
			{
				case 0: break;
			}
		}
	}
}
