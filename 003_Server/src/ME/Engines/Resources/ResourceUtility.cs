/*
 * Turns manufacture rows from the database into game data. Each row joins herstellung with
 * xp_klassen, and only unlocked rows are selected. Every getter reads the row as an object array
 * by fixed position in SELECT order, for example 0 for the id, 9 for the name and 36 and 37 for
 * the XP bounds, so the column list and these indices must change together. Other methods ask the
 * database which resource class a tool can exploit, which animation it uses and how much is left
 * at a location. Fixed per-class tables supply default sounds, respawn times and distances.
 */
using System;
using System.Collections;
using Server;
using Server.Items;
using Server.ME.Database;																					//			   \
using Server.ME.Engines.Manufacture;																		// ------------ >>> Benötigter Namespace für diesen Code
using Server.ME.Logging;

namespace Server.ME.Engines.Resources
{
	public class ResourceUtility														// Beginn der Klasse
	{

		//Datenabfage:

		public static object[][] GetCompleteResourceDataFor( ushort _manufactureid )		// Rückgabewert von GetCompleteResourceDataFor wird als 2-Dim Array dargestellt
		{
			// Returns every matching row. The id fills the {0} placeholder.
			return ME.Database.Database.ExecuteQuery( "SELECT DISTINCT her_herstellungsid, ist_endprodukt, ist_werkzeug, ist_container, rezeptid, bildid_1, bildid_2, bildid_3, bildid_4, name, beschreibung, geschlecht, plural, farbe, gewicht, volumen, dauer, geldwert, sound_erfolg, sound_misserfolg, sound_dazwischen, skill_1, skill_1_hoehe, skill_1_gewichtung, skill_2, skill_2_hoehe, skill_2_gewichtung, skill_3, skill_3_hoehe, skill_3_gewichtung, stat_1, stat_1_hoehe, stat_1_gewichtung, stat_2, stat_2_hoehe, stat_2_gewichtung, min_xp, max_xp, einmalbonus_min, einmalbonus_max FROM herstellung INNER JOIN xp_klassen ON (herstellung.xp_klasse=xp_klassen.id) WHERE her_herstellungsid='{0}' AND freigeschalten='1'", _manufactureid );
		}																								// Ende GetCompleteResourceDataFor
		
		public static IAsyncResult BeginGetCompleteResourceDataFor( ushort _manufactureid, AsyncCallback cb )			 // Rückgabewert für Asynchrone Abfrage
		{
			AsyncCallback callback = cb;
			// Runs the same query asynchronously with a null state object. The result reaches the
			// caller through cb.
			return ME.Database.Database.BeginExecuteQuery( callback, null, "SELECT DISTINCT her_herstellungsid, ist_endprodukt, ist_werkzeug, ist_container, rezeptid, bildid_1, bildid_2, bildid_3, bildid_4, name, beschreibung, geschlecht, plural, farbe, gewicht, volumen, dauer, geldwert, sound_erfolg, sound_misserfolg, sound_dazwischen, skill_1, skill_1_hoehe, skill_1_gewichtung, skill_2, skill_2_hoehe, skill_2_gewichtung, skill_3, skill_3_hoehe, skill_3_gewichtung, stat_1, stat_1_hoehe, stat_1_gewichtung, stat_2, stat_2_hoehe, stat_2_gewichtung, min_xp, max_xp, einmalbonus_min, einmalbonus_max FROM herstellung INNER JOIN xp_klassen ON (herstellung.xp_klasse=xp_klassen.id) WHERE her_herstellungsid='{0}' AND freigeschalten='1'", _manufactureid.ToString() );
		}																										// Ende BeginGetCompleteResourceDataFor


		// Rückgabewertabfrage

		public static ushort GetInstructionIDFromResourceData( object[] data )
		{
			// Rückgabe des Vorlesenummer aus dem Datensatz

			if ( data[4] == null || data[4] is DBNull )
				return 65535;

			// Column 4 is rezeptid. An unboxing cast needs the value to be boxed as exactly
			// ushort, otherwise it throws InvalidCastException. 65535 stands for no value.
			return (ushort)data[4];

		} // GetInstructionIDFromResourceData

		public static ushort GetManufactureIDFromResourceData( object[] data )
		{		

			if ( data[0] == null || data[0] is DBNull )	
				return 65535;
		
			// Column 0 is her_herstellungsid. 65535 is returned when it is empty.
			return (ushort)data[0];
		
		} // GetManufactureIDFromResourceData

