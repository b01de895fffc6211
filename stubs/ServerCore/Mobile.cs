// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
using System;
using System.Collections;
using Server.Accounting;
using Server.Gumps;
using Server.Items;
using Server.ME.Engines.Fighting;
using Server.ME.Items;
using Server.ME.Mobiles;
using Server.Network;
using Server.Prompts;
using Server.Targeting;

namespace Server
{
	/// <summary>
	/// A modifier of one skill: relative ones add their value to the base, absolute ones replace it.
	/// </summary>
	public class SkillMod
	{
		private SkillName m_Skill;
		private bool m_Relative;
		private int m_Value;

		public SkillMod( SkillName skill, bool relative, int value )
		{
			m_Skill = skill;
			m_Relative = relative;
			m_Value = value;
		}

		public SkillName Skill{ get{ return m_Skill; } set{ m_Skill = value; } }
		public bool Relative{ get{ return m_Relative; } set{ m_Relative = value; } }
		public int Value{ get{ return m_Value; } set{ m_Value = value; } }

		/// <summary>
		/// A mod whose condition no longer holds is removed by Mobile.ValidateSkillMods.
		/// </summary>
		public virtual bool CheckCondition()
		{
			return true;
		}
	}

	/// <summary>
	/// A character or creature of the world. The shard's additions (the six stats, Trefferpunkte and Ausdauer,
	/// hunger, languages, the fighting handler, weapon and shield) live here beside the engine's members.
	/// What the mobile's client is shown goes to its NetState, one line each.
	/// </summary>
	public class Mobile : IEntity
	{
		#region Statics
		public static int BodyWeight = 14;
		public static bool DisableDismountInWarmode;
		public static bool DisableHiddenSelfClick = true;
		public static bool RetainPackLocsOnDeath;
		public static CreateCorpseHandler CreateCorpseHandler;
		public static Kriegsgeraet DefaultWeapon;

		private static readonly TimeSpan RegenDelay = TimeSpan.FromSeconds( 5.0 );
		#endregion

		#region Fields
		private Serial m_Serial;
		private bool m_Deleted;
		private string m_Name;
		private string m_Title;
		private string m_Profile;
		private string m_Language = "DEU";
		private bool m_Female;
		private int m_Hue;
		private int m_HueMod = -1;
		private Body m_Body = 0x190;
		private int m_NameHue = -1;
		private int m_SpeechHue = 0x3B2;
		private int m_EmoteHue = 0x22;
		private int m_WhisperHue = 0x3B2;
		private int m_YellHue = 0x3B2;
		private int m_BaseSoundID = -1;
		private AccessLevel m_AccessLevel;
		private ulong m_AccessFlags;
		private Account m_Account;
		private bool m_Player;
		private NetState m_NetState;

		private Map m_Map = Map.Internal;
		private Point3D m_Location;
		private Region m_Region;
		private Point3D m_LogoutLocation;
		private Map m_LogoutMap;
		private Direction m_Direction;

		private bool m_Warmode;
		private bool m_Hidden;
		private bool m_Frozen;
		private bool m_CantWalk;
		private bool m_CanSwim;
		protected Timer m_FrozenTimer;
		private int m_LightLevel;

		private ArrayList m_Items = new ArrayList();
		private ArrayList m_Stabled = new ArrayList();
		private ArrayList m_SkillMods = new ArrayList();
		private Skills m_Skills;
		private DateTime m_NextSkillTime;
		private Item m_Holding;
		private Container m_Corpse;
		private Target m_Target;
		private Prompt m_Prompt;
		private MobileDelta m_DeltaFlags;

		private int m_OrigKlugheit, m_OrigIntuition, m_OrigFingerfertigkeit, m_OrigGewandtheit, m_OrigKonstitution, m_OrigKoerperkraft;
		private short m_Trefferpunkte;
		private short m_Ausdauer;
		private int m_Hunger;
		private int m_KnownLanguages;
		private int m_AnimationWidth;
		private int m_AnimationHeight;
		private int m_MovementWalkingDelay = 400;
		private int m_MovementRunningDelay = 200;
		private int m_MovementOrigWalkingDelay = 400;
		private int m_MovementOrigRunningDelay = 200;
		private FightingHandler m_FightingHandler;
		private Timer m_RegenTimer;
		private ArrayList m_Trades = new ArrayList();
		#endregion

		#region Constructors
		public Mobile()
		{
			m_Serial = Serial.NewMobile;
			m_Skills = new Skills( this );
			m_FightingHandler = new FightingHandler( this );
			m_Region = m_Map.DefaultRegion;
			World.AddMobile( this );
		}

		/// <summary>
		/// The load path: World.Load registers the mobile and then calls Deserialize.
		/// </summary>
		public Mobile( Serial serial )
		{
			m_Serial = serial;
			m_Skills = new Skills( this );
			m_FightingHandler = new FightingHandler( this );
			m_Region = m_Map.DefaultRegion;
		}
		#endregion

		#region Identity and appearance
		public Serial Serial{ get{ return m_Serial; } }
		public bool Deleted{ get{ return m_Deleted; } }

		public string Name{ get{ return m_Name; } set{ if ( m_Name != value ) { m_Name = value; Delta( MobileDelta.Name ); } } }
		public string Title{ get{ return m_Title; } set{ m_Title = value; } }
		public string Profile{ get{ return m_Profile; } set{ m_Profile = value; } }
		public string Language{ get{ return m_Language; } set{ m_Language = value; } }
		public bool Female{ get{ return m_Female; } set{ m_Female = value; } }

		public virtual int Hue{ get{ return m_Hue; } set{ if ( m_Hue != value ) { m_Hue = value; Delta( MobileDelta.Hue ); } } }
		public virtual int HueMod{ get{ return m_HueMod; } set{ if ( m_HueMod != value ) { m_HueMod = value; Delta( MobileDelta.Hue ); } } }
		public Body Body{ get{ return m_Body; } set{ if ( m_Body != value ) { m_Body = value; Delta( MobileDelta.Body ); } } }

		/// <summary>
		/// -1 means no own colour: names show in the common name colour.
		/// </summary>
		public int NameHue{ get{ return m_NameHue != -1 ? m_NameHue : 0x58; } set{ m_NameHue = value; } }
		public int SpeechHue{ get{ return m_SpeechHue; } set{ m_SpeechHue = value; } }
		public int EmoteHue{ get{ return m_EmoteHue; } set{ m_EmoteHue = value; } }
		public int WhisperHue{ get{ return m_WhisperHue; } set{ m_WhisperHue = value; } }
		public int YellHue{ get{ return m_YellHue; } set{ m_YellHue = value; } }
		public int BaseSoundID{ get{ return m_BaseSoundID; } set{ m_BaseSoundID = value; } }

		/// <summary>
		/// The sound set of a body starts at BaseSoundID: the idle sound first, the death sound last.
		/// </summary>
		public virtual int GetIdleSound()
		{
			return m_BaseSoundID < 0 ? -1 : m_BaseSoundID;
		}

