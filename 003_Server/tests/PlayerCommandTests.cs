/*
 * Runs the commands every player has through the console client and checks the effect on the
 * character or the text shown. The naming and disguise checks read how one character's name
 * appears to another. The language and animation checks read the speech or action line. Sheet and
 * profession output is compared with what a new character has.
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
	/// The typed commands every player has: names, languages, the own character and its gumps.
	/// </summary>
	[Collection( "Server" )]
	public class PlayerCommandTests
	{
		[Fact]
		public void MerkenGivesTheOtherANameAndDisguiseHidesIt()
		{
			ConsoleClient sam = Login( 9161, "Samweis", people: PeopleID.Hobbit );
			ConsoleClient rosie = Login( 9162, "Rosie", people: PeopleID.Hobbit );
			PlayerMobile sm = sam.State.Mobile, rm = rosie.State.Mobile;

			// Until remembered, the other character is shown as Unbekannt.
			Assert.Equal( "Unbekannt", rm.GetNameFor( sm ) );
			// The command sets the name, then the target line picks the character it belongs to.
			ServerFixture.Run( sam, "[merken Rosie", Target( rosie ) );
			Assert.Equal( "Rosie", rm.GetNameFor( sm ) );

			// Disguising hides the remembered name, and a second [verkleiden lifts the disguise
			// again.
			ServerFixture.Run( rosie, "[verkleiden" );
			Assert.Equal( "Unbekannt", rm.GetNameFor( sm ) );
			ServerFixture.Run( rosie, "[verkleiden" );
			Assert.Equal( "Rosie", rm.GetNameFor( sm ) );
		}

		[Fact]
		public void PermanentLanguageIsUsedForAllSpeechUntilSwitchedBack()
		{
			ConsoleClient client = Login( 9163, "Dwalin", people: PeopleID.Zwerg );

			// [khup turns Khuzdul on for all later speech, and the next [khup turns it off again.
			Assert.Contains( "[say Dwalin] (Khuzdul) Ho", ServerFixture.Run( client, "[khup", "Ho" ) );
			Assert.Contains( "[say Dwalin] Ho", ServerFixture.Run( client, "[khup", "Ho" ) );
		}

		[Fact]
		public void StripmeMovesWornItemsIntoThePack()
		{
			ConsoleClient client = Login( 9164, "Nackedei", people: PeopleID.Mensch );
			PlayerMobile pm = client.State.Mobile;
			Item shirt = new Item( 0x1517 );
			shirt.Layer = Layer.Shirt;
			pm.EquipItem( shirt );

			// Everything worn goes into the pack, so the shirt's parent becomes the backpack.
			ServerFixture.Run( client, "[Stripme" );

			Assert.Equal( pm.Backpack, shirt.Parent );
			Assert.NotNull( pm.Backpack );
		}

		[Fact]
		public void CharUpdateReadsTheCharacterAgain()
		{
			ConsoleClient client = Login( 9165, "Wechsler", people: PeopleID.Mensch );
			// The value is changed only in the database; [CharUpdate is what loads it into the
			// character.
			Sql( "UPDATE chars SET klugheit=77 WHERE charid=9165" );

			Assert.Contains( "Dein Charakter wurde upgedated", ServerFixture.Run( client, "[CharUpdate" ) );
			Assert.Equal( 77, client.State.Mobile.OrigKlugheit );
		}

		[Fact]
		public void CharacterSheetAndProfessionsShowTheCharacter()
		{
			ConsoleClient client = Login( 9166, "Tharkun", people: PeopleID.Zwerg );

			// A new dwarf shows level 1 and 0 XP, with Bergmann as the first profession at
			// Lehrling level.
			Assert.Contains( "[gump CharSheet] Tharkun | Zwerg, männlich, 40 Jahre | Level 1, 0 XP", ServerFixture.Run( client, "[Charbogen" ) );
			Assert.Contains( "1. Bergmann (Lehrling) | 2. Keine", ServerFixture.Run( client, "[Professionen" ) );
		}

		[Fact]
		public void StartpunktSendsTheArrowPacket()
		{
			Assert.Contains( "[packet 0xF5]", ServerFixture.Run( Login( 9167, "Pfadfinder", people: PeopleID.Mensch ), "[Startpunkt" ) );
		}
		[Fact]
		public void AktionPlaysTheNamedAnimation()
		{
			ConsoleClient client = Login( 9168, "Taenzer", people: PeopleID.Mensch );

			Assert.Contains( " animates 32", ServerFixture.Run( client, "[Aktion verbeugen" ) );
			// A name that is not a known action is refused with an error message.
			Assert.Contains( "Ungültiger Aktionsnamen!", ServerFixture.Run( client, "[Aktion fliegen" ) );
		}
	}
}
