/*
 * A floor plate that shows its text overhead once when someone walks onto it, then goes quiet for
 * a cooldown. After the cooldown a one-shot StoryTimer makes it active again. The active flag and
 * the timer are shared: stepping on clears the flag and starts the timer, and the tick sets the
 * flag again. A command lets staff target a spot to place a plate.
 */
using System;
using Server;
using Server.Items;
using Server.Network;
using Server.ME;
using Microsoft.Win32;
using Server.Targeting;
using System.Web.Mail;

namespace Server.ME.Items
{
	public class Storyplatte : Item
	{
		private bool m_aktiv;
		private string m_text;
		[PropertyAccessFlag(AccessFlag.AccessibleForCounsi)]
		public string text
		{
			get{ return m_text; }
			set{ m_text = value; }
		}

		private int m_cooldown;
		[PropertyAccessFlag(AccessFlag.AccessibleForCounsi)]
		public int cooldown
		{
			get{ return m_cooldown;}
			// A new timer is needed because StoryTimer reads the cooldown only when it is built; a
			// pending wait starts again with the new cooldown.
			set{ 
				if (m_timer.Running) {
					m_timer.Stop();
				}
				m_cooldown = value;
				m_timer = new StoryTimer(this);
				if ( !m_aktiv )
					m_timer.Start();
			}
		}

		private StoryTimer m_timer;

		public Storyplatte( Serial serial ) : base( serial )
		{
		}
		
		[Constructable] 
		public Storyplatte() : base( 1266 )
		{
			Hue = 32;
			text = "";
			m_cooldown = 5;
			m_aktiv = true;
			// The plate starts active, so its timer is built but not started until the first step.
			m_timer = new StoryTimer( this );
		}

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );
			writer.Write( (int) 0 );

			// Hue is written again here, after the base data, and read back in Deserialize.
			writer.Write( Hue );
			writer.Write( text );
			writer.Write( m_cooldown );
			writer.Write( m_aktiv );
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );
			int version = reader.ReadInt();
			Hue = reader.ReadInt();
			text = reader.ReadString();
			m_cooldown = reader.ReadInt();
			m_aktiv = reader.ReadBool();
			// A plate saved while inactive (after it spoke) rests its cooldown again.
			m_timer = new StoryTimer( this );
			if ( !m_aktiv )
				m_timer.Start();
		}

		public override bool OnMoveOver( Mobile m )
		{
			if( m_aktiv )
			{
				m_aktiv = false;
				// The message is shown only while the plate is active, so further steps during the
				// cooldown stay silent.
				this.PublicOverheadMessage( MessageType.Regular, 0, text );
				m_timer.Start();
			}
			// The base result is returned, so the plate itself does not change whether the mobile
			// may step on it.
			return base.OnMoveOver( m );
		}
		
		public static void Storyplatte_OnCommand( CommandEventArgs e )
		{
			e.Mobile.Target = new Storyplatte_Target();
		}
		
		#region [Storyplatte_Target Class]
		private class Storyplatte_Target : Target
		{
		    public Storyplatte_Target() : base( -1, true )
		    {
		    }

		    protected override void OnTarget( Mobile from, object targ )
		    {
		        // The plate is created with its defaults: empty text, a 5-minute cooldown and
		        // active.
		        Storyplatte storyplatte = new Storyplatte(); 

		        IPoint3D p = targ as IPoint3D;

		        if ( p != null )
		        {
		            // Item targets use the top of the item and mobile targets their location, as
		            // in the spawn stone command.
		            if ( p is Item )
		                p = ((Item)p).GetWorldTop();
		            else if ( p is Mobile )
		                p = ((Mobile)p).Location;
		        }
		         
		        storyplatte.MoveToWorld( new Point3D( p ), from.Map );
		    }
		}
		#endregion
		
		#region [StoryTimer Class]
		private class StoryTimer : Timer
		{
			private Storyplatte m_Storyplatte;
			
			/// <summary>
			/// This is a one-shot timer: it fires once, cooldown minutes after Start.
			/// </summary>
			public StoryTimer( Storyplatte s ) : base( TimeSpan.FromMinutes( s.m_cooldown ) )
			{
				m_Storyplatte = s;
				Priority = TimerPriority.OneMinute;
			}
			
			protected override void OnTick()
			{
				// This only sets the flag again. The next step on the plate starts the same timer
				// object anew.
				m_Storyplatte.m_aktiv = true;
			}
		}
		#endregion
	}
}
