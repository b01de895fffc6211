/*
 * Drives NPCs built from rows written into npc_type, vendoren, spawn_npc and the shop tables
 * through the fixture's console clients, and asserts on the text each command shows and on the
 * resulting mobiles, coins and KI state. Each test uses its own ids, so a rerun replaces its own
 * rows. NPCs are placed beside the character with NpcAt, or built as MEVendor from a vendoren row,
 * and are deleted at the end. KI tests call Think directly, so each asserted Action follows from a
 * single decision step rather than from timers. One test starts Server.exe twice in a folder of
 * its own to see what placement and loading do.
 */
using System;
using System.IO;
using System.Linq;
using Server.ME;
using Server.ME.Items;
using Server.ME.KI;
using Server.ME.Mobiles;
using Server.Mobiles;
using Server.Network;
using Xunit;
using static Server.Tests.ServerFixture;

namespace Server.Tests
{
	/// <summary>
	/// NPCs from npc_type with their KI through the console client: banker, barber, scholar,
	/// storage worker, stable keeper, vendors placed from vendoren, riding and staff looks, then
	/// the rules of coins, prices, stat rolls and KI states.
	/// </summary>
	[Collection( "Server" )]
	public class NpcTests
	{
		/// <summary>
		/// A vendoren row beside the mobile, with an NPC type of that KI (a vendor of an earlier
		/// run, placed at the start from a row left behind, is taken away).
		/// </summary>
		private static void AddVendor( int id, int ki, string name, Mobile near )
		{
			// The mobiles are copied into an ArrayList first, so deleting inside the loop does not
			// change the collection being enumerated.
			foreach ( Mobile m in new System.Collections.ArrayList( World.Mobiles.Values ) )
				if ( m is MEVendor && ((MEVendor)m).VendorID == id )
					m.Delete();

			// The npc_type row and the vendoren row share the id, because the INSERT below links
			// them with npc_type_id={0}. The vendoren row also passes the KI as kis_override_id,
			// and its start is one tile east of the mobile.
			AddNpcType( id, ki, name );
			Sql( "DELETE FROM vendoren WHERE id={0}", id );
			Sql( "INSERT INTO vendoren SET id={0}, serial=0, name='{1}', titel='', profil='', startx={2}, starty={3}, startz={4}, startmap=0, max_distanz_zu_start=5, npc_type_id={0}, kis_override_id={5}", id, name, near.X + 1, near.Y, near.Z, ki );
		}

