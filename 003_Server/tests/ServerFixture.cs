using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Server.ME;
using Server.ME.Mobiles;
using Server.Mobiles;
using Server.Network;
using Xunit;

namespace Server.Tests
{
	/// <summary>
	/// The server's real start (every Configure, the world, every Initialize), once for all tests
	/// of the "Server" collection, and what the tests share on it (through "using static"): console
	/// clients and logins, the database rows, serials and the waiting for the timers.
	/// </summary>
	public class ServerFixture
	{
		public ServerFixture()
		{
			Environment.CurrentDirectory = NewFolder( "server-tests" );
			// the folders the shard writes into, as run.sh makes them (paths as the code writes them: MONO_IOMAP=all)
			Directory.CreateDirectory( "misc_output" );
			Directory.CreateDirectory( "e:/www/staff" );

			ScriptCompiler.Invoke( typeof( Core ).Assembly, "Configure" );
			World.Load();
			ScriptCompiler.Invoke( typeof( Core ).Assembly, "Initialize" );
		}

		#region Clients and characters
		private static int m_Clients;

		/// <summary>
		/// What a client is shown. The shard prints to it from the threads of its database callbacks too, under a lock
		/// on it (NetState.Print), so it is read under that lock.
		/// </summary>
		private class Shown : StringWriter
		{
			public override string ToString()
			{
				lock ( this )
					return base.ToString();
			}
		}

		/// <summary>
		/// A client that is shown its output in Output, connected from an address of its own (127.0.x.y).
		/// </summary>
		public static ConsoleClient NewClient()
		{
			++m_Clients;
			return new ConsoleClient( new StringReader( "" ), new Shown(), new IPAddress( new byte[]{ 127, 0, (byte)(m_Clients >> 8), (byte)m_Clients } ) );
		}

		/// <summary>
		/// A new character (see AddCharacter) played by a new client: with these command flags, of that people, of that
		/// access level (its account's too); the SQL on its chars row ("{0}" is its id) runs before.
		/// </summary>
		public static ConsoleClient Login( int id, string name, AccessFlag flags = AccessFlag.None, PeopleID people = PeopleID.Mensch, string level = "Player", string charsUpdate = null )
		{
			AddCharacter( id, "acct" + id, name, (int)people, (ulong)flags );
			Sql( "UPDATE accounts SET gs_AccessLevel='{1}' WHERE accountID={0}", id, level );
			Sql( "UPDATE chars SET accesslevel='{1}' WHERE charid={0}", id, level );
			if ( charsUpdate != null )
				Sql( "UPDATE chars SET " + charsUpdate + " WHERE charid={0}", id );
			ConsoleClient client = NewClient();
			Run( client, String.Format( "/login acct{0} geheim", id ) );
			return client;
		}

		/// <summary>
		/// An account (password "geheim") with one character of that people on this server type;
		/// the rows of earlier runs with the same ids (its log too) are replaced.
		/// </summary>
		public static void AddCharacter( int id, string account, string name, int volk, ulong accessFlags )
		{
			Sql( "DELETE FROM accounts WHERE accountID={0} OR name='{1}'", id, account );
			Sql( "DELETE FROM chars WHERE charid={0}", id );
			Sql( "DELETE FROM logdb.me_logs WHERE charid={0}", id );
			Sql( "INSERT INTO accounts SET accountID={0}, name='{1}', password='{2}', gs_AccessLevel='Player', gs_TotalGameTime=0, gs_OTWeek=0, gs_BadLogins=0, gs_Block=0", id, account, Accounting.Account.HashPassword( "geheim" ) );
			Sql( "INSERT INTO chars SET charid={0}, serial=0, name='{1}', titel='', accountid={0}, aktiviert=1, testserver={2}, block=0, accesslevel='Player', chartype='Player', volk={3}, geschlecht='m', rp_alter=40, hautfarbe=1002, profession_1=1, professionsstufe_1=1, letzter_ausbildungszeitpunkt=NOW(), level=1, leben=3, dyn_profil='', fix_profil='', klugheit=50, intuition=50, fingerfertigkeit=50, gewandtheit=50, konstitution=50, koerperkraft=50, accessflags={4}, bodyid=400", id, name, (int)ME.Config.ServerType, volk, accessFlags );
			Accounting.Accounts.Unload( account );
		}

		/// <summary>
		/// Handles the lines in the client and returns what it was shown for them.
		/// </summary>
		public static string Run( ConsoleClient client, params string[] lines )
		{
			int start = client.State.Output.ToString().Length;

			foreach ( string line in lines )
				client.Handle( line );

			return client.State.Output.ToString().Substring( start );
		}
		#endregion

		#region Serials
		/// <summary>
		/// The serial as the client writes it (0x...).
		/// </summary>
		public static string Hex( IEntity e )
		{
			return String.Format( "0x{0:X}", e.Serial.Value );
		}

		/// <summary>
		/// The line that answers a target with the item or mobile of that serial.
		/// </summary>
		public static string Target( Serial serial )
		{
			return "/target 0x" + serial.Value.ToString( "X" );
		}

		public static string Target( IEntity e )
		{
			return Target( e.Serial );
		}

		/// <summary>
		/// The line that answers a target with the client's character.
		/// </summary>
		public static string Target( ConsoleClient client )
		{
			return Target( client.State.Mobile.Serial );
		}
		#endregion

		#region Database
		public static void Sql( string format, params object[] args )
		{
			ME.Database.Database.ExecuteNonQuery( format, args );
		}

