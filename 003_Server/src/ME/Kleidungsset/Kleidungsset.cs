using System;
using System.Collections;
using Server.ME.Commands;
using Server.ME.Logging;

namespace Server.ME.Kleidungsset
{
	/// <summary>
	/// NPC clothing sets: the kleidungsset_herstellung rows of a set id name the items.
	/// </summary>
	public class Kleidungsset
	{
		private static Kleidungsset m_Instance = new Kleidungsset();

		public static Kleidungsset Instance
		{
			get { return m_Instance; }
		}

		/// <summary>
		/// New items of the set, one per row. Rows whose item cannot be made are logged and left out.
		/// </summary>
		public ArrayList CalculateItems( int setID )
		{
			ArrayList items = new ArrayList();

			object[][] rows = Database.Database.ExecuteQuery( "SELECT herstellung_her_herstellungsid FROM kleidungsset_herstellung WHERE kleidungsset_id={0}", setID );

			if ( Database.Database.IsEmptyResult( rows ) )
				return items;

			foreach ( object[] row in rows )
			{
				Item item = MEAddCommand.GetItem( (ushort)row[0], ItemLogType.Sonstiges );

				if ( item != null )
					items.Add( item );
				else
					ErrorLog.Log( LoggingService.server, ErrorLogType.Error, String.Format( "Item {0} des Kleidungssets {1} konnte nicht erzeugt werden", row[0], setID ) );
			}

			return items;
		}
	}
}
