using System;
using Server;
using Server.Gumps;
using Server.Network;

namespace Server.ME.Gumps
{
	/// <summary>
	/// The support team's tools: each button runs the command of that tool for the caller, with
	/// the caller's own access flags.
	/// </summary>
	public class SupportGump : Gump
	{
		public enum Pages
		{
			pageSupportTools = 1
		}

		private static string[] m_Tools = new string[]{ "MEAddS", "CheckBackpack", "SupM" };
		private static string[] m_ToolNames = new string[]{ "Gegenstand erschaffen", "Rucksack prüfen", "Nachricht an den Support" };

		public SupportGump( Pages page ) : base( 50, 50 )
		{
			Closable = true;
			Dragable = true;
			AddPage( 0 );
			AddBackground( 0, 0, 320, 80 + m_Tools.Length * 30, 9300 );
			AddPage( (int)page );
			AddLabel( 20, 15, 0, "Support-Werkzeuge" );

			for ( int i = 0; i < m_Tools.Length; i++ )
			{
				AddButton( 20, 45 + i * 30, 4005, 4007, i + 1, GumpButtonType.Reply, 0 );
				AddLabel( 55, 45 + i * 30, 0, m_ToolNames[i] );
			}

			AddTextEntry( 55, 45 + m_Tools.Length * 30, 240, 20, 0, 0, "" );
		}

		/// <summary>
		/// The text entry is the argument of the chosen tool (the search text, the message).
		/// </summary>
		public override void OnResponse( NetState sender, RelayInfo info )
		{
			if ( info.ButtonID < 1 || info.ButtonID > m_Tools.Length )
				return;

			string text = ( info.TextEntries.Length > 0 ? info.TextEntries[0].Text.Trim() : String.Empty );
			Server.Commands.Handle( sender.Mobile, String.Format( "{0}{1} {2}", Server.Commands.CommandPrefix, m_Tools[info.ButtonID - 1], text ).Trim() );
		}
	}
}
