/*
 * Checks logins, command access and command output through the console client. A login is checked
 * against the accounts table and a block flag, then the character is loaded from the chars table.
 * Typed commands run only for characters whose access flags share a bit with the command's flags.
 * Other tests cover the calendar command, language speech and read or write rights on single
 * properties.
 */
using System;
using Server.ME;
using Server.ME.Misc;
using Server.Mobiles;
using Server.Network;
using Xunit;
using static Server.Tests.ServerFixture;

namespace Server.Tests
{
	/// <summary>
	/// The command registry, accounts and characters, and the shard's own typed commands.
	/// </summary>
	[Collection( "Server" )]
	public class CommandTests
	{
		[Fact]
		public void AccountLoginChecksPasswordAndBlockThenPlaysTheCharacterFromTheDatabase()
		{
			AddCharacter( 9101, "acct9101", "Hilda", (int)PeopleID.Zwerg, 0 );
			ConsoleClient client = NewClient();

			Assert.Contains( "rejected: Invalid", ServerFixture.Run( client, "/login niemand geheim" ) );
			Assert.Contains( "rejected: BadPass", ServerFixture.Run( client, "/login acct9101 falsch" ) );
			// One wrong password raises the account's bad login count to 1; the column comes back
			// as a byte.
			Assert.Equal( (byte)1, Value( "SELECT gs_BadLogins FROM accounts WHERE accountID=9101" ) );

			Assert.Contains( "[play]", ServerFixture.Run( client, "/login acct9101 geheim" ) );
			PlayerMobile pm = client.State.Mobile;
			Assert.Equal( "Hilda", pm.Name );
			Assert.Equal( PeopleID.Zwerg, pm.People.ID );
			Assert.Equal( ProfessionID.Bergmann, pm.FirstProfession.ID );
			Assert.True( LanguageUtility.UnderstandsLanguage( Languages.Khuzdul, pm ) );
			// After logging in, the character's world serial is written back to its chars row.
			Assert.Equal( pm.Serial.Value, Value( "SELECT serial FROM chars WHERE charid=9101" ) );

			Sql( "UPDATE accounts SET gs_Block=1 WHERE accountID=9101" );
			// The account is dropped from memory, so the next login reads the block flag from the
			// database.
			Accounting.Accounts.Unload( "acct9101" );
			Assert.Contains( "rejected: Blocked", ServerFixture.Run( NewClient(), "/login acct9101 geheim" ) );
		}

		[Fact]
		public void CommandRunsOnlyWithABitOfItsFlagAndNeverWhenDeactivated()
		{
			ConsoleClient client = Login( 9102, "Gunter" );
			PlayerMobile pm = client.State.Mobile;

			// With no access flags the command is reported as unknown, not as forbidden.
			Assert.Contains( "Unbekannter Befehl: Bank", ServerFixture.Run( client, "[Bank" ) );

			pm.AccessFlags = (ulong)AccessFlag.QuestGM;
			// A QuestGM flag lets the command run, and its name is matched without regard to case.
			// The bank target then waits until it is cancelled.
			Assert.Contains( "[target] BankTarget", ServerFixture.Run( client, "[bANK" ) );
			ServerFixture.Run( client, "/cancel" );

			pm.AccessFlags = (ulong)AccessFlag.TechAdmin;
			// Even TechAdmin gets ShaveHair reported as unknown.
			Assert.Contains( "Unbekannter Befehl: ShaveHair", ServerFixture.Run( client, "[ShaveHair" ) );
			// With only TechAdmin set, Bank is refused as well, so Handle returns false.
			Assert.False( Server.Commands.Handle( pm, "Bank" ) );
		}

		[Fact]
		public void BefehleListsTheCommandsTheCharacterMayUse()
		{
			string shown = ServerFixture.Run( Login( 9103, "Wulf" ), "[Befehle" );

			Assert.Contains( "[message] [Zeit - ", shown );
			Assert.DoesNotContain( "[Bank", shown );
		}

		[Fact]
		public void ZeitShowsTheDateInTheCalendarOfThePeopleOrTheOneAskedFor()
		{
			ConsoleClient client = Login( 9104, "Fredegar", people: PeopleID.Hobbit );

			Assert.Matches( @"\[message\] \w+, \d+\. \w+ \d+ A\.Z\. - \d\d:\d\d:\d\d", ServerFixture.Run( client, "[Zeit" ) );
			// Asking for the calendar of Gondor switches the era suffix from A.Z. to D.Z.
			Assert.Matches( @"\[message\] \w+, \d+\. \w+ 3\d\d\d D\.Z\. - ", ServerFixture.Run( client, "[Zeit gondor" ) );
			// Lorien is not accepted as a calendar name, so the syntax help is shown.
			Assert.Contains( "Syntax: Zeit", ServerFixture.Run( client, "[Zeit Lorien" ) );
		}

		[Fact]
		public void RaceLanguageIsSpokenOnlyWhenKnown()
		{
			ConsoleClient client = Login( 9105, "Eomer", people: PeopleID.Rohirrim );

			Assert.Contains( "[say Eomer] (Rohirrim) Westu hal", ServerFixture.Run( client, "[roh Westu hal" ) );
			Assert.Contains( "Du beherrscht diese Sprache nicht", ServerFixture.Run( client, "[sin Mae govannen" ) );
		}

		[Fact]
		public void PropertyFlagsGrantReadAndWriteSeparately()
		{
			// Reads the access attribute that sits on the CharID property of PlayerMobile.
			PropertyAccessFlagAttribute charID = (PropertyAccessFlagAttribute)Attribute.GetCustomAttribute( typeof( PlayerMobile ).GetProperty( "CharID" ), typeof( PropertyAccessFlagAttribute ) );

			Assert.True( PropertyLister.CheckReadAccess( AccessFlag.SupportCounsiI, typeof( PlayerMobile ), charID ) );
			Assert.False( PropertyLister.CheckWriteAccess( AccessFlag.SupportCounsiI, typeof( PlayerMobile ), charID ) );
			Assert.True( PropertyLister.CheckWriteAccess( AccessFlag.TechAdmin, typeof( PlayerMobile ), charID ) );
			Assert.False( PropertyLister.CheckReadAccess( AccessFlag.Spieler, typeof( PlayerMobile ), charID ) );
		}
	}
}
