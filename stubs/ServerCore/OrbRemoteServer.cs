// Stand-in for the remote-admin add-on (OrbServerSDK.dll and its server side), which is not part of
// this repository: only what OrbClientState uses.
using System;
using Server.Accounting;

namespace OrbServerSDK
{
	public class OrbClientInfo
	{
		private string m_ClientID;
		private string m_UserName;

		public string ClientID{ get{ return m_ClientID; } }
		public string UserName{ get{ return m_UserName; } }

		public OrbClientInfo( string clientID, string userName )
		{
			m_ClientID = clientID;
			m_UserName = userName;
		}
	}
}

namespace Server.Engines.OrbRemoteServer
{
	public class OrbServer
	{
		/// <summary>
		/// The character of the account that is being played, or null.
		/// </summary>
		public static Mobile GetOnlineMobile( Account account )
		{
			for ( int i = 0; account != null && i < account.Length; ++i )
			{
				Mobile m = account[i];

				if ( m != null && m.NetState != null )
					return m;
			}

			return null;
		}
	}
}
