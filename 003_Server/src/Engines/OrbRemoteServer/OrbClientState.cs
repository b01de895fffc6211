/*
 * Extends the Orb SDK client info with the account a remote client logged in as and its login
 * time, passing ClientID and UserName from the given client info to the base constructor.
 */
using System;

using Server.Accounting;

namespace Server.Engines.OrbRemoteServer
{
	internal class OrbClientState : OrbServerSDK.OrbClientInfo
	{
		private Account m_Account = null;
		private DateTime m_LoginTime;

		internal OrbClientState( OrbServerSDK.OrbClientInfo clientInfo, Account account, DateTime loginTime ) : base( clientInfo.ClientID, clientInfo.UserName )
		{
			this.m_Account = account;
			this.m_LoginTime = loginTime;
		}

		internal Account Account{ get{ return this.m_Account; } }
		/// <summary>
		/// Not stored: each read asks OrbServer for the account's online mobile again.
		/// </summary>
		internal Mobile OnlineMobile
		{ 
			get
			{ 
				return OrbServer.GetOnlineMobile( this.m_Account ); 
			} 
		}
		internal DateTime LoginTime{ get{ return this.m_LoginTime; } }
	}
}
