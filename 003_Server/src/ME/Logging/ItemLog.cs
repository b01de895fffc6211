/*
 * Writes one row per item event into the logdb.item_log table through nine Log overloads that
 * differ only in which participants they record: a second item, one or two player characters, or a
 * non-player mobile. Most overloads return at once on a test server, and every one returns while
 * World.Loading is set unless the type is Gelöscht. Each then checks its arguments in order: a
 * null optional participant makes it call the next smaller overload, so every chain ends in
 * Log(type, item1), and a null item1 goes to ErrorLog instead. Position comes from the item's root
 * entity when the item is held by another entity, otherwise from the item itself.
 */
using Server;
using Server.ME.Database;
using System.Diagnostics;
using Server.Multis;
using Server.ME.Mobiles;
using Server.Mobiles;

namespace Server.ME.Logging
{
    /// <summary>
    /// Holds only static methods and no fields, so no state is shared between calls; each call
    /// builds and sends its own query and parameter array.
    /// </summary>
    public class ItemLog
    {
        /// <summary>
        /// Records item1 with item2 and two characters. A null char2 falls back to the
        /// one-character item-pair overload, a null char1 to the item-pair overload, and a null
        /// item2 to the item-only overload. Because char2 is typed PlayerMobile, a call whose fifth
        /// argument is a PlayerMobile binds here and not to the overload whose last parameter is
        /// the Mobile npc.
        /// </summary>
        public static void Log(ItemLogType type, Item item1, Item item2, Server.Mobiles.PlayerMobile char1, Server.Mobiles.PlayerMobile char2)
        {
            // On a test server nothing reaches the database, and this check runs before the
            // loading check, so even Gelöscht entries are dropped there.
            if (Config.ServerType == ServerType.Test) return;
            // During world load every type except Gelöscht is skipped; after loading, all types
            // pass this check.
            if (World.Loading && type != ItemLogType.Gelöscht) return;

            if (item1 != null)
            {
                if (item2 != null)
                {
                    if (char1 != null)
                    {
                        if (char2 != null)
                        {
                            // Both holders are read as object, so a holder that is not an IEntity
                            // also sends the item to the else branch below.
                            object root1 = item1.RootParent;
                            object parent1 = item1.Parent;

                            // With both holders present, X, Y, Z and map come from the root. For
                            // example, an item in a container carried by a mobile is logged at
                            // that mobile's position, with the mobile's serial as
                            // item_1_root_serial and the container's serial as
                            // item_1_parent_serial.
                            if (root1 != null && root1 is IEntity && parent1 != null && parent1 is IEntity)
                            {
                                IEntity root_1 = (IEntity)root1;
                                IEntity parent_1 = (IEntity)parent1;

                                // Placeholder numbers follow the column order and the param slots:
                                // {0} type, {1} and {2} item serials, {3} and {4} char ids, {5} to
                                // {8} position and map, {9} zeit, {10} root, {11} parent, {12}
                                // amount. Adding a column means adding a placeholder and a slot
                                // and renumbering everything after it.
                                string query = "INSERT DELAYED INTO logdb.item_log(type, item_serial_1, item_serial_2, char_charid_1, char_charid_2, x, y, z, map, zeit, item_1_root_serial, item_1_parent_serial, item_1_amount) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}', '{11}', '{12}')";
                                object[] param = new object[13];
                                param[0] = (int)type;
                                param[1] = (int)item1.Serial;
                                param[2] = (int)item2.Serial;
                                param[3] = char1.CharID;
                                param[4] = char2.CharID;
                                param[5] = root_1.X;
                                param[6] = root_1.Y;
                                param[7] = root_1.Z;
                                // A null map is stored as 255, so the map column is filled either
                                // way; otherwise the map's MapIndex is written.
                                param[8] = root_1.Map != null ? root_1.Map.MapIndex : (byte)255;
                                param[9] = Database.Database.GetTimeStamp14();
                                param[10] = (int)root_1.Serial;
                                param[11] = (int)parent_1.Serial;
                                // The amount always describes item1; item2 contributes only its
                                // serial.
                                param[12] = item1.Amount;

                                Database.Database.ExecuteNonQuery(query, param);
                            }
                            else
                            {
                                // Branch for an item without two entity holders. It has one column
                                // fewer (no item_1_parent_serial), so the array shrinks to 12
                                // slots and amount moves to {11}.
                                string query = "INSERT DELAYED INTO logdb.item_log(type, item_serial_1, item_serial_2, char_charid_1, char_charid_2, x, y, z, map, zeit, item_1_root_serial, item_1_amount) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}', '{11}')";
                                object[] param = new object[12];
                                param[0] = (int)type;
                                param[1] = (int)item1.Serial;
                                param[2] = (int)item2.Serial;
                                param[3] = char1.CharID;
                                param[4] = char2.CharID;
                                // With no root entity, the position is the item's own coordinates.
                                param[5] = item1.X;
                                param[6] = item1.Y;
                                param[7] = item1.Z;
                                param[8] = item1.Map != null ? item1.Map.MapIndex : (byte)255;
                                param[9] = Database.Database.GetTimeStamp14();
                                // item_1_root_serial receives item1's own serial here, so the
                                // column is filled in both branches, and a top-level item appears
                                // as its own root.
                                param[10] = (int)item1.Serial;
                                param[11] = item1.Amount;

                                Database.Database.ExecuteNonQuery(query, param);
                            }
                        }
                        else
                        {
                            // With char2 missing, the same event is written without char_charid_2;
                            // the called overload repeats the loading check.
                            Log(type, item1, item2, char1);
                        }
                    }
                    else
                    {
                        Log(type, item1, item2);
                    }
                }
                else
                {
                    Log(type, item1);
                }
            }
            else
            {
                // A null item1 writes no item_log row; instead an error entry carries a stack
                // trace that shows which caller passed the null.
                ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "item1 bei ItemLogging == null", new StackTrace().ToString());
            }
        }

