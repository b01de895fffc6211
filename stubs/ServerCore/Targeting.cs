// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
// A target is the cursor a mobile is asked to place; the console client answers it with /target or /cancel.
using System;
using Server.Network;

namespace Server.Targeting
{
	public enum TargetCancelType
	{
		Canceled
	}

	public delegate void TargetStateCallback( Mobile from, object targeted, object state );

	public abstract class Target
	{
		private int m_Range;
		private bool m_AllowGround;

		/// <summary>
		/// range -1: any distance.
		/// </summary>
		protected Target( int range, bool allowGround )
		{
			m_Range = range;
			m_AllowGround = allowGround;
		}

		public virtual Packet GetPacket()
		{
			return new TargetReq( this );
		}

		public void Cancel( Mobile from, TargetCancelType type )
		{
			if ( from.Target == this )
				from.ClearTarget();

			OnTargetCancel( from, type );
		}

		/// <summary>
		/// The client placed the cursor on targeted (an Item, a Mobile, a LandTarget or a StaticTarget).
		/// The target is taken from the mobile first, so that OnTarget may give it a new one.
		/// </summary>
		public void Invoke( Mobile from, object targeted )
		{
			if ( from.Target == this )
				from.ClearTarget();

			Point3D loc;

			if ( targeted is Item )
				loc = ((Item)targeted).GetWorldLocation();
			else if ( targeted is IPoint3D )
				loc = new Point3D( (IPoint3D)targeted );
			else
				loc = from.Location;

			if ( (targeted is LandTarget || targeted is StaticTarget) && !m_AllowGround )
				from.SendMessage( "Das kann nicht als Ziel gewählt werden." );
			else if ( m_Range >= 0 && !from.InRange( loc, m_Range ) )
				OnTargetOutOfRange( from, targeted );
			else
				OnTarget( from, targeted );
		}

		protected virtual void OnTarget( Mobile from, object targeted )
		{
		}

		protected virtual void OnTargetCancel( Mobile from, TargetCancelType cancelType )
		{
		}

		protected virtual void OnTargetOutOfRange( Mobile from, object targeted )
		{
			from.SendMessage( "Das ist zu weit entfernt." );
		}

	}

	/// <summary>
	/// The target of Mobile.BeginTarget: it hands the targeted object and the state to a callback.
	/// </summary>
	public class SimpleStateTarget : Target
	{
		private TargetStateCallback m_Callback;
		private object m_State;

		public SimpleStateTarget( int range, bool allowGround, TargetStateCallback callback, object state ) : base( range, allowGround )
		{
			m_Callback = callback;
			m_State = state;
		}

		protected override void OnTarget( Mobile from, object targeted )
		{
			m_Callback( from, targeted, m_State );
		}
	}
}
