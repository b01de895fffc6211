/*
 * Runs a death-world task in which the player collects a random amount, from 1 to 10, of
 * DeathItems in one randomly chosen colour. IsFulfilled counts the Amount of matching-hue
 * DeathItems in the backpack, including nested containers. Finish, Fail and Stop each delete every
 * DeathItem in the backpack before calling the base method. Serialize writes the base version and
 * then the colour index and amount, and Deserialize reads them back in the same order.
 */
using System;
using Server.Items;
using Server.ME.Items;
using Server.ME.Items.Death;
using Server.Mobiles;
using Server.Network;

namespace Server.ME.Engines.Death
{
	public class CollectItemsOrder : DeathOrder
	{
		private int m_ColorIndex;
		private int m_Number;

		public int ColorIndex { get{ return m_ColorIndex; } }
		public int Number { get{ return m_Number; } }

		public override DeathOrderType Type{ get { return DeathOrderType.CollectItems; } }

                public CollectItemsOrder( DeathHandler _handler ):base( _handler )
		{
        		// The index is used for both Config.DeathItemColors and
        		// Config.DeathItemColorNames, so those two arrays must stay parallel.
        		m_ColorIndex = Utility.Random( Config.DeathItemColors.Length-1 );
			m_Number = Utility.RandomMinMax( 1, 10 );
		}

		public override void Serialize( GenericWriter writer )
		{
               		base.Serialize( writer );
			writer.Write((int)m_ColorIndex );
			writer.Write((int)m_Number );
		}

		public override void Deserialize( GenericReader reader )
		{
               		base.Deserialize( reader );
               		m_ColorIndex = reader.ReadInt();
               		m_Number = reader.ReadInt();
		}

		public override bool IsFulfilled()
		{
			PlayerMobile player = m_Handler.Owner;
					
			// The second argument makes the search recurse into containers inside the backpack.
			Item[] Items = player.Backpack.FindItemsByType( typeof( DeathItem ), true );
			
			if ( Items == null || Items.Length == 0 ) 
			{
				return false;
			}

			int count = 0;
			
			for ( int i = 0; i < Items.Length; i++ ) 
			{
				// Only hue decides a match. Stack sizes add up, so with a required number of 3,
				// stacks of 2 and 1 in the right hue give 3 >= 3 and the task is fulfilled.
				if ( Items[i].Hue == Config.DeathItemColors[m_ColorIndex] )
				{
				count+=Items[i].Amount;
				}
			}
			
			return ( count >= m_Number );
		}
		

		public override string GetStartText()
		{
			return String.Format( "Eure Aufgabe ist es, {0} Todesitems mit der Farbe {1} zu sammeln. Wenn ihr die Gegenstände gesammelt habt wandert durch ein gleichfarbiges Tor. Viel Glück dabei!", m_Number, Config.DeathItemColorNames[m_ColorIndex] );
		}

		private void DeleteItems()
		{
			Item[] Items = m_Handler.Owner.Backpack.FindItemsByType( typeof( DeathItem ), true );
			// Items of every colour are deleted, not only the colour this task asked for.
			foreach ( DeathItem item in Items )
			{
				item.Delete();
			}
		}
		
		public override void Fail( bool deactivate )
		{
			DeleteItems();
			base.Fail( deactivate );
		}

		public override void Finish( bool deactivate )
		{
			DeleteItems();
			base.Finish( deactivate );		
		}

		public override void Stop( bool deactivate )
		{
			DeleteItems();
			base.Stop( deactivate );		
		}		
		}	
	}
