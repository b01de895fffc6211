/*
 * Tests of the shard's typed staff and player commands, each run through the console client. Every
 * test logs in characters with the AccessFlag its commands require. It seeds the tables a command
 * reads, types the command with its targets, prompts and gump buttons through Run, and checks the
 * output, the world or the database. When a command answers later, WaitFor or a polling loop waits
 * for its text. Objects a test places are deleted where later tests could find them at the same
 * spot.
 */
using System;
using System.IO;
using System.Threading;
using Server.Items;
using Server.ME;
using Server.ME.Items;
using Server.ME.Items.Manufacture;
using Server.ME.KI;
using Server.ME.Mobiles;
using Server.Mobiles;
using Server.Network;
using Xunit;
using static Server.Tests.ServerFixture;

namespace Server.Tests
{
	/// <summary>
	/// The shard's own typed commands of HandlerDefinition, each group through the console client.
	/// </summary>
	[Collection( "Server" )]
	public class RegisteredCommandTests
	{
		/// <summary>
		/// Writes one row into the herstellung table with fixed costs and a one-second duration.
		/// endprodukt decides whether the row counts as an end product, as ItemRepairs uses for its
		/// chest.
		/// </summary>
		private static void AddProduct( int id, string name, string nameInterface, int rezept, int bild, int endprodukt )
		{
			Sql( "DELETE FROM herstellung WHERE her_herstellungsid={0}", id );
			Sql( "INSERT INTO herstellung SET her_herstellungsid={0}, ist_endprodukt={5}, ist_werkzeug=0, anzahl=1, rezeptid={3}, bildid_1={4}, name='{1}', name_interface='{2}', beschreibung='{1} zum Testen', geschlecht='n', geldwert=1, dauer=1, xp_klasse=1, werkzeug=4, container=4, freigeschalten=1, ressourcen=''", id, name, nameInterface, rezept, bild, endprodukt );
		}

		[Fact]
		public void NReachesEveryOnlinePlayerInTurn()
		{
			ConsoleClient staff = Login( 11001, "Streife", AccessFlag.SupportCounsiI );
			ConsoleClient player = Login( 11002, "Einsiedler", AccessFlag.None );
			player.State.Mobile.MoveToWorld( new Point3D( 3200, 3201, 0 ), Map.Mittelerde );

			// The loop runs at most NetStates plus one times, so one full round of [n through all
			// online players has to land on the hermit.
			for ( int i = 0; i <= NetState.Instances.Count && staff.State.Mobile.Location != player.State.Mobile.Location; i++ )
				Run( staff, "[n" );

			Assert.Equal( player.State.Mobile.Location, staff.State.Mobile.Location );
		}

		[Fact]
		public void HelpCallAndComplaintAppearInTheStaffListsWithTheCharacterSheet()
		{
			ConsoleClient player = Login( 11003, "Hilfesucher", AccessFlag.None );
			ConsoleClient staff = Login( 11004, "Helferin", AccessFlag.Admin );
			Sql( "DELETE FROM calls WHERE charid IN (11003,11004)" );

			// The help call is sent by gump button 3 with switch 10 and the text in entry 5.
			Run( player, "[Hilfe", "/gump 3 10 5=Ich stecke fest" );
			WaitFor( player, "Ruf Abgeschickt" );
			Run( player, "[Beschwerde", Target( staff.State.Mobile ), "/prompt Er war frech" );
			// The staff member opens the call list, the detail of the first call, then the
			// character sheet (gump 5), and finally the complaint list.
			Run( staff, "[rl" );
			WaitFor( staff, "[gump GMPG]" );
			Run( staff, "/gump 3" );
			WaitFor( staff, "[gump GMPageDetail]" );
			Run( staff, "/gump 5", "[bl" );
			WaitFor( staff, "[gump CasePG]" );

			Assert.Contains( "Hilfesucher(11003) | Technik", staff.State.Output.ToString() );
			Assert.Contains( "[gump CharSheet] Hilfesucher | CharID 11003", staff.State.Output.ToString() );
			Assert.Contains( "[gump CasePG]", staff.State.Output.ToString() );
			// The complaint is stored against the character it targeted (charid), with the
			// complainant in charid_accusator and call type B.
			Assert.Equal( "Er war frech", Value( "SELECT message FROM calls WHERE charid=11004 AND charid_accusator=11003 AND call_type='B'" ) );
		}

