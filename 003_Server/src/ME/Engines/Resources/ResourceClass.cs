using System;

namespace Server.ME.Engines.Resources
{
	/// <summary>
	/// The values are the rohstoffklasse ids of the database.
	/// </summary>
	public enum ResourceClass : byte
	{
		Keine = 0,
		Holz = 1,
		Fisch = 2,
		Erz = 3,
		Kraeuter = 4
	}

	/// <summary>
	/// A tree graphic (static id) and the product (herstellung id) its wood gives.
	/// </summary>
	public struct TreeInfo
	{
		public static readonly TreeInfo Null = new TreeInfo( 0, 0 );

		private int m_StaticID;
		private ushort m_ManufactureID;

		public int StaticID{ get{ return m_StaticID; } }
		public ushort ManufactureID{ get{ return m_ManufactureID; } }

		public TreeInfo( int staticID, int manufactureID )
		{
			m_StaticID = staticID;
			m_ManufactureID = (ushort)manufactureID;
		}

		public static bool operator ==( TreeInfo a, TreeInfo b )
		{
			return a.m_StaticID == b.m_StaticID && a.m_ManufactureID == b.m_ManufactureID;
		}

		public static bool operator !=( TreeInfo a, TreeInfo b )
		{
			return !( a == b );
		}

		public override bool Equals( object o )
		{
			return o is TreeInfo && (TreeInfo)o == this;
		}

		public override int GetHashCode()
		{
			return m_StaticID ^ ( m_ManufactureID << 16 );
		}
	}

	/// <summary>
	/// What a region yields of one resource: the product, its chance out of 10000 and the range
	/// of the amount a spot holds.
	/// </summary>
	public struct ResourceExploitationInfo
	{
		public static readonly ResourceExploitationInfo Null = new ResourceExploitationInfo( 0, 0, 0, 0 );

		private ushort m_ManufactureID;
		private int m_Chance;
		private int m_MinAmount;
		private int m_MaxAmount;

		public ushort ManufactureID{ get{ return m_ManufactureID; } }
		public int Chance{ get{ return m_Chance; } }
		public int MinAmount{ get{ return m_MinAmount; } }
		public int MaxAmount{ get{ return m_MaxAmount; } }

		public ResourceExploitationInfo( ushort manufactureID, int chance, int minAmount, int maxAmount )
		{
			m_ManufactureID = manufactureID;
			m_Chance = chance;
			m_MinAmount = minAmount;
			m_MaxAmount = maxAmount;
		}

		public static bool operator ==( ResourceExploitationInfo a, ResourceExploitationInfo b )
		{
			return a.m_ManufactureID == b.m_ManufactureID && a.m_Chance == b.m_Chance && a.m_MinAmount == b.m_MinAmount && a.m_MaxAmount == b.m_MaxAmount;
		}

		public static bool operator !=( ResourceExploitationInfo a, ResourceExploitationInfo b )
		{
			return !( a == b );
		}

		public override bool Equals( object o )
		{
			return o is ResourceExploitationInfo && (ResourceExploitationInfo)o == this;
		}

		public override int GetHashCode()
		{
			return m_ManufactureID ^ ( m_Chance << 16 );
		}
	}
}
