/*
 * Caches spawn_npc rows per NPC id so repeated lookups skip the database. Configure must run
 * before GetNPCData, because it creates the table. ClearTable empties the cache so later calls
 * query again.
 */
using System.Collections;
using Server;
using Server.Mobiles;
using Server.ME.Mobiles;
using Server.ME.Database;
using Server.ME.Logging;

namespace Server.ME.Misc
{
    public class SpawnedNPCDBSyncBooster
    {
        private static Hashtable m_Table;
        
        public static void Configure() {
            m_Table = new Hashtable();
        }
        
        public static void ClearTable() {
            m_Table.Clear();
        }
        
        public static object[][] GetNPCData (ushort npcid) {
            if (m_Table.ContainsKey (npcid))
                return m_Table[npcid] as object[][];
            string q = "SELECT kis_override_id, npc_type, profil FROM spawn_npc WHERE id={0}";
            object[][] r = Database.Database.ExecuteQuery (q, npcid);
            // Empty results are not cached, so an unknown id returns null and is queried again on
            // every call.
            if (!Database.Database.IsEmptyResult (r)) 
            {
                m_Table[npcid] = r;
                return r;
            }
            return null;
        }
    }
}