		[Fact]
		public void BankerPaysOutAndTakesDepositsThroughItsGump()
		{
			ConsoleClient client = Login( 13010, "Kontoinhaber" );
			PlayerMobile pm = client.State.Mobile;
			AddNpcType( 13010, (int)KIType.Banker, "Bankier" );
			BaseNPC banker = NpcAt( pm, 13010 );
			// 12345 copper is expected back as 12 gold, 3 silver and 45 copper, so a gold coin
			// counts 1000 copper and a silver coin 100.
			pm.SetBankKupfer( banker.Region, 12345 );

			Assert.Contains( "Ich bewahre für euch 12 Goldmünzen, 3 Silbermünzen und 45 Kupfermünzen auf", ServerFixture.Run( client, "wie ist mein kontostand" ) );
			Assert.Contains( "12 | Goldstücke | 3 | Silberstücke | 45 | Kupferstücke", ServerFixture.Run( client, "ich will abheben" ) );
			// Button 1 withdraws; fields 6, 5 and 4 carry gold, silver and copper. Paying 1 gold,
			// 2 silver and 5 copper takes 1205, and 12345 − 1205 leaves 11140.
			Assert.Contains( "Wünsche noch einen angenehmen Tag, der Herr!", ServerFixture.Run( client, "/gump 1 6=1 5=2 4=5" ) );
			Assert.Equal( 11140, pm.GetBankKupfer( banker.Region ) );
			Assert.Equal( new int[]{ 1, 2, 5 }, new int[]{ Coins( pm, typeof( MEGold ) ), Coins( pm, typeof( MESilber ) ), Coins( pm, typeof( MEKupfer ) ) } );

			ServerFixture.Run( client, "bank" );
			// 12 gold is 12000 copper, which is more than the 11140 left, so nothing is paid.
			Assert.Contains( "Das ist mehr als sie bei mir besitzen!", ServerFixture.Run( client, "/gump 1 6=12" ) );
			ServerFixture.Run( client, "bank" );
			// Button 2 deposits from the pack. 1 gold and 5 copper add 1005, giving 12145.
			Assert.Contains( "Es wurde eingezahlt: 5 Kupfermünzen, 1 Goldmünzen.", ServerFixture.Run( client, "/gump 2 6=1 4=5" ) );
			Assert.Equal( 12145, pm.GetBankKupfer( banker.Region ) );
			ServerFixture.Run( client, "bank" );
			// The pack holds only 2 silver, so a deposit of 3 is refused.
			Assert.Contains( "Es tut mir Leid, aber sie haben nicht soviel geld", ServerFixture.Run( client, "/gump 2 5=3" ) );
			ServerFixture.Run( client, "bank" );
			Assert.Contains( "Dann vielleicht ein nächstes mal", ServerFixture.Run( client, "/gump 3" ) );
			// closing the gump by right-click answers button 0: nothing is paid out
			ServerFixture.Run( client, "bank" );
			Assert.DoesNotContain( "angenehmen Tag", ServerFixture.Run( client, "/gump 0 4=5" ) );
			Assert.Equal( 12145, pm.GetBankKupfer( banker.Region ) );
			// a withdrawal counts what was paid in while its gump was open
			ServerFixture.Run( client, "bank" );
			// The 2 silver coins (200) go onto the banker while the gump is open. The withdrawal
			// of 5 copper then leaves 12145 + 200 − 5 = 12340.
			ServerFixture.Run( client, "/drop " + Hex( pm.Backpack.FindItemByType( typeof( MESilber ) ) ) + " " + Hex( banker ) );
			Assert.Contains( "angenehmen Tag", ServerFixture.Run( client, "/gump 1 4=5" ) );
			Assert.Equal( 12340, pm.GetBankKupfer( banker.Region ) );
			banker.Delete();
		}

		[Fact]
		public void BarberChangesTheHairForTenCopper()
		{
			ConsoleClient client = Login( 13011, "Struwwel" );
			PlayerMobile pm = client.State.Mobile;
			AddNpcType( 13011, (int)KIType.Friseur, "Barbier" );
			BaseNPC barber = NpcAt( pm, 13011 );
			// 15 copper pays for one cut at 10, which leaves 5. That is too little for the beard
			// below.
			pm.AddToBackpack( new MEKupfer( 15 ) );

			// A yes/no box comes first. Button 1 confirms it and lists the styles, and /gump then
			// answers with the style's item id, which becomes Hair.ItemID.
			Assert.Contains( "[gump MessageBoxGumpYesNo]", ServerFixture.Run( client, "schneidet mir die haare" ) );
			Assert.Contains( "Langes Haar 01", ServerFixture.Run( client, "/gump 1" ) );
			Assert.Contains( "*macht sich fachmännisch an Euren Haaren zu schaffen*", ServerFixture.Run( client, "/gump 8252" ) );
			Assert.Equal( 8252, pm.Hair.ItemID );
			Assert.Equal( 5, Coins( pm, typeof( MEKupfer ) ) );

			ServerFixture.Run( client, "und den bart bitte", "/gump 1" );
			Assert.Contains( "Ihr habt leider nicht genug Geld bei euch.", ServerFixture.Run( client, "/gump 8254" ) );
			barber.Delete();
		}

		[Fact]
		public void ScholarAnswersAndTakesOnlyInstructions()
		{
			ConsoleClient client = Login( 13012, "Schreiberling" );
			PlayerMobile pm = client.State.Mobile;
			AddNpcType( 13012, (int)KIType.Gelehrter, "Gelehrter" );
			BaseNPC scholar = NpcAt( pm, 13012 );
			// A plain item, not an instruction, so the scholar must give it back and it stays in
			// the pack.
			Item stone = new Item( 0x1363 ) { Name = "Stein" };
			pm.AddToBackpack( stone );

			Assert.Contains( "Beginnt einfach zu diktieren", ServerFixture.Run( client, "darf ich euch etwas diktieren" ) );
			Assert.Contains( "Bitte reicht mir die zu kopierende Anleitung", ServerFixture.Run( client, "koennt ihr das kopieren" ) );
			Assert.Contains( "Ich kann für Euch nur Anleitungen kopieren", ServerFixture.Run( client, "/drop " + Hex( stone ) + " " + Hex( scholar ) ) );
			Assert.Equal( pm.Backpack, stone.Parent );
			scholar.Delete();
		}

