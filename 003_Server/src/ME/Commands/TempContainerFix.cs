/*
 * Replaces every TempContainer in the world with a new item built from the production ID that the
 * database lists for the container's ItemID. The new item is placed at the old location and the
 * old container is deleted. Lookups are cached per ItemID in m_Table, and ItemIDs that cannot be
 * converted are collected in m_ErrorIDs and reported at the end.
 */
using System;
using System.Collections;
using Server;
using Server.ME.Misc;
using Server.ME.Items;
using Server.Gumps;
using Server.Network;
using Server.ME.Logging;

namespace Server.ME.Commands
{
	public class TempContainerFix
	{
		private static Hashtable m_Table;
		private static ArrayList m_ErrorIDs;
		[Usage( "TempContainerFix" )]
		[Description( "Wandelt alle Instanzen der Klasse TempContainer in die in der Datenbank angegebenen Containerklassen um" )]
		public static void TempContainerFix_OnCommand( CommandEventArgs args )
		{
			// Both collections are rebuilt on each run, so results from an earlier run are not
			// reused.
			m_Table = new Hashtable();
			m_ErrorIDs = new ArrayList();
			int TempCounter = 0;
			Mobile mob = args.Mobile;
			mob.SendMessage("Starte Umwandlung... ");
			
			// The loop walks a copy because deleting containers changes World.Items.
			foreach (Item i in new ArrayList(World.Items.Values))
			{
				if (i is TempContainer)
				{
					TempContainer tc = i as TempContainer;
					if (tc != null) {
						ushort her_id = 0;
						if (m_Table.ContainsKey(tc.ItemID))
							her_id = (ushort)m_Table[tc.ItemID];
						else
						{
							object[][] res = Database.Database.ExecuteQuery("SELECT her_herstellungsid FROM herstellung WHERE bildid_1={0} AND freigeschalten=1 AND ist_endprodukt=1 LIMIT 0,1", tc.ItemID);
							if (!Database.Database.IsEmptyResult(res)) {
								her_id = (ushort)res[0][0];
								// Only successful lookups are cached, so an ItemID without a
								// matching row is queried again for each container that has it.
								m_Table[tc.ItemID] = her_id;
							}
							else if (!m_ErrorIDs.Contains(tc.ItemID)) {
								m_ErrorIDs.Add(tc.ItemID);
								continue;
							}
						}
						
						if (her_id == 0 && !m_ErrorIDs.Contains(tc.ItemID))
							m_ErrorIDs.Add(tc.ItemID);
						else {
							Item item = MEAddCommand.GetItem(her_id, ItemLogType.NeuCommand);
							if (item != null) {
								item.MoveToWorld(tc.Location, tc.Map);
								tc.Delete();
								TempCounter++;
							}
							else if (!m_ErrorIDs.Contains(tc.ItemID))
								m_ErrorIDs.Add(tc.ItemID);
						}
					}
				}
			}
			
			mob.SendMessage("Umgewandelte Container: {0}", TempCounter);
			
			
			if (m_ErrorIDs.Count > 0) {
				mob.SendMessage("Anzahl Fehlerhafte ItemIDs: {0}", m_ErrorIDs.Count);
				for (int j=0;j<m_ErrorIDs.Count;j++) {
					mob.SendMessage("Fehlerhafte ID: {0}", m_ErrorIDs[j].ToString());
				}
			}
		}
	}
}
