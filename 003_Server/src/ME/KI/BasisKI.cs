using System;
using Server;
using Server.Mobiles;
using Server.ME.Engines.Quests;
using Server.ME.Mobiles;

namespace Server.ME.KI
{
	/// <summary>
	/// The values are the KI ids of the database (npc_type.kis_id, kis_override_id).
	/// </summary>
	public enum KIType
	{
		Basis = 0,
		Banker = 1,
		Friseur = 2,
		Gelehrter = 3,
		Lagerarbeiter = 4,
		Stallmeister = 5,
		Haendler = 6
	}

	public enum ActionType
	{
		Wander,
		Combat,
		Guard,
		Flee,
		Interact,
		Backoff
	}

	/// <summary>
	/// The AI of a BaseNPC: a timer that ticks every CurrentSpeedMillis and runs the action of the
	/// current state (wander around Home, fight, flee, face a customer), or for a controlled NPC
	/// its master's order. Speech, attacks and dropped items reach it through the NPC.
	/// </summary>
	public class BasisKI
	{
		#region Members

		protected KIType m_KIType;
		private BaseNPC m_Mobile;
		private ActionType m_Action;
		private KITimer m_Timer;

		#endregion

		#region Properties

		public KIType KIType
		{
			get { return m_KIType; }
		}

		public BaseNPC Mobile
		{
			get { return m_Mobile; }
		}

		public Timer Timer
		{
			get { return m_Timer; }
		}

		/// <summary>
		/// Fighting and fleeing run at the NPC's active speed, everything else at its passive speed.
		/// </summary>
		public ActionType Action
		{
			get { return m_Action; }
			set
			{
				m_Action = value;

				if ( value == ActionType.Combat || value == ActionType.Flee )
					m_Mobile.CurrentSpeedMillis = m_Mobile.ActiveSpeedMillis;
				else
					m_Mobile.CurrentSpeedMillis = m_Mobile.PassiveSpeedMillis;
			}
		}

		public virtual bool HandlesOnDragDrop
		{
			get { return false; }
		}

		#endregion

		#region Constructor / factory

		public BasisKI( BaseNPC npc )
		{
			m_Mobile = npc;
			m_KIType = KIType.Basis;
			m_Action = ActionType.Wander;
			m_Timer = new KITimer( this );

			Activate();
		}

		/// <summary>
		/// The KI for a database KI id; unknown ids get the plain BasisKI. The NPC's former KI is
		/// stopped.
		/// </summary>
		public static BasisKI GetKI( int id, BaseNPC npc )
		{
			if ( npc.KI != null )
				npc.KI.Deactivate();

			switch ( (KIType)id )
			{
				case KIType.Banker:			return new BankerKI( npc );
				case KIType.Friseur:		return new FriseurKI( npc );
				case KIType.Gelehrter:		return new GelehrterKI( npc );
				case KIType.Lagerarbeiter:	return new LagerarbeiterKI( npc );
				case KIType.Stallmeister:	return new StallmeisterKI( npc );
				case KIType.Haendler:		return new VendorKI( npc );
				default:					return new BasisKI( npc );
			}
		}

		#endregion

		#region Timer

		private class KITimer : Timer
		{
			private BasisKI m_KI;

			public KITimer( BasisKI ki ) : base( TimeSpan.FromMilliseconds( ki.Mobile.CurrentSpeedMillis ), TimeSpan.FromMilliseconds( ki.Mobile.CurrentSpeedMillis ) )
			{
				m_KI = ki;
			}

			protected override void OnTick()
			{
				m_KI.Think();
			}
		}

		public void Activate()
		{
			if ( !m_Timer.Running )
				m_Timer.Start();
		}

		public void Deactivate()
		{
			if ( m_Timer.Running )
				m_Timer.Stop();
		}

		public virtual void OnCurrentSpeedChanged()
		{
			m_Timer.Interval = TimeSpan.FromMilliseconds( m_Mobile.CurrentSpeedMillis );
		}

		/// <summary>
		/// A transfer hands the NPC to the picked mobile, which then holds it on Stay.
		/// </summary>
		public virtual void OnCurrentOrderChanged()
		{
			if ( m_Mobile.ControlOrder == NPCOrderType.Transfert && m_Mobile.ControlTarget != null )
			{
				Mobile newMaster = m_Mobile.ControlTarget;

				m_Mobile.ControlMaster = newMaster;
				newMaster.SendMessage( "{0} gehorcht nun Euch", m_Mobile.Name );
			}
		}

