/*
 * Builds one quest step from a database row and runs it when a vendor is triggered. The
 * constructor reads the row by column position, normalizes the trigger words, and keeps the
 * optional sentences only when the step type uses them. Execute picks the action by step type:
 * give items, take items, both, or speech only. It queries questbausteine_herstellung for the item
 * rows and has the vendor speak the matching sentence. Taking always comes before giving, and a
 * failed take returns false with nothing given.
 */
using System;
using Server;
using Server.Items;
using Server.Gumps;
using Server.Mobiles;
using Server.Network;
using Server.ME.Logging;
using Server.ME.Commands;
using Server.ME.Database;
using Server.ME.Items;
using Server.ME.Mobiles;

namespace Server.ME.Engines.Quests
{
	public partial class Questbaustein
	{
		private uint m_ID;
		private uint m_PreviousID;
		private QuestbausteinType m_QType;
		private string[] m_Trigger;
		private string m_TriggerSentence;
		private string m_PreviousNotFulfilledSentence;
		private string m_ItemsNotAvailableSentence;

		public uint ID
		{
			get { return m_ID; }
		}
		public uint PreviousID
		{
			get { return m_PreviousID; }
		}
		public QuestbausteinType QType
		{
			get { return m_QType; }
		}
		public string[] Trigger
		{
			get { return m_Trigger; }
		}
		public string TriggerSentence
		{
			get { return m_TriggerSentence; }
		}
		public string PreviousNotFulfilledSentece
		{
			get { return m_PreviousNotFulfilledSentence; }
		}
		public string ItemsNotAvailableSentence
		{
			get { return m_ItemsNotAvailableSentence; }
		}
		
		public Questbaustein( object[] data )
		{
			m_ID = (uint)data[0];
			// A null or DBNull column becomes uint.MaxValue, which marks a step with no
			// predecessor.
			m_PreviousID = (uint)( data[1] != null && data[1] != DBNull.Value ? (uint)data[1] : uint.MaxValue );
			
			// A type name that is missing or cannot be parsed falls back to NurSprache, so the
			// step only speaks.
			try		{ m_QType = (QuestbausteinType)Enum.Parse( typeof(QuestbausteinType), data[2].ToString() ); }
			catch	{ m_QType = QuestbausteinType.NurSprache; }

			// For example, "Hallo | Gruss Gott" yields "hallo" and "gruss gott". An empty column
			// yields one empty entry.
			m_Trigger = data[3].ToString().ToLower().Split( '|' );
			for ( int m = 0; m < m_Trigger.Length; m++ )
				m_Trigger[ m ] = m_Trigger[ m ].Trim();
			
			m_TriggerSentence = data[4].ToString();
			
			// This sentence stays null unless the step has a predecessor and the column is filled.
			if ( m_PreviousID != uint.MaxValue && data[5] != null && data[5] != DBNull.Value )
				m_PreviousNotFulfilledSentence = data[5].ToString();

			// Only the two taking types read a refusal sentence. For other types it stays null.
			if ( m_QType == QuestbausteinType.NimmItems || m_QType == QuestbausteinType.GibUndNimmItems )
			{
					if ( data[6] != null && data[6] != DBNull.Value )
						m_ItemsNotAvailableSentence = data[6].ToString();	
			}
		}
		
		
		public bool Execute( MEVendor vend, PlayerMobile from )
		{
			switch ( m_QType )
			{
			case QuestbausteinType.GibItems:
				GiveItems( from, Database.Database.ExecuteQuery( "SELECT herstellungsid, amount FROM questbausteine_herstellung WHERE questbausteine_id = {0} AND nimm = 0", ID ) );
				vend.Say( TriggerSentence );
				return true;
			case QuestbausteinType.NimmItems:
				if ( TakeItems( from, Database.Database.ExecuteQuery( "SELECT herstellungsid, amount FROM questbausteine_herstellung WHERE questbausteine_id = {0} AND nimm = 1", ID ) ) )
					vend.Say( TriggerSentence );
				else
				{
					vend.Say( ItemsNotAvailableSentence );
					return false;
				}
				return true;
			case QuestbausteinType.GibUndNimmItems:
				// Giving runs only after a successful take, so a player who lacks the items
				// receives nothing.
				if ( TakeItems( from, Database.Database.ExecuteQuery( "SELECT herstellungsid, amount FROM questbausteine_herstellung WHERE questbausteine_id = {0} AND nimm = 1", ID ) ) )
				{
					GiveItems( from, Database.Database.ExecuteQuery( "SELECT herstellungsid, amount FROM questbausteine_herstellung WHERE questbausteine_id = {0} AND nimm = 0", ID ) );
					vend.Say( TriggerSentence );
				}
				else
				{
					vend.Say( ItemsNotAvailableSentence );
					return false;
				}
				return true;
			case QuestbausteinType.NurSprache:
				vend.Say( TriggerSentence );
				return true;
			}
			// Reached only for a step type that the cases above do not handle.
			return false;
		}


		public void GiveItems( PlayerMobile to, object[][] dbresult )
		{
			try
			{			
				if ( Database.Database.IsEmptyResult( dbresult ) || to == null )
					return;
				
				
				for ( int e = 0; e < dbresult.Length; e++ )
				{
					// The item id in column 0 and the amount in column 1 are unboxed as ushort. A
					// differently boxed value throws, and the outer catch logs it, but items from
					// earlier rows are already in the backpack.
					Item item = MEAddCommand.GetItem( (ushort)dbresult[ e ][ 0 ], ItemLogType.Sonstiges );
					if ( item == null )
					{
						ErrorLog.Log( Server.ME.Logging.LoggingService.server, ErrorLogType.Critical, String.Format( "Item {0} bei Questbaustein.GiveItem == null (Questbaustein: {1})", dbresult[ e ][ 0 ].ToString(), ID ) );
						continue;
					}
					// Each created item gets a random quality from 40 to 70.
					item.Quality		= Utility.RandomMinMax( 40, 70 );
					
					ushort amount		= (ushort)dbresult[ e ][ 1 ];
					
					if ( item != null )
					{
						if ( amount > 1 )
						{
							if ( item.Stackable ) 
								item.Amount = amount;
							else
							{
								// Non-stackable items are handed out one at a time. An amount of 3
								// adds two dupes here plus the original below, three in all. A
								// null dupe stops the copying early.
								for ( int n = 1; n < amount; n++ )
								{
									Item dupe = item.Dupe( 1 );
									if ( dupe == null )
									{
										ErrorLog.Log( Server.ME.Logging.LoggingService.server, ErrorLogType.Critical, String.Format( "Item {0} bei Questbaustein.GiveItem.Dupe == null (Questbaustein: {1})", dbresult[ e ][ 0 ].ToString(), ID ) );
										break;
									}
									to.AddToBackpack( dupe );
								}
							}
						}

						to.AddToBackpack( item );
					}
				}
			}
			catch ( Exception e ) { ErrorLog.Log( Server.ME.Logging.LoggingService.server, ErrorLogType.Critical, e ); }
		}



	}
}
