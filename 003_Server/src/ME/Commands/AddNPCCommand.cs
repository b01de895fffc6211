/*
 * Adds an NPC type from the database to the world in two steps: the command looks up the enabled
 * type by its interface name and, on success, hands its id to a target cursor whose OnTarget
 * creates the NPC at the picked spot on the caller's map.
 */
using System;
using Server.Items;
using Server.Network;
using Server.Targeting;
using Server.ME.Mobiles;
using Server.ME;

namespace Server.ME.Commands
{
	class AddNPCCommand
	{
		[Description("Fügt einen NPC aus der ME-Datenbank zur Welt hinzu")]
		[Usage("AddNPC <Name>")]
        public static void AddNPC_OnCommand(CommandEventArgs args)
        {
            if (args.Arguments.Length == 0)
            {
                args.Mobile.SendMessage("Usage: AddNPC <Name>");
                return;
            }
            
            string selectq = "SELECT id FROM npc_type WHERE name_interface='{0}' AND freigeschalten=1 LIMIT 1";
                
            // The whole argument string, spaces included, is escaped and used as the name, so
            // AddNPC Old Guard looks up 'Old Guard'.
            object[][] res = Database.Database.ExecuteQuery(selectq, new object[]{MySql.Data.MySqlClient.MySqlHelper.EscapeString(args.ArgString)});
            
            if(Database.Database.IsEmptyResult(res))
            {
                args.Mobile.SendMessage("Kein NPC dieses Typs vorhanden");
                return;
            }
            
            try
			{
				// Unboxing needs the id column to arrive as exactly a ushort; any other type
				// throws and lands in the catch below, which tells the user and logs the error.
				ushort npcid = (ushort)res[0][0];
				
                args.Mobile.Target = new AddNPCTarget( npcid );
			}
			catch(Exception ex)
			{
                args.Mobile.SendMessage("Fehler beim erstellen des NPCs. Bitte Bugreport posten!");
				ME.Logging.ErrorLog.Log(ME.Logging.LoggingService.server, ME.Logging.ErrorLogType.Error, ex);
			}
        }
	}
	
	public class AddNPCTarget : Target
	{
        private ushort m_npcid;
		
        public AddNPCTarget(ushort npcid) : base(-1, true)
        {
            m_npcid = npcid;
        }

        protected override void OnTarget(Mobile from, object targeted)
        {
            IPoint3D p = targeted as IPoint3D;

			if (p != null)
			{
				if (p is Item)
					p = ((Item)p).GetWorldTop();
				else if (p is Mobile)
					p = ((Mobile)p).Location;
			}

			BaseNPC npc = new BaseNPC(m_npcid);
						
			npc.MoveToWorld(new Point3D(p), from.Map);
        }
	}
}
