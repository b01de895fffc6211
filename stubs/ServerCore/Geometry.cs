// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
using System;

namespace Server
{
	/// <summary>
	/// Identity of an item or mobile: mobiles count up from 1, items from 0x40000000.
	/// </summary>
	public struct Serial : IComparable
	{
		private int m_Serial;

		private static int m_LastMobile = 0;
		private static int m_LastItem = 0x40000000;

		public static readonly Serial MinusOne = new Serial( -1 );
		public static readonly Serial Zero = new Serial( 0 );

		private Serial( int serial )
		{
			m_Serial = serial;
		}

		public static Serial NewMobile
		{
			get
			{
				do { ++m_LastMobile; } while ( World.FindMobile( m_LastMobile ) != null );
				return new Serial( m_LastMobile );
			}
		}

		public static Serial NewItem
		{
			get
			{
				do { ++m_LastItem; } while ( World.FindItem( m_LastItem ) != null );
				return new Serial( m_LastItem );
			}
		}

		public int Value{ get{ return m_Serial; } }

		public override int GetHashCode()
		{
			return m_Serial;
		}

		public int CompareTo( Serial other )
		{
			return m_Serial.CompareTo( other.m_Serial );
		}

		public int CompareTo( object other )
		{
			if ( other is Serial )
				return CompareTo( (Serial)other );
			if ( other == null )
				return 1;
			throw new ArgumentException();
		}

		public override bool Equals( object o )
		{
			return ( o is Serial ) && ((Serial)o).m_Serial == m_Serial;
		}

		public override string ToString()
		{
			return String.Format( "0x{0:X8}", m_Serial );
		}

		public static implicit operator int( Serial a )
		{
			return a.m_Serial;
		}

		public static implicit operator Serial( int a )
		{
			return new Serial( a );
		}
	}

	public struct Point2D : IPoint2D
	{
		public int m_X;
		public int m_Y;

		public Point2D( int x, int y )
		{
			m_X = x;
			m_Y = y;
		}

		public int X{ get{ return m_X; } set{ m_X = value; } }
		public int Y{ get{ return m_Y; } set{ m_Y = value; } }

		public override string ToString()
		{
			return String.Format( "({0}, {1})", m_X, m_Y );
		}

		public override bool Equals( object o )
		{
			return ( o is IPoint2D ) && ((IPoint2D)o).X == m_X && ((IPoint2D)o).Y == m_Y;
		}

		public override int GetHashCode()
		{
			return m_X ^ ( m_Y << 16 );
		}

		public static bool operator ==( Point2D l, Point2D r )
		{
			return l.m_X == r.m_X && l.m_Y == r.m_Y;
		}

		public static bool operator !=( Point2D l, Point2D r )
		{
			return !( l == r );
		}
	}

	public struct Point3D : IPoint3D
	{
		public int m_X;
		public int m_Y;
		public int m_Z;

		public static readonly Point3D Zero = new Point3D( 0, 0, 0 );

		public Point3D( int x, int y, int z )
		{
			m_X = x;
			m_Y = y;
			m_Z = z;
		}

		public Point3D( IPoint3D p ) : this( p.X, p.Y, p.Z )
		{
		}

		public int X{ get{ return m_X; } set{ m_X = value; } }
		public int Y{ get{ return m_Y; } set{ m_Y = value; } }
		public int Z{ get{ return m_Z; } set{ m_Z = value; } }

		public override string ToString()
		{
			return String.Format( "({0}, {1}, {2})", m_X, m_Y, m_Z );
		}

		/// <summary>
		/// "x y z", as the shard writes places into its texts.
		/// </summary>
		public string NoCommaString()
		{
			return String.Format( "{0} {1} {2}", m_X, m_Y, m_Z );
		}

		public override bool Equals( object o )
		{
			return ( o is IPoint3D ) && ((IPoint3D)o).X == m_X && ((IPoint3D)o).Y == m_Y && ((IPoint3D)o).Z == m_Z;
		}

		public override int GetHashCode()
		{
			return m_X ^ ( m_Y << 12 ) ^ ( m_Z << 24 );
		}

		public static bool operator ==( Point3D l, Point3D r )
		{
			return l.m_X == r.m_X && l.m_Y == r.m_Y && l.m_Z == r.m_Z;
		}

		public static bool operator !=( Point3D l, Point3D r )
		{
			return !( l == r );
		}
	}

	public struct Rectangle2D
	{
		private Point2D m_Start;
		private Point2D m_End;

		public Rectangle2D( int x, int y, int width, int height )
		{
			m_Start = new Point2D( x, y );
			m_End = new Point2D( x + width, y + height );
		}

		public Point2D Start{ get{ return m_Start; } set{ m_Start = value; } }
		public int X{ get{ return m_Start.X; } }
		public int Y{ get{ return m_Start.Y; } }
		public int Width{ get{ return m_End.X - m_Start.X; } }
		public int Height{ get{ return m_End.Y - m_Start.Y; } }

		public bool Contains( IPoint2D p )
		{
			return m_Start.X <= p.X && m_Start.Y <= p.Y && m_End.X > p.X && m_End.Y > p.Y;
		}

