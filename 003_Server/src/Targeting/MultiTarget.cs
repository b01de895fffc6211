/*
 * Abstract target that holds a multi ID and an offset and sends them to the client inside a
 * MultiTargetReq packet.
 */
using Server.Network;

namespace Server.Targeting
{
	public abstract class MultiTarget : Target
	{
		private int m_MultiID;
		private Point3D m_Offset;

		public int MultiID{ get{ return m_MultiID; } set{ m_MultiID = value; } }
		public Point3D Offset{ get{ return m_Offset; } set{ m_Offset = value; } }

		/// <summary>
		/// Defaults to a range of 10 with ground targeting allowed.
		/// </summary>
		public MultiTarget( int multiID, Point3D offset ) : this( multiID, offset, 10, true )
		{
		}

		public MultiTarget( int multiID, Point3D offset, int range, bool allowGround ) : base( range, allowGround )
		{
			m_MultiID = multiID;
			m_Offset = offset;
		}

		public override Packet GetPacket()
		{
			return new MultiTargetReq( this );
		}
	}
}