		public virtual int GetDeathSound()
		{
			return m_BaseSoundID < 0 ? -1 : m_BaseSoundID + 4;
		}

		public virtual bool CanBeRenamedBy( Mobile from )
		{
			return from.AccessLevel >= AccessLevel.GameMaster && from.AccessLevel > m_AccessLevel;
		}

		public override string ToString()
		{
			return String.Format( "{0} \"{1}\"", m_Serial, m_Name );
		}
		#endregion

		#region Account, access and client
		public Account Account
		{
			get{ return m_Account; }
			set
			{
				m_Account = value;
				if ( value != null )
					m_Player = true;
			}
		}

		public bool Player{ get{ return m_Player; } set{ m_Player = value; } }

		public AccessLevel AccessLevel
		{
			get{ return m_AccessLevel; }
			set
			{
				AccessLevel oldValue = m_AccessLevel;

				if ( oldValue != value )
				{
					m_AccessLevel = value;
					OnAccessLevelChanged( oldValue );
				}
			}
		}

		public ulong AccessFlags{ get{ return m_AccessFlags; } set{ m_AccessFlags = value; } }

		public virtual void OnAccessLevelChanged( AccessLevel oldLevel )
		{
		}

		/// <summary>
		/// The client playing this mobile. The console client (NetState.Play and Logout) raises the login and logout
		/// events and moves the mobile into and out of the world.
		/// </summary>
		public NetState NetState
		{
			get{ return m_NetState; }
			set
			{
				if ( m_NetState != value )
				{
					m_NetState = value;
					OnNetStateChanged();
				}
			}
		}

		public virtual void OnNetStateChanged()
		{
		}

		/// <summary>
		/// The secure trades the mobile takes part in.
		/// </summary>
		public ArrayList Trades{ get{ return m_Trades; } }
		public bool HasTrade{ get{ return m_Trades.Count > 0; } }
		#endregion

		#region Place in the world
		public Map Map
		{
			get{ return m_Map; }
			set
			{
				if ( m_Map == value )
					return;

				Map oldMap = m_Map;
				m_Map = value;
				UpdateRegion();
				OnMapChange( oldMap );
				// a mobile that comes into the world (a new or logged-in character) regains what it lacks
				CheckRegeneration();
			}
		}

		public Point3D Location{ get{ return m_Location; } set{ SetLocation( value, true ); } }
		public int X{ get{ return m_Location.X; } set{ Location = new Point3D( value, m_Location.Y, m_Location.Z ); } }
		public int Y{ get{ return m_Location.Y; } set{ Location = new Point3D( m_Location.X, value, m_Location.Z ); } }
		public int Z{ get{ return m_Location.Z; } set{ Location = new Point3D( m_Location.X, m_Location.Y, value ); } }
		public Region Region{ get{ return m_Region; } }
		public Point3D LogoutLocation{ get{ return m_LogoutLocation; } set{ m_LogoutLocation = value; } }
		public Map LogoutMap{ get{ return m_LogoutMap; } set{ m_LogoutMap = value; } }

		public Direction Direction{ get{ return m_Direction; } set{ if ( m_Direction != value ) { m_Direction = value; Delta( MobileDelta.Direction ); } } }

		public void SetDirection( Direction dir )
		{
			m_Direction = dir;
		}

		public virtual void SetLocation( Point3D newLocation, bool isTeleport )
		{
			Point3D oldLocation = m_Location;

			if ( oldLocation == newLocation )
				return;

			m_Location = newLocation;
			UpdateRegion();
			OnLocationChange( oldLocation );
		}

		public void MoveToWorld( Point3D newLocation, Map map )
		{
			if ( m_Deleted )
				return;

			Point3D oldLocation = m_Location;
			Map oldMap = m_Map;
			m_Location = newLocation;
			Map = map;
			UpdateRegion();

			if ( oldLocation != newLocation || oldMap != map )
				OnLocationChange( oldLocation );
		}

		/// <summary>
		/// Takes the mobile out of the world (to Map.Internal), keeping where it was as its logout place.
		/// </summary>
		public void Internalize()
		{
			if ( m_Map != null && m_Map != Map.Internal )
			{
				m_LogoutLocation = m_Location;
				m_LogoutMap = m_Map;
			}

			Map = Map.Internal;
		}

		/// <summary>
		/// Puts the region that holds the mobile's place into Region.
		/// </summary>
		public void UpdateRegion()
		{
			m_Region = Region.Find( m_Location, m_Map );
		}

		protected virtual void OnLocationChange( Point3D oldLocation )
		{
		}

		protected virtual void OnMapChange( Map oldMap )
		{
		}

		/// <summary>
		/// One step in direction d, facing it, onto the ground of the next tile: the movement event and the mobiles and
		/// items on the new tile may block it.
		/// </summary>
		public virtual bool Move( Direction d )
		{
			if ( m_Deleted || m_Frozen || m_CantWalk || m_Map == null || m_Map == Map.Internal )
				return false;

			Point3D newLocation = GetNextLocation( m_Location, d );
			// The stub moves onto the map's average ground height and tests no land, statics or
			// items for blocking. Only the movement event and OnMoveOver below can stop the step.
			// RunUO's movement code also checks whether the mobile fits on the next tile and finds
			// the new Z from it.
			newLocation.Z = m_Map.GetAverageZ( newLocation.X, newLocation.Y );

			MovementEventArgs e = new MovementEventArgs( this, d );
			EventSink.InvokeMovement( e );

			if ( e.Blocked )
				return false;

			Point3D oldLocation = m_Location;
			Map oldMap = m_Map;

			foreach ( object o in m_Map.GetObjectsInBounds( new Rectangle2D( newLocation.X, newLocation.Y, 1, 1 ) ) )
			{
				if ( o is Mobile && o != this && !((Mobile)o).OnMoveOver( this ) )
					return false;
				if ( o is Item && !((Item)o).OnMoveOver( this ) )
					return false;
			}

			// what it stepped onto (a gate) has put the mobile elsewhere: it stays there
			if ( m_Location != oldLocation || m_Map != oldMap )
				return true;

			if ( !OnMove( d ) )
				return false;

			Direction = d;
			SetLocation( newLocation, false );
			return true;
		}

		/// <summary>
		/// The place one step from p in direction d (the running bit does not count).
		/// </summary>
		public static Point3D GetNextLocation( Point3D p, Direction d )
		{
			int x = p.X, y = p.Y;

			switch ( d & Direction.Mask )
			{
				case Direction.North: --y; break;
				case Direction.Right: ++x; --y; break;
				case Direction.East: ++x; break;
				case Direction.Down: ++x; ++y; break;
				case Direction.South: ++y; break;
				case Direction.Left: --x; ++y; break;
				case Direction.West: --x; break;
				case Direction.Up: --x; --y; break;
			}

			return new Point3D( x, y, p.Z );
		}

		protected virtual bool OnMove( Direction d )
		{
			return true;
		}

