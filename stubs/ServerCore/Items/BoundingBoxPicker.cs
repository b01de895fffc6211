// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
using System;
using Server.Targeting;

namespace Server
{
	/// <summary>
	/// Lets a mobile pick two corners of an area, then hands the box (lowest corner first) to the callback.
	/// </summary>
	public class BoundingBoxPicker
	{
		public static void Begin( Mobile from, BoundingBoxCallback callback, object state )
		{
			from.SendMessage( "Wählt die erste Ecke des Bereichs." );
			from.Target = new PickTarget( callback, state, null, Point3D.Zero );
		}

		private class PickTarget : Target
		{
			private BoundingBoxCallback m_Callback;
			private object m_State;
			private Map m_Map;
			private Point3D m_First;

			public PickTarget( BoundingBoxCallback callback, object state, Map map, Point3D first ) : base( -1, true )
			{
				m_Callback = callback;
				m_State = state;
				m_Map = map;
				m_First = first;
			}

			protected override void OnTarget( Mobile from, object targeted )
			{
				IPoint3D p = targeted as IPoint3D;
				if ( p == null )
					return;
				Point3D corner = p is Item ? ( (Item)p ).GetWorldTop() : new Point3D( p );
				if ( m_Map == null )
				{
					from.SendMessage( "Wählt die zweite Ecke des Bereichs." );
					from.Target = new PickTarget( m_Callback, m_State, from.Map, corner );
				}
				else if ( from.Map != m_Map )
					from.SendMessage( "Beide Ecken müssen auf derselben Karte liegen." );
				else
				{
					Point3D start = new Point3D( Math.Min( m_First.X, corner.X ), Math.Min( m_First.Y, corner.Y ), Math.Min( m_First.Z, corner.Z ) );
					Point3D end = new Point3D( Math.Max( m_First.X, corner.X ), Math.Max( m_First.Y, corner.Y ), Math.Max( m_First.Z, corner.Z ) );
					m_Callback( from, m_Map, start, end, m_State );
				}
			}
		}
	}
}