		public static SkillCheckInfo[] GetSkillCheckInfoFromResourceData( object[] data )
		{
			// Rückgabe der anwendbaren Skillchecks aus dem Datensatz

			int index = 21;						// Skalar für die Kennzeichnung der Ebene, auf der die verschiedenen Skillprüfungen zu finden sind
			// Skill i uses the three columns 21+3i, 22+3i and 23+3i, holding skill, height and
			// weight. For example, i=1 reads columns 24, 25 and 26. A triple is skipped if any of
			// its three columns is empty.
			ArrayList list = new ArrayList();


			// es werden 3 Skills unterstützt

			for ( int i = 0; i < 3; i++ )
			{
				// nur existierende Werte berücksichtigen

				if ( data[index + ( i * 3 )] != null && !( data[index + ( i * 3 )] is DBNull ) &&
					 data[index + 1 + (i * 3)] != null && !( data[index + 1 + (i * 3)] is DBNull ) &&
					 data[index + 2 + (i * 3)] != null && !( data[index + 2 + (i * 3)] is DBNull ) )
				{
					// SkillCheckInfo erstellen und zurückgeben

					int skill = (byte)data[index + (i * 3)];
					int height = (byte)data[index + 1 + (i * 3)];
					// Weight is stored in percent: 50 becomes 0.5.
					double weight = (byte)data[index + 2 + (i * 3)] / 100.0;

					list.Add( new SkillCheckInfo( skill, height, weight ) );
				}				
			}

			// nur eine leere Liste zurückliegen, falls keine der 3 Checks existiert

			return (SkillCheckInfo[])list.ToArray( typeof( SkillCheckInfo ) );
		}
		
		public static StatCheckInfo[] GetStatCheckInfoFromResourceData( object[] data )
		{
			// Rückgabe der anwendbaren Statchecks aus dem Datensatz

			int index = 30;						// Skalar für die Kennzeichnung der Ebene, auf der die verschiedenen Skillprüfungen zu finden sind
			// Stat i uses the columns 30+3i to 32+3i, so stat 2 reads columns 33, 34 and 35. The
			// stat id is converted to a StatType through Utility.GetStatTypeFromDBID.
			ArrayList list = new ArrayList();


			// es werden 2 Stats unterstützt

			for ( int i = 0; i < 2; i++ )
			{
				// nur existierende Werte berücksichtigen

				if ( data[index + ( i * 3 )] != null && !( data[index + ( i * 3 )] is DBNull ) &&
					 data[index + 1 + (i * 3)] != null && !( data[index + 1 + (i * 3)] is DBNull ) &&
					 data[index + 2 + (i * 3)] != null && !( data[index + 2 + (i * 3)] is DBNull ) )
				{
					// StatCheckInfo erstellen und zurückgeben


					StatType stat = Utility.GetStatTypeFromDBID( (byte)data[index + (i * 3)] );
					byte height = (byte)data[index + 1 + (i * 3)];
					double weight = (byte)data[index + 2 + (i * 3)] / 100.0;

					list.Add( new StatCheckInfo( stat, height, weight ) );

				}				
			}

			// nur eine leere Liste zurückliegen, falls keine der 2 Checks existiert

			return (StatCheckInfo[])list.ToArray( typeof( StatCheckInfo ) );
		}

		// Rückgabewertabfrage


