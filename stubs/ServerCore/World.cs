// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Server.ME;
using Server.ME.Engines.Resources;
using Server.ME.Mobiles;
using Server.Network;

namespace Server
{
	/// <summary>
	/// Holds every item and mobile by serial and saves them to ./Saves/World.bin through their own Serialize:
	/// first the type name and serial of each object, then each object's data, so that Load can create all objects
	/// before any of them reads its references. The vendors' KI files (kiDirPath) are written on EventSink.WorldSave.
	/// </summary>
	public class World
	{
		private static Hashtable m_Items = new Hashtable();
		private static Hashtable m_Mobiles = new Hashtable();
		private static bool m_Loading;
		private static bool m_Saving;

		public static string SavePath = Path.Combine( "Saves", "World.bin" );
		public static string kiDirPath = Path.Combine( "Saves", "KI" );

		public static Hashtable Items{ get{ return m_Items; } }
		public static Hashtable Mobiles{ get{ return m_Mobiles; } }
		public static bool Loading{ get{ return m_Loading; } }

		#region Registry
		public static Item FindItem( Serial serial )
		{
			return (Item)m_Items[serial];
		}

		public static Mobile FindMobile( Serial serial )
		{
			return (Mobile)m_Mobiles[serial];
		}

		public static void AddItem( Item item )
		{
			m_Items[item.Serial] = item;
		}

		public static void AddMobile( Mobile m )
		{
			m_Mobiles[m.Serial] = m;
		}

		public static void RemoveItem( Item item )
		{
			m_Items.Remove( item.Serial );
		}

		public static void RemoveMobile( Mobile m )
		{
			m_Mobiles.Remove( m.Serial );
		}
		#endregion

		public static void Broadcast( int hue, string text )
		{
			foreach ( NetState state in NetState.Instances )
			{
				if ( state.Mobile != null )
					state.Mobile.SendMessage( hue, text );
			}
		}

		#region Save
		public static void Save()
		{
			Save( true );
		}

		public static void Save( bool message )
		{
			if ( m_Saving || m_Loading )
				return;

			m_Saving = true;

			if ( message )
				Broadcast( 0x35, "Die Welt wird gespeichert, bitte wartet." );

			try
			{
				Directory.CreateDirectory( Path.GetDirectoryName( SavePath ) );

				ArrayList mobiles = new ArrayList( m_Mobiles.Values );
				ArrayList items = new ArrayList( m_Items.Values );

				using ( BinaryWriter index = new BinaryWriter( new FileStream( SavePath + ".new", FileMode.Create ) ) )
				{
					WriteIndex( index, mobiles );
					WriteIndex( index, items );

					foreach ( Mobile m in mobiles )
						WriteData( index, m );
					foreach ( Item item in items )
						WriteData( index, item );
				}

				if ( File.Exists( SavePath ) )
					File.Delete( SavePath );
				File.Move( SavePath + ".new", SavePath );
			}
			finally
			{
				m_Saving = false;
			}

			EventSink.InvokeWorldSave( new WorldSaveEventArgs( message ) );

			if ( message )
				Broadcast( 0x35, "Die Welt wurde gespeichert." );
		}

		private static void WriteIndex( BinaryWriter writer, ArrayList list )
		{
			writer.Write( list.Count );
			foreach ( IEntity e in list )
			{
				writer.Write( e.GetType().FullName );
				writer.Write( e.Serial.Value );
			}
		}

		private static void WriteData( BinaryWriter writer, object o )
		{
			MemoryStream data = new MemoryStream();
			BinaryFileWriter w = new BinaryFileWriter( data, true );

			if ( o is Mobile )
				((Mobile)o).Serialize( w );
			else
				((Item)o).Serialize( w );

			byte[] bytes = data.ToArray();
			writer.Write( bytes.Length );
			writer.Write( bytes );
		}
		#endregion

		#region Load
		public static void Load()
		{
			if ( !File.Exists( SavePath ) )
			{
				Console.WriteLine( "World: no save found at {0}, starting empty", SavePath );
				return;
			}

			m_Loading = true;

			try
			{
				using ( BinaryReader reader = new BinaryReader( new FileStream( SavePath, FileMode.Open, FileAccess.Read ) ) )
				{
					ArrayList objects = ReadIndex( reader );
					objects.AddRange( ReadIndex( reader ) );

					foreach ( object o in objects )
					{
						byte[] bytes = reader.ReadBytes( reader.ReadInt32() );

						if ( o == null )
							continue;

						try
						{
							BinaryFileReader r = new BinaryFileReader( new BinaryReader( new MemoryStream( bytes ) ) );

							if ( o is Mobile )
								((Mobile)o).Deserialize( r );
							else
								((Item)o).Deserialize( r );
						}
						catch ( Exception e )
						{
							Console.WriteLine( "World: {0} {1} could not be loaded: {2}", o.GetType().Name, ((IEntity)o).Serial, e.Message );
						}
					}
				}
			}
			finally
			{
				m_Loading = false;
			}

			foreach ( Mobile m in new ArrayList( m_Mobiles.Values ) )
				m.UpdateRegion();

			Console.WriteLine( "World: loaded {0} mobiles and {1} items", m_Mobiles.Count, m_Items.Count );
		}

