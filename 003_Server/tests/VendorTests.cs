/*
 * Checks an MEVendor built from database rows. The test writes two products, an NPC type, a vendor
 * and two shop lists with Sql, then constructs the vendor. It drives the vendor through
 * ConsoleClient speech and gump replies: selling a Kiste to it, buying two Brotlaib, then failing
 * to buy three. Each step is checked against the text sent back, the Kupfer in the backpack and
 * the items there. Every insert follows a delete of the same id, so a rerun on a used database
 * starts from the same rows.
 */
using System;
using Server.ME;
using Server.ME.Items;
using Server.ME.Mobiles;
using Server.Mobiles;
using Server.Network;
using Xunit;
using static Server.Tests.ServerFixture;

namespace Server.Tests
{
	/// <summary>
	/// A vendor's shop lists from the database, traded through its buy and sell windows.
	/// </summary>
	[Collection( "Server" )]
	public class VendorTests
	{
		/// <summary>
		/// Writes one herstellung row whose geldwert is the base price that the shop lists
		/// multiply.
		/// </summary>
		private static void AddProduct( int id, string name, int price )
		{
			Sql( "DELETE FROM herstellung WHERE her_herstellungsid={0}", id );
			Sql( "INSERT INTO herstellung SET her_herstellungsid={0}, ist_endprodukt=0, ist_werkzeug=0, anzahl=1, bildid_1=3873, name='{1}', beschreibung='', geschlecht='m', geldwert={2}, werkzeug=0, container=0, freigeschalten=1", id, name, price );
		}

		/// <summary>
		/// A shop list (ist_verkaufsliste 1: what the vendor sells, 0: what it buys) with one product in it.
		/// </summary>
		private static void AddList( int vendor, int list, int sells, int product, int amount, string priceFactor )
		{
			Sql( "DELETE FROM sellbuy_lists WHERE id={0}", list );
			Sql( "INSERT INTO sellbuy_lists SET id={0}", list );
			Sql( "DELETE FROM sellbuy_list_herstellung WHERE sellbuy_lists_id={0}", list );
			Sql( "INSERT INTO sellbuy_list_herstellung SET sellbuy_lists_id={0}, herstellung_her_herstellungsid={1}, menge={2}", list, product, amount );
			// The same factor goes to both the min and max price multiplier, and 1 to both amount
			// multipliers, so prices and amounts come out fixed; for example 40 × 0.50 = 20.
			Sql( "INSERT INTO vendoren_sellbuy_lists SET vendoren_id={0}, sellbuy_lists_id={1}, ist_verkaufsliste={2}, min_preis_multiplikator={3}, max_preis_multiplikator={3}, min_mengen_multiplikator=1, max_mengen_multiplikator=1", vendor, list, sells, priceFactor );
		}

		[Fact]
		public void VendorSellsItsStockAndBuysWhatItsListTakes()
		{
			ConsoleClient client = Login( 9301, "Kundin" );
			PlayerMobile pm = client.State.Mobile;
			AddProduct( 9301, "Brotlaib", 12 );
			AddProduct( 9302, "Kiste", 40 );
			Sql( "DELETE FROM npc_type WHERE id=9301" );
			Sql( "INSERT INTO npc_type SET id=9301, name_interface='Haendlerin9301', freigeschalten=1, xp_klassen=1, kis_id=6, name='Haendlerin', bodyid=401, skill_rest=0, kann_schwimmen=0, lebensenergie_max=50, lebensenergie_min=50, ausdauer_max=50, ausdauer_min=50, geschwindigkeit_normal=400, geschwindigkeit_max=200, hoerweite=10, virtueller_ruestungswert=0, animation_hoehe=1, animation_breite=1, schaden_min=1, schaden_max=2, reitbar=0, delay_gehen=400, delay_rennen=200" );
			Sql( "DELETE FROM vendoren WHERE id=9301" );
			// The vendor starts one tile east of the character, inside the 10-tile hoerweite of
			// its NPC type.
			Sql( "INSERT INTO vendoren SET id=9301, serial=0, name='Brothaendlerin', titel='', profil='', startx={0}, starty={1}, startz={2}, startmap=0, max_distanz_zu_start=5, npc_type_id=9301, kis_override_id=6", pm.X + 1, pm.Y, pm.Z );
			Sql( "DELETE FROM vendoren_sellbuy_lists WHERE vendoren_id=9301" );
			AddList( 9301, 9301, 1, 9301, 5, "1.00" );
			AddList( 9301, 9302, 0, 9302, 1, "0.50" );
			MEVendor vendor = new MEVendor( 9301 );
			// The row is removed once the vendor object exists, so no entry for this id is left in
			// vendoren.
			Sql( "DELETE FROM vendoren WHERE id=9301" );
			pm.AddToBackpack( new MEKupfer( 30 ) );
			pm.AddToBackpack( new Item( 3873 ) { ManufactureID = 9302, Name = "Kiste" } );
			pm.AddToBackpack( new Item( 3873 ) { ManufactureID = 9302, Name = "Kiste" } );

			// The buy list takes one Kiste at 40 × 0.50 = 20 Kupfer, so the 30 coins become 30 +
			// 20 = 50 after the sale.
			Assert.Contains( "(btn 1 1x Kiste: 20 Kupfer)", ServerFixture.Run( client, "ich will verkaufen" ) );
			Assert.Contains( "[say Brothaendlerin] Dafür gebe ich Euch 20 Kupfer.", ServerFixture.Run( client, "/gump 1" ) );
			Assert.Equal( 50, Coins( pm, typeof( MEKupfer ) ) );
			// A second Kiste is still in the backpack, yet a refusal is expected once the list's
			// single unit (menge 1) has been bought.
			Assert.Contains( "Ihr habt nichts, was mich interessiert.", ServerFixture.Run( client, "ich will verkaufen" ) );

			Assert.Contains( "(btn 1 Brotlaib: 12 Kupfer (5 vorrätig))", ServerFixture.Run( client, "ich will kaufen" ) );
			// The reply 1=2 asks for two of entry 1: 2 × 12 = 24, leaving 50 − 24 = 26.
			Assert.Contains( "2 Brotlaib für 24 Kupfer", ServerFixture.Run( client, "/gump 1 1=2" ) );
			Assert.Equal( 26, Coins( pm, typeof( MEKupfer ) ) );
			Assert.Equal( 2, Array.FindAll( pm.Backpack.FindItemsByType( typeof( Item ) ), i => i.ManufactureID == 9301 ).Length );

			ServerFixture.Run( client, "ich will kaufen" );
			// Three would cost 3 × 12 = 36, more than the 26 held, so nothing is paid.
			Assert.Contains( "Das könnt Ihr Euch nicht leisten.", ServerFixture.Run( client, "/gump 1 1=3" ) );
			Assert.Equal( 26, Coins( pm, typeof( MEKupfer ) ) );
			vendor.Delete();
		}
	}
}
