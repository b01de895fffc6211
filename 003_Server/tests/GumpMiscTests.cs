/*
 * Checks the shard's remaining gumps and services through the console client, each test logging in
 * characters with the access flags and levels it needs. GM commands are driven by targets and gump
 * answers in order. Each check looks at printed text, database rows or changed properties. Some
 * tests change shared state (database rows, the calendar start, world items) and restore or delete
 * it at the end.
 */
using System;
using System.Linq;
using Server.ME;
using Server.ME.Engines.Fighting;
using Server.ME.Items;
using Server.ME.Misc;
using Server.Mobiles;
using Server.Network;
using Xunit;
using static Server.Tests.ServerFixture;

namespace Server.Tests
{
	/// <summary>
	/// The shard's other gumps ([TodInfo, [MakeQI, the tile linker, the paged help desk list) and
	/// its misc services (disks, death effects, languages, weapon checks, overload,
	/// calendar) through the console client.
	/// </summary>
	[Collection( "Server" )]
	public class GumpMiscTests
	{
		[Fact]
		public void TodInfoShowsTheDreamTaskOnlyToTheDead()
		{
			// The dream task draws from these positions, so they must exist before the character
			// dies.
			for ( int id = 1; id <= Config.DeathItemPositionCount; id++ )
				Sql( "INSERT IGNORE INTO tod_item_positionen SET id={0}, x=100, y=100, z=0", id );
			ConsoleClient client = Login( 13060, "Schlaefer" );

			Assert.Contains( "[message] Ihr seid am Leben", ServerFixture.Run( client, "[TodInfo" ) );
			client.State.Mobile.Kill();
			string info = ServerFixture.Run( client, "[TodInfo" );
			Assert.Contains( "[close] DeathPlayerGump", info );
			Assert.Contains( "Ihr habt eure Aufgabe noch nicht erledigt.", info );
			// Ending the task brings the character back to life.
			client.State.Mobile.DeathHandler.OnDeathTimerTick();
		}

		[Fact]
		public void MakeQIRegistersTheItemForItsReceiver()
		{
			ConsoleClient gm = Login( 13061, "Questleiterin", AccessFlag.QuestGM, level: "GameMaster" );
			ConsoleClient player = Login( 13062, "Held" );
			// The GM's account gets rank 2.
			Sql( "UPDATE accounts SET rank=2 WHERE accountID=13061" );
			Sql( "DELETE FROM quest_items WHERE gm=13061" );
			Item ring = new Item( 0x108A ) { Name = "Siegelring" };
			gm.State.Mobile.AddToBackpack( ring );

			// The command first asks for the item and then for the receiver.
			ServerFixture.Run( gm, "[MakeQI", "/target " + Hex( ring ) );
			string form = ServerFixture.Run( gm, "/target " + Hex( player.State.Mobile ) );
			Assert.Contains( "[gump MakeQIGump] Quest Item Maker", form );
			Assert.Contains( "Held (13062)", form );
			// An account name that is not in the database is refused, and the form stays open.
			Assert.Contains( "nicht in der Datenbank gefunden", ServerFixture.Run( gm, "/gump 1 0=niemand" ) );
			// Text entries 0, 1 and 2 carry the authorising account, the explanation and the
			// item's new name. The row keeps the item's own name Siegelring.
			Assert.Contains( "Daten abgesendet", ServerFixture.Run( gm, "/gump 1 0=acct13061 1=Fuer die Queste 2=Ring des Koenigs" ) );

			Assert.True( Has( "SELECT 1 FROM quest_items WHERE gm=13061 AND serial={0} AND empfaenger=13062 AND authorisierender_gm=13061 AND erklaerung='Fuer die Queste' AND name='Siegelring'", ring.Serial.Value ) );
			Assert.True( Has( "SELECT 1 FROM logdb.me_logs WHERE charid=13061 AND typ={0}", (int)ME.Logging.CharLogType.QuestItemRegistrierung ) );
		}