		/// <summary>
		/// Whether m may walk through this mobile: staff, the dead and the hidden do not block.
		/// </summary>
		public virtual bool OnMoveOver( Mobile m )
		{
			return m.AccessLevel > AccessLevel.Player || !m.Alive || !Alive || m_Hidden;
		}

		public bool CantWalk{ get{ return m_CantWalk; } set{ m_CantWalk = value; } }
		public bool CanSwim{ get{ return m_CanSwim; } set{ m_CanSwim = value; } }

		public int MovementWalkingDelay{ get{ return m_MovementWalkingDelay; } set{ m_MovementWalkingDelay = value; } }
		public int MovementRunningDelay{ get{ return m_MovementRunningDelay; } set{ m_MovementRunningDelay = value; } }
		public int MovementOrigWalkingDelay{ get{ return m_MovementOrigWalkingDelay; } set{ m_MovementOrigWalkingDelay = value; } }
		public int MovementOrigRunningDelay{ get{ return m_MovementOrigRunningDelay; } set{ m_MovementOrigRunningDelay = value; } }

		public void RestoreOriginalMovementDelay()
		{
			m_MovementWalkingDelay = m_MovementOrigWalkingDelay;
			m_MovementRunningDelay = m_MovementOrigRunningDelay;
		}
		#endregion

		#region Distances and sight
		public bool InRange( IPoint2D p, int range )
		{
			return p.X >= m_Location.X - range && p.X <= m_Location.X + range && p.Y >= m_Location.Y - range && p.Y <= m_Location.Y + range;
		}

		/// <summary>
		/// In range on the ground and at most zRange up or down.
		/// </summary>
		public bool InRange( Point3D p, int range, int zRange )
		{
			return InRange( p, range ) && Math.Abs( p.Z - m_Location.Z ) <= zRange;
		}

		public double GetDistanceToSqrt( IPoint2D p )
		{
			int xDelta = m_Location.X - p.X;
			int yDelta = m_Location.Y - p.Y;

			return Math.Sqrt( ( xDelta * xDelta ) + ( yDelta * yDelta ) );
		}

		public Direction GetDirectionTo( IPoint2D p )
		{
			return Utility.GetDirection( this, p );
		}

		public virtual bool CanSee( Mobile m )
		{
			if ( m == this )
				return true;

			// This stub checks only deletion, map and hiding. RunUO's CanSee also returns false
			// when either mobile is on the internal map. It also hides a dead mobile from a living
			// one unless the viewer is staff or the dead one is in war mode.
			return m != null && !m.m_Deleted && !m_Deleted && m.m_Map == m_Map && ( !m.m_Hidden || m_AccessLevel > m.AccessLevel );
		}

		public virtual bool CanSee( Item item )
		{
			return item != null && !item.Deleted && !m_Deleted;
		}

		public bool CanSee( object o )
		{
			if ( o is Mobile )
				return CanSee( (Mobile)o );
			if ( o is Item )
				return CanSee( (Item)o );
			return true;
		}

		/// <summary>
		/// There are no map files, so nothing stands in the way: everything on the same map is in sight.
		/// </summary>
		public bool InLOS( object target )
		{
			// RunUO traces a line of sight through the map's land and statics. This stub compares
			// only maps, and for a target that is neither mobile nor item it gives true whenever
			// the mobile has a map.
			if ( target is Mobile )
				return ((Mobile)target).m_Map == m_Map;
			if ( target is Item )
				return ((Item)target).Map == m_Map;
			return m_Map != null;
		}

		public IPooledEnumerable GetMobilesInRange( int range )
		{
			return ( m_Map == null ? Map.Internal : m_Map ).GetMobilesInRange( m_Location, range );
		}
		#endregion

		#region States
		public bool Warmode{ get{ return m_Warmode; } set{ m_Warmode = value; } }

		public bool Hidden
		{
			get{ return m_Hidden; }
			set
			{
				if ( m_Hidden != value )
				{
					m_Hidden = value;
					Delta( MobileDelta.Flags );
				}
			}
		}

		public bool Frozen
		{
			get{ return m_Frozen; }
			set
			{
				m_Frozen = value;

				if ( !value && m_FrozenTimer != null )
				{
					m_FrozenTimer.Stop();
					m_FrozenTimer = null;
				}
			}
		}

		public int LightLevel{ get{ return m_LightLevel; } set{ m_LightLevel = value; } }

		public virtual void RevealingAction()
		{
			if ( m_Hidden && m_AccessLevel == AccessLevel.Player )
				Hidden = false;
		}

		/// <summary>
		/// The stand-in has no spells or meditation that a skill use could interrupt.
		/// </summary>
		public virtual void DisruptiveAction()
		{
		}

		public virtual void Delta( MobileDelta flag )
		{
			m_DeltaFlags |= flag;
		}

		/// <summary>
		/// The clients are sent nothing for changed attributes; the pending changes are dropped.
		/// </summary>
		public void ProcessDelta()
		{
			// RunUO turns each pending flag into update packets for the clients that see the
			// mobile, such as name, hue, body or hits. This stub sends nothing, so setters that
			// call Delta only mark flags that are cleared here.
			m_DeltaFlags = MobileDelta.None;
		}

		public static void ProcessDeltaQueue()
		{
			foreach ( Mobile m in World.Mobiles.Values )
				m.ProcessDelta();
		}

		/// <summary>
		/// There are no stat mods; the timed skill mods are checked instead.
		/// </summary>
		public void CheckStatTimers()
		{
			ValidateSkillMods();
		}
		#endregion

		#region Light
		public virtual void CheckLightLevels( bool forceResend )
		{
			if ( m_NetState == null )
				return;

			int global, personal;
			ComputeLightLevels( out global, out personal );

			m_NetState.Send( GlobalLightLevel.Instantiate( global ) );
			m_NetState.Send( new PersonalLightLevel( this, personal ) );
		}

		public virtual void ComputeLightLevels( out int global, out int personal )
		{
			global = Server.Misc.LightCycle.ComputeLevelFor( this );
			personal = m_LightLevel;
		}
		#endregion

		#region Stats and vitals (shard)
		public int OrigKlugheit{ get{ return m_OrigKlugheit; } set{ SetOrigStat( StatType.KL, ref m_OrigKlugheit, value ); } }
		public int OrigIntuition{ get{ return m_OrigIntuition; } set{ SetOrigStat( StatType.IN, ref m_OrigIntuition, value ); } }
		public int OrigFingerfertigkeit{ get{ return m_OrigFingerfertigkeit; } set{ SetOrigStat( StatType.FF, ref m_OrigFingerfertigkeit, value ); } }
		public int OrigGewandtheit{ get{ return m_OrigGewandtheit; } set{ SetOrigStat( StatType.GE, ref m_OrigGewandtheit, value ); } }
		public int OrigKonstitution{ get{ return m_OrigKonstitution; } set{ SetOrigStat( StatType.KO, ref m_OrigKonstitution, value ); } }
		public int OrigKoerperkraft{ get{ return m_OrigKoerperkraft; } set{ SetOrigStat( StatType.KK, ref m_OrigKoerperkraft, value ); } }

