/*
 * xUnit tests drive the shard through ConsoleClient logins with distinct character ids. They seed
 * the game database with factory rows through Sql and AddProduct, send console commands such as
 * /use, /target, /drop, /menu, /gump and /move, and check the text output, item parents, hues,
 * graphics and positions. Timers are not waited out: Elapse sets the due time of matching running
 * timers to now and runs one Timer.Slice, so timed effects happen at a chosen point. Reloaded
 * imitates a save and restart by writing an item, deleting it and reading a new instance under the
 * same serial. The class belongs to the "Server" xUnit collection, so its tests share that fixture
 * and do not run in parallel with the collection's other tests.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Server.ME;
using Server.ME.Items;
using Server.ME.Items.Manufacture;
using Server.ME.Items.Misc;
using Server.ME.Mobiles;
using Server.Mobiles;
using Server.Network;
using Xunit;
using static Server.Tests.ServerFixture;

namespace Server.Tests
{
	/// <summary>
	/// The shard's items, context menus and targets through the console client: what a double-click,
	/// a step, a drop, a menu entry or a target does, and the rules behind them.
	/// </summary>
	[Collection( "Server" )]
	public class ItemTests
	{
		/// <summary>
		/// Lists the context menu of the object and clicks the entry with that text (sub-entries as "Parent > Entry").
		/// </summary>
		private static string Menu( ConsoleClient client, IEntity e, string entry )
		{
			// "/menu" with the entity's serial in hex lists the entries. The regex takes the
			// number of the line whose text equals the entry up to the line end, so the entry must
			// match a whole listed line, not a prefix. Regex.Escape keeps characters such as the
			// brackets in "Würfelanzahl (1) ändern" literal.
			Match m = Regex.Match( Run( client, "/menu " + Hex( e ) ), @"\[menu\] (\d+): " + Regex.Escape( entry ) + @"\r?\n" );
			// The entry text is the failure message, so an entry that is not listed names itself.
			Assert.True( m.Success, entry );
			// The second call clicks the entry by its listed number, and its output is returned
			// for the caller's checks.
			return Run( client, "/menu " + m.Groups[1].Value );
		}

		/// <summary>
		/// Lets the time pass for the running timers of that type (its own timers and its delayed calls): they come due and run.
		/// </summary>
		private static void Elapse( Type owner )
		{
			// Matching uses the full type name as text, so any type whose full name starts with
			// this one's is caught as well.
			Elapse( owner.FullName );
		}

		private static void Elapse( string owner )
		{
			// m_Next is the private due time of a Timer; setting it to the current time makes the
			// timer due on the next slice without waiting for its delay.
			FieldInfo next = typeof( Timer ).GetField( "m_Next", BindingFlags.Instance | BindingFlags.NonPublic );

			// Timers are chosen by substring: any running timer whose ToString contains the owner
			// text is pulled forward, which is how Alone reaches the timers named
			// "Server.Mobile.Regenerate".
			foreach ( Timer t in Timer.GetRunningTimers() )
				if ( t.ToString().IndexOf( owner ) >= 0 )
					next.SetValue( t, DateTime.Now );

			// One Slice runs what is due now. A timer that reschedules itself advances one step
			// per Elapse, which is why callers repeat Elapse for the rope, the bridge or the drop
			// timer.
			Timer.Slice();
		}

		/// <summary>
		/// A product of the item factory (herstellung; with a class name also its endprodukte row holding those ints).
		/// </summary>
		private static void AddProduct( int id, string name, string klassenname, params int[] ints )
		{
			// Both rows of the id are cleared first, so repeated runs leave a single product row
			// under that id.
			Sql( "DELETE FROM herstellung WHERE her_herstellungsid={0}", id );
			Sql( "DELETE FROM endprodukte WHERE end_herstellungsid={0}", id );
			// ist_endprodukt is 1 only when a class name is given. The name fills both name
			// columns, and the values are placed through Sql's format placeholders.
			Sql( "INSERT INTO herstellung SET her_herstellungsid={0}, ist_endprodukt={1}, ist_werkzeug=0, anzahl=1, bildid_1=3873, name='{2}', name_interface='{2}', beschreibung='', geschlecht='m', geldwert=1, werkzeug=0, container=0, freigeschalten=1", id, klassenname == null ? 0 : 1, name );
			// For example, class "Nahrung" with ints 1, 20, 0, 12031 appends ", int_0=1, int_1=20,
			// int_2=0, int_3=12031" after string_0. With no ints, only string_0 is set.
			if ( klassenname != null )
				Sql( "INSERT INTO endprodukte SET end_herstellungsid={0}, klassenname='{1}', string_0='Circle300'{2}", id, klassenname, String.Concat( ints.Select( ( v, i ) => ", int_" + i + "=" + v ) ) );
		}

		private static Item Make( int id )
		{
			// The id is cast to ushort, so it must lie within 0..65535. The item comes through
			// MEAddCommand.GetItem and is logged as Sonstiges.
			return ME.Commands.MEAddCommand.GetItem( (ushort)id, ME.Logging.ItemLogType.Sonstiges );
		}

		/// <summary>
		/// The item as the next start has it: written by its Serialize, the item gone, then a new one of its type
		/// read by its Deserialize in its place (as the world's save and load do).
		/// </summary>
		private static T Reloaded<T>( T item ) where T : Item
		{
			// Serialize writes into memory. data.ToArray later gives the reader its own copy of
			// the written bytes.
			System.IO.MemoryStream data = new System.IO.MemoryStream();
			item.Serialize( new BinaryFileWriter( data, true ) );
			// The original is deleted before the copy exists, so only the item that was read
			// remains afterwards.
			item.Delete();
			// CreateInstance looks for a public or non-public constructor taking the Serial, so
			// the copy keeps the old serial. A type without such a constructor throws
			// MissingMethodException.
			T copy = (T)Activator.CreateInstance( item.GetType(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[]{ item.Serial }, null );
			// The copy is added to the world before Deserialize runs on it.
			World.AddItem( copy );
			copy.Deserialize( new BinaryFileReader( new System.IO.BinaryReader( new System.IO.MemoryStream( data.ToArray() ) ) ) );
			return copy;
		}

		private static T Near<T>( Mobile m, T item, int dx ) where T : Item
		{
			// Places the item dx tiles along x from the mobile, on the same y, z and map; dx 0
			// puts it on the mobile's own tile. The item is returned so it can be assigned in one
			// expression.
			item.MoveToWorld( new Point3D( m.X + dx, m.Y, m.Z ), m.Map );
			return item;
		}

		#region Context menus
		[Fact]
		public void ShortcutEntriesRunTheirCommands()
		{
			ConsoleClient client = Login( 12001, "Kurzweg" );
			PlayerMobile pm = client.State.Mobile;

			// Each path names a submenu and its entry. The checks look at what the entry's command
			// produces: a position message and the ProfessionOverviewGump.
			Assert.Contains( "[message] Ihr seid bei", Menu( client, pm, "Befehle > Positionsanzeige" ) );
			Assert.Contains( "[gump ProfessionOverviewGump] Professionen", Menu( client, pm, "Ausbildung > Professions-Übersicht" ) );
		}

		[Fact]
		public void LanguageEntrySwitchesThePermanentLanguage()
		{
			// charsUpdate writes volk=1 to the character, and the language submenu then offers
			// Rohirrim.
			ConsoleClient client = Login( 12002, "Reiter", charsUpdate: "volk=1" );
			PlayerMobile pm = client.State.Mobile;

			Assert.Contains( "Ihr sprecht nun Rohirrim", Menu( client, pm, "Sprache ändern > Rohirrim" ) );
			// The choice changes PermaLanguage, the lasting language, and the output confirms it.
			Assert.Equal( Languages.Rohirrim, pm.PermaLanguage );
		}

		[Fact]
		public void EveryPlayerGetsAMemoryBookOnlyHisOwnReads()
		{
			ConsoleClient owner = Login( 12003, "Merker" );
			ConsoleClient other = Login( 12004, "Neugier" );
			// Initialize runs after both logins, and the owner's book is then found in his own
			// backpack.
			InstructionBook.Initialize();
			InstructionBook book = (InstructionBook)owner.State.Mobile.Backpack.FindItemByType( typeof( InstructionBook ) );

			Assert.Contains( "[gump InstructionBookGump] Gedächtnisbuch von Merker", Menu( owner, owner.State.Mobile, "Gedächtnisbuch" ) );
			// The owner's book is moved into the other player's pack before the other player tries
			// to use it.
			other.State.Mobile.Backpack.DropItem( book );
			// Using someone else's book is refused with a message, and the book ends up back in
			// the owner's backpack, as the Parent check shows.
			Assert.Contains( "Dies ist das Gedächtnisbuch eines anderen Spielers", Run( other, "/use " + Hex( book ) ) );
			Assert.Equal( owner.State.Mobile.Backpack, book.Parent );
		}

		#endregion

		#region Crafting and recipes
		[Fact]
		public void CraftingGumpWrapsTheChosenItemTakesTheToolAndTheMenuStopsIt()
		{
			ConsoleClient client = Login( 12010, "Tischler" );
			ConsoleClient other = Login( 12011, "Zaungast" );
			PlayerMobile pm = client.State.Mobile;
			// IsTool lets the plane fill the crafting gump's tool slot. The board lies one tile
			// east of the crafter.
			Item tool = new Item( 4138 ) { Name = "Hobel", IsTool = true };
			pm.AddToBackpack( tool );
			Item wood = Near( pm, new Item( 7127 ) { Name = "Brett" }, 1 );

			// RunUntil sends "[H" until the CategorizedManufactureGump appears. With nothing
			// chosen yet, the gump reports that no container is selected.
			Assert.Contains( "Kein Container ausgewählt", RunUntil( client, "CategorizedManufactureGump", "[H" ) );
			// Button 11 asks for the work item. Targeting the board lists it under Herstellung.
			Run( client, "/gump 11" );
			Assert.Contains( "[Herstellung] Brett", RunUntil( client, "CategorizedManufactureGump", "/target " + Hex( wood ) ) );
			// Once chosen, the board sits inside a VirtualManufactureContainer, which the rest of
			// the method treats as the work container.
			VirtualManufactureContainer container = (VirtualManufactureContainer)wood.Parent;
			// Button 10 asks for the tool. Targeting the plane shows it in the tool line.
			Run( client, "/gump 10" );
			Assert.Contains( "Werkzeug:) | Hobel", RunUntil( client, "CategorizedManufactureGump", "/target " + Hex( tool ) ) );

			// The container is the crafter's own: another player can't open it, and a nail he
			// drops onto it bounces.
			Assert.Contains( "Dies ist der Herstellungscontainer eines anderen Spielers", Run( other, "/use " + Hex( container ) ) );
			Item nail = Near( other.State.Mobile, new Item( 3873 ), 0 );
			Assert.Contains( "[bounce]", Run( other, "/drop " + Hex( nail ) + " " + Hex( container ) ) );
			// The crafter can't take the board back out into his pack while crafting either.
			Assert.Contains( "[bounce]", Run( client, "/drop " + Hex( wood ) + " " + Hex( pm.Backpack ) ) );

			// Cancelling through the context menu frees the crafter, deletes the virtual container
			// and puts the board into his backpack, not back on the ground it came from.
			Assert.Contains( "Die Herstellung wurde erfolgreich abgebrochen", Menu( client, pm, "Herstellung abbrechen" ) );
			Assert.False( pm.IsBusy );
			Assert.True( container.Deleted );
			Assert.Equal( pm.Backpack, wood.Parent );
		}

		[Fact]
		public void CraftingContainerIsReleasedWhenItsLeaseRunsOut()
		{
			ConsoleClient client = Login( 12016, "Saeumiger" );
			PlayerMobile pm = client.State.Mobile;
			// A DummyContainer one tile east serves as the work container, and the board is
			// dropped into it. Unlike the virtual container, the bench stays in the world after
			// release.
			ME.Items.Testing.DummyContainer bench = Near( pm, new ME.Items.Testing.DummyContainer(), 1 );
			Item board = new Item( 7127 );
			pm.AddToBackpack( board );
			RunUntil( client, "CategorizedManufactureGump", "[H" );
			Run( client, "/gump 11" );
			RunUntil( client, "CategorizedManufactureGump", "/target " + Hex( bench ) );
			Run( client, "/drop " + Hex( board ) + " " + Hex( bench ) );
			Assert.Equal( bench, board.Parent );

			// m_UsedInstances is a private static Hashtable of BaseManufactureContainer keyed by
			// container. Setting the bench's value to now and then running that class's timers
			// releases the bench, as the checks below show.
			Hashtable leases = (Hashtable)typeof( BaseManufactureContainer ).GetField( "m_UsedInstances", BindingFlags.Static | BindingFlags.NonPublic ).GetValue( null );
			leases[bench] = DateTime.Now;
			Elapse( typeof( BaseManufactureContainer ) );

			// After release the bench is not in use and has no handler, the crafter is no longer
			// busy, and the board is back in his backpack.
			Assert.False( bench.InUse );
			Assert.Null( bench.ManufactureHandler );
			Assert.False( pm.IsBusy );
			Assert.Equal( pm.Backpack, board.Parent );
			// Using the bench afterwards gives the hint about crafting there. The bench is deleted
			// because it was placed in the shared world.
			Assert.Contains( "Um hier etwas Herstellen zu koennen", Run( client, "/use " + Hex( bench ) ) );
			bench.Delete();
		}

		/// <summary>
		/// A gathering tool (werkzeuge type = its id) for the resource class, and what a region of its own around x y yields
		/// of that class: the product with that chance and amounts (a herstellung row any Mensch of profession 1 may gather).
		/// </summary>
		private static Item GatheringTool( int id, int resourceClass, int x, int y, int product, int chance, int min, int max )
		{
			// The tool type equals the id, and rohstoffklassen_werkzeug_typen ties that type to
			// the resource class.
			Sql( "DELETE FROM werkzeuge WHERE wer_herstellungsid={0}", id );
			Sql( "INSERT INTO werkzeuge SET wer_herstellungsid={0}, typ={0}", id );
			Sql( "DELETE FROM rohstoffklassen_werkzeug_typen WHERE werkzeug_typ={0}", id );
			Sql( "INSERT INTO rohstoffklassen_werkzeug_typen SET rohstoffklasse={1}, werkzeug_typ={0}", id, resourceClass );
			// The region's uid is the id. It is made only for a positive chance and only if no
			// region with that uid exists, so repeated calls reuse it. Rectangle2D takes x, y,
			// width and height: for 40, 40 the region spans 35..44 on both axes.
			if ( chance > 0 && Region.FindByUId( id ) == null )
				new Region( "Abbau" + id, Map.Mittelerde, id, new Rectangle2D( x - 5, y - 5, 10, 10 ) );
			Sql( "DELETE FROM regionen_herstellung WHERE region_id={0}", id );
			// The yield row gives the product found in this region for the class, with its chance
			// and amount range.
			Sql( "INSERT INTO regionen_herstellung SET region_id={0}, rohstoffklasse={1}, herstellungsid={2}, chance={3}, min_menge={4}, max_menge={5}", id, resourceClass, product, chance, min, max );
			// INSERT IGNORE adds xp class 1 only when it is absent and leaves an existing row as
			// it is.
			Sql( "INSERT IGNORE INTO xp_klassen SET id=1, min_xp=0, max_xp=0, einmalbonus_min=0, einmalbonus_max=0" );
			AddProduct( product, "Rohstoff" + product, null );
			Sql( "UPDATE herstellung SET xp_klasse=1, dauer=1, gewicht=1, volumen=1 WHERE her_herstellungsid={0}", product );
			// Profession 1 at stage 0 and people 0 let the product be gathered. Earlier deposits
			// of it in rohstoffabbau are cleared, so every run starts with untouched spots.
			Sql( "DELETE FROM herstellung_profession WHERE herstellungsid={0}", product );
			Sql( "INSERT INTO herstellung_profession SET herstellungsid={0}, profession=1, stufe=0", product );
			Sql( "DELETE FROM herstellung_voelker WHERE hv_herstellungsid={0}", product );
			Sql( "INSERT INTO herstellung_voelker SET hv_herstellungsid={0}, hv_volkid=0", product );
			Sql( "DELETE FROM rohstoffabbau WHERE herstellungsid={0}", product );
			// The tool carries the id as its ManufactureID and is not placed anywhere; callers put
			// it into a backpack.
			return new Item( 3718 ) { ManufactureID = (ushort)id, IsTool = true, Name = "Werkzeug" + id };
		}

		/// <summary>
		/// Puts a land tile of that graphic into the map file of Mittelerde (Data/map0.mul).
		/// </summary>
		private static void LandTile( int x, int y, int graphic )
		{
			// The map file under Data is opened or created and changed in place.
			System.IO.Directory.CreateDirectory( "Data" );
			using ( System.IO.FileStream map = new System.IO.FileStream( "Data/map0.mul", System.IO.FileMode.OpenOrCreate ) )
			{
				// Cells lie in blocks of eight by eight, ordered by block column and then by block
				// row, with Height>>3 blocks per column. The stride is 196 bytes per block, the
				// first 4 bytes are skipped, and cells follow row by row in y at 3 bytes each.
				// Example: x 41, y 40 gives block column 5 and block row 5, and the cell lies
				// (0*8+1)*3 = 3 bytes past the skip.
				map.Seek( ( (long)( x >> 3 ) * ( Map.Mittelerde.Height >> 3 ) + ( y >> 3 ) ) * 196 + 4 + ( ( y & 7 ) * 8 + ( x & 7 ) ) * 3, System.IO.SeekOrigin.Begin );
				// The graphic fills the first two bytes, low byte first, and the third byte is
				// written as 0.
				map.Write( new byte[]{ (byte)graphic, (byte)( graphic >> 8 ), 0 }, 0, 3 );
			}
		}

		/// <summary>
		/// Lets the gathering timer of the player run to its end.
		/// </summary>
		private static void Gathered( PlayerMobile pm )
		{
			// Runs up to ten passes while the player is still in ItemDropTimer.Instances, so a
			// timer with several steps finishes and one that keeps running can't hang the method.
			for ( int i = 0; i < 10 && ME.Engines.Manufacture.ItemDropTimer.Instances.Contains( pm ); i++ )
				Elapse( typeof( ME.Engines.Manufacture.ItemDropTimer ) );
		}

		private static int Lying( PlayerMobile pm, int product )
		{
			// Range 0 means the player's own tile. The amounts of every non-deleted stack of that
			// product there are summed.
			return pm.Map.GetItemsInRange( pm.Location, 0 ).Cast<Item>().Where( i => i.ManufactureID == product && !i.Deleted ).Sum( i => i.Amount );
		}

		[Fact]
		public void ToolGathersOreAndWoodOnceAndStartsCraftingOnAnItem()
		{
			ConsoleClient client = Login( 12014, "Bergmann" );
			PlayerMobile pm = client.State.Mobile;
			// The position 40, 40 on Mittelerde lies inside the 35..44 region of the pick.
			pm.MoveToWorld( new Point3D( 40, 40, 0 ), Map.Mittelerde );
			// The pick gathers class 3 at chance 10000 with 3 to 6 pieces. The axe has class 1 and
			// chance 0, so no region is made for it.
			Item pick = GatheringTool( 12014, 3, 40, 40, 12015, 10000, 3, 6 ), axe = GatheringTool( 12016, 1, 40, 40, 174, 0, 1, 1 );
			pm.AddToBackpack( pick );
			pm.AddToBackpack( axe );
			// Only 41, 40 gets land graphic 44. Targeting 39, 40, which keeps the file's tile, is
			// refused for mining.
			LandTile( 41, 40, 44 );

			Assert.Contains( "Hier koennt ihr nicht minen", Run( client, "/use " + Hex( pick ), "/target 39 40 0" ) );
			Assert.Contains( "Ihr habt Rohstoff12015 gefunden", Run( client, "/use " + Hex( pick ), "/target 41 40 0" ) );
			// Gathered runs the drop timer, after which the ore lies on the player's tile.
			Gathered( pm );
			Assert.Contains( "Ihr habt Erz gewonnen", client.State.Output.ToString() );
			int ore = Lying( pm, 12015 );
			// One to four pieces lie there, and those plus what the rohstoffabbau row still holds
			// for the spot add up to 3 to 5.
			Assert.InRange( ore, 1, 4 );
			Assert.InRange( ore + (ushort)Value( "SELECT verfuegbare_menge FROM rohstoffabbau WHERE x=41 AND y=40 AND herstellungsid=12015" ), 3, 5 );

			// The axe target carries a static graphic as its fourth value. Felling yields exactly
			// one piece of product 174, and a second try at the same tree is refused as already
			// felled.
			Assert.Contains( "Ihr beginnt mit dem Schlagen des Rohstoff174", Run( client, "/use " + Hex( axe ), "/target 40 41 0 13809" ) );
			Gathered( pm );
			Assert.Contains( "Ihr habt den Baum gefaellt", client.State.Output.ToString() );
			Assert.Equal( 1, Lying( pm, 174 ) );
			Assert.Contains( "Jemand hat diesen Baum bereits gefaellt", Run( client, "/use " + Hex( axe ), "/target 40 41 0 13809" ) );

			// Using the pick and then targeting a gathered piece starts crafting with the pick as
			// tool and the piece as material. "[HStop" ends it so the character isn't left
			// crafting.
			Item piece = pm.Map.GetItemsInRange( pm.Location, 0 ).Cast<Item>().First( i => i.ManufactureID == 12015 );
			Run( client, "/use " + Hex( pick ) );
			Assert.Contains( "Werkzeug:) | Werkzeug12014 | Container: | [Herstellung] Rohstoff12015", RunUntil( client, "CategorizedManufactureGump", "/target " + Hex( piece ) ) );
			Run( client, "[HStop" );
		}

		[Fact]
		public void GatheringPicksByTheSummedChancesAndLeavesAtLeastOnePieceBehind()
		{
			ConsoleClient client = Login( 12015, "Kraeuterfrau" );
			PlayerMobile pm = client.State.Mobile;
			pm.MoveToWorld( new Point3D( 60, 40, 0 ), Map.Mittelerde );
			// Region 12017 gets class 4 yields for product 12018 at chance 6000, and the next line
			// adds product 12019 at chance 1.
			Item sickle = GatheringTool( 12017, 4, 60, 40, 12018, 6000, 2, 6 );
			Sql( "INSERT INTO regionen_herstellung SET region_id=12017, rohstoffklasse=4, herstellungsid=12019, chance=1, min_menge=2, max_menge=6" );
			pm.AddToBackpack( sickle );
			int found = 0, none = 0;

			// Eight spots, x 56 to 63 at y 41, each get land graphic 41, and the player stands one
			// tile north of each spot.
			for ( int x = 56; x < 64; x++ )
			{
				LandTile( x, 41, 41 );
				pm.MoveToWorld( new Point3D( x, 40, 0 ), Map.Mittelerde );
				Run( client, "/use " + Hex( sickle ), String.Format( "/target {0} 41 0", x ) );
				Gathered( pm );
				// The query filters only by spot, so a row for either product counts. No row means
				// nothing was found there.
				object left = Value( "SELECT verfuegbare_menge FROM rohstoffabbau WHERE x={0} AND y=41", x );
				if ( left == null )
					none++;
				else
				{
					found++;
					// A spot where something was found keeps 1 to 4 pieces in its row.
					Assert.InRange( (ushort)left, 1, 4 );
				}
			}

			Assert.Equal( 8, found + none );
			// Each outcome must match one message: spots with a find give the herb message, empty
			// spots the none-found message.
			Assert.Equal( found, Regex.Matches( client.State.Output.ToString(), "Ihr habt Kraeuter gesammelt" ).Count );
			Assert.Equal( none, Regex.Matches( client.State.Output.ToString(), "Ihr konntet keine Rohstoffe finden" ).Count );
			// All world items of product 12018 number between found and four times found.
			Assert.InRange( World.Items.Values.Cast<Item>().Count( i => i.ManufactureID == 12018 ), found, found * 4 );
		}

		[Fact]
		public void InstructionIsIdentifiedBySkillAndCopiedOntoBlankPaper()
		{
			ConsoleClient client = Login( 12012, "Schreiber" );
			ConsoleClient novice = Login( 12013, "Laie" );
			PlayerMobile pm = client.State.Mobile;
			Sql( "DELETE FROM rezepte WHERE rezeptid=12012" );
			Sql( "INSERT INTO rezepte SET rezeptid=12012, name='Kerzenziehen', text='Docht in Wachs tauchen.', id_skill=30" );
			// The recipe is tied to product 12012, which profession 1 at stage 0 may make.
			AddProduct( 12012, "Kerze", null );
			Sql( "UPDATE herstellung SET rezeptid=12012 WHERE her_herstellungsid=12012" );
			Sql( "DELETE FROM herstellung_profession WHERE herstellungsid=12012" );
			Sql( "INSERT INTO herstellung_profession SET herstellungsid=12012, profession=1, stufe=0" );
			// The writer's Identifizieren is set to 30, while the novice keeps his own skill.
			pm.Skills[SkillName.Identifizieren].Base = 30;
			Instruction instruction = new Instruction( 12012 );
			pm.AddToBackpack( instruction );
			// Product id 65015 marks the blank parchment that the copy uses up.
			pm.AddToBackpack( new Item( 3636 ) { ManufactureID = 65015, Name = "Pergament" } );
			novice.State.Mobile.AddToBackpack( new Instruction( 12012 ) );

			// The writer sees the recipe name on click. The novice sees only "Anleitung" and can't
			// use it.
			Assert.Contains( "Anleitung: Kerzenziehen", Run( client, "/click " + Hex( instruction ) ) );
			Item other = novice.State.Mobile.Backpack.FindItemByType( typeof( Instruction ) );
			Assert.Contains( "] Anleitung", Run( novice, "/click " + Hex( other ) ) );
			Assert.Contains( "Ihr wisst mit dieser Anleitung nichts anzufangen", Run( novice, "/use " + Hex( other ) ) );

			// Using the instruction offers button 2 to copy. Pressing it starts writing, and one
			// Elapse of the Instruction timers finishes the copy.
			Assert.Contains( "(btn 2 Kopieren)", Run( client, "/use " + Hex( instruction ) ) );
			Assert.Contains( "Ihr beginnt mit dem Schreiben der Anleitung", Run( client, "/gump 2" ) );
			Elapse( typeof( Instruction ) );

			Assert.Contains( "Ihr habt die Anleitung erfolgreich kopiert", client.State.Output.ToString() );
			// The pack now holds two instructions, and the parchment is gone.
			Assert.Equal( 2, pm.Backpack.FindItemsByType( typeof( Instruction ) ).Length );
			Assert.Null( pm.Backpack.FindItemByManufactureID( 65015 ) );
		}
		#endregion

		#region Weapons, armour, clothing
		/// <summary>
		/// A weapon of the factory: category (waffengattungen id, its row is added), reach and damage 1 to 3.
		/// </summary>
		private static Kriegsgeraet Weapon( int id, int gattung, int klasse, int reichweite )
		{
			// INSERT IGNORE keeps an existing category row as it is.
			Sql( "INSERT IGNORE INTO waffengattungen SET id={0}, waffenklasse={1}", gattung, klasse );
			// The cache is refreshed after the insert, so the new category is known when the
			// weapon is made.
			ME.Misc.WeaponSkillStatCache.UpdateCache();
			// The ints start with the category, and the reach sits at index 5.
			AddProduct( id, "Waffe" + id, "Kriegsgeraet", gattung, 0, 0, 0, -1, reichweite, 0, 0, 1, 3, 10 );
			return (Kriegsgeraet)Make( id );
		}

		[Fact]
		public void WeaponsAreEquippedByDoubleClickAndTwoHandersBlockTheOtherHand()
		{
			ConsoleClient client = Login( 12020, "Krieger" );
			PlayerMobile pm = client.State.Mobile;
			// The axe is category 1, class 1; the shield category 13, class 3; the sword category
			// 3, class 1; all have reach 1.
			Kriegsgeraet axe = Weapon( 12020, 1, 1, 1 ), shield = Weapon( 12021, 13, 3, 1 ), sword = Weapon( 12022, 3, 1, 1 );
			pm.AddToBackpack( axe );
			pm.AddToBackpack( shield );
			pm.AddToBackpack( sword );

			// Axe and shield are worn together.
			Run( client, "/use " + Hex( axe ), "/use " + Hex( shield ) );
			Assert.Equal( pm, axe.Parent );
			Assert.Equal( pm, shield.Parent );

			// While the axe is held, using the sword takes the shield off into the pack but leaves
			// the sword there too.
			Run( client, "/use " + Hex( sword ) );
			Assert.Equal( pm.Backpack, shield.Parent );
			Assert.Equal( pm.Backpack, sword.Parent );
			// The pack is opened and the axe is dropped into it; after that the sword is equipped
			// and becomes the character's weapon.
			Run( client, "/use " + Hex( pm.Backpack ), "/drop " + Hex( axe ) + " " + Hex( pm.Backpack ), "/use " + Hex( sword ) );
			Assert.Equal( pm, sword.Parent );
			Assert.Equal( sword, pm.Weapon );
		}

		[Fact]
		public void BowUsesOneArrowPerShotAndStopsWithoutArrows()
		{
			ConsoleClient client = Login( 12021, "Schuetze" );
			PlayerMobile pm = client.State.Mobile;
			// Category 8, class 2 and reach 8 put the boar four tiles away within reach. The pack
			// holds exactly one arrow.
			Kriegsgeraet bow = Weapon( 12023, 8, 2, 8 );
			AddProduct( 12024, "Pfeil", "BasisPfeil", 0, 0, 0, 0 );
			pm.AddToBackpack( bow );
			pm.AddToBackpack( Make( 12024 ) );
			Run( client, "/use " + Hex( bow ) );
			AddNpcType( 12021, 0, "Keiler", "bodyid=225" );
			BaseNPC boar = new BaseNPC( 12021 );
			boar.MoveToWorld( new Point3D( pm.X + 4, pm.Y, pm.Z ), pm.Map );

			// Stamina starts full so its later value can be compared.
			pm.Ausdauer = pm.AusdauerMax;
			Run( client, "/attack " + Hex( boar ) );
			// WaitUntil lets the fight run until the bow is refused, by which point the single
			// arrow is gone.
			WaitUntil( () => client.State.Output.ToString().Contains( "Ihr koennt eure Waffe nicht mehr benutzen" ) );

			Assert.Contains( "Ihr koennt eure Waffe nicht mehr benutzen", client.State.Output.ToString() );
			Assert.Null( pm.Backpack.FindItemByType( typeof( BasisPfeil ) ) );
			// the refused weapon waits a whole swing before it is tried again
			int ausdauer = pm.Ausdauer;
			// Thirty slices run about 10 ms apart, and stamina must not drop during them.
			for ( int i = 0; i < 30; i++ )
			{
				System.Threading.Thread.Sleep( 10 );
				Timer.Slice();
			}
			Assert.True( pm.Ausdauer >= ausdauer );
			// The fight is ended and the boar removed before the shot at a player.
			pm.FightingHandler.Opponent = null;
			boar.Delete();

			// an arrow that hits a player is not given back: the one taken for the shot is used up
			Mobile target = Login( 12024, "Zielscheibe" ).State.Mobile;
			pm.AddToBackpack( Make( 12024 ) );
			Item[] before = World.Items.Values.Cast<Item>().ToArray();
			// CanAttack runs before OnHit, as a real shot would.
			Assert.True( bow.CanAttack( pm, target ) );
			bow.OnHit( pm, target );
			Assert.Empty( World.Items.Values.Cast<Item>().Except( before ).OfType<BasisPfeil>() );
		}

		[Fact]
		public void DefaultWeaponsAreMadeOnceAndReplaceTheSavedOnes()
		{
			Faeuste.Initialize();
			NPCWeapon.Initialize();

			// After both Initialize calls, the world holds exactly one Faeuste and one NPCWeapon,
			// and a new login carries the Faeuste as its weapon.
			Assert.Single( World.Items.Values.Cast<Item>().Where( i => i is Faeuste ) );
			Assert.Single( World.Items.Values.Cast<Item>().Where( i => i is NPCWeapon ) );
			Assert.IsType<Faeuste>( Login( 12022, "Boxer" ).State.Mobile.Weapon );
		}

		[Fact]
		public void ClothingAndArmourAreWornByDoubleClickAndSwapped()
		{
			ConsoleClient client = Login( 12023, "Stutzer" );
			PlayerMobile pm = client.State.Mobile;
			// Both go on Layer.Shirt; the armour row has two more ints than the shirt row.
			AddProduct( 12025, "Hemd", "BasisKleidung", (int)Layer.Shirt, 10, 0 );
			AddProduct( 12026, "Kettenhemd", "BasisRuestung", (int)Layer.Shirt, 10, 0, 5, 1 );
			Item shirt = Make( 12025 ), mail = Make( 12026 );
			pm.AddToBackpack( shirt );
			pm.AddToBackpack( mail );

			Run( client, "/use " + Hex( shirt ) );
			Assert.Equal( shirt, pm.FindItemOnLayer( Layer.Shirt ) );
			// Wearing the mail on the same layer takes the shirt off into the pack.
			Run( client, "/use " + Hex( mail ) );
			Assert.Equal( mail, pm.FindItemOnLayer( Layer.Shirt ) );
			Assert.Equal( pm.Backpack, shirt.Parent );

			// Hair and beard come from the Haare and Bart classes and are equipped directly, not
			// by double-click.
			AddProduct( 12027, "Zopf", "Haare" );
			AddProduct( 12028, "Vollbart", "Bart" );
			Item hair = Make( 12027 ), beard = Make( 12028 );
			Assert.True( pm.EquipItem( hair ) && pm.EquipItem( beard ) );
			Assert.Equal( hair, pm.FindItemOnLayer( Layer.Hair ) );
			Assert.Equal( beard, pm.FindItemOnLayer( Layer.FacialHair ) );
			// Dropping the beard into the pack is refused, and the output shows message number
			// 500169.
			Assert.Contains( "#500169", Run( client, "/drop " + Hex( beard ) + " " + Hex( pm.Backpack ) ) );
		}
		#endregion

		#region Usable items
		[Fact]
		public void FoodAndDrinkAreConsumedAndFoodStillsHunger()
		{
			ConsoleClient client = Login( 12030, "Esser" );
			PlayerMobile pm = client.State.Mobile;
			// The apple's last int, 12031, is its leftover; for the wine it is the bottle, 12066.
			AddProduct( 12030, "Apfel", "Nahrung", 1, 20, 0, 12031 );
			AddProduct( 12031, "Griebs", null );
			AddProduct( 12032, "Wein", "Fluessigkeit", 1, 5, 0, 12066 );
			AddProduct( 12066, "Flasche", null );
			Item apple = Make( 12030 ), wine = Make( 12032 );
			pm.AddToBackpack( apple );
			pm.AddToBackpack( wine );
			// made before a restart, they still leave their leftovers after it
			apple = Reloaded( apple );
			wine = Reloaded( wine );
			// Hunger is set to 30, and the apple's 20 brings it to 10.
			pm.Hunger = 30;

			Assert.Contains( "*Isst einen Apfel", Run( client, "/use " + Hex( apple ) ) );
			Assert.Equal( 10, pm.Hunger );
			Assert.True( apple.Deleted );
			// Each consumed item is deleted, and its leftover lands in the pack.
			Assert.NotNull( pm.Backpack.FindItemByManufactureID( 12031 ) );
			Assert.Contains( "*Trinkt einen Wein*", Run( client, "/use " + Hex( wine ) ) );
			Assert.True( wine.Deleted );
			Assert.NotNull( pm.Backpack.FindItemByManufactureID( 12066 ) );
		}

		[Fact]
		public void BandageOnATargetInReachHealsOrFails()
		{
			ConsoleClient client = Login( 12031, "Sanitaeter" );
			PlayerMobile pm = client.State.Mobile;
			Bandagen bandage = new Bandagen();
			pm.AddToBackpack( bandage );
			// Hit points start two below the maximum, so a healed point can be seen.
			pm.Trefferpunkte = (short)( pm.TrefferpunkteMax - 2 );

			Assert.Contains( "[target] InternalTarget", Run( client, "/use " + Hex( bandage ) ) );
			// Targeting himself deletes the bandage at once. The healing follows when the
			// BandageContext timer runs.
			Run( client, ServerFixture.Target( pm.Serial ) );
			Assert.True( bandage.Deleted );
			Elapse( typeof( BandageContext ) );

			string output = client.State.Output.ToString();
			// On success, hit points rise by one to max minus 1; on failure, they stay at max
			// minus 2. One of the two messages must appear.
			Assert.Equal( output.Contains( "Ihr habt die Bandagen erfolgreich angelegt" ) ? pm.TrefferpunkteMax - 1 : pm.TrefferpunkteMax - 2, pm.Trefferpunkte );
			Assert.True( output.Contains( "erfolgreich angelegt" ) || output.Contains( "Ihr schafft es nicht, die Bandagen korrekt anzulegen" ) );
		}

		[Fact]
		public void DyeVatIsFilledFromTheColourListAndDyesCarriedClothing()
		{
			ConsoleClient client = Login( 12032, "Faerber" );
			PlayerMobile pm = client.State.Mobile;
			Sql( "DELETE FROM startitem_farben WHERE bezeichnung='Waidblau'" );
			// The colour list gets Waidblau as colour 12032. The earlier delete leaves a single
			// row under that name.
			Sql( "INSERT INTO startitem_farben SET farbe=12032, bezeichnung='Waidblau'" );
			AddProduct( 12033, "Rock", "BasisKleidung", (int)Layer.OuterLegs, 10, 0 );
			Item skirt = Make( 12033 );
			pm.AddToBackpack( skirt );
			Faerbebottich vat = Near( pm, new Faerbebottich(), 1 );

			Run( client, "/use " + Hex( vat ) );
			// Using the vat and targeting the vat itself opens the colour gump, and the button
			// number for Waidblau is read from its output.
			Match button = Regex.Match( Run( client, ServerFixture.Target( vat.Serial ) ), @"\(btn (\d+) Waidblau\)" );
			Assert.Contains( "Ihr füllt frische Farbe in den Bottich", Run( client, "/gump " + button.Groups[1].Value ) );
			Assert.Equal( 12032, vat.FaerbFarbe );

			// A filled vat used on carried clothing dyes it with the vat's colour, while the stone
			// is refused.
			Assert.Contains( "Ihr habt den Gegenstand gefärbt", Run( client, "/use " + Hex( vat ), ServerFixture.Target( skirt.Serial ) ) );
			Assert.Equal( 12032, skirt.Hue );
			Item stone = new Item( 4963 );
			pm.AddToBackpack( stone );
			Assert.Contains( "Das könnt ihr nicht färben", Run( client, "/use " + Hex( vat ), ServerFixture.Target( stone.Serial ) ) );
		}

		[Fact]
		public void BundleUnpacksIntoThePackOrOntoTheGround()
		{
			PlayerMobile pm = Login( 12034, "Packer" ).State.Mobile;
			// The MultiItem's ints are 12035, 12035, 12036, 0; the RandomMultiItem's are 12036,
			// 10000, 12035, 0.
			AddProduct( 12034, "Buendel", "MultiItem", 12035, 12035, 12036, 0 );
			AddProduct( 12035, "Rolle", null );
			AddProduct( 12036, "Schnur", null );
			AddProduct( 12037, "Wundertuete", "RandomMultiItem", 12036, 10000, 12035, 0 );

			Item bundle = Make( 12034 );
			pm.AddToBackpack( bundle );
			// Entering the pack unpacks the bundle: it is deleted, and two Rolle and one Schnur
			// appear in the pack.
			Assert.True( bundle.Deleted );
			Assert.Equal( 2, pm.Backpack.FindItemsByType( typeof( Item ) ).Count( i => i.ManufactureID == 12035 ) );
			Assert.NotNull( pm.Backpack.FindItemByManufactureID( 12036 ) );

			// Placed on the ground, the bag unpacks there: it is deleted, and exactly one Schnur
			// lies on its tile.
			Item bag = Near( pm, Make( 12037 ), 1 );
			Assert.True( bag.Deleted );
			Assert.Equal( 1, pm.Map.GetItemsInRange( bag.Location, 0 ).Cast<Item>().Count( i => i.ManufactureID == 12036 ) );
		}

		[Fact]
		public void NpcItemSummonsAControlledNpcAndIsUsedUp()
		{
			ConsoleClient client = Login( 12035, "Beschwoerer" );
			PlayerMobile pm = client.State.Mobile;
			AddNpcType( 12035, 0, "Falke", "bodyid=225" );
			// The whistle's int is the NPC type 12035 defined just above.
			AddProduct( 12038, "Falkenpfeife", "NPCItem", 12035 );
			Item whistle = Make( 12038 );
			pm.AddToBackpack( whistle );

			Run( client, "/use " + Hex( whistle ) );

			// Single requires exactly one NPC controlled by the player. It appears on his tile,
			// the whistle is used up, and the NPC is deleted because it lives in the shared world.
			BaseNPC falcon = World.Mobiles.Values.OfType<BaseNPC>().Single( n => n.ControlMaster == pm );
			Assert.Equal( pm.Location, falcon.Location );
			Assert.True( whistle.Deleted );
			falcon.Delete();
		}

		/// <summary>
		/// A light of the factory: lit 2000, burnt out 2001, burning a minute, lit by tool type 12040, refilled by product 12041.
		/// </summary>
		private static Lichtquelle Light( int id, int reFlammable )
		{
			// The sixth int is the burning time, 1 here; the candle later uses 0. reFlammable
			// fills the tenth int.
			AddProduct( id, "Fackel", "Lichtquelle", 2000, 2001, 0, 0, 0, 1, 12040, 12041, 0, reFlammable, 1 );
			Item light = Make( id );
			// Graphic 1999 is the starting look, and refilling or putting out returns to it.
			light.ItemID = 1999;
			return (Lichtquelle)light;
		}

		[Fact]
		public void LightIsLitByItsToolBurnsOutAndIsRefilled()
		{
			ConsoleClient client = Login( 12040, "Laternenmann" );
			PlayerMobile pm = client.State.Mobile;
			Sql( "DELETE FROM werkzeuge WHERE wer_herstellungsid=12042" );
			// Tinder 12042 is registered as a tool of type 12040, the type that lights the torch.
			// The oil's product id 12041 is the torch's refill.
			Sql( "INSERT INTO werkzeuge SET wer_herstellungsid=12042, typ=12040" );
			Lichtquelle torch = Light( 12043, 1 );
			Item tinder = new Item( 3873 ) { ManufactureID = 12042 }, oil = new Item( 3873 ) { ManufactureID = 12041 };
			pm.AddToBackpack( torch );
			pm.AddToBackpack( tinder );
			pm.AddToBackpack( oil );

			// A fresh torch offers both lighting and refilling.
			Assert.Contains( "entzünden oder auffüllen?", Run( client, "/use " + Hex( torch ) ) );
			Run( client, ServerFixture.Target( tinder.Serial ) );
			Assert.True( torch.Burning );
			Assert.Equal( 2000, torch.ItemID );
			// One Elapse of the Lichtquelle timers burns the torch out, with graphic 2001.
			Elapse( typeof( Lichtquelle ) );
			Assert.True( torch.BurntOut );
			Assert.Equal( 2001, torch.ItemID );

			// Once burnt out, only refilling is asked for.
			Assert.Contains( "Womit wollt ihr diese Lichtquelle auffüllen?", Run( client, "/use " + Hex( torch ) ) );
			Assert.Contains( "Ihr habt die Lichtquelle wieder befüllt", Run( client, ServerFixture.Target( oil.Serial ) ) );
			Assert.Equal( 1999, torch.ItemID );
			Assert.True( oil.Deleted );
			// Refilling restores graphic 1999, uses up the oil and resets the burning time to one
			// minute.
			Assert.Equal( TimeSpan.FromMinutes( 1 ), torch.Duration );

			// a light without a burning time burns without end and can be lit
			AddProduct( 12047, "Kerze", "Lichtquelle", 2000, 2001, 0, 0, 0, 0, 12040, 12041, 0, 1, 1 );
			Item candle = Make( 12047 );
			pm.AddToBackpack( candle );
			Assert.Contains( "Womit wollt ihr diese Lichtquelle entzünden?", Run( client, "/use " + Hex( candle ) ) );
		}

		[Fact]
		public void LightKeepsItsTimeWhenPutOutUnlessItCannotBeRelit()
		{
			// The torch can be relit (reFlammable 1); the candle can't (0).
			Lichtquelle torch = Light( 12044, 1 ), candle = Light( 12045, 0 );

			torch.Burning = true;
			// saved while burning, it burns on after the restart with the time it had left
			torch = Reloaded( torch );
			Assert.True( torch.Burning );
			torch.Burning = false;
			// The time left after the reload lies between 50 seconds and one minute. Put out, the
			// torch keeps that time and goes back to graphic 1999.
			Assert.InRange( torch.Duration, TimeSpan.FromSeconds( 50 ), TimeSpan.FromMinutes( 1 ) );
			Assert.False( torch.BurntOut );
			Assert.Equal( 1999, torch.ItemID );

			// Putting out a candle that can't be relit burns it out: no time left and graphic
			// 2001.
			candle.Burning = true;
			candle.Burning = false;
			Assert.True( candle.BurntOut );
			Assert.Equal( TimeSpan.Zero, candle.Duration );
			Assert.Equal( 2001, candle.ItemID );
		}

		[Fact]
		public void ElvenLanternGivesTheLargeLightWhileBurning()
		{
			ConsoleClient client = Login( 12041, "Elbenfreund" );
			ME.Items.Lights.ElbenLaterne lantern = new ME.Items.Lights.ElbenLaterne();
			// The lantern is worn on the character before it is used.
			client.State.Mobile.EquipItem( lantern );

			// The first use lights it with graphic 10208 and the Circle300 light; the second use
			// changes the graphic to 10213.
			Run( client, "/use " + Hex( lantern ) );
			Assert.True( lantern.Burning );
			Assert.Equal( 10208, lantern.ItemID );
			Assert.Equal( LightType.Circle300, lantern.Light );
			Run( client, "/use " + Hex( lantern ) );
			Assert.Equal( 10213, lantern.ItemID );
		}

		[Fact]
		public void DiceAreThrownAndCanBeLoadedOnce()
		{
			ConsoleClient client = Login( 12042, "Spieler" );
			Wuerfel dice = new Wuerfel();
			client.State.Mobile.AddToBackpack( dice );

			// The entry opens a text input. Gump button 1 with field 0 set to 9.5 loads the dice.
			Assert.Contains( "[gump TextInputGump]", Menu( client, dice, "Würfel manipulieren" ) );
			Run( client, "/gump 1 0=9.5" );
			Assert.Equal( 9.5, dice.Mittelwert );
			// Once loaded, the entry is no longer in the menu.
			Assert.DoesNotContain( "Würfel manipulieren", Run( client, "/menu " + Hex( dice ) ) );
			// Throwing the single die shows 6 in the emote.
			Assert.Contains( "*Spieler würfelt 6*", Run( client, "/use " + Hex( dice ) ) );

			// a count below one gives one die
			Menu( client, dice, "Würfelanzahl (1) ändern" );
			// A count of -3 is raised to 1.
			Run( client, "/gump 1 0=-3" );
			Assert.Equal( 1, dice.Anzahl );
		}

		[Fact]
		public void LaserPointerFlashesAnItemOrMarksTheGroundForAMoment()
		{
			ConsoleClient client = Login( 12043, "Zeiger" );
			PlayerMobile pm = client.State.Mobile;
			LaserPointer pointer = new LaserPointer();
			pm.AddToBackpack( pointer );
			// The barrel stands two tiles east with hue 5, which has to come back later.
			Item barrel = Near( pm, new Item( 3703 ) { Hue = 5 }, 2 );

			// Targeting the item changes its hue to 38 until the LaserPointer timer runs.
			Run( client, "/use " + Hex( pointer ), ServerFixture.Target( barrel.Serial ) );
			Assert.Equal( 38, barrel.Hue );
			Elapse( typeof( LaserPointer ) );
			Assert.Equal( 5, barrel.Hue );

			// A ground target three tiles east shows its coordinates and puts an item of graphic
			// 7888 there, which is deleted when the timer runs.
			string shown = Run( client, "/use " + Hex( pointer ), String.Format( "/target {0} {1} 0", pm.X + 3, pm.Y ) );
			Assert.Contains( String.Format( "X={0} Y={1} Z=0", pm.X + 3, pm.Y ), shown );
			Item mark = pm.Map.GetItemsInRange( new Point3D( pm.X + 3, pm.Y, 0 ), 0 ).Cast<Item>().Single( i => i.ItemID == 7888 );
			Elapse( typeof( LaserPointer ) );
			Assert.True( mark.Deleted );
		}

		[Fact]
		public void RopeIsClimbedStepByStepToItsEnd()
		{
			ConsoleClient client = Login( 12044, "Kletterer" );
			PlayerMobile pm = client.State.Mobile;
			Rope rope = Near( pm, new Rope(), 1 );
			// The top lies five tiles along y at z 40 on the same map. ClimUp selects the upward
			// climb.
			Point3D top = new Point3D( pm.X, pm.Y + 5, 40 );
			rope.TargetLocation = top;
			rope.TargetMap = pm.Map;
			rope.ClimUp = true;

			Assert.Contains( "Ihr beginnt vorsichtig hinauf zu klettern", Run( client, "/use " + Hex( rope ) ) );
			// Each Elapse runs one climbing step, and ten passes bring the climber to the top.
			for ( int i = 0; i < 10; i++ )
				Elapse( typeof( RopeTimer ) );

			Assert.Equal( top, pm.Location );
			Assert.Contains( "Ihr seid das Seil hinauf geklettert", client.State.Output.ToString() );
		}

		[Fact]
		public void LeverTeleportsAndRestsForItsDelay()
		{
			ConsoleClient client = Login( 12045, "Hebler" );
			PlayerMobile pm = client.State.Mobile;
			Point3D start = pm.Location, dest = new Point3D( pm.X + 20, pm.Y, pm.Z );
			// The lever takes the destination, the map, graphic 4245 and a five second rest,
			// followed by further values and the two messages.
			Teleport_Hebel lever = Near( pm, new Teleport_Hebel( dest, pm.Map, 4245, TimeSpan.FromSeconds( 5 ), 1, 0x225, "Jemand zieht den Hebel", 5, "Ihr zieht den Hebel" ), 1 );

			// Pulling teleports the player to dest and switches the lever to graphic 4245.
			Assert.Contains( "Ihr zieht den Hebel", Run( client, "/use " + Hex( lever ) ) );
			Assert.Equal( dest, pm.Location );
			Assert.Equal( 4245, lever.ItemID );
			// saved while resting, it rests on after the restart
			lever = Reloaded( lever );

			// After the reload the player is back at the start; pulling again does nothing while
			// the lever rests.
			pm.MoveToWorld( start, pm.Map );
			Run( client, "/use " + Hex( lever ) );
			Assert.Equal( start, pm.Location );
			// Running the lever's timer ends the rest and sets graphic 4244.
			Elapse( typeof( Teleport_Hebel ) );
			Assert.Equal( 4244, lever.ItemID );
		}

		[Fact]
		public void OwnerMountsARideableNpcThroughItsMountItem()
		{
			ConsoleClient client = Login( 12046, "Reiterin" );
			PlayerMobile pm = client.State.Mobile;
			// reitbar and reit_itemid make the NPC rideable, with mount graphic 16031.
			AddNpcType( 12046, 0, "Pony", "bodyid=225, reitbar=1, reit_itemid=16031" );
			BaseNPC pony = new BaseNPC( 12046 );
			pony.MoveToWorld( new Point3D( pm.X + 1, pm.Y, pm.Z ), pm.Map );
			// The player becomes the pony's ControlMaster, and his double-click mounts it.
			pony.ControlMaster = pm;

			Run( client, "/use " + Hex( pony ) );

			// A MountItem with graphic 16031 sits on the Mount layer, and the pony itself is moved
			// to Map.Internal.
			Item mount = pm.FindItemOnLayer( Layer.Mount );
			Assert.Equal( 16031, mount.ItemID );
			Assert.Equal( "MountItem", mount.GetType().Name );
			Assert.Equal( Map.Internal, pony.Map );
			// The riding entry plays animation 29.
			Assert.Contains( "animates 29", Menu( client, pm, "Animationen > Pferd anspornen" ) );
			pony.Rider = null;
			pony.Delete();
		}
		#endregion

		#region World fixtures and staff items
		/// <summary>
		/// Puts the mobiles side by side at a spot of their own (nobody else stands in their way), once the new
		/// characters have regained some stamina.
		/// </summary>
		private static void Alone( params ConsoleClient[] clients )
		{
			// Spot x = 3000 + (first client's CharID % 1000) * 10, y = 3000 + index. For example,
			// CharID 12054 with two clients gives 3540, 3000 and 3540, 3001.
			for ( int i = 0; i < clients.Length; i++ )
				clients[i].State.Mobile.MoveToWorld( new Point3D( 3000 + ( clients[0].State.Mobile.CharID % 1000 ) * 10, 3000 + i, 0 ), Map.Mittelerde );

			// Regeneration timers are found by their text and run once.
			Elapse( "Server.Mobile.Regenerate" );
		}

		private static T At<T>( Map map, Point3D p ) where T : Item
		{
			// Single throws unless exactly one item of T lies on that exact point.
			return map.GetItemsInRange( p, 0 ).OfType<T>().Single();
		}

		[Fact]
		public void SpawnStoneIsPlacedByCommandAndRespawnsItsNpc()
		{
			ConsoleClient gm = Login( 12050, "Hueter", AccessFlag.EGM );
			PlayerMobile pm = gm.State.Mobile;
			AddNpcType( 12050, 0, "Wolf12050", "bodyid=225" );

			// The command places the stone on the targeted tile, two tiles east.
			Run( gm, "[Spawnstein", String.Format( "/target {0} {1} 0", pm.X + 2, pm.Y ) );
			Spawnstein stone = At<Spawnstein>( pm.Map, new Point3D( pm.X + 2, pm.Y, 0 ) );
			stone.MonsterID = 12050;
			stone.Spawnzeit = 2;
			// The stone's name follows the NPC type's name.
			Assert.Equal( "Spawnstein Wolf12050", stone.Name );

			// The first pass spawns nothing, and the second puts the wolf on the stone's tile.
			Elapse( typeof( Spawnstein ) );
			Assert.Null( stone.NPC );
			Elapse( typeof( Spawnstein ) );
			Assert.Equal( "Wolf12050", stone.NPC.Name );
			Assert.True( stone.NPC.InRange( stone, 0 ) );

			// After the NPC is deleted, two passes bring a new one, and stone.NPC then refers to
			// it.
			stone.NPC.Delete();
			Elapse( typeof( Spawnstein ) );
			Elapse( typeof( Spawnstein ) );
			Assert.False( stone.NPC.Deleted );
			stone.NPC.Delete();
			// Radius 3 survives the reload, and then the stone is deleted.
			stone.Radius = 3;
			stone = Reloaded( stone );
			Assert.Equal( 3, stone.Radius );
			stone.Delete();
		}

		[Fact]
		public void StoryPlateTellsItsTextToWhoeverStepsOnItThenRests()
		{
			ConsoleClient gm = Login( 12051, "Erzaehler", AccessFlag.EGM );
			ConsoleClient player = Login( 12052, "Wanderer" );
			PlayerMobile pm = player.State.Mobile;
			Alone( player );

			// The game master places the plate one tile east at the player's z, and its text is
			// set directly.
			Run( gm, "[Storyplatte", String.Format( "/target {0} {1} {2}", pm.X + 1, pm.Y, pm.Z ) );
			Storyplatte plate = At<Storyplatte>( pm.Map, new Point3D( pm.X + 1, pm.Y, pm.Z ) );
			plate.text = "Ein kalter Wind weht";

			// Stepping on tells the text. Stepping off and on again at once does not, until the
			// Storyplatte timer runs.
			Assert.Contains( "Ein kalter Wind weht", Run( player, "/move east" ) );
			Assert.DoesNotContain( "Ein kalter Wind weht", Run( player, "/move west", "/move east" ) );
			Elapse( typeof( Storyplatte ) );
			Assert.Contains( "Ein kalter Wind weht", Run( player, "/move west", "/move east" ) );
			// saved while it rests, it rests its cooldown again after the restart
			plate = Reloaded( plate );
			Elapse( typeof( Storyplatte ) );
			Assert.Contains( "Ein kalter Wind weht", Run( player, "/move west", "/move east" ) );
			// a cooldown changed while it rests starts the rest again
			plate.cooldown = 1;
			Elapse( typeof( Storyplatte ) );
			Assert.Contains( "Ein kalter Wind weht", Run( player, "/move west", "/move east" ) );
			plate.Delete();
		}

		[Fact]
		public void FactoryItemSpawnerPutsANewItemOnItsSpotWhenTheLastIsTaken()
		{
			PlayerMobile pm = Login( 12053, "Sammlerin" ).State.Mobile;
			// The spawner's ints are 12054, the product it puts out, and 1.
			AddProduct( 12053, "Pilzstelle", "ItemSpawner", 12054, 1 );
			AddProduct( 12054, "Pilz", "SchmiedeZwischenprodukt" );
			Item spawner = Near( pm, Make( 12053 ), 1 );

			// The first pass puts one mushroom on the spawner's tile. The second adds none while
			// that one lies there.
			Elapse( typeof( ItemSpawner ) );
			Item mushroom = pm.Map.GetItemsInRange( spawner.Location, 0 ).Cast<Item>().Single( i => i.ManufactureID == 12054 );
			Elapse( typeof( ItemSpawner ) );
			Assert.Single( pm.Map.GetItemsInRange( spawner.Location, 0 ).Cast<Item>().Where( i => i.ManufactureID == 12054 ) );

			// Taking the mushroom into the pack lets the next pass put out a new one.
			pm.AddToBackpack( mushroom );
			Elapse( typeof( ItemSpawner ) );
			Assert.Single( pm.Map.GetItemsInRange( spawner.Location, 0 ).Cast<Item>().Where( i => i.ManufactureID == 12054 ) );
			// after a restart the item still lying there is the last one spawned
			spawner = Reloaded( spawner );
			Elapse( typeof( ItemSpawner ) );
			Assert.Single( pm.Map.GetItemsInRange( spawner.Location, 0 ).Cast<Item>().Where( i => i.ManufactureID == 12054 ) );
			// WaitUntil polls until the item log holds a row for the taken mushroom's serial.
			WaitUntil( () => Value( "SELECT 1 FROM logdb.item_log WHERE item_serial_1={0}", mushroom.Serial.Value ) != null );
			Assert.NotNull( Value( "SELECT 1 FROM logdb.item_log WHERE item_serial_1={0}", mushroom.Serial.Value ) );

			// a deleted spawner puts nothing more on its spot
			spawner.Delete();
			// After the spawner is deleted, the lying mushroom can still be taken, and no new one
			// appears.
			pm.AddToBackpack( pm.Map.GetItemsInRange( spawner.Location, 0 ).Cast<Item>().Single( i => i.ManufactureID == 12054 ) );
			Elapse( typeof( ItemSpawner ) );
			Assert.Empty( pm.Map.GetItemsInRange( spawner.Location, 0 ).Cast<Item>().Where( i => i.ManufactureID == 12054 ) );
		}

		[Fact]
		public void TextPlateShowsItsTextToTheWalkerOrToAllAround()
		{
			ConsoleClient client = Login( 12054, "Leser" );
			ConsoleClient other = Login( 12055, "Nachbar" );
			PlayerMobile pm = client.State.Mobile;
			Alone( client, other );
			// The plate lies one tile east, and stepping on shows its text only to the walker.
			Textplatte plate = Near( pm, new Textplatte { Text = "Hier ruht Balin" }, 1 );

			Assert.Contains( "Hier ruht Balin", Run( client, "/move east" ) );
			Assert.DoesNotContain( "Hier ruht Balin", other.State.Output.ToString() );
			// With Oeffentlich set, the neighbour next to the plate also gets the text after the
			// walker steps off and on.
			plate.Oeffentlich = true;
			Run( client, "/move west", "/move east" );
			Assert.Contains( "Hier ruht Balin", other.State.Output.ToString() );
			plate.Delete();
		}

		[Fact]
		public void SwampAndWalkwayPlatesWearOutThePlayerWhoStepsOnThem()
		{
			ConsoleClient client = Login( 12056, "Pechvogel" );
			PlayerMobile pm = client.State.Mobile;
			Alone( client );
			TotensumpfPlatte swamp = Near( pm, new TotensumpfPlatte { ShowMsg = true }, 1 );
			// Stamina 20 drops to 19 on the step into the swamp.
			pm.Ausdauer = 20;

			Assert.Contains( "ich versinke immer weiter im Schlamm!", Run( client, "/move east" ) );
			Assert.Equal( 19, pm.Ausdauer );

			MoriaStegPlatte walkway = Near( pm, new MoriaStegPlatte(), 1 );
			// With hit points at 30, the walkway's timer moves the player to 4968, 1510, 80 and
			// leaves stamina 1 and hit points 22.
			pm.Trefferpunkte = 30;
			Assert.Contains( "wird von einer unbekannten Kreatur ins Wasser gezogen", Run( client, "/move east" ) );
			Elapse( typeof( MoriaStegPlatte ) );
			Assert.Equal( new Point3D( 4968, 1510, 80 ), pm.Location );
			Assert.Equal( 1, pm.Ausdauer );
			Assert.Equal( 22, pm.Trefferpunkte );
			swamp.Delete();
			walkway.Delete();
		}

		[Fact]
		public void DreamItemVanishesWhenItLeavesItsOwnersPack()
		{
			ConsoleClient client = Login( 12057, "Traeumerin" );
			PlayerMobile pm = client.State.Mobile;
			// The two dream items are made with 0 and 1.
			ME.Items.Death.DeathItem first = new ME.Items.Death.DeathItem( 0 ), second = new ME.Items.Death.DeathItem( 1 );
			pm.AddToBackpack( first );
			pm.AddToBackpack( second );
			Item chest = Near( pm, new Server.Items.Backpack(), 1 );

			// The first is dropped on the ground one tile along y, and the second into a backpack
			// lying on the ground.
			Run( client, String.Format( "/drop {0} {1} {2} {3}", Hex( first ), pm.X, pm.Y + 1, pm.Z ), "/drop " + Hex( second ) + " " + Hex( chest ) );

			Assert.True( first.Deleted );
			Assert.True( second.Deleted );
			// Both vanish; the second's hue is entry 1 of Config.DeathItemColors.
			Assert.Equal( Config.DeathItemColors[1], second.Hue );

			// a gate read from a save keeps its serial
			ME.Items.Death.DeathGate gate = new ME.Items.Death.DeathGate( 0 );
			Assert.Equal( gate.Serial, Reloaded( gate ).Serial );
		}

		[Fact]
		public void DrawbridgeIsBuiltByTheGameMasterAndLoweredAndRaisedByItsTrigger()
		{
			ConsoleClient gm = Login( 12058, "Brueckenwart", AccessFlag.DEV, level: "GameMaster" );
			PlayerMobile pm = gm.State.Mobile;
			Alone( gm );
			// The master point lies five tiles back along y at z 0.
			Point3D master = new Point3D( pm.X, pm.Y - 5, 0 );
			// With both corners of RTile 0 on the master point, exactly one bridge is placed
			// there.
			Run( gm, "[RTile 0 EsgarothBridge", String.Format( "/target {0} {1} 0", master.X, master.Y ), String.Format( "/target {0} {1} 0", master.X, master.Y ) );
			EsgarothBridge bridge = At<EsgarothBridge>( pm.Map, master );

			// Using the bridge builds the trigger at -2, +8, z 40 and the raised part at -6, +4, z
			// 0, relative to the master point.
			Run( gm, "/use " + Hex( bridge ) );
			EsgarothBridgeTrigger trigger = At<EsgarothBridgeTrigger>( pm.Map, new Point3D( master.X - 2, master.Y + 8, 40 ) );
			EsgarothBridgeMulti raised = At<EsgarothBridgeMulti>( pm.Map, new Point3D( master.X - 6, master.Y + 4, 0 ) );

			// The trigger removes the raised part and puts a lowering piece at -3, +6, 20. Four
			// passes move it to -3, +5, 15 with graphic 10993.
			Run( gm, "/use " + Hex( trigger ) );
			Assert.True( raised.Deleted );
			EsgarothBridgeItem lowering = At<EsgarothBridgeItem>( pm.Map, new Point3D( master.X - 3, master.Y + 6, 20 ) );
			for ( int i = 0; i < 4; i++ )
				Elapse( typeof( EsgarothBridgeItem ) );
			Assert.Equal( new Point3D( master.X - 3, master.Y + 5, 15 ), lowering.Location );
			Assert.Equal( 10993, lowering.ItemID );

			// Triggering again and running four passes removes the piece and brings back exactly
			// one raised part, which At checks.
			Run( gm, "/use " + Hex( trigger ) );
			for ( int i = 0; i < 4; i++ )
				Elapse( typeof( EsgarothBridgeItem ) );
			Assert.True( lowering.Deleted );
			At<EsgarothBridgeMulti>( pm.Map, new Point3D( master.X - 6, master.Y + 4, 0 ) );
			bridge.Delete();
		}

		[Fact]
		public void ToggleTilesChangeColourUnderfootAndTheLinkerResetsAnArea()
		{
			ConsoleClient gm = Login( 12059, "Fliesenleger", level: "GameMaster" );
			ConsoleClient player = Login( 12060, "Huepfer" );
			PlayerMobile pm = player.State.Mobile;
			Alone( player, gm );
			// The neighbour tile lies at +1, and self tiles at +2 with hue 7 and at +3 with hue 0.
			ToggleNeighborTile step = Near( pm, new ToggleNeighborTile(), 1 );
			ToggleSelfTile side = Near( pm, new ToggleSelfTile { Hue = 7 }, 2 ), far = Near( pm, new ToggleSelfTile(), 3 );

			// Stepping onto the neighbour tile sets it and the tile at +2 to 33, and +3 stays 0.
			// The game master's use then turns the far tile to 33.
			Run( player, "/move east" );
			Assert.Equal( 33, step.Hue );
			Assert.Equal( 33, side.Hue );
			Assert.Equal( 0, far.Hue );
			Run( gm, "/use " + Hex( far ) );
			Assert.Equal( 33, far.Hue );

			ToggleTileLinker linker = new ToggleTileLinker();
			gm.State.Mobile.AddToBackpack( linker );
			Assert.Contains( "[gump ToggleTileLinkerGump]", Run( gm, "/use " + Hex( linker ) ) );
			// After the step, pm.X is one higher, so the rectangle from pm.X to pm.X + 2 covers
			// all three tiles. The reset gives 0, 7 and 0, so the side tile returns to its
			// starting hue.
			Run( gm, "/gump 2", String.Format( "/target {0} {1} 0", pm.X, pm.Y ), String.Format( "/target {0} {1} 0", pm.X + 2, pm.Y ) );
			Assert.Equal( 0, step.Hue );
			Assert.Equal( 7, side.Hue );
			Assert.Equal( 0, far.Hue );
			step.Delete(); side.Delete(); far.Delete();
		}

		[Fact]
		public void StorageChestTakesOnlyItsOwnersThingsAndOpensForStaff()
		{
			ConsoleClient client = Login( 12061, "Einlagerer" );
			ConsoleClient other = Login( 12062, "Langfinger" );
			ConsoleClient gm = Login( 12065, "Lagermeister", level: "GameMaster" );
			PlayerMobile pm = client.State.Mobile;
			Alone( client, other, gm );
			// The chest is made for the owner's id 12061 and placed on his tile.
			LagerarbeiterKiste chest = pm.AddLagerarbeiterKiste( 12061 );
			chest.MoveToWorld( pm.Location, pm.Map );
			Item sack = new Item( 3873 ), stone = new Item( 4963 );
			pm.AddToBackpack( sack );
			other.State.Mobile.AddToBackpack( stone );

			// The owner's drop is taken, and another player's drop bounces.
			Assert.Contains( "[drop]", Run( client, "/drop " + Hex( sack ) + " " + Hex( chest ) ) );
			Assert.Contains( "[bounce]", Run( other, "/drop " + Hex( stone ) + " " + Hex( chest ) ) );
			// The owner opening it gets no output at all, while the game master gets the
			// container.
			Assert.Equal( "", Run( client, "/use " + Hex( chest ) ) );
			Assert.Contains( "[container]", Run( gm, "/use " + Hex( chest ) ) );
			chest.Delete();
		}

		[Fact]
		public void PlateTakesOnlyFood()
		{
			ConsoleClient client = Login( 12063, "Koch" );
			PlayerMobile pm = client.State.Mobile;
			AddProduct( 12063, "Teller", "Teller" );
			// The bread is food, so the plate takes it; the spoon is a plain item and bounces.
			AddProduct( 12064, "Brot", "Nahrung", 1, 20, 0, 0 );
			Item plate = Near( pm, Make( 12063 ), 1 ), bread = Make( 12064 ), spoon = new Item( 2552 );
			pm.AddToBackpack( bread );
			pm.AddToBackpack( spoon );

			Assert.Contains( "[drop]", Run( client, "/drop " + Hex( bread ) + " " + Hex( plate ) ) );
			Assert.Contains( "[bounce]", Run( client, "/drop " + Hex( spoon ) + " " + Hex( plate ) ) );
			Assert.Equal( plate, bread.Parent );
			plate.Delete();
		}

		[Fact]
		public void StaffPlacesTestItemsByTypeName()
		{
			ConsoleClient dev = Login( 12064, "Tueftler", AccessFlag.DEV );
			PlayerMobile pm = dev.State.Mobile;
			Alone( dev );

			// RTile 0 over x + 1 to x + 2 places one DummyWerkzeug on each tile.
			Run( dev, "[RTile 0 DummyWerkzeug", String.Format( "/target {0} {1} 0", pm.X + 1, pm.Y ), String.Format( "/target {0} {1} 0", pm.X + 2, pm.Y ) );

			// Both lie within range 2, and each is a tool with ManufactureID 50000.
			Assert.Equal( 2, pm.Map.GetItemsInRange( pm.Location, 2 ).OfType<ME.Items.Testing.DummyWerkzeug>().Count( t => t.IsTool && t.ManufactureID == 50000 ) );
		}
		#endregion
	}
}