		[Fact]
		public void TileLinkerTogglesTheTilesOfThePickedArea()
		{
			ConsoleClient gm = Login( 13063, "Baumeister", AccessFlag.TechAdmin, level: "GameMaster" );
			PlayerMobile pm = gm.State.Mobile;
			ToggleTileLinker linker = new ToggleTileLinker();
			linker.MoveToWorld( pm.Location, pm.Map );
			ToggleSelfTile near = new ToggleSelfTile(), far = new ToggleSelfTile();
			near.MoveToWorld( new Point3D( pm.X + 1, pm.Y + 1, pm.Z ), pm.Map );
			far.MoveToWorld( new Point3D( pm.X + 5, pm.Y + 5, pm.Z ), pm.Map );

			Assert.Contains( "(btn 3 Platten umschalten)", ServerFixture.Run( gm, "/use " + Hex( linker ) ) );
			Assert.Contains( "umzuschaltenden Platten", ServerFixture.Run( gm, "/gump 3" ) );
			// The two target corners span from the player's tile to two tiles north-east of it.
			// The near tile at +1/+1 is inside that area, the far one at +5/+5 is not.
			ServerFixture.Run( gm, String.Format( "/target {0} {1} {2}", pm.X, pm.Y, pm.Z ), String.Format( "/target {0} {1} {2}", pm.X + 2, pm.Y + 2, pm.Z ) );

			// Only the tile inside the picked area is toggled, which shows as hue 33 against 0.
			Assert.Equal( new int[]{ 33, 0 }, new int[]{ near.Hue, far.Hue } );
			linker.Delete(); near.Delete(); far.Delete();
		}

		[Fact]
		public void HelpDeskListIsPagedAndRoutesTheReplyToItsRow()
		{
			ConsoleClient caller = Login( 13064, "Rufer" );
			ConsoleClient egm = Login( 13065, "Aufseher", AccessFlag.TechAdmin, level: "Administrator" );
			Sql( "DELETE FROM calls WHERE charid=13064" );
			// The caller's serial is stored, so that the list can route a reply to the calling
			// character.
			Sql( "UPDATE chars SET serial={0} WHERE charid=13064", caller.State.Mobile.Serial.Value );
			for ( int i = 0; i < 17; i++ )
				Sql( "INSERT INTO calls SET charid=13064, call_type='A', call_time='2099-01-01 00:00:{0:00}', message='Ruf {0}', visible=1", 59 - i );

			// The list is requested again until its gump appears.
			string list = RunUntil( egm, "[gump GMPG]", "[rl" );
			Assert.Contains( "(page 2)", list );
			Assert.Contains( "(btn 803)", list );
			Assert.Contains( "[gump GMPageDetail]", ServerFixture.Run( egm, "/gump 803" ) );
			Sql( "DELETE FROM calls WHERE charid=13064" );
		}

		[Fact]
		public void DiskInformationReportsThisMachinesDrives()
		{
			ConsoleClient admin = Login( 13066, "Techniker", AccessFlag.TechAdmin, level: "Administrator" );
			// The first logical drive is the one the report's Size line is compared with.
			System.IO.DriveInfo root = new System.IO.DriveInfo( System.IO.Directory.GetLogicalDrives()[0] );

			string report = ServerFixture.Run( admin, "[DiskInformation" );
			// Size is given in whole megabytes: bytes divided by 1048576, that is 1024 × 1024.
			Assert.Contains( String.Format( "[message] Size: {0}MB", root.TotalSize / 1048576 ), report );
			Assert.Matches( @"\[message\] Free: \d+MB", report );
		}

		[Fact]
		public void DeathEffectWeakensTheTargetedPlayer()
		{
			ConsoleClient gm = Login( 13067, "Heilerin", AccessFlag.QuestGM, level: "GameMaster" );
			PlayerMobile victim = Login( 13068, "Patient" ).State.Mobile;

			Assert.Contains( "Wer soll die Auswirkungen ertragen?", ServerFixture.Run( gm, "[TodEffekt traum" ) );
			ServerFixture.Run( gm, "/target " + Hex( victim ) );

			// The dream effect makes the victim invulnerable and safe from NPCs. It caps both
			// regenerations at 50 % and leaves 20 stamina and 5 hit points.
			Assert.Equal( new object[]{ true, true, 50, 50, 20, 5 }, new object[]{ victim.Invul, victim.CannotBeAttackedByNpc, victim.TrefferpunkteRegenPercentMax, victim.AusdauerRegenPercentMax, (int)victim.Ausdauer, (int)victim.Trefferpunkte } );
		}

