/*
 * Shows the visible stone that operates the bridge by forwarding each double-click to its
 * EsgarothBridge master through TriggerClicked; the master shifts this stone's ItemID by one to
 * mark the open or closed state. It keeps only the master reference, which it saves and restores.
 */
using Server;
using Server.Network;
using Server.Items;
using Server.Multis;

namespace Server.ME.Items
{
	public class EsgarothBridgeTrigger : Item //Soll den Trigger-Stein anzeigen
	{
		private EsgarothBridge m_BaseObj;

		[ Constructable ]
		public EsgarothBridgeTrigger( EsgarothBridge baseObj ) : base( 4240 )
		{
			this.m_BaseObj = baseObj;
			Movable = false;
		}

		public EsgarothBridgeTrigger( Serial serial ) : base( serial ) {}

		public override void OnDoubleClick( Mobile m )
		{
			// Any mobile that double-clicks reaches the master, since no access level is checked
			// here.
			m_BaseObj.TriggerClicked( m );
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
