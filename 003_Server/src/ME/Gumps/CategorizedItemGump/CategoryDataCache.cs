/*
 * Caches category names and nesting depths from the herstellung_kategorie table in two static
 * hashtables keyed by ushort ID, for lookup while gumps are built. Initialize loads them at
 * startup and the ReloadCategories command loads them again. Lookups need one successful load
 * first.
 */
using System;
using System.Collections;
using Server.Mobiles;
using Server.ME.Database;

namespace Server.ME.Gumps.CategorizedItemGump
{
    public class CategoryDataCache
    {
        /// <summary>
        /// Returned as the name of any unknown ID, so the gump shows this text as the label.
        /// </summary>
        private static String Error = "Error";

        /// <summary>
        /// Keys are boxed ushort values. Looking up the same number as an int finds nothing,
        /// because a boxed int never equals a boxed ushort.
        /// </summary>
        private static Hashtable m_CategoryNames;
        private static Hashtable m_CategoryDepths;

        public static string GetCategoryName(ushort id)
        {
            if (!m_CategoryNames.ContainsKey(id))
                return Error;

            return ((string)m_CategoryNames[id]);
        }
        
        public static int GetCategoryDepth(ushort id)
        {
            // An ID with no recorded depth reads as 0, so IncludeList draws no path rows for it.
            if (!m_CategoryDepths.ContainsKey(id))
                return 0;

            return ((int)m_CategoryDepths[id]);
        }

        public static void Initialize()
        {
            Console.WriteLine(CategoryDataCache.ReloadCategories() ? "Kategorien erfolgreich geladen" : "Fehler beim Laden der Kategorien (leeres DB-result)");
        }

        [Description("Lädt die Daten der Kategorien neu")]
        [Usage("ReloadCategories")]
        public static void ReloadCategories_OnCommand(CommandEventArgs args)
        {
            args.Mobile.SendMessage(CategoryDataCache.ReloadCategories() ? "Kategorien erfolgreich neu geladen" : "Fehler beim Laden der Kategorien (leeres DB-result)");
        }

        private static bool ReloadCategories()
        {
            object[][] data = Database.Database.ExecuteQuery("SELECT id, bezeichnung, ebene_1, ebene_2, ebene_3, ebene_4, ebene_5, ebene_6 FROM herstellung_kategorie");

            // The tables are replaced only when the query returns rows, so a failed reload keeps
            // the previous data and returns false.
            if (!Database.Database.IsEmptyResult(data))
            {
                m_CategoryNames = new Hashtable();
                m_CategoryDepths = new Hashtable();

                ushort actId;
                ushort value;

                for (int i = 0; i < data.Length; i++)
                {
                    // The unboxing casts need the ID and level columns delivered as ushort; any
                    // other numeric type throws InvalidCastException.
                    actId = (ushort)data[i][0];

                    m_CategoryNames[actId] = data[i][1].ToString();

                    // Depth is the first level column, ebene_1 to ebene_6, that holds the row's
                    // own ID. For ID 12 with ebene_1 = 3 and ebene_2 = 12, the depth is 2. If no
                    // level column holds the row's own ID, it gets no depth entry and reads as 0.
                    for (int j = 1; j < 7; j++)
                    {
                        value = (ushort)data[i][j + 1];
                        if (actId == value)
                        {
                            m_CategoryDepths[actId] = j;
                            break;
                        }
                    }
                }
                return true;
            }

            return false;
        }
    }
}
