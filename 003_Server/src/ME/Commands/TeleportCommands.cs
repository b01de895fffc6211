/*
 * Teleports staff to a character or mobile, or brings one to them. Tele moves the caller and TeleX
 * moves the found mobile; both accept a name, character ID or serial, or open a target cursor
 * without arguments. Lookups go through GetChar, which reads a serial from the chars table.
 */
using System;
using System.Text.RegularExpressions;
using Server.ME.Database;
using Server;
using Server.Targeting;

namespace Server.ME.Commands
{
	public class TeleportCommands
	{
		public TeleportCommands()
		{
		}

		[Usage( "Tele [CHARID | CHARNAME |SERIAL]" )]
		[Description( "Anwender telt zu entsprechendem Char oder NPC" )]
		public static void Tele_OnCommand ( CommandEventArgs args )
		{
			Regex id = new Regex(@"^([0-9]+)$");
			Regex Cname = new Regex(@"^([a-zA-Z ]+)$");
			
			if (args.Arguments.Length == 0)
			{
				args.Mobile.Target = new teleTarget();
				return;
			}
				
			
			// The name pattern allows letters and spaces only and is tested on the untrimmed text.
			// A name with a digit or hyphen matches neither pattern and ends in the not-found
			// message.
			if (Cname.IsMatch(args.ArgString))
			{
				
				string Text1;
				Text1 = args.ArgString;
				
				Mobile mob;
				
				mob = GetChar(Text1);
				
				if (mob != null)
				{
					// A logged-out character sits on the internal map; the caller is told and then
					// still moved there.
					if (mob.Map == Map.Internal)
					 	args.Mobile.SendMessage(33, "Charakter war ausgeloggt, Wechsel auf intere Map");
					args.Mobile.MoveToWorld(mob.Location, mob.Map);
					args.Mobile.SendMessage("Teleport erfolgt!");
					return;
				}
			}
			else if (id.IsMatch(args.ArgString.Trim()))
			{
				int Text1;
				Text1 = Int32.Parse(args.ArgString.Trim());
				
				
				Mobile mob;
				// A number is tried as a character ID first and then as a serial. "Tele 1234" uses
				// the chars row with charid 1234 if one exists, and otherwise the mobile with
				// serial 1234.
				mob = GetChar( Text1 );
				if ( mob == null)
					mob = World.FindMobile( Text1 );
				if ( mob != null)
				{
					if (mob.Map == Map.Internal)
					 	args.Mobile.SendMessage(33, "Charakter war ausgeloggt, Wechsel auf intere Map");
					args.Mobile.MoveToWorld(mob.Location, mob.Map);
					args.Mobile.SendMessage("Teleport erfolgt!");
					return;
				}
				
			}
			
			{
				args.Mobile.SendMessage("Spieler wurde nicht gefunden!");
				return;
			}
		}
		
		
		[Usage( "TeleX [CHARID | CHARNAME | SERIAL]" )]
		[Description( "TeleX holt einen anderen Char oder NPC eine Position neben den Anwender. "
		 + "Ohne Parameter erscheint ein Fadenkreuz und ein oder mehrere Dinge können teleportiert werden. "
		 + "Bei Nichteindeutigkeit von Namen wird eine Liste von Kandidaten ausgegeben. "
		 + "Spieler/NPCs müssen nicht eingeloggt sein" )]
		public static void TeleX_OnCommand ( CommandEventArgs args )
		{
			
			Regex id = new Regex(@"^([0-9]+)$");
			// Unlike Tele, this pattern has no space, so names containing a space are not found.
			Regex Cname = new Regex(@"^([a-zA-Z]+)$");
			
			if (args.Arguments.Length == 0)
			{
				args.Mobile.Target = new telexTarget();
				return;
			}
			
			
			
			if (Cname.IsMatch(args.ArgString))
			{
				string Text1 = args.ArgString;
				
				Mobile mob;
				
				mob = GetChar(Text1);
				
				if (mob != null)
				{	
					// The mobile is placed at the caller's X+1, Y-1, on the caller's Z and map.
					mob.MoveToWorld(new Point3D(args.Mobile.X+1, args.Mobile.Y-1, args.Mobile.Z), args.Mobile.Map);
					args.Mobile.SendMessage("Teleport erfolgt!");
					return;
				}
			}
			else if (id.IsMatch(args.ArgString.Trim()))
			{
				int Text1;
				Text1 = Int32.Parse(args.ArgString.Trim());
				
				
				Mobile mob;
				mob = GetChar( Text1 );
				if ( mob == null)
					mob = World.FindMobile( Text1 );
				if ( mob != null)
				{
					mob.MoveToWorld(new Point3D(args.Mobile.X+1, args.Mobile.Y-1, args.Mobile.Z), args.Mobile.Map);
					args.Mobile.SendMessage("Teleport erfolgt!");
					return;
				}
			
			}
			
			{
				args.Mobile.SendMessage("Spieler wurde nicht gefunden!");
				return;
			}
		}
		
		public static Mobile GetChar(string CharName)
		{
			// The name is escaped before it goes into the quoted SQL literal. Only the first
			// activated row for the current server type is read.
			string safeName = CharName == null ? null : MySql.Data.MySqlClient.MySqlHelper.EscapeString(CharName);
			string sql = string.Format("SELECT serial FROM chars WHERE name = '{0}' AND testserver={1} AND aktiviert=1 LIMIT 0,1",safeName,((int)Config.ServerType));
			object[][] res = Database.Database.ExecuteQuery(sql);
			
			if (!Database.Database.IsEmptyResult(res)){
				// The serial column is cast straight to int; World.FindMobile yields null if no
				// mobile has that serial.
				int serial =  (int)res[0][0];
				return World.FindMobile(serial);	
			}
			
			return null;
		}
		
		public static Mobile GetChar(int CharId)
		{
			string sql = string.Format("SELECT serial FROM chars WHERE charid = '{0}' AND testserver={1} AND aktiviert=1 LIMIT 0,1",CharId.ToString(),((int)Config.ServerType));
			object[][] res = Database.Database.ExecuteQuery(sql);
			
			if (!Database.Database.IsEmptyResult(res)){
				int serial =  (int)res[0][0];
				return World.FindMobile(serial);	
			}
			
			return null;
		}
	}

	public class telexTarget : Target
	{
		public telexTarget() : base ( 30, true )
		{
		}

		protected override void OnTarget( Mobile from, object targ )
		{
			Mobile m;

			// The cursor moves only player mobiles; NPCs and items get a refusal.
			if (targ is Server.Mobiles.PlayerMobile)
			{
				m = (Mobile) targ;
				m.MoveToWorld(new Point3D(from.X+1, from.Y-1, from.Z), from.Map);
				return;
			}
			
			from.SendMessage("Es handelt sich nicht um einen Player!");
			return;
		}

	}

	public class teleTarget : Target
	{
		public teleTarget() : base ( -1, true )
		{
		}

		protected override void OnTarget( Mobile from, object targ )
		{
			IPoint3D point = targ as IPoint3D;

			// The caller keeps their own map; only the clicked coordinates are taken.
			from.MoveToWorld(new Point3D(point), from.Map);
		}
	}
}