		[Fact]
		public void MarkedErrorsAreWrittenToTheStaffFiles()
		{
			ConsoleClient client = Login( 11005, "Kartograf", AccessFlag.None );

			Run( client, "[MarkMapError", "/target 1001 1002 0", "/prompt Loch", "[MarkStaticError", "/target 1003 1004 0", "/prompt Baum schwebt", "[MarkBuildingError", "/target 1005 1006 0", "/prompt Wand fehlt" );

			// Each of the three commands appends its target position, the map name and the prompt
			// text to its own file.
			Assert.Contains( "1001 1002 0 Mittelerde - Loch, gemeldet von Kartograf", File.ReadAllText( "e:/www/staff/maperrors.txt" ) );
			Assert.Contains( "1003 1004 0 Mittelerde - Baum schwebt", File.ReadAllText( "e:/www/staff/staticerrors.txt" ) );
			Assert.Contains( "1005 1006 0 Mittelerde - Wand fehlt", File.ReadAllText( "e:/www/staff/buildingerrors.txt" ) );
		}

		[Fact]
		public void StatusTextsAnswerTheCharacter()
		{
			ConsoleClient client = Login( 11006, "Fragesteller", AccessFlag.None );

			Assert.Contains( "[message] Du bist ein wenig hungrig", Run( client, "[Hunger" ) );
			Assert.Contains( "[message] Server-Version: 0.4.5-1-devel", Run( client, "[Version" ) );
			Assert.Contains( "[message] Ihr seid am Leben", Run( client, "[TodInfo" ) );
		}

		[Fact]
		public void WerkzeugPutsTheToolInHandIntoThePack()
		{
			ConsoleClient client = Login( 11007, "Handwerker", AccessFlag.None );
			Item hammer = new Item( 0x13E3 );
			// FirstValid is the layer checked for the tool in hand, so the command has to move it
			// into the pack.
			hammer.Layer = Layer.FirstValid;
			client.State.Mobile.EquipItem( hammer );

			Run( client, "[werkzeug" );

			Assert.Equal( client.State.Mobile.Backpack, hammer.Parent );
		}

		[Fact]
		public void MerkenLoeschenMakesTheCharacterUnknownAgain()
		{
			ConsoleClient knower = Login( 11008, "Kenner", AccessFlag.None );
			ConsoleClient known = Login( 11009, "Vergessene", AccessFlag.SupportCounsiI );
			// The knower remembers the other character under a name, which [MerkenLöschen then
			// removes for every knower.
			Run( knower, "[merken Vergessene", Target( known.State.Mobile ) );

			Run( known, "[MerkenLöschen" );

			Assert.Equal( "Unbekannt", known.State.Mobile.GetNameFor( knower.State.Mobile ) );
		}

		[Fact]
		public void AktionXAnimatesTheTarget()
		{
			ConsoleClient staff = Login( 11010, "Regisseur", AccessFlag.QuestGM );
			ConsoleClient player = Login( 11011, "Darsteller", AccessFlag.None );

			// The emote name is turned into the animation number 32 for the target's serial.
			Assert.Contains( player.State.Mobile.Serial.Value.ToString( "X8" ) + " animates 32", Run( staff, "[AktionX verbeugen", Target( player.State.Mobile ) ) );
		}

		[Fact]
		public void HOpensTheCraftingGumpAndHStopClosesIt()
		{
			ConsoleClient client = Login( 11012, "Lehrling", AccessFlag.None );

			Run( client, "[H" );
			WaitFor( client, "[gump CategorizedManufactureGump]" );

			Assert.Contains( "[gump CategorizedManufactureGump]", client.State.Output.ToString() );
			Assert.Contains( "[close] CategorizedManufactureGump", Run( client, "[HStop" ) );
		}

		[Fact]
		public void AusbildungInfoShowsTheEducationStateOfTheTarget()
		{
			ConsoleClient staff = Login( 11013, "Schulrat", AccessFlag.SupportCounsiI );

			// The teacher state of the target is printed; a new character is not active as a
			// teacher.
			Assert.Contains( "[message] Aktiv als Lehrer: False", Run( staff, "[AusbildungInfo", Target( staff.State.Mobile ) ) );
		}

