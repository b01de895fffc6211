/*
 * Hidden swamp plate that acts on players who step on it. It can emote a configurable message and
 * drains one Ausdauer point on each step. With a one-in-ten chance it drops a random item from
 * directly in the backpack onto the plate's own location. Three seconds later MovePartTwo deletes
 * that item, but only if its location still equals the plate's.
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

namespace Server.ME.Items
{
	public class TotensumpfPlatte : Item
	{
		private bool m_ShowMsg = false;
		private string m_Msg = "ich versinke immer weiter im Schlamm!";

		[PropertyAccessFlag( AccessFlag.Editable | AccessFlag.Administrator )]
		public bool ShowMsg
		{
			get{ return m_ShowMsg; }
			set{ m_ShowMsg = value; }
		}

		[PropertyAccessFlag( AccessFlag.Editable | AccessFlag.Administrator )]
		public string Msg
		{
			get{ return m_Msg; }
			set{ m_Msg = value; }
		}

		[Constructable]
		public TotensumpfPlatte() : base( 0x181E )
		{
			Movable = false;
			Visible = false;
			Hue = 37;
		}

		public TotensumpfPlatte( Serial serial ) : base( serial )
		{
		}
		public override bool OnMoveOver( Mobile m )
		{
			if( m is PlayerMobile )
			{
				PlayerMobile pm = (PlayerMobile)m;
				if( m_ShowMsg == true )
					{
						pm.Emote( m_Msg );
					}
				// The empty check runs first, since GetRandomItem cannot pick from an empty list.
				if(RmItem() && !ContIsEmpty(pm.Backpack))
				{
					Item _Item = GetRandomItem(pm.Backpack);
					_Item.MoveToWorld(this.Location);
					pm.Emote("Ich habe einen Gegenstand verloren und dieser versinkt langsam im Morast");
					Timer.DelayCall( TimeSpan.FromSeconds( 3 ), new TimerStateCallback( MovePartTwo ), _Item );
				}
				// Applied on every player step, whether or not an item was lost.
				pm.Ausdauer -= 1;
			}
			return true;
		}

		public void MovePartTwo( object obj )
		{
			Item _Item = (Item)obj;

			// An item moved anywhere else in the meantime is kept.
			if(_Item.Location == this.Location)
				_Item.Delete();
		}

		public bool RmItem()
		{
			Random r = new Random(DateTime.Now.Second);
            // Next(0, 10) returns 0 to 9, so only the value 1 out of ten triggers a loss.
            int num = r.Next( 0, 10 );

			if(num == 1)
				return true;
			else
				return false;
		}

		public Item GetRandomItem(Container cont)
		{
			ArrayList ar = cont.Items;
			Random r = new Random();

			// The index ranges from 0 to Count-1.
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
