/*
 * Offers one shared "Befehle" context-menu entry whose seven sub-entries each run a named server
 * command for the clicking player. The labels and command names are fixed at construction, and the
 * instance is created once and reused for every menu.
 */
using Server.ContextMenus;
using Server.Mobiles;

namespace Server.ME.ContextMenus
{
	public class BefehleContextMenuEntry : ContextMenuEntry
	{
		private static BefehleContextMenuEntry m_Singleton = new BefehleContextMenuEntry();

		public static BefehleContextMenuEntry Singleton
		{
			get
			{
				return m_Singleton;
			}
		}

		private BefehleContextMenuEntry() : base( "Befehle", -1 )
		{
			// The size 7 must equal the number of assignments below. Each sub-entry's third
			// argument is the command name looked up when it is clicked.
			SubEntries = new ContextMenuEntry[ 7 ];
			SubEntries[ 0 ] = new CommandContextMenuEntry( "Startpunkt", -1, "startpunkt" );
			SubEntries[ 1 ] = new CommandContextMenuEntry( "Items ablegen", -1, "stripme" );
			SubEntries[ 2 ] = new CommandContextMenuEntry( "Verkleiden", -1, "verkleiden" );
			SubEntries[ 3 ] = new CommandContextMenuEntry( "Werkzeug ablegen", -1, "werkzeug" );
			SubEntries[ 4 ] = new CommandContextMenuEntry( "Positionsanzeige", -1, "where" );
			SubEntries[ 5 ] = new CommandContextMenuEntry( "Zeitanzeige", -1, "zeit" );
			SubEntries[ 6 ] = new CommandContextMenuEntry( "Hungeranzeige", -1, "hunger" );
		}
	}
}
