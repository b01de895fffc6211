/*
 * Vendor buy helpers: a comparer that orders BuyItemState objects by MySerial, and an immutable
 * pair of serial and amount.
 */
using System;
using System.Collections;

namespace Server.Mobiles
{
	// Buyitemstate comparer
	public class BuyItemStateComparer : IComparer
	{
		#region IComparer Member

		/// <summary>
		/// Nulls sort first and two nulls compare equal; any non-null argument that is not a
		/// BuyItemState throws InvalidCastException.
		/// </summary>
		public int Compare( Object l, Object r )
		{
			if( l == null && r == null )
				return 0;
			else if( l == null )
				return -1;
			else if( r == null )
				return 1;

			return((BuyItemState)l).MySerial.CompareTo(((BuyItemState)r).MySerial);
		}
		#endregion
	}
	// buyitem respons
	public class BuyItemResponse
	{
		private Serial m_Serial;
		private int m_Amount;
		public BuyItemResponse( Serial serial, int amount )
		{
			m_Serial = serial;
			m_Amount = amount;
		}

		public Serial Serial
		{
			get{ return m_Serial; }
		}

		public int Amount
		{
			get{ return m_Amount; }
		}
	}
}
