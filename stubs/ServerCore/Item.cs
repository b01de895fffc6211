// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Server.Items;
using Server.ME.Items;
using Server.Network;

namespace Server
{
	/// <summary>
	/// A world object: lies on a map, in a container or on a mobile (Parent). Children are kept in Items.
	/// The shard's additions (ManufactureID, Quality, Volume, ...) are plain values saved with the item.
	/// </summary>
	public class Item : IEntity
	{
		private Serial m_Serial;
		private int m_ItemID, m_Hue, m_Amount = 1, m_TotalGold;
		private string m_Name, m_Plural;
		private double m_Weight = 1.0, m_Volume, m_Quality;
		private bool m_Movable = true, m_Visible = true, m_Stackable, m_Deleted, m_IsTool, m_VermummtBenutzer;
		private Layer m_Layer;
		private LightType m_Light;
		private LootType m_LootType;
		private Direction m_Direction;
		private Point3D m_Location;
		private Map m_Map;
		private object m_Parent;
		private ArrayList m_Items = new ArrayList();
		private BounceInfo m_Bounce;
		private ushort m_ManufactureID, m_AddedByAccountID, m_CharIDManufacturer;
		private uint m_WertInKupfer;
		private Geschlecht m_Geschlecht;
		private Material m_Material;
		private int m_MEFlags;

		#region Constructors
		[Constructable]
		public Item() : this( 0 )
		{
		}

		[Constructable]
		public Item( int itemID )
		{
			m_ItemID = itemID;
			m_Serial = Serial.NewItem;
			m_Map = Map.Internal;
			World.AddItem( this );
		}

		/// <summary>
		/// The item factory's form: the arrays carry the parameters of the derived class, the item itself starts plain.
		/// </summary>
		public Item( string[] strings, int[] ints, float[] floats ) : this()
		{
		}

		/// <summary>
		/// Load path: World.Load registers the item and then calls Deserialize.
		/// </summary>
		public Item( Serial serial )
		{
			m_Serial = serial;
		}
		#endregion

		#region Engine properties
		public Serial Serial{ get{ return m_Serial; } }
		public bool Deleted{ get{ return m_Deleted; } }
		public ArrayList Items{ get{ return m_Items; } }

		public virtual int ItemID{ get{ return m_ItemID; } set{ m_ItemID = value; } }
		public virtual int Hue{ get{ return m_Hue; } set{ m_Hue = value; } }
		public virtual string Name{ get{ return m_Name; } set{ m_Name = value; } }
		public virtual int LabelNumber{ get{ return 1020000 + ( m_ItemID & 0x3FFF ); } }
		public virtual double Weight{ get{ return m_Weight; } set{ m_Weight = value; } }
		public bool Movable{ get{ return m_Movable; } set{ m_Movable = value; } }
		public bool Visible{ get{ return m_Visible; } set{ m_Visible = value; } }
		public bool Stackable{ get{ return m_Stackable; } set{ m_Stackable = value; } }
		public Layer Layer{ get{ return m_Layer; } set{ m_Layer = value; } }
		public LightType Light{ get{ return m_Light; } set{ m_Light = value; } }
		public LootType LootType{ get{ return m_LootType; } set{ m_LootType = value; } }
		public Direction Direction{ get{ return m_Direction; } set{ m_Direction = value; } }
		public virtual bool Decays{ get{ return m_Movable && m_Visible; } }
		public virtual bool HandlesOnSpeech{ get{ return false; } }

		public int Amount
		{
			get{ return m_Amount; }
			set
			{
				int old = m_Amount;
				m_Amount = value;
				if ( old != value )
				{
					OnAmountChange( old );
					UpdateParentTotals();
				}
			}
		}

		/// <summary>
		/// In a container or on a mobile this is the position inside the parent; GetWorldLocation gives the place in the world.
		/// </summary>
		public Point3D Location
		{
			get{ return m_Location; }
			set
			{
				Point3D old = m_Location;
				m_Location = value;
				if ( old != value )
					OnLocationChange( old );
			}
		}

