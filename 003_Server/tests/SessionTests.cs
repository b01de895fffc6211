/*
 * Checks three session services of the shard on the fixture's running server. Staff are told when
 * characters log in and out, the crash handler writes a row to the log database, and the MAC and
 * IP address bans are kept by the two firewalls.
 */
using System;
using System.Net;
using Server.ME;
using Server.ME.Network;
using Server.Network;
using Xunit;
using static Server.Tests.ServerFixture;

namespace Server.Tests
{
	/// <summary>
	/// Sessions around the characters: staff notices, the crash log, the address bans.
	/// </summary>
	[Collection( "Server" )]
	public class SessionTests
	{
		[Fact]
		public void StaffIsToldWhoLogsInAndOut()
		{
			ConsoleClient staff = Login( 9185, "Pfoertner", level: "Counselor" );
			ConsoleClient player = Login( 9186, "Gast" );
			// Disposing the state ends the player's session, which produces the logout notice
			// asserted below.
			player.State.Dispose();

			string shown = staff.State.Output.ToString();
			Assert.Contains( "[message] Gast (Player) hat sich eingeloggt", shown );
			Assert.Contains( "[message] Gast (Player) hat sich ausgeloggt", shown );
			Assert.DoesNotContain( "Pfoertner (Counselor) hat sich", player.State.Output.ToString() );
		}

		[Fact]
		public void CrashIsWrittenToTheLog()
		{
			// A fresh GUID makes the crash text unique, so the LIKE query cannot match rows left
			// by earlier runs.
			string text = "Absturz " + Guid.NewGuid().ToString( "N" );

			EventSink.InvokeCrashed( new CrashedEventArgs( new InvalidOperationException( text ) ) );

			Assert.Equal( (int)ME.Logging.ErrorLogType.Crash, Rows( "SELECT typ FROM logdb.me_logs WHERE meldung LIKE '%{0}%'", text )[0][0] );
		}

		[Fact]
		public void BannedAddressesAreRefused()
		{
			MACAddress mac = new MACAddress( 0x0A1B2C3D4E5FL );
			// Removing first means a ban left over from an aborted run does not change the outcome
			// of Add.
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
