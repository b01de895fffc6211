/*
 * Drives the crafting gumps through the console client against database rows the tests write
 * themselves. AddRecipe puts a chair recipe with its resources, tool and container types,
 * profession and people rows into the database and reloads the category cache. Workshop gives the
 * logged-in player a plane and sets a workbench beside him, with the resources on the bench or in
 * the pack. The first test walks the recipe browser; the second prepares the recipe at the bench
 * and makes it. The browser's button ids follow the data: a category shows as its id + 100 (1300
 * as 1400) and a product as its id + 10000 (13000 as 23000).
 */
using System;
using System.Linq;
using Server.ME;
using Server.ME.Engines.Manufacture;
using Server.ME.Items.Manufacture;
using Server.Mobiles;
using Server.Network;
using Xunit;
using static Server.Tests.ServerFixture;

namespace Server.Tests
{
	/// <summary>
	/// The crafting gumps through the console client: the recipe browser of [H with its tool,
	/// container, search and categories, the recipe detail with its chain, preparation and start.
	/// </summary>
	[Collection( "Server" )]
	public class CraftingGumpTests
	{
		/// <summary>
		/// A chair (13000) in the category Holzarbeiten > Moebel, made with a plane (13003, tool type
		/// 13000) at a workbench (13004, container type 13000) from two boards (13002) and glue
		/// (13005). Category ids stay below 9900, where the browser's item buttons begin.
		/// </summary>
		private static void AddRecipe()
		{
			// Each table is emptied of these ids before the insert, so every run starts from the
			// same rows whatever an earlier run left behind.
			Sql( "DELETE FROM herstellung_kategorie WHERE id IN (1300,1301)" );
			Sql( "INSERT INTO herstellung_kategorie SET id=1300, bezeichnung='Holzarbeiten', ebene_1=1300" );
			Sql( "INSERT INTO herstellung_kategorie SET id=1301, bezeichnung='Moebel', ebene_1=1300, ebene_2=1301" );
			Sql( "DELETE FROM herstellung WHERE her_herstellungsid IN (13000,13002,13003,13005)" );
			// ressourcen lists product ids with their amounts in brackets: 13002(2)13005(1) is two
			// boards and one glue, which the detail gump later shows as 0/2 and 0/1. werkzeug and
			// container hold type ids (13000), which the werkzeuge and container rows below map to
			// the plane and the bench. rezeptid=0 needs no recipe in CheckInstruction.
			Sql( "INSERT INTO herstellung SET her_herstellungsid=13000, kategorie=1301, ist_endprodukt=0, ist_werkzeug=0, anzahl=1, rezeptid=0, bildid_1=2902, name='Holzstuhl', beschreibung='Ein Stuhl aus Holz', geschlecht='m', geldwert=10, dauer=1, xp_klasse=1, werkzeug=13000, container=13000, freigeschalten=1, ressourcen='13002(2)13005(1)'" );
			Sql( "INSERT INTO herstellung SET her_herstellungsid=13002, ist_endprodukt=0, ist_werkzeug=0, anzahl=1, bildid_1=7127, name='Brett', beschreibung='Ein Brett', geschlecht='n', geldwert=1, werkzeug=0, container=0, freigeschalten=1, ressourcen=''" );
			Sql( "INSERT INTO herstellung SET her_herstellungsid=13005, ist_endprodukt=0, ist_werkzeug=0, anzahl=1, bildid_1=7127, name='Leim', beschreibung='Etwas Leim', geschlecht='m', geldwert=1, werkzeug=0, container=0, freigeschalten=1, ressourcen=''" );
			Sql( "INSERT INTO herstellung SET her_herstellungsid=13003, ist_endprodukt=0, ist_werkzeug=1, anzahl=1, bildid_1=4138, name='Hobel', beschreibung='Ein Hobel', geschlecht='m', geldwert=5, werkzeug=0, container=0, freigeschalten=1, ressourcen=''" );
			Sql( "DELETE FROM herstellung_profession WHERE herstellungsid=13000" );
			// CheckProfession asks for stufe <= the player's level, so stufe 0 lets in any
			// character with profession 1 (Bergmann) in one of its three slots, whatever its
			// level.
			Sql( "INSERT INTO herstellung_profession SET herstellungsid=13000, profession=1, stufe=0" );
			Sql( "DELETE FROM herstellung_voelker WHERE hv_herstellungsid=13000" );
			// CheckPeople compares hv_volkid with the player's People.ID, so only characters of
			// people 0 pass for the chair.
			Sql( "INSERT INTO herstellung_voelker SET hv_herstellungsid=13000, hv_volkid=0" );
			Sql( "DELETE FROM werkzeuge WHERE wer_herstellungsid=13003" );
			// The plane's product id 13003 gets tool type 13000, the type the chair asks for.
			Sql( "INSERT INTO werkzeuge SET wer_herstellungsid=13003, typ=13000" );
			Sql( "DELETE FROM container WHERE container_herstellung_id=13004" );
			// Likewise the workbench's product id 13004 gets container type 13000.
			Sql( "INSERT INTO container SET container_herstellung_id=13004, container_typ=13000" );
			Sql( "REPLACE INTO werkzeug_typen SET typ=13000, werkzeug_name='Hobelwerkzeug', anim_id=0" );
			Sql( "REPLACE INTO container_typen SET container_typen_id=13000, container_typen_name='Werkbank'" );
			// INSERT IGNORE leaves an existing row for xp class 1 alone; the chair's xp_klasse=1
			// needs such a row to exist.
			Sql( "INSERT IGNORE INTO xp_klassen SET id=1, min_xp=0, max_xp=0, einmalbonus_min=0, einmalbonus_max=0" );
			// the categories as the browser knows them (on an empty database the start loaded none)
			ME.Gumps.CategorizedItemGump.CategoryDataCache.Initialize();
		}

