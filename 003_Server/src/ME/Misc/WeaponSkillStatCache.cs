/*
 * Builds in-memory tables, per Waffengattung, of the skill and stat requirements for attack, parry
 * and the third group (columns prefixed at, pa and s). UpdateCache reads the waffengattungen table
 * at startup and on the command, and unpacks each row into three SkillCheckInfo arrays and three
 * StatCheckInfo arrays. Each weapon type is stored under Material.Unbekannt only. The Get methods
 * look up the weapon type, then the material, and fall back to Unbekannt. Because only Unbekannt
 * is ever added, every lookup returns the same arrays regardless of material.
 */
using Server;
using Server.Gumps;
using Server.Mobiles;
using Server.Targeting;
using System.Collections;
using System;

// SQL Tables

using Server.ME.Database;

using Server.ME.Logging;

// Waffenteile

using Server.ME.Items;

// Statscheck etc.

using Server.ME.Engines.Fighting;
using Server.ME.Engines;

namespace Server.ME.Misc
{
    public class WeaponSkillStatCache
    {
        public static SkillCheckInfo[] DefaultSkillCheckInfo = new SkillCheckInfo[] { new SkillCheckInfo (SkillName.Fernkampf, 100, 1.0)};
        public static StatCheckInfo[] DefaultStatCheckInfo = new StatCheckInfo[] { new StatCheckInfo (StatType.FF, 1000, 1.0)};
        
        private static Hashtable m_SkillTable;
        
        private static Hashtable m_StatTable;
        
        /// <summary>
        /// w must be a weapon type loaded by UpdateCache; otherwise t is null and ContainsKey
        /// throws.
        /// </summary>
        public static SkillCheckInfo[][] GetSkillCheckInfoFor (Waffengattung w, Material m) {
            Hashtable t = m_SkillTable[w] as Hashtable;
            if (t.ContainsKey (m))
                return t[m] as SkillCheckInfo[][];
            return t[Material.Unbekannt] as SkillCheckInfo[][];
        }
        
        public static StatCheckInfo[][] GetStatCheckInfoFor (Waffengattung w, Material m) {
            Hashtable t = m_StatTable[w] as Hashtable;
            if (t.ContainsKey (m))
                return t[m] as StatCheckInfo[][];
            return t[Material.Unbekannt] as StatCheckInfo[][];
        }
        
        public static void Initialize () {
            UpdateCache ();
        }
        
        public static void UpdateWeaponCheckCache_OnCommand (CommandEventArgs args) {
            args.Mobile.SendMessage ("Update Skill- und Statcaches für Waffengattungen...");
            UpdateCache ();
            args.Mobile.SendMessage ("Caches aktualisiert");
        }
        
