/*
 * Builds the 0x8C reply carrying the server's IPv4 address, its port and the shared m_AuthID.
 */
using Server.Accounting;

namespace Server.Network
{
	public sealed class PlayServerAck : Packet
	{
		internal static int m_AuthID = -1;

		public PlayServerAck( ServerInfo si )
			: base( 0x8C, 11 )
		{
			int address = (int) si.Address.Address.Address;

			// The address bytes are sent lowest first, taken from the low 32 bits.
			m_Stream.Write( (byte) (address) );
			m_Stream.Write( (byte) (address >> 8) );
			m_Stream.Write( (byte) (address >> 16) );
			m_Stream.Write( (byte) (address >> 24) );

			m_Stream.Write( (short) si.Address.Port );

			m_Stream.Write( m_AuthID );
		}
	}
}
