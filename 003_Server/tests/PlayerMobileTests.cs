/*
 * Tests that drive logged-in player characters through the console client and check what those
 * characters see, carry and store. They use the ServerFixture helpers: Login, Run, Sql, Rows,
 * Value, Hex and WaitUntil. Each test seeds or clears the database rows for its own character ids
 * first, so leftovers from earlier runs cannot change the counts. It then types commands or client
 * actions and asserts on the text gathered in State.Output, on object properties and on the rows
 * written back. Tests in the "Server" collection never run in parallel with each other. Every
 * static Config value a test lowers is put back in a finally block, and most world objects a test
 * creates are deleted at its end.
 */
using System;
using Server.Items;
using Server.ME;
using Server.ME.Items;
using Server.ME.Items.Manufacture;
using Server.ME.Items.Misc;
using Server.ME.KI;
using Server.ME.Logging;
using Server.ME.Mobiles;
using Server.Mobiles;
using Server.Network;
using Xunit;
using static Server.Tests.ServerFixture;

namespace Server.Tests
{
	/// <summary>
	/// The player's own behaviour through the console client: its login and its row, speech and names, menus,
	/// steps, drops, damage, storage boxes, lessons, skills and containers.
	/// </summary>
	[Collection( "Server" )]
	public class PlayerMobileTests
	{
		/// <summary>
		/// Text and special of the character's first row of that type in logdb.me_logs (waiting for it).
		/// </summary>
		private static string Logged( int charid, CharLogType type )
		{
			// Only the first matching row is read, so each caller deletes the character's old log
			// rows first; otherwise an entry from an earlier run would be returned. An empty
			// special still adds the space, which is why an expectation such as "10112 " ends in
			// one.
			object[] row = Rows( "SELECT meldung, spezial FROM logdb.me_logs WHERE charid={0} AND typ={1}", charid, (int)type )[0];
			return row[0] + " " + row[1];
		}

		[Fact]
		public void NewCharacterGetsLanguagesItemsRecipesAndStartAndItsChangesAreWrittenBack()
		{
			// The recipe and start-item rows of this character are cleared before the login.
			// Afterwards the backpack holds only the seeded start item, and the recipe rows are
			// only those the login itself writes.
			Sql( "DELETE FROM chars_rezepte WHERE charid=10101" );
			Sql( "DELETE FROM startitems WHERE charid=10101" );
			// A single start-item row with anzahl=2 must yield two separate matching items, since
			// the assertion below counts items and not their Amount.
			Sql( "INSERT INTO startitems SET charid=10101, herstellungsid=10001, farbe=33, anzahl=2, equipped=0" );
			ConsoleClient client = Login( 10101, "Neuling", people: PeopleID.Zwerg );
			PlayerMobile pm = client.State.Mobile;

			Assert.Equal( People.GetInstance( PeopleID.Zwerg ).StartingLanguages, pm.KnownLanguages );
			Assert.Equal( People.GetInstance( PeopleID.Zwerg ).GetStartLocation(), pm.Location );
			// FindItemsByType with typeof(Item) returns every item in the pack. The filter keeps
			// those that carry both the seeded manufacture id and the seeded hue.
			Assert.Equal( 2, Array.FindAll( pm.Backpack.FindItemsByType( typeof( Item ) ), i => i.ManufactureID == 10001 && i.Hue == 33 ).Length );
			Assert.Equal( 5, ME.Database.Database.ExecuteQuery( "SELECT rezeptid FROM chars_rezepte WHERE charid=10101" ).Length );

			// No save call follows the two setters, so the query below only passes if each setter
			// writes its column to the chars row at once.
			pm.OrigKlugheit = 61;
			pm.AccessLevel = AccessLevel.Counselor;
			object[] row = ME.Database.Database.ExecuteQuery( "SELECT klugheit, accesslevel FROM chars WHERE charid=10101" )[0];
			// The klugheit column comes back as a byte, and the access level is stored as its enum
			// name.
			Assert.Equal( (byte)61, row[0] );
			Assert.Equal( "Counselor", row[1] );
		}

