/*
 * When its Enabled switch is set, Initialize runs at server start and rebuilds the chars_rezepte
 * table from each character's first profession. It reads every charid with profession_1, empties
 * chars_rezepte, and inserts a fixed set of recipe ids per profession plus one id drawn at random
 * from a short list. The table is emptied only after the character query returns rows, so an empty
 * result leaves it untouched. Bauer and any profession without a case get no rows at all.
 */
using Server;
using Server.Gumps;
using Server.Mobiles;
using Server.Targeting;
using System;

// SQL Tables

using Server.ME.Database;

using Server.ME.Logging;

namespace Server.ME.Commands
{
    public class StartrezeptFixCommand
    {
        /// <summary>
        /// Initialize returns at once unless this is set to true.
        /// </summary>
        private static bool Enabled = false; // fehlerhaftes Script, es entfernt alle Rezepte
        public static void Initialize()
        {
            if (!Enabled)
                return;
            Console.WriteLine ("Fixe Startrezepte");
            // The unboxing casts below need both columns to arrive as ushort exactly; a different
            // numeric type would throw InvalidCastException.
            object[][] res = Database.Database.ExecuteQuery ("SELECT charid, profession_1 FROM server.chars");
            if (Database.Database.IsEmptyResult(res)) {
                Console.WriteLine ("Leeres Resultat für charids - breche ab");
                return;
            }
            
            // Every row is removed here, before any insert, so each character ends with only the
            // recipes from its profession case below.
            Database.Database.ExecuteNonQuery ("TRUNCATE chars_rezepte");
            
            for (int i = 0; i < res.Length; i++) {
                // char id und profession holen
                ushort charid = (ushort)res[i][0];
                ushort professionid = (ushort)res[i][1];
                ProfessionID p = (ProfessionID)professionid;
                
                // For example, a Bergmann gets 350, 349, 351 and 370 plus one of 379, 376 or 391,
                // which makes five rows. A Waffenschmied gets seven fixed ids plus one random id,
                // which makes eight.
                switch (p) {
                    case ProfessionID.Bauer:
                        // continue skips the character, so a Bauer is left with no recipes after
                        // the truncate.
                        continue;
                    case ProfessionID.Bergmann:
                        // In each insert {0} is the character id, repeated once per row, and {1}
                        // is the id drawn by Utility.RandomList.
                        Database.Database.ExecuteNonQuery ("INSERT INTO chars_rezepte(charid, rezeptid) VALUES ({0}, 350), ({0},349), ({0},351), ({0}, 370), ({0}, {1})", charid, Utility.RandomList (379, 376, 391));
                        break;
                    case ProfessionID.Holzfäller:
                        Database.Database.ExecuteNonQuery ("INSERT INTO chars_rezepte(charid, rezeptid) VALUES ({0}, 335), ({0},325), ({0}, 373), ({0}, 347), ({0}, {1})", charid, Utility.RandomList (336, 327, 342));
                        break;
                    case ProfessionID.Fischer:
                        Database.Database.ExecuteNonQuery ("INSERT INTO chars_rezepte(charid, rezeptid) VALUES ({0}, 310), ({0},319), ({0},309), ({0}, 312), ({0}, {1})", charid, Utility.RandomList (308, 315, 311));
                        break;
                    case ProfessionID.Waffenschmied:
                        Database.Database.ExecuteNonQuery ("INSERT INTO chars_rezepte(charid, rezeptid) VALUES ({0}, 122), ({0}, 58), ({0}, 61), ({0}, 74), ({0}, 75), ({0}, 95), ({0}, 55), ({0}, {1})", charid, Utility.RandomList (63, 80, 81));
                        break;
                    case ProfessionID.Feinschmied:
                        Database.Database.ExecuteNonQuery ("INSERT INTO chars_rezepte(charid, rezeptid) VALUES ({0}, 287), ({0}, 58), ({0},132), ({0}, 59),  ({0}, 301), ({0}, {1})", charid, Utility.RandomList (60, 122, 153, 154));
                        break;
                    case ProfessionID.Schneider:
                        Database.Database.ExecuteNonQuery ("INSERT INTO chars_rezepte(charid, rezeptid) VALUES ({0}, 7), ({0}, 30), ({0},15), ({0}, 11),  ({0}, 10), ({0}, {1})", charid, Utility.RandomList (12, 23, 436));
                        break;
                    case ProfessionID.Schreiner:
                        Database.Database.ExecuteNonQuery ("INSERT INTO chars_rezepte(charid, rezeptid) VALUES ({0}, 123), ({0}, 138), ({0}, 132), ({0}, 372), ({0}, {1})", charid, Utility.RandomList (378, 401, 411));
                        break;
                    case ProfessionID.Koch:
                        
                        Database.Database.ExecuteNonQuery ("INSERT INTO chars_rezepte(charid, rezeptid) VALUES ({0}, 285), ({0}, 284), ({0},243), ({0}, 283),  ({0}, 173), ({0}, 188),  ({0}, 247), ({0}, {1})", charid, Utility.RandomList (248, 158, 245));
                        break;
                    case ProfessionID.Jaeger:
                        Database.Database.ExecuteNonQuery ("INSERT INTO chars_rezepte(charid, rezeptid) VALUES ({0}, 359), ({0},361), ({0},365), ({0}, 366), ({0}, {1})", charid, Utility.RandomList (369, 388, 426));
                        break;
                    // Any profession without its own case is skipped the same way as Bauer.
                    default:
                        continue;
                }
            }
            // res.Length counts every character that was read, including those skipped by
            // continue.
            Console.Write ("Startrezepte gefixt für {0} Chars", res.Length);
        }
    }
}
