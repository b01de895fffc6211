/*
 * Turns the calling character into an event character from a named database template. The command
 * loads one template row, deletes the items the character holds, and copies body, hue, three
 * professions, title, name, both profiles, gender and people from the row. It then loads the
 * template's item rows by template id and hands each created item to the character, either
 * equipped or into the backpack. A missing template leaves the character untouched.
 */
using System;
using Server.ME.Items;
using Server.Misc;
using Server.Network;
using Server.Gumps;
using Server.ME;
using Server.Mobiles;
using Server.ME.Logging;
using Server.ME.Database;
using Server.ME.Commands;

namespace Server.ME.Commands
{
	public class EventChar
	{
		[Usage("EventChar <TemplateName>")]
        [Description("Übernimmt die Werte eines in der Datenbank gespeicherten Templates für den Charakter")]
        public static void EventChar_OnCommand(CommandEventArgs args)
        {
			if(args.Arguments.Length == 0)
            {
                args.Mobile.SendMessage("Kein Template-Name angegeben.");
                args.Mobile.SendMessage("Usage: EventChar <TemplateName>");
            }
			else
            {
                string selectq = "SELECT id, body, farbe, profession_1, professionsstufe_1, profession_2, professionsstufe_2, profession_3, professionsstufe_3, titel, defaultname, fix_profil, dyn_profil, geschlecht, volk FROM eventchartemplates WHERE templatename = '{0}' LIMIT 1";
                
                // The whole argument string is escaped and used as the template name, so names may
                // contain spaces.
                object[][] res = Database.Database.ExecuteQuery(selectq, new object[]{MySql.Data.MySqlClient.MySqlHelper.EscapeString(args.ArgString)});
                
                if(Database.Database.IsEmptyResult(res))
                {
                    args.Mobile.SendMessage("EventChar - Template nicht gefunden");
                    return;
                }
                else
                {
                    PlayerMobile pm = args.Mobile as PlayerMobile;
                    
                    // Delete all items on mobile
                    for (int i = pm.Items.Count - 1; i >= 0; --i)
                    {
                        if(i < pm.Items.Count) // extra Abfrage, weil PM dabei Items löscht
                        {
                            Item it = pm.Items[i] as Item;
                            it.Delete();
                        }
                    }
                    
                    // create body
                    ushort charid = (ushort)res[0][0];
                    // Columns are read by their position in the SELECT list, and each unboxing
                    // cast needs the column to arrive as exactly that type (int, ushort, byte or
                    // string), otherwise it throws.
                    pm.Body = (Body)((int)res[0][1]);
                    pm.Hue = ((int)res[0][2]);
                    // Each profession is built from a pair of columns, id then stage, for example
                    // columns 3 and 4 for the first one.
                    pm.FirstProfession = new Profession((ProfessionID)((ushort)res[0][3]), (ProfessionsStufe)((byte)res[0][4]), pm);
                    pm.SecondProfession = new Profession((ProfessionID)((ushort)res[0][5]), (ProfessionsStufe)((byte)res[0][6]), pm);
                    pm.ThirdProfession = new Profession((ProfessionID)((ushort)res[0][7]), (ProfessionsStufe)((byte)res[0][8]), pm);
                    pm.Title = (string)res[0][9];
                    pm.Name = (string)res[0][10];
                    pm.Profile = (string)res[0][11];
                    pm.DynProfile = (string)res[0][12];
                    // Gender is stored as text; any value starting with a lowercase w makes the
                    // character female, anything else male.
                    pm.Female = ((string)res[0][13]).StartsWith("w");
                    pm.People = People.GetInstance((PeopleID)((byte)res[0][14]));
                    
                    string itquery = "SELECT herstellungsid, farbe, menge, equipped FROM eventcharitems WHERE templateid={0}";
                    
                    // Items are linked by the template's id from column 0, not by its name.
                    object[][] persitems = Database.Database.ExecuteQuery(itquery, new object[]{charid.ToString()});
                    
                    if(!Database.Database.IsEmptyResult(persitems))
                    {
                        for(int i = 0; i < persitems.Length; i++)
                        {
                            // Each row's herstellungsid is turned into a fresh item through the
                            // manufacture end-product lookup; rows that yield no item are skipped.
                            Item item = Engines.Manufacture.EndProduct.GetItem((ushort)persitems[i][0], ItemLogType.NeuCommand);
                            
                            if(item != null)
                            {
                                item.Hue = (int)persitems[i][1];
                                // Quantity is a byte column, so at most 255, and it sets the stack
                                // size only for stackable items.
                                byte menge = (byte)persitems[i][2];
                                
                                if(item.Stackable)
                                    item.Amount = menge;
                                
                                // Equipped rows go straight onto the character with AddItem, so
                                // for non-stackable items the quantity is not used.
                                if((byte)persitems[i][3] == (byte)1)
                                    pm.AddItem(item);
                                else
                                {
                                    if(!item.Stackable)
                                    {
                                        // Adds the item and then menge - 1 new copies, so a menge
                                        // of 0 still gives one item.
                                        pm.AddToBackpack(item);
                                        for(int ii = 1; ii < menge; ii++)
                                        {
                                            Item copy = Engines.Manufacture.EndProduct.GetItem((ushort)persitems[i][0], ItemLogType.NeuCommand);
                                            if(copy != null)
                                            {
                                                // Copies take the row's hue by way of the first
                                                // item.
                                                copy.Hue = item.Hue;
                                                pm.AddToBackpack(copy);
                                            }
                                        }
                                    }
                                    else
                                        pm.AddToBackpack(item);
                                }
                            }
                        }
                    }
                    
                    pm.SendMessage("Template wurde erfolgreich übertragen");
                }
            }
        }
	}
}
