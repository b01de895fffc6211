/*
 * Checks the player character itself through logins of single characters: what listeners hear of
 * another language, the writing of a property to the chars row, the hunger caps on stamina and hit
 * points, paying in coins, and the skill that identification needs. Each test uses its own
 * character id, and the tests share the "Server" collection with the other fixtures.
 */
using System;
using Server.Items;
using Server.ME;
using Server.ME.Items;
using Server.Mobiles;
using Server.Network;
using Xunit;
using static Server.Tests.ServerFixture;

namespace Server.Tests
{
	/// <summary>
	/// Characters in play: speech, the database behind them, vitals and money.
	/// </summary>
	[Collection( "Server" )]
	public class PlayerTests
	{
		[Fact]
		public void ListenersWithoutTheLanguageHearASentenceOfItAndUnknownSpeakersHaveNoName()
		{
			ConsoleClient zwerg = Login( 9121, "Gimli", people: PeopleID.Zwerg );
			ConsoleClient zwerg2 = Login( 9122, "Gloin", people: PeopleID.Zwerg );
			ConsoleClient mensch = Login( 9123, "Barliman", people: PeopleID.Mensch );

			// Another dwarf hears the Khuzdul line. The human hears neither the words nor the
			// speaker's name.
			ServerFixture.Run( zwerg, "[khu Baruk Khazad" );

			Assert.Contains( "(Khuzdul) Baruk Khazad", zwerg2.State.Output.ToString() );
			string heard = mensch.State.Output.ToString();
			Assert.DoesNotContain( "Baruk Khazad", heard );
			Assert.Contains( "[say Unbekannt] ", heard );
		}

		[Fact]
		public void PropertiesOfTheCharacterAreWrittenToItsRow()
		{
			PlayerMobile pm = Login( 9124, "Rosie", people: PeopleID.Hobbit ).State.Mobile;

			// Setting the property is enough; the row holds the value without any save call.
			pm.RPAlter = 33;

			Assert.Equal( (ushort)33, Value( "SELECT rp_alter FROM chars WHERE charid=9124" ) );
		}

		[Fact]
		public void HungerCapsStaminaAndHitPoints()
		{
			PlayerMobile pm = Login( 9125, "Bilbo", people: PeopleID.Hobbit ).State.Mobile;

			// At hunger 50 both vitals are capped at half their maximum. Setting them to
			// short.MaxValue shows the clamp: a maximum of 80 would leave 40.
			pm.Hunger = 50;
			pm.Ausdauer = short.MaxValue;
			pm.Trefferpunkte = short.MaxValue;

			Assert.Equal( (short)(pm.AusdauerMax * 0.50), pm.Ausdauer );
			Assert.Equal( (short)(pm.TrefferpunkteMax * 0.50), pm.Trefferpunkte );
		}

		[Fact]
		public void PayingTakesCoinsAndGivesChange()
		{
			PlayerMobile pm = Login( 9126, "Butterblume", people: PeopleID.Mensch ).State.Mobile;
			// One gold coin counts as 1000 in the sum below. A price of 1001 is more than it
			// holds; 250 succeeds and leaves 750 in change.
			pm.Backpack.DropItem( new MEGold( 1 ) );

			Assert.False( pm.TryConsumeMoney( 1001 ) );
			Assert.True( pm.TryConsumeMoney( 250 ) );

			int rest = 0;
			foreach ( Item coins in pm.Backpack.FindItemsByType( typeof( MEGold ) ) )
				rest += coins.Amount * 1000;
			foreach ( Item coins in pm.Backpack.FindItemsByType( typeof( MESilber ) ) )
				rest += coins.Amount * 100;
			foreach ( Item coins in pm.Backpack.FindItemsByType( typeof( MEKupfer ) ) )
				rest += coins.Amount;
			Assert.Equal( 750, rest );
		}

		[Fact]
		public void IdentifyNeedsSkillForTheProfessionLevelOfTheItem()
		{
			Sql( "DELETE FROM herstellung WHERE her_herstellungsid=9127" );
			Sql( "DELETE FROM herstellung_profession WHERE herstellungsid=9127" );
			Sql( "INSERT INTO herstellung SET her_herstellungsid=9127, beschreibung='Eine Spitzhacke aus Zwergenstahl'" );
			Sql( "INSERT INTO herstellung_profession SET herstellungsid=9127, profession={0}, stufe={1}", (int)ProfessionID.Bergmann, (int)ProfessionsStufe.Meister );
			ConsoleClient client = Login( 9127, "Kundiger", people: PeopleID.Zwerg );
			Item hacke = new Item( 0xE86 );
			hacke.ManufactureID = 9127;
			client.State.Mobile.Backpack.DropItem( hacke );
			string target = ServerFixture.Target( hacke.Serial );

			Assert.Contains( "Ihr schafft es nicht, den Gegenstand zu identifizieren", ServerFixture.Run( client, "[i", target ) );

			// The skill base is raised to 12 and NextSkillTime is cleared, so the second try is
			// not blocked by the delay of the first.
			client.State.Mobile.Skills[SkillName.Identifizieren].Base = 12;
			client.State.Mobile.NextSkillTime = DateTime.MinValue;
			Assert.Contains( "[gump IdentifizierenGump] Eine Spitzhacke aus Zwergenstahl", ServerFixture.Run( client, "[i", target ) );
		}
	}
}
