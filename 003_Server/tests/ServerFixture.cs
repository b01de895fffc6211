using System;
using System.IO;
using System.Net;
using Server.Network;
using Xunit;

namespace Server.Tests
{
	/// <summary>
	/// The server's real start (every Configure, the world, every Initialize), once for all tests
	/// of the "Server" collection, with console clients on it and the database rows a test needs.
	/// </summary>
	public class ServerFixture
	{
		public ServerFixture()
		{
			string dir = Path.Combine( Path.GetTempPath(), "server-tests-" + Guid.NewGuid().ToString( "N" ) );
			Directory.CreateDirectory( dir );
			Environment.CurrentDirectory = dir;
			// the folders the shard writes into, as run.sh makes them (paths as the code writes them: MONO_IOMAP=all)
			Directory.CreateDirectory( "misc_output" );
			Directory.CreateDirectory( "e:/www/staff" );

			ScriptCompiler.Invoke( typeof( Core ).Assembly, "Configure" );
			World.Load();
			ScriptCompiler.Invoke( typeof( Core ).Assembly, "Initialize" );
		}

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
		public ConsoleClient NewClient()
		{
			++m_Clients;
			return new ConsoleClient( new StringReader( "" ), new Shown(), new IPAddress( new byte[]{ 127, 0, (byte)(m_Clients >> 8), (byte)m_Clients } ) );
		}

		/// <summary>
		/// A new character (see AddCharacter) played by a new client.
		/// </summary>
		public ConsoleClient Login( int id, string name, ME.PeopleID people, ulong accessFlags )
		{
			AddCharacter( id, "acct" + id, name, (int)people, accessFlags );
			ConsoleClient client = NewClient();
			Run( client, String.Format( "/login acct{0} geheim", id ) );
			return client;
		}

		/// <summary>
		/// The line that answers a target with the item or mobile of that serial.
		/// </summary>
		public static string Target( Serial serial )
		{
			return "/target 0x" + serial.Value.ToString( "X" );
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

		/// <summary>
		/// An account (password "geheim") with one character of that people on this server type;
		/// the rows of earlier runs with the same ids are replaced.
		/// </summary>
		public void AddCharacter( int id, string account, string name, int volk, ulong accessFlags )
		{
			ME.Database.Database.ExecuteNonQuery( "DELETE FROM accounts WHERE accountID={0} OR name='{1}'", id, account );
			ME.Database.Database.ExecuteNonQuery( "DELETE FROM chars WHERE charid={0}", id );
			ME.Database.Database.ExecuteNonQuery( "INSERT INTO accounts SET accountID={0}, name='{1}', password='{2}', gs_AccessLevel='Player', gs_TotalGameTime=0, gs_OTWeek=0, gs_BadLogins=0, gs_Block=0", id, account, Accounting.Account.HashPassword( "geheim" ) );
			ME.Database.Database.ExecuteNonQuery( "INSERT INTO chars SET charid={0}, serial=0, name='{1}', titel='', accountid={0}, aktiviert=1, testserver={2}, block=0, accesslevel='Player', chartype='Player', volk={3}, geschlecht='m', rp_alter=40, hautfarbe=1002, profession_1=1, professionsstufe_1=1, letzter_ausbildungszeitpunkt=NOW(), level=1, leben=3, dyn_profil='', fix_profil='', klugheit=50, intuition=50, fingerfertigkeit=50, gewandtheit=50, konstitution=50, koerperkraft=50, accessflags={4}, bodyid=400", id, name, (int)ME.Config.ServerType, volk, accessFlags );
			Accounting.Accounts.Unload( account );
		}
	}

	[CollectionDefinition( "Server" )]
	public class ServerCollection : ICollectionFixture<ServerFixture>
	{
	}
}
