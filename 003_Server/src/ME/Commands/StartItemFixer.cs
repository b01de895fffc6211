/*
 * Hands out the start items stored in the database to each player mobile at player access level
 * that has rows in startitems. For each row it builds an item, colours it, gives it a quality and
 * either equips it or drops it into the backpack. Any exception ends the whole run and is logged
 * as an SQL query error.
 */
using System;

namespace Server.ME.Commands
{
	public class StartItemFixer
	{
		[Usage( "StartItemFixer" )]
		[Description( "Verteilt auf Befehl die jeweils gewählten Startitems an die Spieler" )]
		public static void StartItemFixer_OnCommand( CommandEventArgs args )
		{
			try 
			{
				foreach (Mobile player in World.Mobiles.Values)
				{
					if (player is Server.Mobiles.PlayerMobile && player.AccessLevel == AccessLevel.Player)
					{
						Server.Mobiles.PlayerMobile pm = player as Server.Mobiles.PlayerMobile;
						object[][] w = Database.Database.ExecuteQuery("SELECT herstellungsid, startitems.farbe, startitems.anzahl, equipped FROM startitems WHERE charid={0}",pm.CharID.ToString());
						if (Database.Database.IsEmptyResult(w)) {
							continue;
						}
						for (int i = 0; i<w.Length; i++) {
							Item startitem;
							startitem = MEAddCommand.GetItem((ushort)w[i][0], Logging.ItemLogType.NeuCommand);
							startitem.Hue = (int)w[i][1];
							ushort anzahl = (ushort)w[i][2];
							// Utility.Random(20) yields 0 to 19, so quality ends between 65 and
							// 84.
							startitem.Quality = 65 + Utility.Random(20);
							
							if (startitem.Stackable) {
								startitem.Amount = anzahl;
							}
							// Items go to the backpack when the row is not flagged as equipped or
							// equipping fails. A non-stackable row with count 3 drops three
							// separate items, and the first of them is the one already built.
							if ((byte)w[i][3] == 0 || !pm.EquipItem(startitem)) {
								if (!startitem.Stackable) {
									for ( int j = 0; j < anzahl; j++) {
										if (j > 0) {
											startitem = MEAddCommand.GetItem((ushort)w[i][0], Logging.ItemLogType.NeuCommand);
											startitem.Hue = (int)w[i][1];
											startitem.Quality = 65 + Utility.Random(20);
										}
										pm.Backpack.DropItem(startitem);
									}
								}
								else {
									pm.Backpack.DropItem(startitem);
								}
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				Logging.ErrorLog.Log(Logging.LoggingService.core, Logging.ErrorLogType.SQLQuery, e);
			}
		}
	}

}
