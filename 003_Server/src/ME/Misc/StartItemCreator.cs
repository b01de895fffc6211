/*
 * Gives a newly created player character its start items from the startitems table. For each row
 * it creates the item through MEAddCommand.GetItem, sets the hue and a quality of 65 plus
 * Utility.Random(20), and sets Amount on stackable items. Rows flagged as equipped are equipped
 * when possible. Everything else goes to the backpack: stackables as one pile, non-stackables as
 * anzahl separate items. Any exception is logged as an SQLQuery error, and items handed out before
 * the failure stay with the character.
 */
using System;
using Server.Mobiles;
using Server.ME.Logging;
using Server.ME.Database;
using Server.ME.Misc;

using Server.ME.Commands;

namespace Server.ME.Misc
{
    public abstract class StartItemCreator
    {
        public static void CreateItems (PlayerMobile mob) 
        {
            try
            {
                string q = "SELECT herstellungsid, startitems.farbe, startitems.anzahl, equipped FROM startitems WHERE charid={0}";
                // Columns are unboxed as ushort, int, ushort and byte below, so those exact types
                // are required.
                object[][] res = Database.Database.ExecuteQuery (q, mob.CharID.ToString ());
                if (Database.Database.IsEmptyResult (res)) 
                {
                    CharLog.Log(LoggingService.server, CharLogType.smallcharerror, string.Format("Keine Startitems für Charakter ID:{0} gefunden", mob.CharID.ToString ()));
                    return;
                }
                for (int i = 0; i < res.Length; i++) 
                {
                    Item it = MEAddCommand.GetItem ((ushort)res[i][0], ItemLogType.Sonstiges);
                    it.Hue = (int)res[i][1];
                    ushort amount = (ushort)res[i][2];
                    it.Quality = 65 + Utility.Random(20);
                    
                    if (it.Stackable)
                        it.Amount = amount;
                    // A non-zero equipped flag with a successful EquipItem places only that one
                    // item, so anzahl is ignored. For example, a row with anzahl 3 gives one
                    // equipped item.
                    if ((byte)res[i][3] == 0 || !mob.EquipItem (it)) 
                    {
                        if (!it.Stackable) 
                        {
                            // The first pass reuses it, and each later pass creates a fresh item
                            // with the same hue and its own random quality. With anzahl 0 no pass
                            // runs and the created item is not dropped.
                            for (int o = 0; o < amount; o++)
                            {
                                Item copy = o == 0 ? it : MEAddCommand.GetItem ((ushort)res[i][0], ItemLogType.Sonstiges);
                                copy.Hue = it.Hue;
                                copy.Quality = 65 + Utility.Random(20);
                                mob.Backpack.DropItem (copy);
                            }
                        }
                        else 
                            mob.Backpack.DropItem (it);
                    }
                    
                }
            } 
            catch (Exception e) 
            {
                ErrorLog.Log (LoggingService.core, ErrorLogType.SQLQuery, e);
            }
        }
    }
}