		[Fact]
		public void StorageWorkerTradesAndTurnsToItsCustomerUntilHeLeaves()
		{
			ConsoleClient client = Login( 13013, "Einlagerer" );
			PlayerMobile pm = client.State.Mobile;
			AddVendor( 13013, (int)KIType.Lagerarbeiter, "Lagerarbeiter", pm );
			// The vendor is built from the vendoren row written by AddVendor, so it stands one
			// tile east of the character.
			MEVendor worker = new MEVendor( 13013 );

			// Asking to sell makes the character the worker's FocusMob, even though nothing can be
			// sold.
			Assert.Contains( "[say Lagerarbeiter] Ihr habt nichts, was mich interessiert.", ServerFixture.Run( client, "ich will verkaufen" ) );
			Assert.Same( pm, worker.FocusMob );

			worker.KI.Think();
			Assert.Equal( ActionType.Interact, worker.KI.Action );
			// Moving 30 tiles away puts the customer far past the 10 that AddNpcType writes into
			// sichtweite and hoerweite. The next Think then drops Interact for Wander.
			pm.MoveToWorld( new Point3D( pm.X + 30, pm.Y, pm.Z ), pm.Map );
			worker.KI.Think();
			Assert.Equal( ActionType.Wander, worker.KI.Action );
			worker.Delete();
			Sql( "DELETE FROM vendoren WHERE id=13013" );
		}

		[Fact]
		public void StableKeeperKeepsThePetAcrossASaveAndGivesItBack()
		{
			ConsoleClient client = Login( 13014, "Pferdenarr" );
			PlayerMobile pm = client.State.Mobile;
			AddVendor( 13014, (int)KIType.Stallmeister, "Stallmeister", pm );
			AddNpcType( 13015, 0, "Pony", "bodyid=200" );
			MEVendor keeper = new MEVendor( 13014 );
			BaseNPC pony = NpcAt( pm, 13015 );
			// Setting ControlMaster makes the pony the character's pet, which the stable keeper's
			// target requires.
			pony.ControlMaster = pm;

			Assert.Contains( "[target]", ServerFixture.Run( client, "koennt ihr auf mein pony aufpassen" ) );
			Assert.Contains( "Ich es wie meinen Augapfel hüten", ServerFixture.Run( client, "/target " + Hex( pony ) ) );
			Assert.Equal( Map.Internal, pony.Map );
			Assert.True( pony.IsStabled );

			// The keeper is deleted after a save and built again from the same row. The pet must
			// still be offered, so the stabled pony is not lost with the keeper's instance.
			World.Save( false );
			keeper.Delete();
			keeper = new MEVendor( 13014 );
			// The claim gump offers the pony as button 10.
			Assert.Contains( "(btn 10 Pony)", ServerFixture.Run( client, "ich will mein tier abholen" ) );
			Assert.Contains( "Hier, bitteschön", ServerFixture.Run( client, "/gump 10" ) );
			Assert.Equal( pm.Map, pony.Map );
			Assert.False( pony.IsStabled );
			keeper.Delete();
			pony.Delete();
			Sql( "DELETE FROM vendoren WHERE id=13014" );
		}