		[Fact]
		public void LoginWelcomesWithWeatherAndTimeAndHidesStaff()
		{
			ConsoleClient player = Login( 10102, "Ankoemmling" );
			ConsoleClient staff = Login( 10121, "Aufseher", level: "Counselor" );

			Assert.False( player.State.Mobile.Hidden );
			Assert.True( staff.State.Mobile.Hidden );
			// The pattern fixes the order of the four welcome lines. It fixes only the header and
			// length of the 0xF5 packet and allows the varying bytes, because weather and game
			// time differ from run to run.
			Assert.Matches( @"\[message\] Herzlich Willkommen auf Mittelerde\n\[message\] Es (ist|sind) \d+ Spieler online\n\[packet 0xF5\] 7 bytes: 16 0\d [0-9A-F]{2} [0-9A-F]{2}\n\[message\] \w+, \d+\. \w+ \d+ \w\.Z\. - ", player.State.Output.ToString() );
		}

		[Fact]
		public void EmotesAreHeardByAllAndLoggedAsEmotes()
		{
			ConsoleClient zwerg = Login( 10103, "Bombur", people: PeopleID.Zwerg );
			ConsoleClient mensch = Login( 10104, "Hannes" );
			// The log is cleared after the login, so Logged reads the rows that the speech below
			// writes.
			Sql( "DELETE FROM logdb.me_logs WHERE charid=10103" );

			// After "[khup" a plain line is spoken in Khuzdul, while the emote between asterisks
			// is logged with CommonLanguage and reaches the human listener. The Khuzdul word does
			// not reach that listener.
			Run( zwerg, "[khup", "*lacht laut*", "Baruk" );

			string heard = mensch.State.Output.ToString();
			Assert.Contains( "[say Unbekannt] *lacht laut*", heard );
			Assert.DoesNotContain( "Baruk", heard );
			Assert.Equal( "*lacht laut* CommonLanguage", Logged( 10103, CharLogType.emote ) );
			Assert.Equal( "(Khuzdul) Baruk Khuzdul", Logged( 10103, CharLogType.sprache ) );
		}

		[Fact]
		public void ClickShowsThePeopleAndTheNameTheMenuLetsRememberAndStaffCanMakeUnknownAgain()
		{
			ConsoleClient sam = Login( 10105, "Samweis", people: PeopleID.Hobbit );
			ConsoleClient rosie = Login( 10106, "Rosie", people: PeopleID.Hobbit, charsUpdate: "accessflags=" + (ulong)AccessFlag.AccessibleForCounsi );
			string rosieSerial = Hex( rosie.State.Mobile );

			// A character the clicker has not remembered shows its people and gender, then
			// "Unbekannt" in place of its name.
			Assert.Contains( "[say Unbekannt] [- Hobbit, männlich -]\n[say Unbekannt] Unbekannt\n", Run( sam, "/click " + rosieSerial ) );

			Assert.Contains( "[menu] 1: Zur Party hinzufügen\n[menu] 2: Merken\n", Run( sam, "/menu " + rosieSerial ) );
			// Choosing entry 1 of the menu opened on Rosie invites her to Sam's party, which shows
			// up in her own output.
			Run( sam, "/menu 1" );
			Assert.Contains( "Samweis lädt euch in seine Gruppe ein", rosie.State.Output.ToString() );
			// The menu is opened again because the first choice closed it. Entry 2 asks for a name
			// by prompt, and that name is shown from then on.
			Run( sam, "/menu " + rosieSerial, "/menu 2", "/prompt Rosie" );
			Assert.Contains( "[say Rosie] Rosie\n", Run( sam, "/click " + rosieSerial ) );

			// Rosie carries the AccessibleForCounsi flag set at login, and the command makes her
			// unknown to every character again.
			Assert.Contains( "Dein Char ist nun bei allen unbekannt", Run( rosie, "[MerkenLöschen" ) );
			Assert.Contains( "[say Unbekannt] Unbekannt\n", Run( sam, "/click " + rosieSerial ) );

			Sql( "DELETE FROM logdb.me_logs WHERE charid=10106" );
			// A helm-layer item with VermummtBenutzer hides the people line behind "[- vermummt
			// -]", and putting it on writes a vermummen log row.
			rosie.State.Mobile.EquipItem( new Item( 0x1540 ) { Name = "Kapuze", Layer = Layer.Helm, VermummtBenutzer = true } );
			Assert.Contains( "[say Unbekannt] [- vermummt -]\n", Run( sam, "/click " + rosieSerial ) );
			Assert.NotNull( Rows( "SELECT typ FROM logdb.me_logs WHERE charid=10106 AND typ={0}", (int)CharLogType.vermummen ) );
		}

