using System;
using System.Collections;
using Server.ME.Commands;
using Server.ME.Logging;

namespace Server.ME.Loot
{
	/// <summary>
	/// Turns loot lists (lootitems rows of a lootliste_id) into new items.
	/// </summary>
	public class Loot
	{
		private static Loot m_Instance = new Loot();

		public static Loot Instance
		{
			get { return m_Instance; }
		}

		/// <summary>
		/// One item per row of every given list, with the row's amount: stackable items as one pile,
		/// others as that many items. Rows whose item cannot be made are logged and left out.
		/// </summary>
		public ArrayList CalculateItems( ArrayList lootLists )
		{
			ArrayList items = new ArrayList();

			foreach ( ushort list in lootLists )
			{
				object[][] rows = Database.Database.ExecuteQuery( "SELECT herstellung_her_herstellungsid, anzahl FROM lootitems WHERE lootliste_id={0}", list );

				if ( Database.Database.IsEmptyResult( rows ) )
					continue;

				foreach ( object[] row in rows )
				{
					ushort amount = (ushort)row[1];
					Item item = MEAddCommand.GetItem( (ushort)row[0], ItemLogType.NeuLoot );

					if ( item == null )
					{
						ErrorLog.Log( LoggingService.server, ErrorLogType.Error, String.Format( "Lootitem {0} der Lootliste {1} konnte nicht erzeugt werden", row[0], list ) );
						continue;
					}

					items.Add( item );

					if ( item.Stackable )
						item.Amount = Math.Max( (int)amount, 1 );
					else
						for ( int i = 1; i < amount; i++ )
							items.Add( item.Dupe( 1 ) );
				}
			}

			return items;
		}
	}
}
