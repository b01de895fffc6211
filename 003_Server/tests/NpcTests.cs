using System;
using System.IO;
using Server.ME;
using Server.ME.Items;
using Server.ME.KI;
using Server.ME.Mobiles;
using Server.Mobiles;
using Server.Network;
using Xunit;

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
		private ServerFixture m_Server;

		public NpcTests( ServerFixture server )
		{
			m_Server = server;
		}

		private static void Sql( string format, params object[] args )
		{
			ME.Database.Database.ExecuteNonQuery( format, args );
		}

		private static string Hex( IEntity e )
		{
			return CraftingGumpTests.Hex( e );
		}

		/// <summary>
		/// A player (or, with a level, a staff member of that AccessLevel) of the id.
		/// </summary>
		private ConsoleClient Login( int id, string name, string level = "Player" )
		{
			m_Server.AddCharacter( id, "acct" + id, name, (int)PeopleID.Mensch, level == "Player" ? 0 : (ulong)AccessFlag.TechAdmin );
			Sql( "UPDATE accounts SET gs_AccessLevel='{1}' WHERE accountID={0}", id, level );
			Sql( "UPDATE chars SET accesslevel='{1}' WHERE charid={0}", id, level );
			ConsoleClient client = m_Server.NewClient();
			ServerFixture.Run( client, String.Format( "/login acct{0} geheim", id ) );
			return client;
		}

		/// <summary>
		/// An NPC type of that KI; further columns as "col=value, ..." in extra.
		/// </summary>
		private static void AddNpcType( int id, int ki, string name, string extra = "bodyid=400" )
		{
			Sql( "DELETE FROM npc_type WHERE id={0}", id );
			Sql( "INSERT INTO npc_type SET id={0}, name_interface='{1}{0}', freigeschalten=1, xp_klassen=1, kis_id={2}, name='{1}', skill_rest=0, kann_schwimmen=0, lebensenergie_max=50, lebensenergie_min=40, ausdauer_max=50, ausdauer_min=40, geschwindigkeit_normal=400, geschwindigkeit_max=200, sichtweite=10, hoerweite=10, virtueller_ruestungswert=0, animation_hoehe=1, animation_breite=1, schaden_min=1, schaden_max=3, reitbar=0, delay_gehen=400, delay_rennen=200, {3}", id, name, ki, extra );
		}

		private static BaseNPC NpcAt( Mobile near, ushort type )
		{
			BaseNPC npc = new BaseNPC( type );
			npc.MoveToWorld( new Point3D( near.X + 1, near.Y, near.Z ), near.Map );
			return npc;
		}

		/// <summary>
		/// A vendoren row beside the mobile, with an NPC type of that KI (a vendor of an earlier
		/// run, placed at the start from a row left behind, is taken away).
		/// </summary>
		private static void AddVendor( int id, int ki, string name, Mobile near )
		{
			foreach ( Mobile m in new System.Collections.ArrayList( World.Mobiles.Values ) )
				if ( m is MEVendor && ((MEVendor)m).VendorID == id )
					m.Delete();

			AddNpcType( id, ki, name );
			Sql( "DELETE FROM vendoren WHERE id={0}", id );
			Sql( "INSERT INTO vendoren SET id={0}, serial=0, name='{1}', titel='', profil='', startx={2}, starty={3}, startz={4}, startmap=0, max_distanz_zu_start=5, npc_type_id={0}, kis_override_id={5}", id, name, near.X + 1, near.Y, near.Z, ki );
		}

		private static int Coins( Mobile m, Type type )
		{
			int amount = 0;
			foreach ( Item coins in m.Backpack.FindItemsByType( type ) )
				amount += coins.Amount;
			return amount;
		}

		[Fact]
		public void BankerPaysOutAndTakesDepositsThroughItsGump()
		{
			ConsoleClient client = Login( 13010, "Kontoinhaber" );
			PlayerMobile pm = client.State.Mobile;
			AddNpcType( 13010, (int)KIType.Banker, "Bankier" );
			BaseNPC banker = NpcAt( pm, 13010 );
			pm.SetBankKupfer( banker.Region, 12345 );

			Assert.Contains( "Ich bewahre für euch 12 Goldmünzen, 3 Silbermünzen und 45 Kupfermünzen auf", ServerFixture.Run( client, "wie ist mein kontostand" ) );
			Assert.Contains( "12 | Goldstücke | 3 | Silberstücke | 45 | Kupferstücke", ServerFixture.Run( client, "ich will abheben" ) );
			Assert.Contains( "Wünsche noch einen angenehmen Tag, der Herr!", ServerFixture.Run( client, "/gump 0 5=1 4=2 3=5" ) );
			Assert.Equal( 11140, pm.GetBankKupfer( banker.Region ) );
			Assert.Equal( new int[]{ 1, 2, 5 }, new int[]{ Coins( pm, typeof( MEGold ) ), Coins( pm, typeof( MESilber ) ), Coins( pm, typeof( MEKupfer ) ) } );

			ServerFixture.Run( client, "bank" );
			Assert.Contains( "Das ist mehr als sie bei mir besitzen!", ServerFixture.Run( client, "/gump 0 5=12" ) );
			ServerFixture.Run( client, "bank" );
			Assert.Contains( "Es wurde eingezahlt: 5 Kupfermünzen, 1 Goldmünzen.", ServerFixture.Run( client, "/gump 1 5=1 3=5" ) );
			Assert.Equal( 12145, pm.GetBankKupfer( banker.Region ) );
			ServerFixture.Run( client, "bank" );
			Assert.Contains( "Es tut mir Leid, aber sie haben nicht soviel geld", ServerFixture.Run( client, "/gump 1 4=3" ) );
			ServerFixture.Run( client, "bank" );
			Assert.Contains( "Dann vielleicht ein nächstes mal", ServerFixture.Run( client, "/gump 2" ) );
			banker.Delete();
		}

		[Fact]
		public void BarberChangesTheHairForTenCopper()
		{
			ConsoleClient client = Login( 13011, "Struwwel" );
			PlayerMobile pm = client.State.Mobile;
			AddNpcType( 13011, (int)KIType.Friseur, "Barbier" );
			BaseNPC barber = NpcAt( pm, 13011 );
			pm.AddToBackpack( new MEKupfer( 15 ) );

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
			Item stone = new Item( 0x1363 ) { Name = "Stein" };
			pm.AddToBackpack( stone );

			Assert.Contains( "Beginnt einfach zu diktieren", ServerFixture.Run( client, "darf ich euch etwas diktieren" ) );
			Assert.Contains( "Bitte reicht mir die zu kopierende Anleitung", ServerFixture.Run( client, "koennt ihr das kopieren" ) );
			Assert.Contains( "Ich kann für Euch nur Anleitungen kopieren", ServerFixture.Run( client, "/drop " + Hex( stone ) + " " + Hex( scholar ) ) );
			Assert.Equal( pm.Backpack, stone.Parent );
			scholar.Delete();
		}

		[Fact]
		public void StorageWorkerOpensTheChestAndTrades()
		{
			ConsoleClient client = Login( 13013, "Einlagerer" );
			PlayerMobile pm = client.State.Mobile;
			AddVendor( 13013, (int)KIType.Lagerarbeiter, "Lagerarbeiter", pm );
			MEVendor worker = new MEVendor( 13013 );

			string answer = ServerFixture.Run( client, "ich brauche meine truhe" );
			Assert.Contains( "[say Lagerarbeiter] Bitte schön, der Herr", answer );
			Assert.Contains( "[container] " + Hex( pm.OpenedLagerarbeiterKiste ), answer );
			Assert.Same( pm.OpenedLagerarbeiterKiste, pm.GetLagerarbeiterKiste( 13013 ) );
			Assert.Contains( "[say Lagerarbeiter] Ihr habt nichts, was mich interessiert.", ServerFixture.Run( client, "ich will verkaufen" ) );
			Assert.Same( pm, worker.FocusMob );

			worker.KI.Think();
			Assert.Equal( ActionType.Interact, worker.KI.Action );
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
			pony.ControlMaster = pm;

			Assert.Contains( "[target]", ServerFixture.Run( client, "koennt ihr auf mein pony aufpassen" ) );
			Assert.Contains( "Ich es wie meinen Augapfel hüten", ServerFixture.Run( client, "/target " + Hex( pony ) ) );
			Assert.Equal( Map.Internal, pony.Map );
			Assert.True( pony.IsStabled );

			World.Save( false );
			keeper.Delete();
			keeper = new MEVendor( 13014 );
			Assert.Contains( "(btn 10 Pony)", ServerFixture.Run( client, "ich will mein tier abholen" ) );
			Assert.Contains( "Hier, bitteschön", ServerFixture.Run( client, "/gump 10" ) );
			Assert.Equal( pm.Map, pony.Map );
			Assert.False( pony.IsStabled );
			keeper.Delete();
			pony.Delete();
			Sql( "DELETE FROM vendoren WHERE id=13014" );
		}
	}
}