		[Fact]
		public void RecipesAreTaughtAndInstructionsMadeFromTheDatabase()
		{
			ConsoleClient staff = Login( 11014, "Bibliothekar", AccessFlag.EGM );
			ConsoleClient player = Login( 11015, "Leser", AccessFlag.None );
			Sql( "DELETE FROM rezepte WHERE rezeptid=11001" );
			Sql( "INSERT INTO rezepte SET rezeptid=11001, name='Zwiebelkuchenrezept', text='Man nehme Zwiebeln', id_skill=10" );
			AddProduct( 11001, "Zwiebelkuchen", "ProbeZwiebelkuchen", 11001, 3873, 0 );
			Sql( "DELETE FROM chars_rezepte WHERE charid=11015" );

			// The first command teaches the target every instruction from the database, which the
			// chars_rezepte check below relies on. [Anleitung searches by name prefix, and gump 10
			// creates the selected instruction in the staff member's pack.
			Run( staff, "[AlleAnleitungen", Target( player.State.Mobile ) );
			Run( staff, "[Anleitung Zwiebelkuch" );
			WaitFor( staff, "[gump AnleitungCommandGump]" );
			Run( staff, "/gump 10" );

			Assert.NotNull( Value( "SELECT charid FROM chars_rezepte WHERE charid=11015 AND rezeptid=11001" ) );
			Assert.Equal( "Zwiebelkuchenrezept", staff.State.Mobile.Backpack.FindItemByType( typeof( Instruction ) ).Name );
		}

		[Fact]
		public void BartGivesTheTargetTheChosenBeard()
		{
			ConsoleClient staff = Login( 11016, "Barbier", AccessFlag.SupportGMCounsi );
			ConsoleClient player = Login( 11017, "Kunde", AccessFlag.None );

			// The button id of the gump is the beard's item id, and the choice is also written to
			// the bart column.
			Run( staff, "[Bart", Target( player.State.Mobile ), "/gump 8256" );

			Assert.Equal( 8256, player.State.Mobile.FindItemOnLayer( Layer.FacialHair ).ItemID );
			Assert.Equal( 8256, Value( "SELECT bart FROM chars WHERE charid=11017" ) );
		}

		[Fact]
		public void BewusstlosKnocksOutAndDeathHandlerInfoShowsIt()
		{
			ConsoleClient staff = Login( 11018, "Schlaeger", AccessFlag.Admin );
			ConsoleClient player = Login( 11019, "Opfer", AccessFlag.None );

			Run( staff, "[Bewusstlos", Target( player.State.Mobile ) );

			Assert.True( player.State.Mobile.Unconscious );
			// The knocked-out target's death handler runs an UnconsciousTimer, and the info
			// command prints its type.
			Assert.Contains( "Timer.GetType(): Server.ME.Engines.Death.UnconsciousTimer", Run( staff, "[DeathHandlerInfo", Target( player.State.Mobile ) ) );
		}

		[Fact]
		public void EventCharRebuildsTheCallerFromTheTemplate()
		{
			ConsoleClient client = Login( 11022, "Spielleiter", AccessFlag.QuestGM );
			Sql( "DELETE FROM eventchartemplates WHERE id=11001" );
			Sql( "INSERT INTO eventchartemplates SET id=11001, templatename='ProbeOrk', body=17, farbe=33, profession_1=2, professionsstufe_1=1, profession_2=0, professionsstufe_2=0, profession_3=0, professionsstufe_3=0, titel='der Ork', defaultname='Grischnakh', fix_profil='', dyn_profil='', geschlecht='m', volk=1" );
			Sql( "DELETE FROM eventcharitems WHERE templateid=11001" );
			Sql( "INSERT INTO eventcharitems SET templateid=11001, herstellungsid=11002, farbe=5, menge=1, equipped=0" );
			// Two item rows for the same product: menge=1 and menge=2, both unequipped and in
			// colour 5.
			Sql( "INSERT INTO eventcharitems SET templateid=11001, herstellungsid=11002, farbe=5, menge=2, equipped=0" );
			Sql( "DELETE FROM endprodukte WHERE end_herstellungsid=11002" );
			Sql( "INSERT INTO endprodukte SET end_herstellungsid=11002, klassenname='Item'" );

			Assert.Contains( "Template wurde erfolgreich übertragen", Run( client, "[EventChar ProbeOrk" ) );

			PlayerMobile pm = client.State.Mobile;
			Assert.Equal( "Grischnakh", pm.Name );
			Assert.Equal( 17, (int)pm.Body );
			// The template's profession_1 value of 2 comes back as Holzfäller.
			Assert.Equal( ProfessionID.Holzfäller, pm.FirstProfession.ID );
			Item given = null;
			foreach ( Item item in World.Items.Values )
				if ( item.ManufactureID == 11002 && !item.Deleted )
					given = item;
			Assert.Equal( 5, given.Hue );
			// the row of two gives two items of their own, at his feet as his pack went with the old items
			int atFeet = 0;
			foreach ( Item item in pm.Map.GetItemsInRange( pm.Location, 0 ) )
				if ( item.ManufactureID == 11002 )
					atFeet++;
			Assert.Equal( 3, atFeet );
		}

