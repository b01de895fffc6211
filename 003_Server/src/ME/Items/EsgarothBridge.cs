/*
 * Acts as a hidden master stone that creates and coordinates a two-state bridge. A GameMaster
 * double-click places a trigger stone and a blocking multi at offsets from this stone.
 * Double-clicking the trigger calls TriggerClicked, which swaps the multi for a moving
 * EsgarothBridgeItem. That item reports back through Opened or Closed when its animation ends, and
 * Closed puts a fresh multi in its place. m_Opened and m_Changing together stop a second click
 * from acting while the bridge moves.
 */
using Server;
using Server.Items;
using Server.Multis;
using Server.Misc;
using Server.Targeting;
using Server.Mobiles;

namespace Server.ME.Items
{
	public class EsgarothBridge : Item
	{
		private Item m_Bridge; //Der Brückenstein
		private EsgarothBridgeTrigger m_Trigger; //Der Triggerstein der öffnet/schließt
		private bool m_Opened = false; //Wird später für Abfrage benutzt, ob die Brücke geöffnet ist oder nicht
		/// <summary>
		/// Set while the bridge item animates and cleared by Opened or Closed, so trigger clicks in
		/// between do nothing.
		/// </summary>
		private bool m_Changing = false;

		[ Constructable ]
		public EsgarothBridge() : base( 3796 ) //Item ist die Hauptklasse, Konstruktop
		{
			Visible = false;
			Movable = false;
			Name = "Doppelklick um die Brücken-Teile zu erstellen";
		}

		public EsgarothBridge( Serial serial ) : base( serial )
		{
		}

		public override void OnDelete() //Wird bei Löschung des Objektes aufgerufen
		{
			if(m_Trigger != null)
			{
				m_Trigger.Delete();
			}

			if(m_Bridge != null)
			{
				m_Bridge.Delete();
			}
		}

		public override void OnLocationChange( Point3D oldLoc ) //Wird bei Bewegung des Objektes aufgerufen
		{
		}

		public override void OnDoubleClick( Mobile from ) //Wird bei Doppelklick aufgerufen
		{
			// Runs only once: after both parts exist, later double-clicks do nothing.
			if(this.m_Trigger == null && this.m_Bridge == null && from.AccessLevel >= AccessLevel.GameMaster)
			{
				Point3D bridgeloc = this.Location;

				// Example: a stone at (100, 200, 5) puts the multi at (94, 204, 0) and the trigger
				// at (98, 208, 40).
				bridgeloc.X -= 6;
				bridgeloc.Y += 4;
				bridgeloc.Z = 0;
				Point3D triggerloc = bridgeloc;
				triggerloc.X += 4;
				triggerloc.Y += 4;
				triggerloc.Z = 40;

				this.m_Trigger = new EsgarothBridgeTrigger( this );
				this.m_Trigger.MoveToWorld(triggerloc, this.Map);

				this.m_Bridge = new EsgarothBridgeMulti( this );
				this.m_Bridge.MoveToWorld( bridgeloc, this.Map );

				this.Name = "Brücken-Master-Stein (nicht löschen)";
			}
		}

		public void TriggerClicked( Mobile m ) //Wird bei Doppelklick auf den Trigger aufgerufen
		{
			// Closing path, valid only when the bridge is open, idle and the moving item: ShutDown
			// animates it back, and Closed later rebuilds the multi.
			if(this.m_Opened && !this.m_Changing && this.m_Bridge is EsgarothBridgeItem)
			{
				((EsgarothBridgeItem)this.m_Bridge).ShutDown();
				this.m_Changing = true;
				this.m_Trigger.ItemID += 1;
				Effects.PlaySound( m_Bridge.Location, m_Bridge.Map, 0x22E );
			}
			else if(!this.m_Opened && !this.m_Changing && this.m_Bridge is EsgarothBridgeMulti)
			{
				((EsgarothBridgeMulti)this.m_Bridge).OnOpen();

				// After OnOpen has pushed objects aside, the multi is replaced by the moving item.
				// A stone at (100, 200) puts it at (97, 206, 20), and its constructor starts the
				// opening timer.
				this.m_Bridge.Delete();
				Point3D bridgeloc = this.Location;

				bridgeloc.X -= 3;
				bridgeloc.Y += 6;
				bridgeloc.Z = 20;

				this.m_Bridge = new EsgarothBridgeItem( this );
				this.m_Bridge.MoveToWorld( bridgeloc, this.Map );

				this.m_Changing = true;
				this.m_Trigger.ItemID -= 1;
				Effects.PlaySound( m_Bridge.Location, m_Bridge.Map, 0x22E );
			}
		}

		public void Opened()
		{
			this.m_Changing = false;
			this.m_Opened = true;
		}

		public void Closed()
		{
			this.m_Bridge.Delete();
			Point3D bridgeloc = this.Location;

			bridgeloc.X -= 6;
			bridgeloc.Y += 4;
			bridgeloc.Z = 0;

			this.m_Bridge = new EsgarothBridgeMulti( this );
			this.m_Bridge.MoveToWorld( bridgeloc, this.Map );
			this.m_Changing = false;
			this.m_Opened = false;
		}

		public override void Serialize( GenericWriter writer ) //Speichern
		{
			base.Serialize( writer );

			writer.Write( (int) 0 ); // version

			writer.Write( m_Bridge );
			writer.Write( m_Trigger );
			writer.Write( m_Opened );
			writer.Write( m_Changing );

		}

		public override void Deserialize( GenericReader reader ) //Wiederherstellen persistenter Daten
		{
			base.Deserialize( reader );
			int version = reader.ReadInt();
			this.m_Bridge = reader.ReadItem();
			this.m_Trigger = reader.ReadItem() as EsgarothBridgeTrigger;
			this.m_Opened = reader.ReadBool();
			this.m_Changing = reader.ReadBool();
		}
	}
}
