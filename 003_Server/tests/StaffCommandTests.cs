/*
 * Drives staff commands through console clients logged in by the fixture, where the staff
 * character's AccessFlags decide what it may do. Each test checks the command's effects on the
 * in-memory mobiles, the database rows and what each client was shown. Every test uses its own
 * character ids, so the fixture's AddCharacter replaces only that test's rows from earlier runs.
 * Commands that ask for a target are answered with the fixture's Target lines, which name the
 * player's serial.
 */
using System;
using Server.ME;
using Server.Mobiles;
using Server.Network;
using Xunit;
using static Server.Tests.ServerFixture;

namespace Server.Tests
{
	/// <summary>
	/// The typed commands of the staff: moving, holding and banning players, case notes, team
	/// chat, making others speak.
	/// </summary>
	[Collection( "Server" )]
	public class StaffCommandTests
	{
		[Fact]
		public void JailMovesThePlayerToTheCellAndReleaseBringsHimBack()
		{
			ConsoleClient staff = Login( 9141, "Wachmann", AccessFlag.EGM );
			ConsoleClient player = Login( 9142, "Lump", AccessFlag.None );
			PlayerMobile pm = player.State.Mobile;
			Point3D before = pm.Location;

			// The lines answer the command's requests in the order they are handled: the reason
			// prompt, the target, then a closing /cancel; reordering them would feed text to a
			// different request.
			ServerFixture.Run( staff, "[Jail 2", "/prompt Zu laut", Target( player ), "/cancel" );
			Assert.True( pm.Jailed );
			Assert.Equal( new Point3D( 5161, 208, 0 ), pm.Location );

			ServerFixture.Run( staff, "[Freilassen", Target( player ), "/cancel" );
			Assert.False( pm.Jailed );
			// Release must restore the location the player had before jailing, not just clear the
			// Jailed flag.
			Assert.Equal( before, pm.Location );
		}

		[Fact]
		public void ConferenceHoldsThePlayerInTheRoom()
		{
			ConsoleClient staff = Login( 9143, "Ratsherr", AccessFlag.EGM );
			ConsoleClient player = Login( 9144, "Zeuge", AccessFlag.None );

			ServerFixture.Run( staff, "[Besprechung 3", Target( player ), "/cancel" );

			Assert.True( player.State.Mobile.Catched );
			Assert.Equal( new Point3D( 5187, 236, 1 ), player.State.Mobile.Location );
		}

		[Fact]
		public void BanBlocksAccountAndCharactersAndDisconnects()
		{
			ConsoleClient staff = Login( 9145, "Richter", AccessFlag.SupportCounsiI );
			ConsoleClient player = Login( 9146, "Fiesling", AccessFlag.None );

			ServerFixture.Run( staff, "[Ban", Target( player ) );

			// Both values are compared as byte, so the columns must come back as that type for
			// Assert.Equal to pass.
			Assert.Equal( (byte)1, Value( "SELECT gs_Block FROM accounts WHERE accountID=9146" ) );
			Assert.Equal( (byte)1, Value( "SELECT block FROM chars WHERE charid=9146" ) );
			Assert.Contains( "[disconnected]", player.State.Output.ToString() );
		}

		[Fact]
		public void CaseNoteIsFiledForThePlayer()
		{
			ConsoleClient staff = Login( 9147, "Schreiber", AccessFlag.Admin );
			ConsoleClient player = Login( 9148, "Raufbold", AccessFlag.None );
			// Clearing earlier cases for this character makes row[0] the note filed by this run.
			Sql( "DELETE FROM cases WHERE charid=9148" );

			ServerFixture.Run( staff, "[AV Hat beleidigt", Target( player ) );

			object[][] row = ME.Database.Database.ExecuteQuery( "SELECT accountid, responsible, case_type, short_report FROM cases WHERE charid=9148" );
			// Account and responsible are compared as ushort; the account id equals the character
			// id (9148) because AddCharacter uses one id for both, and responsible is the staff's
			// id 9147.
			Assert.Equal( new object[]{ (ushort)9148, (ushort)9147, "IG", "Hat beleidigt" }, row[0] );
		}

		[Fact]
		public void TeleGoesToTheCharacterAndTeleXFetchesIt()
		{
			ConsoleClient staff = Login( 9149, "Bote", AccessFlag.Admin );
			ConsoleClient player = Login( 9150, "Wanderer", AccessFlag.None );
			// Moving the player away first makes Tele visibly change the staff's location.
			player.State.Mobile.MoveToWorld( new Point3D( 1400, 1500, 0 ), Map.Mittelerde );

			ServerFixture.Run( staff, "[Tele Wanderer" );
			Assert.Equal( new Point3D( 1400, 1500, 0 ), staff.State.Mobile.Location );

			ServerFixture.Run( staff, "[GoSelf 1410 1510 0", "[TeleX 9150" );
			// Staff stands at 1410,1510,0 after GoSelf; TeleX 9150 fetches the player by character
			// id and places it at x+1, y-1 of that point, which is 1411,1509,0.
			Assert.Equal( new Point3D( 1411, 1509, 0 ), player.State.Mobile.Location );
		}