        public static void UpdateCache () {
            // Existing tables are cleared and reused rather than replaced.
            if (m_SkillTable == null) {
                m_SkillTable = new Hashtable ();
            } else {
                m_SkillTable.Clear ();
            }
            if (m_StatTable == null) {
                m_StatTable = new Hashtable ();
            } else {
                m_StatTable.Clear ();
            }
            // caching Skill Checks:
            object[][] res = Database.Database.ExecuteQuery ("SELECT id, at_skill_1, at_skill_1_hoehe, at_skill_1_gewichtung, " +
                "at_skill_2, at_skill_2_hoehe, at_skill_2_gewichtung, at_skill_3, at_skill_3_hoehe, at_skill_3_gewichtung, " +
                "pa_skill_1, pa_skill_1_hoehe, pa_skill_1_gewichtung, pa_skill_2, pa_skill_2_hoehe, pa_skill_2_gewichtung, " +
                "pa_skill_3, pa_skill_3_hoehe, pa_skill_3_gewichtung, s_skill_1, s_skill_1_hoehe, s_skill_1_gewichtung, " +
                "s_skill_2, s_skill_2_hoehe, s_skill_2_gewichtung, s_skill_3, s_skill_3_hoehe, s_skill_3_gewichtung, " + 
                // skills abgehandelt, stats jetzt:
                "at_kl_hoehe, at_kl_gewichtung, at_in_hoehe, at_in_gewichtung, at_ff_hoehe, at_ff_gewichtung, " +
                "at_ge_hoehe, at_ge_gewichtung, at_ko_hoehe, at_ko_gewichtung, at_kk_hoehe, at_kk_gewichtung, " +
                "pa_kl_hoehe, pa_kl_gewichtung, pa_in_hoehe, pa_in_gewichtung, pa_ff_hoehe, pa_ff_gewichtung, " +
                "pa_ge_hoehe, pa_ge_gewichtung, pa_ko_hoehe, pa_ko_gewichtung, pa_kk_hoehe, pa_kk_gewichtung, " + 
                "s_kl_hoehe, s_kl_gewichtung, s_in_hoehe, s_in_gewichtung, s_ff_hoehe, s_ff_gewichtung, " +
                "s_ge_hoehe, s_ge_gewichtung, s_ko_hoehe, s_ko_gewichtung, s_kk_hoehe, s_kk_gewichtung FROM waffengattungen");
            // An empty result leaves both tables empty and logs an error.
            if (!Database.Database.IsEmptyResult(res)) 
            {
                for (int i = 0; i < res.Length; i++) 
                {
                    // The unboxing casts need id as ushort and every value column as byte.
                    Waffengattung w_id = (Waffengattung)(ushort)res[i][0];
                    SkillCheckInfo[][] skillinfos = new SkillCheckInfo[3][];
                    StatCheckInfo[][] statinfos = new StatCheckInfo[3][];
                    // k selects the group: 0 for at, 1 for pa and 2 for s, matching the column
                    // order of the query.
                    for (int k = 0; k < 3; k++) {
                        ArrayList ar = new ArrayList ();
                        // Skill columns are 1 to 27, nine per group, with three columns (skill,
                        // hoehe, gewichtung) per skill. For example, k = 1 and l = 2 give 10 + 6,
                        // which is column 16, pa_skill_3.
                        int j = 9 * k + 1;
                        // skills:
                        for (int l = 0; l < 3; l++) {
                            // A skill is kept only when all three of its columns are non-null, so
                            // each group holds between 0 and 3 entries.
                            if (res[i][j + l * 3] != null && !(res[i][j+l*3] is System.DBNull) && res[i][j+l*3+1] != null && !(res[i][j+l*3+1] is System.DBNull) && res[i][j+l*3+2] != null && !(res[i][j+l*3+2] is System.DBNull)) {
                                SkillName s = (SkillName)((byte)res[i][j+l*3]);
                                byte gasked = (byte)res[i][j+l*3+1];
                                // Weighting is stored as a percentage, for example 75 becomes
                                // 0.75.
                                double weighting = (byte)res[i][j+l*3+2] / 100.0;
                                ar.Add (new SkillCheckInfo (s, gasked, weighting));
                            }
                        }
                        skillinfos[k] = ar.ToArray (typeof (SkillCheckInfo)) as SkillCheckInfo[];
                        
                        // stats:
                        j = 12 * k + 28;
                        ar = new ArrayList ();
                        for (int l = 0; l < 6; l++) {
                            if (res[i][j + l * 2] != null && !(res[i][j+l*2] is System.DBNull) && res[i][j+l*2+1] != null && !(res[i][j+l*2+1] is System.DBNull)) {
                                // The stat value is the bit 1 << (l + 1), which gives 2 for kl up
                                // to 64 for kk.
                                StatType s = (StatType)((int)1 << (l + 1));
                                byte gasked = (byte)res[i][j+l*2];
                                double weighting = (byte)res[i][j+l*2+1] / 100.0;
                                ar.Add (new StatCheckInfo (s, gasked, weighting));
                            }
                        }
                        statinfos[k] = ar.ToArray (typeof (StatCheckInfo)) as StatCheckInfo[];
                    }
                    GenerateModifiedSkillInfos (w_id, skillinfos);
                    GenerateModifiedStatInfos (w_id, statinfos);
                }
            }
            else 
            {
                ErrorLog.Log (LoggingService.server, ErrorLogType.Error, string.Format ("Keine Information zu Waffengattungen in der Datenbank"));
            }
            
           
        }
        
        private static void GenerateModifiedStatInfos (Waffengattung id, StatCheckInfo[][] statinfos) {
            Hashtable ht = new Hashtable();
            // Assignment rather than Add, so a later row with the same id replaces the earlier
            // entry.
            m_StatTable[id] = ht;
            ht.Add (Material.Unbekannt, statinfos);
        }
        
        private static void GenerateModifiedSkillInfos (Waffengattung id, SkillCheckInfo[][] skillinfos) {
            Hashtable ht = new Hashtable();
            m_SkillTable[id] = ht;
            ht.Add (Material.Unbekannt, skillinfos);
        }
    }
}