		/// <summary>
		/// One tick: a deleted NPC stops; a controlled one follows its order; any other runs the
		/// action of its state.
		/// </summary>
		public virtual void Think()
		{
			if ( m_Mobile.Deleted )
			{
				Deactivate();
				return;
			}

			if ( !m_Mobile.Alive || m_Mobile.IsStabled )
				return;

			m_Mobile.OnThink();

			if ( m_Mobile.Controled && m_Mobile.FightingHandler.Opponent == null )
			{
				DoOrder();
				return;
			}

			switch ( m_Action )
			{
				case ActionType.Wander:		m_Mobile.OnActionWander(); DoActionWander(); break;
				case ActionType.Combat:		m_Mobile.OnActionCombat(); DoActionCombat(); break;
				case ActionType.Guard:		m_Mobile.OnActionGuard(); break;
				case ActionType.Flee:		m_Mobile.OnActionFlee(); DoActionFlee(); break;
				case ActionType.Interact:	m_Mobile.OnActionInteract(); DoActionInteract(); break;
				case ActionType.Backoff:	m_Mobile.OnActionBackoff(); break;
			}
		}

		#endregion

		#region Actions

		/// <summary>
		/// Follow walks after the target; Stay and None stand still.
		/// </summary>
		public virtual void DoOrder()
		{
			if ( m_Mobile.ControlOrder == NPCOrderType.Follow )
			{
				Mobile target = m_Mobile.ControlTarget;

				if ( target != null && !target.Deleted && target.Map == m_Mobile.Map && !m_Mobile.InRange( target, 1 ) )
					WalkTowards( target.Location );
			}
		}

		/// <summary>
		/// An attacker makes the NPC fight; otherwise it idles now and then or takes a random step
		/// that keeps it within RangeHome of Home.
		/// </summary>
		public virtual bool DoActionWander()
		{
			if ( m_Mobile.FightingHandler.Opponent != null )
			{
				Action = ActionType.Combat;
				return true;
			}

			if ( m_Mobile.CheckIdle() )
				return true;

			Direction d = (Direction)Utility.Random( 8 );
			Point3D next = Server.Mobile.GetNextLocation( m_Mobile.Location, d );

			if ( m_Mobile.Home == Point3D.Zero || Utility.InRange( next, m_Mobile.Home, m_Mobile.RangeHome ) )
				m_Mobile.Move( d );

			return true;
		}

		/// <summary>
		/// Walks up to the opponent until it is within fighting range (the FightingHandler strikes
		/// by itself); a badly hurt NPC flees for ten seconds.
		/// </summary>
		public virtual bool DoActionCombat()
		{
			Mobile opponent = m_Mobile.FightingHandler.Opponent;

			if ( opponent == null || opponent.Deleted || !opponent.Alive || opponent.Map != m_Mobile.Map )
			{
				m_Mobile.FightingHandler.Opponent = null;
				Action = ActionType.Wander;
				return true;
			}

			if ( m_Mobile.Trefferpunkte < m_Mobile.TrefferpunkteMax / 5 )
			{
				m_Mobile.BeginFlee( TimeSpan.FromSeconds( 10.0 ) );
				Action = ActionType.Flee;
				return true;
			}

			if ( !m_Mobile.InRange( opponent, m_Mobile.FightRange ) )
				WalkTowards( opponent.Location );
			else
				m_Mobile.Direction = m_Mobile.GetDirectionTo( opponent );

			return true;
		}

		/// <summary>
		/// Runs away from the opponent for ten seconds (or the time BeginFlee set).
		/// </summary>
		public virtual bool DoActionFlee()
		{
			Mobile opponent = m_Mobile.FightingHandler.Opponent;

			if ( m_Mobile.EndFleeTime == DateTime.MinValue )
				m_Mobile.BeginFlee( TimeSpan.FromSeconds( 10.0 ) );

			if ( !m_Mobile.CheckFlee() || opponent == null )
			{
				Action = ActionType.Wander;
				return true;
			}

			WalkAway( opponent );
			return true;
		}

		/// <summary>
		/// Faces the mobile it talks to while that one stays in view.
		/// </summary>
		public virtual bool DoActionInteract()
		{
			Mobile m = m_Mobile.FocusMob;

			if ( m == null || m.Deleted || m.Map != m_Mobile.Map || !m.InRange( m_Mobile, m_Mobile.ViewRange ) )
			{
				m_Mobile.FocusMob = null;
				Action = ActionType.Wander;
			}
			else
				m_Mobile.Direction = m_Mobile.GetDirectionTo( m );

			return true;
		}

		private void WalkTowards( Point3D p )
		{
			m_Mobile.Move( m_Mobile.GetDirectionTo( p ) );
		}

