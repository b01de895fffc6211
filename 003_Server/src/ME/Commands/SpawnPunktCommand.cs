/*
 * Adds a spawn point row for a region in two steps: the command checks the region ID and looks the
 * region up, then hands it to a target cursor whose click supplies the coordinates written to the
 * database.
 */
using Server;
using Server.Targeting;
using Server.Network;
using Server.Gumps;

namespace Server.ME.Commands
{
	public class SpawnPunktCommand
	{
		[Description("Erstellt einen neuen Spawnpunkt für die angegebene Region per Target")]
		[Usage("SpawnPunkt <Region-ID>")]
		public static void SpawnPunkt_OnCommand(CommandEventArgs args)
		{
			if (args.Arguments.Length == 0) {
				args.Mobile.SendMessage("Usage: SpawnPunkt <Region-ID>");
				return;
			}
			
			int reg_id = args.GetInt32(0);
			
			// An ID of 0 is treated as missing and gets the usage text.
			if (reg_id == 0)
			{
				args.Mobile.SendMessage("Usage: SpawnPunkt <Region-ID>");
				return;
			}
			
			Region selected_region = Region.FindByUId( reg_id );
			
			if (selected_region == null)
			{
				args.Mobile.SendMessage("Region nicht vorhanden");
				return;
			}
			
			args.Mobile.SendMessage("Gewählte Region: {0}", selected_region.NameIntern);
			
			// The target holds the region, so the database row uses the region chosen here,
			// however long the click takes.
			args.Mobile.Target = new InternalTarget(selected_region);
			args.Mobile.SendMessage("Wo wollt ihr den Spawnpunkt setzen?");
		}
		
		
		private class InternalTarget : Target
		{
			private Region m_Region;
				
			public InternalTarget( Region reg ) : base ( -1, true )
			{
				m_Region = reg;
			}
			
			protected override void OnTarget( Mobile from, object targeted )
			{
				Point3D p;
				
				// Entities, land tiles and statics each carry a location; any other target sends a
				// retry notice and writes nothing.
				if (targeted is IEntity)
					p = ((IEntity)targeted).Location;
				else if (targeted is LandTarget)
					p = ((LandTarget)targeted).Location;
				else if (targeted is StaticTarget)
					p = ((StaticTarget)targeted).Location;
				else {
					from.SendMessage("Komisches Target, bitte nochmal probieren");
					return;
				}
				
				string sql = "INSERT INTO server.regionen_spawnpunkte (region_id, x, y, z, map, calculated) VALUES ({0}, {1}, {2}, {3}, {4}, {5})";
				Database.Database.ExecuteNonQuery(sql,m_Region.UId,p.X,p.Y,p.Z,from.Map.MapIndex,Database.Database.GetTimeStamp14());
				from.SendMessage("Spawnpunkt gesetzt");
			}
		}
	}
}
