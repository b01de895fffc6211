/*
 * Represents a targeted static item as a point whose Z is lifted by the item's height, with name
 * and flags looked up from the item tile table.
 */
using System;
using Server;

namespace Server.Targeting
{
	public class StaticTarget : IPoint3D
	{
		private Point3D m_Location;
		private int m_ItemID;

		public StaticTarget( Point3D location, int itemID )
		{
			m_Location = location;
			m_ItemID = itemID;

			// For example, Z 5 with CalcHeight 10 is stored as 15. itemID must be a valid index
			// into TileData.ItemTable.
			m_Location.Z += TileData.ItemTable[m_ItemID].CalcHeight;
		}

		[PropertyAccessFlag( AccessFlag.AccessibleForTechAdmin )]
		public Point3D Location{ get{ return m_Location; } }
		[PropertyAccessFlag( AccessFlag.AccessibleForTechAdmin )]
		public string Name{ get{ return TileData.ItemTable[m_ItemID].Name; } }
		[PropertyAccessFlag( AccessFlag.AccessibleForTechAdmin )]
		public TileFlag Flags{ get{ return TileData.ItemTable[m_ItemID].Flags; } }
		[PropertyAccessFlag( AccessFlag.AccessibleForTechAdmin )]
		public int X{ get{ return m_Location.X; } }
		[PropertyAccessFlag( AccessFlag.AccessibleForTechAdmin )]
		public int Y{ get{ return m_Location.Y; } }
		[PropertyAccessFlag( AccessFlag.AccessibleForTechAdmin )]
		public int Z{ get{ return m_Location.Z; } }
		[PropertyAccessFlag( AccessFlag.AccessibleForTechAdmin )]
		public int ItemID{ get{ return m_ItemID; } }
	}
}
