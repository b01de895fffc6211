using System;
using Server.Mobiles;

namespace Server.ME.Engines.Death
{
	public partial class DeathHandler
	{
		/// <summary>
		/// A new handler is inactive: no order, no timer, the return map is Mittelerde.
		/// </summary>
		public DeathHandler(PlayerMobile owner)
		{
			m_Owner = owner;
			m_Active = false;
			m_LastMap = Map.Mittelerde;
		}
	}
}
