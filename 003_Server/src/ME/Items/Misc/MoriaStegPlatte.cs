/*
 * Drags players off a walkway. Stepping on it makes a player emote, and one second later
 * MovePartTwo moves them to a fixed location, sets Ausdauer to 1 and deals 8 damage. With a
 * one-in-five chance it also deletes a random item lying directly in the backpack.
 */
using System;
using Server;
using Server.Network;
using Server.Prompts;
using Server.Items;
using Server.Targeting;
using Server.Multis;
using Server.Misc;
using System.Collections;
using Server.Mobiles;

namespace Server.ME.Items.Misc
{
	public class MoriaStegPlatte : Item
	{
		[Constructable]
		public MoriaStegPlatte() : base( 6174 )
		{
			Movable = false;
		}

		public MoriaStegPlatte( Serial serial ) : base( serial )
		{
		}
		public override bool OnMoveOver( Mobile m )
		{
			if( m is PlayerMobile )
			{
				PlayerMobile pm = (PlayerMobile)m;
				pm.Emote("wird von einer unbekannten Kreatur ins Wasser gezogen");
				// The player is passed as timer state and cast back in MovePartTwo.
				Timer.DelayCall( TimeSpan.FromSeconds( 1 ), new TimerStateCallback( MovePartTwo ), pm );
			}
			return true;
		}

		public void MovePartTwo( object obj )
		{
			PlayerMobile pm = (PlayerMobile)obj;
			pm.Location = new Point3D( 4968, 1510, 80);
			pm.SendMessage( 624, "Ihr wurdet von einer Euch unbekannten Kreatur hierher verschleppt." );
			pm.Ausdauer = 1;
			pm.Damage( 8, null );
			// The empty check runs before GetRandomItem, which could not pick an index from an
			// empty list.
			if(RmItem() && !ContIsEmpty(pm.Backpack))
			{
				GetRandomItem(pm.Backpack).Delete();
				pm.SendMessage( 624, "Als Ihr in eure Tasche blickt bemerkt ihr," +
									" dass ihr etwas verloren habt." );
			}
		}

		public bool RmItem()
		{
			// Next(0, 5) returns 0 to 4, so only the value 1 out of five yields true.
			Random r = new Random(DateTime.Now.Second);
            int num = r.Next( 0, 5 );

			if(num == 1)
				return true;
			else
				return false;
		}

		public Item GetRandomItem(Container cont)
		{
			ArrayList ar = cont.Items;
			Random r = new Random();

			// Next(0, Count) picks an index from 0 to Count-1.
			int i = r.Next( 0, ar.Count );
			return (Item)ar[i];
		}

		public bool ContIsEmpty(Container cont)
		{
			ArrayList ar = cont.Items;

			if(ar.Count == 0)
				return true;

			return false;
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