		/// <summary>
		/// There are no stat mods, so the effective stats are the original ones.
		/// </summary>
		public int Klugheit{ get{ return m_OrigKlugheit; } }
		public int Intuition{ get{ return m_OrigIntuition; } }
		public int Fingerfertigkeit{ get{ return m_OrigFingerfertigkeit; } }
		public int Gewandtheit{ get{ return m_OrigGewandtheit; } }
		public int Konstitution{ get{ return m_OrigKonstitution; } }
		public int Koerperkraft{ get{ return m_OrigKoerperkraft; } }

		private void SetOrigStat( StatType stat, ref int field, int value )
		{
			int oldValue = field;

			if ( oldValue == value )
				return;

			field = value;
			Delta( MobileDelta.Stat );
			OnOrigStatChange( stat, oldValue );
		}

		public virtual void OnOrigStatChange( StatType stat, int oldValue )
		{
		}

		/// <summary>
		/// The maxima follow from Konstitution (Trefferpunkte) and Gewandtheit (Ausdauer).
		/// </summary>
		public virtual short TrefferpunkteMax{ get{ return (short)Math.Max( 1, Konstitution ); } }
		public virtual short AusdauerMax{ get{ return (short)Math.Max( 1, Gewandtheit ); } }

		public virtual short Trefferpunkte
		{
			get{ return m_Trefferpunkte; }
			set
			{
				if ( value < 0 )
					value = 0;
				else if ( value > TrefferpunkteMax )
					value = TrefferpunkteMax;

				if ( m_Trefferpunkte != value )
				{
					m_Trefferpunkte = value;
					Delta( MobileDelta.Trefferpunkte );
					CheckRegeneration();
				}
			}
		}

		public virtual short Ausdauer
		{
			get{ return m_Ausdauer; }
			set
			{
				if ( value < 0 )
					value = 0;
				else if ( value > AusdauerMax )
					value = AusdauerMax;

				if ( m_Ausdauer != value )
				{
					m_Ausdauer = value;
					Delta( MobileDelta.Ausdauer );
					CheckRegeneration();
				}
			}
		}

		public virtual bool CanRegenTrefferpunkte{ get{ return false; } }
		public virtual bool CanRegenAusdauer{ get{ return false; } }

		/// <summary>
		/// Regeneration: while a vital is below its maximum and the mobile may regenerate it, it rises by one
		/// every few seconds.
		/// </summary>
		private void CheckRegeneration()
		{
			bool needed = ( CanRegenTrefferpunkte && m_Trefferpunkte < TrefferpunkteMax ) || ( CanRegenAusdauer && m_Ausdauer < AusdauerMax );

			if ( needed && !m_Deleted && ( m_RegenTimer == null || !m_RegenTimer.Running ) )
				m_RegenTimer = Timer.DelayCall( RegenDelay, RegenDelay, new TimerCallback( Regenerate ) );
			else if ( !needed && m_RegenTimer != null )
				m_RegenTimer.Stop();
		}

		private void Regenerate()
		{
			if ( m_Deleted || !Alive )
			{
				m_RegenTimer.Stop();
				return;
			}

			if ( CanRegenTrefferpunkte && m_Trefferpunkte < TrefferpunkteMax )
				Trefferpunkte = (short)( Trefferpunkte + 1 );

			if ( CanRegenAusdauer && m_Ausdauer < AusdauerMax )
				Ausdauer = (short)( Ausdauer + 1 );

			CheckRegeneration();
		}

		public int Hunger{ get{ return m_Hunger; } set{ m_Hunger = value; } }
		public virtual bool BekommtHunger{ get{ return false; } }
		public int KnownLanguages{ get{ return m_KnownLanguages; } set{ m_KnownLanguages = value; } }

		public int AnimationWidth{ get{ return m_AnimationWidth; } set{ m_AnimationWidth = value; Delta( MobileDelta.AnimationSize ); } }
		public int AnimationHeight{ get{ return m_AnimationHeight; } set{ m_AnimationHeight = value; Delta( MobileDelta.AnimationSize ); } }
		#endregion

		#region Skills
		public Skills Skills{ get{ return m_Skills; } }
		public ArrayList SkillMods{ get{ return m_SkillMods; } }
		public DateTime NextSkillTime{ get{ return m_NextSkillTime; } set{ m_NextSkillTime = value; } }

		public void ValidateSkillMods()
		{
			for ( int i = m_SkillMods.Count - 1; i >= 0; --i )
			{
				if ( !((SkillMod)m_SkillMods[i]).CheckCondition() )
					m_SkillMods.RemoveAt( i );
			}
		}

		public virtual bool AllowSkillUse( SkillName skill )
		{
			return Alive;
		}

		public bool UseSkill( SkillName name )
		{
			return Skills.UseSkill( this, name );
		}

		public virtual void SendSkillMessage()
		{
			SendMessage( "Ihr müsst einen Moment warten, bevor ihr eine weitere Fertigkeit benutzen könnt." );
		}
		#endregion

		#region Items
		public ArrayList Items{ get{ return m_Items; } }
		public ArrayList Stabled{ get{ return m_Stabled; } }
		public Item Holding{ get{ return m_Holding; } set{ m_Holding = value; } }
		public Container Corpse{ get{ return m_Corpse; } set{ m_Corpse = value; } }

		/// <summary>
		/// Tells clients that the mobile is gone from their view.
		/// </summary>
		public Packet RemovePacket{ get{ return new RemoveEntity( this ); } }

		public Item FindItemOnLayer( Layer layer )
		{
			foreach ( Item item in m_Items )
			{
				if ( !item.Deleted && item.Layer == layer )
					return item;
			}

			return null;
		}

		public Container Backpack{ get{ return FindItemOnLayer( Layer.Backpack ) as Container; } }
		public Item Hair{ get{ return FindItemOnLayer( Layer.Hair ); } }
		public Item Beard{ get{ return FindItemOnLayer( Layer.FacialHair ); } }

		/// <summary>
		/// The ridden NPC, whose mount item sits on the Mount layer.
		/// </summary>
		public BaseNPC Mount
		{
			get
			{
				MountItem item = FindItemOnLayer( Layer.Mount ) as MountItem;
				return item == null ? null : item.Mount;
			}
		}

		public bool Mounted{ get{ return Mount != null; } }

		/// <summary>
		/// Makes the item part of this mobile (equipped): it leaves its former parent or the world. Items record
		/// their parent themselves when they are saved and put themselves back on load.
		/// </summary>
		public void AddItem( Item item )
		{
			if ( item == null || item.Deleted || item.Parent == this || !item.RemoveFromParent( false ) )
				return;

			item.Parent = this;
			m_Items.Add( item );
			item.OnAdded( this );
			OnItemAdded( item );
			Delta( MobileDelta.Weight );
		}

		public void RemoveItem( Item item )
		{
			if ( item == null || !m_Items.Contains( item ) )
				return;

			m_Items.Remove( item );
			item.Parent = null;
			item.OnRemoved( this );
			OnItemRemoved( item );
			Delta( MobileDelta.Weight );
		}