		[Fact]
		public void RucksackOpensThePackOfALowerRankedPlayer()
		{
			ConsoleClient staff = Login( 11023, "Kontrolleur", AccessFlag.EGM );
			ConsoleClient player = Login( 11024, "Verdaechtiger", AccessFlag.None );
			// The access level is raised in memory so that the staff member outranks the player
			// whose pack it opens.
			staff.State.Mobile.AccessLevel = AccessLevel.GameMaster;

			Assert.Contains( "[container] 0x" + player.State.Mobile.Backpack.Serial.Value.ToString( "X" ), Run( staff, "[Rucksack", Target( player.State.Mobile ) ) );
		}

		[Fact]
		public void BesitzerInfoNamesTheMasterOfTheNpc()
		{
			ConsoleClient staff = Login( 11025, "Hundefaenger", AccessFlag.EGM );
			AddNpcType( 11001, 0, "ProbeHund", "bodyid=217" );
			BaseNPC dog = new BaseNPC( 11001 );
			dog.MoveToWorld( staff.State.Mobile.Location, staff.State.Mobile.Map );
			dog.ControlMaster = staff.State.Mobile;

			Assert.Contains( "Dieser NPC gehört: Hundefaenger", Run( staff, "[BesitzerInfo", Target( dog ) ) );
			dog.Delete();
		}

		[Fact]
		public void ExLetsTheTargetEmote()
		{
			ConsoleClient staff = Login( 11026, "Souffleur", AccessFlag.QuestCounsiI );
			ConsoleClient player = Login( 11027, "Schauspieler", AccessFlag.None );

			Run( staff, "[ex verneigt sich", Target( player.State.Mobile ) );

			Assert.Contains( "[emote Schauspieler] *verneigt sich*", player.State.Output.ToString() );
		}

		[Fact]
		public void Strip2TakesTheHairIntoThePackToo()
		{
			ConsoleClient staff = Login( 11028, "Scherer", AccessFlag.QuestGM );
			ConsoleClient player = Login( 11029, "Geschorener", AccessFlag.None );
			Item haar = new Item( 0x203B );
			haar.Layer = Layer.Hair;
			player.State.Mobile.EquipItem( haar );

			Run( staff, "[Strip2", Target( player.State.Mobile ) );

			Assert.Equal( player.State.Mobile.Backpack, haar.Parent );
		}

		[Fact]
		public void ShowGMItemsSwitchesTheColouring()
		{
			ConsoleClient staff = Login( 11030, "Faerber", AccessFlag.SupportCounsiI );

			Run( staff, "[ShowGMItems 1" );
			Assert.True( staff.State.Mobile.ShowMEAddedItemsColored );
			Run( staff, "[ShowGMItems 0" );
			Assert.False( staff.State.Mobile.ShowMEAddedItemsColored );
		}

		[Fact]
		public void MEAddPutsTheItemMarkedForTheTeamIntoThePack()
		{
			ConsoleClient staff = Login( 11031, "Requisiteur", AccessFlag.Admin );
			AddProduct( 11003, "Tonne", "ProbeTonne", 0, 4014, 0 );

			// [MEAddQ creates by product id and marks the item as added by the quest team under
			// the caller's account. [MEAddT searches by name prefix, and its gump button creates
			// an item marked for the Technik team.
			Run( staff, "[MEAddQ 11003" );
			Item quest = staff.State.Mobile.Backpack.FindItemByType( typeof( Item ) );
			Run( staff, "[MEAddT ProbeTonn" );
			WaitFor( staff, "[gump MEAddCommandGump]" );
			Run( staff, "/gump 10" );

			Assert.True( quest.IsAddedByQuest );
			Assert.Equal( 11031, quest.AddedByAccountID );
			// After the two commands the pack holds exactly the two items, and the second is the
			// Technik one.
			Assert.Equal( 2, staff.State.Mobile.Backpack.Items.Count );
			Assert.True( ((Item)staff.State.Mobile.Backpack.Items[1]).IsAddedByTechnik );
		}