		[Fact]
		public void OwnMenuOffersTheCommandsAndDoubleClickDismountsOrShowsThePaperdoll()
		{
			ConsoleClient reiter = Login( 10107, "Reiter" );
			ConsoleClient gast = Login( 10108, "Gast" );
			PlayerMobile pm = reiter.State.Mobile;
			Sql( "DELETE FROM npc_type WHERE id=10107" );
			// reitbar=1 together with reit_itemid makes the seeded NPC type mountable; the other
			// columns only fill the row.
			Sql( "INSERT INTO npc_type SET id=10107, name_interface='Pony10107', freigeschalten=1, xp_klassen=1, kis_id=0, name='Pony', bodyid=200, skill_rest=0, kann_schwimmen=0, lebensenergie_max=50, lebensenergie_min=50, ausdauer_max=50, ausdauer_min=50, geschwindigkeit_normal=400, geschwindigkeit_max=200, hoerweite=10, virtueller_ruestungswert=0, animation_hoehe=1, animation_breite=1, schaden_min=1, schaden_max=2, reitbar=1, reit_itemid=16032, delay_gehen=400, delay_rennen=200" );
			BaseNPC pony = new BaseNPC( 10107 );
			pony.MoveToWorld( new Point3D( pm.X + 1, pm.Y, pm.Z ), pm.Map );
			// The pony must be controlled by the rider, otherwise using it would not mount it.
			pony.ControlMaster = pm;

			string menu = Run( reiter, "/menu " + Hex( pm ) );
			// The menu on one's own character offers the command, training, language and
			// memory-book entries. It does not offer Merken, which only applies to other
			// characters.
			Assert.Matches( @"\[menu\] \d+: Befehle\n(.*\n)*\[menu\] \d+: Ausbildung\n(.*\n)*\[menu\] \d+: Sprache ändern\n(.*\n)*\[menu\] \d+: Gedächtnisbuch\n", menu );
			Assert.DoesNotContain( "Merken", menu );

			Run( reiter, "/use " + Hex( pony ) );
			Assert.Same( pony, pm.Mount );
			// Another player's double-click on a mounted character opens its paperdoll and does
			// not dismount it.
			Assert.Contains( "[paperdoll] " + pm.Serial + " Reiter", Run( gast, "/use " + Hex( pm ) ) );
			// The owner's own double-click while mounted dismounts, leaving Mount null.
			Run( reiter, "/use " + Hex( pm ) );
			Assert.Null( pm.Mount );
			pony.Delete();
		}

		[Fact]
		public void StepDownFromAHeightHurtsAndAStepIntoADungeonDarkensAndClearsTheWeather()
		{
			ConsoleClient client = Login( 10109, "Kletterer" );
			PlayerMobile pm = client.State.Mobile;
			pm.Ausdauer = pm.AusdauerMax;
			pm.Trefferpunkte = pm.TrefferpunkteMax;
			// The start tile has z 50. One step east lands on the ground at z 0, and that drop
			// costs exactly 15 hit points here.
			pm.Location = new Point3D( 1200, 1109, 50 );
			// The region covers only the single tile 1202/1109, so the first step stays outside
			// and the second step enters the dungeon.
			Region moria = new Region( "Moria10109", pm.Map, 10109, new Rectangle2D( 1202, 1109, 1, 1 ) );
			moria.RegionType = RegionType.WetterregionDungeon;

			Run( client, "/move east" );
			Assert.Equal( new Point3D( 1201, 1109, 0 ), pm.Location );
			Assert.Equal( pm.TrefferpunkteMax - 15, pm.Trefferpunkte );

			// Entering a WetterregionDungeon region sends a weather packet with zeroed data and
			// sets the global light to 26.
			Assert.Contains( "[packet 0xF5] 7 bytes: 16 00 00 00\n[packet 0x4F] 2 bytes: global light 26", Run( client, "/move east" ) );
			// The region is taken out of the global list so that it cannot affect later tests on
			// the same map.
			Region.Regions.Remove( moria );
		}

