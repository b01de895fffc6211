/*
 * Checks which engine commands each AccessFlag unlocks, mostly through RunsOnlyWith. That helper
 * logs in a character with the flags and runs each command. It then clears the flags in memory and
 * expects the same command to be refused as unknown. Deactivated commands must stay in
 * Commands.Entries while refusing even a TechAdmin. The last test starts Server.exe twice as
 * separate processes, once per server type, and compares what their consoles printed.
 */
using System;
using System.IO;
using Server.ME;
using Server.Network;
using Xunit;
using static Server.Tests.ServerFixture;

namespace Server.Tests
{
	/// <summary>
	/// The engine's commands that HandlerDefinition registers with the shard's AccessFlags, the
	/// Deactivated ones, and the blocks registered only on one server type (Server.exe &lt;type&gt;).
	/// </summary>
	[Collection( "Server" )]
	public class StockCommandTests
	{
		/// <summary>
		/// Each command runs (its handler answers without an error) for a character with these flags
		/// and is refused to one without flags.
		/// </summary>
		private void RunsOnlyWith( int id, AccessFlag flags, params string[] commands )
		{
			// The name is derived from the id, so each call gets its own character and account.
			ConsoleClient client = Login( id, "Stab" + id, flags );

			foreach ( string command in commands )
			{
				string shown = ServerFixture.Run( client, "[" + command );
				// A command counts as allowed when its output is not empty and contains neither
				// the unknown-command message nor an error line.
				Assert.DoesNotContain( "Unbekannter Befehl", shown );
				Assert.DoesNotContain( "[error]", shown );
				Assert.NotEmpty( shown );
				// Only the mobile's flags in memory are cleared; the chars row keeps the original
				// value.
				client.State.Mobile.AccessFlags = 0;
				// A refused command answers exactly like an unregistered one, naming the command.
				Assert.Contains( "[message] Unbekannter Befehl: " + command, ServerFixture.Run( client, "[" + command ) );
				// Restoring the flags before the next command keeps every command of the call
				// tested with the same rights.
				client.State.Mobile.AccessFlags = (ulong)flags;
			}
		}

		[Fact]
		public void EngineMovementRunsForStaffAndWhereForEveryone()
		{
			RunsOnlyWith( 11101, AccessFlag.AccessibleForTechGM, "Go" );
			RunsOnlyWith( 11102, AccessFlag.SupportCounsiI, "Move", "NudgeSelfDown", "NudgeSelfUp" );
			RunsOnlyWith( 11103, AccessFlag.AccessibleForEGM, "GetFollowers" );

			ConsoleClient player = Login( 11104, "Wanderer" );
			// Where needs no flags; the expected text is built from the player's own coordinates,
			// so it holds wherever the login places him.
			Assert.Contains( String.Format( "[message] Ihr seid bei {0} {1} {2} in Mittelerde.", player.State.Mobile.X, player.State.Mobile.Y, player.State.Mobile.Z ), ServerFixture.Run( player, "[Where" ) );
		}

		[Fact]
		public void EngineMessagesReachTheirReadersAndWhoListsTheOnline()
		{
			ConsoleClient staff = Login( 11105, "Sprecher", AccessFlag.SupportCounsiI | AccessFlag.AccessibleForGM );
			ConsoleClient player = Login( 11106, "Hoerer" );
			// The access level is raised only in memory; the database rows that Login wrote still
			// say Player.
			staff.State.Mobile.AccessLevel = AccessLevel.Counselor;

			ServerFixture.Run( staff, "[SMsg Teamtreffen", "[S Jetzt", "[BCast Neustart" );

			Assert.Contains( "[message] [Sprecher] Teamtreffen", staff.State.Output.ToString() );
			Assert.Contains( "[message] [Sprecher] Jetzt", staff.State.Output.ToString() );
			// SMsg and S reach the staff only, while BCast reaches the player too.
			Assert.DoesNotContain( "Teamtreffen", player.State.Output.ToString() );
			Assert.Contains( "[message] Nachricht von Sprecher: Neustart", player.State.Output.ToString() );
			Assert.Contains( "[message] Hallo", ServerFixture.Run( player, "[Echo Hallo" ) );
			Assert.Contains( "Hoerer (Player)", ServerFixture.Run( staff, "[Who" ) );
			// Who answers the staff but is refused to a player without flags.
			Assert.Contains( "Unbekannter Befehl: Who", ServerFixture.Run( player, "[Who" ) );
			RunsOnlyWith( 11107, AccessFlag.SupportCounsiI, "ListenToParty" );
		}

		[Fact]
		public void EngineCharacterCommandsRunWithTheirFlags()
		{
			RunsOnlyWith( 11108, AccessFlag.SupportCounsiI, "Props", "Stats", "ViewEquip", "DropHolding", "GetSkill", "ValidateName" );
			RunsOnlyWith( 11109, AccessFlag.AccessibleForDEV, "SetSkill", "SetAllSkills" );
			RunsOnlyWith( 11110, AccessFlag.QuestGM, "Animate", "Client" );
		}

		[Fact]
		public void EngineVisibilityLightAndSoundRunWithTheirFlags()
		{
			RunsOnlyWith( 11111, AccessFlag.SupportCounsiI, "Vis", "VisList", "VisClear", "Light", "Sound" );

			ConsoleClient dev = Login( 11112, "Lichtmeister", AccessFlag.AccessibleForDEV );
			// With a value, GlobalLight sends packet 0x4F; without one, the light follows the time
			// of day again.
			Assert.Contains( "[packet 0x4F] 2 bytes: global light 5", ServerFixture.Run( dev, "[GlobalLight 5" ) );
			Assert.Contains( "folgt wieder der Tageszeit", ServerFixture.Run( dev, "[GlobalLight" ) );
		}

