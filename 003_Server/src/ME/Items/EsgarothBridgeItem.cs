/*
 * Animates the bridge in three timed steps, each changing the graphic and position, then hands
 * control back to its EsgarothBridge. m_Level runs from 0 (closed) to 3 (open). The constructor
 * starts a timer that counts up, while ShutDown sets level 3 and starts one that counts down. When
 * the timer can step no further it stops and calls TimerFinish, which reports Opened at level 3 or
 * Closed at level 0.
 */
using System;
using Server;
using Server.Mobiles;
using Server.Items;
using Server.Network;
using Server.Multis;

namespace Server.ME.Items
{
	public class EsgarothBridgeItem : Item //Soll die Brücke bewegen
	{
		private BridgeTimer m_BridgeTimer;
		private EsgarothBridge m_BaseObj;
		private bool m_Changing = false;
		private int m_Level = 0;

		public TimeSpan ChangingInterval = TimeSpan.FromSeconds( 2.0 ); //Zeit zwischen den Stufen der Brückenbewegung

		[ Constructable ]
		public EsgarothBridgeItem( EsgarothBridge baseObj ) : base( 10990 )
		{
			this.m_BaseObj = baseObj;
			Movable = false;
			this.Start();
		}

		public EsgarothBridgeItem( Serial serial ) : base( serial )
		{
		}

		public void Start()
		{
			if(!this.m_Changing)
			{
				this.m_BridgeTimer = new BridgeTimer( this );
				m_BridgeTimer.Start();
			}
		}

		public void ShutDown()
		{
			if(!this.m_Changing)
			{
				// Starting from level 3 makes the new timer count down.
				this.m_Level = 3;
				this.m_Changing = true;
				this.m_BridgeTimer = new BridgeTimer( this );
				m_BridgeTimer.Start();
			}
		}

		public void TimerFinish()
		{
			this.m_Changing = false;
			this.m_BridgeTimer = null;

			if(this.m_Level == 3)
			{
				this.m_BaseObj.Opened();
			}
			else if(this.m_Level == 0)
			{
				this.m_BaseObj.Closed();
			}
		}

		public override void Serialize( GenericWriter writer ) //Speichern
		{
			base.Serialize( writer );

			writer.Write( (int) 1 ); // version

			writer.Write( m_BaseObj );
			writer.Write( m_Level );
			writer.Write( m_Changing );
			// Only whether a timer was running is stored. m_Changing is set only by ShutDown, so
			// Deserialize restarts the timer as opening when m_Changing is false and as closing
			// when it is true.
			writer.Write( m_BridgeTimer != null );
		}

		public override void Deserialize( GenericReader reader ) //Wiederherstellen persistenter Daten
		{
			base.Deserialize( reader );

			int version = reader.ReadInt();
			m_BaseObj = reader.ReadItem() as EsgarothBridge;

			if( version >= 1 )
			{
				m_Level = reader.ReadInt();
				m_Changing = reader.ReadBool();

				if( reader.ReadBool() )
				{
					m_BridgeTimer = new BridgeTimer( this, !m_Changing );
					m_BridgeTimer.Start();
				}
			}
		}

		private class BridgeTimer : Timer
		{
			private bool m_Opening;
			private EsgarothBridgeItem m_Bridge;

			public BridgeTimer( EsgarothBridgeItem bridge ) : base( bridge.ChangingInterval, bridge.ChangingInterval )
			{
				if(bridge.m_Level == 0)
				{
					this.m_Opening = true;
				}
				else
				{
					this.m_Opening = false;
				}

				this.m_Bridge = bridge;

				Priority = TimerPriority.OneSecond;
			}

			public BridgeTimer( EsgarothBridgeItem bridge, bool opening ) : this( bridge )
			{
				this.m_Opening = opening;
			}

			protected override void OnTick()
			{
				// Opening trace: levels 1 and 2 lower Z by 1 each, and level 3 moves Y by -1 and Z
				// by -3, so a full run shifts Z by -5 and Y by -1. Closing undoes the same steps
				// in reverse order.
				if(this.m_Opening && (this.m_Bridge.m_Level < 3))
				{
					this.m_Bridge.m_Level++;
					this.m_Bridge.ItemID += 1;

					if(m_Bridge.m_Level == 1 || m_Bridge.m_Level == 2)
					{
						this.m_Bridge.Z -= 1;
					}
					else if(m_Bridge.m_Level == 3)
					{
						this.m_Bridge.Y -= 1;
						this.m_Bridge.Z -= 3;
					}
				}
				else if(!this.m_Opening && this.m_Bridge.m_Level > 0)
				{
					this.m_Bridge.m_Level--;
					this.m_Bridge.ItemID -= 1;

					if(m_Bridge.m_Level == 0 || m_Bridge.m_Level == 1)
					{
						this.m_Bridge.Z += 1;
					}
					else if(m_Bridge.m_Level == 2)
					{
						this.m_Bridge.Y += 1;
						this.m_Bridge.Z += 3;
					}
				}
				else
				{
					this.Stop();
					this.m_Bridge.TimerFinish();
				}
			}
		}
	}
}
