/*
 * Sorts points nearest first from a reference point, for non-generic sorting. GetInstance reuses
 * one comparer and rebinds its point on each call, so finish sorting before calling it again.
 */
using System.Collections;
using Server;

namespace Server.ME.Misc
{
	/// <summary>
	/// Alle Dinge, die vergleichbare Positionen haben.
	/// </summary>
	public class LocationComparer : IComparer
	{
		/// <summary>
		/// Singleton
		/// </summary>
		private static LocationComparer m_Instance = null;

		public static LocationComparer GetInstance(IPoint3D relativeTo)
		{
			if (m_Instance == null)
			{
				m_Instance = new LocationComparer(relativeTo);
			}
			else
			{
				m_Instance.m_RelativeTo = relativeTo;
			}

			return m_Instance;
		}

		/// <summary>
		/// Position, auf die alle anderen Pozitionen geprüft werden.
		/// </summary>
		private IPoint3D m_RelativeTo;

		public IPoint3D RelativeTo
		{
			get { return m_RelativeTo; }
			set { m_RelativeTo = value; }
		}

		public LocationComparer(IPoint3D relativeTo)
		{
			m_RelativeTo = relativeTo;
		}

		/// <summary>
		/// Squared distance with X and Y scaled by 11, so height weighs less: from (0,0,0), point
		/// (1,0,11) gives 121 + 121 = 242.
		/// </summary>
		private int GetDistance(IPoint3D p)
		{
			int xDelta = m_RelativeTo.X - p.X;
			int yDelta = m_RelativeTo.Y - p.Y;
			int zDelta = m_RelativeTo.Z - p.Z;

			xDelta *= 11;
			yDelta *= 11;

			return ( xDelta * xDelta ) + ( yDelta * yDelta ) + ( zDelta * zDelta );
		}

		public int Compare(object x, object y)
		{
			IPoint3D xPoint = x as IPoint3D;
			IPoint3D yPoint = y as IPoint3D;

			return GetDistance(xPoint) - GetDistance(yPoint);
		}
	}
}
