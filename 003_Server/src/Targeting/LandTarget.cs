/*
 * Represents a targeted land tile as a point, with its height and tile ID resolved from the map
 * once at construction.
 */
using System;
using Server;

namespace Server.Targeting
{
	public class LandTarget : IPoint3D
	{
		private Point3D m_Location;
		private int m_TileID;

		public LandTarget( Point3D location, Map map )
		{
			m_Location = location;

			// With no map, Z stays as passed and the tile ID stays 0.
			if ( map != null )
			{
				// The given Z is replaced by the map's average ground height at X and Y.
				m_Location.Z = map.GetAverageZ( m_Location.X, m_Location.Y );

				// Masking keeps the low 14 bits, which are then used as the index into
				// TileData.LandTable.
				m_TileID = map.Tiles.GetLandTile( m_Location.X, m_Location.Y ).ID & 0x3FFF;
			}
		}

		/// <summary>
		/// Name and Flags are looked up in the land table on each access.
		/// </summary>
		[PropertyAccessFlag( AccessFlag.AccessibleForTechAdmin )]
		public string Name{ get{ return TileData.LandTable[m_TileID].Name; } }
		[PropertyAccessFlag( AccessFlag.AccessibleForTechAdmin )]
		public TileFlag Flags{ get{ return TileData.LandTable[m_TileID].Flags; } }
		[PropertyAccessFlag( AccessFlag.AccessibleForTechAdmin )]
		public int TileID{ get{ return m_TileID; } }
		[PropertyAccessFlag( AccessFlag.AccessibleForTechAdmin )]
		public Point3D Location{ get{ return m_Location; } }

		[PropertyAccessFlag( AccessFlag.AccessibleForTechAdmin )]
		public int X{ get{ return m_Location.X; } }
		[PropertyAccessFlag( AccessFlag.AccessibleForTechAdmin )]
		public int Y{ get{ return m_Location.Y; } }
		[PropertyAccessFlag( AccessFlag.AccessibleForTechAdmin )]
		public int Z{ get{ return m_Location.Z; } }
	}
}
