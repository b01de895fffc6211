/*
 * Builds a 0xF5 packet made of the sub-id byte 18 followed by the container's serial as an int.
 */
using Server;
using Server.Items;

namespace Server.Network
{
	public sealed class CloseContainerPacket : Packet
	{
		public CloseContainerPacket( Container cont ) : base(0xF5)
		{
			this.EnsureCapacity(8);
			this.m_Stream.Write((byte)18);
			this.m_Stream.Write((int)cont.Serial);
		}
	}
}
