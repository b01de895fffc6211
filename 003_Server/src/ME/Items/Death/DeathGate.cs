/*
 * Immovable gate tinted in one of the death colours. A player stepping on it completes their
 * CollectItemsOrder only if the order is fulfilled and its colour's hue equals the gate's hue.
 * Otherwise a message is sent, and an unfinished task also reopens the task gump.
 */
using Server;
using Server.Items;
using Server.ME.Engines.Death;
using Server.Network;
using Server.Mobiles;

namespace Server.ME.Items.Death
{
	public class DeathGate : Item
	{
		[Constructable]
		public DeathGate( int colorIndex ): base( 0xF6C )
		{
			Hue = Config.DeathItemColors[colorIndex];
			Movable = false;
		}

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );
			
			// Gates are deleted when loaded, so none survive a restart.
			Delete();
		}

		public DeathGate( Serial s ): base( s )
		{
		}

		public override bool OnMoveOver( Mobile m )
		{
			PlayerMobile player = m as PlayerMobile;

			if ( player == null )
				return false;
			
			if ( player.DeathHandler.Order != null && player.DeathHandler.Order is CollectItemsOrder )
			{
				if ( player.DeathHandler.Order.IsFulfilled() )
				{
					// Comparison is by hue, so any colour index with the same hue matches this
					// gate.
					if ( Config.DeathItemColors[(player.DeathHandler.Order as CollectItemsOrder).ColorIndex ] == Hue )
					{
						// Finish also deletes all collected DeathItems from the backpack.
						player.DeathHandler.Order.Finish( true );
						return true;
					}
					else
					{
						player.SendMessage( "Dies ist das falsche Tor für Euch" );
						return false;
						
					}
				}
				else
				{
					player.SendMessage( "Eure Aufgabe ist nocht nicht erledigt" );
					// Reopens the task gump so the player sees what is still missing.
					player.SendGump( new Gumps.DeathPlayerGump( player ) );
					return false;
				}

			}
			else		
			{
				player.SendMessage( "Ihr habt keine Aufgabe angenommen, die euch durch dieses Tor führt" );
				return false;
			}
		}
		
	}
}
