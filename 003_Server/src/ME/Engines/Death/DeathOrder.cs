/*
 * Abstract base for death-world tasks that holds the owning DeathHandler. Finish, Fail and Stop
 * each send a message and then tell the handler, passing deactivate through. Subclasses override
 * these methods and must call the base method so the handler is still notified.
 */
using System;
using Server.Items;
using Server.Mobiles;
using Server.Network;
using Server.ME.Gumps;

namespace Server.ME.Engines.Death
{
	public enum DeathOrderType
	{
		CollectItems
	}
	
	public abstract class DeathOrder
	{
		protected DeathHandler m_Handler;
		
		public abstract DeathOrderType Type{ get; }
		public abstract bool IsFulfilled();

		public virtual void Serialize( GenericWriter writer )
		{
			// Version number. Deserialize reads it back and discards it.
			writer.Write((int)0);
		}

		public virtual void Deserialize( GenericReader reader )
		{
			  reader.ReadInt();		
		}

		public DeathOrder( DeathHandler _handler ) 
		{  
			m_Handler = _handler;
		}

		public virtual void Start()
		{
			m_Handler.OrderStarted( this );
			// The gump reads DeathHandler.Order when it is built, so the handler call comes first.
			m_Handler.Owner.SendGump( new DeathPlayerGump( m_Handler.Owner ) );
		}

		public virtual void Finish( bool deactivate )
		{
			m_Handler.Owner.SendMessage( "Ihr habt eure Aufgabe erfolgreich ausgeführt!" );		
			m_Handler.OrderFinished( deactivate );
		}

		public virtual void Fail( bool deactivate )
		{
			m_Handler.Owner.SendMessage( "Ihr seid an eurer Aufgabe gescheitert" );	
			m_Handler.OrderFailed( deactivate );
		}

		public virtual void Stop( bool deactivate ) 
		{
			m_Handler.Owner.SendMessage( "Eure Aufgabe wurde abgebrochen!" );		
			m_Handler.OrderStopped( deactivate );
		}
		
		
		public virtual string GetStartText()
		{
			return "Ihr habt eine neue Aufgabe angenommen. Viel Glück!" ;
		}

	}
	
}
