/*
 * A context-menu entry that runs a registered server command by name for the clicking player, with
 * no arguments.
 */
using System;
using Server.ContextMenus;
using Server.Mobiles;

namespace Server.ME.ContextMenus
{
	public class CommandContextMenuEntry : ContextMenuEntry
	{
		/// <summary>
		/// One shared empty argument array is reused for every click instead of allocating a new
		/// one.
		/// </summary>
		private static string[] m_EmptyStringArray = new string[ 0 ];
		private string m_Command;

		public CommandContextMenuEntry( string name, int range, string cmdname ) : base( name, range )
		{
			m_Command = cmdname;
		}

		public override void OnClick()
		{
			// If no command is registered under this name, the lookup yields null and the click
			// does nothing.
			CommandEntry entry = (CommandEntry)Server.Commands.Entries[ m_Command ];
			if( entry != null )
			{
				entry.Handler( new CommandEventArgs( Owner.From, m_Command, String.Empty, m_EmptyStringArray ) );
			}
		}
	}
}