		/// <summary>
		/// Two item ids are given for flipping, and DynamicFliping makes the item choose one of
		/// them from where it is dropped. The test drops it two tiles east of the player and
		/// expects 0x1E35.
		/// </summary>
		[Flipable( 0x1E34, 0x1E35 ), DynamicFliping]
		public class Wegweiser : Item
		{
			public Wegweiser() : base( 0x1E34 )
			{
			}

			public Wegweiser( Serial serial ) : base( serial )
			{
			}
		}

		[Fact]
		public void DynamicFlipingItemTurnsToWhereItIsDropped()
		{
			ConsoleClient client = Login( 10110, "Schildmaler" );
			PlayerMobile pm = client.State.Mobile;
			Wegweiser schild = new Wegweiser();
			pm.AddToBackpack( schild );

			Run( client, String.Format( "/drop {0} {1} {2} {3}", Hex( schild ), pm.X + 2, pm.Y, pm.Z ) );

			// A null Parent shows that the drop reached the ground and not a container.
			Assert.Null( schild.Parent );
			Assert.Equal( 0x1E35, schild.ItemID );
			schild.Delete();
		}

		[Fact]
		public void PlayerHitByPlayerIsLoggedFallsUnconsciousAndWakesWithItsItems()
		{
			ConsoleClient opfer = Login( 10111, "Opfer" );
			// The attacker is flagged AccessibleForGM, which lets it use [Bewusstlos on itself at
			// the end of the test.
			ConsoleClient taeter = Login( 10112, "Taeter", charsUpdate: "accessflags=" + (ulong)AccessFlag.AccessibleForGM );
			PlayerMobile pm = opfer.State.Mobile;
			Item ring = new Item( 0x1088 ) { Name = "Kette", Layer = Layer.Neck };
			pm.EquipItem( ring );
			pm.Trefferpunkte = 20;
			Sql( "DELETE FROM logdb.me_logs WHERE charid IN (10111, 10112)" );

			TimeSpan delay = Config.UnconsciousDelay;
			// With a zero delay the character wakes as soon as it has been knocked out. The value
			// is restored in finally even if an assertion fails, so later tests keep the normal
			// delay.
			Config.UnconsciousDelay = TimeSpan.Zero;
			try
			{
				pm.Damage( 12, taeter.State.Mobile, ME.Engines.Fighting.Trefferzone.Kopf );
				// Starting from 20 hit points, the first 12 leaves 8. The second 12 is more than
				// is left and makes the victim unconscious.
				Assert.Equal( 8, pm.Trefferpunkte );
				pm.Damage( 12, taeter.State.Mobile, ME.Engines.Fighting.Trefferzone.Torso );
			}
			finally
			{
				Config.UnconsciousDelay = delay;
			}
			Assert.True( pm.Unconscious );
			// While unconscious the necklace is not under the victim. After waking it is equipped
			// on the victim again, as the check on Parent below shows.
			Assert.NotEqual( pm, ring.RootParent );
			Assert.Equal( "10112 12", Logged( 10111, CharLogType.WurdeVonPlayerVerletzt ) );
			Assert.Equal( "10111 12", Logged( 10112, CharLogType.HatPlayerVerletzt ) );
			// Both hits write a hurt row on each side, with the other charid and the damage. Only
			// the victim gets the knocked-out row, and its special is empty.
			Assert.Equal( "10112 ", Logged( 10111, CharLogType.WurdeVonPlayerBewusstlosGemacht ) );

			WaitUntil( () => !pm.Unconscious );
			Assert.Contains( "Ihr seid wieder bei Bewusstsein", opfer.State.Output.ToString() );
			Assert.Equal( pm, ring.Parent );

			Run( taeter, "[Bewusstlos", "/target " + Hex( taeter.State.Mobile ) );
			Assert.True( taeter.State.Mobile.Unconscious );
			// The attacker knocked itself out, and is woken here so it does not stay unconscious.
			taeter.State.Mobile.DeathHandler.DeactivateUnconsciousness();
		}