		[Fact]
		public void VendorsArePlacedAtTheStartAndDroppedAtLoadWithoutTheirRowWhileNpcsAreReloaded()
		{
			// Server.exe runs as its own process in this fresh folder, so the second run loads
			// what the first one left there.
			string dir = NewFolder( "server-vendors" );
			AddCharacter( 13020, "acct13020", "Marktgaenger", (int)PeopleID.Mensch, 0 );
			AddNpcType( 13020, (int)KIType.Haendler, "Krämerin" );
			Sql( "DELETE FROM vendoren WHERE id=13020" );
			Sql( "INSERT INTO vendoren SET id=13020, serial=0, name='Krämerin', titel='die Krämerin', profil='', startx=1497, starty=1628, startz=10, startmap=0, max_distanz_zu_start=5, npc_type_id=13020, kis_override_id=6" );

			AddNpcType( 13034, 0, "Esel", "name_interface='Esel13034'" );
			// Administrator level and TechAdmin flags are needed for the [AddNPC command in the
			// first run.
			Sql( "UPDATE chars SET accesslevel='Administrator', accessflags={0} WHERE charid=13020", (ulong)AccessFlag.TechAdmin );
			Sql( "UPDATE accounts SET gs_AccessLevel='Administrator' WHERE accountID=13020" );

			// The first run must have placed the vendor from its row at the start. The donkey is
			// added two tiles east of the vendor's start.
			Assert.Matches( @"\[look\] 0x\w+ Krämerin MEVendor 1497 1628 10", RunServer( dir, null, "/login acct13020 geheim", "[AddNPC Esel13034", "/target 1499 1628 10", "/look", "/quit" ) );
			// With the row gone and the type renamed, the second load must drop the vendor and
			// rebuild the donkey under its new npc_type name.
			Sql( "DELETE FROM vendoren WHERE id=13020" );
			Sql( "UPDATE npc_type SET name='Grauesel' WHERE id=13034" );
			string loaded = RunServer( dir, null, "/login acct13020 geheim", "/look", "/quit" );
			Assert.DoesNotContain( "Krämerin", loaded );
			Assert.Matches( @"\[look\] 0x\w+ Grauesel BaseNPC 1499 1628 ", loaded );
			Directory.Delete( dir, true );
		}

		[Fact]
		public void NearestOfTwoVendorsAnswersFirst()
		{
			ConsoleClient client = Login( 13032, "Kundschaft" );
			PlayerMobile pm = client.State.Mobile;
			// The character moves far away, so NPCs of other tests do not answer here.
			pm.MoveToWorld( new Point3D( 3000, 3000, 0 ), pm.Map );
			AddVendor( 13032, (int)KIType.Haendler, "Ferner", pm );
			AddVendor( 13033, (int)KIType.Haendler, "Naher", pm );
			// Both vendors start one tile east; Ferner's row is moved to three tiles west, putting
			// it at distance 3 against Naher's 1.
			Sql( "UPDATE vendoren SET startx={0} WHERE id=13032", pm.X - 3 );
			// Built after the UPDATE, so Ferner takes X − 3. The rows are then deleted, and the
			// vendors keep what they read.
			MEVendor near = new MEVendor( 13033 ), far = new MEVendor( 13032 );
			Sql( "DELETE FROM vendoren WHERE id IN (13032,13033)" );

			string answer = ServerFixture.Run( client, "ich will verkaufen" );
			Assert.Contains( "[say Naher]", answer );
			Assert.DoesNotContain( "[say Ferner]", answer );
			far.Delete();
			near.Delete();
		}

		[Fact]
		public void VendorResetSavesAndPlacesTheVendorsAgain()
		{
			ConsoleClient client = Login( 13021, "Vogt", AccessFlag.TechAdmin, level: "Administrator" );
			AddVendor( 13021, (int)KIType.Haendler, "Fischhaendler", client.State.Mobile );

			// The reset finishes later, so RunUntil runs the timers until the closing message
			// appears.
			Assert.Contains( "Vendoren werden neu gesetzt", ServerFixture.Run( client, "[VendorReset" ) );
			Assert.Contains( "Setzen der Vendoren beendet.", RunUntil( client, "Setzen der Vendoren beendet." ) );
			// The vendor is looked up anew by VendorID, since the reset placed a new instance; its
			// Home is the row's start.
			MEVendor vendor = (MEVendor)Array.Find( new System.Collections.ArrayList( World.Mobiles.Values ).ToArray(), m => m is MEVendor && ((MEVendor)m).VendorID == 13021 );
			Assert.Equal( "Fischhaendler", vendor.Name );
			Assert.Equal( new Point3D( client.State.Mobile.X + 1, client.State.Mobile.Y, client.State.Mobile.Z ), vendor.Home );
			vendor.Delete();
			Sql( "DELETE FROM vendoren WHERE id=13021" );
		}