		public int X{ get{ return m_Location.X; } set{ Location = new Point3D( value, m_Location.Y, m_Location.Z ); } }
		public int Y{ get{ return m_Location.Y; } set{ Location = new Point3D( m_Location.X, value, m_Location.Z ); } }
		public int Z{ get{ return m_Location.Z; } set{ Location = new Point3D( m_Location.X, m_Location.Y, value ); } }

		/// <summary>
		/// A contained or worn item is on the map of its parent.
		/// </summary>
		public Map Map
		{
			get
			{
				if ( m_Parent is Item )
					return ( (Item)m_Parent ).Map;
				if ( m_Parent is Mobile )
					return ( (Mobile)m_Parent ).Map;
				return m_Map;
			}
			set
			{
				Map old = m_Map;
				m_Map = value;
				if ( old != value && m_Parent == null )
					OnMapChange();
			}
		}

		/// <summary>
		/// The container (Item) or mobile holding this item, null in the world. Set by AddItem / Mobile.AddItem.
		/// </summary>
		public object Parent{ get{ return m_Parent; } set{ m_Parent = value; } }

		public object RootParent
		{
			get
			{
				object p = m_Parent;
				while ( p is Item && ( (Item)p ).m_Parent != null )
					p = ( (Item)p ).m_Parent;
				return p;
			}
		}
		#endregion

		#region Shard properties
		public ushort ManufactureID{ get{ return m_ManufactureID; } set{ m_ManufactureID = value; } }
		public bool IsTool{ get{ return m_IsTool; } set{ m_IsTool = value; } }
		public double Quality{ get{ return m_Quality; } set{ m_Quality = value; } }
		public double Volume{ get{ return m_Volume; } set{ m_Volume = value; } }
		public uint WertInKupfer{ get{ return m_WertInKupfer; } set{ m_WertInKupfer = value; } }
		public Geschlecht Geschlecht{ get{ return m_Geschlecht; } set{ m_Geschlecht = value; } }
		public string Plural{ get{ return m_Plural; } set{ m_Plural = value; } }
		public Material Material{ get{ return m_Material; } set{ m_Material = value; } }
		public bool VermummtBenutzer{ get{ return m_VermummtBenutzer; } set{ m_VermummtBenutzer = value; } }
		public ushort AddedByAccountID{ get{ return m_AddedByAccountID; } set{ m_AddedByAccountID = value; } }
		public ushort CharIDManufacturer{ get{ return m_CharIDManufacturer; } set{ m_CharIDManufacturer = value; } }
		public virtual QualityClass QualityClass{ get{ return default( QualityClass ); } }

		/// <summary>
		/// The ItemMEFlags bits; the IsAddedBy* properties read and set single bits.
		/// </summary>
		public int MEFlags{ get{ return m_MEFlags; } set{ m_MEFlags = value; } }
		public bool IsAddedBySupport{ get{ return GetFlag( ItemMEFlags.AddedBySupport ); } set{ SetFlag( ItemMEFlags.AddedBySupport, value ); } }
		public bool IsAddedByQuest{ get{ return GetFlag( ItemMEFlags.AddedByQuest ); } set{ SetFlag( ItemMEFlags.AddedByQuest, value ); } }
		public bool IsAddedByTechnik{ get{ return GetFlag( ItemMEFlags.AddedByTechnik ); } set{ SetFlag( ItemMEFlags.AddedByTechnik, value ); } }
		public bool IsSpecialQuestItem{ get{ return GetFlag( ItemMEFlags.IsSpecialQuestItem ); } set{ SetFlag( ItemMEFlags.IsSpecialQuestItem, value ); } }

		private bool GetFlag( ItemMEFlags flag )
		{
			return ( m_MEFlags & (int)flag ) != 0;
		}

		private void SetFlag( ItemMEFlags flag, bool value )
		{
			if ( value )
				m_MEFlags |= (int)flag;
			else
				m_MEFlags &= ~(int)flag;
		}

