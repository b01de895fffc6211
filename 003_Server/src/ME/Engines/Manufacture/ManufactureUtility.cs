/*
 * Reads manufacture records as untyped database rows and turns column positions into typed values:
 * skill and stat requirements, sounds, XP amounts, duration and ready-made items. Every getter
 * depends on the column order of the SELECT lists in the two query methods; for example index 18
 * is dauer and 20 to 22 are the sounds. NULL columns usually fall back to 0, null or a configured
 * default. CreateManufactureItems builds the item set that ManufactureHandler.StartManufacture
 * then scales and rolls against.
 */
using System;
using System.Collections;
using Server.ME;
using Server.ME.Database;
using Server.ME.Items.Manufacture;
using Server.ME.Logging;
using Server.Network;
using Server.Mobiles;
using Server.Items;

namespace Server.ME.Engines.Manufacture
{
    public class ManufactureUtility
    {
        /// <summary>
        /// Starts an asynchronous lookup of the released recipes matching the tool type, container
        /// type and player's people ID. The exact resource string must match, and at least one of
        /// the player's three professions must be at or above the required stufe. Placeholder {2}
        /// is the resource string, {3} the people ID and {4} to {9} the profession ID and stufe
        /// pairs.
        /// </summary>
        public static IAsyncResult BeginGetCompleteManufactureDataFor(PlayerMobile mob, string _resources, ushort _tool, ushort _container, AsyncCallback cb)
        {
            return Database.Database.BeginExecuteQuery(cb, null,
                @"SELECT DISTINCT her_herstellungsid, ist_endprodukt, ist_werkzeug, ist_container, anzahl, maximale_anzahl, rezeptid, bildid_1, bildid_2, bildid_3, bildid_4, name, beschreibung, geschlecht, plural, farbe, gewicht, volumen, dauer, geldwert, sound_erfolg, sound_misserfolg, sound_dazwischen, skill_1, skill_1_hoehe, skill_1_gewichtung, skill_2, skill_2_hoehe, skill_2_gewichtung, skill_3, skill_3_hoehe, skill_3_gewichtung, stat_1, stat_1_hoehe, stat_1_gewichtung, stat_2, stat_2_hoehe, stat_2_gewichtung, min_xp, max_xp, einmalbonus_min, einmalbonus_max " +
                "FROM herstellung INNER JOIN herstellung_voelker ON (herstellung.her_herstellungsid=herstellung_voelker.hv_herstellungsid) INNER JOIN herstellung_profession ON (herstellung.her_herstellungsid=herstellung_profession.herstellungsid) " +
                    "INNER JOIN xp_klassen ON (herstellung.xp_klasse=xp_klassen.id) WHERE werkzeug=(SELECT typ FROM werkzeuge WHERE wer_herstellungsid={0}) AND container=(SELECT container_typ FROM container WHERE container_herstellung_id={1}) " +
                    "AND freigeschalten=1 AND hv_volkid={3} AND ((profession={4} AND stufe<={5}) OR (profession={6} AND stufe<={7}) OR (profession={8} AND stufe<={9})) AND ressourcen='{2}'",
                _tool,
                _container,
                _resources,
                (int)mob.People.ID,
                (int)mob.FirstProfession.ID, (int)mob.FirstProfession.Stufe,
                (int)mob.SecondProfession.ID, (int)mob.SecondProfession.Stufe,
                (int)mob.ThirdProfession.ID, (int)mob.ThirdProfession.Stufe
                );
        }
        /// <summary>
        /// Returns the rows for one manufacture ID with 43 columns, indices 0 to 42, in the order
        /// of the SELECT list; the last one is name_interface.
        /// </summary>
        public static Object[][] GetManufactureDataFor(ushort manufactureid)
        {
            String query = "SELECT her_herstellungsid, ist_endprodukt, ist_werkzeug, ist_container, anzahl, maximale_anzahl, rezeptid, bildid_1, bildid_2, bildid_3, bildid_4, name, beschreibung, geschlecht, plural, farbe, gewicht, volumen, dauer, geldwert, sound_erfolg, sound_misserfolg, sound_dazwischen, skill_1, skill_1_hoehe, skill_1_gewichtung, skill_2, skill_2_hoehe, skill_2_gewichtung, skill_3, skill_3_hoehe, skill_3_gewichtung, stat_1, stat_1_hoehe, stat_1_gewichtung, stat_2, stat_2_hoehe, stat_2_gewichtung, min_xp, max_xp, einmalbonus_min, einmalbonus_max, name_interface FROM herstellung INNER JOIN xp_klassen ON (herstellung.xp_klasse=xp_klassen.id) WHERE her_herstellungsid={0}";

            return Database.Database.ExecuteQuery(query, (object)manufactureid);
        }

