/*
 * Caches NPC type rows from the npc_type table, keyed by their ushort id. GetNPCData reads lazily,
 * one id at a time, while LoadNPCData fills the cache with every enabled type at once. Both store
 * each entry in the same row-array form. The ClearNPCCache command empties this cache and the
 * spawned-NPC cache. ClearTable then reloads every row immediately. Configure must run before any
 * other member, because the table is only created there.
 */
using System;
using Server;
using Server.Network;
using System.Collections;
using MySql.Data.MySqlClient;
using Server.ME.Database;

namespace Server.ME.Misc
{
	public class BaseNPCDBSyncBooster
	{           
		private static Hashtable m_Table;

		public static void Configure()
		{
			m_Table = new Hashtable();
		}

		public static void ClearTable()
		{
			m_Table.Clear();
			LoadNPCData();
		}

		/// <summary>
		/// A cache hit returns the stored rows. A miss queries the single enabled row for that id
		/// and caches it only if it is non-empty. An unknown or disabled id returns null and is not
		/// cached, so each later call queries the database again.
		/// </summary>
		public static object[][] GetNPCData( ushort npcid )
		{
			if( m_Table.ContainsKey( npcid ) )
			{
				return (Object[][])m_Table[npcid];
			}
			else
			{
				object[][] ret = Database.Database.ExecuteQuery( "SELECT id, reittier_id, kleidungsset, emote_set, xp_klassen, kis_id, name, geschlecht, bodyid, farbe, farbe_speech, farbe_emote, basis_sound_id, kl_min, kl_max, in_min, in_max, ge_min, ge_max, ff_min, ff_max, kk_min, kk_max, ko_min, ko_max, skill_0_id, skill_0_min, skill_0_max, skill_1_id, skill_1_min, skill_1_max, skill_2_id, skill_2_min, skill_2_max, skill_3_id, skill_3_min, skill_3_max, skill_4_id, skill_4_min, skill_4_max, skill_5_id, skill_5_min, skill_5_max, skill_6_id, skill_6_min, skill_6_max, skill_7_id, skill_7_min, skill_7_max, skill_8_id, skill_8_min, skill_8_max, skill_9_id, skill_9_min, skill_9_max, skill_rest, kann_schwimmen, lebensenergie_max, lebensenergie_min, ausdauer_max, ausdauer_min, geschwindigkeit_normal, geschwindigkeit_max, regeneration_trefferpunkte, regeneration_ausdauer, zaehmen_tierkunde, zaehmen_zaehmen, zaehmen_rezept, sichtweite, hoerweite, virtueller_ruestungswert, animation_hoehe, animation_breite, beschreibung, schaden_min, schaden_max, reitbar, reit_itemid, delay_gehen, delay_rennen FROM npc_type WHERE id={0} AND freigeschalten=1 LIMIT 0,1", new object[] { npcid } );

				if( !Database.Database.IsEmptyResult( ret ) )
				{
					m_Table[npcid] = ret;
					return ret;
				}
				else
				{
					return null;
				}
			}
		}

		public static void LoadNPCData()
		{
			object[][] result = Database.Database.ExecuteQuery( "SELECT id, reittier_id, kleidungsset, emote_set, xp_klassen, kis_id, name, geschlecht, bodyid, farbe, farbe_speech, farbe_emote, basis_sound_id, kl_min, kl_max, in_min, in_max, ge_min, ge_max, ff_min, ff_max, kk_min, kk_max, ko_min, ko_max, skill_0_id, skill_0_min, skill_0_max, skill_1_id, skill_1_min, skill_1_max, skill_2_id, skill_2_min, skill_2_max, skill_3_id, skill_3_min, skill_3_max, skill_4_id, skill_4_min, skill_4_max, skill_5_id, skill_5_min, skill_5_max, skill_6_id, skill_6_min, skill_6_max, skill_7_id, skill_7_min, skill_7_max, skill_8_id, skill_8_min, skill_8_max, skill_9_id, skill_9_min, skill_9_max, skill_rest, kann_schwimmen, lebensenergie_max, lebensenergie_min, ausdauer_max, ausdauer_min, geschwindigkeit_normal, geschwindigkeit_max, regeneration_trefferpunkte, regeneration_ausdauer, zaehmen_tierkunde, zaehmen_zaehmen, zaehmen_rezept, sichtweite, hoerweite, virtueller_ruestungswert, animation_hoehe, animation_breite, beschreibung, schaden_min, schaden_max, reitbar, reit_itemid, delay_gehen, delay_rennen FROM npc_type WHERE freigeschalten=1" );

			if( !Database.Database.IsEmptyResult( result ) )
			{
				for( int i = 0 ; i < result.Length; i++)
				{
					// Each row is wrapped in a one-row array so entries loaded here match the
					// shape GetNPCData stores and returns.
					object[][] ret = new object[1][];
					ret[0] = result[i];
					// The cast unboxes column 0. The value must be a boxed ushort so that its key
					// equals the ushort keys used by GetNPCData.
					m_Table[(ushort)result[i][0]] = ret;
				}
			}
		}

		[Description( "Leert alle Caches für NPC-Daten" )]
		[Usage("ClearNPCCache")]
		public static void ClearNPCCache_OnCommand( CommandEventArgs args )
		{
			BaseNPCDBSyncBooster.ClearTable();
			SpawnedNPCDBSyncBooster.ClearTable();

			args.Mobile.SendMessage( "Die Chaches wurden geleert" );
		}
	}
}
