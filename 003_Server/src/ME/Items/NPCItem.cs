/*
 * An item that turns into an NPC: its creation data gives an NPC type number, and double-clicking
 * it spawns a BaseNPC of that type at the user's feet, owned by the user, then uses the item up.
 * The type number is the only state saved after the base item data.
 */
using System;
using Server;
using Server.ME;
using Server.ME.Mobiles;
using Server.ME.Commands;
using Server.ME.Items;
using Microsoft.Win32;
using System.Web.Mail;

namespace Server.ME.Items
{
	public class NPCItem : Item
	{
		private ushort m_NPCId;
		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public ushort NPCId
		{
			get{ return m_NPCId; }
			set{ m_NPCId = value; }
		}

		/* Beispiel:
		 * [add me 14223 NPCItem 405
		 * */
		public NPCItem( string[] strings, int[] ints, float[] floats )
		{
			// The first int of the creation data is the NPC type, cut to ushort; in the example
			// "[add me 14223 NPCItem 405" it is 405.
			m_NPCId = (ushort)ints[0];
		}
		
		public override void OnDoubleClick(Mobile from){
			BaseNPC npc = new BaseNPC(m_NPCId);
			npc.MoveToWorld(from.Location, from.Map);
			// The user becomes the controlling master of the new NPC.
			npc.ControlMaster = from;
			// Consume runs after the spawn, so the item goes only once the NPC exists.
			Consume();
		}
		
		public NPCItem( Serial s ) : base( s )
		{
		}

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );
			writer.Write( (int) 0 ); // Version
			
			writer.Write( m_NPCId );
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );
			int version = reader.ReadInt();
			// Version is read but not checked, since the only layout written is version 0 followed
			// by the id.
			m_NPCId = reader.ReadUShort();
		}
	}
}