		[Fact]
		public void EngineWorldBuildingRunsWithTheirFlags()
		{
			RunsOnlyWith( 11113, AccessFlag.AccessibleForAdmin, "Freeze", "FreezeSingle", "FreezeTestOnlyNoFreeze", "ForceFreeze", "Unfreeze" );
			RunsOnlyWith( 11114, AccessFlag.AccessibleForTechGM, "Tile", "TileRXYZ", "TileXYZ", "TileZ", "Wipe", "WipeItems", "WipeNPCs", "WipeMultis", "Dupe", "DupeInBag", "Link", "ChainLink" );
			RunsOnlyWith( 11115, AccessFlag.SupportCounsiI, "FreezeMap", "FreezeWorld", "UnfreezeMap", "UnfreezeWorld", "Flip", "Batch" );
		}

		[Fact]
		public void EngineAdministrationRunsWithTheirFlags()
		{
			RunsOnlyWith( 11116, AccessFlag.AccessibleForTechAdmin, "SetSaves", "FindByName", "DumpTimers", "CountObjects", "ProfileWorld", "TraceInternal", "PacketProfiles", "TimerProfiles", "SetProfiles", "DocGen" );
			RunsOnlyWith( 11117, AccessFlag.AccessibleForAdmin, "Admin", "ClearFacet", "ExportWSC" );
			RunsOnlyWith( 11118, AccessFlag.AccessibleForDEV, "Restart" );

			ConsoleClient dev = Login( 11119, "Archivar", AccessFlag.AccessibleForDEV );
			// The path is relative to the fixture's temporary working folder; deleting the file
			// first makes the Exists check prove that this save wrote it.
			File.Delete( "Saves/World.bin" );
			Assert.Contains( "Die Welt wurde gespeichert", ServerFixture.Run( dev, "[Save" ) );
			Assert.True( File.Exists( "Saves/World.bin" ) );
		}

		[Fact]
		public void DeactivatedCommandsStayRegisteredAndRefuseEveryone()
		{
			ConsoleClient client = Login( 11120, "Allmacht", AccessFlag.TechAdmin );
			string[] deactivated = { "AddDeathGate", "AddDeathItem", "AddMenu", "ConvertPlayers", "FixTimer", "FolgenStop", "Path", "ShaveBeard", "ShaveHair", "StartItemFixer", "TownCriers", "WayPointSeq" };

			foreach ( string command in deactivated )
			{
				// The entries stay registered but carry the Deactivated flag, so even a TechAdmin
				// gets the unknown-command answer.
				Assert.Equal( AccessFlag.Deactivated, ((CommandEntry)Server.Commands.Entries[command]).AccessFlag );
				Assert.Contains( "Unbekannter Befehl: " + command, ServerFixture.Run( client, "[" + command ) );
			}
		}

		[Fact]
		public void BauAndTestCommandsAreRegisteredOnlyOnTheirServerType()
		{
			AddCharacter( 11121, "acct11121", "Baumeister", (int)PeopleID.Mensch, (ulong)AccessFlag.AccessibleForDEV );
			AddCharacter( 11122, "acct11122", "Tester", (int)PeopleID.Mensch, 0 );
			// testserver becomes charid minus 11120: 1 for 11121, who logs in on the Bau server,
			// and 2 for 11122, who logs in on the Test server.
			Sql( "UPDATE chars SET testserver=charid-11120 WHERE charid IN (11121,11122)" );
			// Removing the spawn row at 3350,3351 makes the later region_id check see only the row
			// set by this run.
			Sql( "DELETE FROM regionen_spawnpunkte WHERE x=3350 AND y=3351" );

			// Each server runs in its own new folder, reads the lines as console input and ends at
			// /quit; RunServer returns everything it printed.
			string bau = RunServer( NewFolder( "server-Bau" ), "Bau", "/login acct11121 geheim", "[OnlineTime", "[ResetOTs", "[AccessLevel", "/quit" );
			string test = RunServer( NewFolder( "server-Test" ), "Test", "/login acct11122 geheim", "[AccessLevel GameMaster", "[Sprache Quenya", "[SpawnPunkt 2", "/target 3350 3351 0", "[OnlineTime", "/quit" );

			Assert.Contains( "[message] 00:00:00", bau );
			Assert.DoesNotContain( "Unbekannter Befehl: ResetOTs", bau );
			// On Bau, OnlineTime and ResetOTs are registered but AccessLevel is not; on Test,
			// AccessLevel runs and OnlineTime is unknown.
			Assert.Contains( "Unbekannter Befehl: AccessLevel", bau );
			Assert.Contains( "[message] AccessLevel: GameMaster", test );
			Assert.Contains( "[message] Ihr habt Quenya gelernt", test );
			Assert.Contains( "[message] Spawnpunkt gesetzt", test );
			Assert.Contains( "Unbekannter Befehl: OnlineTime", test );
			// [SpawnPunkt 2 with the target 3350 3351 0 stores region 2 for that point.
			Assert.Equal( 2, Value( "SELECT region_id FROM regionen_spawnpunkte WHERE x=3350 AND y=3351" ) );
		}
	}
}