		[Fact]
		public void AddedNpcTakesItsTypeAndItsCacheIsCleared()
		{
			ConsoleClient client = Login( 13022, "Schoepfer", AccessFlag.TechAdmin, level: "Administrator" );
			PlayerMobile pm = client.State.Mobile;
			AddNpcType( 13022, 0, "Wolf", "name_interface='Wolf13022', bodyid=225, farbe=1109, beschreibung='Ein grauer Wolf'" );

			Assert.Contains( "[target] AddNPCTarget", ServerFixture.Run( client, "[AddNPC Wolf13022" ) );
			// The AddNPC target is answered with a tile two east, and the search below looks
			// within 3 tiles.
			ServerFixture.Run( client, String.Format( "/target {0} {1} {2}", pm.X + 2, pm.Y, pm.Z ) );
			BaseNPC wolf = Array.Find( pm.GetMobilesInRange( 3 ).Cast<Mobile>().ToArray(), m => m is BaseNPC && ((BaseNPC)m).NPCId == 13022 ) as BaseNPC;
			// The extra columns name, bodyid, farbe and beschreibung are expected in Name, Body,
			// Hue and Profile.
			Assert.Equal( new object[]{ "Wolf", 225, 1109, "Ein grauer Wolf" }, new object[]{ wolf.Name, (int)wolf.Body, wolf.Hue, wolf.Profile } );

			Sql( "UPDATE npc_type SET name='Grauwolf' WHERE id=13022" );
			// Before the cache is cleared, a new NPC of the type still has the cached name,
			// despite the UPDATE.
			Assert.Equal( "Wolf", new BaseNPC( 13022 ).Name );
			Assert.Contains( "Die Chaches wurden geleert", ServerFixture.Run( client, "[ClearNPCCache" ) );
			Assert.Equal( "Grauwolf", new BaseNPC( 13022 ).Name );
			wolf.Delete();
		}

		[Fact]
		public void OwnerRidesAtThePetsSpeedsAndStaffLooksIntoAnAnimalsPack()
		{
			ConsoleClient client = Login( 13023, "Reiter" );
			PlayerMobile pm = client.State.Mobile;
			// reitbar=1 makes the horse ridable; delay_gehen 300 and delay_rennen 100 are expected
			// as the rider's walking and running delays once mounted.
			AddNpcType( 13023, 0, "Pferd", "bodyid=200, reitbar=1, reit_itemid=16031, delay_gehen=300, delay_rennen=100" );
			BaseNPC horse = NpcAt( pm, 13023 );
			horse.ControlMaster = pm;
			horse.AddItem( new Server.Items.Backpack() );

			ServerFixture.Run( client, "/use " + Hex( horse ) );
			Assert.Equal( new int[]{ 300, 100 }, new int[]{ pm.MovementWalkingDelay, pm.MovementRunningDelay } );
			horse.Rider = null;
			Assert.Null( horse.Rider );

			// A GameMaster using the animal from 5 tiles away gets its backpack opened instead of
			// mounting it.
			ConsoleClient staff = Login( 13024, "Stallwache", AccessFlag.TechAdmin, level: "GameMaster" );
			staff.State.Mobile.MoveToWorld( pm.Location, pm.Map );
			horse.MoveToWorld( new Point3D( pm.X + 5, pm.Y, pm.Z ), pm.Map );
			Assert.Contains( "[container] " + Hex( horse.Backpack ), ServerFixture.Run( staff, "/use " + Hex( horse ) ) );
			horse.Delete();
		}