		/// <summary>
		/// A plane for the player and a workbench beside the player; the resources (two boards, glue)
		/// into the bench or the player's pack.
		/// </summary>
		private static BaseManufactureContainer Workshop( PlayerMobile pm, bool resourcesOnTheBench )
		{
			// The plane is found again by ManufactureID 13003 (see Plane); IsTool marks it as a
			// tool.
			pm.AddToBackpack( new Item( 4138 ) { ManufactureID = 13003, Name = "Hobel", IsTool = true } );
			BaseManufactureContainer bench = new BaseManufactureContainer( 0xFAF ) { ManufactureID = 13004, Name = "Werkbank" };
			bench.MoveToWorld( new Point3D( pm.X + 1, pm.Y, pm.Z ), pm.Map );
			// With false the boards and glue lie in the pack, and the second test shows that
			// preparing at the bench moves them into it.
			Server.Items.Container resources = resourcesOnTheBench ? bench : pm.Backpack;
			// One stack of Amount 2 stands for both boards; the browser lists it as "2x Brett".
			resources.DropItem( new Item( 7127 ) { ManufactureID = 13002, Name = "Brett", Amount = 2, Stackable = true } );
			resources.DropItem( new Item( 7127 ) { ManufactureID = 13005, Name = "Leim" } );
			return bench;
		}

		private static string Plane( PlayerMobile pm )
		{
			// Array.Find takes the first item in the pack whose ManufactureID is 13003, and Hex
			// gives its serial for the target line.
			return "/target " + Hex( Array.Find( pm.Backpack.FindItemsByType( typeof( Item ) ), i => i.ManufactureID == 13003 ) );
		}

		[Fact]
		public void BrowserWalksTheCategoriesWithToolSearchAndReloadedNames()
		{
			AddRecipe();
			// An administrator, who can run [ReloadCategories further down.
			ConsoleClient client = Login( 13001, "Tischler", AccessFlag.TechAdmin, level: "Administrator" );
			PlayerMobile pm = client.State.Mobile;
			BaseManufactureContainer bench = Workshop( pm, true );

			// RunUntil sends the lines in order and returns once the browser gump has been drawn;
			// category 1300 shows as button 1400.
			Assert.Contains( "(btn 1400 Holzarbeiten)", RunUntil( client, "[gump Categorized", "[ReloadCategories", "[H" ) );
			Assert.Contains( "(btn 1401 Moebel)", RunUntil( client, "[gump Categorized", "/gump 1400" ) );
			// Product 13000 shows as button 23000 in category 1301 (button 1401).
			Assert.Contains( "(btn 23000 Ein Stuhl aus Holz)", RunUntil( client, "[gump Categorized", "/gump 1401" ) );
			// Button 10 asks for the tool; after the plane is targeted the header names the tool
			// and no container yet.
			Assert.Contains( "[target] ChooseToolTarget", ServerFixture.Run( client, "/gump 10" ) );
			Assert.Contains( "Hobel | Keiner", RunUntil( client, "[gump Categorized", Plane( pm ) ) );
			// Button 11 asks for the container; targeting the bench lists what lies in it and
			// keeps the chair in the list.
			Assert.Contains( "[target] ChooseContainerTarget", ServerFixture.Run( client, "/gump 11" ) );
			string chosen = RunUntil( client, "[gump Categorized", "/target " + Hex( bench ) );
			Assert.Contains( "Gegenstände im Container: 2x Brett1x Leim", chosen );
			Assert.Contains( "(btn 23000 Ein Stuhl aus Holz)", chosen );
			// Button 14 searches with the text of entry 0: "Tisch" finds nothing, "Stuhl" finds
			// the chair.
			Assert.Contains( "Keine Herstellungen gefunden", RunUntil( client, "[gump Categorized", "/gump 14 0=Tisch" ) );
			Assert.Contains( "(btn 23000 Ein Stuhl aus Holz)", RunUntil( client, "[gump Categorized", "/gump 14 0=Stuhl" ) );

			// The new name reaches the browser only after [ReloadCategories; pressing button 13
			// then shows it.
			Sql( "UPDATE herstellung_kategorie SET bezeichnung='Schreinerei' WHERE id=1300" );
			Assert.Contains( "Kategorien erfolgreich neu geladen", ServerFixture.Run( client, "[ReloadCategories" ) );
			Assert.Contains( "(btn 1400 Schreinerei)", RunUntil( client, "[gump Categorized", "/gump 13" ) );
			// Button 0 closes the browser and leaves the crafting handler idle.
			ServerFixture.Run( client, "/gump 0" );
			Assert.Equal( ManufactureState.None, pm.ManufactureHandler.State );
			// The bench is removed from the shared world so later tests do not meet it.
			bench.Delete();
		}

