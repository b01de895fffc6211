using System;
using System.Text.RegularExpressions;
using System.Threading;
using Server.ME;
using Server.ME.Engines.Death;
using Server.ME.Engines.XP;
using Server.ME.Items.Death;
using Server.ME.Logging;
using Server.Mobiles;
using Server.Network;
using Xunit;

namespace Server.Tests
{
	/// <summary>
	/// The shard's engines through the console client: death and dream world, lessons, fighting,
	/// hunger, XP and the homepage link, with their timers, database rows and logs.
	/// </summary>
	[Collection( "Server" )]
	public class EngineTests
	{
		private ServerFixture m_Server;

		public EngineTests( ServerFixture server )
		{
			m_Server = server;
		}

		#region Helpers
		/// <summary>
		/// Logs in a new character of that people; the SQL (on chars, "{0}" is its id) is run before.
		/// </summary>
		public ConsoleClient Login( int id, string name, string charsUpdate = null, PeopleID people = PeopleID.Mensch )
		{
			m_Server.AddCharacter( id, "acct" + id, name, (int)people, 0 );
			Sql( "DELETE FROM logdb.me_logs WHERE charid={0}", id );
			if ( charsUpdate != null )
				Sql( "UPDATE chars SET " + charsUpdate + " WHERE charid={0}", id );
			ConsoleClient client = m_Server.NewClient();
			ServerFixture.Run( client, String.Format( "/login acct{0} geheim", id ) );
			return client;
		}

		/// <summary>
		/// A game master with all staff commands.
		/// </summary>
		public ConsoleClient Staff( int id, string name )
		{
			m_Server.AddCharacter( id, "acct" + id, name, (int)PeopleID.Mensch, (ulong)AccessFlag.TechAdmin );
			Sql( "UPDATE accounts SET gs_AccessLevel='Administrator' WHERE accountID={0}", id );
			Sql( "UPDATE chars SET accesslevel='GameMaster' WHERE charid={0}", id );
			ConsoleClient client = m_Server.NewClient();
			ServerFixture.Run( client, String.Format( "/login acct{0} geheim", id ) );
			return client;
		}

		public static string Target( ConsoleClient client )
		{
			return ServerFixture.Target( client.State.Mobile.Serial );
		}

		public static void Sql( string format, params object[] args )
		{
			ME.Database.Database.ExecuteNonQuery( format, args );
		}

		public static object Value( string format, params object[] args )
		{
			object[][] res = ME.Database.Database.ExecuteQuery( format, args );
			return ME.Database.Database.IsEmptyResult( res ) ? null : res[0][0];
		}

		/// <summary>
		/// Whether the character's log holds that entry (the logs are written delayed: waits up to 2 s).
		/// </summary>
		public static bool Logged( int charid, CharLogType type )
		{
			for ( int i = 0; i < 40; ++i, Thread.Sleep( 50 ) )
			{
				if ( Value( "SELECT COUNT(*) FROM logdb.me_logs WHERE charid={0} AND typ={1}", charid, (int)type ).ToString() != "0" )
					return true;
			}
			return false;
		}

		/// <summary>
		/// Runs the timers until the client was shown the text (at most about 5 s); what it was shown.
		/// </summary>
		public static string WaitFor( ConsoleClient client, string text )
		{
			for ( int i = 0; i < 500 && client.State.Output.ToString().IndexOf( text ) < 0; ++i )
			{
				Timer.Slice();
				Thread.Sleep( 10 );
			}
			return client.State.Output.ToString();
		}

		/// <summary>
		/// Lets the running timers of that type or callback ("Class.Method") fire now, as the engine would once
		/// their time has come.
		/// </summary>
		public static void Tick( string timer )
		{
			foreach ( Timer t in Timer.GetRunningTimers() )
			{
				if ( t.GetType().Name == timer || t.ToString().EndsWith( "." + timer + "]" ) )
				{
					t.Stop();
					t.Delay = TimeSpan.Zero;
					t.Start();
				}
			}
			Timer.Slice();
		}
		/// <summary>
		/// The item of that type lying on the dream world's map at p.
		/// </summary>
		public static T ItemAt<T>( Point3D p ) where T : Item
		{
			foreach ( Item item in World.Items.Values )
				if ( item is T && !item.Deleted && item.Parent == null && item.Location == p )
					return (T)item;
			return null;
		}
		#endregion

