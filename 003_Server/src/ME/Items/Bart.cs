/*
 * Defines an immovable item worn on the facial hair layer; it keeps no data of its own beyond a
 * version number, which Deserialize reads back after the base item data.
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
	public class Bart : Item
	{
        public Bart(string[] strings, int[] ints, float[] floats) : base()
		{
			Movable = false;
			Layer = Layer.FacialHair;
		}
		public Bart( Serial s ) : base( s )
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