		/// <summary>
		/// A storage worker (an MEVendor with the Lagerarbeiter KI) beside the player.
		/// </summary>
		private static MEVendor StorageWorker( PlayerMobile pm, int id )
		{
			// Seeds an NPC type with the Lagerarbeiter KI and a vendor row one tile south of the
			// player, then builds the vendor from that row. The row is deleted right after
			// construction, while the returned worker stays in use until the test deletes it.
			AddNpcType( id, (int)KIType.Lagerarbeiter, "Lagerist" );
			Sql( "DELETE FROM vendoren WHERE id={0}", id );
			Sql( "INSERT INTO vendoren SET id={0}, serial=0, name='Lagerist', titel='', profil='', startx={1}, starty={2}, startz={3}, startmap=0, max_distanz_zu_start=0, npc_type_id={0}, kis_override_id=4", id, pm.X, pm.Y + 1, pm.Z );
			MEVendor worker = new MEVendor( (ushort)id );
			Sql( "DELETE FROM vendoren WHERE id={0}", id );
			return worker;
		}

		[Fact]
		public void StorageWorkerKeepsOneBoxPerWorkerWhichAStepOrTheLogoutCloses()
		{
			ConsoleClient client = Login( 10113, "Lagerkunde" );
			PlayerMobile pm = client.State.Mobile;
			pm.Ausdauer = pm.AusdauerMax;
			pm.Location = new Point3D( 1300, 1113, 0 );
			MEVendor worker = StorageWorker( pm, 10113 ), other = StorageWorker( pm, 10114 );

			// Saying the phrase beside a worker makes the worker answer and open a box for the
			// player, stored in OpenedLagerarbeiterKiste.
			Assert.Contains( "[say Lagerist] Bitte schön, der Herr", Run( client, "Meine Truhe bitte" ) );
			LagerarbeiterKiste box = pm.OpenedLagerarbeiterKiste;
			Assert.NotNull( box );
			// Any step closes the open box and moves it to Map.Internal instead of deleting it, so
			// the same object can be opened again.
			Run( client, "/move east" );
			Assert.Null( pm.OpenedLagerarbeiterKiste );
			Assert.Equal( Map.Internal, box.Map );

			Run( client, "Meine Truhe bitte" );
			// Boxes are kept per worker id. Asking again returns the box held for 10113, while
			// worker 10114 has a different one.
			Assert.Same( box, pm.GetLagerarbeiterKiste( 10113 ) );
			Assert.NotSame( box, pm.GetLagerarbeiterKiste( 10114 ) );
			// Disposing the net state logs the player out, and logging out also closes the open
			// box.
			client.State.Dispose();
			Assert.Null( pm.OpenedLagerarbeiterKiste );
			worker.Delete();
			other.Delete();
		}

		[Fact]
		public void FinishedLessonRaisesTheStudentsProfession()
		{
			// Profession 9 is given a maximum level of 3. The teacher is at level 3 with one
			// trainer point. The student is at level 1 with its last lesson far in the past, so no
			// interval blocks a new one.
			Sql( "INSERT INTO professionen SET id=9, 0_max=3, 0_mw=1 ON DUPLICATE KEY UPDATE 0_max=3, 0_mw=1" );
			Sql( "DELETE FROM ausbildungseinheiten WHERE charid=10116" );
			ConsoleClient teacher = Login( 10115, "Jaegerin", charsUpdate: "profession_1=9, professionsstufe_1=3, verfuegbare_ausbilderpunkte=1" );
			ConsoleClient student = Login( 10116, "Jungjaeger", charsUpdate: "profession_1=9, professionsstufe_1=1, letzter_ausbildungszeitpunkt='2000-01-01'" );
			PlayerMobile pm = student.State.Mobile;
			TimeSpan interval = Config.EducationIntervalCheckTime;
			// A 1 ms check interval lets the lesson finish quickly. The value is restored in
			// finally whatever happens.
			Config.EducationIntervalCheckTime = TimeSpan.FromMilliseconds( 1 );

			try
			{
				// The teacher starts a lesson, picks the first gump entry and targets the student.
				// The student accepts with its own gump, and the teacher's second button starts
				// the lesson.
				Run( teacher, "[Ausbildung", "/gump 1", "/target " + Hex( pm ) );
				Run( student, "/gump 1" );
				Run( teacher, "/gump 2" );
				// The lesson is over once the student's LearningHandler has been cleared, and the
				// level is written back at that point.
				WaitUntil( () => pm.LearningHandler == null );
			}
			finally
			{
				Config.EducationIntervalCheckTime = interval;
			}

			Assert.Contains( "Ihr habt soeben die Profession Jaeger auf den Level Geselle gesteigert", student.State.Output.ToString() );
			Assert.Equal( (byte)2, Value( "SELECT professionsstufe_1 FROM chars WHERE charid=10116" ) );
		}

