/*
 * Fetches the category and item lists for the categorized manufacture gump from the database.
 * GetList builds SQL queries from the player's race, professions, recipes, access level, chosen
 * tool and container, and optional search text. It starts them asynchronously, passing the gump as
 * shared state. Each callback turns the rows into part structs, appends them to the gump's
 * CategoryList or ItemList, and then sets the matching flag. Both lists are ready once
 * CategoryInformationAdded and ItemInformationAdded are true. The two callbacks are independent
 * and may finish in either order.
 */
using System;
using System.Text;
using Server.Gumps;
using Server.Network;
using Server.Mobiles;
using Server.ME.Database;

namespace Server.ME.Gumps.CategorizedItemGump
{
	/// <summary>
	/// One item row. LevelIDs holds ebene_1 to ebene_6, with 65535 wherever ItemQuery_CB found a
	/// null column.
	/// </summary>
	public struct CategorizedItemGumpPartItem
	{
		public string Text;
		public ushort ID;
		public ushort[] LevelIDs;
		public ushort CategoryID;

		public CategorizedItemGumpPartItem(string text, ushort id, 
			ushort level_1, ushort level_2, ushort level_3, 
			ushort level_4, ushort level_5, ushort level_6,
			ushort catid)
		{
			Text = text;
			ID = id;
			LevelIDs = new ushort[6];
			LevelIDs[0] = level_1;
			LevelIDs[1] = level_2;
			LevelIDs[2] = level_3;
			LevelIDs[3] = level_4;
			LevelIDs[4] = level_5;
			LevelIDs[5] = level_6;
			CategoryID = catid;
		}
	}

	/// <summary>
	/// One category row. ID is the child category at the queried level, and LevelIDs holds its six
	/// level columns, with 65535 where a column was null.
	/// </summary>
	public struct CategorizedItemGumpPartCategory
	{
		public string Text;
		public ushort ID;
		public ushort[] LevelIDs;

		public CategorizedItemGumpPartCategory(string text, ushort id, 
			ushort level_1, ushort level_2, ushort level_3, 
			ushort level_4, ushort level_5, ushort level_6)
		{
			Text = text;
			ID = id;
			LevelIDs = new ushort[6];
			LevelIDs[0] = level_1;
			LevelIDs[1] = level_2;
			LevelIDs[2] = level_3;
			LevelIDs[3] = level_4;
			LevelIDs[4] = level_5;
			LevelIDs[5] = level_6;
		}
	}

	public class ListBuilder
	{
		/// <summary>
		/// These delegates are created once and reused for every query that GetList starts.
		/// </summary>
		private static AsyncCallback m_CategoryQueryCallback = new AsyncCallback(CategoryQuery_CB);
		private static AsyncCallback m_ItemQueryCallback = new AsyncCallback(ItemQuery_CB);

		public static void GetList(PlayerMobile mob, ushort parent_id, 
			int parent_depth, bool includeManufactureHandlerInformation, ICategorizedItemGump gump)
		{
			ListBuilder.GetList( mob, parent_id, parent_depth, null, includeManufactureHandlerInformation, gump );
		}

		public static void GetList(PlayerMobile mob, string searchstring, 
			bool includeManufactureHandlerInformation, ICategorizedItemGump gump)
		{
			// Search lists start from the top. Depth 0 means only the category query runs, and the
			// item list is marked complete at once.
			ListBuilder.GetList( mob, 65535, 0, searchstring, includeManufactureHandlerInformation, gump );
		}

		public static void GetList(PlayerMobile mob, ushort parent_id, int parent_depth, string searchstring, 
			bool includeManufactureHandlerInformation, ICategorizedItemGump gump)
		{
			Database.Database.BeginExecuteQuery(m_CategoryQueryCallback, gump, GetCategoryInformationQuery( mob, searchstring, parent_id, parent_depth, includeManufactureHandlerInformation ) );

			// At depth 0 no item query is issued, so ItemInformationAdded is set directly;
			// otherwise nothing would ever set that flag.
			if ( parent_depth != 0 )
			{
				Database.Database.BeginExecuteQuery(m_ItemQueryCallback, gump, GetItemInformationQuery( mob, searchstring, parent_id, parent_depth, includeManufactureHandlerInformation ) );
			}
			else
			{
				gump.ItemInformationAdded = true;
			}
		}