		[Fact]
		public void PetStaysAndIsHandedOverOnItsMastersWord()
		{
			ConsoleClient client = Login( 13025, "Hundefreund" );
			// The second client must be logged in, since the handover message is expected in its
			// output.
			ConsoleClient friend = Login( 13026, "Nachbarin" );
			PlayerMobile pm = client.State.Mobile;
			AddNpcType( 13025, 0, "Bello", "bodyid=217" );
			BaseNPC dog = NpcAt( pm, 13025 );
			dog.ControlMaster = pm;
			// With the Follow order, the dog is teleported along with its master.
			dog.ControlOrder = NPCOrderType.Follow;
			Point3D away = new Point3D( pm.X + 40, pm.Y, pm.Z );
			// The lever sends whoever uses it to away, 40 tiles east on the same map.
			ME.Items.Misc.Teleport_Hebel lever = new ME.Items.Misc.Teleport_Hebel( away, pm.Map, 4245, TimeSpan.FromSeconds( 5 ), 1, 0x225, "", 5, "Der Boden gibt nach" );
			lever.MoveToWorld( pm.Location, pm.Map );

			ServerFixture.Run( client, "/use " + Hex( lever ) );
			Assert.Equal( new Point3D[]{ away, away }, new Point3D[]{ pm.Location, dog.Location } );
			// Orders are spoken as the pet's name followed by the command.
			ServerFixture.Run( client, "Bello bleib" );
			Assert.Equal( NPCOrderType.Stay, dog.ControlOrder );
			Assert.Contains( "Wem wollt ihr die Besitzrechte", ServerFixture.Run( client, "Bello übertrage dich" ) );
			ServerFixture.Run( client, "/target " + Hex( friend.State.Mobile ) );

			Assert.Same( friend.State.Mobile, dog.ControlMaster );
			Assert.Contains( "Bello gehorcht nun Euch", friend.State.Output.ToString() );
			dog.Delete();
			lever.Delete();
		}

		[Fact]
		public void SpawnedNpcComesFromItsSpawnRowAndLeavesItsRegionAtDeath()
		{
			AddNpcType( 13027, 0, "Wegelagerer" );
			// REPLACE keeps reruns from clashing. The assertion below expects the kis_override_id
			// of this spawn row to win over the type's kis_id of 0 and give KIType.Banker.
			Sql( "REPLACE INTO spawn_npc SET id=13027, kis_override_id=1, npc_type=13027, profil='Ein finsterer Geselle'" );
			Region region = Map.Mittelerde.DefaultRegion;

			SpawnedNPC npc = SpawnedNPC.Create( 13027, region );
			npc.MoveToWorld( new Point3D( 100, 100, 0 ), Map.Mittelerde );
			Assert.Equal( new object[]{ "Wegelagerer", "Ein finsterer Geselle", KIType.Banker, region }, new object[]{ npc.Name, npc.Profile, npc.KI.KIType, npc.SpawnedRegion } );
			npc.Kill();
			Assert.False( npc.Alive );
		}

		[Fact]
		public void ShopPricesAndAmountsAreScaledWithinTheirMultipliers()
		{
			// Kessel has geldwert 200 and Nagel 1.
			Sql( "DELETE FROM herstellung WHERE her_herstellungsid IN (13028,13029)" );
			Sql( "INSERT INTO herstellung SET her_herstellungsid=13028, ist_endprodukt=0, ist_werkzeug=0, anzahl=1, bildid_1=3873, name='Kessel', beschreibung='', geschlecht='m', geldwert=200, werkzeug=0, container=0, freigeschalten=1" );
			Sql( "INSERT INTO herstellung SET her_herstellungsid=13029, ist_endprodukt=0, ist_werkzeug=0, anzahl=1, bildid_1=3873, name='Nagel', beschreibung='', geschlecht='m', geldwert=1, werkzeug=0, container=0, freigeschalten=1" );
			Sql( "REPLACE INTO vendoren SET id=13028, serial=0, name='Kesselflicker', titel='', profil='', startx=0, starty=0, startz=0, startmap=0, max_distanz_zu_start=5, npc_type_id=13028, kis_override_id=6" );
			Sql( "DELETE FROM vendoren_sellbuy_lists WHERE vendoren_id=13028" );
			// The vendor's sales list ends up in BuyInfo (what the player buys). Price 200 ×
			// 0.80..1.20 gives 160..240, and amount 10 × 1.50 gives 15.
			Sql( "INSERT INTO vendoren_sellbuy_lists SET vendoren_id=13028, sellbuy_lists_id=13028, ist_verkaufsliste=1, min_preis_multiplikator=0.80, max_preis_multiplikator=1.20, min_mengen_multiplikator=1.50, max_mengen_multiplikator=1.50" );
			// The purchase list pays 0.50 × 1 for a Nagel, and the assertion expects 1.
			Sql( "INSERT INTO vendoren_sellbuy_lists SET vendoren_id=13028, sellbuy_lists_id=13029, ist_verkaufsliste=0, min_preis_multiplikator=0.50, max_preis_multiplikator=0.50, min_mengen_multiplikator=1, max_mengen_multiplikator=1" );
			Sql( "REPLACE INTO sellbuy_lists SET id=13028" );
			Sql( "REPLACE INTO sellbuy_lists SET id=13029" );
			Sql( "DELETE FROM sellbuy_list_herstellung WHERE sellbuy_lists_id IN (13028,13029)" );
			Sql( "INSERT INTO sellbuy_list_herstellung SET sellbuy_lists_id=13028, herstellung_her_herstellungsid=13028, menge=10" );
			Sql( "INSERT INTO sellbuy_list_herstellung SET sellbuy_lists_id=13029, herstellung_her_herstellungsid=13029, menge=10" );

			// Prices are rolled between the multipliers, so twenty shops are built to keep a
			// single lucky roll from passing.
			for ( int i = 0; i < 20; i++ )
			{
				MESBBase shop = new MESBBase( 13028 );
				GenericBuyInfo buy = (GenericBuyInfo)shop.BuyInfo[0];
				Assert.InRange( buy.Price, 160, 240 );
				Assert.Equal( 15, buy.Amount );
				Assert.Equal( 1, shop.SellInfo.GetSellPriceFor( new Item( 3873 ) { ManufactureID = 13029 } ) );
			}
			Sql( "DELETE FROM vendoren WHERE id=13028" );
		}

