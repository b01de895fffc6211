/*
 * Builds the "Ausbildung" training submenu in two shared variants, each running a named chat
 * command when clicked. Both variants list the profession overview and info commands. The busy
 * variant adds a third entry that stops training, so the caller picks a variant by whether the
 * player is currently training.
 */
using Server.ContextMenus;
using Server.Mobiles;

namespace Server.ME.ContextMenus
{
	public class AusbildungContextMenuEntry : ContextMenuEntry
	{
		private static AusbildungContextMenuEntry m_BusySingleton = new AusbildungContextMenuEntry( true );

		public static AusbildungContextMenuEntry BusySingleton
		{
			get
			{
				return m_BusySingleton;
			}
		}

		private static AusbildungContextMenuEntry m_NotBusySingleton = new AusbildungContextMenuEntry( false );

		public static AusbildungContextMenuEntry NotBusySingleton
		{
			get
			{
				return m_NotBusySingleton;
			}
		}

		private AusbildungContextMenuEntry( bool isbusy ) : base( "Ausbildung", -1 )
		{
			// The array holds 3 slots when busy and 2 otherwise, so index 2 exists only in the
			// busy case that fills it below.
			SubEntries = new ContextMenuEntry[ isbusy ? 3 : 2 ];
			SubEntries[ 0 ] = new CommandContextMenuEntry( "Professions-Übersicht", -1, "professionen" );
			SubEntries[ 1 ] = new CommandContextMenuEntry( "Info", -1, "ausbildung" );
			if( isbusy )
			{
				SubEntries[ 2 ] = new CommandContextMenuEntry( "Ausbildung stoppen", -1, "ausbildungstop" );
			}
		}
	}
}
