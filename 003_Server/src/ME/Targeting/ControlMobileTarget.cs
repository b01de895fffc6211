/*
 * Gives one order to a group of NPCs, collected without duplicates. When the player targets a
 * mobile at any range, each collected NPC gets EndPickTarget with that mobile and the order; any
 * other target does nothing.
 */
using System;
using System.Collections;
using Server.ME.Mobiles;
using Server;
using Server.Network;
using Server.Targeting;
using Mobile = Server.Mobile;
using Item = Server.Item;
using System.Runtime.CompilerServices;

namespace Server.ME.Targeting
{
	public class ControlMobileTarget : Target
	{
		private ArrayList m_List;
		private NPCOrderType m_Order;

		public NPCOrderType Order
		{
			get{ return m_Order; }
		}

		public ControlMobileTarget( Server.ME.Mobiles.BaseNPC npc, NPCOrderType order ) : base( -1, false )
		{
			m_List = new ArrayList();
			m_Order = order;

			AddNPC( npc );
		}

		public void AddNPC( Server.ME.Mobiles.BaseNPC npc )
		{
			if (m_List.Contains( npc ) == true)
				return;

			m_List.Add( npc );
		}

		protected override void OnTarget( Mobile from, object o )
		{
			if ( o is Mobile )
			{
				for (int i = 0; i < m_List.Count; i++)
					((BaseNPC)m_List[i]).EndPickTarget( from, (Mobile)o, m_Order );
			}
		}
	}
}
