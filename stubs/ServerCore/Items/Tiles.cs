// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
// The client's tile and map files are not here: every tile is unknown (no name, no flags, no height) and the land is flat.
using System;
using System.IO;

namespace Server
{
	[Flags]
	public enum TileFlag : long
	{
		None = 0
	}

	public struct LandData
	{
		public string Name;
		public TileFlag Flags;
	}

	public struct ItemData
	{
		public string Name;
		public TileFlag Flags;
		public int CalcHeight;
	}

	public class TileData
	{
		public static readonly LandData[] LandTable = new LandData[0x4000];
		public static readonly ItemData[] ItemTable = new ItemData[0x4000];
	}

	/// <summary>
	/// A land tile: its graphic and height.
	/// </summary>
	public struct Tile
	{
		public int ID, Z;
	}

	/// <summary>
	/// The tiles of a map. The statics files (Data/staidx&lt;n&gt;.mul, Data/statics&lt;n&gt;.mul) start empty.
	/// </summary>
	public class TileMatrix
	{
		private Map m_Map;
		private FileStream m_IndexStream, m_DataStream;

		public TileMatrix( Map map )
		{
			m_Map = map;
		}

		public Tile GetLandTile( int x, int y )
		{
			return new Tile();
		}

		public FileStream IndexStream{ get{ return m_IndexStream != null ? m_IndexStream : ( m_IndexStream = Open( "staidx" ) ); } }
		public FileStream DataStream{ get{ return m_DataStream != null ? m_DataStream : ( m_DataStream = Open( "statics" ) ); } }

		private FileStream Open( string name )
		{
			Directory.CreateDirectory( "Data" );
			return new FileStream( Path.Combine( "Data", name + m_Map.MapIndex + ".mul" ), FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite );
		}
	}
}