		private static void CategoryQuery_CB(IAsyncResult ares)
		{
			ICategorizedItemGump gump = (ICategorizedItemGump)ares.AsyncState;

			// If the async call has already completed, the rows are read straight from the
			// AsyncThread; otherwise EndExecuteQuery supplies them.
			object[][] data = ares.IsCompleted ? (object[][])((AsyncThread)ares).AsyncResult : Database.Database.EndExecuteQuery(ares);

			CategorizedItemGumpPartCategory cic;

			// An empty result adds nothing but still sets CategoryInformationAdded below, so an
			// empty list counts as finished.
			if ( !Database.Database.IsEmptyResult( data ) )
			{
				for (int i = 0; i < data.Length; ++i)
				{
					// Column 0 is ebene_{depth+1}, the child category ID, which also keys the
					// cached name. Columns 1 to 6 are ebene_1 to ebene_6.
					cic = new CategorizedItemGumpPartCategory(
						CategoryDataCache.GetCategoryName( (ushort)data[i][0]), 
						(ushort)data[i][0],
						( data[i][1] == null || data[i][1] is DBNull ) ? (ushort)65535 : (ushort)data[i][1],
						( data[i][2] == null || data[i][2] is DBNull ) ? (ushort)65535 : (ushort)data[i][2],
						( data[i][3] == null || data[i][3] is DBNull ) ? (ushort)65535 : (ushort)data[i][3],
						( data[i][4] == null || data[i][4] is DBNull ) ? (ushort)65535 : (ushort)data[i][4],
						( data[i][5] == null || data[i][5] is DBNull ) ? (ushort)65535 : (ushort)data[i][5],
						( data[i][6] == null || data[i][6] is DBNull ) ? (ushort)65535 : (ushort)data[i][6]
						);

					gump.CategoryList.Add(cic);
				}
			}

			gump.CategoryInformationAdded = true;
		}

		private static void ItemQuery_CB(IAsyncResult ares)
		{
			ICategorizedItemGump gump = (ICategorizedItemGump)ares.AsyncState;

			object[][] data = ares.IsCompleted ? (object[][])((AsyncThread)ares).AsyncResult : Database.Database.EndExecuteQuery(ares);

			CategorizedItemGumpPartItem ici;

			if ( !Database.Database.IsEmptyResult( data ) )
			{
				for (int i = 0; i < data.Length; ++i)
				{
					// Text prefers beschreibung (column 1) when its string is longer than two
					// characters and otherwise falls back to name (column 8); for example, a
					// two-letter description gives way to the name. CategoryID is taken from
					// column 2, which is ebene_1.
					ici = new CategorizedItemGumpPartItem(
						( data[i][1].ToString().Length > 2 ) ? data[i][1].ToString() : data[i][8].ToString(), 
						(ushort)data[i][0],
						( data[i][2] == null || data[i][2] is DBNull ) ? (ushort)65535 : (ushort)data[i][2],
						( data[i][3] == null || data[i][3] is DBNull ) ? (ushort)65535 : (ushort)data[i][3],
						( data[i][4] == null || data[i][4] is DBNull ) ? (ushort)65535 : (ushort)data[i][4],
						( data[i][5] == null || data[i][5] is DBNull ) ? (ushort)65535 : (ushort)data[i][5],
						( data[i][6] == null || data[i][6] is DBNull ) ? (ushort)65535 : (ushort)data[i][6],
						( data[i][7] == null || data[i][7] is DBNull ) ? (ushort)65535 : (ushort)data[i][7],
						(ushort)data[i][2]
						);

					gump.ItemList.Add(ici);
				}
			}

			gump.ItemInformationAdded = true;
		}

		private static string EscapeSearchString(string searchstring)
		{
			if ( searchstring == null )
				return null;

			// Doubles backslashes and single quotes so the text stays inside a single-quoted SQL
			// literal; for example, "it's" becomes "it''s". A null input returns null.
			return searchstring.Replace("\\", "\\\\").Replace("'", "''");
		}