		[Fact]
		public void RaceSpeechIsUnderstoodOnlyByThoseWhoKnowTheLanguage()
		{
			ConsoleClient elf = Login( 13069, "Elrohir", people: PeopleID.Sinda );
			ConsoleClient sister = Login( 13070, "Arwen", people: PeopleID.Sinda );
			ConsoleClient man = Login( 13071, "Barliman" );
			// Only what the man hears after this point is checked.
			int heard = man.State.Output.ToString().Length;

			ServerFixture.Run( elf, "[Sin Mae govannen" );
			Assert.Contains( "(Sindarin) Mae govannen", sister.State.Output.ToString() );
			string foreign = man.State.Output.ToString().Substring( heard );
			Assert.Contains( "[say ", foreign );
			// what the others hear is a sentence of the language's samples, one of which holds "govannen" too
			Assert.DoesNotContain( "Mae govannen", foreign );
			// Someone who does not speak Quenya cannot use it either.
			Assert.Contains( "Du beherrscht diese Sprache nicht", ServerFixture.Run( man, "[Que Elen sila" ) );
		}

		[Fact]
		public void WeaponCheckCacheIsReloadedFromTheTable()
		{
			ConsoleClient admin = Login( 13073, "Waffenmeister", AccessFlag.TechAdmin, level: "Administrator" );
			// REPLACE overwrites any row left behind by an earlier run. The skill weight of 50 and
			// the strength weight of 100 show up later as 0.5 and 1.0.
			Sql( "REPLACE INTO waffengattungen SET id=13073, waffenklasse=0, at_skill_1=7, at_skill_1_hoehe=40, at_skill_1_gewichtung=50, pa_kk_hoehe=30, pa_kk_gewichtung=100" );

			Assert.Contains( "Caches aktualisiert", ServerFixture.Run( admin, "[UpdateWeaponCheckCache" ) );
			// The first list holds the attack checks and the second the parry checks; [0][0] and
			// [1][0] take the first entry of each.
			SkillCheckInfo attack = WeaponSkillStatCache.GetSkillCheckInfoFor( (Waffengattung)13073, Material.Unbekannt )[0][0];
			StatCheckInfo parry = WeaponSkillStatCache.GetStatCheckInfoFor( (Waffengattung)13073, Material.Holz )[1][0];
			// Skill id 7 is read back as Klingenwaffen, at height 40 and weight 0.5.
			Assert.Equal( new object[]{ (int)SkillName.Klingenwaffen, 40, 0.5 }, new object[]{ attack.SkillID, attack.Height, attack.Weight } );
			Assert.Equal( new object[]{ StatType.KK, 30, 1.0 }, new object[]{ parry.Stat, parry.Height, parry.Weight } );
			Sql( "DELETE FROM waffengattungen WHERE id=13073" );
		}

		[Fact]
		public void OverloadedOrExhaustedPlayerCannotMoveAndRunningCostsStamina()
		{
			ConsoleClient client = Login( 13074, "Packesel" );
			PlayerMobile pm = client.State.Mobile;
			pm.Ausdauer = 10;

			pm.MoveToWorld( new Point3D( 2000, 2000, 0 ), pm.Map );
			pm.Direction = Direction.East | Direction.Running;
			for ( int i = 0; i < 10; i++ )
				Assert.True( pm.Move( Direction.East | Direction.Running ) );
			// Ten running steps cost one point of stamina, from 10 down to 9.
			Assert.Equal( 9, (int)pm.Ausdauer );

			// One unit over the maximum weight, worn on the inner torso, blocks the next step.
			Item armour = new Item( 0x1415 ) { Weight = WeightOverloading.GetMaxWeight( pm ) + 1, Layer = Layer.InnerTorso };
			pm.AddItem( armour );
			Assert.False( pm.Move( Direction.East ) );
			Assert.Contains( "Ihr seid zu schwer beladen um weiterzugehen!", client.State.Output.ToString() );
			armour.Delete();
			pm.Ausdauer = 0;
			Assert.False( pm.Move( Direction.East ) );
			Assert.Contains( "Ihr seid zu erschoepft um weiterzugehen!", client.State.Output.ToString() );
		}

		[Fact]
		public void CalendarCountsTenRealHoursAsOneGameDay()
		{
			ConsoleClient client = Login( 13075, "Chronist" );
			DateTime start = Config.RLStartTime;
			try
			{
				// Setting the start 25 real hours back gives two and a half game days, so the day
				// and the hour and minute are fixed. The check stops before the seconds, which
				// depend on how long the test takes.
				Config.RLStartTime = DateTime.Now - TimeSpan.FromHours( 25 );
				Assert.Contains( "[message] Montag, 24. September 3001 D.Z. - 15:30:", ServerFixture.Run( client, "[Zeit standard" ) );
			}
			finally
			{
				// The start time is restored in finally, so other calendar tests see the real
				// value even if this one fails.
				Config.RLStartTime = start;
			}
		}
	}
}