		#region Death and dream world
		[Fact]
		public void UnconsciousPlayerWakesAfterTheDelay()
		{
			ConsoleClient gm = Staff( 14010, "Sandmann" );
			ConsoleClient player = Login( 14011, "Schlaefer" );
			PlayerMobile pm = player.State.Mobile;
			TimeSpan delay = Config.UnconsciousDelay;

			Config.UnconsciousDelay = TimeSpan.FromMilliseconds( 50 );
			ServerFixture.Run( gm, "[Bewusstlos", Target( player ) );
			Config.UnconsciousDelay = delay;

			Assert.True( pm.Unconscious && pm.Frozen );
			Assert.Contains( "bereits bewusstlos", ServerFixture.Run( gm, "[Bewusstlos", Target( player ) ) );
			WaitFor( player, "Ihr seid wieder bei Bewusstsein" );
			Assert.False( pm.Unconscious || pm.Frozen );
		}

		[Fact]
		public void DeadPlayerFulfilsTheDreamWorldTaskThroughTheGateOfItsColour()
		{
			for ( int id = 1; id <= Config.DeathItemPositionCount; id++ )
				Sql( "INSERT IGNORE INTO tod_item_positionen SET id={0}, x=100, y=100, z=0", id );
			ConsoleClient gm = Staff( 14012, "Sensenmann" );
			ConsoleClient player = Login( 14013, "Traeumer", "leben=3" );
			PlayerMobile pm = player.State.Mobile;
			Point3D home = pm.Location;

			Assert.Contains( "[gump DeathPlayerGump] Folgendes ist Eure Aufgabe:", ServerFixture.Run( gm, "[Traumwelt", Target( player ) ) + player.State.Output );
			Assert.Equal( Map.Auslagerungen, pm.Map );
			Assert.False( pm.Alive );
			Assert.Equal( "2", Value( "SELECT leben FROM chars WHERE charid=14013" ).ToString() );

			CollectItemsOrder order = (CollectItemsOrder)pm.DeathHandler.Order;
			int other = ( order.ColorIndex + 1 ) % Config.DeathItemColors.Length;
			new DeathGate( other ).MoveToWorld( new Point3D( pm.X + 1, pm.Y, pm.Z ), pm.Map );
			new DeathGate( order.ColorIndex ).MoveToWorld( new Point3D( pm.X, pm.Y + 1, pm.Z ), pm.Map );
			Assert.Contains( "Eure Aufgabe ist nocht nicht erledigt", ServerFixture.Run( player, "/move South" ) );

			for ( int i = 0; i < order.Number; i++ )
				pm.AddToBackpack( new DeathItem( order.ColorIndex ) );
			Assert.Contains( "Dies ist das falsche Tor für Euch", ServerFixture.Run( player, "/move East" ) );
			Assert.Contains( "Ihr habt eure Aufgabe erfolgreich ausgeführt!", ServerFixture.Run( player, "/move South" ) );

			Assert.True( pm.Alive );
			Assert.Equal( home, pm.Location );
			Assert.Equal( Map.Mittelerde, pm.Map );
			Assert.Empty( pm.Backpack.FindItemsByType( typeof( DeathItem ), true ) );
			Assert.True( Logged( 14013, CharLogType.TraumweltVerlassen ) );
		}

		[Fact]
		public void DreamWorldTimeLimitBringsTheOnlinePlayerBack()
		{
			ConsoleClient gm = Staff( 14014, "Sensenfrau" );
			ConsoleClient player = Login( 14015, "Langschlaefer" );
			PlayerMobile pm = player.State.Mobile;
			TimeSpan max = Config.DeathMaxTime;

			Config.DeathMaxTime = TimeSpan.FromMilliseconds( 50 );
			ServerFixture.Run( gm, "[Traumwelt", Target( player ) );
			Config.DeathMaxTime = max;

			Assert.False( pm.Alive );
			WaitFor( player, "Eure Aufgabe wurde abgebrochen!" );
			Assert.True( pm.Alive );
			Assert.Equal( Map.Mittelerde, pm.Map );
		}

