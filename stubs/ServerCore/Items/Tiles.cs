// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
// The client's tile and map files are not here: every tile is unknown (no name, no flags, no height) and the land is flat,
// unless a map file is put into Data/.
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

		/// <summary>
		/// The land tile from the map file Data/map&lt;n&gt;.mul if there is one (blocks of 8x8 tiles, column by column, each a
		/// 4-byte header and 64 tiles of graphic and height), else flat land.
		/// </summary>
		public Tile GetLandTile( int x, int y )
		{
			Tile tile = new Tile();
			string path = Path.Combine( "Data", "map" + m_Map.MapIndex + ".mul" );
			long offset = ( (long)( x >> 3 ) * ( m_Map.Height >> 3 ) + ( y >> 3 ) ) * 196 + 4 + ( ( y & 7 ) * 8 + ( x & 7 ) ) * 3;

			if ( x < 0 || y < 0 || !File.Exists( path ) )
				return tile;

			using ( BinaryReader reader = new BinaryReader( new FileStream( path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ) ) )
			{
				if ( offset + 3 <= reader.BaseStream.Length )
				{
					reader.BaseStream.Seek( offset, SeekOrigin.Begin );
					tile.ID = reader.ReadUInt16();
					tile.Z = reader.ReadSByte();
				}
			}

			return tile;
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