		/// <summary>
		/// Weight and volume of the whole pile (per-piece value times Amount).
		/// </summary>
		public double PileWeight{ get{ return m_Weight * m_Amount; } }
		public double PileVolume{ get{ return m_Volume * m_Amount; } }

		/// <summary>
		/// The space the item takes with its contents.
		/// </summary>
		public virtual double TotalVolume
		{
			get
			{
				double total = PileVolume;
				foreach ( Item item in m_Items )
					total += item.TotalVolume;
				return total;
			}
		}

		public virtual string GetAdditionalIDInformation()
		{
			return String.Format( "Qualität: {0}", m_Quality );
		}
		#endregion

		#region Totals
		/// <summary>
		/// Weight of the contents (without the item itself).
		/// </summary>
		public int TotalWeight
		{
			get
			{
				double total = 0;
				foreach ( Item item in m_Items )
					total += item.PileWeight + item.TotalWeight;
				return (int)total;
			}
		}

		public int TotalItems
		{
			get
			{
				int total = 0;
				foreach ( Item item in m_Items )
					total += 1 + item.TotalItems;
				return total;
			}
		}

		public int TotalGold{ get{ return m_TotalGold; } set{ m_TotalGold = value; } }

		public void SetTotalGold( int value )
		{
			m_TotalGold = value;
		}

		/// <summary>
		/// Recomputes the gold of the contents; coins add their own amount in their override.
		/// </summary>
		public virtual void UpdateTotals()
		{
			m_TotalGold = 0;
			foreach ( Item item in m_Items )
				m_TotalGold += item.TotalGold;
		}

		private void UpdateParentTotals()
		{
			for ( Item p = m_Parent as Item; p != null; p = p.m_Parent as Item )
				p.UpdateTotals();
		}

		protected virtual void OnAmountChange( int oldValue )
		{
		}
		#endregion

		#region Place and contents
		public Point3D GetWorldLocation()
		{
			object root = RootParent;
			if ( root is Item )
				return ( (Item)root ).m_Location;
			if ( root is Mobile )
				return ( (Mobile)root ).Location;
			return m_Location;
		}

		public Point3D GetWorldTop()
		{
			Point3D p = GetWorldLocation();
			return new Point3D( p.X, p.Y, p.Z + TileData.ItemTable[m_ItemID & 0x3FFF].CalcHeight );
		}

		public bool IsChildOf( object o )
		{
			for ( object p = m_Parent; p != null; p = p is Item ? ( (Item)p ).m_Parent : null )
				if ( p == o )
					return true;
			return false;
		}

		public IPooledEnumerable GetItemsInRange( int range )
		{
			Map map = Map;
			return map == null ? null : map.GetItemsInRange( GetWorldLocation(), range );
		}

		/// <summary>
		/// Puts item into this one (taking it from its former parent or from the world).
		/// </summary>
		public virtual void AddItem( Item item )
		{
			if ( item == null || item.m_Deleted || item == this || item.m_Parent == this || !item.RemoveFromParent( false ) )
				return;
			item.m_Parent = this;
			m_Items.Add( item );
			item.UpdateTotals();
			UpdateTotals();
			UpdateParentTotals();
			item.OnAdded( this );
			OnItemAdded( item );
			Mobile root = RootParent as Mobile;
			if ( root != null )
				root.OnSubItemAdded( item );
		}

		public virtual void RemoveItem( Item item )
		{
			if ( item == null || !m_Items.Contains( item ) )
				return;
			m_Items.Remove( item );
			item.m_Parent = null;
			UpdateTotals();
			UpdateParentTotals();
			item.OnRemoved( this );
			OnItemRemoved( item );
			Mobile root = RootParent as Mobile;
			if ( root != null )
				root.OnSubItemRemoved( item );
		}

		/// <summary>
		/// Asks the parent to let the item go; a parent may refuse (returns false) unless force is set.
		/// </summary>
		internal bool RemoveFromParent( bool force )
		{
			ArrayList list = m_Parent is Item ? ( (Item)m_Parent ).m_Items : m_Parent is Mobile ? ( (Mobile)m_Parent ).Items : null;
			if ( m_Parent is Item )
				( (Item)m_Parent ).RemoveItem( this );
			else if ( m_Parent is Mobile )
				( (Mobile)m_Parent ).RemoveItem( this );
			if ( list != null && list.Contains( this ) )
			{
				if ( !force )
					return false;
				list.Remove( this );
			}
			m_Parent = null;
			return true;
		}