		/// <summary>
		/// The first value of the query's first row, or null.
		/// </summary>
		public static object Value( string format, params object[] args )
		{
			object[][] rows = ME.Database.Database.ExecuteQuery( format, args );
			return ME.Database.Database.IsEmptyResult( rows ) ? null : rows[0][0];
		}

		/// <summary>
		/// The rows of the query, waiting up to 10 s for them (the log tables take INSERT DELAYED).
		/// </summary>
		public static object[][] Rows( string format, params object[] args )
		{
			object[][] rows = ME.Database.Database.ExecuteQuery( format, args );

			for ( int i = 0; i < 100 && ME.Database.Database.IsEmptyResult( rows ); i++ )
			{
				Thread.Sleep( 100 );
				rows = ME.Database.Database.ExecuteQuery( format, args );
			}

			return rows;
		}

		/// <summary>
		/// Whether the query finds a row (waiting for it as Rows does).
		/// </summary>
		public static bool Has( string format, params object[] args )
		{
			return !ME.Database.Database.IsEmptyResult( Rows( format, args ) );
		}
		#endregion

		#region Timers
		/// <summary>
		/// Runs the timers, as the main loop does every 10 ms, until done is true (at most about 30 s).
		/// </summary>
		public static void WaitUntil( Func<bool> done )
		{
			for ( int i = 0; i < 3000 && !done(); ++i )
			{
				Timer.Slice();
				Thread.Sleep( 10 );
			}
		}

		/// <summary>
		/// Runs the timers until the client was shown the text (after from); all it was shown.
		/// </summary>
		public static string WaitFor( ConsoleClient client, string text, int from = 0 )
		{
			WaitUntil( () => client.State.Output.ToString().IndexOf( text, from ) >= 0 );
			return client.State.Output.ToString();
		}

		/// <summary>
		/// Runs the lines, then the timers until the client was shown the text; returns what it was shown since.
		/// </summary>
		public static string RunUntil( ConsoleClient client, string text, params string[] lines )
		{
			int start = client.State.Output.ToString().Length;
			Run( client, lines );
			return WaitFor( client, text, start ).Substring( start );
		}
		#endregion

		#region World
		/// <summary>
		/// The item of that type lying on the map at p.
		/// </summary>
		public static T ItemAt<T>( Point3D p ) where T : Item
		{
			foreach ( Item item in World.Items.Values )
				if ( item is T && !item.Deleted && item.Parent == null && item.Location == p )
					return (T)item;
			return null;
		}

		/// <summary>
		/// An NPC type of that KI (a human of 40 to 50 hit points and stamina, doing 1 to 3 damage); other or further
		/// columns as "col=value, ..." in set.
		/// </summary>
		public static void AddNpcType( int id, int ki, string name, string set = null )
		{
			Sql( "DELETE FROM npc_type WHERE id={0}", id );
			Sql( "INSERT INTO npc_type SET id={0}, name_interface='{1}', freigeschalten=1, xp_klassen=1, kis_id={2}, name='{1}', bodyid=400, skill_rest=0, kann_schwimmen=0, lebensenergie_max=50, lebensenergie_min=40, ausdauer_max=50, ausdauer_min=40, geschwindigkeit_normal=400, geschwindigkeit_max=200, sichtweite=10, hoerweite=10, virtueller_ruestungswert=0, animation_hoehe=1, animation_breite=1, schaden_min=1, schaden_max=3, reitbar=0, delay_gehen=400, delay_rennen=200", id, name, ki );
			if ( set != null )
				Sql( "UPDATE npc_type SET {1} WHERE id={0}", id, set );
		}

		/// <summary>
		/// An NPC of that type beside the mobile.
		/// </summary>
		public static BaseNPC NpcAt( Mobile near, ushort type )
		{
			BaseNPC npc = new BaseNPC( type );
			npc.MoveToWorld( new Point3D( near.X + 1, near.Y, near.Z ), near.Map );
			return npc;
		}

		/// <summary>
		/// The coins of that type in the mobile's pack.
		/// </summary>
		public static int Coins( Mobile m, Type type )
		{
			int amount = 0;
			foreach ( Item coins in m.Backpack.FindItemsByType( type ) )
				amount += coins.Amount;
			return amount;
		}
		#endregion

		#region Server.exe
		/// <summary>
		/// A new empty folder below the temporary folder.
		/// </summary>
		public static string NewFolder( string name )
		{
			string dir = Path.Combine( Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString( "N" ) );
			Directory.CreateDirectory( dir );
			return dir;
		}

		/// <summary>
		/// Runs Server.exe (with that server type, or the default one) in that folder with the lines as its console
		/// input and returns what it printed.
		/// </summary>
		public static string RunServer( string dir, string serverType, params string[] lines )
		{
			Directory.CreateDirectory( Path.Combine( dir, "misc_output" ) );
			Directory.CreateDirectory( Path.Combine( dir, "e:/www/staff" ) );
			ProcessStartInfo info = new ProcessStartInfo( "mono", "\"" + Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "Server.exe" ) + "\" " + serverType );
			info.WorkingDirectory = dir;
			info.UseShellExecute = false;
			info.RedirectStandardInput = info.RedirectStandardOutput = true;
			info.StandardOutputEncoding = Encoding.UTF8;
			info.EnvironmentVariables["MONO_IOMAP"] = "all";

			using ( Process server = Process.Start( info ) )
			{
				server.StandardInput.Write( String.Join( "\n", lines ) + "\n" );
				server.StandardInput.Close();
				string output = server.StandardOutput.ReadToEnd();
				server.WaitForExit();
				return output;
			}
		}
		#endregion
	}

	[CollectionDefinition( "Server" )]
	public class ServerCollection : ICollectionFixture<ServerFixture>
	{
	}
}
