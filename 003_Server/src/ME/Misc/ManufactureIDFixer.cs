/*
 * Migrates manufacture IDs in the database at startup. Three flags guard the work, and all are
 * false as declared, so Initialize returns at once unless one is changed. With UpdateServer or
 * UpdateItemInterface, it reads every herstellung row and maps each ID into the new range. It then
 * rewrites the ID list in the ressourcen text through ConvertResourceString and writes the new ID
 * to each referencing table while foreign key checks are off. With UpdateMultiItems, it shifts the
 * same ranges in the int_0 to int_10 columns of MultiItem rows.
 */
using System;
using Server;
using Server.ME.Database;
using Server.ME.Commands;
using Server.Mobiles;
using Server.ME.Logging;
using MySql.Data.MySqlClient;
using Server.Misc;
using Server.ME.Misc;

namespace Server.ME.Misc
{
    public class ManufactureIDFixer
    {
        /// <summary>
        /// UpdateServer selects the server tables, UpdateItemInterface the item_interface tables,
        /// and UpdateMultiItems the MultiItem columns in both schemas.
        /// </summary>
        private static bool UpdateItemInterface = false;
        private static bool UpdateServer = false;
        private static bool UpdateMultiItems = false;

        public static void Initialize()
        {
            if (!UpdateItemInterface && !UpdateServer && !UpdateMultiItems)
            {
                return;
            }

            Console.WriteLine("Fixe HerstellungsIDs");
            if (UpdateServer || UpdateItemInterface)
            {
                Console.Write("Fetche Daten... ");
                // All rows are read into memory before any update, so the loop works from the
                // original IDs while the table changes.
                object[][] data = Database.Database.ExecuteQuery("SELECT her_herstellungsid, ressourcen FROM herstellung");
                // Checks are turned off so a parent ID and the references to it can change one
                // statement at a time. Without this, the database would reject the mismatch
                // between statements. They are turned back on after the loop.
                Database.Database.ExecuteNonQuery("SET FOREIGN_KEY_CHECKS = 0");

                Console.WriteLine("done, {0} Datensätze", data.Length);

                ushort oldid = 0;
                ushort newid = 0;
                string oldressources = string.Empty;
                string newressources;

                for (int i = 0; i < data.Length; ++i)
                {
                    // Progress marks: rows 100, 200 and so on print '!', and other multiples of 10
                    // print '.'. For example, i = 9 is row 10 and prints '.'.
                    if ((i+1)%100 == 0)
                    {
                        Console.Write("!");
                    }
                    else if ((i+1)%10 == 0)
                    {
                        Console.Write(".");
                    }

                    // This is an unboxing cast, so the value must arrive as a boxed ushort; any
                    // other boxed type throws InvalidCastException.
                    oldid = (ushort)data[i][0];
                    oldressources = data[i][1].ToString();

                    // ID mapping: below 15000 stays the same, 19000 up to 21499 loses 19000 (20000
                    // becomes 1000), and above 64900 loses 62000 (65000 becomes 3000). Anything
                    // else is logged and kept.
                    if (oldid < 15000)
                    {
                        newid = oldid; //nix geht schief
                    }
                    else if (oldid >= 19000 && oldid < 21500)
                    {
                        newid = (ushort)(oldid - 19000);
                    }
                    else if (oldid > 64900)
                    {
                        newid = (ushort)(oldid - 62000);
                    }
                    else
                    {
                        System.Console.WriteLine("HerstellungsID hat falschen Wert ({0})", oldid);
                        newid = oldid;
                    }

                    // The rewritten list goes inside quotes in the UPDATE text, so it is escaped;
                    // the numeric IDs need no quoting.
                    newressources = MySqlHelper.EscapeString(ConvertResourceString(oldressources));
                    if (UpdateServer)
                    {
                        // Each statement moves rows from oldid to newid. For IDs under 15000 the
                        // two are equal, so in effect only ressourcen changes.
                        Database.Database.ExecuteNonQuery("UPDATE server.herstellung SET her_herstellungsid={0}, ressourcen = '{1}' WHERE her_herstellungsid = {2}", newid, newressources, oldid);
                        Database.Database.ExecuteNonQuery("UPDATE server.container SET container_herstellung_id = {0} WHERE container_herstellung_id = {1}", newid, oldid);
                        Database.Database.ExecuteNonQuery("UPDATE server.werkzeuge SET wer_herstellungsid = {0} WHERE wer_herstellungsid = {1}", newid, oldid);
                        Database.Database.ExecuteNonQuery("UPDATE server.lootitems SET herstellung_her_herstellungsid = {0} WHERE herstellung_her_herstellungsid = {1}", newid, oldid);
                        Database.Database.ExecuteNonQuery("UPDATE server.sellbuy_list_herstellung SET herstellung_her_herstellungsid = {0} WHERE herstellung_her_herstellungsid = {1}", newid, oldid);
                        Database.Database.ExecuteNonQuery("UPDATE server.regionen_herstellung SET herstellungsid = {0} WHERE herstellungsid = {1}", newid, oldid);
                        Database.Database.ExecuteNonQuery("TRUNCATE server.rohstoffabbau");
                        Database.Database.ExecuteNonQuery("UPDATE server.startitems SET herstellungsid = {0} WHERE herstellungsid = {1}", newid, oldid);
                        Database.Database.ExecuteNonQuery("UPDATE server.herstellung_profession SET herstellungsid = {0} WHERE herstellungsid = {1}", newid, oldid);
                        Database.Database.ExecuteNonQuery("UPDATE server.herstellung_voelker SET hv_herstellungsid = {0} WHERE hv_herstellungsid = {1}", newid, oldid);
                        Database.Database.ExecuteNonQuery("UPDATE server.endprodukte SET end_herstellungsid = {0} WHERE end_herstellungsid = {1}", newid, oldid);
                        Database.Database.ExecuteNonQuery("UPDATE server.kleidungsset_herstellung SET herstellung_her_herstellungsid = {0} WHERE herstellung_her_herstellungsid = {1}", newid, oldid);
                        Database.Database.ExecuteNonQuery("UPDATE einkaufsliste SET herstellungsid = {0} WHERE herstellungsid = {1}", newid, oldid);
                    }
                    if (UpdateItemInterface)
                    {
                        Database.Database.ExecuteNonQuery("UPDATE item_interface.herstellung SET her_herstellungsid={0}, ressourcen = '{1}' WHERE her_herstellungsid = {2}", newid, newressources, oldid);
                        Database.Database.ExecuteNonQuery("UPDATE item_interface.container SET container_herstellung_id = {0} WHERE container_herstellung_id = {1}", newid, oldid);
                        Database.Database.ExecuteNonQuery("UPDATE item_interface.werkzeuge SET wer_herstellungsid = {0} WHERE wer_herstellungsid = {1}", newid, oldid);
                        Database.Database.ExecuteNonQuery("UPDATE item_interface.herstellung_profession SET herstellungsid = {0} WHERE herstellungsid = {1}", newid, oldid);
                        Database.Database.ExecuteNonQuery("UPDATE item_interface.herstellung_voelker SET hv_herstellungsid = {0} WHERE hv_herstellungsid = {1}", newid, oldid);
                        Database.Database.ExecuteNonQuery("UPDATE item_interface.endprodukte SET end_herstellungsid = {0} WHERE end_herstellungsid = {1}", newid, oldid);
                    }
                }
                Database.Database.ExecuteNonQuery("SET FOREIGN_KEY_CHECKS = 1");
            }
            if (UpdateMultiItems)
            {
                // Runs once for each column from int_0 to int_10. In each column, values moved by
                // the first statement end up below 2500, so the second statement in the same pass
                // does not touch them again.
                for (int i = 0; i < 11; ++i)
                {
                    // Only values from 19000 to 21499 lose 19000. Values above 64000 are handled by
                    // the statement that subtracts 62000.
                    Database.Database.ExecuteNonQuery("UPDATE item_interface.endprodukte SET int_{0} = int_{0} - 19000 WHERE klassenname='MultiItem' AND int_{0} >= 19000 AND int_{0} < 21500", i);
                    Database.Database.ExecuteNonQuery("UPDATE item_interface.endprodukte SET int_{0} = int_{0} - 62000 WHERE klassenname='MultiItem' AND int_{0} > 64000", i);
                    Database.Database.ExecuteNonQuery("UPDATE server.endprodukte SET int_{0} = int_{0} - 19000 WHERE klassenname='MultiItem' AND int_{0} >= 19000 AND int_{0} < 21500", i);
                    Database.Database.ExecuteNonQuery("UPDATE server.endprodukte SET int_{0} = int_{0} - 62000 WHERE klassenname='MultiItem' AND int_{0} > 64000", i);
                }
            }
            Console.WriteLine();
        }