        /// <summary>
        /// Records an item pair with one character. It is reached directly, or from the
        /// two-character and npc overloads when their last participant is null; a null char1 drops
        /// to the item-pair overload.
        /// </summary>
        public static void Log(ItemLogType type, Item item1, Item item2, Server.Mobiles.PlayerMobile char1)
        {
            if (World.Loading && type != ItemLogType.Gelöscht) return;

            if (item1 != null)
            {
                if (item2 != null)
                {
                    if (char1 != null)
                    {
                        object root1 = item1.RootParent;
                        object parent1 = item1.Parent;

                        // Same root/parent test as the other overloads; with both holders present,
                        // the position of the outermost holder is logged.
                        if (root1 != null && root1 is IEntity && parent1 != null && parent1 is IEntity)
                        {
                            IEntity root_1 = (IEntity)root1;
                            IEntity parent_1 = (IEntity)parent1;

                            // Twelve columns against twelve slots: {3} is char_charid_1, {4} to
                            // {7} position and map, {8} zeit, {9} root, {10} parent, {11} amount.
                            string query = "INSERT DELAYED INTO logdb.item_log(type, item_serial_1, item_serial_2, char_charid_1, x, y, z, map, zeit, item_1_root_serial, item_1_parent_serial, item_1_amount) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}', '{11}')";
                            object[] param = new object[12];
                            param[0] = (int)type;
                            param[1] = (int)item1.Serial;
                            param[2] = (int)item2.Serial;
                            param[3] = char1.CharID;
                            param[4] = root_1.X;
                            param[5] = root_1.Y;
                            param[6] = root_1.Z;
                            param[7] = root_1.Map != null ? root_1.Map.MapIndex : (byte)255;
                            param[8] = Database.Database.GetTimeStamp14();
                            param[9] = (int)root_1.Serial;
                            param[10] = (int)parent_1.Serial;
                            param[11] = item1.Amount;

                            Database.Database.ExecuteNonQuery(query, param);
                        }
                        else
                        {
                            // Eleven-slot variant without item_1_parent_serial; the position and
                            // root serial come from item1 itself.
                            string query = "INSERT DELAYED INTO logdb.item_log(type, item_serial_1, item_serial_2, char_charid_1, x, y, z, map, zeit, item_1_root_serial, item_1_amount) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}')";
                            object[] param = new object[11];
                            param[0] = (int)type;
                            param[1] = (int)item1.Serial;
                            param[2] = (int)item2.Serial;
                            param[3] = char1.CharID;
                            param[4] = item1.X;
                            param[5] = item1.Y;
                            param[6] = item1.Z;
                            param[7] = item1.Map != null ? item1.Map.MapIndex : (byte)255;
                            param[8] = Database.Database.GetTimeStamp14();
                            param[9] = (int)item1.Serial;
                            param[10] = item1.Amount;

                            Database.Database.ExecuteNonQuery(query, param);
                        }
                    }
                    else
                    {
                        // char1 missing: the row keeps both item serials but has no character
                        // column.
                        Log(type, item1, item2);
                    }
                }
                else
                {
                    // item2 missing: only item1 is logged, whatever character was passed.
                    Log(type, item1);
                }
            }
            else
            {
                ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "item1 bei ItemLogging == null", new StackTrace().ToString());
            }
        }

        /// <summary>
        /// Records one item with one character; a null char1 falls back to the item-only overload.
        /// A PlayerMobile argument binds here rather than to the (Item, Mobile npc) overload,
        /// because the exact parameter type is the better match.
        /// </summary>
        public static void Log(ItemLogType type, Item item1, Server.Mobiles.PlayerMobile char1)
        {
            if (Config.ServerType == ServerType.Test) return;
            if (World.Loading && type != ItemLogType.Gelöscht) return;

            if (item1 != null)
            {
                if (char1 != null)
                {
                    object root1 = item1.RootParent;
                    object parent1 = item1.Parent;

                    if (root1 != null && root1 is IEntity && parent1 != null && parent1 is IEntity)
                    {
                        IEntity root_1 = (IEntity)root1;
                        IEntity parent_1 = (IEntity)parent1;

                        // {2} is char_charid_1; position starts at {3}, so the slot numbers differ
                        // from the item-pair overloads even though the columns after it are the
                        // same.
                        string query = "INSERT DELAYED INTO logdb.item_log(type, item_serial_1, char_charid_1, x, y, z, map, zeit, item_1_root_serial, item_1_parent_serial, item_1_amount) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}')";
                        object[] param = new object[11];
                        param[0] = (int)type;
                        param[1] = (int)item1.Serial;
                        param[2] = char1.CharID;
                        param[3] = root_1.X;
                        param[4] = root_1.Y;
                        param[5] = root_1.Z;
                        param[6] = root_1.Map != null ? root_1.Map.MapIndex : (byte)255;
                        param[7] = Database.Database.GetTimeStamp14();
                        param[8] = (int)root_1.Serial;
                        param[9] = (int)parent_1.Serial;
                        param[10] = item1.Amount;

                        Database.Database.ExecuteNonQuery(query, param);
                    }
                    else
                    {
                        // The else branch has ten slots: position from item1 and its own serial as
                        // root, with amount last at {9}.
                        string query = "INSERT DELAYED INTO logdb.item_log(type, item_serial_1, char_charid_1, x, y, z, map, zeit, item_1_root_serial, item_1_amount) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}')";
                        object[] param = new object[10];
                        param[0] = (int)type;
                        param[1] = (int)item1.Serial;
                        param[2] = char1.CharID;
                        param[3] = item1.X;
                        param[4] = item1.Y;
                        param[5] = item1.Z;
                        param[6] = item1.Map != null ? item1.Map.MapIndex : (byte)255;
                        param[7] = Database.Database.GetTimeStamp14();
                        param[8] = (int)item1.Serial;
                        param[9] = item1.Amount;

                        Database.Database.ExecuteNonQuery(query, param);
                    }
                }
                else
                {
                    // Without a character, only the item itself is recorded.
                    Log(type, item1);
                }
            }
            else
            {
                ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "item1 bei ItemLogging == null", new StackTrace().ToString());
            }
        }

        /// <summary>
        /// Records one item with two characters and no second item. A null char2 steps down to
        /// (item1, char1), and a null char1 goes straight to (item1), even if char2 is set.
        /// </summary>
        public static void Log(ItemLogType type, Item item1, Server.Mobiles.PlayerMobile char1, Server.Mobiles.PlayerMobile char2)
        {
            if (Config.ServerType == ServerType.Test) return;
            if (World.Loading && type != ItemLogType.Gelöscht) return;

            if (item1 != null)
            {
                if (char1 != null)
                {
                    if (char2 != null)
                    {
                        object root1 = item1.RootParent;
                        object parent1 = item1.Parent;

                        // Root and parent must both be entities before either is dereferenced;
                        // otherwise item1's own fields are used.
                        if (root1 != null && root1 is IEntity && parent1 != null && parent1 is IEntity)
                        {
                            IEntity root_1 = (IEntity)root1;
                            IEntity parent_1 = (IEntity)parent1;

                            // Both char ids sit at {2} and {3}, so position shifts to {4} to {7}
                            // and amount lands at {11}.
                            string query = "INSERT DELAYED INTO logdb.item_log(type, item_serial_1, char_charid_1, char_charid_2, x, y, z, map, zeit, item_1_root_serial, item_1_parent_serial, item_1_amount) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}', '{11}')";
                            object[] param = new object[12];
                            param[0] = (int)type;
                            param[1] = (int)item1.Serial;
                            param[2] = char1.CharID;
                            param[3] = char2.CharID;
                            param[4] = root_1.X;
                            param[5] = root_1.Y;
                            param[6] = root_1.Z;
                            param[7] = root_1.Map != null ? root_1.Map.MapIndex : (byte)255;
                            param[8] = Database.Database.GetTimeStamp14();
                            param[9] = (int)root_1.Serial;
                            param[10] = (int)parent_1.Serial;
                            param[11] = item1.Amount;

                            Database.Database.ExecuteNonQuery(query, param);
                        }
                        else
                        {
                            // Fallback without a parent column; the slot count drops to eleven.
                            string query = "INSERT DELAYED INTO logdb.item_log(type, item_serial_1, char_charid_1, char_charid_2, x, y, z, map, zeit, item_1_root_serial, item_1_amount) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}')";
                            object[] param = new object[11];
                            param[0] = (int)type;
                            param[1] = (int)item1.Serial;
                            param[2] = char1.CharID;
                            param[3] = char2.CharID;
                            param[4] = item1.X;
                            param[5] = item1.Y;
                            param[6] = item1.Z;
                            param[7] = item1.Map != null ? item1.Map.MapIndex : (byte)255;
                            param[8] = Database.Database.GetTimeStamp14();
                            param[9] = (int)item1.Serial;
                            param[10] = item1.Amount;

                            Database.Database.ExecuteNonQuery(query, param);
                        }
                    }
                    else
                    {
                        // char2 null: logged as a one-character event through the (Item,
                        // PlayerMobile) overload.
                        Log(type, item1, char1);
                    }
                }
                else
                {
                    Log(type, item1);
                }
            }
            else
            {
                ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "item1 bei ItemLogging == null", new StackTrace().ToString());
            }
        }

        /// <summary>
        /// Records an item pair with one character and a non-player mobile. The last parameter is
        /// Mobile, so a PlayerMobile passed there selects the two-character overload instead and is
        /// written as char_charid_2, not npc_ident.
        /// </summary>
        public static void Log(ItemLogType type, Item item1, Item item2, Server.Mobiles.PlayerMobile char1, Mobile npc)
        {
            if (Config.ServerType == ServerType.Test) return;
            if (World.Loading && type != ItemLogType.Gelöscht) return;

            if (item1 != null)
            {
                if (item2 != null)
                {
                    if (char1 != null)
                    {
                        if (npc != null)
                        {
                            object root1 = item1.RootParent;
                            object parent1 = item1.Parent;

                            if (root1 != null && root1 is IEntity && parent1 != null && parent1 is IEntity)
                            {
                                IEntity root_1 = (IEntity)root1;
                                IEntity parent_1 = (IEntity)parent1;

                                // npc_ident takes the place char_charid_2 has in the two-character
                                // overload, so slot numbers after {4} match that overload.
                                string query = "INSERT DELAYED INTO logdb.item_log(type, item_serial_1, item_serial_2, char_charid_1, npc_ident, x, y, z, map, zeit, item_1_root_serial, item_1_parent_serial, item_1_amount) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}', '{11}', '{12}')";
                                object[] param = new object[13];
                                param[0] = (int)type;
                                param[1] = (int)item1.Serial;
                                param[2] = (int)item2.Serial;
                                param[3] = char1.CharID;
                                // npc_ident is chosen by the mobile's type: an MEVendor gives its
                                // VendorID, a SpawnedNPC its NPCId, and any other mobile its
                                // serial cast to int. MEVendor is tested first.
                                param[4] = npc is MEVendor ? ((MEVendor)npc).VendorID : (npc is SpawnedNPC ? ((SpawnedNPC)npc).NPCId : (int)npc.Serial);
                                param[5] = root_1.X;
                                param[6] = root_1.Y;
                                param[7] = root_1.Z;
                                param[8] = root_1.Map != null ? root_1.Map.MapIndex : (byte)255;
                                param[9] = Database.Database.GetTimeStamp14();
                                param[10] = (int)root_1.Serial;
                                param[11] = (int)parent_1.Serial;
                                param[12] = item1.Amount;

                                Database.Database.ExecuteNonQuery(query, param);
                            }
                            else
                            {
                                // Fallback branch with item1's own position and serial; npc_ident
                                // is computed the same way as above.
                                string query = "INSERT DELAYED INTO logdb.item_log(type, item_serial_1, item_serial_2, char_charid_1, npc_ident, x, y, z, map, zeit, item_1_root_serial, item_1_amount) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}', '{11}')";
                                object[] param = new object[12];
                                param[0] = (int)type;
                                param[1] = (int)item1.Serial;
                                param[2] = (int)item2.Serial;
                                param[3] = char1.CharID;
                                param[4] = npc is MEVendor ? ((MEVendor)npc).VendorID : (npc is SpawnedNPC ? ((SpawnedNPC)npc).NPCId : (int)npc.Serial);
                                param[5] = item1.X;
                                param[6] = item1.Y;
                                param[7] = item1.Z;
                                param[8] = item1.Map != null ? item1.Map.MapIndex : (byte)255;
                                param[9] = Database.Database.GetTimeStamp14();
                                param[10] = (int)item1.Serial;
                                param[11] = item1.Amount;

                                Database.Database.ExecuteNonQuery(query, param);
                            }
                        }
                        else
                        {
                            // With no mobile, the row is written without npc_ident by the
                            // one-character item-pair overload.
                            Log(type, item1, item2, char1);
                        }
                    }
                    else
                    {
                        // char1 missing: even if a mobile was passed, the row drops to the
                        // item-pair overload and loses npc_ident.
                        Log(type, item1, item2);
                    }
                }
                else
                {
                    Log(type, item1);
                }
            }
            else
            {
                ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "item1 bei ItemLogging == null", new StackTrace().ToString());
            }
        }

        /// <summary>
        /// Records one item with one character and a mobile. A null npc steps down to (item1,
        /// char1) and a null char1 to (item1), so the mobile is only recorded when a character is
        /// also present.
        /// </summary>
        public static void Log(ItemLogType type, Item item1, Server.Mobiles.PlayerMobile char1, Mobile npc)
        {
            if (Config.ServerType == ServerType.Test) return;
            if (World.Loading && type != ItemLogType.Gelöscht) return;

            if (item1 != null)
            {
                if (char1 != null)
                {
                    if (npc != null)
                    {
                        object root1 = item1.RootParent;
                        object parent1 = item1.Parent;

                        if (root1 != null && root1 is IEntity && parent1 != null && parent1 is IEntity)
                        {
                            IEntity root_1 = (IEntity)root1;
                            IEntity parent_1 = (IEntity)parent1;

                            string query = "INSERT DELAYED INTO logdb.item_log(type, item_serial_1, char_charid_1, npc_ident, x, y, z, map, zeit, item_1_root_serial, item_1_parent_serial, item_1_amount) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}', '{11}')";
                            object[] param = new object[12];
                            param[0] = (int)type;
                            param[1] = (int)item1.Serial;
                            param[2] = char1.CharID;
                            // Same type-based npc_ident choice as the other npc overloads:
                            // VendorID, then NPCId, then the serial.
                            param[3] = npc is MEVendor ? ((MEVendor)npc).VendorID : (npc is SpawnedNPC ? ((SpawnedNPC)npc).NPCId : (int)npc.Serial);
                            param[4] = root_1.X;
                            param[5] = root_1.Y;
                            param[6] = root_1.Z;
                            param[7] = root_1.Map != null ? root_1.Map.MapIndex : (byte)255;
                            param[8] = Database.Database.GetTimeStamp14();
                            param[9] = (int)root_1.Serial;
                            param[10] = (int)parent_1.Serial;
                            param[11] = item1.Amount;

                            Database.Database.ExecuteNonQuery(query, param);
                        }
                        else
                        {
                            // Eleven-slot branch: npc_ident at {3}, position from item1 at {4} to
                            // {7}, amount at {10}.
                            string query = "INSERT DELAYED INTO logdb.item_log(type, item_serial_1, char_charid_1, npc_ident, x, y, z, map, zeit, item_1_root_serial, item_1_amount) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}')";
                            object[] param = new object[11];
                            param[0] = (int)type;
                            param[1] = (int)item1.Serial;
                            param[2] = char1.CharID;
                            param[3] = npc is MEVendor ? ((MEVendor)npc).VendorID : (npc is SpawnedNPC ? ((SpawnedNPC)npc).NPCId : (int)npc.Serial);
                            param[4] = item1.X;
                            param[5] = item1.Y;
                            param[6] = item1.Z;
                            param[7] = item1.Map != null ? item1.Map.MapIndex : (byte)255;
                            param[8] = Database.Database.GetTimeStamp14();
                            param[9] = (int)item1.Serial;
                            param[10] = item1.Amount;

                            Database.Database.ExecuteNonQuery(query, param);
                        }
                    }
                    else Log(type, item1, char1);
                }
                else Log(type, item1);
            }
            else
            {
                ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "item1 bei ItemLogging == null", new StackTrace().ToString());
            }
        }

        /// <summary>
        /// Every fallback chain ends in this overload. It needs only item1 and writes no
        /// participant columns.
        /// </summary>
        public static void Log(ItemLogType type, Item item1)
        {
            if (Config.ServerType == ServerType.Test) return;
            if (World.Loading && type != ItemLogType.Gelöscht) return;

            if (item1 != null)
            {
                object root1 = item1.RootParent;
                object parent1 = item1.Parent;

                // For an item lying directly in the world the holders are not entities, so the
                // else branch logs its own coordinates.
                if (root1 != null && root1 is IEntity && parent1 != null && parent1 is IEntity)
                {
                    IEntity root_1 = (IEntity)root1;
                    IEntity parent_1 = (IEntity)parent1;

                    // Ten columns and ten slots: {0} type, {1} serial, {2} to {5} root position
                    // and map, {6} zeit, {7} root serial, {8} parent serial, {9} amount.
                    string query = "INSERT DELAYED INTO logdb.item_log(type, item_serial_1, x, y, z, map, zeit, item_1_root_serial, item_1_parent_serial, item_1_amount) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}')";
                    object[] param = new object[10];
                    param[0] = (int)type;
                    param[1] = (int)item1.Serial;
                    param[2] = root_1.X;
                    param[3] = root_1.Y;
                    param[4] = root_1.Z;
                    param[5] = root_1.Map != null ? root_1.Map.MapIndex : (byte)255;
                    param[6] = Database.Database.GetTimeStamp14();
                    param[7] = (int)root_1.Serial;
                    param[8] = (int)parent_1.Serial;
                    param[9] = item1.Amount;

                    Database.Database.ExecuteNonQuery(query, param);
                }
                else
                {
                    // Nine-slot form: item1 supplies both the position and the root serial, and
                    // there is no parent column.
                    string query = "INSERT DELAYED INTO logdb.item_log(type, item_serial_1, x, y, z, map, zeit, item_1_root_serial, item_1_amount) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}')";
                    object[] param = new object[9];
                    param[0] = (int)type;
                    param[1] = (int)item1.Serial;
                    param[2] = item1.X;
                    param[3] = item1.Y;
                    param[4] = item1.Z;
                    param[5] = item1.Map != null ? item1.Map.MapIndex : (byte)255;
                    param[6] = Database.Database.GetTimeStamp14();
                    param[7] = (int)item1.Serial;
                    param[8] = item1.Amount;

                    Database.Database.ExecuteNonQuery(query, param);
                }
            }
            else
            {
                // No chain forwards a null item1 to this point, because every overload checks
                // item1 before falling back, so this branch is only hit by direct callers.
                ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "item1 bei ItemLogging == null", new StackTrace().ToString());
            }
        }

        /// <summary>
        /// Records two items without participants; a null item2 drops to the item-only overload. An
        /// Item argument in the third position binds here, a PlayerMobile to the character
        /// overload, and any other Mobile to the npc overload.
        /// </summary>
        public static void Log(ItemLogType type, Item item1, Item item2)
        {
            if (Config.ServerType == ServerType.Test) return;
            if (World.Loading && type != ItemLogType.Gelöscht) return;

            if (item1 != null)
            {
                if (item2 != null)
                {
                    object root1 = item1.RootParent;
                    object parent1 = item1.Parent;

                    // As elsewhere, root and parent describe item1 only; item2's location is never
                    // logged.
                    if (root1 != null && root1 is IEntity && parent1 != null && parent1 is IEntity)
                    {
                        IEntity root_1 = (IEntity)root1;
                        IEntity parent_1 = (IEntity)parent1;

                        // {2} holds item2's serial; position then starts at {3}, and amount ends
                        // at {10}.
                        string query = "INSERT DELAYED INTO logdb.item_log(type, item_serial_1, item_serial_2, x, y, z, map, zeit, item_1_root_serial, item_1_parent_serial, item_1_amount) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}')";
                        object[] param = new object[11];
                        param[0] = (int)type;
                        param[1] = (int)item1.Serial;
                        param[2] = (int)item2.Serial;
                        param[3] = root_1.X;
                        param[4] = root_1.Y;
                        param[5] = root_1.Z;
                        param[6] = root_1.Map != null ? root_1.Map.MapIndex : (byte)255;
                        param[7] = Database.Database.GetTimeStamp14();
                        param[8] = (int)root_1.Serial;
                        param[9] = (int)parent_1.Serial;
                        param[10] = item1.Amount;

                        Database.Database.ExecuteNonQuery(query, param);
                    }
                    else
                    {
                        // Ten-slot fallback using item1's own coordinates and serial as the root.
                        string query = "INSERT DELAYED INTO logdb.item_log(type, item_serial_1, item_serial_2, x, y, z, map, zeit, item_1_root_serial, item_1_amount) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}')";
                        object[] param = new object[10];
                        param[0] = (int)type;
                        param[1] = (int)item1.Serial;
                        param[2] = (int)item2.Serial;
                        param[3] = item1.X;
                        param[4] = item1.Y;
                        param[5] = item1.Z;
                        param[6] = item1.Map != null ? item1.Map.MapIndex : (byte)255;
                        param[7] = Database.Database.GetTimeStamp14();
                        param[8] = (int)item1.Serial;
                        param[9] = item1.Amount;

                        Database.Database.ExecuteNonQuery(query, param);
                    }
                }
                else
                {
                    Log(type, item1);
                }
            }
            else
            {
                ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "item1 bei ItemLogging == null", new StackTrace().ToString());
            }
        }

        /// <summary>
        /// Records one item with a non-player mobile. Overload resolution decides what gets
        /// written: a PlayerMobile argument selects (Item, PlayerMobile) and fills char_charid_1,
        /// while any other Mobile reaches this overload and fills npc_ident.
        /// </summary>
        public static void Log(ItemLogType type, Item item1, Mobile npc)
        {
            if (Config.ServerType == ServerType.Test) return;
            if (World.Loading && type != ItemLogType.Gelöscht) return;

            if (item1 != null)
            {
                if (npc != null)
                {
                    object root1 = item1.RootParent;
                    object parent1 = item1.Parent;

                    if (root1 != null && root1 is IEntity && parent1 != null && parent1 is IEntity)
                    {
                        IEntity root_1 = (IEntity)root1;
                        IEntity parent_1 = (IEntity)parent1;

                        string query = "INSERT DELAYED INTO logdb.item_log(type, item_serial_1, npc_ident, x, y, z, map, zeit, item_1_root_serial, item_1_parent_serial, item_1_amount) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}')";
                        object[] param = new object[11];
                        param[0] = (int)type;
                        param[1] = (int)item1.Serial;
                        // The mobile's type selects the identifier: an MEVendor gives VendorID, a
                        // SpawnedNPC gives NPCId, and anything else gives its serial.
                        param[2] = npc is MEVendor ? ((MEVendor)npc).VendorID : (npc is SpawnedNPC ? ((SpawnedNPC)npc).NPCId : (int)npc.Serial);
                        param[3] = root_1.X;
                        param[4] = root_1.Y;
                        param[5] = root_1.Z;
                        param[6] = root_1.Map != null ? root_1.Map.MapIndex : (byte)255;
                        param[7] = Database.Database.GetTimeStamp14();
                        param[8] = (int)root_1.Serial;
                        param[9] = (int)parent_1.Serial;
                        param[10] = item1.Amount;

                        Database.Database.ExecuteNonQuery(query, param);
                    }
                    else
                    {
                        // Fallback with item1's own position; npc_ident is still at {2}, so only
                        // the tail slots move.
                        string query = "INSERT DELAYED INTO logdb.item_log(type, item_serial_1, npc_ident, x, y, z, map, zeit, item_1_root_serial, item_1_amount) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}')";
                        object[] param = new object[10];
                        param[0] = (int)type;
                        param[1] = (int)item1.Serial;
                        param[2] = npc is MEVendor ? ((MEVendor)npc).VendorID : (npc is SpawnedNPC ? ((SpawnedNPC)npc).NPCId : (int)npc.Serial);
                        param[3] = item1.X;
                        param[4] = item1.Y;
                        param[5] = item1.Z;
                        param[6] = item1.Map != null ? item1.Map.MapIndex : (byte)255;
                        param[7] = Database.Database.GetTimeStamp14();
                        param[8] = (int)item1.Serial;
                        param[9] = item1.Amount;

                        Database.Database.ExecuteNonQuery(query, param);
                    }
                }
                else
                {
                    // A null mobile leaves only the item, logged through the item-only overload.
                    Log(type, item1);
                }
            }
            else
            {
                ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "item1 bei ItemLogging == null", new StackTrace().ToString());
            }
        }
    }
}
