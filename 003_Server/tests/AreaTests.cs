/*
 * Drives the shard's areas through a console client that logs in a character, sends typed lines
 * and returns the text the server answers with: context menus, gumps, targets, speech, crafting,
 * NPC behaviour, teaching, death and combat. Tests that need database rows delete and reinsert
 * them under their own ids, so a rerun starts from the same rows. Most tests then act only through
 * the client's lines and check the printed output, the world's items or the database. The class
 * shares the "Server" collection, so its tests do not run in parallel with the other server tests
 * using the same world and database.
 */
using System;
using System.Text.RegularExpressions;
using Server.Items;
using Server.ME;
using Server.ME.Items;
using Server.ME.Items.Manufacture;
using Server.ME.Items.Misc;
using Server.ME.KI;
using Server.ME.Mobiles;
using Server.Mobiles;
using Server.Network;
using Xunit;
using static Server.Tests.ServerFixture;

namespace Server.Tests
{
	/// <summary>
	/// The shard's areas through the console client: items and their context menus, recipes, NPCs
	/// with their KI, clothing and loot, quests, lessons and the rolls behind them.
	/// </summary>
	[Collection( "Server" )]
	public class AreaTests
	{
		/// <summary>
		/// Registers a test product of count 1 that is unlocked for profession 1 from level 0. Both
		/// tables are cleared first, so calling it again with the same id replaces the product
		/// instead of failing on a duplicate key. The ressourcen text lists the inputs as
		/// id(count): "9509(2)" asks for two items of product 9509.
		/// </summary>
		private static void AddProduct( int id, string name, int rezept, string ressourcen )
		{
			Sql( "DELETE FROM herstellung WHERE her_herstellungsid={0}", id );
			Sql( "DELETE FROM herstellung_profession WHERE herstellungsid={0}", id );
			// The name goes into the SQL unescaped, so names with a quote cannot be used here.
			Sql( "INSERT INTO herstellung SET her_herstellungsid={0}, ist_endprodukt=0, ist_werkzeug=0, anzahl=1, rezeptid={1}, bildid_1=3873, name='{2}', beschreibung='{2} zum Testen', geschlecht='m', geldwert=1, dauer=1, xp_klasse=1, werkzeug=4, container=4, freigeschalten=1, ressourcen='{3}'", id, rezept, name, ressourcen );
			Sql( "INSERT INTO herstellung_profession SET herstellungsid={0}, profession=1, stufe=0", id );
		}

		/// <summary>
		/// The items of that product in the world (or carried by that mobile).
		/// </summary>
		private static int Count( ushort manufactureID, Mobile carrier = null )
		{
			// Scans every item in the world, skipping deleted ones. With no carrier the whole
			// world is counted. Otherwise only items whose top-most holder is that mobile count,
			// whether worn, in the pack or in a nested bag.
			int count = 0;

			foreach ( Item item in World.Items.Values )
				if ( item.ManufactureID == manufactureID && !item.Deleted && ( carrier == null || item.RootParent == carrier ) )
					count++;

			return count;
		}

		[Fact]
		public void AnimationEntryPlaysTheChosenAnimation()
		{
			ConsoleClient client = Login( 9501, "Tanzbein" );

			// The context menu lists each entry as "[menu] index: path"; the captured index is
			// sent back to pick the bow.
			Match entry = Regex.Match( ServerFixture.Run( client, "/menu " + Hex( client.State.Mobile ) ), @"\[menu\] (\d+): Animationen > Verbeugen" );

			Assert.Contains( "animates 32", ServerFixture.Run( client, "/menu " + entry.Groups[1].Value ) );
		}