        public static int GetBildIDFromManufactureData(object[] data)
        {
            return ((int)data[7]);
        }
        public static string GetNameFromManufactureData(object[] data)
        {
            return ((string)data[11]);
        }
        public static ushort GetManufactureIDFrom(object[] data)
        {
            return (ushort)data[0];
        }
        /// <summary>
        /// A missing recipe ID is reported as ushort.MaxValue, which GetSpecialXPFor treats as no
        /// recipe.
        /// </summary>
        public static ushort GetInstructionIDFromManufactureData(object[] data)
        {
            if (data[6] == null || data[6] is DBNull)
                return ushort.MaxValue;
            return (ushort)data[6];
        }
        /// <summary>
        /// Reads up to three skill triples starting at column 23, that is 23 to 25, 26 to 28 and 29
        /// to 31. A triple counts only if all three values are present, and weighting is a
        /// percentage, so 75 becomes 0.75.
        /// </summary>
        public static SkillCheckInfo[] GetSkillCheckInfoFromManufactureData(object[] data)
        {
            ArrayList result = new ArrayList();
            int skillbasenumber = 23;
            for (int i = 0; i < 3; i++)
            {
                if (data[skillbasenumber + (i * 3)] != null && !(data[skillbasenumber + (i * 3)] is DBNull) &&
                    data[skillbasenumber + 1 + (i * 3)] != null && !(data[skillbasenumber + 1 + (i * 3)] is DBNull) &&
                    data[skillbasenumber + 2 + (i * 3)] != null && !(data[skillbasenumber + 2 + (i * 3)] is DBNull))
                {
                    int id = (byte)data[skillbasenumber + (i * 3)];
                    int level = (byte)data[skillbasenumber + 1 + (i * 3)];
                    double weighting = (byte)data[skillbasenumber + 2 + (i * 3)] / 100.0;
                    result.Add(new SkillCheckInfo(id, level, weighting));
                }
            }
            return (SkillCheckInfo[])result.ToArray(typeof(SkillCheckInfo));
        }
        /// <summary>
        /// Same scheme as the skills, with two stat triples at columns 32 to 34 and 35 to 37; the
        /// first value is mapped to a StatType.
        /// </summary>
        public static StatCheckInfo[] GetStatCheckInfoFromManufactureData(object[] data)
        {
            ArrayList result = new ArrayList();
            int statbasenumber = 32;
            for (int i = 0; i < 2; i++)
            {
                if (data[statbasenumber + (i * 3)] != null && !(data[statbasenumber + (i * 3)] is DBNull) &&
                    data[statbasenumber + 1 + (i * 3)] != null && !(data[statbasenumber + 1 + (i * 3)] is DBNull) &&
                    data[statbasenumber + 2 + (i * 3)] != null && !(data[statbasenumber + 2 + (i * 3)] is DBNull))
                {
                    StatType statType = Utility.GetStatTypeFromDBID((byte)data[statbasenumber + (i * 3)]);
                    byte level = (byte)data[statbasenumber + 1 + (i * 3)];
                    double weighting = (byte)data[statbasenumber + 2 + (i * 3)] / 100.0;
                    result.Add(new StatCheckInfo(statType, level, weighting));
                }
            }
            return (StatCheckInfo[])result.ToArray(typeof(StatCheckInfo));
        }
        public static bool IsEndProduct(Object[] data)
        {
            if ((byte)data[1] != 1) return false;
            return true;
        }
        /// <summary>
        /// A missing sound column gives 0; the same holds for the failure and in-between sounds.
        /// </summary>
        public static int GetSoundIDSuccess(Object[] data)
        {
            if (data[20] != null && !(data[20] is DBNull))
                return (int)data[20];
            return 0;
        }
        public static int GetSoundIDFailure(Object[] data)
        {
            if (data[21] != null && !(data[21] is DBNull))
                return (int)data[21];
            return 0;
        }
        public static int GetSoundIDBetween(Object[] data)
        {
            if (data[22] != null && !(data[22] is DBNull))
                return (int)data[22];
            return 0;
        }
        /// <summary>
        /// If either bound is 0 or missing no XP is granted; otherwise the bounds are passed as
        /// start and span, e.g. min 10 and max 30 give Utility.Random(10, 20).
        /// </summary>
        public static uint GetNormalXPFor(Object[] data)
        {
            ushort min = 0;
            ushort max = 0;

            if (data[38] != null && !(data[38] is DBNull))
                min = (ushort)data[38];
            if (data[39] != null && !(data[39] is DBNull))
                max = (ushort)data[39];
            if (min == 0 || max == 0)
                return 0;
            return (uint)(Utility.Random(min, max - min));
        }
        /// <summary>
        /// One-off bonus XP is only given for entries with a recipe ID, using columns 40 and 41
        /// under the same zero rule as GetNormalXPFor.
        /// </summary>
        public static uint GetSpecialXPFor(Object[] data)
        {
            if (ManufactureUtility.GetInstructionIDFromManufactureData(data) == ushort.MaxValue)
                return 0;
            ushort min = 0;
            ushort max = 0;
            if (data[40] != null && !(data[40] is DBNull))
                min = (ushort)data[40];
            if (data[41] != null && !(data[41] is DBNull))
                max = (ushort)data[41];
            if (min == 0 || max == 0)
                return 0;
            return (uint)Utility.Random(min, max - min);
        }
        /// <summary>
        /// A missing or zero duration falls back to Config.DefaultResourceTime; otherwise it is in
        /// seconds, so 45 gives 45 seconds.
        /// </summary>
        public static TimeSpan GetDurationFrom(object[] data)
        {
            if (data[18] == null || data[18] is DBNull || (ushort)data[18] == 0)
                return Config.DefaultResourceTime;
            return TimeSpan.FromSeconds((ushort)data[18]);
        }
        /// <summary>
        /// End products come from EndProduct.GetItem; anything else, or a null from that call,
        /// becomes a plain Item carrying the manufacture ID. Fields are then copied from their
        /// columns with defaults for NULL.
        /// </summary>
        public static Item[] CreateManufactureItems(object[] data)
        {
            Item item = null;
            ushort ID = (ushort)data[0];
            if (IsEndProduct(data))
            {
                item = EndProduct.GetItem(ID, ItemLogType.NeuHerstellungRohstoffabbau);
            }
            
            if(item == null)
            {
                item = new Item();
                item.ManufactureID = ID;
            }
            if (item == null)
            {
                ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "Variable item in ManufactureUtility.CreateManufactureItem null",
                    new System.Diagnostics.StackTrace().ToString());
                return null;
            }
            item.IsTool = (byte)data[2] == 1 ? true : false;
            item.ItemID = (int)data[7];
            if (data[11] != null && !(data[11] is DBNull))
                item.Name = (string)data[11];
            else
            {
                item.Name = "Item"; // Ein Fallback, wenn der Rohstoff vergessen wird etc...
                ErrorLog.Log(LoggingService.server, ErrorLogType.Error, String.Format("Kein Name für Herstellung bei HerstellungsID {0}", ID));
            }
            item.Geschlecht = Utility.GetGeschlechtFromString((string)data[13]);
            if (data[14] != null && !(data[14] is DBNull))
                item.Plural = (string)data[14];
            else
                item.Plural = null;
            if (data[15] != null && !(data[15] is DBNull))
                item.Hue = (int)data[15];
            else
                item.Hue = 0;
            if (data[16] != null && !(data[16] is DBNull))
                item.Weight = (uint)data[16];
            else
                item.Weight = 0.0;
            if (data[17] != null && !(data[17] is DBNull))
                item.Volume = (uint)data[17];
            else
                item.Volume = 0.0;
            if (data[19] != null && !(data[19] is DBNull))
                item.WertInKupfer = (uint)data[19];
            else
                item.WertInKupfer = 0;
            // The material is parsed from the row's last column, which for GetManufactureDataFor
            // rows is name_interface.
            int matline = data.Length - 1;
            if (data[matline] != null && !(data[matline] is DBNull))
                item.Material = Commands.MEAddCommand.ParseMaterial(data[matline].ToString());
            else
                item.Material = Items.Material.Unbekannt;

            // The anzahl column sets the base output: 1 gives one item, a stackable item takes it
            // as Amount, and otherwise that many separate items are made. For example 3
            // non-stackable gives the original plus two copies.
            ushort amount = (ushort)data[4];
            if (amount == 1) // Normales Einzelitem
            {
                return new Item[] { item };
            }
            if (item.Stackable)
            {
                item.Amount = (ushort)data[4];
                return new Item[] { item };
            }
            Item[] items = new Item[amount];
            items[0] = item;
            for (int i = 1; i < amount; i++)
            {
                items[i] = item.Dupe(1);
            }
            return items;
        }
        /// <summary>
        /// Resolves the tool's manufacture ID to its tool type and then to that type's animation
        /// ID, returning 0 when there is no match.
        /// </summary>
        public static int GetAnimationFor(ushort tool_manufactureid)
        {
            Object[][] objs = Database.Database.ExecuteQuery("SELECT anim_id FROM werkzeug_typen WHERE typ=(SELECT typ FROM werkzeuge WHERE wer_herstellungsid={0})", tool_manufactureid);
            if (Database.Database.IsEmptyResult(objs))
                return 0;
            return (int)objs[0][0];
        }
    }
}