		[Fact]
		public void AddNpcPlacesTheNpcAndKIChangeSwapsItsAi()
		{
			ConsoleClient staff = Login( 11032, "Zoowaerter", AccessFlag.TechAdmin );
			AddNpcType( 11002, 0, "ProbeKater", "bodyid=217" );

			// The NPC is placed on the targeted tile and then looked up there by position.
			Run( staff, "[AddNPC ProbeKater", "/target 3300 3300 0" );
			BaseNPC npc = null;
			foreach ( Mobile m in World.Mobiles.Values )
				if ( m is BaseNPC && m.X == 3300 && m.Y == 3300 )
					npc = (BaseNPC)m;
			// KI number 1 swaps the NPC's AI for a BankerKI.
			Run( staff, "[KIChange 1", Target( npc ) );

			Assert.IsType<BankerKI>( npc.KI );
			npc.Delete();
		}

		[Fact]
		public void SpawnsteinAndStoryplatteArePlacedWhereTargeted()
		{
			ConsoleClient staff = Login( 11033, "Buehnenbauer", AccessFlag.SupportCounsiI );

			Run( staff, "[Spawnstein", "/target 3310 3310 0", "[Storyplatte", "/target 3311 3310 0" );

			Assert.NotNull( ItemAt<Spawnstein>( new Point3D( 3310, 3310, 0 ) ) );
			Assert.NotNull( ItemAt<Storyplatte>( new Point3D( 3311, 3310, 0 ) ) );
		}

		[Fact]
		public void SucheItemTypeWritesThePositionsOfTheType()
		{
			ConsoleClient staff = Login( 11034, "Sucher", AccessFlag.TechAdmin );
			new Storyplatte().MoveToWorld( new Point3D( 3312, 3313, 0 ), Map.Mittelerde );
			// The old output is deleted first, so only a file written by this search can hold the
			// position.
			File.Delete( "misc_output/DynamicItemSearch.txt" );

			Run( staff, "[SucheItemType Storyplatte" );

			string found = "";
			// Polls for at most 3000 × 10 ms, about 30 seconds. An IOException while the file is
			// still being written is ignored and the read is tried again.
			for ( int i = 0; i < 3000 && found.IndexOf( "X: 3312; Y: 3313; Z: 0; Map: Mittelerde" ) < 0; i++ )
			{
				Thread.Sleep( 10 );
				try { found = File.ReadAllText( "misc_output/DynamicItemSearch.txt" ); } catch ( IOException ) {}
			}
			Assert.Contains( "X: 3312; Y: 3313; Z: 0; Map: Mittelerde", found );
		}

		[Fact]
		public void RTileFillsTheBoxAndNukeChangesOrDeletesWhatIsInIt()
		{
			ConsoleClient staff = Login( 11037, "Landschaftsgaertner", AccessFlag.DEV );

			// The two targets span a 2 × 2 box, so four tiles are created. The assertion below
			// finds them at z 5 in hue 33.
			Assert.Contains( "4 Items erstellt", Run( staff, "[RTile 5 0x500,0x501 33", "/target 3320 3320 0", "/target 3321 3321 0" ) );
			// The filter x=3320 matches two of the four tiles, and those two are deleted.
			Assert.Contains( "2 Items gelöscht", Run( staff, "[Nuke if:x=3320", "/target 3320 3320 0", "/target 3321 3321 0" ) );
			// The move shifts the one tile at 3321/3321 by 5 in y, which places it at 3321/3326 on
			// z 5.
			Run( staff, "[Nuke move:0,5", "/target 3321 3321 0", "/target 3321 3321 0" );

			Assert.Equal( 33, ItemAt<Static>( new Point3D( 3321, 3326, 5 ) ).Hue );
			Assert.Null( ItemAt<Static>( new Point3D( 3320, 3321, 5 ) ) );
		}