		[Fact]
		public void PlayerWithoutLivesGoesToJail()
		{
			ConsoleClient gm = Staff( 14016, "Henker" );
			ConsoleClient player = Login( 14017, "Pechvogel", "leben=0" );

			ServerFixture.Run( gm, "[Traumwelt", Target( player ) );

			Assert.Equal( new Point3D( 2213, 2190, -30 ), player.State.Mobile.Location );
			Assert.Contains( "Deine Leben für diese Woche sind alle verbraucht", player.State.Output.ToString() );
			Assert.Contains( "Pechvogel ist wegen 0 Leben ins Jail teleportiert worden.", gm.State.Output.ToString() );
			Assert.True( Logged( 14017, CharLogType.RemainingDeathsZeroJail ) );
		}

		[Fact]
		public void RelogDropsTheDreamWorldTaskAndGivesANewOneAtLogin()
		{
			ConsoleClient gm = Staff( 14018, "Totengraeber" );
			ConsoleClient player = Login( 14019, "Geist" );
			PlayerMobile pm = player.State.Mobile;
			ServerFixture.Run( gm, "[Traumwelt", Target( player ) );

			player.State.Dispose();
			Assert.Null( pm.DeathHandler.Order );

			ConsoleClient again = m_Server.NewClient();
			Assert.Contains( "[gump DeathPlayerGump] Folgendes ist Eure Aufgabe:", ServerFixture.Run( again, "/login acct14019 geheim" ) );
			Assert.Equal( Map.Auslagerungen, pm.Map );
			Assert.Equal( "2", Value( "SELECT leben FROM chars WHERE charid=14019" ).ToString() );
			ServerFixture.Run( gm, "[Leb", Target( again ) );
			Assert.True( pm.Alive );
		}

		[Fact]
		public void SpawnerPlacesDeathItemsAndGatesAnewInItsInterval()
		{
			Sql( "DELETE FROM tod_portal_positionen WHERE x BETWEEN 14000 AND 14999" );
			Sql( "INSERT INTO tod_portal_positionen (x, y, z) VALUES (14000, 300, 0), (14001, 300, 0)" );
			Sql( "INSERT IGNORE INTO tod_item_positionen SET id=14000, x=14000, y=301, z=0" );

			Tick( "ItemPlaceThread.Loop" );
			Item first = ItemAt<DeathItem>( new Point3D( 14000, 301, 0 ) );
			Assert.NotNull( first );
			Tick( "ItemPlaceThread.Loop" );

			Assert.True( first.Deleted );
			Assert.NotNull( ItemAt<DeathItem>( new Point3D( 14000, 301, 0 ) ) );
			Assert.Equal( (long)Value( "SELECT COUNT(*) FROM tod_portal_positionen" ) <= 10, ItemAt<DeathGate>( new Point3D( 14001, 300, 0 ) ) != null );
			Sql( "DELETE FROM tod_portal_positionen WHERE x BETWEEN 14000 AND 14999" );
			Sql( "DELETE FROM tod_item_positionen WHERE id=14000" );
		}
		#endregion

		#region Education
		/// <summary>
		/// A woodcutter journeyman with one teaching point and a miner apprentice, last taught long ago.
		/// </summary>
		private ConsoleClient[] TeacherAndStudent( int id )
		{
			Sql( "DELETE FROM ausbildungseinheiten WHERE charid={0}", id + 1 );
			return new ConsoleClient[] { Login( id, "Lehrer" + id, "profession_1=2, professionsstufe_1=2, verfuegbare_ausbilderpunkte=1, vergebene_ausbilderpunkte=0" ), Login( id + 1, "Schueler" + id, "letzter_ausbildungszeitpunkt='2000-01-01'" ) };
		}

		private static void Invite( ConsoleClient teacher, ConsoleClient student )
		{
			ServerFixture.Run( teacher, "[Ausbildung", "/gump 1", Target( student ) );
			ServerFixture.Run( student, "/gump 1" );
		}

