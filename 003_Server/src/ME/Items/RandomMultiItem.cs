/*
 * A multi-item whose contents are rolled once, when it is created, from pairs of creation ints
 * (item id, chance out of 10000). Each item that passes its roll is built through the add
 * command's factory. It is added only if it cannot stack with one already gathered. On load the
 * object deletes itself, so it does not last past a restart.
 */
using System;
using Server;
using Server.ME;
using Server.ME.Mobiles;
using Server.ME.Commands;
using Server.ME.Items;
using Server.ME.Logging;
using Microsoft.Win32;
using System.Collections;
using System.Web.Mail;

namespace Server.ME.Items
{
	public class RandomMultiItem : MultiItem
	{
		/* Beispiel:
		 * [add me 14223 RandomMultiItem 1684 11000 0 0 0 0
		 * */
		public RandomMultiItem( string[] strings, int[] ints, float[] floats ) : base(-1) //nutzt die MEAddCommand.BaseCount
		{
			m_Items = new ArrayList();
			
			Item item = null;
			bool exists_already = false;
			// Pairs are read two at a time; a trailing odd int is ignored.
			for(int i=0; i < ints.Length -1; i+= 2)
			{
				// An id of 0 or int.MaxValue, or a chance of 0, ends the list. A chance of
				// int.MaxValue returns at once but keeps the items already gathered.
				if(ints[i] == 0 || ints[i] == int.MaxValue || ints[i+1] == 0)
					break;
				else if(ints[i+1] == int.MaxValue)
				{
					return;
				}

				// Random(10000) gives 0..9999, so a chance of c passes with probability
				// (c+1)/10000. In the example, 11000 always passes and item 1684 is always added.
				if(Utility.Random(10000) <= ints[i+1])
				{
					item = Commands.MEAddCommand.GetItem((ushort)ints[i], ItemLogType.Sonstiges);
					if(item != null)
					{
						exists_already = false;
						foreach(Item in_itms in m_Items)
						{
							// StackWith with a null mobile is used as the duplicate test. When it
							// returns true the new item is not added, and any existing item that
							// stacks with it sets the flag.
							if(in_itms.StackWith(null, item))
								exists_already = true;
						}
						
						if(!exists_already)
							m_Items.Add(item);
					}
				}
			}
		}

		public RandomMultiItem( Serial s ) : base( s )
		{
		}

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );
			writer.Write( (int) 1 ); // Version
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );
			int version = reader.ReadInt();
			// The instance is deleted right after its data is read, so saved copies never come
			// back into the world.
			Delete();
		}
	}
}
