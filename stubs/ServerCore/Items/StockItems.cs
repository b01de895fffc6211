// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
using System;
using System.Collections;
using Server.Scripts.Commands;

namespace Server.Items
{
	/// <summary>
	/// A fixed piece of scenery. NoFreeze keeps it out of the freeze commands.
	/// </summary>
	public class Static : Item
	{
		private bool m_NoFreeze;

		public bool NoFreeze{ get{ return m_NoFreeze; } set{ m_NoFreeze = value; } }

		[Constructable]
		public Static( int itemID ) : base( itemID )
		{
			Movable = false;
		}

		public Static( Serial serial ) : base( serial )
		{
		}

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );
			writer.Write( (int)0 ); // version
			writer.Write( m_NoFreeze );
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );
			reader.ReadInt();
			m_NoFreeze = reader.ReadBool();
		}
	}

	/// <summary>
	/// What a mobile leaves where it fell: the items it lost, EquipItems telling which of them it wore.
	/// </summary>
	public class Corpse : Container
	{
		private Mobile m_Owner;
		private ArrayList m_EquipItems;

		public Mobile Owner{ get{ return m_Owner; } }
		public ArrayList EquipItems{ get{ return m_EquipItems; } }

		public static void Initialize()
		{
			Mobile.CreateCorpseHandler = new CreateCorpseHandler( Mobile_CreateCorpseHandler );
		}

		private static Container Mobile_CreateCorpseHandler( Mobile owner, ArrayList initialContent, ArrayList equipItems )
		{
			Corpse c = new Corpse( owner, equipItems );
			foreach ( Item item in initialContent )
				c.DropItem( item );
			c.MoveToWorld( owner.Location, owner.Map );
			owner.Corpse = c;
			return c;
		}

		public Corpse( Mobile owner, ArrayList equipItems ) : base( 0x2006 )
		{
			m_Owner = owner;
			m_EquipItems = new ArrayList( equipItems );
			Movable = false;
			Name = String.Format( "Körper von {0}", owner.Name );
		}

		public Corpse( Serial serial ) : base( serial )
		{
		}

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );
			writer.Write( (int)0 ); // version
			writer.Write( m_Owner );
			writer.WriteItemList( m_EquipItems );
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );
			reader.ReadInt();
			m_Owner = reader.ReadMobile();
			m_EquipItems = reader.ReadItemList();
		}
	}

	/// <summary>
	/// The offer box of a trade window.
	/// </summary>
	public class SecureTradeContainer : Container
	{
		public SecureTradeContainer() : base( 0x1E5E )
		{
			Movable = false;
		}

		public SecureTradeContainer( Serial serial ) : base( serial )
		{
		}
	}

	/// <summary>
	/// The staff robe.
	/// </summary>
	public class BaseSuit : Item
	{
		public BaseSuit( Serial serial ) : base( serial )
		{
		}
	}

	public abstract class BaseDoor : Item
	{
		public BaseDoor( Serial serial ) : base( serial )
		{
		}

		public static void Link_OnCommand( CommandEventArgs e )
		{
			CommandHandlers.Ran( e );
		}

		public static void ChainLink_OnCommand( CommandEventArgs e )
		{
			CommandHandlers.Ran( e );
		}
	}

	/// <summary>
	/// A light that is lit and put out by double-click and, while Burnout is on, burns out after Duration.
	/// </summary>
	public abstract class BaseLight : Item
	{
		public static bool Burnout = false;

		private bool m_Burning;
		private TimeSpan m_Duration;
		private Timer m_Timer;

		public abstract int LitItemID{ get; }
		public abstract int UnlitItemID{ get; }

		public TimeSpan Duration{ get{ return m_Duration; } set{ m_Duration = value; } }

		public bool Burning
		{
			get{ return m_Burning; }
			set
			{
				m_Burning = value;
				ItemID = value ? LitItemID : UnlitItemID;
				if ( m_Timer != null )
					m_Timer.Stop();
				m_Timer = value && Burnout && m_Duration > TimeSpan.Zero ? Timer.DelayCall( m_Duration, new TimerCallback( BurnOut ) ) : null;
			}
		}

		public BaseLight( int itemID ) : base( itemID )
		{
		}

		public BaseLight( Serial serial ) : base( serial )
		{
		}

		private void BurnOut()
		{
			m_Timer = null;
			m_Duration = TimeSpan.Zero;
			Burning = false;
		}

		public override void OnDoubleClick( Mobile from )
		{
			if ( !from.InRange( GetWorldLocation(), 2 ) )
				from.SendMessage( "Das ist zu weit entfernt." );
			else if ( m_Burning )
			{
				Burning = false;
				from.PlaySound( 0x3BE );
			}
			else if ( Burnout && m_Duration <= TimeSpan.Zero )
				from.SendMessage( "Das Licht ist ausgebrannt." );
			else
			{
				Burning = true;
				from.PlaySound( 0x47 );
			}
		}

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );
			writer.Write( (int)0 ); // version
			writer.Write( m_Duration );
			writer.Write( m_Burning );
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );
			reader.ReadInt();
			m_Duration = reader.ReadTimeSpan();
			Burning = reader.ReadBool();
		}
	}

	/// <summary>
	/// A light carried in the hand.
	/// </summary>
	public abstract class BaseEquipableLight : BaseLight
	{
		public BaseEquipableLight( int itemID ) : base( itemID )
		{
			Layer = Layer.TwoHanded;
		}

		public BaseEquipableLight( Serial serial ) : base( serial )
		{
		}
	}

	/// <summary>
	/// Moves a player (or, with Creatures, any mobile) that steps on it to PointDest on MapDest (same map if none),
	/// after Delay.
	/// </summary>
	public class Teleporter : Item
	{
		private bool m_Active = true, m_Creatures, m_SourceEffect, m_DestEffect;
		private TimeSpan m_Delay;
		private Map m_MapDest;
		private Point3D m_PointDest;
		private int m_SoundID;

		public bool Active{ get{ return m_Active; } set{ m_Active = value; } }
		public bool Creatures{ get{ return m_Creatures; } set{ m_Creatures = value; } }
		public bool SourceEffect{ get{ return m_SourceEffect; } set{ m_SourceEffect = value; } }
		public bool DestEffect{ get{ return m_DestEffect; } set{ m_DestEffect = value; } }
		public TimeSpan Delay{ get{ return m_Delay; } set{ m_Delay = value; } }
		public Map MapDest{ get{ return m_MapDest; } set{ m_MapDest = value; } }
		public Point3D PointDest{ get{ return m_PointDest; } set{ m_PointDest = value; } }
		public int SoundID{ get{ return m_SoundID; } set{ m_SoundID = value; } }

		[Constructable]
		public Teleporter() : base( 0x1BC3 )
		{
			Movable = false;
			Visible = false;
		}

		public Teleporter( Serial serial ) : base( serial )
		{
		}

		public override bool OnMoveOver( Mobile m )
		{
			if ( m_Active && ( m.Player || m_Creatures ) )
			{
				if ( m_Delay > TimeSpan.Zero )
					Timer.DelayCall( m_Delay, new TimerStateCallback( DoTeleport ), m );
				else
					DoTeleport( m );
			}
			return true;
		}

		private void DoTeleport( object state )
		{
			Mobile m = (Mobile)state;
			Map map = m_MapDest != null ? m_MapDest : m.Map;
			Point3D p = m_PointDest == Point3D.Zero ? m.Location : m_PointDest;
			if ( m_SourceEffect )
				Effects.SendLocationEffect( m.Location, m.Map, 0x3728, 10 );
			m.MoveToWorld( p, map );
			if ( m_DestEffect )
				Effects.SendLocationEffect( p, map, 0x3728, 10 );
			if ( m_SoundID > 0 )
				Effects.PlaySound( p, map, m_SoundID );
		}

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );
			writer.Write( (int)0 ); // version
			writer.Write( m_Active );
			writer.Write( m_Creatures );
			writer.Write( m_SourceEffect );
			writer.Write( m_DestEffect );
			writer.Write( m_Delay );
			writer.Write( m_MapDest );
			writer.Write( m_PointDest );
			writer.Write( m_SoundID );
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );
			reader.ReadInt();
			m_Active = reader.ReadBool();
			m_Creatures = reader.ReadBool();
			m_SourceEffect = reader.ReadBool();
			m_DestEffect = reader.ReadBool();
			m_Delay = reader.ReadTimeSpan();
			m_MapDest = reader.ReadMap();
			m_PointDest = reader.ReadPoint3D();
			m_SoundID = reader.ReadInt();
		}
	}
}

namespace Server
{
	/// <summary>
	/// Container the old saves used for every container graphic (see TempContainerFix, which finds it without
	/// naming Server.Items).
	/// </summary>
	public class TempContainer : Server.Items.Container
	{
		[Constructable]
		public TempContainer( int itemID ) : base( itemID )
		{
		}

		public TempContainer( Serial serial ) : base( serial )
		{
		}
	}
}

namespace Server.Multis
{
	/// <summary>
	/// A building or structure made of many tiles, placed as one item.
	/// </summary>
	public class BaseMulti : Item
	{
		public BaseMulti( int itemID ) : base( itemID )
		{
			Movable = false;
		}

		public BaseMulti( Serial serial ) : base( serial )
		{
		}
	}
}