		public virtual void OnAdded( object parent )
		{
		}

		public virtual void OnRemoved( object parent )
		{
		}

		public virtual void OnItemAdded( Item item )
		{
		}

		public virtual void OnItemRemoved( Item item )
		{
		}

		/// <summary>
		/// The place is set before the map, so that OnMapChange sees where the item now lies.
		/// </summary>
		public virtual void MoveToWorld( Point3D location, Map map )
		{
			if ( m_Deleted || !RemoveFromParent( false ) )
				return;
			Location = location;
			Map = map;
		}

		public void MoveToWorld( Point3D location )
		{
			MoveToWorld( location, Map );
		}

		/// <summary>
		/// Takes the item out of the world and keeps it (e.g. the mount item of an NPC that is not ridden).
		/// </summary>
		public void Internalize()
		{
			MoveToWorld( Point3D.Zero, Map.Internal );
		}

		public virtual void OnLocationChange( Point3D oldLocation )
		{
		}

		public virtual void OnMapChange()
		{
		}
		#endregion

		#region Delete, consume, stack, dupe
		public void Delete()
		{
			if ( m_Deleted )
				return;
			OnDelete();
			foreach ( Item item in new ArrayList( m_Items ) )
				item.Delete();
			RemoveFromParent( true );
			m_Deleted = true;
			World.RemoveItem( this );
			OnAfterDelete();
		}

		public virtual void OnDelete()
		{
		}

		public virtual void OnAfterDelete()
		{
		}

		public void Consume()
		{
			Consume( 1 );
		}

		public virtual void Consume( int amount )
		{
			Amount -= amount;
			if ( m_Amount <= 0 )
				Delete();
		}

		public bool StackWith( Mobile from, Item dropped )
		{
			return StackWith( from, dropped, true );
		}

		/// <summary>
		/// Joins dropped into this pile when both are stackable piles of the same kind.
		/// </summary>
		public virtual bool StackWith( Mobile from, Item dropped, bool playSound )
		{
			if ( dropped == this || !m_Stackable || !dropped.m_Stackable || dropped.GetType() != GetType() || dropped.m_ItemID != m_ItemID
				|| dropped.m_Hue != m_Hue || dropped.m_Name != m_Name || dropped.m_ManufactureID != m_ManufactureID || m_Amount + dropped.m_Amount > 60000 )
				return false;
			if ( playSound && from != null )
				from.PlaySound( GetDropSound() );
			Amount += dropped.m_Amount;
			dropped.Delete();
			return true;
		}

		public virtual int GetDropSound()
		{
			return -1;
		}

