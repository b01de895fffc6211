/*
 * Supplies the default weapon for NPCs: Initialize stores one NPCWeapon instance in
 * BaseNPC.NPCDefaultWeapon. Serialization adds nothing beyond the base class data.
 */
using Server;
using Server.ME;
using Server.ME.Mobiles;
using Server.ME.Commands;
using Server.ME.Items;
using Microsoft.Win32;
using System.Web.Mail;

namespace Server.ME.Items
{
	/// <summary>
	/// Default NPC Weapon
	/// </summary>
	public partial class NPCWeapon : Kriegsgeraet
	{
		public NPCWeapon( Serial s ) : base( s )
		{
		}
		
		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );
		}
		
		public static void Initialize()
		{
			// A single shared instance is stored, so every NPC that falls back to the default uses
			// this same object.
			BaseNPC.NPCDefaultWeapon = new NPCWeapon();
		}
	}
}