		[Fact]
		public void DiceCountIsTypedIntoTheTextGump()
		{
			ConsoleClient client = Login( 9502, "Spieler" );
			Wuerfel dice = new Wuerfel();
			client.State.Mobile.AddToBackpack( dice );

			// The entry's label shows the current dice count (1); its index is taken from the
			// listed menu.
			Match entry = Regex.Match( ServerFixture.Run( client, "/menu " + Hex( dice ) ), @"\[menu\] (\d+): Würfelanzahl \(1\) ändern" );
			Assert.Contains( "[gump TextInputGump]", ServerFixture.Run( client, "/menu " + entry.Groups[1].Value ) );
			// Answers the text gump with button 1 and text entry 0 set to "3", which becomes the
			// new dice count.
			ServerFixture.Run( client, "/gump 1 0=3" );

			Assert.Equal( 3, dice.Anzahl );
		}

		[Fact]
		public void InstructionIsLearnedThroughItsGumpOnceOnly()
		{
			ConsoleClient client = Login( 9503, "Lehrling" );
			Sql( "DELETE FROM rezepte WHERE rezeptid=9503" );
			Sql( "INSERT INTO rezepte SET rezeptid=9503, name='Knochenschnitzerei', text='Man nehme einen Knochen.', id_skill=0" );
			// The recipe's only product is added so that learning the instruction has something to
			// unlock.
			AddProduct( 9503, "Knochenflöte", 9503, "" );
			// Clearing the character's learned recipes makes sure the Lernen button is offered at
			// all.
			Sql( "DELETE FROM chars_rezepte WHERE charid=9503" );
			Instruction instruction = new Instruction( 9503 );
			client.State.Mobile.AddToBackpack( instruction );

			string gump = ServerFixture.Run( client, "/use " + Hex( instruction ) );
			Assert.Contains( "Man nehme einen Knochen.", gump );
			Assert.Contains( "(btn 1 Lernen)", gump );
			Assert.DoesNotContain( "Kopieren", gump );

			ServerFixture.Run( client, "/gump 1" );
			// Learning finishes later than the button press, so the test waits for the success
			// message before checking the table.
			WaitFor( client, "erfolgreich gelernt" );

			Assert.NotNull( Value( "SELECT 1 FROM chars_rezepte WHERE charid=9503 AND rezeptid=9503" ) );
			Assert.True( instruction.Deleted );
			// A second copy of the same instruction no longer offers Lernen, because the recipe is
			// now known.
			Assert.DoesNotContain( "Lernen", ServerFixture.Run( client, "/use " + Hex( new Instruction( 9503 ) { } ) ) );
		}

		[Fact]
		public void ChecksSucceedWithoutRequirementsAndFailWithoutAbility()
		{
			PlayerMobile pm = Login( 9504, "Pruefling" ).State.Mobile;
			double quality = 0;

			// A skill asked at height 0 is met by any character, so the check succeeds and reports
			// a quality between 0.5 and 1.0.
			Assert.True( RequirementChecks.CheckSuccess( pm, new SkillCheckInfo[] { new SkillCheckInfo( SkillName.Schmieden, 0, 1.0 ) }, new StatCheckInfo[0], ref quality, VirtualTool.Instance ) );
			Assert.InRange( quality, 0.5, 1.0 );
			// Asked at height 100, the fresh character fails, and a failure resets the quality
			// passed by ref to 0.
			Assert.False( RequirementChecks.CheckSuccess( pm, new SkillCheckInfo[] { new SkillCheckInfo( SkillName.Schmieden, 100, 1.0 ) }, new StatCheckInfo[0], ref quality, VirtualTool.Instance ) );
			Assert.Equal( 0.0, quality );
			// A check outside the skill table is left out; the stats (50 of 25 asked) decide.
			Assert.True( RequirementChecks.CheckSuccess( pm, new SkillCheckInfo[] { new SkillCheckInfo( SkillType.Ausweichen, 200, 1.0 ) }, new StatCheckInfo[] { new StatCheckInfo( StatType.GE, 25, 0.5 ) }, ref quality, VirtualTool.Instance ) );
		}

