/*
 * Shows a received message with its sender, date and text. Its reply button opens
 * SpielernachrichtGMGump, addressed back to the original sender.
 */
using Server;
using Server.Gumps;
using Server.Mobiles;
using Server.Network;
using Server.Misc;

namespace Server.ME.Engines.Help
{
        public class SpielernachrichtGump : Gump
        {
                private PlayerMobile m_Sender;

		public SpielernachrichtGump( PlayerMobile from, string date, string msg ) : base( 0, 0 )
		{
		m_Sender = from;

      Closable=true;
      Disposable=true;
      Dragable=true;
      Resizable=false;
      AddPage(0);
			AddBackground(130, 148, 277, 219, 9380);
			AddBackground(169, 228, 206, 106, 9350);
		// Senders at AccessLevel Player are players answering; others are named as staff.
		if( from.AccessLevel == AccessLevel.Player )
			{  AddLabel(176, 151, 1000, @"Antwort von "+from.Name); }
		else
		{
			AddLabel(176, 151, 1000, @"Nachricht von den Gamemastern");
			AddLabel(159, 180, 1000, @"Von :");
			AddLabel(194, 180, 0, @""+from.Name);
		}
			AddLabel(171, 211, 1000, @"Nachricht :");
			// The message goes into a scrollable HTML area, so long texts stay inside the
			// fixed-size frame.
			AddHtml(175, 235, 201, 92, @""+msg, false, true);
			AddLabel(150, 344, 1000, @""+date);
			AddTextButton(322, 347, 20, 52, 1, @"Antworten", 1, 0, 154, 0, 9350, 9350, 9300, 0, 154, 0, GumpButtonType.Reply, 2);
		}
                public override void OnResponse( NetState sender, RelayInfo info )
                {
                        switch( info.ButtonID )
                        {
							case (int)Buttons.Reply:
								sender.Mobile.SendMessage( "Gib deine Antwort ein..." );
								// The reply's author is whoever answered the gump and its target
								// is the original sender; the two-party constructor gives the send
								// button ID 2, which delivers to one recipient.
								sender.Mobile.SendGump( new SpielernachrichtGMGump( sender.Mobile as PlayerMobile, m_Sender ) );
								break;
                        }
                }

		public enum Buttons : int
		{
			Reply = 1
		}
                
        }
}
