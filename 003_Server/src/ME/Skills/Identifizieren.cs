/*
 * Implements the identify skill: using it asks for a target, and the picked item goes to
 * TryIdentify. CanMobileIdentifyItem decides success by comparing the player's professions and
 * levels with those listed for the item's manufacture entry, and turns the gap into a needed skill
 * value. On success, the item's description from herstellung is shown in a gump.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Server;
using Server.Targeting;
using Server.Items;
using Server.ME.Database;
using Serv = Server;

namespace Server.ME.Skills
{
	public class Identifizieren
	{
		public static void Initialize()
		{
			SkillInfo.Table[(int)SkillName.Identifizieren].Callback = new SkillUseCallback(Identifizieren_OnSkillUse);
		}

		public static TimeSpan Identifizieren_OnSkillUse(Mobile from)
		{
			from.SendMessage("Was wollt ihr identifizieren?");
			from.Target = new InternalTarget();

			// The returned delay is how long until the skill can be used again.
			return TimeSpan.FromSeconds(5);
		}

		public static bool CanMobileIdentifyItem( Server.Mobiles.PlayerMobile mob, Item itm )
		{
			if( mob == null || itm == null || mob.Deleted || itm.Deleted )
				return false;

			// Returns true for staff and for ManufactureID 0 or 65535. A manufacture ID without
			// any profession rows also counts as identifiable.
			if( mob.AccessLevel > AccessLevel.Player || itm.ManufactureID == 0 || itm.ManufactureID == 65535 )
				return true;
			else
			{
				ArrayList profreqs = new ArrayList();
				ArrayList stufereqs = new ArrayList();
				object[][] result = Database.Database.ExecuteQuery("SELECT profession, MIN(stufe) FROM herstellung INNER JOIN herstellung_profession ON (herstellung.her_herstellungsid=herstellung_profession.herstellungsid) WHERE her_herstellungsid={0} GROUP BY profession", itm.ManufactureID);

				if( Database.Database.IsEmptyResult( result ) )
					return true;

				//Anforderungen auslesen
				for( int i = 0 ; i < result.Length ; i++ )
				{
					profreqs.Add( (ProfessionID)((ushort)result[i][0]) );
					stufereqs.Add( (ProfessionsStufe)((byte)result[i][1]) );
				}

				//Spieler mit den Anforderungen abgleichen
				byte mindiff = 255;
				byte profmind = 0;
				for( int i = 0 ; i < mob.Professions.Length ; i++ )
				{
					if( mob.Professions[i] != null && mob.Professions[i].ID != ProfessionID.Leer )
					{
						for( int j = 0 ; j < profreqs.Count ; j++ )
							if( (ProfessionID)profreqs[j] == mob.Professions[i].ID )
							{
								byte reqstufe = (byte)((ProfessionsStufe)(stufereqs[j]));
								byte mobProfStufe = (byte)mob.Professions[i].Stufe;

								// Among the player's professions that the item asks for, a
								// matching pair replaces the stored one when the drop in required
								// level exceeds the drop in player level. 255 and 0 are the start
								// values.
								if( mindiff - reqstufe > profmind - mobProfStufe )
								{
									mindiff = reqstufe;
									profmind = mobProfStufe;
								}
							}
					}
				}

				byte needed_skill = 8;//Default needed skill
				// Each level the player lacks adds two: a required level of 3 against a player
				// level of 1 gives 8 + 2*2 = 12.
				needed_skill += (byte)((mindiff - profmind)*2);

				//Bei Nichtberufstätigen schauen, ob er Stufen als Gelehrter mit sich bringt
				if( mindiff == 255 && profmind == 0 )
				{
					for( int i = 0; i < mob.Professions.Length; i++ )
					{
						if( mob.Professions[i] != null && mob.Professions[i].ID == ProfessionID.Gelehrter )
						{
							byte gelehrterstufe = (byte)mob.Professions[i].Stufe;
							needed_skill -= gelehrterstufe;
						}
					}
				}

				return (mob.Skills.Identifizieren.Value >= needed_skill );
			}
		}

		public static void TryIdentify(Mobile mob, Item itm)
		{
			if(mob is Server.Mobiles.PlayerMobile)
				TryIdentify( (Server.Mobiles.PlayerMobile)mob, itm );
		}

		public static void TryIdentify(Server.Mobiles.PlayerMobile mob, Item itm)
		{
			if( mob == null || itm == null || mob.Deleted || itm.Deleted )
				return;

			// These IDs are refused here with a message, before CanMobileIdentifyItem, which would
			// let them pass.
			if( itm.ManufactureID == 65535 || itm.ManufactureID == 0 )
			{
				mob.SendMessage( "Das koennt ihr nicht identifizieren" );
				return;
			}

			if( CanMobileIdentifyItem( mob, itm ) )
			{
				object[][] result = Database.Database.ExecuteQuery("SELECT beschreibung FROM herstellung WHERE her_herstellungsid={0}", itm.ManufactureID);

				if( !Database.Database.IsEmptyResult( result ) )
					mob.SendGump( new ME.Gumps.IdentifizierenGump( result[0][0].ToString(), itm ) );
				else
					mob.SendMessage( "Zu diesem Gegenstand ist keine genauere Beschreibung vorhanden" );
			}
			else
				mob.SendMessage( "Ihr schafft es nicht, den Gegenstand zu identifizieren" );
		}

		private class InternalTarget : Target
		{
			public InternalTarget() : base( 8, false )
			{
			}

			protected override void OnTarget( Mobile from, object targeted )
			{
				if( targeted is Item )
				{
					Item item = targeted as Item;
					Server.Mobiles.PlayerMobile mob = from as Server.Mobiles.PlayerMobile;

					Identifizieren.TryIdentify( mob, item );
				}
				else
					from.SendMessage( "Ihr koennt nur Gegenstaende identifizieren" );
			}
		}
	}
}