		[Fact]
		public void BankerTellsTheBalanceAndTakesDroppedGold()
		{
			ConsoleClient client = Login( 9505, "Sparer" );
			PlayerMobile pm = client.State.Mobile;
			// Registers an NPC type with banker KI, from which NpcAt places an NPC next to the
			// player.
			AddNpcType( 9505, (int)KIType.Banker, "Bankier" );
			BaseNPC banker = NpcAt( pm, 9505 );
			MEGold gold = new MEGold( 2 );
			pm.AddToBackpack( gold );
			// The balance is kept per region in copper, so the banker's region is read before and
			// after.
			int before = pm.GetBankKupfer( banker.Region );

			ServerFixture.Run( client, "/drop " + Hex( gold ) + " " + Hex( banker ) );

			// A stack of 2 gold dropped on the banker adds 2000 copper, so one gold counts as 1000
			// copper.
			Assert.Equal( before + 2000, pm.GetBankKupfer( banker.Region ) );
			Assert.Contains( "[gump BankGump]", ServerFixture.Run( client, "ich will gold abheben" ) );
			// The banker states the balance in whole gold, rounded down by integer division. For
			// example, 500 copper before gives 2500 / 1000 = 2 Goldmünzen.
			Assert.Contains( String.Format( "Ich bewahre für euch {0} Goldmünzen", ( before + 2000 ) / 1000 ), ServerFixture.Run( client, "wie ist mein kontostand" ) );
		}

		[Fact]
		public void ScholarCopiesADroppedInstructionAfterYes()
		{
			ConsoleClient client = Login( 9506, "Kopist" );
			PlayerMobile pm = client.State.Mobile;
			AddNpcType( 9506, (int)KIType.Gelehrter, "Gelehrter" );
			BaseNPC scholar = NpcAt( pm, 9506 );
			Instruction instruction = new Instruction( 9503 );
			pm.AddToBackpack( instruction );

			// Dropping the instruction on the scholar asks for confirmation first; nothing is
			// copied before the yes.
			Assert.Contains( "[gump MessageBoxGumpYesNo]", ServerFixture.Run( client, "/drop " + Hex( instruction ) + " " + Hex( scholar ) ) );
			ServerFixture.Run( client, "/gump 1" );
			WaitFor( client, "*Reicht ihm die Anleitung*" );

			// The copy is handed back next to the original, so the pack holds two instructions.
			Assert.Equal( 2, pm.Backpack.FindItemsByType( typeof( Instruction ) ).Length );
		}

		[Fact]
		public void NpcWearsItsClothingSetAndDropsItsLoot()
		{
			Sql( "DELETE FROM kleidungsset_herstellung WHERE kleidungsset_id=9507" );
			Sql( "INSERT INTO kleidungsset_herstellung SET kleidungsset_id=9507, herstellung_her_herstellungsid=9507" );
			Sql( "DELETE FROM lootitems WHERE lootliste_id=9508" );
			Sql( "INSERT INTO lootitems SET lootliste_id=9508, herstellung_her_herstellungsid=9508, anzahl=3" );
			Sql( "DELETE FROM spawn_npc_lootlisten WHERE spawn_npc_id=9507" );
			// Loot list 9508 is attached with weight 10000, and its single entry hands out three
			// Wolfszahn. The count check after the kill relies on this list dropping.
			Sql( "INSERT INTO spawn_npc_lootlisten SET spawn_npc_id=9507, lootlisten=9508, wkeit=10000" );
			AddProduct( 9507, "Wams", 0, "" );
			AddProduct( 9508, "Wolfszahn", 0, "" );
			// The NPC type is linked to clothing set 9507, whose only piece is product 9507.
			AddNpcType( 9507, 0, "Raeuber", "kleidungsset=9507" );

			// Loot already in the world from earlier runs is counted first, so only the three new
			// pieces are checked.
			int loot = Count( 9508 );
			BaseNPC npc = NpcAt( Login( 9507, "Zeuge" ).State.Mobile, 9507 );

			// The spawned NPC wears exactly one piece of its set.
			Assert.Equal( 1, Count( 9507, npc ) );
			npc.Kill();
			Assert.Equal( loot + 3, Count( 9508 ) );
		}