		/// <summary>
		/// Creates each listed object through its constructor taking a Serial and registers it; an unknown type
		/// leaves a null in the list, so its data is skipped.
		/// </summary>
		private static ArrayList ReadIndex( BinaryReader reader )
		{
			int count = reader.ReadInt32();
			ArrayList list = new ArrayList( count );

			for ( int i = 0; i < count; ++i )
			{
				string typeName = reader.ReadString();
				Serial serial = reader.ReadInt32();

				Type type = typeof( World ).Assembly.GetType( typeName );
				ConstructorInfo ctor = type == null ? null : type.GetConstructor( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[]{ typeof( Serial ) }, null );

				if ( ctor == null )
				{
					Console.WriteLine( "World: type {0} cannot be loaded", typeName );
					list.Add( null );
					continue;
				}

				object o = ctor.Invoke( new object[]{ serial } );

				if ( o is Mobile )
					AddMobile( (Mobile)o );
				else
					AddItem( (Item)o );

				list.Add( o );
			}

			return list;
		}
		#endregion
	}

	/// <summary>
	/// A facet of the world. The shard's facets are Mittelerde, Cyrorix and Auslagerungen; Internal holds what is
	/// out of the world (logged-out characters, stabled animals). There are no map files, so the land is flat at
	/// height 0 and everything may be placed everywhere.
	/// </summary>
	public class Map
	{
		public const int GlobalUpdateRange = 18;

		public static readonly Map[] Maps = new Map[0x100];

		public static readonly Map Mittelerde = new Map( 0, "Mittelerde", 6144, 4096 );
		public static readonly Map Cyrorix = new Map( 1, "Cyrorix", 2048, 2048 );
		public static readonly Map Auslagerungen = new Map( 2, "Auslagerungen", 6144, 4096 );
		public static readonly Map Internal = new Map( 0x7F, "Internal", 0, 0 );

		private int m_MapIndex;
		private string m_Name;
		private int m_Width;
		private int m_Height;
		private Region m_DefaultRegion;
		private TileMatrix m_Tiles;

		public Map( int mapIndex, string name, int width, int height )
		{
			m_MapIndex = mapIndex;
			m_Name = name;
			m_Width = width;
			m_Height = height;
			Maps[mapIndex] = this;
			m_DefaultRegion = new Region( name, this, MapID );
		}

		public int MapIndex{ get{ return m_MapIndex; } }

		/// <summary>
		/// The number the database stores for the map: its index plus one (Mittelerde 1, Auslagerungen 3).
		/// </summary>
		public int MapID{ get{ return m_MapIndex + 1; } }

		public string Name{ get{ return m_Name; } }
		public int Width{ get{ return m_Width; } }
		public int Height{ get{ return m_Height; } }
		public Region DefaultRegion{ get{ return m_DefaultRegion; } }

		public TileMatrix Tiles
		{
			get
			{
				if ( m_Tiles == null )
					m_Tiles = new TileMatrix( this );
				return m_Tiles;
			}
		}

		public override string ToString()
		{
			return m_Name;
		}

		public int GetAverageZ( int x, int y )
		{
			return Tiles.GetLandTile( x, y ).Z;
		}

		public bool CanSpawnMobile( Point2D p, int z )
		{
			return this != Internal && p.X >= 0 && p.Y >= 0 && p.X < m_Width && p.Y < m_Height;
		}

		#region Objects in range
		public IPooledEnumerable GetClientsInRange( Point3D p )
		{
			return GetClientsInRange( p, GlobalUpdateRange );
		}

		public IPooledEnumerable GetClientsInRange( Point3D p, int range )
		{
			ArrayList list = new ArrayList();

			foreach ( NetState state in NetState.Instances )
			{
				Mobile m = state.Mobile;

				if ( m != null && m.Map == this && Utility.InRange( m.Location, p, range ) )
					list.Add( state );
			}

			return new PooledEnumerable( list );
		}

		public IPooledEnumerable GetMobilesInRange( Point3D p, int range )
		{
			ArrayList list = new ArrayList();

			foreach ( Mobile m in World.Mobiles.Values )
			{
				if ( !m.Deleted && m.Map == this && Utility.InRange( m.Location, p, range ) )
					list.Add( m );
			}

			return new PooledEnumerable( list );
		}

		public IPooledEnumerable GetItemsInRange( Point3D p, int range )
		{
			return GetItemsInBounds( new Rectangle2D( p.X - range, p.Y - range, range * 2 + 1, range * 2 + 1 ) );
		}

		public IPooledEnumerable GetItemsInBounds( Rectangle2D bounds )
		{
			ArrayList list = new ArrayList();

			foreach ( Item item in World.Items.Values )
			{
				if ( !item.Deleted && item.Parent == null && item.Map == this && bounds.Contains( item.Location ) )
					list.Add( item );
			}

			return new PooledEnumerable( list );
		}

