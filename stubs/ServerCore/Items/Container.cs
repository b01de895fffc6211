// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
using System;
using System.Collections;
using Server.Network;

namespace Server.Items
{
	/// <summary>
	/// An item that holds items, limited by weight, count and (shard addition) volume. MaxWeight 0 means no weight limit.
	/// </summary>
	public class Container : Item
	{
		/// <summary>
		/// 400 stones in the shard's weight unit (1/100 stone: the info window shows PileWeight / 100).
		/// </summary>
		public static int GlobalMaxWeight = 40000;
		public static int GlobalMaxItems = 125;

		private double m_MaxVolume = double.MaxValue;
		private bool m_Hard, m_IsSecure;

		public Container( int itemID ) : base( itemID )
		{
		}

		public Container( Serial serial ) : base( serial )
		{
		}

		#region Properties
		public virtual int DefaultGumpID{ get{ return 0x3C; } }
		public virtual int DefaultDropSound{ get{ return 0x48; } }
		public virtual int DefaultMaxWeight{ get{ return GlobalMaxWeight; } }
		public virtual int MaxWeight{ get{ return DefaultMaxWeight; } }
		public virtual Rectangle2D Bounds{ get{ return new Rectangle2D( 44, 65, 142, 94 ); } }

		public double MaxVolume{ get{ return m_MaxVolume; } set{ m_MaxVolume = value; } }

		/// <summary>
		/// A hard container (chest, box) takes its full volume whatever it holds; a soft one (bag) only its contents.
		/// </summary>
		public bool Hard{ get{ return m_Hard; } set{ m_Hard = value; } }
		public bool IsSecure{ get{ return m_IsSecure; } set{ m_IsSecure = value; } }

		public void SetVolume()
		{
			Volume = m_Hard ? m_MaxVolume : 0;
		}

		public override double TotalVolume{ get{ return m_Hard ? PileVolume : base.TotalVolume; } }

		/// <summary>
		/// Volume taken by the contents, summed as BaseContainer does.
		/// </summary>
		public double ContentVolume
		{
			get
			{
				double total = 0;
				foreach ( Item item in Items )
					total += item.PileVolume;
				return total;
			}
		}
		#endregion

		#region Finding and consuming
		public Item[] FindItemsByType( Type type )
		{
			return FindItemsByType( type, true );
		}

		public Item[] FindItemsByType( Type type, bool recurse )
		{
			ArrayList list = new ArrayList();
			Collect( this, type, 0, recurse, list );
			return (Item[])list.ToArray( typeof( Item ) );
		}

		public Item FindItemByType( Type type )
		{
			Item[] items = FindItemsByType( type, true );
			return items.Length > 0 ? items[0] : null;
		}

		public Item FindItemByManufactureID( ushort manufactureID )
		{
			ArrayList list = new ArrayList();
			Collect( this, null, manufactureID, true, list );
			return list.Count > 0 ? (Item)list[0] : null;
		}

		private static void Collect( Item parent, Type type, ushort manufactureID, bool recurse, ArrayList list )
		{
			foreach ( Item item in parent.Items )
			{
				if ( type != null ? type.IsAssignableFrom( item.GetType() ) : item.ManufactureID == manufactureID )
					list.Add( item );
				if ( recurse )
					Collect( item, type, manufactureID, true, list );
			}
		}

		/// <summary>
		/// Takes amount pieces of the given type out of the piles inside, or nothing if there are fewer.
		/// </summary>
		public bool ConsumeTotal( Type type, int amount )
		{
			Item[] items = FindItemsByType( type, true );
			int total = 0;
			foreach ( Item item in items )
				total += item.Amount;
			if ( total < amount )
				return false;
			foreach ( Item item in items )
			{
				int take = Math.Min( amount, item.Amount );
				item.Consume( take );
				amount -= take;
				if ( amount == 0 )
					break;
			}
			return true;
		}
		#endregion

		#region Dropping
		public virtual bool CanStore( Mobile m )
		{
			return true;
		}