		[Fact]
		public void RecipeIsPreparedAtTheWorkbenchAndMade()
		{
			AddRecipe();
			// A plain player without staff rights, so the profession and people rows decide
			// whether the chair is listed.
			ConsoleClient client = Login( 13002, "Schreiner" );
			PlayerMobile pm = client.State.Mobile;
			BaseManufactureContainer bench = Workshop( pm, false );
			foreach ( string line in new string[]{ "[H", "/gump 1400", "/gump 1401" } )
				RunUntil( client, "[gump Categorized", line );

			// Button 23000 opens the chair's detail: tool and container type names, no
			// instruction, and 0/2 and 0/1 resources, although the boards and glue already lie in
			// the pack.
			string detail = ServerFixture.Run( client, "/gump 23000" );
			Assert.Contains( "Werkzeug: HobelwerkzeugContainer: WerkbankAnleitung: Keine0/2 Ein Brett0/1 Etwas Leim", detail );
			// Button 12 with entry 0 opens the production chain of product 13000 in the browser.
			Assert.Contains( "[browser] http://shard.example/baumdiagramm.php?p=13000", ServerFixture.Run( client, "/gump 12 0=1" ) );
			// Button 14 picks the tool by targeting the plane.
			ServerFixture.Run( client, "/gump 14 0=1", Plane( pm ) );
			// Button 13 asks for the place of preparation.
			Assert.Contains( "[target] ManufacturePreparationTarget", ServerFixture.Run( client, "/gump 13 0=1" ) );

			// Targeting the bench prepares the work: the counts read 2/2 and 1/1, and the two
			// boards from the pack now lie in the bench.
			string prepared = ServerFixture.Run( client, "/target " + Hex( bench ) );
			Assert.Contains( "Die Herstellung ist vorbereitet", prepared );
			Assert.Contains( "2/2 Ein Brett1/1 Etwas Leim | (btn 11) | (btn 12) | (entry 0 \"1\") | Starten", prepared );
			Assert.Equal( 2, bench.GetContainerContentHashtable()[(ushort)13002] );
			// what else lies in the bench is cleared with it when the work is done
			Item[] spare = { new Item( 3873 ), new Item( 3873 ) };
			foreach ( Item item in spare )
				bench.DropItem( item );

			// Button 11 with entry 0 = 1 starts making one chair; the chair then lies at the
			// player's location and the spare items in the bench are deleted with the resources.
			RunUntil( client, "Die Herstellung verlief erfolgreich", "/gump 11 0=1" );
			Assert.Contains( World.Items.Values.Cast<Item>(), i => i.ManufactureID == 13000 && !i.Deleted && i.Location == pm.Location );
			Assert.All( spare, item => Assert.True( item.Deleted ) );
			bench.Delete();

			// a product without its row in the database still shows its gump
			foreach ( string line in new string[]{ "[H", "/gump 1400", "/gump 1401" } )
				RunUntil( client, "[gump Categorized", line );
			// Button 23999 stands for product 13999 (23999 − 10000), which has no herstellung row.
			Assert.Contains( "[gump ManufactureOOCInfoGump]", ServerFixture.Run( client, "/gump 23999" ) );
		}
	}
}
