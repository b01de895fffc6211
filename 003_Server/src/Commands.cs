using System;
using System.Collections;

namespace Server
{
	/// <summary>
	/// The typed commands: speech that starts with the prefix runs the command named after it,
	/// if the speaker's AccessFlags share a bit with the flag the command was registered with.
	/// </summary>
	public class Commands
	{
		private static string m_CommandPrefix = "[";
		private static Hashtable m_Entries = new Hashtable( StringComparer.OrdinalIgnoreCase );

		public static string CommandPrefix{ get{ return m_CommandPrefix; } set{ m_CommandPrefix = value; } }

		/// <summary>
		/// CommandEntry by command name, case-insensitive.
		/// </summary>
		public static Hashtable Entries{ get{ return m_Entries; } }

		public static void Register( string command, AccessFlag flag, CommandEventHandler handler )
		{
			Register( command, flag, handler, false );
		}

		/// <summary>
		/// log: every use of the command is written to the console.
		/// </summary>
		public static void Register( string command, AccessFlag flag, CommandEventHandler handler, bool log )
		{
			m_Entries[command] = new CommandEntry( command, handler, flag, log );
		}

		/// <summary>
		/// AccessFlag.None opens a command to everyone, a Deactivated one is closed to everyone;
		/// any other flag needs one of its bits in the mobile's AccessFlags.
		/// </summary>
		public static bool CanUse( Mobile m, AccessFlag flag )
		{
			if ( flag == AccessFlag.Deactivated )
				return false;

			return flag == AccessFlag.None || ( m.AccessFlags & (ulong)flag ) != 0;
		}

		/// <summary>
		/// Runs the command in the text. False if the text does not start with the prefix.
		/// </summary>
		public static bool Handle( Mobile from, string text )
		{
			if ( !text.StartsWith( m_CommandPrefix ) )
				return false;

			text = text.Substring( m_CommandPrefix.Length );

			int indexOf = text.IndexOf( ' ' );
			string command = ( indexOf >= 0 ? text.Substring( 0, indexOf ) : text );
			string argString = ( indexOf >= 0 ? text.Substring( indexOf + 1 ) : String.Empty );
			string[] args = argString.Split( new char[]{ ' ' }, StringSplitOptions.RemoveEmptyEntries );

			CommandEntry entry = (CommandEntry)m_Entries[command];

			if ( entry == null || !CanUse( from, entry.AccessFlag ) )
			{
				from.SendMessage( "Unbekannter Befehl: {0}", command );
				return true;
			}

			if ( entry.Log )
				Console.WriteLine( "Befehl: {0} ({1}): {2}{3} {4}", from.Name, from.Serial, m_CommandPrefix, entry.Command, argString );

			entry.Handler( new CommandEventArgs( from, entry.Command, argString, args ) );
			return true;
		}
	}

	public class CommandEntry
	{
		private string m_Command;
		private CommandEventHandler m_Handler;
		private AccessFlag m_AccessFlag;
		private bool m_Log;

		public string Command{ get{ return m_Command; } }
		public CommandEventHandler Handler{ get{ return m_Handler; } }
		public AccessFlag AccessFlag{ get{ return m_AccessFlag; } }
		public bool Log{ get{ return m_Log; } }

		public CommandEntry( string command, CommandEventHandler handler, AccessFlag flag, bool log )
		{
			m_Command = command;
			m_Handler = handler;
			m_AccessFlag = flag;
			m_Log = log;
		}
	}

	public class CommandEventArgs : EventArgs
	{
		private Mobile m_Mobile;
		private string m_Command, m_ArgString;
		private string[] m_Arguments;

		public Mobile Mobile{ get{ return m_Mobile; } }
		public string Command{ get{ return m_Command; } }
		public string ArgString{ get{ return m_ArgString; } }
		public string[] Arguments{ get{ return m_Arguments; } }
		public int Length{ get{ return m_Arguments.Length; } }

		/// <summary>
		/// The argument as a number, 0 if it is missing or no number.
		/// </summary>
		public int GetInt32( int index )
		{
			if ( index < 0 || index >= m_Arguments.Length )
				return 0;

			return Utility.ToInt32( m_Arguments[index] );
		}

		/// <summary>
		/// The argument, empty if it is missing.
		/// </summary>
		public string GetString( int index )
		{
			if ( index < 0 || index >= m_Arguments.Length )
				return String.Empty;

			return m_Arguments[index];
		}

		public CommandEventArgs( Mobile mobile, string command, string argString, string[] arguments )
		{
			m_Mobile = mobile;
			m_Command = command;
			m_ArgString = argString;
			m_Arguments = arguments;
		}
	}

	public class UsageAttribute : Attribute
	{
		private string m_Usage;

		public string Usage{ get{ return m_Usage; } }

		public UsageAttribute( string usage )
		{
			m_Usage = usage;
		}
	}

	public class DescriptionAttribute : Attribute
	{
		private string m_Description;

		public string Description{ get{ return m_Description; } }

		public DescriptionAttribute( string description )
		{
			m_Description = description;
		}
	}
}