		[Fact]
		public void CraftingPreparesTheSpotFromThePackAndMakesTheProduct()
		{
			ConsoleClient client = Login( 9508, "Schnitzer" );
			PlayerMobile pm = client.State.Mobile;
			// Products use xp class 1, so the row must exist; INSERT IGNORE keeps a row that is
			// already there.
			Sql( "INSERT IGNORE INTO xp_klassen SET id=1, min_xp=0, max_xp=0, einmalbonus_min=0, einmalbonus_max=0" );
			AddProduct( 9509, "Knochen", 0, "" );
			AddProduct( 9510, "Knochenkamm", 0, "9509(2)" );
			for ( int i = 0; i < 3; i++ )
				pm.AddToBackpack( new Item( 3873 ) { ManufactureID = 9509 } );
			int products = Count( 9510 );

			// The virtual tool stands in for a real tool, and picking the product sets the recipe
			// without opening a gump.
			pm.ManufactureHandler.SetToolNoGumpUpdate( VirtualTool.Instance );
			pm.ManufactureHandler.CategorizedGumpItemSelected( 9510 );
			// Gump button 13 with switch 0 starts the preparation and asks where to prepare.
			// Targeting the character itself makes the pack the source of the inputs.
			Assert.Contains( "[target] ManufacturePreparationTarget", ServerFixture.Run( client, "/gump 13 0=1" ) );
			Assert.Contains( "Die Herstellung ist vorbereitet", ServerFixture.Run( client, "/target " + Hex( pm ) ) );
			// The prepared spot's container now holds the two pieces of 9509, which leaves one in
			// the pack.
			Assert.Equal( 2, pm.ManufactureHandler.Container.GetContainerContentHashtable()[(ushort)9509] );
			Assert.Equal( 1, Count( 9509, pm ) );

			// Button 11 starts the actual crafting, which finishes later and is awaited by its
			// message.
			ServerFixture.Run( client, "/gump 11 0=1" );
			WaitFor( client, "Die Herstellung verlief erfolgreich" );

			Assert.Equal( products + 1, Count( 9510 ) );
			// The two pieces moved into the spot are used up, and only the one left in the pack
			// remains.
			Assert.Equal( 1, Count( 9509 ) );
		}

		[Fact]
		public void AbortedCraftingOnTheGroundGivesBackOnlyTheResources()
		{
			ConsoleClient client = Login( 9515, "Zauderer" );
			PlayerMobile pm = client.State.Mobile;
			AddProduct( 9509, "Knochen", 0, "" );
			AddProduct( 9510, "Knochenkamm", 0, "9509(2)" );
			for ( int i = 0; i < 3; i++ )
				pm.AddToBackpack( new Item( 3873 ) { ManufactureID = 9509 } );
			// The pack's item count before preparing is the baseline: after aborting it must be
			// reached again.
			int carried = pm.Backpack.Items.Count;

			pm.ManufactureHandler.SetToolNoGumpUpdate( VirtualTool.Instance );
			pm.ManufactureHandler.CategorizedGumpItemSelected( 9510 );
			ServerFixture.Run( client, "/gump 13 0=1" );
			Assert.Contains( "Die Herstellung ist vorbereitet", ServerFixture.Run( client, "/target " + Hex( pm ) ) );
			// Aborting gives the two prepared pieces back, so all three are carried again. The
			// unchanged item count shows nothing else was added to the pack.
			Assert.Contains( "Die Herstellung wurde erfolgreich abgebrochen", ServerFixture.Run( client, "[HStop" ) );

			Assert.Equal( 3, Count( 9509, pm ) );
			Assert.Equal( carried, pm.Backpack.Items.Count );
		}

