using System;
using System.Configuration;
using System.Text;
using MySql.Data.MySqlClient;

namespace ME.Stubs
{
	/// <summary>
	/// Stand-in for the shard's homepage, a web site outside this repository, on its side of the exchange
	/// with the server: the database both share. Written from what the server's code reads and writes there:
	/// the homepage queues commands in hp_commands (run by HPCommunicationThread), files calls of its own
	/// (call_type 'HP', read by the staff's call list) and shows the characters online and the server status
	/// (charsonline and serverstatus, written by HPCharUpdateThread and HPCommunicationThread).
	/// Usage: Homepage [-s database-server] [-t server-type] action ..., the actions being
	///   befehl command [int-parameter ...]   queues the command (e.g. worldsave, charupdate serial) to run now
	///   ruf charid text ...                  files a call of that character from the homepage
	///   online                               the characters online and the status values of the server type
	/// The database server is a setting (-s, else "Datenbankserver" in Homepage.exe.config: this machine);
	/// the server type is the number the server writes as testserver (0: OT).
	/// </summary>
	public class Homepage
	{
		public static void Main( string[] args )
		{
			Console.Write( Run( args ) );
		}

		/// <summary>
		/// Runs the action of the arguments and returns what the homepage shows for it.
		/// </summary>
		public static string Run( params string[] args )
		{
			string host = ConfigurationManager.AppSettings["Datenbankserver"];
			int serverType = 0, i = 0;

			for ( ; i + 1 < args.Length && args[i].StartsWith( "-" ); i += 2 )
			{
				if ( args[i] == "-s" )
					host = args[i + 1];
				else if ( args[i] == "-t" )
					serverType = Int32.Parse( args[i + 1] );
			}

			if ( i >= args.Length )
				return "Homepage [-s database-server] [-t server-type] befehl command [int ...] | ruf charid text | online\n";

			using ( MySqlConnection conn = new MySqlConnection( String.Format( "server={0};Uid=user;pwd=password;Database=server", host == null ? "localhost" : host ) ) )
			{
				conn.Open();

				switch ( args[i] )
				{
					case "befehl":
						return Befehl( conn, serverType, args, i + 1 );
					case "ruf":
						return Ruf( conn, args, i + 1 );
					case "online":
						return Online( conn, serverType );
					default:
						return "Unbekannte Aktion: " + args[i] + "\n";
				}
			}
		}

		private static string Befehl( MySqlConnection conn, int serverType, string[] args, int first )
		{
			MySqlCommand cmd = new MySqlCommand( "INSERT INTO hp_commands SET testserver=@server, ausfuehrungszeitpunkt=NOW(), befehl=@befehl", conn );

			cmd.Parameters.AddWithValue( "@server", serverType );
			cmd.Parameters.AddWithValue( "@befehl", args[first] );

			for ( int j = first + 1; j < args.Length && j - first - 1 < 5; ++j )
			{
				cmd.CommandText += String.Format( ", intparam_{0}=@i{0}", j - first - 1 );
				cmd.Parameters.AddWithValue( "@i" + ( j - first - 1 ), Int32.Parse( args[j] ) );
			}

			cmd.ExecuteNonQuery();
			return String.Format( "Befehl {0} eingetragen ({1})\n", args[first], cmd.LastInsertedId );
		}

		private static string Ruf( MySqlConnection conn, string[] args, int first )
		{
			MySqlCommand cmd = new MySqlCommand( "INSERT INTO calls SET charid=@charid, call_type='HP', call_time=NOW(), message=@text, status=1, visible=1", conn );

			cmd.Parameters.AddWithValue( "@charid", Int32.Parse( args[first] ) );
			cmd.Parameters.AddWithValue( "@text", String.Join( " ", args, first + 1, args.Length - first - 1 ) );
			cmd.ExecuteNonQuery();
			return String.Format( "Ruf {0} abgeschickt\n", cmd.LastInsertedId );
		}

		private static string Online( MySqlConnection conn, int serverType )
		{
			StringBuilder sb = new StringBuilder();
			MySqlCommand cmd = new MySqlCommand( "SELECT charid, charname, accountid, x, y, z, map, region_id FROM charsonline WHERE server=@server ORDER BY charid", conn );

			cmd.Parameters.AddWithValue( "@server", serverType );

			using ( MySqlDataReader r = cmd.ExecuteReader() )
			{
				while ( r.Read() )
					sb.AppendFormat( "online {0} {1} (Account {2}) {3} {4} {5} Karte {6} Region {7}\n", r[0], r[1], r[2], r[3], r[4], r[5], r[6], r[7] );
			}

			cmd = new MySqlCommand( "SELECT statusvariable, value FROM serverstatus WHERE server=@server ORDER BY statusvariable", conn );
			cmd.Parameters.AddWithValue( "@server", serverType );

			using ( MySqlDataReader r = cmd.ExecuteReader() )
			{
				while ( r.Read() )
					sb.AppendFormat( "status {0} = {1}\n", r[0], r[1] );
			}

			return sb.ToString();
		}
	}
}
