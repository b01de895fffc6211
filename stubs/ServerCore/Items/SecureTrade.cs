// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
using System;
using System.Collections;

namespace Server.Items
{
	/// <summary>
	/// A secure trade between two players, opened by dropping an item onto the other: each side's offer lies in its
	/// own trade container. When both accept, each gets the other's offer into the backpack; a cancel gives each side
	/// its offer back. Both are shown "[trade] name: items | name: items" after each change.
	/// </summary>
	public class SecureTrade
	{
		private Mobile[] m_Sides;
		private SecureTradeContainer[] m_Offers = new SecureTradeContainer[]{ new SecureTradeContainer(), new SecureTradeContainer() };
		private bool[] m_Accepted = new bool[2];

		private SecureTrade( Mobile from, Mobile to )
		{
			m_Sides = new Mobile[]{ from, to };
			from.Trades.Add( this );
			to.Trades.Add( this );
		}

		/// <summary>
		/// from offers the item to: in the trade between them, or in a new one, if from's CheckTrade allows it.
		/// </summary>
		public static bool Offer( Mobile from, Mobile to, Item item )
		{
			SecureTrade trade = null;

			foreach ( SecureTrade t in from.Trades )
				if ( Array.IndexOf( t.m_Sides, to ) >= 0 )
					trade = t;

			if ( !from.CheckTrade( to, item, trade == null ? null : trade.m_Offers[Array.IndexOf( trade.m_Sides, from )], true, true, 0, 0 ) )
				return false;

			if ( trade == null )
				trade = new SecureTrade( from, to );

			trade.m_Offers[Array.IndexOf( trade.m_Sides, from )].DropItem( item );
			trade.m_Accepted[0] = trade.m_Accepted[1] = false;
			trade.Show( "" );
			return true;
		}

		public void Accept( Mobile m )
		{
			m_Accepted[Array.IndexOf( m_Sides, m )] = true;

			if ( m_Accepted[0] && m_Accepted[1] )
				Close( true );
			else
				Show( "" );
		}

		public void Cancel()
		{
			Close( false );
		}

		private void Close( bool swap )
		{
			for ( int i = 0; i < 2; ++i )
			{
				foreach ( Item item in new ArrayList( m_Offers[i].Items ) )
					m_Sides[swap ? 1 - i : i].AddToBackpack( item );

				m_Sides[i].Trades.Remove( this );
			}

			Show( swap ? " (done)" : " (cancelled)" );
			m_Offers[0].Delete();
			m_Offers[1].Delete();
		}

		private void Show( string end )
		{
			string text = "";

			for ( int i = 0; i < 2; ++i )
			{
				ArrayList names = new ArrayList();

				foreach ( Item item in m_Offers[i].Items )
					names.Add( String.Format( "0x{0:X} {1}", (int)item.Serial, item.Name ) );

				text += String.Format( "{0}{1}{2}: {3}", i == 0 ? "" : " | ", m_Sides[i].Name, m_Accepted[i] ? " (accepted)" : "", String.Join( ", ", (string[])names.ToArray( typeof( string ) ) ) );
			}

			foreach ( Mobile m in m_Sides )
				if ( m.NetState != null )
					m.NetState.Print( "trade", text + end );
		}
	}
}
