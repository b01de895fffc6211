using System;
using Server.Mobiles;

namespace Server.ME.Engines.Quests
{
	public partial class Questbaustein
	{
		/// <summary>
		/// Takes the listed items (rows of herstellungsid, amount) from the player's backpack,
		/// searched with its sub-containers. Nothing is taken unless every row can be served.
		/// An empty list takes nothing and succeeds.
		/// </summary>
		public bool TakeItems( PlayerMobile from, object[][] dbresult )
		{
			if ( from == null || from.Backpack == null )
				return false;

			if ( Database.Database.IsEmptyResult( dbresult ) )
				return true;

			Item[] items = from.Backpack.FindItemsByType( typeof( Item ), true );

			for ( int e = 0; e < dbresult.Length; e++ )
			{
				if ( CountItems( items, (ushort)dbresult[e][0] ) < (ushort)dbresult[e][1] )
					return false;
			}

			for ( int e = 0; e < dbresult.Length; e++ )
			{
				ushort id = (ushort)dbresult[e][0];
				int needed = (ushort)dbresult[e][1];

				for ( int i = 0; i < items.Length && needed > 0; i++ )
				{
					if ( items[i].Deleted || items[i].ManufactureID != id )
						continue;

					int take = Math.Min( needed, items[i].Amount );
					items[i].Consume( take );
					needed -= take;
				}
			}

			return true;
		}

		private static int CountItems( Item[] items, ushort id )
		{
			int count = 0;

			foreach ( Item item in items )
				if ( !item.Deleted && item.ManufactureID == id )
					count += item.Amount;

			return count;
		}
	}
}