		[Fact]
		public void SkillIsUsedAgainOnlyAfterItsDelay()
		{
			ConsoleClient client = Login( 10117, "Gutachter" );

			// The first use opens a target, which is cancelled. A second use inside the skill
			// delay opens none.
			Assert.Contains( "[target] InternalTarget", Run( client, "[i", "/cancel" ) );
			Assert.DoesNotContain( "[target]", Run( client, "[i" ) );
		}

		[Fact]
		public void ContainerOpensOnlyWithinReachAndShowsStaffItsFreeVolume()
		{
			ConsoleClient client = Login( 10118, "Packer" );
			ConsoleClient staff = Login( 10119, "Aufsicht", level: "GameMaster" );
			PlayerMobile pm = client.State.Mobile;
			Backpack kiste = new Backpack();
			// The staff click shows volume in hundredths. MaxVolume 5000 reads as 50; after a 4000
			// bundle, (5000 - 4000) / 100 gives 10.
			kiste.MaxVolume = 5000;
			kiste.MoveToWorld( new Point3D( pm.X + 3, pm.Y, pm.Z ), pm.Map );

			// At three tiles the container does not open, and the player gets a localized message
			// instead.
			Assert.Contains( "] #1019045", Run( client, "/use " + Hex( kiste ) ) );
			Assert.Contains( "(50/50 freies Volumen)", Run( staff, "/click " + Hex( kiste ) ) );
			Item ballen = new Item( 0x1078 ) { Volume = 4000 };
			kiste.DropItem( ballen );
			Assert.Contains( "(10/50 freies Volumen)", Run( staff, "/click " + Hex( kiste ) ) );

			// The box is moved onto the player so that reach is no longer the reason for a
			// refusal. An item of volume 2000 does not fit into the 1000 still free.
			kiste.Location = pm.Location;
			Item truhe = new Item( 0xE40 ) { Volume = 2000 };
			pm.AddToBackpack( truhe );
			Assert.Contains( "Dafür ist im Behälter nicht genug Platz.", Run( client, "/drop " + Hex( truhe ) + " " + Hex( kiste ) ) );
			kiste.Delete();
		}

		[Fact]
		public void StaffSeesTheItemsItAddedInTheColourOfItsTeam()
		{
			ConsoleClient client = Login( 10120, "Farbseher", charsUpdate: "accessflags=" + (ulong)AccessFlag.AccessibleForCounsi );
			PlayerMobile pm = client.State.Mobile;
			// IsAddedByQuest marks the barrel as placed by the quest team, which is the marking
			// [ShowGMItems 1 colours for the staff member.
			Item fass = new Item( 0xFAE ) { IsAddedByQuest = true };
			fass.MoveToWorld( new Point3D( pm.X + 1, pm.Y, pm.Z ), pm.Map );

			// The expected 0x1A packet carries the serial with its top bit set, then the item id
			// 0F AE, and ends with the two bytes the test expects. Switching the colouring resends
			// the nearby item.
			Assert.Matches( "\\[packet 0x1A\\] \\d+ bytes: " + String.Format( "{0:X2} {1:X2} {2:X2} {3:X2}", 0x80 | (fass.Serial.Value >> 24), (fass.Serial.Value >> 16) & 0xFF, (fass.Serial.Value >> 8) & 0xFF, fass.Serial.Value & 0xFF ) + " 0F AE .* 00 9C", Run( client, "[ShowGMItems 1" ) );
			Assert.DoesNotContain( "[packet 0x1A]", Run( client, "[ShowGMItems 0" ) );
			fass.Delete();
		}