		// Ressource
		public static Item CreateResourceItem( object[] data )
		{
			// End products first try EndProduct.GetItem. If that yields null, or the row is not an
			// end product, a plain Item carrying the manufacture id is created. The fields from
			// the row are then written onto either item.
			Item stack = null;
			
			ushort manufactureID = (ushort)data[0];

			//Auf Endprodukte prüfen
			if ( IsEndProduct( data ) )
			{
				stack = EndProduct.GetItem( manufactureID, ME.Logging.ItemLogType.NeuHerstellungRohstoffabbau );
			}

			if ( stack == null )
			{
				stack = new Item();															// Wenn kein Item vorhanden, dann wird ein neues Item erstellt und festgelegt
				stack.ManufactureID = manufactureID;										// Ende Item erstellen
			}

			// Column 2, ist_werkzeug, must equal 1 for the item to count as a tool.
			stack.IsTool = ( (byte)data[2] == 1 ) ? true : false;

			// Column 5 is the first image id.
			stack.ItemID = (int)data[5];

			if ( data[9] != null && !( data[9] is DBNull ) )
			{
				stack.Name = (string)data[9];
			}
			else
			{
				stack.Name = "Item";
				// A missing name falls back to "Item" and is logged. A missing plural or hue
				// further down is reset without logging.
				ErrorLog.Log( ME.Logging.LoggingService.server, ErrorLogType.Error, string.Format( "Kein Name für Rohstoffabbau bei HerstellungsID {0}", manufactureID ) );
			}
				
			stack.Geschlecht = Utility.GetGeschlechtFromString( (string)data[11] );

			if ( data[12] != null && !( data[12] is DBNull ) )
			{
				stack.Plural = (string)data[12];
			}
			else
			{
				stack.Plural = null;
			}

			if ( data[13] != null && !( data[13] is DBNull ) )
			{
				stack.Hue = (int)data[13];
			}
			else
			{
				stack.Hue = 0;
			}

			if ( data[14] != null && !( data[14] is DBNull ) )
			{
				stack.Weight = (uint)data[14];
			}
			else
			{
				ErrorLog.Log( ME.Logging.LoggingService.server, ErrorLogType.Error, string.Format( "HerstellungsID {0} hat beim Rohstoffabbau kein Gewicht", stack.ManufactureID ) );
				// Missing weight, volume (column 15) and value (column 17) are each logged and set
				// to 0.
				stack.Weight = 0;
			}

			if ( data[15] != null && !( data[15] is DBNull ) )
			{
				stack.Volume = (uint)data[15];
			}
			else
			{
				ErrorLog.Log( ME.Logging.LoggingService.server, ErrorLogType.Error, string.Format( "HerstellungsID {0} hat beim Rohstoffabbau kein Volumen", stack.ManufactureID ) );
				stack.Volume = 0;
			}

			if ( data[17] != null && !( data[17] is DBNull ) )
			{
				stack.WertInKupfer = (uint)data[17];
			}
			else
			{
				ErrorLog.Log( ME.Logging.LoggingService.server, ErrorLogType.Error, string.Format( "HerstellungsID {0} hat beim Rohstoffabbau keinen Geldwert", stack.ManufactureID ) );
				stack.WertInKupfer = 0;
			}

			return stack;

		} // CreateResourceItem


		// Rohstoffwerkzeug
		public static bool CanToolExploitResourceClass( ResourceClass rclass, ushort toolManufactureID )
		{		
			// True when at least one row links the class to the tool's type.
			return !Database.Database.IsEmptyResult( Database.Database.ExecuteQuery( "SELECT rohstoffklasse FROM rohstoffklassen_werkzeug_typen WHERE rohstoffklasse='{0}' AND werkzeug_typ IN ( SELECT typ FROM werkzeuge WHERE wer_herstellungsid = '{1}')", (byte)rclass, toolManufactureID ) );
		}
		public static ResourceClass GetResourceClassFor( ushort toolManufactureID )
		{
			object[][] resultData;
			resultData = Database.Database.ExecuteQuery("SELECT rohstoffklasse FROM rohstoffklassen_werkzeug_typen WHERE werkzeug_typ = ( SELECT typ FROM werkzeuge WHERE wer_herstellungsid = '{0}')", toolManufactureID);
			if ( !Database.Database.IsEmptyResult( resultData ) ) 
			{
				// Only the first row's class is used. If the tool has no entry, the result is
				// ResourceClass.Keine.
				return (ResourceClass)(byte)resultData[0][0];
			}

			return ResourceClass.Keine;
		}

		// Ende Rohstoffwerkzeug

		// Dynamische Ressourcendaten - Abbau an dieser Stelle
		public static object[][] GetDynamicResourceExploitationData( int x, int y, int z, Map map, ushort manufactureID )
		{
			
			// Looks up the quantity at exactly this position and map for this id. Only rows whose
			// expiry timestamp is later than the current time count, and at most one row is
			// returned.
			return Database.Database.ExecuteQuery( "SELECT verfuegbare_menge FROM rohstoffabbau WHERE x='{0}' AND y='{1}' AND z='{2}' AND map='{3}' AND herstellungsid='{4}' AND verfaellt>'{5}' LIMIT 1", x, y, z, map.MapID, manufactureID, Database.Database.GetTimeStamp14() );
		}

		public static bool IsEndProduct( object[] data )
		{
			// Column 1 is ist_endprodukt, and only the value 1 counts.
			if ( (byte)data[1] != 1 )
				return false;			// kein Endprodukt

			return true;				// ist Endprodukt
		}
		
		public static int GetSoundIDSuccess( object[] data, ResourceClass rclass )
		{
			// Columns 18, 19 and 20 override the class default when they are set and non-zero.
			// Zero falls through to the default.
			if ( data[18] != null && !( data[18] is DBNull ) && (int)data[18] != 0 )
				return (int)data[18];

			return GetDefaultSoundIDSuccess( rclass );
		}
		
		public static int GetSoundIDFailure( object[] data, ResourceClass rclass )
		{
			if ( data[19] != null && !( data[19] is DBNull ) && (int)data[19] != 0 )
				return (int)data[19];

			return GetDefaultSoundIDFailure( rclass );
		}
		