		public IPooledEnumerable GetObjectsInRange( Point3D p )
		{
			return GetObjectsInRange( p, GlobalUpdateRange );
		}

		public IPooledEnumerable GetObjectsInRange( Point3D p, int range )
		{
			return GetObjectsInBounds( new Rectangle2D( p.X - range, p.Y - range, range * 2 + 1, range * 2 + 1 ) );
		}

		public IPooledEnumerable GetObjectsInBounds( Rectangle2D bounds )
		{
			ArrayList list = new ArrayList();

			foreach ( Mobile m in World.Mobiles.Values )
			{
				if ( !m.Deleted && m.Map == this && bounds.Contains( m.Location ) )
					list.Add( m );
			}

			foreach ( Item item in GetItemsInBounds( bounds ) )
				list.Add( item );

			return new PooledEnumerable( list );
		}
		#endregion
	}

	/// <summary>
	/// The result of a range query: a plain list that is walked once.
	/// </summary>
	public class PooledEnumerable : IPooledEnumerable
	{
		private ArrayList m_List;

		public PooledEnumerable( ArrayList list )
		{
			m_List = list;
		}

		public IEnumerator GetEnumerator()
		{
			return m_List.GetEnumerator();
		}

		public void Free()
		{
		}
	}

	/// <summary>
	/// An area of a map with its rules. Every map has a default region covering all of it; further regions are
	/// registered with their areas, and Find gives the one registered last that contains a point. The shard keys
	/// bank accounts, spawn points and resource tables (regionen_herstellung) by UId.
	/// </summary>
	public class Region
	{
		private static ArrayList m_Regions = new ArrayList();

		private string m_Name;
		private Map m_Map;
		private int m_UId;
		private Rectangle2D[] m_Area;
		private RegionType m_RegionType;
		private bool m_AllowFighting = true;
		private bool m_AllowXPGain = true;
		private ArrayList m_SpawnedNPCs = new ArrayList();

		public Region( string name, Map map, int uid, params Rectangle2D[] area )
		{
			m_Name = name;
			m_Map = map;
			m_UId = uid;
			m_Area = area;
			m_Regions.Add( this );
		}

		public static ArrayList Regions{ get{ return m_Regions; } }

		public string Name{ get{ return m_Name; } }
		public string NameIntern{ get{ return m_Name; } }
		public Map Map{ get{ return m_Map; } }
		public int UId{ get{ return m_UId; } }
		public Rectangle2D[] Area{ get{ return m_Area; } }
		public RegionType RegionType{ get{ return m_RegionType; } set{ m_RegionType = value; } }
		public bool AllowFighting{ get{ return m_AllowFighting; } set{ m_AllowFighting = value; } }
		public bool AllowXPGain{ get{ return m_AllowXPGain; } set{ m_AllowXPGain = value; } }

		public override string ToString()
		{
			return m_Name;
		}

		public bool Contains( Point3D p )
		{
			if ( m_Area.Length == 0 )
				return true;

			foreach ( Rectangle2D rect in m_Area )
				if ( rect.Contains( p ) )
					return true;

			return false;
		}

		public static Region Find( Point3D p, Map map )
		{
			if ( map == null )
				return Map.Internal.DefaultRegion;

			for ( int i = m_Regions.Count - 1; i >= 0; --i )
			{
				Region r = (Region)m_Regions[i];

				if ( r.m_Map == map && r != map.DefaultRegion && r.Contains( p ) )
					return r;
			}

			return map.DefaultRegion;
		}

		public static Region FindByUId( int uid )
		{
			foreach ( Region r in m_Regions )
				if ( r.m_UId == uid )
					return r;

			return null;
		}

		public void RemoveSpawnedNPC( SpawnedNPC npc )
		{
			m_SpawnedNPCs.Remove( npc );
		}

		public virtual bool OnSkillUse( Mobile m, int skill )
		{
			return true;
		}

		public virtual bool OnDeath( Mobile m )
		{
			return true;
		}

		public virtual void OnSpeech( SpeechEventArgs args )
		{
		}

		/// <summary>
		/// The resources of the given class that the region at the point yields, each with its chance.
		/// </summary>
		public static ArrayList GetResourceExploitationInfosFor( Point3D p, Map map, ResourceClass resourceClass )
		{
			Region region = Find( p, map );
			ArrayList list = new ArrayList();

			object[][] data = Server.ME.Database.Database.ExecuteQuery( "SELECT herstellungsid, chance, min_menge, max_menge FROM regionen_herstellung WHERE region_id={0} AND rohstoffklasse={1}", region.UId, (int)resourceClass );

			if ( !Server.ME.Database.Database.IsEmptyResult( data ) )
			{
				for ( int i = 0; i < data.Length; ++i )
					list.Add( new ResourceExploitationInfo( (ushort)data[i][0], (int)(ushort)data[i][1], (byte)data[i][2], (byte)data[i][3] ) );
			}

			return list;
		}
	}
}