		[Fact]
		public void SupportChatReachesOnlyTheSupportTeam()
		{
			ConsoleClient support = Login( 9151, "Helfer", AccessFlag.SupportCounsiI );
			ConsoleClient player = Login( 9152, "Lauscher", AccessFlag.None );

			ServerFixture.Run( support, "[SupM Treffen um acht" );

			Assert.Contains( "SupportChat: <Helfer>: Treffen um acht", support.State.Output.ToString() );
			// The player, who has no flags, must receive nothing of the support chat.
			Assert.DoesNotContain( "Treffen um acht", player.State.Output.ToString() );
		}

		[Fact]
		public void SxLetsTheTargetSaySomething()
		{
			ConsoleClient staff = Login( 9153, "Puppenspieler", AccessFlag.QuestCounsiI );
			ConsoleClient player = Login( 9154, "Puppe", AccessFlag.None );

			ServerFixture.Run( staff, "[sx Ich bin eine Puppe", Target( player ) );

			Assert.Contains( "[say Puppe] Ich bin eine Puppe", player.State.Output.ToString() );
		}
		[Fact]
		public void SelfHideHidesAndUnhides()
		{
			ConsoleClient staff = Login( 9155, "Schatten", AccessFlag.SupportCounsiI );

			ServerFixture.Run( staff, "[SHide" );
			Assert.True( staff.State.Mobile.Hidden );
			ServerFixture.Run( staff, "[SelfUnhide" );
			Assert.False( staff.State.Mobile.Hidden );
		}

		[Fact]
		public void MessageReachesEveryoneInTheRadiusAndPopupTheTarget()
		{
			ConsoleClient staff = Login( 9156, "Herold", AccessFlag.SupportCounsiI );
			ConsoleClient player = Login( 9157, "Zuhoerer", AccessFlag.None );
			// Three tiles along x keeps the player inside the radius of 5 given to Message.
			player.State.Mobile.MoveToWorld( new Point3D( staff.State.Mobile.X + 3, staff.State.Mobile.Y, staff.State.Mobile.Z ), staff.State.Mobile.Map );

			ServerFixture.Run( staff, "[Message 5 Hoert, hoert", "[Popup Komm zum Markt", Target( player ) );

			string shown = player.State.Output.ToString();
			Assert.Contains( "[message] Hoert, hoert", shown );
			// The popup names its sender, the staff character, before the text.
			Assert.Contains( "[gump PopupGump] Von Herold | Komm zum Markt", shown );
		}

		[Fact]
		public void StripMovesTheWornItemsOfTheTargetIntoItsPack()
		{
			ConsoleClient staff = Login( 9158, "Kleiderwart", AccessFlag.SupportCounsiI );
			ConsoleClient player = Login( 9159, "Traeger", AccessFlag.None );
			Item hut = new Item( 0x1713 );
			hut.Layer = Layer.Helm;
			player.State.Mobile.EquipItem( hut );

			ServerFixture.Run( staff, "[Strip", Target( player ) );

			// The helmet counts as stripped once its parent is the player's backpack.
			Assert.Equal( player.State.Mobile.Backpack, hut.Parent );
		}

		[Fact]
		public void CheckBackpackOpensThePackOfThePlayer()
		{
			ConsoleClient staff = Login( 9160, "Zoellner", AccessFlag.SupportGM );
			ConsoleClient player = Login( 9139, "Reisender", AccessFlag.None );

			// Run returns only the output after its call, so the container line must come from
			// CheckBackpack.
			string shown = ServerFixture.Run( staff, "[CheckBackpack", Target( player ) );

			Assert.Contains( "[container] 0x" + player.State.Mobile.Backpack.Serial.Value.ToString( "X" ), shown );
		}
		[Fact]
		public void SupportGumpRunsTheChosenToolWithTheText()
		{
			ConsoleClient support = Login( 9138, "Werkzeugmeister", AccessFlag.SupportCounsiI );

			// The reply presses button 3 with text entry 0 set; the expected chat line shows that
			// this button runs the support chat with the entered text.
			ServerFixture.Run( support, "[Support", "/gump 3 0=Alle zum Tor" );

			Assert.Contains( "SupportChat: <Werkzeugmeister>: Alle zum Tor", support.State.Output.ToString() );
		}

		[Fact]
		public void EventTeamChatAndListReachTheQuestTeam()
		{
			ConsoleClient eventler = Login( 9137, "Gaukler", AccessFlag.QuestCounsiI );
			ConsoleClient player = Login( 9136, "Passant", AccessFlag.None );

			ServerFixture.Run( eventler, "[EM Heute Abend Fest" );
			Assert.Contains( "EventChat: <Gaukler>: Heute Abend Fest", eventler.State.Output.ToString() );
			Assert.DoesNotContain( "Heute Abend Fest", player.State.Output.ToString() );

			// The flags are widened only in memory, without touching the chars row, before the
			// list command is run.
			eventler.State.Mobile.AccessFlags = (ulong)AccessFlag.QuestGM | (ulong)AccessFlag.AccessibleForAdmin;
			string list = ServerFixture.Run( eventler, "[EventlerListe" );
			Assert.Contains( "Gaukler", list );
			// The list names the flagged character but not the online player without flags.
			Assert.DoesNotContain( "Passant", list );
		}
	}
}