		[Fact]
		public void LessonOfTenChecksTeachesTheStudentANewProfession()
		{
			ConsoleClient[] c = TeacherAndStudent( 14030 );
			PlayerMobile teacher = c[0].State.Mobile, student = c[1].State.Mobile;
			TimeSpan interval = Config.EducationIntervalCheckTime;

			Invite( c[0], c[1] );
			Config.EducationIntervalCheckTime = TimeSpan.FromMilliseconds( 10 );
			Assert.Contains( "Läuft (0/10)", ServerFixture.Run( c[0], "/gump 2" ) );
			Config.EducationIntervalCheckTime = interval;
			WaitFor( c[0], "Die Ausbildungseinheit wurde erfolgreich beendet" );

			Assert.Contains( "Eure zweite Profession ist nun Holzfäller", c[1].State.Output.ToString() );
			Assert.Null( teacher.TeachingHandler );
			Assert.Null( student.LearningHandler );
			Assert.Equal( "1", Value( "SELECT lerneinheiten FROM ausbildungseinheiten WHERE charid=14031 AND profession=2" ).ToString() );
			Assert.Equal( "2 1", String.Join( " ", ME.Database.Database.ExecuteQuery( "SELECT profession_2, professionsstufe_2 FROM chars WHERE charid=14031" )[0] ) );
			Assert.Equal( "0 1", String.Join( " ", ME.Database.Database.ExecuteQuery( "SELECT verfuegbare_ausbilderpunkte, vergebene_ausbilderpunkte FROM chars WHERE charid=14030" )[0] ) );
			Assert.True( Logged( 14030, CharLogType.AusbildungLehrerErfolgreich ) && Logged( 14031, CharLogType.AusbildungStudentErfolgreich ) );
		}

		[Fact]
		public void InvitationIsRefusedToTheRecentlyTaughtTheEqualAndOneself()
		{
			ConsoleClient[] c = TeacherAndStudent( 14032 );
			ConsoleClient equal = Login( 14034, "Kollege", "profession_1=2, professionsstufe_1=2, letzter_ausbildungszeitpunkt='2000-01-01'" );
			ConsoleClient recent = Login( 14035, "Streber", "letzter_ausbildungszeitpunkt=NOW()" );
			ConsoleClient poor = Login( 14036, "Habenichts", "verfuegbare_ausbilderpunkte=0" );

			Assert.Contains( "Ihr könnt derzeit keine Ausbildung geben", ServerFixture.Run( poor, "[Ausbildung" ) );
			ServerFixture.Run( c[0], "[Ausbildung" );
			Assert.Contains( "Es können nur andere Mitspieler ausgewählt werden.", ServerFixture.Run( c[0], "/gump 1", Target( c[0] ) ) );
			Assert.Contains( "Dieser Spieler wurde erst vor kurzem ausgebildet", ServerFixture.Run( c[0], "/gump 1", Target( recent ) ) );
			Assert.Contains( "die eine geringere Ausbildung haben als Ihr", ServerFixture.Run( c[0], "/gump 1", Target( equal ) ) );
			Assert.DoesNotContain( "EducationInvitationGump", recent.State.Output.ToString() + equal.State.Output );
			ServerFixture.Run( c[0], "[AusbildungStop" );
		}

		[Fact]
		public void StudentWhoWalksAwayOrLogsOutEndsTheLesson()
		{
			ConsoleClient[] c = TeacherAndStudent( 14037 );
			ConsoleClient other = Login( 14039, "Zweiter", "letzter_ausbildungszeitpunkt='2000-01-01'" );
			Invite( c[0], c[1] );
			Invite( c[0], other );
			ServerFixture.Run( c[0], "/gump 2" );

			other.State.Mobile.MoveToWorld( new Point3D( other.State.Mobile.X + 2, other.State.Mobile.Y, other.State.Mobile.Z ), other.State.Mobile.Map );
			Tick( "EducationTimer" );
			Assert.Contains( "Unbekannt hat sich zu weit entfernt", c[0].State.Output.ToString() );
			Assert.Null( other.State.Mobile.LearningHandler );

			c[1].State.Dispose();
			Assert.Contains( "Die Ausbildung wurde unterbrochen", c[0].State.Output.ToString() );
			Assert.Null( c[0].State.Mobile.TeachingHandler );
			Assert.True( Logged( 14038, CharLogType.AusbildungStudentEntfernt ) && Logged( 14037, CharLogType.AusbildungLehrerAbbruch ) );
		}
		#endregion
	}
}