		private void WalkAway( Mobile m )
		{
			m_Mobile.Move( (Direction)( ( (int)m_Mobile.GetDirectionTo( m ) + 4 ) & 0x7 ) );
		}

		#endregion

		#region Events

		/// <summary>
		/// A vendor answers the trigger words of its quest steps. The master can order a controlled
		/// NPC by name: "folge" (pick whom to follow), "bleib" (stay), "übertrag" (pick a new
		/// master).
		/// </summary>
		public virtual void OnSpeech( SpeechEventArgs e )
		{
			if ( e.Handled )
				return;

			if ( m_Mobile is MEVendor && e.Mobile is PlayerMobile && e.Mobile.InRange( m_Mobile, 4 ) && CheckQuests( (MEVendor)m_Mobile, (PlayerMobile)e.Mobile, e.Speech.ToLower() ) )
			{
				e.Handled = true;
				return;
			}

			if ( !m_Mobile.Controled || e.Mobile != m_Mobile.ControlMaster || !m_Mobile.FindMyName( e.Speech, true ) )
				return;

			string speech = e.Speech.ToLower();

			if ( speech.IndexOf( "folge" ) >= 0 )
			{
				e.Handled = true;
				m_Mobile.BeginPickTarget( e.Mobile, NPCOrderType.Follow );
			}
			else if ( speech.IndexOf( "bleib" ) >= 0 )
			{
				e.Handled = true;
				m_Mobile.ControlTarget = null;
				m_Mobile.ControlOrder = NPCOrderType.Stay;
			}
			else if ( speech.IndexOf( "übertrag" ) >= 0 )
			{
				e.Handled = true;
				m_Mobile.BeginPickTarget( e.Mobile, NPCOrderType.Transfert );
			}
		}

		/// <summary>
		/// The first quest step whose trigger is spoken runs if the player may reach it; its
		/// success moves the player on in that quest.
		/// </summary>
		private static bool CheckQuests( MEVendor vendor, PlayerMobile from, string speech )
		{
			if ( vendor.Quests == null )
				return false;

			foreach ( Quest quest in vendor.Quests )
			{
				Questbaustein step = quest.CheckForTrigger( speech );

				if ( step == null )
					continue;

				if ( !quest.CanAccess( step, from ) )
				{
					if ( step.PreviousNotFulfilledSentece != null )
						vendor.Say( step.PreviousNotFulfilledSentece );
				}
				else if ( step.Execute( vendor, from ) )
				{
					quest.Proceed( from );
				}

				return true;
			}

			return false;
		}

		public virtual bool HandlesOnSpeech( Mobile from )
		{
			return from.Player;
		}

		/// <summary>
		/// The attacker becomes the opponent of an NPC that has none; the next wander tick decides
		/// between fighting back and fleeing.
		/// </summary>
		public virtual void OnAttacked( Mobile attacker )
		{
			if ( m_Mobile.FightingHandler.Opponent == null && attacker != m_Mobile )
				m_Mobile.FightingHandler.Opponent = attacker;
		}

		public virtual bool OnDragDrop( Mobile from, Item dropped )
		{
			return false;
		}

		#endregion

		#region Serialization

		public virtual void Serialize( GenericWriter writer )
		{
			writer.Write( (int)0 ); // version

			writer.Write( (int)m_Action );
		}

		public virtual void Deserialize( GenericReader reader )
		{
			int version = reader.ReadInt();

			m_Action = (ActionType)reader.ReadInt();
		}

		#endregion
	}

	/// <summary>
	/// KI of a trading NPC: "kaufen"/"verkaufen" open the shop.
	/// </summary>
	public class VendorKI : BasisKI
	{
		public VendorKI( BaseNPC npc ) : base( npc )
		{
			m_KIType = KIType.Haendler;
		}

		public override void OnSpeech( SpeechEventArgs e )
		{
			string speech = e.Speech.ToLower();

			if ( e.Handled || !( Mobile is BaseVendor ) || !e.Mobile.InRange( Mobile, 4 ) )
			{
				base.OnSpeech( e );
			}
			else if ( speech.IndexOf( "verkaufen" ) >= 0 )
			{
				e.Handled = true;
				((BaseVendor)Mobile).VendorSell( e.Mobile );
				Mobile.FocusMob = e.Mobile;
				Action = ActionType.Interact;
			}
			else if ( speech.IndexOf( "kaufen" ) >= 0 )
			{
				e.Handled = true;
				((BaseVendor)Mobile).VendorBuy( e.Mobile );
				Mobile.FocusMob = e.Mobile;
				Action = ActionType.Interact;
			}
			else
			{
				base.OnSpeech( e );
			}
		}
	}
}