		/// <summary>
		/// A copy of the same class with all saved values (taken through Serialize/Deserialize), placed beside this item
		/// (the copy of a worn item goes into the backpack).
		/// </summary>
		public virtual Item Dupe( int amount )
		{
			Item copy = (Item)Activator.CreateInstance( GetType(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[]{ Serial.NewItem }, null );
			World.AddItem( copy );
			return Dupe( copy, amount );
		}

		protected Item Dupe( Item item, int amount )
		{
			MemoryStream stream = new MemoryStream();
			Serialize( new BinaryFileWriter( stream, true ) );
			stream.Position = 0;
			item.Deserialize( new BinaryFileReader( new BinaryReader( stream ) ) );
			item.Amount = amount;
			Mobile wearer = item.m_Parent as Mobile;
			if ( wearer != null )
			{
				wearer.Items.Remove( item );
				item.m_Parent = null;
				wearer.AddToBackpack( item );
			}
			return item;
		}
		#endregion

		#region Handlers the shard overrides
		/// <summary>
		/// A tool (shard addition) is used by double-click: the target picks what to work on.
		/// </summary>
		public virtual void OnDoubleClick( Mobile from )
		{
			if ( m_IsTool && ( RootParent == from || from.InRange( GetWorldLocation(), 2 ) ) )
			{
				from.SendMessage( "Was wollt ihr damit bearbeiten?" );
				from.Target = new Server.ME.Targeting.ToolTarget( this );
			}
		}

		public virtual void OnSingleClick( Mobile from )
		{
			if ( m_Name == null )
				LabelTo( from, LabelNumber );
			else if ( m_Amount > 1 )
				LabelTo( from, "{0} {1}", m_Amount, m_Plural != null ? m_Plural : m_Name );
			else
				LabelTo( from, m_Name );
		}

		public virtual bool OnMoveOver( Mobile m )
		{
			return true;
		}

		public virtual void OnSpeech( SpeechEventArgs e )
		{
		}

		public virtual void GetContextMenuEntries( Mobile from, ArrayList list )
		{
		}

		public virtual DeathMoveResult OnParentDeath( Mobile parent )
		{
			return m_LootType == LootType.Regular ? DeathMoveResult.MoveToCorpse : DeathMoveResult.MoveToBackpack;
		}

		public virtual bool CanEquip( Mobile m )
		{
			return m_Layer != Layer.Invalid && m.FindItemOnLayer( m_Layer ) == null;
		}

		/// <summary>
		/// May m wear item on layer beside this worn item?
		/// </summary>
		public virtual bool CheckConflictingLayer( Mobile m, Item item, Layer layer )
		{
			return m_Layer == layer;
		}
		#endregion

		#region Drag and drop
		public virtual bool OnDragLift( Mobile from )
		{
			return true;
		}

		/// <summary>
		/// Asked of the containers holding item before it is lifted out of them.
		/// </summary>
		public virtual bool CheckLift( Mobile from, Item item )
		{
			return m_Parent is Item ? ( (Item)m_Parent ).CheckLift( from, item ) : true;
		}

		public virtual bool OnDroppedToWorld( Mobile from, Point3D p )
		{
			return true;
		}

		public virtual bool OnDroppedInto( Mobile from, Container target, Point3D p )
		{
			return true;
		}

		/// <summary>
		/// Something is dropped onto this item: a plain item only takes a pile of its own kind.
		/// </summary>
		public virtual bool OnDragDrop( Mobile from, Item dropped )
		{
			return StackWith( from, dropped );
		}

		public BounceInfo GetBounce()
		{
			return m_Bounce;
		}

		/// <summary>
		/// The console client records where a lifted item came from and clears it after the drop.
		/// </summary>
		public void RecordBounce()
		{
			m_Bounce = new BounceInfo( this );
		}

		public void ClearBounce()
		{
			m_Bounce = null;
		}
		#endregion

		#region What clients are shown
		public string DisplayName{ get{ return m_Name != null ? m_Name : "#" + LabelNumber; } }

		public Packet RemovePacket{ get{ return new RemoveEntity( this ); } }

		public void LabelTo( Mobile to, string text )
		{
			to.Send( new UnicodeMessage( m_Serial, m_ItemID, MessageType.Label, 0x3B2, 3, "DEU", "", text ) );
		}

		public void LabelTo( Mobile to, string format, params object[] args )
		{
			LabelTo( to, String.Format( format, args ) );
		}

		public void LabelTo( Mobile to, int number )
		{
			LabelTo( to, "#" + number );
		}

		/// <summary>
		/// Text over the item for every client within 18 tiles.
		/// </summary>
		public void PublicOverheadMessage( MessageType type, int hue, string text )
		{
			Map map = Map;
			if ( map == null )
				return;
			Packet p = new UnicodeMessage( m_Serial, m_ItemID, type, hue, 3, "DEU", DisplayName, text );
			IPooledEnumerable clients = map.GetClientsInRange( GetWorldLocation(), 18 );
			foreach ( NetState state in clients )
				state.Send( p );
			clients.Free();
		}

		/// <summary>
		/// Flags of the world-item packet (0x20 = movable, 0x80 = hidden).
		/// </summary>
		public int GetPacketFlags()
		{
			return ( m_Movable ? 0x20 : 0 ) | ( m_Visible ? 0 : 0x80 );
		}
		#endregion

		#region Save and load
		public virtual void Serialize( GenericWriter writer )
		{
			writer.Write( (int)0 ); // version
			writer.Write( m_ItemID );
			writer.Write( m_Hue );
			writer.Write( m_Amount );
			writer.Write( m_Name );
			writer.Write( m_Weight );
			writer.Write( m_Movable );
			writer.Write( m_Visible );
			writer.Write( m_Stackable );
			writer.Write( (byte)m_Layer );
			writer.Write( (int)m_Light );
			writer.Write( (byte)m_LootType );
			writer.Write( (byte)m_Direction );
			writer.Write( m_Location );
			writer.Write( m_Map );
			writer.Write( m_Parent as Item );
			writer.Write( m_Parent as Mobile );
			writer.Write( m_ManufactureID );
			writer.Write( m_IsTool );
			writer.Write( m_Quality );
			writer.Write( m_Volume );
			writer.Write( m_WertInKupfer );
			writer.Write( (int)m_Geschlecht );
			writer.Write( m_Plural );
			writer.Write( (int)m_Material );
			writer.Write( m_MEFlags );
			writer.Write( m_AddedByAccountID );
			writer.Write( m_CharIDManufacturer );
			writer.Write( m_VermummtBenutzer );
		}

		/// <summary>
		/// The item puts itself back into its container or onto its mobile.
		/// </summary>
		public virtual void Deserialize( GenericReader reader )
		{
			reader.ReadInt();
			m_ItemID = reader.ReadInt();
			m_Hue = reader.ReadInt();
			m_Amount = reader.ReadInt();
			m_Name = reader.ReadString();
			m_Weight = reader.ReadDouble();
			m_Movable = reader.ReadBool();
			m_Visible = reader.ReadBool();
			m_Stackable = reader.ReadBool();
			m_Layer = (Layer)reader.ReadByte();
			m_Light = (LightType)reader.ReadInt();
			m_LootType = (LootType)reader.ReadByte();
			m_Direction = (Direction)reader.ReadByte();
			m_Location = reader.ReadPoint3D();
			m_Map = reader.ReadMap();
			Item parentItem = reader.ReadItem();
			Mobile parentMobile = reader.ReadMobile();
			m_ManufactureID = reader.ReadUShort();
			m_IsTool = reader.ReadBool();
			m_Quality = reader.ReadDouble();
			m_Volume = reader.ReadDouble();
			m_WertInKupfer = reader.ReadUInt();
			m_Geschlecht = (Geschlecht)reader.ReadInt();
			m_Plural = reader.ReadString();
			m_Material = (Material)reader.ReadInt();
			m_MEFlags = reader.ReadInt();
			m_AddedByAccountID = reader.ReadUShort();
			m_CharIDManufacturer = reader.ReadUShort();
			m_VermummtBenutzer = reader.ReadBool();
			if ( parentItem != null )
			{
				m_Parent = parentItem;
				if ( !parentItem.m_Items.Contains( this ) )
					parentItem.m_Items.Add( this );
				UpdateParentTotals();
			}
			else if ( parentMobile != null )
			{
				m_Parent = parentMobile;
				if ( !parentMobile.Items.Contains( this ) )
					parentMobile.Items.Add( this );
			}
		}
		#endregion

		public override string ToString()
		{
			return String.Format( "0x{0:X8} \"{1}\"", m_Serial.Value, DisplayName );
		}
	}

	/// <summary>
	/// Where a lifted item came from, so that a refused drop can put it back.
	/// </summary>
	public class BounceInfo
	{
		public Map m_Map;
		public Point3D m_Location, m_WorldLoc;
		public object m_Parent;

		public BounceInfo( Item item )
		{
			m_Map = item.Map;
			m_Location = item.Location;
			m_WorldLoc = item.GetWorldLocation();
			m_Parent = item.Parent;
		}
	}
}
