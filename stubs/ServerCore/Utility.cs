// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
using System;
using System.Globalization;
using System.Net;
using Server.Network;

namespace Server
{
	public class Utility
	{
		private static Random m_Random = new Random();

		#region Random
		public static int Random( int count )
		{
			return count <= 0 ? 0 : m_Random.Next( count );
		}

		/// <summary>
		/// A number from..from+count-1.
		/// </summary>
		public static int Random( int from, int count )
		{
			return from + Random( count );
		}

		public static int RandomMinMax( int min, int max )
		{
			if ( min > max )
			{
				int copy = min;
				min = max;
				max = copy;
			}
			return min + m_Random.Next( max - min + 1 );
		}

		public static double RandomDouble()
		{
			return m_Random.NextDouble();
		}

		public static bool RandomBool()
		{
			return m_Random.Next( 2 ) == 0;
		}

		public static int RandomList( params int[] list )
		{
			return list[m_Random.Next( list.Length )];
		}

		public static int RandomNeutralHue()
		{
			return Random( 1801, 108 );
		}

		public static int RandomYellowHue()
		{
			return Random( 1701, 50 );
		}
		#endregion

		#region Parsing
		/// <summary>
		/// Decimal or hexadecimal (0x...) text; anything else gives 0.
		/// </summary>
		public static int ToInt32( string value )
		{
			int result;
			if ( value != null && value.StartsWith( "0x" ) )
			{
				if ( Int32.TryParse( value.Substring( 2 ), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result ) )
					return result;
			}
			else if ( Int32.TryParse( value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result ) )
			{
				return result;
			}
			return 0;
		}

		/// <summary>
		/// The shard's machines are German: a decimal comma (its caller turns a typed point into one).
		/// </summary>
		public static double ToDouble( string value )
		{
			double result;
			if ( Double.TryParse( value, NumberStyles.Float, CultureInfo.GetCultureInfo( "de-DE" ), out result ) )
				return result;
			return 0.0;
		}

		public static string GetGermanBoolString( bool value )
		{
			return value ? "Ja" : "Nein";
		}

		/// <summary>
		/// The database's stat ids count from 1 in the order of StatType (1 = KL ... 6 = KK).
		/// </summary>
		public static StatType GetStatTypeFromDBID( byte id )
		{
			return (StatType)( 1 << id );
		}

		/// <summary>
		/// The first letter of the database text: m, w or s; anything else is undefiniert.
		/// </summary>
		public static Geschlecht GetGeschlechtFromString( string value )
		{
			if ( value == null || value.Length == 0 )
				return Geschlecht.undefiniert;

			switch ( Char.ToLower( value[0] ) )
			{
				case 'm': return Geschlecht.m;
				case 'w': return Geschlecht.w;
				case 's': return Geschlecht.s;
				default: return Geschlecht.undefiniert;
			}
		}

		/// <summary>
		/// An address pattern of four dot-separated parts, each a number, a range a-b or *.
		/// </summary>
		public static bool IPMatch( string val, IPAddress ip )
		{
			string[] parts = val.Split( '.' );
			byte[] bytes = ip.GetAddressBytes();

			if ( parts.Length != 4 || bytes.Length != 4 )
				return false;

			for ( int i = 0; i < 4; ++i )
			{
				string part = parts[i].Trim();

				if ( part == "*" )
					continue;

				int dash = part.IndexOf( '-' );
				int low = ToInt32( dash < 0 ? part : part.Substring( 0, dash ) );
				int high = dash < 0 ? low : ToInt32( part.Substring( dash + 1 ) );

				if ( bytes[i] < low || bytes[i] > high )
					return false;
			}

			return true;
		}
		#endregion

		#region Geometry
		public static bool InRange( Point3D p1, Point3D p2, int range )
		{
			return ( p1.X >= ( p2.X - range ) ) && ( p1.X <= ( p2.X + range ) ) && ( p1.Y >= ( p2.Y - range ) ) && ( p1.Y <= ( p2.Y + range ) );
		}

		public static Direction GetDirection( IPoint2D from, IPoint2D to )
		{
			int dx = to.X - from.X;
			int dy = to.Y - from.Y;

			int adx = Math.Abs( dx );
			int ady = Math.Abs( dy );

			if ( adx >= ady * 3 )
				return dx > 0 ? Direction.East : Direction.West;
			if ( ady >= adx * 3 )
				return dy > 0 ? Direction.South : Direction.North;
			if ( dx > 0 )
				return dy > 0 ? Direction.Down : Direction.Right;
			return dy > 0 ? Direction.Left : Direction.Up;
		}
		#endregion
	}

	/// <summary>
	/// Sounds and graphic effects: every client near the place gets one line.
	/// </summary>
	public class Effects
	{
		private static void SendNear( IPoint3D p, Map map, string tag, string text )
		{
			if ( map == null )
				return;

			foreach ( NetState state in map.GetClientsInRange( new Point3D( p ) ) )
				state.Print( tag, text );
		}

		public static void PlaySound( IPoint3D p, Map map, int soundID )
		{
			if ( soundID > -1 )
				SendNear( p, map, "sound", soundID.ToString() );
		}

		public static void SendLocationEffect( IPoint3D p, Map map, int itemID, int duration )
		{
			SendNear( p, map, "effect", String.Format( "0x{0:X} at {1}, {2}, {3} for {4}", itemID, p.X, p.Y, p.Z, duration ) );
		}

		public static void SendMovingEffect( IEntity from, IEntity to, int itemID, int speed, int duration, bool fixedDirection, bool explodes )
		{
			SendNear( from, from.Map, "effect", String.Format( "0x{0:X} moving from {1} to {2}", itemID, from.Serial, to.Serial ) );
		}
	}

	/// <summary>
	/// Text comparisons that ignore upper and lower case.
	/// </summary>
	public class Insensitive
	{
		public static int Compare( string a, string b )
		{
			return String.Compare( a, b, StringComparison.OrdinalIgnoreCase );
		}

		public static bool Equals( string a, string b )
		{
			return String.Equals( a, b, StringComparison.OrdinalIgnoreCase );
		}

		public static bool StartsWith( string a, string b )
		{
			return a != null && b != null && a.StartsWith( b, StringComparison.OrdinalIgnoreCase );
		}
	}
}