		[Fact]
		public void VendorTakesTheQuestItemsOnlyWhenAllAreThere()
		{
			ConsoleClient client = Login( 9509, "Sammler" );
			PlayerMobile pm = client.State.Mobile;
			AddProduct( 9509, "Knochen", 0, "" );
			AddNpcType( 9509, (int)KIType.Haendler, "Haendler" );
			Sql( "DELETE FROM vendoren WHERE id=9509" );
			// The vendor is placed one tile east of the player, so that the player's speech
			// reaches it.
			Sql( "INSERT INTO vendoren SET id=9509, serial=0, name='Knochenhaendler', titel='', profil='', startx={0}, starty={1}, startz={2}, startmap=0, max_distanz_zu_start=5, npc_type_id=9509, kis_override_id=6", pm.X + 1, pm.Y, pm.Z );
			Sql( "DELETE FROM questbausteine WHERE id=9509" );
			Sql( "INSERT INTO questbausteine SET id=9509, aktion='NimmItems', `trigger`='knochen', trigger_satz='Habt Dank fuer die Knochen', gib_items_nicht_vorhanden_satz='Ihr habt ja gar keine Knochen'" );
			Sql( "DELETE FROM questbausteine_herstellung WHERE questbausteine_id=9509" );
			// The quest step takes two pieces of product 9509 (nimm=1) when the trigger word
			// "knochen" is said.
			Sql( "INSERT INTO questbausteine_herstellung SET questbausteine_id=9509, herstellungsid=9509, amount=2, nimm=1" );
			Sql( "DELETE FROM vendoren_questbausteine WHERE questbausteine_id=9509" );
			Sql( "INSERT INTO vendoren_questbausteine SET questbausteine_id=9509, vendoren_ID=9509" );
			MEVendor vendor = new MEVendor( 9509 );
			// The vendor has already been built from its row, so the row is removed again right
			// after.
			Sql( "DELETE FROM vendoren WHERE id=9509" );
			pm.AddToBackpack( new Item( 3873 ) { ManufactureID = 9509 } );

			// With only one piece carried the step refuses, and the piece is not taken.
			Assert.Contains( "Ihr habt ja gar keine Knochen", ServerFixture.Run( client, "hier sind die Knochen" ) );
			Assert.Equal( 1, Count( 9509, pm ) );

			pm.AddToBackpack( new Item( 3873 ) { ManufactureID = 9509 } );
			// With two pieces carried the step takes them both and answers with its thank-you
			// line.
			Assert.Contains( "[say Knochenhaendler] Habt Dank fuer die Knochen", ServerFixture.Run( client, "hier sind die Knochen" ) );
			Assert.Equal( 0, Count( 9509, pm ) );
			vendor.Delete();
		}

		[Fact]
		public void TeacherInvitesAStudentWhoJoinsTheLesson()
		{
			// The teacher gets a profession level of 2 and one free teaching point, which lets it
			// invite a student.
			ConsoleClient teacher = Login( 9510, "Meisterin", charsUpdate: "professionsstufe_1=2, verfuegbare_ausbilderpunkte=1" );
			// The student's last lesson time lies far back, so nothing holds the student from a
			// new lesson.
			ConsoleClient student = Login( 9511, "Schueler", charsUpdate: "letzter_ausbildungszeitpunkt='2000-01-01'" );
			PlayerMobile pm = teacher.State.Mobile;

			Assert.Contains( "(btn 1 Schüler einladen)", ServerFixture.Run( teacher, "[Ausbildung" ) );
			Assert.Contains( "[target] EducationInvitationTarget", ServerFixture.Run( teacher, "/gump 1" ) );
			ServerFixture.Run( teacher, "/target " + Hex( student.State.Mobile ) );
			// The invitation reaches the student's own output, without a line from the student.
			Assert.Contains( "[gump EducationInvitationGump]", student.State.Output.ToString() );
			ServerFixture.Run( student, "/gump 1" );

			Assert.Contains( student.State.Mobile, pm.TeachingHandler.Students.ToArray() );
			Assert.NotNull( student.State.Mobile.LearningHandler );
			// Stopping the lesson clears the handlers on both sides.
			ServerFixture.Run( teacher, "[AusbildungStop" );
			Assert.Null( pm.TeachingHandler );
			Assert.Null( student.State.Mobile.LearningHandler );
		}

