/*
 * Keeps a static block list of exact IP addresses and text patterns, read once from firewall.cfg
 * in the working directory and rewritten in full after every change. IsBlocked checks an address
 * against both kinds of entry.
 */
using System;
using System.IO;
using System.Net;
using System.Collections;
using Server;

namespace Server
{
	public class Firewall
	{
		private static ArrayList m_Blocked;

		static Firewall()
		{
			m_Blocked = new ArrayList();

			string path = "firewall.cfg";

			if ( File.Exists( path ) )
			{
				using ( StreamReader ip = new StreamReader( path ) )
				{
					string line;

					while ( (line = ip.ReadLine()) != null )
					{
						line = line.Trim();

						if ( line.Length == 0 )
							continue;

						object toAdd;

						// Lines that do not parse as an address are kept as strings and are later
						// matched as patterns by Utility.IPMatch.
						try{ toAdd = IPAddress.Parse( line ); }
						catch{ toAdd = line; }

						m_Blocked.Add( toAdd );
					}
				}
			}
		}
        public static ArrayList List
        {
            get { return m_Blocked; }
        }
		public static void RemoveAt( int index )
		{
			m_Blocked.RemoveAt( index );
			Save();
		}

		public static void Remove( string pattern )
		{
			m_Blocked.Remove( pattern );
			Save();
		}

		public static void Remove( IPAddress ip )
		{
			m_Blocked.Remove( ip );
			Save();
		}

		/// <summary>
		/// Accepts only an IPAddress or a string; this overload is chosen only when the argument's
		/// static type is object. Duplicates are skipped, but the file is saved either way.
		/// </summary>
		public static void Add( object obj )
		{
			if ( !(obj is IPAddress) && !(obj is string) )
				return;

			if ( !m_Blocked.Contains( obj ) )
				m_Blocked.Add( obj );

			Save();
		}

		public static void Add( string pattern )
		{
			if ( !m_Blocked.Contains( pattern ) )
				m_Blocked.Add( pattern );

			Save();
		}

		public static void Add( IPAddress ip )
		{
			if ( !m_Blocked.Contains( ip ) )
				m_Blocked.Add( ip );

			Save();
		}

		/// <summary>
		/// Writes each entry on its own line through ToString, so reloading the file gives back the
		/// same kinds of entry.
		/// </summary>
		public static void Save()
		{
			string path = "firewall.cfg";
			
			using ( StreamWriter op = new StreamWriter( path ) )
			{
				for ( int i = 0; i < m_Blocked.Count; ++i )
				{
					op.WriteLine( m_Blocked[i] );
				}
			}
		}

		/// <summary>
		/// Stops at the first match. IPAddress entries match by equality, and string entries match
		/// through Utility.IPMatch.
		/// </summary>
		public static bool IsBlocked( IPAddress ip )
		{
			bool contains = false;

			for ( int i = 0; !contains && i < m_Blocked.Count; ++i )
			{
				if ( m_Blocked[i] is IPAddress )
					contains = ip.Equals( m_Blocked[i] );
				else if ( m_Blocked[i] is string )
					contains = Utility.IPMatch( (string)m_Blocked[i], ip );
			}

			return contains;
		}
	}
}