		public virtual void OnItemAdded( Item item )
		{
		}

		public virtual void OnItemRemoved( Item item )
		{
		}

		/// <summary>
		/// Called by containers of this mobile when an item was put into them.
		/// </summary>
		public virtual void OnSubItemAdded( Item item )
		{
		}

		public virtual void OnSubItemRemoved( Item item )
		{
		}

		public virtual bool CheckEquip( Item item )
		{
			foreach ( Item other in m_Items )
			{
				if ( other.CheckConflictingLayer( this, item, item.Layer ) || item.CheckConflictingLayer( this, other, other.Layer ) )
					return false;
			}

			return true;
		}

		public bool EquipItem( Item item )
		{
			if ( item == null || item.Deleted || !item.CanEquip( this ) || !CheckEquip( item ) )
				return false;

			AddItem( item );
			return true;
		}

		/// <summary>
		/// True when the item went into the backpack (joining a pile of its kind, if the pack can hold it); else it
		/// is put down at the mobile's feet.
		/// </summary>
		public bool AddToBackpack( Item item )
		{
			if ( item == null || item.Deleted )
				return false;

			Container pack = Backpack;

			if ( pack != null && pack.TryDropItem( this, item, false ) )
				return true;

			item.MoveToWorld( m_Location, m_Map );
			return false;
		}

		public void DropHolding()
		{
			Item holding = m_Holding;

			if ( holding != null )
			{
				m_Holding = null;

				if ( !holding.Deleted && holding.Parent == null && !AddToBackpack( holding ) )
					holding.MoveToWorld( m_Location, m_Map );
			}
		}

		/// <summary>
		/// The weight carried: every item with its content.
		/// </summary>
		public int TotalWeight
		{
			get
			{
				int weight = 0;

				foreach ( Item item in m_Items )
				{
					if ( item.Layer != Layer.Mount )
						weight += (int)item.PileWeight + item.TotalWeight;
				}

				return weight;
			}
		}

		/// <summary>
		/// An item dropped onto oneself goes into the backpack; dropped by one player onto another it is offered in a
		/// secure trade.
		/// </summary>
		public virtual bool OnDragDrop( Mobile from, Item dropped )
		{
			// RunUO opens a trade only when both sides are alive and the giver stands within 2
			// tiles. This stub asks only that both are players, so a trade can start at any
			// distance. An item dropped by someone else onto a non-player is refused here.
			if ( from != this && from.Player && Player )
				return SecureTrade.Offer( from, this, dropped );

			return from == this && AddToBackpack( dropped );
		}

		public virtual bool OnDroppedItemToWorld( Item item, Point3D location )
		{
			return true;
		}

		public virtual bool CheckNonlocalDrop( Mobile from, Item item, Item target )
		{
			return from == this || ( from.AccessLevel > m_AccessLevel && from.AccessLevel >= AccessLevel.GameMaster );
		}

		public virtual bool CheckTrade( Mobile to, Item item, SecureTradeContainer cont, bool message, bool checkItems, int plusItems, int plusWeight )
		{
			return true;
		}

		public DeathMoveResult GetParentMoveResultFor( Item item )
		{
			return item.OnParentDeath( this );
		}

		public DeathMoveResult GetInventoryMoveResultFor( Item item )
		{
			// The stub decides from Movable alone: movable items go to the corpse, others stay in
			// the backpack. RunUO asks the item through its OnInventoryDeath, which item classes
			// can override, so such overrides are never consulted here.
			return item.Movable ? DeathMoveResult.MoveToCorpse : DeathMoveResult.MoveToBackpack;
		}
		#endregion

		#region Fighting (shard)
		public FightingHandler FightingHandler{ get{ return m_FightingHandler; } }

		public virtual Kriegsgeraet GetDefaultWeapon()
		{
			return DefaultWeapon;
		}

		private static bool IsShield( Kriegsgeraet k )
		{
			return k.Waffengattung == Waffengattung.Kleinschilde || k.Waffengattung == Waffengattung.Rundschilde
				|| k.Waffengattung == Waffengattung.Schlangenschilde || k.Waffengattung == Waffengattung.Turmschilde;
		}

		/// <summary>
		/// The weapon in the main hand, else a two-handed weapon, else the default weapon (fists).
		/// </summary>
		public Kriegsgeraet Weapon
		{
			get
			{
				Kriegsgeraet weapon = FindItemOnLayer( Layer.FirstValid ) as Kriegsgeraet;

				if ( weapon == null )
				{
					weapon = FindItemOnLayer( Layer.TwoHanded ) as Kriegsgeraet;

					if ( weapon != null && IsShield( weapon ) )
						weapon = null;
				}

				return weapon != null ? weapon : GetDefaultWeapon();
			}
		}

		/// <summary>
		/// What parries: the shield or two-handed weapon in the other hand, else the weapon.
		/// </summary>
		public Kriegsgeraet Shield
		{
			get
			{
				Kriegsgeraet shield = FindItemOnLayer( Layer.TwoHanded ) as Kriegsgeraet;
				return shield != null ? shield : Weapon;
			}
		}

		public int GetArmorHandicapSum()
		{
			int sum = 0;

			foreach ( Item item in m_Items )
			{
				if ( item is BasisRuestung )
					sum += ((BasisRuestung)item).Handicap;
			}

			return sum;
		}

		public virtual double ArmorRating
		{
			get
			{
				double rating = 0.0;

				foreach ( Item item in m_Items )
				{
					if ( item is BasisRuestung )
						rating += ((BasisRuestung)item).ArmorValue;
				}

				return rating;
			}
		}

		public virtual void OnAttacked( Mobile attacker )
		{
		}

		public virtual bool CanBeDamaged()
		{
			return !m_Deleted && m_AccessLevel == AccessLevel.Player;
		}

		public virtual void Damage( int amount )
		{
			Damage( amount, null );
		}

		public virtual void Damage( int amount, Mobile from )
		{
			if ( amount <= 0 || !CanBeDamaged() || !Alive )
				return;

			int newHits = m_Trefferpunkte - amount;

			OnDamage( amount, from, newHits <= 0 );

			if ( newHits <= 0 )
				Kill();
			else
				Trefferpunkte = (short)newHits;
		}

		public virtual void OnDamage( int amount, Mobile from, bool willKill )
		{
		}
		#endregion

		#region Death
		/// <summary>
		/// Alive here is false only for a deleted mobile. In RunUO a player whose body is a ghost
		/// also counts as dead. So in this stub a killed player stays alive unless the shard
		/// overrides Alive, and Resurrect on it returns at once.
		/// </summary>
		public virtual bool Alive{ get{ return !m_Deleted; } }

		public virtual bool OnBeforeDeath()
		{
			return true;
		}