		[Fact]
		public void DeathLeadsIntoTheDreamWorldAndItsTimeLimitBack()
		{
			// Fills each death item position the dream task can draw from, keeping rows that are
			// already there.
			for ( int id = 1; id <= Config.DeathItemPositionCount; id++ )
				Sql( "INSERT IGNORE INTO tod_item_positionen SET id={0}, x=100, y=100, z=0", id );
			// Starting with three lives, one death leaves two.
			ConsoleClient client = Login( 9512, "Traeumer", charsUpdate: "leben=3" );
			PlayerMobile pm = client.State.Mobile;
			Point3D home = pm.Location;

			// Only output after this point is checked, so a death gump from an earlier run cannot
			// match.
			int start = client.State.Output.ToString().Length;
			pm.Kill();

			Assert.Contains( "[gump DeathPlayerGump] Folgendes ist Eure Aufgabe:", client.State.Output.ToString().Substring( start ) );
			Assert.Equal( Map.Auslagerungen, pm.Map );
			Assert.Equal( 2, pm.RemainingDeaths );
			Assert.False( pm.Alive );

			// Calling the timer tick directly ends the task at once. The character comes back
			// alive on its home map and spot.
			pm.DeathHandler.OnDeathTimerTick();

			Assert.Contains( "Eure Aufgabe wurde abgebrochen!", client.State.Output.ToString() );
			Assert.Equal( Map.Mittelerde, pm.Map );
			Assert.Equal( home, pm.Location );
			Assert.True( pm.Alive );
		}

		[Fact]
		public void FistsHitAnAttackedNpcWhichFightsBack()
		{
			ConsoleClient client = Login( 9513, "Raufbold" );
			PlayerMobile pm = client.State.Mobile;
			// The fist weapon uses weapon class row 0, and the cache is reloaded so that this row
			// is in use.
			Sql( "INSERT IGNORE INTO waffengattungen SET id=0, waffenklasse=0" );
			ME.Misc.WeaponSkillStatCache.UpdateCache();
			AddNpcType( 9513, 0, "Wolf" );
			BaseNPC wolf = NpcAt( pm, 9513 );

			// Without stamina the wolf can neither dodge nor parry (nor strike back).
			pm.Ausdauer = pm.AusdauerMax;
			wolf.Ausdauer = 0;
			ServerFixture.Run( client, "/attack " + Hex( wolf ) );
			// every tick of the fight timer is a swing (its delay passes at once), the wolf stays out of breath: a swing
			// misses by chance, so the swings, not the seconds, are what the wait counts on
			WaitUntil( () =>
			{
				// Each poll moves the next fight action to now, so the fight timer swings on its
				// next tick.
				pm.FightingHandler.NextFightAction = DateTime.Now;
				// Resetting the wolf's stamina on every poll keeps it from dodging, parrying or
				// hitting back during the wait.
				wolf.Ausdauer = 0;
				return wolf.Trefferpunkte < wolf.TrefferpunkteMax;
			} );

			Assert.IsType<Faeuste>( pm.Weapon );
			Assert.True( wolf.Trefferpunkte < wolf.TrefferpunkteMax );
			// The attacked wolf has taken the player as its opponent.
			Assert.Equal( pm, wolf.FightingHandler.Opponent );
			wolf.Delete();
		}

		[Fact]
		public void PetFollowsThePickedMobileOnItsMastersWord()
		{
			ConsoleClient client = Login( 9514, "Hirte" );
			PlayerMobile pm = client.State.Mobile;
			AddNpcType( 9514, 0, "Hund" );
			BaseNPC dog = NpcAt( pm, 9514 );
			// Making the player the dog's master is what lets "Hund folge" command it.
			dog.ControlMaster = pm;

			Assert.Contains( "[target] ControlMobileTarget", ServerFixture.Run( client, "Hund folge" ) );
			// The player picks itself as the one to follow.
			ServerFixture.Run( client, "/target " + Hex( pm ) );
			// Moving four tiles away forces the dog to walk after the player.
			pm.MoveToWorld( new Point3D( pm.X + 4, pm.Y, pm.Z ), pm.Map );
			WaitUntil( () => dog.InRange( pm, 1 ) );

			Assert.Equal( ME.Mobiles.NPCOrderType.Follow, dog.ControlOrder );
			Assert.True( dog.InRange( pm, 1 ) );
			dog.Delete();
		}
	}
}
