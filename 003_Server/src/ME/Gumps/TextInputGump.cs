using System;
using Server;
using Server.Gumps;
using Server.Network;

namespace Server.ME.Gumps
{
	public delegate void TextInputGumpCallback( string text, object[] args );

	/// <summary>
	/// Asks a question with one text field; "OK" hands the typed text and the given arguments to
	/// the callback, closing the gump does nothing.
	/// </summary>
	public class TextInputGump : Gump
	{
		private TextInputGumpCallback m_Callback;
		private object[] m_Args;

		public TextInputGump( string title, string question, TextInputGumpCallback callback, params object[] args ) : base( 100, 100 )
		{
			m_Callback = callback;
			m_Args = args;

			Closable = true;
			Disposable = true;
			Dragable = true;
			Resizable = false;
			AddPage( 0 );
			AddBackground( 0, 0, 300, 160, 9300 );
			AddLabel( 20, 15, 0, title );
			AddHtml( 20, 40, 260, 40, question, false, false );
			AddBackground( 20, 85, 260, 25, 9350 );
			AddTextEntry( 25, 88, 250, 20, 0, 0, "" );
			AddButton( 20, 120, 4005, 4007, 1, GumpButtonType.Reply, 0 );
			AddLabel( 55, 122, 0, "OK" );
		}

		public override void OnResponse( NetState sender, RelayInfo info )
		{
			if ( info.ButtonID != 1 || m_Callback == null )
				return;

			TextRelay entry = info.GetTextEntry( 0 );

			m_Callback( entry != null ? entry.Text : "", m_Args );
		}
	}
}
