/*
 * Blocks the way while the bridge is closed. Its only behaviour, OnOpen, runs just before the
 * master stone deletes it. It moves each non-deleted mobile and other item inside a 10 by 3 tile
 * box around it to X equal to the multi's X plus 6, leaving Y and Z unchanged.
 */
using Server;
using Server.Network;
using Server.Items;
using Server.Multis;

namespace Server.ME.Items
{
	public class EsgarothBridgeMulti : BaseMulti //Diese Brücke verhindert den Einlass,soll weg wenn Brücke ausgefahren
	{
		private EsgarothBridge m_BaseObj;

		[ Constructable ]
		public EsgarothBridgeMulti( EsgarothBridge baseObj ) : base( 0x401B )
		{
			this.m_BaseObj = baseObj;
			Movable = false;
		}

		public EsgarothBridgeMulti( Serial serial ) : base( serial ) {}

		public void OnOpen()
		{
			// Example: a multi at (94, 204) covers X 90 to 99 and Y 203 to 205, and objects found
			// there land at X 100.
			Rectangle2D bounds = new Rectangle2D(this.X - 4, this.Y - 1, 10, 3); //x länge y breite
			IPooledEnumerable eable = Map.GetObjectsInBounds(bounds);
			foreach (object o in eable)
			{
				if (o is Mobile)
				{
					Mobile m = o as Mobile;
					if(!m.Deleted)
					{
						m.X = this.X+6;
					}
				}
				else if (o is Item && o != this)
				{
					Item i = o as Item;
					if(!i.Deleted)
					{
						i.X = this.X+6;
					}
				}
			}
			eable.Free();
		}

		public override void Serialize( GenericWriter writer ) //Speichern
		{
			base.Serialize( writer );

			writer.Write( (int) 0 ); // version

			writer.Write( m_BaseObj );
		}

		public override void Deserialize( GenericReader reader ) //Wiederherstellen persistenter Daten
		{
			base.Deserialize( reader );

			int version = reader.ReadInt();
			this.m_BaseObj = reader.ReadItem() as EsgarothBridge;
		}
	}
}
