/*
 * Checks the staff commands end to end. Each test logs in clients with given access flags, runs a
 * "[" command and answers its target cursor with Target. It then checks both the live mobile and
 * the stored chars or accounts row.
 */
using System;
using Server.ME;
using Server.ME.Commands;
using Server.Mobiles;
using Server.Network;
using Xunit;
using static Server.Tests.ServerFixture;

namespace Server.Tests
{
	/// <summary>
	/// The typed commands with which the staff changes and inspects characters.
	/// </summary>
	[Collection( "Server" )]
	public class AdminCommandTests
	{
		[Fact]
		public void ProfessionSetsTheSlotInGameAndInTheDatabase()
		{
			ConsoleClient staff = Login( 9171, "Zunftmeister", AccessFlag.EGM );
			ConsoleClient player = Login( 9172, "Lehrbub", AccessFlag.None );

			// Slot 2 becomes Koch at level 2, which in ProfessionsStufe is Geselle (Anfaenger 0,
			// Lehrling 1, Geselle 2). The database stores it as profession_2 and
			// professionsstufe_2.
			ServerFixture.Run( staff, "[Profession 2 Koch 2", Target( player ) );

			Assert.Equal( ProfessionID.Koch, player.State.Mobile.SecondProfession.ID );
			Assert.Equal( ProfessionsStufe.Geselle, player.State.Mobile.SecondProfession.Stufe );
			Assert.Equal( new object[]{ (ushort)ProfessionID.Koch, (byte)2 }, ME.Database.Database.ExecuteQuery( "SELECT profession_2, professionsstufe_2 FROM chars WHERE charid=9172" )[0] );
		}

		[Fact]
		public void TraumweltSendsIntoTheDreamWorldAndLebBringsBack()
		{
			ConsoleClient staff = Login( 9173, "Traumdeuter", AccessFlag.QuestGM );
			ConsoleClient player = Login( 9174, "Schlaefer", AccessFlag.None );

			// Traumwelt leaves the target not alive; Leb makes it alive again.
			ServerFixture.Run( staff, "[Traumwelt", Target( player ) );
			Assert.False( player.State.Mobile.Alive );

			ServerFixture.Run( staff, "[Leb", Target( player ) );
			Assert.True( player.State.Mobile.Alive );
		}

		[Fact]
		public void BankListsTheCopperOfEachRegion()
		{
			ConsoleClient staff = Login( 9175, "Kaemmerer", AccessFlag.QuestGM );
			ConsoleClient player = Login( 9176, "Sparer", AccessFlag.None );
			// Both deposits go into the one region, so 500 + 700 gives 1200, both for the region
			// and as the total.
			Region bree = new Region( "Bankprobe", Map.Mittelerde, 9175, new Rectangle2D( 0, 0, 1, 1 ) );
			player.State.Mobile.AddBankKupfer( bree, 500 );
			player.State.Mobile.AddBankKupfer( bree, 700 );

			string shown = ServerFixture.Run( staff, "[Bank", Target( player ) );

			Assert.Contains( "In Region Bankprobe(9175): 1200 Kupferstücke", shown );
			Assert.Contains( "Das sind insgesamt 1200 Kupferstücke", shown );
		}

		[Fact]
		public void SelfHaarReplacesTheHairAndWritesIt()
		{
			ConsoleClient client = Login( 9177, "Friseurkunde", AccessFlag.SupportCounsiI );

			// Answering the hair gump with 8252 sets the Hair layer item and the haare column.
			ServerFixture.Run( client, "[SelfHaar", "/gump 8252" );

			Assert.Equal( 8252, client.State.Mobile.FindItemOnLayer( Layer.Hair ).ItemID );
			Assert.Equal( 8252, Value( "SELECT haare FROM chars WHERE charid=9177" ) );
		}

		[Fact]
		public void XPHandlerInfoShowsTheStateOfTheTarget()
		{
			ConsoleClient staff = Login( 9178, "Pruefer", AccessFlag.Admin );

			string shown = ServerFixture.Run( staff, "[XPHandlerInfo", Target( staff ) );

			Assert.Contains( "CharID: 9178", shown );
			Assert.Contains( "Level: 1", shown );
		}
		[Fact]
		public void OnTheBuildingServerTheWeeklyOnlineTimeIsShownAndReset()
		{
			// The server type is set before HandlerDefinition.Initialize, so the commands for the
			// Bau server get registered. The finally block restores the type and removes those
			// commands from the static table.
			Config.ServerType = ServerType.Bau;
			try
			{
				HandlerDefinition.Initialize();
				AddCharacter( 9179, "acct9179", "Baumeisterin", (int)PeopleID.Mensch, (ulong)AccessFlag.DEV );
				Sql( "UPDATE accounts SET gs_AccessLevel='Counselor', gs_OTWeek=7200 WHERE accountID=9179" );
				ConsoleClient client = NewClient();
				ServerFixture.Run( client, "/login acct9179 geheim" );

				// gs_OTWeek holds seconds: 7200 / 3600 = 2 hours, shown as 02:00:00.
				Assert.Contains( "[message] 02:00:00", ServerFixture.Run( client, "[OnlineTime" ) );
				Assert.Contains( "Datei mit Online-Zeiten wurde erstellt", ServerFixture.Run( client, "[ResetOTs" ) );
				Assert.Equal( (uint)0, Value( "SELECT gs_OTWeek FROM accounts WHERE accountID=9179" ) );
			}
			finally
			{
				Config.ServerType = ServerType.OT;
				Server.Commands.Entries.Remove( "OnlineTime" );
				Server.Commands.Entries.Remove( "ResetOTs" );
			}
		}
	}
}
