/*
 * Sends a 0xA2 packet with a player's XP progress scaled to 1000. For example, XP 30 of 120 sends
 * 250.
 */
using Server;
using Server.Mobiles;
namespace Server.Network
{
	public sealed class MobileXP : Packet
	{
		public MobileXP( Mobile m) : base( 0xA2, 9)
		{
			// For non-players, nothing is written after the header.
			if (m is PlayerMobile)
			{
				m_Stream.Write( (int)m.Serial );
				m_Stream.Write( (ushort)1000 );
				PlayerMobile pm = m as PlayerMobile;
				m_Stream.Write( (ushort)(1000 * pm.XP / pm.XPForNextLevel) );
			}
		}
	}
}