		public static int GetSoundIDBetween( object[] data, ResourceClass rclass )
		{
			if ( data[20] != null && !( data[20] is DBNull ) && (int)data[20] != 0 )
				return (int)data[20];

			return GetDefaultSoundIDBetween( rclass );
		}
		
		public static int GetDefaultSoundIDSuccess( ResourceClass rclass )
		{
			switch ( rclass )
			{
				case ResourceClass.Holz: return 0;
				case ResourceClass.Fisch: return 1234;
				case ResourceClass.Kraeuter: return 0;
				case ResourceClass.Erz: return 0;
			}

			return 0;
		}
		
		public static int GetDefaultSoundIDFailure( ResourceClass rclass )
		{
			switch ( rclass )
			{
				case ResourceClass.Holz: return 0;
				case ResourceClass.Fisch: return 1234;
				case ResourceClass.Kraeuter: return 0;
				case ResourceClass.Erz: return 0;
			}

			return 0;
		}
		
		public static int GetDefaultSoundIDBetween( ResourceClass rclass )
		{
			switch ( rclass )
			{
				case ResourceClass.Holz: return 318;
				case ResourceClass.Fisch: return 576;
				case ResourceClass.Kraeuter: return 0;
				case ResourceClass.Erz: return 293;
			}

			// Classes not listed get the ore sound, 293.
			return 293;
		}

		public static uint GetNormalXPFor( object[] data )
		{
			ushort min = 0;
			ushort max = 0;

			if ( data[36] != null && !( data[36] is DBNull ) )
				min = (ushort)data[36];
			if ( data[37] != null && !( data[37] is DBNull ) )
				max = (ushort)data[37];

			// If either bound is missing or zero, no XP is granted.
			if ( min == 0 || max == 0 )
				return 0;

			// Passes min as the start and max - min as the span: min 10 and max 20 give
			// Utility.Random(10, 10).
			return (uint)Utility.Random( (int)min, max - min );			
		}

		public static uint GetSpecialXPFor( object[] data )
		{
			// The one-time bonus from columns 38 and 39 applies only to rows that have a recipe
			// id.
			if ( GetInstructionIDFromResourceData( data ) == 65535 )
				return 0;

			ushort min = 0;
			ushort max = 0;

			if ( data[38] != null && !( data[38] is DBNull ) )
				min = (ushort)data[38];
			if ( data[39] != null && !( data[39] is DBNull ) )
				max = (ushort)data[39];

			if ( min == 0 || max == 0 )
				return 0;

			return (uint)Utility.Random( (int)min, max - min );			
		}

		// Zeit
		public static TimeSpan GetDurationFrom( object[] data )
		{			
			// Column 16 holds seconds: 90 becomes 1:30. Empty or 0 uses
			// Config.DefaultResourceTime.
			if ( data[16] == null || data[16] is DBNull || (ushort)data[16] == 0 )		// "dauer" in Sekunden steht in Spalte 17
				return Config.DefaultResourceTime;

			return TimeSpan.FromSeconds( (ushort)data[16] );	
		}
		// Ende Zeit

		// Respawn
		public static int GetMaxDistanceFor( ResourceClass rclass )
		{
			// Every class, including unknown ones, gets distance 1.
			switch ( rclass )
			{
				case ResourceClass.Erz:		return 1;
				case ResourceClass.Fisch:	return 1;
				case ResourceClass.Holz:	return 1;
				case ResourceClass.Kraeuter:return 1;
				default:					return 1;
			}

		}

		public static TimeSpan GetRespawnTimeFor( ResourceClass rclass )
		{
			switch ( rclass )
			{
				case ResourceClass.Erz:		return Config.MiningRespawnTime;
				case ResourceClass.Fisch:	return Config.FishingRespawnTime;
				case ResourceClass.Holz:	return Config.TreeRespawnTime;
				case ResourceClass.Kraeuter:return Config.HerbalRespawnTime;
				// Unknown classes fall back to the mining respawn time.
				default:					return Config.MiningRespawnTime;
			}

		}
		// Ende Respawn

		// Animation
		public static int GetAnimationFor( ushort tool_manufactureid )
		{
			object[][] result;
			// Returns 0 when the tool's type has no animation row.
			result = Database.Database.ExecuteQuery("SELECT anim_id FROM werkzeug_typen WHERE typ=(SELECT typ FROM werkzeuge WHERE wer_herstellungsid={0})", tool_manufactureid);
			
			// Rückgabe der Animations-ID bezogen auf den typ des Abbauwerkzeugs
			if ( Database.Database.IsEmptyResult( result ) )
				return 0;
			else
				return (int)result[0][0];
		}
		// Ende Animation
	} // Ende Klasse

}
