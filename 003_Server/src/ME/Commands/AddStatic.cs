/*
 * Places a new static of a given graphic id at a targeted spot: the command parses the id and
 * stores it in a target cursor, and OnTarget creates the static on the caller's map and writes an
 * item log entry for the placing player.
 */
using System;
using Server.Gumps;
using Server.Mobiles;
using Server.Network;
using Server.Targeting;
using Server.Items;
using System.Globalization;
using Server.ME.Logging;
using Server.ME;

namespace Server.ME.Commands
{
	public class AddStatic 
	{
		[Usage("AddStatic <id>")]
		[Description("Fügt ein neues Static am ausgewählten Ort hinzu.")]
		public static void AddStatic_OnCommand(CommandEventArgs e)
		{
			if (e.ArgString.Length > 0)
			{
				string sId = e.Arguments[0];

				int id;
				
				try
				{
					// Accepts hex with a 0x prefix or plain decimal, so 0x1F4 and 500 give the
					// same id; anything unparseable shows the usage text.
					if(sId.StartsWith("0x"))
                    {
						id = int.Parse(sId.Substring(2), NumberStyles.HexNumber);
                    }
					else
						id = int.Parse(sId);
				}
				catch
				{
					e.Mobile.SendMessage("Usage: #addstatic <id>");
					return;
				}

				e.Mobile.Target = new AddStaticTarget( id );
				e.Mobile.SendMessage("Wo wollt ihr das Static platzieren?");
			}
			else
			{
				e.Mobile.SendMessage("Usage: #addstatic <id>");
			}
		}


		private class AddStaticTarget : Target
		{
			private int id;

			public AddStaticTarget(int parameter) : base(-1, true)
			{
				id = parameter;
			}

            protected override void OnTarget(Mobile from, object targeted)
            {
                IPoint3D p = targeted as IPoint3D;

				if (p != null)
				{
					Item item = new Static( id );
					
					// The static goes to the raw targeted point, not on top of an item that was
					// targeted.
					item.MoveToWorld(new Point3D(p.X, p.Y, p.Z), from.Map);
                    
                    ItemLog.Log(ItemLogType.NeuCommand, item, (PlayerMobile)from);
				}
                else
                {
                    from.SendMessage("Technischer Fehler. Bitte nochmal versuchen");
                }
            }
		}
	}
}
