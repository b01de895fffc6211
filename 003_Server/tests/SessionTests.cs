using System;
using System.Net;
using System.Threading;
using Server.ME;
using Server.ME.Network;
using Server.Network;
using Xunit;

namespace Server.Tests
{
	/// <summary>
	/// Sessions around the characters: staff notices, the crash log, the address bans.
	/// </summary>
	[Collection( "Server" )]
	public class SessionTests
	{
		private ServerFixture m_Server;

		public SessionTests( ServerFixture server )
		{
			m_Server = server;
		}

		private ConsoleClient Login( int id, string name, string accessLevel )
		{
			m_Server.AddCharacter( id, "acct" + id, name, (int)PeopleID.Mensch, 0 );
			ME.Database.Database.ExecuteNonQuery( "UPDATE accounts SET gs_AccessLevel='{1}' WHERE accountID={0}", id, accessLevel );
			ME.Database.Database.ExecuteNonQuery( "UPDATE chars SET accesslevel='{1}' WHERE charid={0}", id, accessLevel );
			ConsoleClient client = m_Server.NewClient();
			ServerFixture.Run( client, String.Format( "/login acct{0} geheim", id ) );
			return client;
		}

		[Fact]
		public void StaffIsToldWhoLogsInAndOut()
		{
			ConsoleClient staff = Login( 9185, "Pfoertner", "Counselor" );
			ConsoleClient player = Login( 9186, "Gast", "Player" );
			player.State.Dispose();

			string shown = staff.State.Output.ToString();
			Assert.Contains( "[message] Gast (Player) hat sich eingeloggt", shown );
			Assert.Contains( "[message] Gast (Player) hat sich ausgeloggt", shown );
			Assert.DoesNotContain( "Pfoertner (Counselor) hat sich", player.State.Output.ToString() );
		}

		[Fact]
		public void CrashIsWrittenToTheLog()
		{
			string text = "Absturz " + Guid.NewGuid().ToString( "N" );

			EventSink.InvokeCrashed( new CrashedEventArgs( new InvalidOperationException( text ) ) );

			for ( int i = 0; i < 100 && ME.Database.Database.IsEmptyResult( ME.Database.Database.ExecuteQuery( "SELECT typ FROM logdb.me_logs WHERE meldung LIKE '%{0}%'", text ) ); i++ )
				Thread.Sleep( 100 );
			Assert.Equal( (int)ME.Logging.ErrorLogType.Crash, ME.Database.Database.ExecuteQuery( "SELECT typ FROM logdb.me_logs WHERE meldung LIKE '%{0}%'", text )[0][0] );
		}

		[Fact]
		public void BannedAddressesAreRefused()
		{
			MACAddress mac = new MACAddress( 0x0A1B2C3D4E5FL );
			MACAddressFirewall.Instance.Del( mac );
			MACAddressFirewall.Instance.Add( mac );
			Assert.False( MACAddressFirewall.Instance.Check( mac ) );
			MACAddressFirewall.Instance.Del( mac );
			Assert.True( MACAddressFirewall.Instance.Check( mac ) );

			Firewall.Add( "10.77.*.*" );
			Assert.True( Firewall.IsBlocked( IPAddress.Parse( "10.77.1.2" ) ) );
			Assert.False( Firewall.IsBlocked( IPAddress.Parse( "10.78.1.2" ) ) );
			Firewall.Remove( "10.77.*.*" );
		}
	}
}