		/// <summary>
		/// The items that die with the mobile go to the corpse that CreateCorpseHandler makes; then OnDeath runs.
		/// </summary>
		public virtual void Kill()
		{
			if ( !CanBeDamaged() || !Alive || m_Deleted || !m_Region.OnDeath( this ) || !OnBeforeDeath() )
				return;

			if ( m_Target != null )
				m_Target.Cancel( this, TargetCancelType.Canceled );

			DropHolding();
			Warmode = false;

			ArrayList toCorpse = new ArrayList(), equipped = new ArrayList();
			Container pack = Backpack;

			foreach ( Item item in new ArrayList( m_Items ) )
			{
				if ( item != pack && GetParentMoveResultFor( item ) == DeathMoveResult.MoveToCorpse )
				{
					toCorpse.Add( item );
					equipped.Add( item );
				}
			}

			if ( pack != null )
			{
				foreach ( Item item in new ArrayList( pack.Items ) )
				{
					if ( GetInventoryMoveResultFor( item ) == DeathMoveResult.MoveToCorpse )
						toCorpse.Add( item );
				}
			}

			Container c = CreateCorpseHandler == null ? null : CreateCorpseHandler( this, toCorpse, equipped );
			m_Corpse = c;

			OnDeath( c );
		}

		/// <summary>
		/// A creature that dies is gone; a player stays (its death is the shard's business).
		/// </summary>
		public virtual void OnDeath( Container c )
		{
			// RunUO's OnDeath also plays the death sound and, for a player, sends the death status
			// and turns the body into a ghost. This stub only deletes non-players and leaves a
			// dead player's body and state as they were.
			if ( !m_Player )
				Delete();
		}

		public void Resurrect()
		{
			if ( Alive )
				return;

			Warmode = false;
			Frozen = false;

			if ( m_Trefferpunkte < 1 )
				Trefferpunkte = 1;

			OnAfterResurrect();
		}

		public virtual void OnAfterResurrect()
		{
		}
		#endregion

		#region Delete
		public void Delete()
		{
			if ( m_Deleted )
				return;

			OnDelete();

			foreach ( Item item in new ArrayList( m_Items ) )
				item.Delete();

			if ( m_RegenTimer != null )
				m_RegenTimer.Stop();

			m_Deleted = true;
			m_Target = null;
			m_Prompt = null;
			World.RemoveMobile( this );

			if ( m_NetState != null )
				m_NetState.Dispose();
		}

		public virtual void OnDelete()
		{
		}
		#endregion

		#region Sectors
		/// <summary>
		/// The stand-in has no map sectors that wake up when players come near; the NPCs' KIs run from their creation.
		/// </summary>
		public virtual void OnSectorActivate()
		{
		}

		public virtual void OnSectorDeactivate()
		{
		}
		#endregion

		#region Targets and prompts
		/// <summary>
		/// A new target replaces (and cancels) the current one; the client is sent the target.
		/// </summary>
		public Target Target
		{
			get{ return m_Target; }
			set
			{
				Target oldTarget = m_Target;

				if ( oldTarget == value )
					return;

				m_Target = null;

				if ( oldTarget != null && value != null )
					oldTarget.Cancel( this, TargetCancelType.Canceled );

				m_Target = value;

				if ( value != null && m_NetState != null )
					m_NetState.Send( value.GetPacket() );
			}
		}

		/// <summary>
		/// Takes the target away without cancelling it (it is being answered).
		/// </summary>
		public void ClearTarget()
		{
			m_Target = null;
		}

		public Target BeginTarget( int range, bool allowGround, TargetStateCallback callback, object state )
		{
			Target t = new SimpleStateTarget( range, allowGround, callback, state );
			Target = t;
			return t;
		}

		public Prompt Prompt
		{
			get{ return m_Prompt; }
			set
			{
				Prompt oldPrompt = m_Prompt;

				if ( oldPrompt == value )
					return;

				m_Prompt = null;

				if ( oldPrompt != null && value != null )
					oldPrompt.OnCancel( this );

				m_Prompt = value;

				// RunUO sends the client a prompt packet that asks for a line of text. This stub
				// prints only the prompt's class name to the console client.
				if ( value != null && m_NetState != null )
					m_NetState.Print( "prompt", value.GetType().Name );
			}
		}
		#endregion

		#region Messages to the own client
		public void Send( Packet p )
		{
			if ( m_NetState != null )
				m_NetState.Send( p );
		}

		public void SendMessage( string text )
		{
			if ( m_NetState != null )
				m_NetState.Print( "message", text );
		}

		public void SendMessage( string format, params object[] args )
		{
			SendMessage( String.Format( format, args ) );
		}

		public void SendMessage( int hue, string text )
		{
			// The hue is ignored in this stub, so the text looks like any other message. RunUO
			// sends the message in the given colour.
			SendMessage( text );
		}

		public void SendMessage( int hue, string format, params object[] args )
		{
			SendMessage( String.Format( format, args ) );
		}

		/// <summary>
		/// The shard's unicode system message (umlauts); the console shows it like any message.
		/// </summary>
		public void SendUnicodeMessage( string text )
		{
			SendMessage( text );
		}

		public void SendUnicodeMessage( string format, params object[] args )
		{
			SendMessage( String.Format( format, args ) );
		}

		public void SendLocalizedMessage( int number )
		{
			SendLocalizedMessage( number, "" );
		}

		public void SendLocalizedMessage( int number, string args )
		{
			// RunUO sends a localized message packet that the client fills from its cliloc table.
			// This stub prints the number and arguments as text; with empty args, number 1000
			// shows as "#1000", since TrimEnd removes the trailing space.
			if ( m_NetState != null )
				m_NetState.Print( "message", String.Format( "#{0} {1}", number, args ).TrimEnd() );
		}

		public void SendLocalizedMessage( int number, bool append, string affix )
		{
			// The append flag is ignored and the affix is printed like plain arguments. RunUO
			// sends an affix message that puts the affix after or before the localized text, as
			// append says.
			SendLocalizedMessage( number, affix );
		}

		public bool SendGump( Gump g )
		{
			if ( m_NetState == null )
				return false;

			m_NetState.AddGump( g );
			return true;
		}

		public void CloseGump( Type type )
		{
			if ( m_NetState != null )
				m_NetState.CloseGump( type );
		}

		public void LaunchBrowser( string url )
		{
			if ( m_NetState != null )
				m_NetState.LaunchBrowser( url );
		}

		public void PlaySound( int soundID )
		{
			Effects.PlaySound( this, m_Map, soundID );
		}

		public void MovingEffect( IEntity to, int itemID, int speed, int duration, bool fixedDirection, bool explodes )
		{
			Effects.SendMovingEffect( this, to, itemID, speed, duration, fixedDirection, explodes );
		}

		public void Animate( int action, int frameCount, int repeatCount, bool forward, bool repeat, int delay )
		{
			if ( m_Map == null )
				return;

			// RunUO sends each client in range an animation packet carrying action, frame count,
			// repeat count, direction, repeat flag and delay. This stub prints only the action
			// number, once per client whose mobile can see this one.
			foreach ( NetState state in m_Map.GetClientsInRange( m_Location ) )
			{
				if ( state.Mobile.CanSee( this ) )
					state.Print( "effect", String.Format( "{0} animates {1}", m_Serial, action ) );
			}
		}

