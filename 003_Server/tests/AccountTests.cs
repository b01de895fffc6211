/*
 * Runs the server from outside and inside. RunServer starts it as its own process in a folder with
 * scripted console lines and returns its output, while the other tests log in ConsoleClient
 * instances in this process. Sql, Value and Rows set database rows up and read them back,
 * including the log table in logdb. The "Server" collection keeps these tests from running in
 * parallel, which matters because several change static state and restore it in finally blocks.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using Server.Accounting;
using Server.Misc;
using Server.ME;
using Server.ME.Database;
using Server.ME.Logging;
using Server.Network;
using Xunit;
using static Server.Tests.ServerFixture;

namespace Server.Tests
{
	/// <summary>
	/// The server's start as a process, the database behind it, accounts and their logins and logouts.
	/// </summary>
	[Collection( "Server" )]
	public class AccountTests
	{
		[Fact]
		public void ServerStartsPlaysRefusesAndLoadsTheSavedItemsOnTheNextStart()
		{
			AddCharacter( 10001, "acct10001", "Wanderer", (int)PeopleID.Mensch, 0 );
			// Each row is deleted before it is inserted, so a rerun starts from the same state.
			// The startitems row gives the new character one Wanderstab.
			Sql( "DELETE FROM herstellung WHERE her_herstellungsid=10001" );
			Sql( "INSERT INTO herstellung SET her_herstellungsid=10001, ist_endprodukt=0, ist_werkzeug=0, bildid_1=5112, name='Wanderstab', beschreibung='', geschlecht='m', geldwert=0, freigeschalten=1" );
			Sql( "DELETE FROM startitems WHERE charid=10001" );
			Sql( "INSERT INTO startitems SET charid=10001, herstellungsid=10001, farbe=0, anzahl=1, equipped=0" );
			string dir = NewFolder( "server-run" );

			// The first run tries a wrong password, then the right one. The same folder is reused
			// below, so the later runs find the world this run saved.
			string first = RunServer( dir, null, "/login acct10001 falsch", "/login acct10001 geheim", "[Version", "[Zeit", "[Zeit Gondor", "[Zeit ?", "[Bank", "/quit" );
			// A range from 0 up to the rejection's index proves that the version line is printed
			// and comes before the first refused login.
			Assert.InRange( first.IndexOf( "\nServer-Version: 0.4.5-1-devel\n" ), 0, first.IndexOf( "[login] rejected: BadPass" ) );
			Assert.Contains( "[play] ", first );
			// The answers must come in order: the version, a date and time, the Gondor date with a
			// year starting with 3, the syntax help for "?", and Bank as an unknown command.
			Assert.Matches( @"\[message\] Server-Version: 0\.4\.5-1-devel\n\[message\] \w+, \d+\. \w+ \d+ \w\.Z\. - [\d:]+\n\[message\] \w+, \d+\. \w+ 3\d\d\d D\.Z\. - [\d:]+\n\[message\] Syntax: Zeit <.*>\n\[message\] Unbekannter Befehl: Bank\n", first );

			// The world is loaded from the first run's save, so /look finds the Wanderstab and no
			// character is created again.
			string second = RunServer( dir, null, "/login acct10001 geheim", "/look", "/quit" );
			Assert.Contains( "World: loaded", second );
			Assert.Matches( @"\[look\] 0x\w+ Wanderstab Item ", second );
			Assert.DoesNotContain( "Create Char", second );

			File.WriteAllText( Path.Combine( dir, "firewall.cfg" ), "127.0.0.*\n" );
			string blocked = RunServer( dir, null, "/login acct10001 geheim", "/quit" );
			Assert.Contains( "[firewall] 127.0.0.1 blocked", blocked );
			Assert.DoesNotContain( "[play]", blocked );
		}

		[Fact]
		public void LoginsAreCheckedCachedAndLoggedAndWrongPasswordsAreToldAtTheNextLogin()
		{
			AddCharacter( 10002, "acct10002", "Gerda", (int)PeopleID.Mensch, 0 );
			// Old rows are cleared so that the [0][0] reads below see this run's rows.
			Sql( "DELETE FROM logdb.me_logs WHERE accountid=10002 OR meldung IN ('nobody10002', '10.0.2.2')" );
			Sql( "UPDATE accounts SET password=MD5('mellon') WHERE accountID=10002" );
			// With its only character deactivated, the account is refused as NoChars.
			Sql( "UPDATE chars SET aktiviert=0 WHERE charid=10002" );
			ConsoleClient client = NewClient();

			Assert.Contains( "rejected: NoChars", ServerFixture.Run( client, "/login acct10002 mellon" ) );
			Sql( "UPDATE chars SET aktiviert=1 WHERE charid=10002" );
			Assert.Contains( "rejected: Invalid", ServerFixture.Run( client, "/login nobody10002 geheim" ) );
			Assert.Contains( "rejected: BadPass", ServerFixture.Run( client, "/login acct10002 geheim" ) );
			// After one wrong password, the next good login reports a count of 1 and resets
			// gs_BadLogins to 0.
			Assert.Matches( @"\[packet 0x8C\] 11 bytes: 7F 00 00 01 0A 21 FF FF FF FF\n(.*\n)*\[message\] Login-Versuche mit falschen Passwort seit letztem Login\([^)]+\): 1\n", ServerFixture.Run( client, "/login acct10002 mellon" ) );
			Assert.Equal( (byte)0, Value( "SELECT gs_BadLogins FROM accounts WHERE accountID=10002" ) );
			Assert.Same( Accounts.Table["acct10002"], client.State.Account );
			Assert.Same( client.State.Mobile, client.State.Account[0] );

			// Disposing the NetState logs out and removes the account from Accounts.Table.
			client.State.Dispose();
			Assert.False( Accounts.Table.ContainsKey( "acct10002" ) );
			Assert.Equal( 2, Rows( "SELECT typ FROM logdb.me_logs WHERE meldung='nobody10002'" )[0][0] );
			Rows( "SELECT typ FROM logdb.me_logs WHERE accountid=10002 AND typ=6" );
			Assert.Equal( "0 3 5 6", String.Join( " ", Array.ConvertAll( Database.ExecuteQuery( "SELECT typ FROM logdb.me_logs WHERE accountid=10002 AND charid IS NULL ORDER BY typ" ), r => r[0].ToString() ) ) );

			// A blocked account is refused even with the right password and logged as typ 4.
			Sql( "UPDATE accounts SET gs_Block=1 WHERE accountID=10002" );
			Assert.Contains( "rejected: Blocked", ServerFixture.Run( NewClient(), "/login acct10002 mellon" ) );
			Assert.Equal( 4, Rows( "SELECT typ FROM logdb.me_logs WHERE accountid=10002 AND typ=4" )[0][0] );
		}

		[Fact]
		public void MoreThanTenClientsFromOneAddressAreRefusedByTheSocketsOrAtLogin()
		{
			AddCharacter( 10004, "acct10004", "Zehnte", (int)PeopleID.Mensch, 0 );
			// Ten open states from one address fill the limit, so the eleventh client is closed at
			// once.
			IPAddress address = IPAddress.Parse( "10.0.2.2" );
			NetState[] others = new NetState[10];
			for ( int i = 0; i < others.Length; i++ )
				others[i] = new NetState( TextWriter.Null ) { Address = address };

			ConsoleClient client = new ConsoleClient( new StringReader( "" ), new StringWriter(), address );
			Assert.Contains( "[iplimit] 10.0.2.2 has too many connections", client.State.Output.ToString() );
			Assert.False( client.State.Running );

			// With SocketBlock off, the limit is applied at login as InUse. Once one state is
			// disposed and Timer.Slice runs, the login passes.
			IPLimiter.SocketBlock = false;
			try
			{
				Assert.Contains( "rejected: InUse", ServerFixture.Run( client, "/login acct10004 geheim" ) );
				others[0].Dispose();
				Timer.Slice();
				Assert.Contains( "[play]", ServerFixture.Run( client, "/login acct10004 geheim" ) );
			}
			finally
			{
				IPLimiter.SocketBlock = true;
				foreach ( NetState ns in others )
					ns.Dispose();
			}

			Assert.Equal( 1, Rows( "SELECT typ FROM logdb.me_logs WHERE meldung='10.0.2.2'" )[0][0] );
		}

		[Fact]
		public void PlayTimeIsSavedOnTheLiveServerAndTheWeekOnTheBuildingServer()
		{
			// The stopwatch starts before login, so it bounds the stored seconds from above. The
			// 1.1 s sleep ensures at least one whole second.
			System.Diagnostics.Stopwatch session = System.Diagnostics.Stopwatch.StartNew();
			ConsoleClient client = Login( 10003, "Stundenglas" );
			Thread.Sleep( 1100 );
			client.State.Dispose();
			// the session counted once: a second counting would store at least 2 s
			Assert.InRange( (long)Value( "SELECT gs_TotalGameTime FROM accounts WHERE accountID=10003" ), 1, (long)session.Elapsed.TotalSeconds );
			Assert.Equal( 0u, Value( "SELECT gs_OTWeek FROM accounts WHERE accountID=10003" ) );

			ServerFixture.Run( client, "/login acct10003 geheim" );
			Thread.Sleep( 1100 );
			// Ending the session on the Bau server adds to gs_OTWeek.
			Config.ServerType = ServerType.Bau;
			try
			{
				client.State.Dispose();
			}
			finally
			{
				Config.ServerType = ServerType.OT;
			}
			Assert.True( (uint)Value( "SELECT gs_OTWeek FROM accounts WHERE accountID=10003" ) >= 1 );
		}

		[Fact]
		public void LostDatabaseDropsTheClientsSavesTheWorldAndTheWatchdogWaitsForIt()
		{
			ConsoleClient client = Login( 10005, "Zeuge" );
			// Reflection points the private connection string at port 1, where no database
			// answers. The save file is deleted first, so its later existence proves a save
			// happened.
			FieldInfo connection = typeof( Database ).GetField( "m_ConnectionString", BindingFlags.NonPublic | BindingFlags.Static );
			string reachable = (string)connection.GetValue( null );
			File.Delete( World.SavePath );

			connection.SetValue( null, reachable.Replace( "server=localhost", "server=localhost;Port=1" ) );
			try
			{
				Assert.Null( Database.ExecuteQuery( "SELECT 1" ) );
				Assert.False( Database.Alive );
				Timer.Slice();
				Assert.True( DatabaseAliveThread.Active );
				Assert.Contains( "rejected: DatabaseDown", ServerFixture.Run( NewClient(), "/login acct10005 geheim" ) );
			}
			finally
			{
				connection.SetValue( null, reachable );
			}

			Assert.Contains( "[message] Datenbank-Server nicht erreichbar. Alle Clients werden disconnected", client.State.Output.ToString() );
			Assert.False( client.State.Running );
			Assert.True( File.Exists( World.SavePath ) );

			// the watchdog tries every 3 s; it finds the database marked alive again (else it would end the process)
			Database.Alive = true;
			Thread.Sleep( 3100 );
			Timer.Slice();
			Assert.False( DatabaseAliveThread.Active );
		}

		[Fact]
		public void WorldSaveAndErrorsAreLogged()
		{
			string marker = "Fehlerprobe" + Guid.NewGuid().ToString( "N" );
			int saves = Convert.ToInt32( Value( "SELECT COUNT(*) FROM logdb.me_logs WHERE service='server' AND typ=0 AND accountid IS NULL AND meldung IS NULL" ) );

			World.Save();
			Sql( "SELECT nichts FROM {0}", marker );

			// HAVING returns a row only if the count of save rows has grown past the earlier
			// count.
			Assert.NotNull( Rows( "SELECT COUNT(*) FROM logdb.me_logs WHERE service='server' AND typ=0 AND accountid IS NULL AND meldung IS NULL HAVING COUNT(*)>{0}", saves ) );
			Assert.Equal( (int)ErrorLogType.SQLQuery, Rows( "SELECT typ FROM logdb.me_logs WHERE meldung LIKE '%{0}%'", marker )[0][0] );

			// a backslash in the text is written as it is
			string folder = "Ordner" + Guid.NewGuid().ToString( "N" );
			OtherLog.Log( OtherLogType.Debug, folder + "\\" );
			// The text is polled until it appears, because the log row can be written after Log
			// returns.
			WaitUntil( () => Value( "SELECT meldung FROM logdb.me_logs WHERE meldung LIKE '{0}%'", folder ) != null );
			Assert.Equal( folder + "\\", Value( "SELECT meldung FROM logdb.me_logs WHERE meldung LIKE '{0}%'", folder ) );
		}
	}
}
