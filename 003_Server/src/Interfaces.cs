/*
 * Declares small contracts shared across the server: 2D and 3D points, entities with serial and
 * map, hued items, party hooks, pooled enumeration that must be freed, and vendors.
 */
using System;
using System.Collections;

namespace Server
{
	public interface IPoint2D
	{
		int X{ get; }
		int Y{ get; }
	}

	public interface IPoint3D : IPoint2D
	{
		int Z{ get; }
	}

	/// <summary>
	/// Inherits X, Y and Z through IPoint3D and also exposes Location, so an entity fits wherever a
	/// point is expected.
	/// </summary>
	public interface IEntity : IPoint3D
	{
		Serial Serial{ get; }
		Point3D Location{ get; }
		Map Map{ get; }
	}

	public interface IHued
	{
		int HuedItemID{ get; }
	}

	public interface IParty
	{
		void OnAusdauerChanged( Mobile m );
		void OnStatsQuery( Mobile beholder, Mobile beheld );
	}

	public interface IPooledEnumerable : IEnumerable
	{
		void Free();
	}

	public interface IPooledEnumerator : IEnumerator
	{
		IPooledEnumerable Enumerable{ get; set; }
		void Free();
	}

	public interface IVendor
	{
		bool OnBuyItems( Mobile from, ArrayList list );
		bool OnSellItems( Mobile from, ArrayList list );
		DateTime LastRestock{ get; set; }
		TimeSpan RestockDelay{ get; }
		void Restock();
	}
}