		/// <summary>
		/// One look line per object near the mobile that it can see: serial, name, type and place; a player who shows
		/// the staff-added items coloured is sent world items as the shard's coloured world-item packet.
		/// </summary>
		public void SendEverything()
		{
			if ( m_NetState == null || m_Map == null )
				return;

			bool colored = this is Server.Mobiles.PlayerMobile && ((Server.Mobiles.PlayerMobile)this).ShowMEAddedItemsColored;

			foreach ( object o in m_Map.GetObjectsInRange( m_Location ) )
			{
				if ( colored && o is Item && CanSee( o ) )
					m_NetState.Send( new ColoredWorldItem( (Item)o ) );
				else if ( CanSee( o ) )
					SendLook( (IEntity)o );
			}
		}

		public void SendIncomingPacket()
		{
			if ( m_NetState != null )
				SendLook( this );
		}

		private void SendLook( IEntity e )
		{
			string name = e is Mobile ? ((Mobile)e).Name : ((Item)e).Name;
			m_NetState.Print( "look", String.Format( "{0} {1} {2} {3} {4} {5}", e.Serial, name, e.GetType().Name, e.X, e.Y, e.Z ) );
		}

		public void DisplayPaperdollTo( Mobile to )
		{
			if ( to.NetState == null )
				return;

			ArrayList equipped = new ArrayList();

			foreach ( Item item in m_Items )
			{
				if ( item.Layer != Layer.Backpack && item.Layer != Layer.Hair && item.Layer != Layer.FacialHair )
					equipped.Add( String.Format( "{0} {1}", item.Serial, item.Name ) );
			}

			to.NetState.Print( "paperdoll", String.Format( "{0} {1}, {2}: {3}", m_Serial, m_Name, m_Title, String.Join( ", ", (string[])equipped.ToArray( typeof( string ) ) ) ) );
		}
		#endregion

		#region Overhead messages
		public virtual void PublicOverheadMessage( MessageType type, int hue, int number )
		{
			PublicOverheadMessage( type, hue, number, "", true );
		}

		public virtual void PublicOverheadMessage( MessageType type, int hue, string text )
		{
			PublicOverheadMessage( type, hue, text, true );
		}

		public virtual void PublicOverheadMessage( MessageType type, int hue, int number, string args )
		{
			PublicOverheadMessage( type, hue, number, args, true );
		}

		public virtual void PublicOverheadMessage( MessageType type, int hue, int number, string args, bool noLineOfSight )
		{
			foreach ( NetState state in ClientsSeeing( noLineOfSight ) )
				state.Send( new MessageLocalized( m_Serial, m_Body, type, hue, 3, number, m_Name, args ) );
		}

		public virtual void PublicOverheadMessage( MessageType type, int hue, string text, bool noLineOfSight )
		{
			foreach ( NetState state in ClientsSeeing( noLineOfSight ) )
				state.Send( new UnicodeMessage( m_Serial, m_Body, type, hue, 3, m_Language, m_Name, text ) );
		}

		public virtual void PublicOverheadMessage( MessageType type, int hue, int number, AffixType affixType, string affix, string args )
		{
			PublicOverheadMessage( type, hue, number, affixType, affix, args, true );
		}

		public virtual void PublicOverheadMessage( MessageType type, int hue, int number, AffixType affixType, string affix, string args, bool noLineOfSight )
		{
			foreach ( NetState state in ClientsSeeing( noLineOfSight ) )
				state.Send( new MessageLocalizedAffix( m_Serial, m_Body, type, hue, 3, number, m_Name, affixType, affix, args ) );
		}

		public virtual void NonlocalOverheadMessage( MessageType type, int hue, int number )
		{
			NonlocalOverheadMessage( type, hue, number, "" );
		}

		public virtual void NonlocalOverheadMessage( MessageType type, int hue, string text )
		{
			foreach ( NetState state in ClientsSeeing( true ) )
				if ( state != m_NetState )
					state.Send( new UnicodeMessage( m_Serial, m_Body, type, hue, 3, m_Language, m_Name, text ) );
		}

		public virtual void NonlocalOverheadMessage( MessageType type, int hue, int number, string args )
		{
			foreach ( NetState state in ClientsSeeing( true ) )
				if ( state != m_NetState )
					state.Send( new MessageLocalized( m_Serial, m_Body, type, hue, 3, number, m_Name, args ) );
		}

		public virtual void PrivateOverheadMessage( MessageType type, int hue, int number, NetState state )
		{
			PrivateOverheadMessage( type, hue, number, "", state );
		}

		public virtual void PrivateOverheadMessage( MessageType type, int hue, string text, NetState state )
		{
			if ( state != null )
				state.Send( new UnicodeMessage( m_Serial, m_Body, type, hue, 3, m_Language, m_Name, text ) );
		}

		public virtual void PrivateOverheadMessage( MessageType type, int hue, int number, string args, NetState state )
		{
			if ( state != null )
				state.Send( new MessageLocalized( m_Serial, m_Body, type, hue, 3, number, m_Name, args ) );
		}

		public void LocalOverheadMessage( MessageType type, int hue, int number )
		{
			PrivateOverheadMessage( type, hue, number, m_NetState );
		}

		private ArrayList ClientsSeeing( bool noLineOfSight )
		{
			ArrayList list = new ArrayList();

			if ( m_Map != null )
			{
				foreach ( NetState state in m_Map.GetClientsInRange( m_Location ) )
				{
					if ( state.Mobile.CanSee( this ) && ( noLineOfSight || state.Mobile.InLOS( this ) ) )
						list.Add( state );
				}
			}

			return list;
		}
		#endregion

		#region Speech
		public void Say( string text )
		{
			PublicOverheadMessage( MessageType.Regular, m_SpeechHue, text, false );
		}

		public void Say( string format, params object[] args )
		{
			Say( String.Format( format, args ) );
		}

		public void Say( int number )
		{
			PublicOverheadMessage( MessageType.Regular, m_SpeechHue, number, "", false );
		}

		public void Emote( string text )
		{
			PublicOverheadMessage( MessageType.Emote, m_EmoteHue, text, false );
		}

		public void Emote( string format, params object[] args )
		{
			Emote( String.Format( format, args ) );
		}

		public void SayTo( Mobile to, string text )
		{
			PrivateOverheadMessage( MessageType.Regular, m_SpeechHue, text, to.NetState );
		}

		public void SayTo( Mobile to, string format, params object[] args )
		{
			SayTo( to, String.Format( format, args ) );
		}