		/// <summary>
		/// Groups by ebene_{parent_depth+1}, so each row is one distinct child category below
		/// parent_id. For example, depth 2 and parent 7 select ebene_3 where ebene_2=7 and ebene_3
		/// is not null. Non-staff characters also get race, profession, resource and recipe
		/// filters.
		/// </summary>
		private static string GetCategoryInformationQuery(PlayerMobile mob, string searchstring, ushort parent_id, int parent_depth, bool includeManufactureHandlerInformation)
		{
			StringBuilder sb = new StringBuilder();
			// Every condition uses the same step: the first one opens with WHERE and each later
			// one with AND.
			bool hasConditions = false;

			sb.AppendFormat("SELECT ebene_{0}, ebene_1, ebene_2, ebene_3, ebene_4, ebene_5, ebene_6 " +
				"FROM herstellung INNER JOIN herstellung_kategorie ON (herstellung.kategorie = herstellung_kategorie.id) ",
				parent_depth+1);

			// The profession and race tables are joined only for non-staff, because only the
			// non-staff filter further down uses hv_volkid, profession and stufe.
			if ( mob.CharType != CharType.Staff )
			{
				sb.Append("INNER JOIN herstellung_profession ON (herstellung.her_herstellungsid=herstellung_profession.herstellungsid) " +
				          "INNER JOIN herstellung_voelker ON (herstellung.her_herstellungsid=herstellung_voelker.hv_herstellungsid) ");
			}

			if ( includeManufactureHandlerInformation )
			{
				if ( mob.ManufactureHandler.Tool != null )
				{
					if ( !hasConditions )
					{
						hasConditions = true;
						sb.Append("WHERE ");
					}

					sb.AppendFormat("werkzeug=(SELECT typ FROM werkzeuge WHERE wer_herstellungsid={0}) ", 
					                mob.ManufactureHandler.Tool.ManufactureID);
				}

				if ( mob.ManufactureHandler.Container != null )
				{
					if ( !hasConditions )
					{
						hasConditions = true;
						sb.Append("WHERE ");
					}
					else
					{
						sb.Append("AND ");
					}

					sb.AppendFormat("container=(SELECT container_typ FROM container WHERE container_herstellung_id={0}) ",
					                mob.ManufactureHandler.Container.ManufactureID);
				}
				
			}
			if ( mob.CharType != CharType.Staff )
			{
				if ( !hasConditions )
				{
					hasConditions = true;
					sb.Append("WHERE ");
				}
				else
				{
					sb.Append("AND ");
				}
				
				// A row passes if it matches the character's race and any of the three professions
				// at a stufe no higher than the character's stufe in that profession.
				sb.AppendFormat(" hv_volkid={0} " +
				                "AND ((profession={1} AND stufe<={2}) OR " +
				                "(profession={3} AND stufe<={4}) OR " +
				                "(profession={5} AND stufe<={6})) ",
				                (int)mob.People.ID,
				                (int)mob.FirstProfession.ID,
				                (int)mob.FirstProfession.Stufe,
				                (int)mob.SecondProfession.ID,
				                (int)mob.SecondProfession.Stufe,
				                (int)mob.ThirdProfession.ID,
				                (int)mob.ThirdProfession.Stufe
				                );
			}

			// At depth 0 there is no parent level, so top-level categories are not filtered by
			// parent.
			if ( parent_depth != 0 )
			{
				if ( !hasConditions )
				{
					hasConditions = true;
					sb.Append("WHERE ");
				}
				else
				{
					sb.Append("AND ");
				}
				sb.AppendFormat(" ebene_{0}={1} ", parent_depth, parent_id);
			}

			if ( !hasConditions )
			{
				hasConditions = true;
				sb.Append("WHERE ");
			}
			else
			{
				sb.Append("AND ");
			}
			// This condition is always added, which guarantees a WHERE clause exists before the
			// fixed "AND freigeschalten = 1" at the end.
			sb.AppendFormat(" ebene_{0} IS NOT NULL ", parent_depth+1);

			// Plain players never see categories whose ebene_1 is 1.
			if ( mob.AccessLevel == AccessLevel.Player )
			{
				if ( !hasConditions )
				{
					hasConditions = true;
					sb.Append("WHERE ");
				}
				else
				{
					sb.Append("AND ");
				}
				sb.Append(" ebene_1 != 1 ");
			}

			// A container with items limits the results through the container's own condition
			// string. Without one, non-staff see only entries whose ressourcen is not empty.
			if ( includeManufactureHandlerInformation && mob.ManufactureHandler.Container != null && mob.ManufactureHandler.Container.Items.Count > 0 )
			{
				if ( !hasConditions )
				{
					hasConditions = true;
					sb.Append("WHERE ");
				}
				else
				{
					sb.Append("AND ");
				}
				sb.Append(mob.ManufactureHandler.Container.GetResourceStringForCategoryQuery());
			}
			else if ( mob.CharType != CharType.Staff )
			{
				if ( !hasConditions )
				{
					hasConditions = true;
					sb.Append("WHERE ");
				}
				else
				{
					sb.Append("AND ");
				}
				sb.Append("ressourcen != '' ");
			}

			// Search is applied only for non-empty text, which is matched with LIKE against name,
			// name_interface and beschreibung exactly as given.
			if ( (searchstring != null) && (searchstring.Length > 0) )
			{
				if ( !hasConditions )
				{
					hasConditions = true;
					sb.Append("WHERE ");
				}
				else
				{
					sb.Append("AND ");
				}
				sb.AppendFormat("(name LIKE '{0}' OR name_interface LIKE '{0}' OR beschreibung LIKE '{0}') ",
					EscapeSearchString(searchstring));
			}

			// Recipe-bound entries show only if the character owns the recipe; entries with
			// rezeptid 0 pass without one.
			if ( mob.CharType != CharType.Staff )
			{
				if ( !hasConditions )
				{
					hasConditions = true;
					sb.Append("WHERE ");
				}
				else
				{
					sb.Append("AND ");
				}
				sb.AppendFormat("(	rezeptid=0 " +
					"OR rezeptid IN (SELECT rezeptid FROM server.chars_rezepte WHERE charid={0}	)) ",
					mob.CharID);
			}

			sb.AppendFormat(" AND freigeschalten = 1 GROUP BY ebene_{0}", parent_depth+1);

			return sb.ToString();
		}