		public override string ToString()
		{
			return String.Format( "({0}, {1})+({2}, {3})", X, Y, Width, Height );
		}
	}

	public enum Direction : byte
	{
		North = 0x0,
		Right = 0x1,
		East = 0x2,
		Down = 0x3,
		South = 0x4,
		Left = 0x5,
		West = 0x6,
		Up = 0x7,
		Mask = 0x7,
		Running = 0x80
	}

	/// <summary>
	/// Where a worn item sits; the numbers are those the game client and the shard's database use.
	/// </summary>
	public enum Layer : byte
	{
		/// <summary>
		/// The numbers match the engine's layers, but the engine also names slots this stub leaves
		/// out, such as one-handed weapons, rings, earrings and the layers after Mount.
		/// </summary>
		Invalid = 0,
		FirstValid = 1,
		TwoHanded = 2,
		Shoes = 3,
		Pants = 4,
		Shirt = 5,
		Helm = 6,
		Gloves = 7,
		Neck = 10,
		Hair = 11,
		InnerTorso = 13,
		FacialHair = 16,
		MiddleTorso = 17,
		Arms = 19,
		Cloak = 20,
		Backpack = 21,
		OuterTorso = 22,
		OuterLegs = 23,
		InnerLegs = 24,
		Mount = 25
	}

	/// <summary>
	/// Only two of the engine's many light shapes exist here.
	/// </summary>
	public enum LightType
	{
		Circle150,
		Circle300
	}

	/// <summary>
	/// The graphic of a mobile. Its kind (human, animal, sea, monster) and the shard's peoples follow from the id,
	/// as the table below gives it.
	/// </summary>
	public struct Body
	{
		private int m_BodyID;

		#region Body ids of the peoples (male, female)
		private static readonly int[] m_Mensch = new int[]{ 400, 401 };
		private static readonly int[] m_Sindar = new int[]{ 605, 606 };
		private static readonly int[] m_Zwerg = new int[]{ 666, 667 };
		private static readonly int[] m_Hobbit = new int[]{ 668, 669 };
		private static readonly int[] m_Snaga = new int[]{ 670, 671 };
		#endregion

		public Body( int bodyID )
		{
			m_BodyID = bodyID;
		}

		public bool IsMensch{ get{ return Array.IndexOf( m_Mensch, m_BodyID ) >= 0; } }
		public bool IsSindar{ get{ return Array.IndexOf( m_Sindar, m_BodyID ) >= 0; } }
		public bool IsZwerg{ get{ return Array.IndexOf( m_Zwerg, m_BodyID ) >= 0; } }
		public bool IsHobbit{ get{ return Array.IndexOf( m_Hobbit, m_BodyID ) >= 0; } }
		public bool IsSnaga{ get{ return Array.IndexOf( m_Snaga, m_BodyID ) >= 0; } }

		/// <summary>
		/// The engine reads each body's kind from its body table data at start; this stub derives
		/// it from fixed ranges instead. 0 or below gives Empty, the peoples' ids and 400 to 403
		/// give Human, 0x96 to 0x99 give Sea, 0xC8 up to 399 give Animal, and any other id, such as
		/// 1000 or 404, gives Monster.
		/// </summary>
		public BodyType Type
		{
			get
			{
				if ( m_BodyID <= 0 )
					return BodyType.Empty;
				if ( IsMensch || IsSindar || IsZwerg || IsHobbit || IsSnaga || ( m_BodyID >= 400 && m_BodyID <= 403 ) )
					return BodyType.Human;
				if ( m_BodyID >= 0x96 && m_BodyID <= 0x99 )
					return BodyType.Sea;
				if ( m_BodyID >= 0xC8 && m_BodyID < 400 )
					return BodyType.Animal;
				return BodyType.Monster;
			}
		}

		public bool IsHuman{ get{ return Type == BodyType.Human; } }
		public bool IsAnimal{ get{ return Type == BodyType.Animal; } }
		public bool IsSea{ get{ return Type == BodyType.Sea; } }
		public bool IsMonster{ get{ return Type == BodyType.Monster; } }
		public bool IsFemale
		{
			get
			{
				return m_BodyID == 401 || m_BodyID == 403 || m_BodyID == m_Mensch[1] || m_BodyID == m_Sindar[1] || m_BodyID == m_Zwerg[1]
					|| m_BodyID == m_Hobbit[1] || m_BodyID == m_Snaga[1];
			}
		}

		public override string ToString()
		{
			return String.Format( "0x{0:X}", m_BodyID );
		}

		public override int GetHashCode()
		{
			return m_BodyID;
		}

		public override bool Equals( object o )
		{
			return ( o is Body ) && ((Body)o).m_BodyID == m_BodyID;
		}

		public static bool operator ==( Body l, Body r )
		{
			return l.m_BodyID == r.m_BodyID;
		}

		public static bool operator !=( Body l, Body r )
		{
			return l.m_BodyID != r.m_BodyID;
		}

		public static implicit operator int( Body a )
		{
			return a.m_BodyID;
		}

		public static implicit operator Body( int a )
		{
			return new Body( a );
		}
	}
}