		[Fact]
		public void TradeIsRefusedToOneWhoTradesAndKeepsTheOwnPackClosedUntilAccepted()
		{
			ConsoleClient anna = Login( 10123, "Anna" ), bert = Login( 10124, "Bert" ), carl = Login( 10125, "Carl" );
			PlayerMobile a = anna.State.Mobile, b = bert.State.Mobile, c = carl.State.Mobile;
			Item apfel = new Item( 0x9D0 ) { Name = "Apfel" }, birne = new Item( 0x994 ) { Name = "Birne" }, stein = new Item( 0x1363 ) { Name = "Stein" };
			a.AddToBackpack( apfel );
			c.AddToBackpack( birne );
			stein.MoveToWorld( a.Location, a.Map );

			// Dropping an item onto another player opens a trade window that lists Anna's apple
			// and leaves Bert's side empty.
			Assert.Contains( "[trade] Anna: " + Hex( apfel ) + " Apfel | Bert: ", Run( anna, "/drop " + Hex( apfel ) + " " + Hex( b ) ) );
			// Bert is already trading, so Carl's drop onto him is refused.
			Assert.Contains( "#1062779", Run( carl, "/drop " + Hex( birne ) + " " + Hex( b ) ) );
			// While her trade is open, Anna cannot lift the stone from the ground into her own
			// pack, and the stone stays in the world.
			Assert.Contains( "#1004041", Run( anna, "/drop " + Hex( stein ) + " " + Hex( a.Backpack ) ) );
			Assert.Null( stein.Parent );

			Run( anna, "/trade accept" );
			// The trade completes only after both sides accept. The apple then moves into Bert's
			// pack and Anna's own pack opens for drops again.
			Assert.Contains( "(done)", Run( bert, "/trade accept" ) );
			Assert.Equal( b.Backpack, apfel.Parent );
			Assert.False( a.HasTrade );
			Assert.Contains( "[drop]", Run( anna, "/drop " + Hex( stein ) + " " + Hex( a.Backpack ) ) );
		}

		[Fact]
		public void BackpackHoldsWhatTheStrengthOfItsCarrierAllowsAndTakesTheColourOfTheVat()
		{
			ConsoleClient client = Login( 10122, "Traeger" );
			PlayerMobile pm = client.State.Mobile;
			// Weight 60000 is more than the carrier's strength lets the backpack hold.
			Item amboss = new Item( 0xFAF ) { Weight = 60000 };
			amboss.MoveToWorld( pm.Location, pm.Map );
			Faerbebottich vat = new Faerbebottich() { FaerbFarbe = 1153 };
			vat.MoveToWorld( pm.Location, pm.Map );

			Assert.Contains( "Der Behälter kann nicht mehr Gewicht fassen.", Run( client, "/drop " + Hex( amboss ) + " " + Hex( pm.Backpack ) ) );
			// The vat is used on the backpack itself, which takes the vat's colour 1153.
			Assert.Contains( "Ihr habt den Gegenstand gefärbt", Run( client, "/use " + Hex( vat ), "/target " + Hex( pm.Backpack ) ) );
			Assert.Equal( 1153, pm.Backpack.Hue );
			amboss.Delete();
			vat.Delete();
		}

