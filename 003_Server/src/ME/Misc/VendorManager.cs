/*
 * Makes sure every row of the vendoren table has a matching MEVendor in the world. SetVendors runs
 * at startup and creates a new vendor whenever the mobile at the stored serial is missing, is not
 * an MEVendor, or has a different VendorID or name. VendorReset announces the reset, waits three
 * seconds, saves the world, deletes every MEVendor, and then runs SetVendors again.
 */
using System.Collections;

using Server.ME;
using Server.ME.Mobiles;
using Server.Scripts.Commands;

using System;

namespace Server.ME.Misc
{
	internal class VendorManager
	{
		public static void Initialize()
		{
			SetVendors();
		}
		
		[Description("Platziert alle Vendoren neu")]
		[Usage("VendorReset")]
		public static void VendorReset_OnCommand (CommandEventArgs args) {
			CommandHandlers.BroadcastMessage (AccessLevel.Player, 33, "Vendoren werden neu gesetzt, Server kann etwas laggen");
			Timer.DelayCall (TimeSpan.FromSeconds (3), new TimerCallback (VendorReset_OnCommand_CB));
		}
		
		public static void VendorReset_OnCommand_CB () {
			// The save happens before any vendor is deleted.
			World.Save ();
			ArrayList list = new ArrayList();
			// Vendors are collected first and deleted afterwards, because deleting while
			// enumerating World.Mobiles.Values would change the collection during enumeration.
			foreach (Mobile m in World.Mobiles.Values) 
			{
				if (m is MEVendor)
					list.Add (m);
			}
			for (int i = 0; i < list.Count; i++) 
			{
				(list[i] as MEVendor).Delete();
			}
			list.Clear();
			SetVendors();
			CommandHandlers.BroadcastMessage (AccessLevel.Player, 33, "Setzen der Vendoren beendet.");
		}

		public static void SetVendors()
		{
			object[][] res = Database.Database.ExecuteQuery ("SELECT id, serial, name FROM vendoren");
			if (!Database.Database.IsEmptyResult(res))
			{
				for (int i = 0; i < res.Length; i++)
				{
					ushort kisid = (ushort)res[i][0];
					// The unboxing casts need id as ushort, serial as int and name as string.
					Serial serial = (Serial)((int)res[i][1]);
					string name = (string)res[i][2];
					Mobile m = World.FindMobile(serial);
					if (m == null || !(m is MEVendor) || (m as MEVendor).VendorID != kisid || m.Name != name)
					{
						new MEVendor (kisid);
					}
				}
			}
		}
	}
}
