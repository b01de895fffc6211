/*
 * Copies all teleporters from one server to another through a binary file. Export writes twelve
 * fields per teleporter back to back, with no count or header. Import deletes every existing
 * teleporter and rebuilds them by reading records until the end of the file. The write order and
 * the read order must stay identical, or every following record is misread.
 */
using System;
using System.IO;
using Server;
using Server.Items;

namespace Server.ME.Commands
{
	/// <summary>
	/// Mit entsprechenden Commands ausgestattet können alle Teleporter dieses Servers in eine
	/// binäre Datei exportiert werden. Diese Datei kann in einen anderen Server importiert werden
	/// und jener ist von nun an für alle Teleporter verantwortlich.
	/// </summary>
	public class TeleporterSync
	{
		[Usage("TeleporterSync export|import <filename>" )]
		[Description( "Ermöglicht die Übertragung von Teleportern zwischen 2 Servern" )]
		public static void TeleporterSync_OnCommand( CommandEventArgs args )
		{
			if (args.Arguments.Length < 2)
			{
				args.Mobile.SendMessage("Usage: TeleporterSync export|import <filename>");
				return;
			}
			
			// The subcommand must be exactly "export" or "import" in lowercase; the file name is
			// resolved under Core.BaseDirectory.
			if (args.Arguments[0] == "export")
				TeleporterSync_Export(args.Mobile, args.Arguments[1]);
			else if (args.Arguments[0] == "import")
				TeleporterSync_Import(args.Mobile, args.Arguments[1]);
			else
				args.Mobile.SendMessage("Usage: TeleporterSync export|import <filename>");
		}
		
		public static void TeleporterSync_Export( Mobile mob, string filename )
		{
			try
			{
				BinaryFileWriter bw = new BinaryFileWriter(Path.Combine(Core.BaseDirectory, filename), false);

				foreach (Item item in World.Items.Values)
				{
					if (item is Teleporter)
					{
						Teleporter tel = (Teleporter)item;
						bw.Write(tel.Location);
						bw.Write(tel.Map);
						bw.Write(tel.ItemID);
						bw.Write(tel.Visible);
						bw.Write(tel.Active);
						bw.Write(tel.Creatures);
						bw.Write(tel.Delay);
						bw.Write(tel.DestEffect);
						bw.Write(tel.MapDest);
						bw.Write(tel.PointDest);
						bw.Write(tel.SoundID);
						bw.Write(tel.SourceEffect);
					}
				}
				
				bw.Close();
				
				mob.SendMessage( "Teleporter exportiert nach {0}", filename);
			}
			
			catch (Exception e)
			{
				// Failures send the exception text to the caller instead of rethrowing.
				mob.SendMessage("Fehler beim exportieren der Teleporter");
				mob.SendMessage(e.ToString());
			}
		}
		
		public static void TeleporterSync_Import(Mobile mob, string filename)
		{
			try
			{
				//alte Teleporter löschen
				foreach (Item item in new System.Collections.ArrayList(World.Items.Values))
				{
					if (item is Teleporter)
					{
						item.Delete();
					}
				}
				
	            // The old teleporters are deleted before the file is opened, so a missing or
	            // unreadable file leaves the world with none.
	            BinaryFileReader reader = new BinaryFileReader( new BinaryReader( new FileStream( System.IO.Path.Combine(Core.BaseDirectory, filename), FileMode.Open ) ) );
	            
	            while (reader.End() != true) {
		            Teleporter tel = new Teleporter();
	            	// Arguments are evaluated left to right, so the location is read before the
	            	// map, matching the export order.
	            	tel.MoveToWorld(reader.ReadPoint3D(), reader.ReadMap());
	            	tel.ItemID = reader.ReadInt();
	            	tel.Visible = reader.ReadBool();
	            	tel.Active = reader.ReadBool();
	            	tel.Creatures = reader.ReadBool();
	            	tel.Delay = reader.ReadTimeSpan();
	            	tel.DestEffect = reader.ReadBool();
	            	tel.MapDest =reader.ReadMap();
	            	tel.PointDest = reader.ReadPoint3D();
	            	tel.SoundID = reader.ReadInt();
	            	tel.SourceEffect = reader.ReadBool();
	            }
	            mob.SendMessage("Teleporter erfolgreich importiert");
			}
			
			catch (Exception e)
			{
				mob.SendMessage("Fehler beim exportieren der Teleporter");
				mob.SendMessage(e.ToString());
			}
		}
	}
}