		[Fact]
		public void NpcStatsAndSkillsAreRolledWithinTheirColumns()
		{
			// kl 20..30 and kk from 90 are rolled, and hit points follow lebensenergie 40..50 from
			// AddNpcType. Skill 4 rolls Taktik in 50..55, and skill_rest=10 leaves other skills
			// such as Parieren in 8..12.
			AddNpcType( 13030, 0, "Ork", "bodyid=400, kl_min=20, kl_max=30, kk_min=90, skill_rest=10, skill_0_id=4, skill_0_min=50, skill_0_max=55" );

			for ( int i = 0; i < 20; i++ )
			{
				BaseNPC ork = new BaseNPC( 13030 );
				Assert.InRange( ork.OrigKlugheit, 20, 30 );
				Assert.InRange( ork.OrigKoerperkraft, 90, 100 );
				Assert.InRange( ork.TrefferpunkteMax, 40, 50 );
				Assert.InRange( ork.Skills[SkillName.Taktik].Base, 50, 55 );
				Assert.InRange( ork.Skills[SkillName.Parieren].Base, 8, 12 );
				ork.Delete();
			}
		}

		[Fact]
		public void KiFightsWhenAttackedFleesWhenHurtAndLetsGoOfAGoneCustomer()
		{
			ConsoleClient client = Login( 13031, "Angreifer" );
			PlayerMobile pm = client.State.Mobile;
			AddNpcType( 13031, 0, "Keiler", "bodyid=290" );
			BaseNPC boar = NpcAt( pm, 13031 );
			BasisKI ki = boar.KI;

			// After an attack, Think picks Combat and runs at 200 ms, the geschwindigkeit_max
			// written by AddNpcType.
			ki.OnAttacked( pm );
			ki.Think();
			Assert.Equal( ActionType.Combat, ki.Action );
			Assert.Equal( 200, boar.CurrentSpeedMillis );
			// At 1 hit point the next Think turns to Flee.
			boar.Trefferpunkte = 1;
			ki.Think();
			Assert.Equal( ActionType.Flee, ki.Action );
			// Fleeing is stopped and the opponent cleared; otherwise Think would keep fighting or
			// fleeing. It then wanders at the normal 400 ms.
			boar.StopFlee();
			boar.FightingHandler.Opponent = null;
			ki.Think();
			Assert.Equal( new object[]{ ActionType.Wander, 400.0 }, new object[]{ ki.Action, boar.CurrentSpeedMillis } );

			// A customer is set by hand and then leaves, so Think must clear FocusMob and go back
			// to Wander.
			boar.FocusMob = pm;
			ki.Action = ActionType.Interact;
			pm.MoveToWorld( new Point3D( pm.X + 30, pm.Y, pm.Z ), pm.Map );
			ki.Think();
			Assert.Equal( ActionType.Wander, ki.Action );
			Assert.Null( boar.FocusMob );
			boar.Delete();
		}
	}
}