		/// <summary>
		/// Room, weight and the owner's consent for item (plus plusItems / plusWeight already on the way).
		/// </summary>
		public virtual bool CheckHold( Mobile m, Item item, bool message, bool checkItems, int plusItems, int plusWeight )
		{
			if ( m != null && m.AccessLevel >= AccessLevel.GameMaster )
				return true;
			string refusal = null;
			if ( m != null && !CanStore( m ) )
				refusal = "Dort könnt Ihr nichts hineinlegen.";
			else if ( checkItems && TotalItems + 1 + item.TotalItems + plusItems > GlobalMaxItems )
				refusal = "Der Behälter kann nicht mehr Gegenstände fassen.";
			else if ( MaxWeight > 0 && TotalWeight + item.PileWeight + item.TotalWeight + plusWeight > MaxWeight )
				refusal = "Der Behälter kann nicht mehr Gewicht fassen.";
			else if ( ContentVolume + item.PileVolume > m_MaxVolume )
				refusal = "Dafür ist im Behälter nicht genug Platz.";
			if ( refusal != null && message && m != null )
				m.SendMessage( refusal );
			return refusal == null;
		}

		public bool CheckHold( Mobile m, Item item, bool message, bool checkItems )
		{
			return CheckHold( m, item, message, checkItems, 0, 0 );
		}

		/// <summary>
		/// Puts dropped inside at a free spot of the gump, without any checks.
		/// </summary>
		public virtual void DropItem( Item dropped )
		{
			AddItem( dropped );
			Rectangle2D bounds = Bounds;
			dropped.Location = new Point3D( bounds.X + Utility.Random( Math.Max( 1, bounds.Width ) ), bounds.Y + Utility.Random( Math.Max( 1, bounds.Height ) ), 0 );
		}

		/// <summary>
		/// Joins a pile of the same kind inside or drops the item, if the container can hold it.
		/// </summary>
		public virtual bool TryDropItem( Mobile from, Item dropped, bool sendFullMessage )
		{
			if ( !CheckHold( from, dropped, sendFullMessage, true ) )
				return false;
			foreach ( Item item in new ArrayList( Items ) )
				if ( !( item is Container ) && item.StackWith( from, dropped, false ) )
					return true;
			DropItem( dropped );
			return true;
		}

		public override bool OnDragDrop( Mobile from, Item dropped )
		{
			if ( !dropped.OnDroppedInto( from, this, dropped.Location ) || dropped.Deleted || !TryDropItem( from, dropped, true ) )
				return false;
			if ( from != null )
				from.PlaySound( GetDroppedSound( dropped ) );
			return true;
		}

		/// <summary>
		/// Dropped at point p of the open container gump.
		/// </summary>
		public virtual bool OnDragDropInto( Mobile from, Item item, Point3D p )
		{
			if ( !item.OnDroppedInto( from, this, p ) || item.Deleted || !CheckHold( from, item, true, true ) )
				return false;
			AddItem( item );
			item.Location = p;
			if ( from != null )
				from.PlaySound( GetDroppedSound( item ) );
			return true;
		}

		private int GetDroppedSound( Item item )
		{
			int sound = item.GetDropSound();
			return sound != -1 ? sound : DefaultDropSound;
		}
		#endregion

		#region Opening
		/// <summary>
		/// Contents of containers carried by others stay hidden from players.
		/// </summary>
		public bool CheckContentDisplay( Mobile from )
		{
			object root = RootParent;
			return root == null || root is Item || root == from || from.AccessLevel > AccessLevel.Player;
		}

		public override void OnDoubleClick( Mobile from )
		{
			if ( from.AccessLevel > AccessLevel.Player || from.InRange( GetWorldLocation(), 2 ) )
				DisplayTo( from );
			else
				from.SendMessage( "Das ist zu weit entfernt." );
		}

		/// <summary>
		/// The container gump: one line for the container, one per item inside.
		/// </summary>
		public virtual void DisplayTo( Mobile to )
		{
			NetState state = to.NetState;
			if ( state == null )
				return;
			state.Print( "container", String.Format( "0x{0:X8} {1} (gump 0x{2:X}): {3} Gegenstände", Serial.Value, DisplayName, DefaultGumpID, Items.Count ) );
			foreach ( Item item in Items )
				state.Print( "look", String.Format( "0x{0:X8} {1} {2} {3} {4} {5}{6}", item.Serial.Value, item.DisplayName, item.GetType().Name, item.X, item.Y, item.Z, item.Amount > 1 ? " x" + item.Amount : "" ) );
		}
		#endregion

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );
			writer.Write( (int)0 ); // version
			writer.Write( m_MaxVolume );
			writer.Write( m_Hard );
			writer.Write( m_IsSecure );
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );
			reader.ReadInt();
			m_MaxVolume = reader.ReadDouble();
			m_Hard = reader.ReadBool();
			m_IsSecure = reader.ReadBool();
		}
	}
}