		/// <summary>
		/// Speech of this mobile (the client's speech for players): the event, the region and the speaker see it
		/// first and may block it; then everyone near hears it and the mobiles and items near that handle speech
		/// get it.
		/// </summary>
		public virtual void DoSpeech( string text, int[] keywords, MessageType type, int hue )
		{
			if ( m_Deleted )
				return;

			int range = 15;

			switch ( type )
			{
				case MessageType.Regular: m_SpeechHue = hue; break;
				case MessageType.Emote: m_EmoteHue = hue; break;
				case MessageType.Whisper: m_WhisperHue = hue; range = 1; break;
				case MessageType.Yell: m_YellHue = hue; range = 18; break;
				default: type = MessageType.Regular; break;
			}

			SpeechEventArgs e = new SpeechEventArgs( this, text, type, hue, keywords );

			EventSink.InvokeSpeech( e );
			m_Region.OnSpeech( e );
			OnSaid( e );

			if ( e.Blocked || e.Speech == null || e.Speech.Length == 0 || m_Map == null )
				return;

			PublicOverheadMessage( type, hue, e.Speech, false );

			foreach ( object o in m_Map.GetObjectsInRange( m_Location, range ) )
			{
				if ( o is Mobile && o != this && ((Mobile)o).HandlesOnSpeech( this ) )
					((Mobile)o).OnSpeech( e );
				else if ( o is Item && ((Item)o).HandlesOnSpeech )
					((Item)o).OnSpeech( e );
			}
		}

		public virtual void OnSaid( SpeechEventArgs e )
		{
		}

		public virtual bool HandlesOnSpeech( Mobile from )
		{
			return false;
		}

		public virtual void OnSpeech( SpeechEventArgs e )
		{
		}
		#endregion

		#region Clicks and menus
		public virtual void OnDoubleClick( Mobile from )
		{
			if ( this == from && !( DisableDismountInWarmode && m_Warmode ) )
			{
				BaseNPC mount = Mount;

				if ( mount != null )
				{
					mount.Rider = null;
					return;
				}
			}

			if ( m_Body.IsHuman )
				DisplayPaperdollTo( from );
		}

		public virtual void OnSingleClick( Mobile from )
		{
			if ( m_Deleted || from.NetState == null )
				return;

			string name = m_Title == null || m_Title.Length == 0 ? m_Name : String.Format( "{0} {1}", m_Name, m_Title );
			PrivateOverheadMessage( MessageType.Label, NameHue, name, from.NetState );
		}

		/// <summary>
		/// The entries of this mobile's context menu for from; the engine adds none of its own.
		/// </summary>
		public virtual void GetContextMenuEntries( Mobile from, ArrayList list )
		{
		}
		#endregion

		#region Serialization
		public virtual void Serialize( GenericWriter writer )
		{
			writer.Write( (int)0 ); // version

			writer.Write( m_Name );
			writer.Write( m_Title );
			writer.Write( m_Profile );
			writer.Write( m_Language );
			writer.Write( m_Female );
			writer.Write( m_Hue );
			writer.Write( m_HueMod );
			writer.Write( (int)m_Body );
			writer.Write( m_NameHue );
			writer.Write( m_SpeechHue );
			writer.Write( m_EmoteHue );
			writer.Write( m_WhisperHue );
			writer.Write( m_YellHue );
			writer.Write( m_BaseSoundID );
			writer.Write( (int)m_AccessLevel );
			writer.Write( m_AccessFlags );
			writer.Write( m_Player );

			writer.Write( m_Map );
			writer.Write( m_Location );
			writer.Write( m_LogoutMap );
			writer.Write( m_LogoutLocation );
			writer.Write( (byte)m_Direction );
			writer.Write( m_Warmode );
			writer.Write( m_Hidden );
			writer.Write( m_Frozen );
			writer.Write( m_CantWalk );
			writer.Write( m_CanSwim );
			writer.Write( m_LightLevel );

			writer.Write( m_OrigKlugheit );
			writer.Write( m_OrigIntuition );
			writer.Write( m_OrigFingerfertigkeit );
			writer.Write( m_OrigGewandtheit );
			writer.Write( m_OrigKonstitution );
			writer.Write( m_OrigKoerperkraft );
			writer.Write( m_Trefferpunkte );
			writer.Write( m_Ausdauer );
			writer.Write( m_Hunger );
			writer.Write( m_KnownLanguages );
			writer.Write( m_AnimationWidth );
			writer.Write( m_AnimationHeight );
			writer.Write( m_MovementWalkingDelay );
			writer.Write( m_MovementRunningDelay );
			writer.Write( m_MovementOrigWalkingDelay );
			writer.Write( m_MovementOrigRunningDelay );

			m_Skills.Serialize( writer );
			m_FightingHandler.Serialize( writer );

			writer.WriteMobileList( m_Stabled );
			writer.Write( m_Corpse );
		}

		public virtual void Deserialize( GenericReader reader )
		{
			int version = reader.ReadInt();

			m_Name = reader.ReadString();
			m_Title = reader.ReadString();
			m_Profile = reader.ReadString();
			m_Language = reader.ReadString();
			m_Female = reader.ReadBool();
			m_Hue = reader.ReadInt();
			m_HueMod = reader.ReadInt();
			m_Body = reader.ReadInt();
			m_NameHue = reader.ReadInt();
			m_SpeechHue = reader.ReadInt();
			m_EmoteHue = reader.ReadInt();
			m_WhisperHue = reader.ReadInt();
			m_YellHue = reader.ReadInt();
			m_BaseSoundID = reader.ReadInt();
			m_AccessLevel = (AccessLevel)reader.ReadInt();
			m_AccessFlags = reader.ReadULong();
			m_Player = reader.ReadBool();

			m_Map = reader.ReadMap();
			m_Location = reader.ReadPoint3D();
			m_LogoutMap = reader.ReadMap();
			m_LogoutLocation = reader.ReadPoint3D();
			m_Direction = (Direction)reader.ReadByte();
			m_Warmode = reader.ReadBool();
			m_Hidden = reader.ReadBool();
			m_Frozen = reader.ReadBool();
			m_CantWalk = reader.ReadBool();
			m_CanSwim = reader.ReadBool();
			m_LightLevel = reader.ReadInt();

			m_OrigKlugheit = reader.ReadInt();
			m_OrigIntuition = reader.ReadInt();
			m_OrigFingerfertigkeit = reader.ReadInt();
			m_OrigGewandtheit = reader.ReadInt();
			m_OrigKonstitution = reader.ReadInt();
			m_OrigKoerperkraft = reader.ReadInt();
			m_Trefferpunkte = reader.ReadShort();
			m_Ausdauer = reader.ReadShort();
			m_Hunger = reader.ReadInt();
			m_KnownLanguages = reader.ReadInt();
			m_AnimationWidth = reader.ReadInt();
			m_AnimationHeight = reader.ReadInt();
			m_MovementWalkingDelay = reader.ReadInt();
			m_MovementRunningDelay = reader.ReadInt();
			m_MovementOrigWalkingDelay = reader.ReadInt();
			m_MovementOrigRunningDelay = reader.ReadInt();

			m_Skills = new Skills( this, reader );
			m_FightingHandler = FightingHandler.Deserialize( this, reader );

			m_Stabled = reader.ReadMobileList();
			m_Corpse = reader.ReadItem() as Container;

			UpdateRegion();
		}
		#endregion
	}
}
