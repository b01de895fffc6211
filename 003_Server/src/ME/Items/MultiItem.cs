/*
 * A bundle that stands for a list of items and unpacks into them. When it is put into a mobile's
 * backpack, its contents go into that backpack; when it is placed on a world map outside any
 * container, they drop onto its location. In both cases each item takes the bundle's Quality, is
 * multiplied by the bundle's Amount, and the bundle deletes itself. The contents list is not
 * saved, and every bundle read from a save deletes itself.
 */
using System;
using System.Collections;
using Server;
using Server.ME;
using Server.ME.Commands;
using Server.Mobiles;
using Server.ME.Database;
using Server.ME.Logging;
using Server.ME.Mobiles;
using Server.Items;

namespace Server.ME.Items
{
	public class MultiItem : Item
	{
		
		protected ArrayList m_Items;

        /// <summary>
        /// ints lists the manufacture IDs to create. A 0 ends the list, and Int32.MaxValue stops at
        /// once while keeping the items already made. IDs that yield no item are skipped.
        /// </summary>
        public MultiItem( string[] strings, int[] ints, float[] floats): base(-1)
		{
            m_Items = new ArrayList();
            Item item = null;
            bool alreadyin = false;
            for(int i = 0; i<ints.Length; i++)
            {
                if(ints[i] == 0)
                    break;
                if (ints[i] == Int32.MaxValue)
                    return;

                item = MEAddCommand.GetItem((ushort)ints[i], ItemLogType.Sonstiges);
                if (item != null)
                {
                    alreadyin = false;
                    // A new item that an earlier entry accepts through StackWith is not added, so
                    // a repeated ID builds on the existing entry.
                    foreach (Item it in m_Items)
                        if (it.StackWith(null, item))
                            alreadyin = true;
                    if(!alreadyin)
                        m_Items.Add(item);
                }
            }
		}
		
		public MultiItem( int id ) : base( id )
		{
		}

		public MultiItem( Serial s ) : base( s )
		{
		}

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );

			writer.Write( (int) 1 );
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );

			int version = reader.ReadInt();
            // Serialize writes only the version, so a loaded bundle has no contents and removes
            // itself.
            Delete();
		}

		public override void OnAdded(object parent)
		{
			if(parent is Backpack)
			{
				Mobile m = (parent as Backpack).Parent as Mobile;
				if (m != null)
				{
					for(int i=0;i<m_Items.Count;i++)
					{
						Item item = m_Items[i] as Item;
                        item.Quality = this.Quality;
                        // Stackable items are multiplied before they are placed: a bundle Amount
                        // of 3 holding 5 arrows gives 15.
                        if (this.Amount > 1 && item.Stackable)
                            item.Amount *= Amount;
						// If the backpack refuses the item, it lands at the bundle's location
						// instead.
						if(!m.AddToBackpack(item))
							item.MoveToWorld(Location, this.Map);
                        // A non-stackable item gets one duplicate per extra bundle, so Amount 3
                        // gives the item plus two copies.
                        if (this.Amount > 1 && !item.Stackable)
                        {
                            for (int j = 1; j < this.Amount; j++)
                                item.Dupe(1);
                        }
                    }
					Delete();
				}
			}
		}
		
		public override void OnMapChange()
		{
            // A map change to a world map, outside any container, unpacks the contents onto the
            // bundle's location.
            if (Parent != null || this.Map == Map.Internal)
                return;
            for (int i = 0; i < m_Items.Count; i++)
            {
                Item item = m_Items[i] as Item;
                item.Quality = this.Quality;
                // Here the item is placed before its amount is scaled or it is duplicated.
                item.MoveToWorld(Location, this.Map);
                if (this.Amount > 1)
                {
                    if (item.Stackable)
                        item.Amount *= Amount;
                    else
                    {
                        for (int j = 1; j < this.Amount; j++)
                            item.Dupe(1);
                    }
                }
            }
            Delete();
		}
		
	}
}
