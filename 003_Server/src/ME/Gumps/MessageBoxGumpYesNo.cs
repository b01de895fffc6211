/*
 * Asks a yes/no question and hands the answer back through one of two callbacks. The user data
 * given at construction is passed along, so the callback knows what the question was about.
 */
using System;
using Server;
using Server.Gumps;
using Server.Network;

namespace Server.ME.Gumps
{
	/// <summary>
	/// The sender is the answering client's state, and userData is the object given to the gump.
	/// </summary>
	public delegate void MessageGumpCallback( NetState sender, object userData );

	/// <summary>
	/// A question with "Ja" and "Nein"; the answer runs the matching callback with the user data.
	/// Closing the gump counts as "Nein".
	/// </summary>
	public class MessageBoxGumpYesNo : Gump
	{
		private MessageGumpCallback m_YesCallback;
		private MessageGumpCallback m_NoCallback;
		private object m_UserData;

		public MessageBoxGumpYesNo( string text, string title, MessageGumpCallback yesCallback, MessageGumpCallback noCallback, object userData ) : base( 100, 100 )
		{
			m_YesCallback = yesCallback;
			m_NoCallback = noCallback;
			m_UserData = userData;

			Closable = true;
			Disposable = true;
			Dragable = true;
			Resizable = false;
			AddPage( 0 );
			AddBackground( 0, 0, 300, 160, 9300 );
			AddLabel( 20, 15, 0, title );
			AddHtml( 20, 40, 260, 70, text, false, false );
			AddButton( 20, 120, 4005, 4007, 1, GumpButtonType.Reply, 0 );
			AddLabel( 55, 122, 0, "Ja" );
			AddButton( 160, 120, 4017, 4019, 0, GumpButtonType.Reply, 0 );
			AddLabel( 195, 122, 0, "Nein" );
		}

		public override void OnResponse( NetState sender, RelayInfo info )
		{
			// Only button 1 means yes. A null callback is skipped, so a caller may pass null for
			// an answer it ignores.
			MessageGumpCallback callback = info.ButtonID == 1 ? m_YesCallback : m_NoCallback;

			if ( callback != null )
				callback( sender, m_UserData );
		}
	}
}
