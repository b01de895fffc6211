/*
 * Shows a small notice that a message has arrived, with the sender and the time of arrival.
 * Pressing its button opens SpielernachrichtGump with the full text and logs that the owner read
 * the message.
 */
using System;

using Server;
using Server.Misc;
using Server.Network;
using Server.Mobiles;
using Server.Gumps;
using Server.ME.Logging;

namespace Server.ME.Engines.Help
{
        public class SpielernachrichtAnkGump : Gump
        {
                private PlayerMobile m_owner;
                private PlayerMobile m_from;
                private string m_date;
                private string m_msg;

		public SpielernachrichtAnkGump( PlayerMobile owner, PlayerMobile from, string msg ) : base( 0, 0 )
		{
		// The timestamp is taken when the notice is built, uses the server's local format, and is
		// passed on to the reading gump.
		m_date = System.DateTime.Now.ToString();
		m_from = from;
		m_owner = owner;
		m_msg = msg;

      Closable=true;
      Disposable=true;
      Dragable=true;
      Resizable=false;
      AddPage(0);
			AddImage(110, 88, 10600);
			AddImage(184, 88, 10601);
			AddImage(241, 88, 10602);
		// AccessLevel Player is a plain player, whose message is shown as a reply; staff messages are
		// shown as new messages.
		if( from.AccessLevel == AccessLevel.Player )
			{  AddLabel(140, 86, 1000, @"Antwort von "+from.Name);}
		else
		{
			AddLabel(172, 86, 1000, @"Neue Nachricht");
		}
			AddButton(182, 119, 560, 559, (int)Buttons.Button1, GumpButtonType.Reply, 0); // (int) Buttons.Button1
			AddLabel(147, 100, 1000, @""+m_date);
		}
                public override void OnResponse( NetState sender, RelayInfo info )
                {
                        switch( info.ButtonID )
                        {
							case (int)Buttons.Button1:
									// The sender, date and text kept from construction are handed
									// to the reading gump; the read is logged under the owner with
									// the sender's character id.
									m_owner.SendGump( new SpielernachrichtGump( m_from, m_date, m_msg ) );
									CharLog.Log( LoggingService.support, CharLogType.MsgRead, m_owner, m_msg, m_from.CharID.ToString() );
									break;
                        }
                }
				
		public enum Buttons : int
		{
			Button1 = 1
		}
                
        }
}