		[Fact]
		public void FixContainerPutsStrayItemsBackIntoTheBounds()
		{
			ConsoleClient staff = Login( 11038, "Packer", AccessFlag.TechGM );
			Container pack = staff.State.Mobile.Backpack;
			Item muenze = new Item( 0xEED );
			pack.DropItem( muenze );
			// Position -5/400 lies outside the pack's Bounds, and the command has to bring it back
			// inside.
			muenze.Location = new Point3D( -5, 400, 0 );

			Run( staff, "[FixContainer", Target( pack ) );

			Assert.True( pack.Bounds.Contains( muenze.Location ) );
		}

		[Fact]
		public void ItemRepairsConvertStaticsAndContainersAndWipePlayerItems()
		{
			ConsoleClient staff = Login( 11039, "Restaurator", AccessFlag.Admin );
			ConsoleClient player = Login( 11040, "Besitzer", AccessFlag.None );
			// In memory the staff member is raised to GameMaster, so [CleanItems keeps its items
			// but wipes those of the lower-ranked player.
			staff.State.Mobile.AccessLevel = AccessLevel.GameMaster;
			AddProduct( 11004, "Truhe", "ProbeTruhe", 0, 0x3A12, 1 );
			AddProduct( 11005, "Saeule", "ProbeSaeule", 0, 0x3A11, 0 );
			new Static( 0x3A11 ).MoveToWorld( new Point3D( 3330, 3330, 0 ), Map.Mittelerde );
			TempContainer temp = new TempContainer( 0x3A12 );
			temp.MoveToWorld( new Point3D( 3331, 3330, 0 ), Map.Mittelerde );
			Item kept = new Item( 0xEED ), wiped = new Item( 0xEED );
			staff.State.Mobile.AddToBackpack( kept );
			player.State.Mobile.AddToBackpack( wiped );

			// The item fix turns the static with id 0x3A11 into product 11005. The temporary
			// container is replaced by the end product 11004, whose image is 0x3A12.
			Run( staff, "[ItemFix 0x3A11 11005", "[TempContainerFix", "[CleanItems" );

			Assert.Equal( 11005, ItemAt<Item>( new Point3D( 3330, 3330, 0 ) ).ManufactureID );
			Assert.True( temp.Deleted );
			Assert.Equal( 11004, ItemAt<Item>( new Point3D( 3331, 3330, 0 ) ).ManufactureID );
			Assert.True( wiped.Deleted );
			Assert.False( kept.Deleted );
		}

		[Fact]
		public void ManufactureTestShowsTheDropTimerOfThePlayer()
		{
			ConsoleClient staff = Login( 11041, "Pruefer", AccessFlag.TechGM );

			Assert.Contains( "[message] ItemDrop.Contains: False", Run( staff, "[ManufactureTest", Target( staff.State.Mobile ) ) );
		}

		[Fact]
		public void CachesAreReloadedAndVendorsSetAgain()
		{
			ConsoleClient staff = Login( 11042, "Verwalter", AccessFlag.Admin | AccessFlag.TechAdmin );
			AddNpcType( 11003, 0, "ProbeHaendler", "bodyid=217" );
			Sql( "DELETE FROM vendoren WHERE id=11001" );
			// The vendor row is only read by [VendorReset, which places it near 3340/3340. The row
			// is deleted as soon as the vendor has been found, before the name is checked.
			Sql( "INSERT INTO vendoren SET id=11001, serial=0, name='Kraemer', titel='', profil='', startx=3340, starty=3340, startz=0, startmap=0, max_distanz_zu_start=5, npc_type_id=11003, kis_override_id=6" );

			Assert.Contains( "Caches aktualisiert", Run( staff, "[UpdateWeaponCheckCache" ) );
			Assert.Contains( "Die Chaches wurden geleert", Run( staff, "[ClearNPCCache" ) );
			Assert.Contains( "Kategorien erfolgreich neu geladen", Run( staff, "[ReloadCategories" ) );
			Run( staff, "[VendorReset" );
			WaitFor( staff, "Setzen der Vendoren beendet." );

			MEVendor vendor = null;
			foreach ( Mobile m in World.Mobiles.Values )
				if ( m is MEVendor && ((MEVendor)m).VendorID == 11001 )
					vendor = (MEVendor)m;
			Sql( "DELETE FROM vendoren WHERE id=11001" );
			Assert.Equal( "Kraemer", vendor.Name );
			vendor.Delete();
		}
	}
}