		/// <summary>
		/// Items are filtered in a subquery on herstellung with kategorie equal to parent_id, then
		/// joined to herstellung_kategorie for their level columns; parent_depth does not appear in
		/// the SQL. Non-staff race and profession filters go into the outer WHERE after the join.
		/// </summary>
		private static string GetItemInformationQuery(PlayerMobile mob, string searchstring, ushort parent_id, 
			int parent_depth, bool includeManufactureHandlerInformation)
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("SELECT DISTINCT her_herstellungsid, beschreibung, ebene_1, ebene_2, ebene_3, ebene_4, ebene_5, ebene_6, name " +
				"FROM herstellung_kategorie INNER JOIN ( " +
				"(SELECT her_herstellungsid, kategorie, beschreibung, name FROM herstellung ");
			// Because this first condition is always present, every later filter in the subquery
			// can open with AND.
			sb.AppendFormat("WHERE kategorie={0} ", parent_id);

			// Nur Items, die mit dem gewählten Werkzeug/Container hergestellt werden können
			if ( includeManufactureHandlerInformation )
			{
				if ( mob.ManufactureHandler.Tool != null )
				{
					sb.AppendFormat("AND werkzeug=(SELECT typ FROM werkzeuge WHERE wer_herstellungsid={0}) ",
					                mob.ManufactureHandler.Tool.ManufactureID);
				}

				if ( mob.ManufactureHandler.Container != null )
				{
					sb.AppendFormat("AND container=(SELECT container_typ FROM container WHERE container_herstellung_id={0}) ",
					                mob.ManufactureHandler.Container.ManufactureID);
				}
			}

			// Nur Items, die den Anforderungen des Spielers entsprechen
			if ( includeManufactureHandlerInformation && mob.ManufactureHandler.Container != null 
				&& mob.ManufactureHandler.Container.Items.Count > 0 )
			{
				sb.AppendFormat("AND {0} ", mob.ManufactureHandler.Container.GetResourceStringForCategoryQuery());
			}
			else if ( mob.CharType != CharType.Staff )
			{
				sb.Append("AND ressourcen != '' ");
			}

			// search the name
			if ( searchstring != null )
			{
				// Unlike the category query, any non-null search string is appended here,
				// including an empty one.
				sb.AppendFormat("AND (name LIKE '{0}' OR name_interface LIKE '{0}' OR beschreibung LIKE '{0}') ",
					EscapeSearchString(searchstring));
			}

			// Schauen, ob es für das gesuchte Item ein Rezept gibt und ob der Char es besitzt
			if ( mob.CharType != CharType.Staff )
			{
				sb.AppendFormat("AND ( " +
					"rezeptid=0 " +
					"OR rezeptid IN (SELECT rezeptid FROM server.chars_rezepte WHERE charid={0}	)) ", 
					mob.CharID );
			}

			// Closes the subquery as herstellungstable and joins each row to its category row.
			sb.Append(" AND freigeschalten = 1 ) AS herstellungstable) ON (herstellungstable.kategorie = herstellung_kategorie.id) ");

			// Nur Items, die der Spieler in seiner Profession herstellen kann
			if ( mob.CharType != CharType.Staff )
			{
				sb.AppendFormat(" INNER JOIN herstellung_profession ON (herstellungstable.her_herstellungsid=herstellung_profession.herstellungsid) " +
					"INNER JOIN herstellung_voelker ON (herstellungstable.her_herstellungsid=herstellung_voelker.hv_herstellungsid) " +
					"WHERE hv_volkid={0} " +
					"AND ((profession={1} AND stufe<={2}) OR " +
					"(profession={3} AND stufe<={4}) OR " +
					"(profession={5} AND stufe<={6})) ",
					(int)mob.People.ID,
					(int)mob.FirstProfession.ID,
					(int)mob.FirstProfession.Stufe,
					(int)mob.SecondProfession.ID,
					(int)mob.SecondProfession.Stufe,
					(int)mob.ThirdProfession.ID,
					(int)mob.ThirdProfession.Stufe
					);
			}
			return sb.ToString();
		}

	}

}
