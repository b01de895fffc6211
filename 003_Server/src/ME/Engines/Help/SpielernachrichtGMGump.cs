/*
 * Lets its author write a message to one or two players. Each recipient who is online gets a
 * SpielernachrichtAnkGump notice, and a MsgSend entry is logged under the author. The send
 * button's reply ID is the number passed to CreateGump by each constructor, and OnResponse
 * switches on it: 2 delivers to one target and 3 to two.
 */
using Server;
using Server.Gumps;
using Server.Mobiles;
using Server.Network;
using Server.ME.Logging;

namespace Server.ME.Engines.Help
{
        public class SpielernachrichtGMGump : Gump
        {
                private PlayerMobile m_owner;
                private PlayerMobile m_target0;
                private PlayerMobile m_target1;

                public SpielernachrichtGMGump( PlayerMobile from ) : base( 0, 0 )
                {
			CreateGump( from, 1 );
		}
		public SpielernachrichtGMGump( PlayerMobile from, PlayerMobile target ) : base( 0, 0 )
                {
			m_owner = from;
			m_target0 = target;
			CreateGump( from, 2 );
		}
		public SpielernachrichtGMGump( PlayerMobile from, PlayerMobile target0, PlayerMobile target1 ) : base( 0, 0 )
                {
			m_owner = from;
			m_target0 = target0;
			m_target1 = target1;
			CreateGump( from, 3 );
		}
		
		/// <summary>
		/// buttid becomes the send button's reply ID, which is how OnResponse knows how many
		/// recipients the gump has.
		/// </summary>
		public void CreateGump( PlayerMobile from, byte buttid )
		{
      Closable=true;
      Disposable=true;
      Dragable=true;
      Resizable=false;
      AddPage(0);

			AddBackground(125, 95, 264, 178, 561);
			AddBackground(148, 128, 219, 100, 9300);
			// The only text entry, ID 10, so OnResponse reads the message as TextEntries[0].
			AddTextEntry(155, 136, 204, 84, 0, (int)Buttons.TextEntry2, "");
		// The heading depends on the author: plain players see a reply heading, staff see a
		// heading for a message to a player.
		if( from.AccessLevel == AccessLevel.Player )
			{  AddLabel(150, 109, 0, @"Antwort:"); }
			else
			{
			AddLabel(150, 109, 0, @"Nachricht an den Spieler :");
	
			}
			AddLabel(244, 234, 0, @"Absenden");
			AddButton(209, 230, 522, 523, buttid, GumpButtonType.Reply, 0);
		}
		
		/// <summary>
		/// Looks the mobile up again by serial and reports it online only when it has a network
		/// connection.
		/// </summary>
		public bool Online( Mobile mob )
		{
		Mobile target = World.FindMobile( mob.Serial );
		if( target.NetState == null )
		{
			return false;
		}
		return true;
		}
		
                public override void OnResponse( NetState sender, RelayInfo info )
                {
                        switch( info.ButtonID )
                        {
							case 2:
								// Whether the recipient is online is checked when the message is
								// sent, not when the gump was opened.
								if( Online( m_target0 ) )
								{
									m_owner.SendMessage( "Nachricht abgeschickt an: " + m_target0.Name + " ." );
									m_target0.SendGump( new SpielernachrichtAnkGump( m_target0, m_owner, info.TextEntries[0].Text ) );
									CharLog.Log( LoggingService.support, CharLogType.MsgSend, m_owner, info.TextEntries[0].Text, m_target0.CharID.ToString() );
								}
								else
								{
									m_owner.SendMessage( "Der Empfänger ist nicht online." );
									m_owner.SendMessage( "Die Nachricht wurde nciht abgeschickt." );
								}
								break;
							case 3:
								// When both are online, both get the notice and both sends are
								// logged. Otherwise the message goes only to whichever one is
								// online and the author is told the other is logged out; if
								// neither is online, nothing is sent.
								if( Online( m_target0 ) && Online( m_target1 ) )
								{
									m_owner.SendMessage( "Nachricht abgeschickt an: " + m_target0.Name + " und an : " + m_target1.Name + " ." );
									m_target0.SendGump( new SpielernachrichtAnkGump( m_target0, m_owner, info.TextEntries[0].Text ) );
									m_target1.SendGump( new SpielernachrichtAnkGump( m_target1, m_owner, info.TextEntries[0].Text ) );
									CharLog.Log( LoggingService.support, CharLogType.MsgSend, m_owner, info.TextEntries[0].Text, m_target0.CharID.ToString() );
									CharLog.Log( LoggingService.support, CharLogType.MsgSend, m_owner, info.TextEntries[0].Text, m_target1.CharID.ToString() );
								}
								else
								{
									if( Online( m_target0 ) )
									{
										m_owner.SendMessage( "Nachricht abgeschickt an: " + m_target0.Name + " ." );
										m_target0.SendGump( new SpielernachrichtAnkGump( m_target0, m_owner, info.TextEntries[0].Text ) );
										m_owner.SendMessage( ""+m_target1.Name+" ist ausgelogt. Es wurde keine Nachricht verschickt." );
										CharLog.Log( LoggingService.support, CharLogType.MsgSend, m_owner, info.TextEntries[0].Text, m_target0.CharID.ToString() );
									}
									else if( Online( m_target1 ) )
									{
										m_owner.SendMessage( "Nachricht abgeschickt an: " + m_target1.Name + " ." );
										m_target1.SendGump( new SpielernachrichtAnkGump( m_target1, m_owner, info.TextEntries[0].Text ) );
										m_owner.SendMessage( ""+m_target0.Name+" ist ausgelogt. Es wurde keine Nachricht verschickt." );
										CharLog.Log( LoggingService.support, CharLogType.MsgSend, m_owner, info.TextEntries[0].Text, m_target1.CharID.ToString() );
									}
									else
									{
										m_owner.SendMessage( ""+m_target0.Name+" ist ausgelogt. Es wurde keine Nachricht verschickt." );
										m_owner.SendMessage( ""+m_target1.Name+" ist ausgelogt. Es wurde keine Nachricht verschickt." );
									}
								}
								break;
						}
                }
				
		public enum Buttons : int
		{
			/// <summary>
			/// The value 10 keeps the text entry apart from the button IDs 1 to 3.
			/// </summary>
			TextEntry2 = 10,
		}
                
        }
}