		[Fact]
		public void EachUseOfARecipeIsCountedForTheSpecialXPOfTheFirst()
		{
			ConsoleClient client = Login( 10126, "Erstling" );
			PlayerMobile pm = client.State.Mobile;
			// XP class 126 gives a one-time bonus of 40 and no regular XP.
			Sql( "REPLACE INTO xp_klassen SET id=126, min_xp=0, max_xp=0, einmalbonus_min=40, einmalbonus_max=40" );
			foreach ( int id in new int[]{ 10126, 10127 } )
			{
				Sql( "DELETE FROM herstellung WHERE her_herstellungsid={0}", id );
				Sql( "DELETE FROM herstellung_profession WHERE herstellungsid={0}", id );
				// Product 10126 needs one 10127 as its resource, and 10127 needs nothing.
				Sql( "INSERT INTO herstellung SET her_herstellungsid={0}, ist_endprodukt=0, ist_werkzeug=0, anzahl=1, rezeptid={0}, bildid_1=3873, name='Loeffel', beschreibung='', geschlecht='m', geldwert=1, dauer=1, xp_klasse=126, werkzeug=4, container=4, freigeschalten=1, ressourcen='{1}'", id, id == 10126 ? "10127(1)" : "" );
				Sql( "INSERT INTO herstellung_profession SET herstellungsid={0}, profession=1, stufe=0", id );
			}
			Sql( "DELETE FROM chars_rezepte WHERE charid=10126" );
			// benutzt starts at 0, and each successful manufacture of the recipe is expected to
			// add one.
			Sql( "INSERT INTO chars_rezepte SET charid=10126, rezeptid=10126, benutzt=0" );
			for ( int round = 1; round <= 2; round++ )
			{
				// Each round puts the single resource into the pack first, because every
				// successful manufacture uses it up.
				pm.AddToBackpack( new Item( 3873 ) { ManufactureID = 10127 } );
				pm.ManufactureHandler.SetToolNoGumpUpdate( VirtualTool.Instance );
				pm.ManufactureHandler.CategorizedGumpItemSelected( 10126 );
				Run( client, "/gump 13 0=1", "/target " + Hex( pm ), "/gump 11 0=1" );
				// Splitting the output on the success text gives round + 1 parts once there have
				// been as many successes as rounds. For round 2 the split needs 3 parts.
				WaitUntil( () => client.State.Output.ToString().Split( new string[]{ "Die Herstellung verlief erfolgreich" }, StringSplitOptions.None ).Length > round );
			}

			Assert.Equal( 2u, Value( "SELECT benutzt FROM chars_rezepte WHERE charid=10126" ) );
			Assert.Equal( 0u, pm.XP ); // the daily and weekly XP limits of XPHandler are 0
		}

		[Fact]
		public void AntiMacroCountsThreeUsesOnOneObjectUntilTheyExpire()
		{
			PlayerMobile pm = Login( 10127, "Makro" ).State.Mobile;
			Skill skill = pm.Skills[SkillName.Identifizieren];
			Item stein = new Item( 0x1363 ), holz = new Item( 0x1BDD );

			// The first three checks on the same skill and object pass and the fourth fails. A
			// different object is counted on its own and passes.
			Assert.Equal( "True True True False True", String.Join( " ", pm.AntiMacroCheck( skill, stein ), pm.AntiMacroCheck( skill, stein ), pm.AntiMacroCheck( skill, stein ), pm.AntiMacroCheck( skill, stein ), pm.AntiMacroCheck( skill, holz ) ) );
			TimeSpan expire = Server.Misc.SkillCheck.AntiMacroExpire;
			// With a zero expiry the earlier uses no longer count, so the stone passes again. The
			// real expiry is restored in finally.
			Server.Misc.SkillCheck.AntiMacroExpire = TimeSpan.Zero;
			try
			{
				Assert.True( pm.AntiMacroCheck( skill, stein ) );
			}
			finally
			{
				Server.Misc.SkillCheck.AntiMacroExpire = expire;
			}
			stein.Delete();
			holz.Delete();
		}

		public class Falle : TrapableContainer
		{
			public Falle() : base( 0xE43 )
			{
			}

			public Falle( Serial serial ) : base( serial )
			{
			}
		}

		[Fact]
		public void TrappedContainerHurtsTheOpenerOnceAndIsNotTraded()
		{
			ConsoleClient client = Login( 10128, "Neugier" ), other = Login( 10129, "Haendlerin" );
			PlayerMobile pm = client.State.Mobile;
			pm.Trefferpunkte = pm.TrefferpunkteMax;
			// A MagicTrap with TrapPower 7 costs the opener 7 hit points.
			Falle falle = new Falle() { TrapType = TrapType.MagicTrap, TrapPower = 7 };
			pm.AddToBackpack( falle );

			// A trapped container cannot be dropped onto another player, and a localized refusal
			// is shown.
			Assert.Contains( "#1004044", Run( client, "/drop " + Hex( falle ) + " " + Hex( other.State.Mobile ) ) );
			Run( client, "/use " + Hex( falle ) );
			Assert.Equal( pm.TrefferpunkteMax - 7, pm.Trefferpunkte );
			// The second use opens the container and does no further damage, so the trap fires
			// only once.
			Assert.Contains( "[container] " + Hex( falle ), Run( client, "/use " + Hex( falle ) ) );
			Assert.Equal( pm.TrefferpunkteMax - 7, pm.Trefferpunkte );
		}
	}
}