        /// <summary>
        /// Walks a list of id(...) entries written back to back: it parses the digits before each
        /// '(' and then jumps past the next ')'. IDs are mapped with the same ranges as Initialize
        /// and replaced in a copy, while the scan keeps reading the original text. Example:
        /// 20000(3)65000(1) turns 20000 into 1000, sets pos2 to 8, turns 65000 into 3000, and
        /// returns 1000(3)3000(1).
        /// </summary>
        private static string ConvertResourceString(string ressourcen)
        {
            // Null or empty input returns an empty string.
            if (ressourcen == null || ressourcen == string.Empty || ressourcen.Length <= 0)
            {
                return string.Empty;
            }

            ushort oldid;
            ushort newid;

            string result = ressourcen;
            int pos1, pos2 = 0;
            while (true)
            {
                pos1 = ressourcen.IndexOf('(', pos2, ressourcen.Length - pos2);
                if (pos1 == -1)
                {
                    break;
                }
                // The text between one ')' and the next '(' must parse as a ushort. Otherwise
                // FormatException, or OverflowException above 65535, propagates to Initialize.
                oldid = ushort.Parse(ressourcen.Substring(pos2, pos1 - pos2));
                if (oldid < 15000)
                {
                    newid = oldid; //nix geht schief
                }
                else if (oldid >= 19000 && oldid < 21500)
                {
                    newid = (ushort)(oldid - 19000);
                }
                else if (oldid > 64900)
                {
                    newid = (ushort)(oldid - 62000);
                }
                else
                {
                    System.Console.WriteLine("HerstellungsID hat falschen Wert ({0})", oldid);
                    // One ID outside the known ranges returns the whole original text, which drops
                    // the replacements already made for earlier IDs.
                    return ressourcen;
                }

                pos2 = ressourcen.IndexOf(')', pos1, ressourcen.Length - pos1) + 1;
                // Replace swaps every "oldid(" in the result at once, so a later repeat of the
                // same ID finds nothing left to change.
                result = result.Replace(string.Format("{0}(", oldid), string.Format("{0}(", newid));
            }
            return result;
        }
    }
}
