/*
 * Exercises the shard's engines through the console client and checks their messages, database
 * rows and logs. Small helpers log in staff, poll the log table and make running timers due at
 * once (Tick), so the timer-driven engines can be stepped without waiting for their real
 * intervals. Tests that change a Config delay set the short value only around the command that
 * starts the timer and restore it at once, so later tests see the configured value. Database ids
 * are grouped per test (14010.., 14030.., 14130..) so the rows of different tests do not clash.
 * The last region starts Server.exe as a separate process in its own folder to check what a world
 * save and a new start keep.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using ME.Stubs;
using Server.ME;
using Server.ME.Engines.Death;
using Server.ME.Engines.Fighting;
using Server.ME.Engines.XP;
using Server.ME.Items.Death;
using Server.ME.Logging;
using Server.Mobiles;
using Server.Network;
using Xunit;
using static Server.Tests.ServerFixture;

namespace Server.Tests
{
	/// <summary>
	/// The shard's engines through the console client: death and dream world, lessons, fighting, the
	/// help desk, the homepage link, hunger, crafting, quests and XP, with their timers, database rows
	/// and logs, and their state over a world save and a new start.
	/// </summary>
	[Collection( "Server" )]
	public class EngineTests
	{
		#region Helpers
		/// <summary>
		/// A game master (of an administrator's account) with all staff commands.
		/// </summary>
		private static ConsoleClient Staff( int id, string name )
		{
			// Besides the staff flag and account level, the character row itself is set to access
			// level GameMaster.
			return Login( id, name, AccessFlag.TechAdmin, level: "Administrator", charsUpdate: "accesslevel='GameMaster'" );
		}

		/// <summary>
		/// Whether the character's log holds that entry (waiting for it).
		/// </summary>
		private static bool Logged( int charid, CharLogType type )
		{
			// Has checks the log database for a row of this character and log type.
			return Has( "SELECT 1 FROM logdb.me_logs WHERE charid={0} AND typ={1}", charid, (int)type );
		}

		/// <summary>
		/// Lets the running timers of that type or callback ("Class.Method") fire now, as the engine would once
		/// their time has come.
		/// </summary>
		private static void Tick( string timer )
		{
			// Each running timer whose type name matches, or whose text ends in "." + the given
			// name + "]", is restarted below; "ItemPlaceThread.Loop" thus picks a timer by the
			// class and method of its callback.
			foreach ( Timer t in Timer.GetRunningTimers() )
			{
				if ( t.GetType().Name == timer || t.ToString().EndsWith( "." + timer + "]" ) )
				{
					// Stopping first and starting again with a zero delay puts the matched timer
					// due at once, rather than after its real interval.
					t.Stop();
					t.Delay = TimeSpan.Zero;
					t.Start();
				}
			}
			// Timer.Slice then lets the engine run the timers that are due.
			Timer.Slice();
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

			// Only the command's timer gets the 50 ms delay; the value is restored before waiting,
			// and the player still wakes in time.
			Config.UnconsciousDelay = TimeSpan.FromMilliseconds( 50 );
			ServerFixture.Run( gm, "[Bewusstlos", Target( player ) );
			Config.UnconsciousDelay = delay;

			Assert.True( pm.Unconscious && pm.Frozen );
			// A second [Bewusstlos on a player who is already unconscious is refused.
			Assert.Contains( "bereits bewusstlos", ServerFixture.Run( gm, "[Bewusstlos", Target( player ) ) );
			WaitFor( player, "Ihr seid wieder bei Bewusstsein" );
			Assert.False( pm.Unconscious || pm.Frozen );
		}

		[Fact]
		public void DeadPlayerFulfilsTheDreamWorldTaskThroughTheGateOfItsColour()
		{
			// The dream world needs a position row for each of its item places; INSERT IGNORE
			// keeps rows that exist.
			for ( int id = 1; id <= Config.DeathItemPositionCount; id++ )
				Sql( "INSERT IGNORE INTO tod_item_positionen SET id={0}, x=100, y=100, z=0", id );
			ConsoleClient gm = Staff( 14012, "Sensenmann" );
			// With three lives the dream world is entered, and the chars row drops to two.
			ConsoleClient player = Login( 14013, "Traeumer", charsUpdate: "leben=3" );
			PlayerMobile pm = player.State.Mobile;
			Point3D home = pm.Location;

			// The task gump goes to the player, so the game master's and the player's output are
			// joined before the check.
			Assert.Contains( "[gump DeathPlayerGump] Folgendes ist Eure Aufgabe:", ServerFixture.Run( gm, "[Traumwelt", Target( player ) ) + player.State.Output );
			Assert.Equal( Map.Auslagerungen, pm.Map );
			Assert.False( pm.Alive );
			Assert.Equal( "2", Value( "SELECT leben FROM chars WHERE charid=14013" ).ToString() );

			// The gate test needs the colour of the player's task: the second gate gets the next
			// colour index, wrapping at the end of the colour list (with four colours index 3
			// gives 0), so it never matches.
			CollectItemsOrder order = (CollectItemsOrder)pm.DeathHandler.Order;
			int other = ( order.ColorIndex + 1 ) % Config.DeathItemColors.Length;
			new DeathGate( other ).MoveToWorld( new Point3D( pm.X + 1, pm.Y, pm.Z ), pm.Map );
			new DeathGate( order.ColorIndex ).MoveToWorld( new Point3D( pm.X, pm.Y + 1, pm.Z ), pm.Map );
			// Walking south into the right gate without the items leaves the task open.
			Assert.Contains( "Eure Aufgabe ist nocht nicht erledigt", ServerFixture.Run( player, "/move South" ) );

			// The pack gets exactly the number of items of the task's colour the order asks for.
			for ( int i = 0; i < order.Number; i++ )
				pm.AddToBackpack( new DeathItem( order.ColorIndex ) );
			// The gate to the east has the wrong colour and is refused even with the items.
			Assert.Contains( "Dies ist das falsche Tor für Euch", ServerFixture.Run( player, "/move East" ) );
			Assert.Contains( "Ihr habt eure Aufgabe erfolgreich ausgeführt!", ServerFixture.Run( player, "/move South" ) );

			// Success brings the player back to life at the place he left, on Mittelerde, takes
			// the dream items from his pack and is logged.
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

			// The 50 ms limit is only set while [Traumwelt starts the task; the task is then
			// broken off and the player comes back alive.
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
			ConsoleClient player = Login( 14017, "Pechvogel", charsUpdate: "leben=0" );

			ServerFixture.Run( gm, "[Traumwelt", Target( player ) );

			// With no lives left the player lands at this fixed jail point instead of the dream
			// world; he and the game master are told, and the log notes it.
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

			// Disposing the client logs the player out, which drops his dream world task.
			player.State.Dispose();
			Assert.Null( pm.DeathHandler.Order );

			ConsoleClient again = NewClient();
			// A new login of the same account gets a fresh task and stays on the Auslagerungen
			// map.
			Assert.Contains( "[gump DeathPlayerGump] Folgendes ist Eure Aufgabe:", ServerFixture.Run( again, "/login acct14019 geheim" ) );
			Assert.Equal( Map.Auslagerungen, pm.Map );
			Assert.Equal( "2", Value( "SELECT leben FROM chars WHERE charid=14019" ).ToString() );
			// [Leb on the player brings him back to life.
			ServerFixture.Run( gm, "[Leb", Target( again ) );
			Assert.True( pm.Alive );
		}

		[Fact]
		public void SpawnerPlacesDeathItemsAndGatesAnewInItsInterval()
		{
			// The spawner's test rows lie in the x range 14000..14999, cleared before and after,
			// so rows of other tests stay untouched.
			Sql( "DELETE FROM tod_portal_positionen WHERE x BETWEEN 14000 AND 14999" );
			Sql( "INSERT INTO tod_portal_positionen (x, y, z) VALUES (14000, 300, 0), (14001, 300, 0)" );
			Sql( "INSERT IGNORE INTO tod_item_positionen SET id=14000, x=14000, y=301, z=0" );

			// The first tick places a death item at its position; the second deletes it and places
			// a new one there.
			Tick( "ItemPlaceThread.Loop" );
			Item first = ItemAt<DeathItem>( new Point3D( 14000, 301, 0 ) );
			Assert.NotNull( first );
			Tick( "ItemPlaceThread.Loop" );

			Assert.True( first.Deleted );
			Assert.NotNull( ItemAt<DeathItem>( new Point3D( 14000, 301, 0 ) ) );
			// A gate at the second portal position is expected exactly when the portal table holds
			// at most ten rows.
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
			// The student's earlier lesson rows are removed, so his count of lessons starts at
			// zero and reads 1 after one lesson.
			Sql( "DELETE FROM ausbildungseinheiten WHERE charid={0}", id + 1 );
			// The teacher is a woodcutter (profession 2) at level 2 with one teaching point; the
			// student, one id higher, was last taught long ago, so the recency check lets him in.
			return new ConsoleClient[] { Login( id, "Lehrer" + id, charsUpdate: "profession_1=2, professionsstufe_1=2, verfuegbare_ausbilderpunkte=1, vergebene_ausbilderpunkte=0" ), Login( id + 1, "Schueler" + id, charsUpdate: "letzter_ausbildungszeitpunkt='2000-01-01'" ) };
		}

		private static void Invite( ConsoleClient teacher, ConsoleClient student )
		{
			// The teacher opens [Ausbildung, presses 1 and targets the student; the student
			// accepts with button 1 of his invitation.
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
			// The short check interval only reaches the lesson's timer started by button 2; ten
			// checks make one lesson (0/10).
			Config.EducationIntervalCheckTime = TimeSpan.FromMilliseconds( 10 );
			Assert.Contains( "Läuft (0/10)", ServerFixture.Run( c[0], "/gump 2" ) );
			Config.EducationIntervalCheckTime = interval;
			WaitFor( c[0], "Die Ausbildungseinheit wurde erfolgreich beendet" );

			// The student learns the teacher's profession in his free second slot.
			Assert.Contains( "Eure zweite Profession ist nun Holzfäller", c[1].State.Output.ToString() );
			Assert.Null( teacher.TeachingHandler );
			Assert.Null( student.LearningHandler );
			Assert.Equal( "1", Value( "SELECT lerneinheiten FROM ausbildungseinheiten WHERE charid=14031 AND profession=2" ).ToString() );
			// The student's second profession is 2 at level 1.
			Assert.Equal( "2 1", String.Join( " ", ME.Database.Database.ExecuteQuery( "SELECT profession_2, professionsstufe_2 FROM chars WHERE charid=14031" )[0] ) );
			// The teacher's one point moves from the available to the given points.
			Assert.Equal( "0 1", String.Join( " ", ME.Database.Database.ExecuteQuery( "SELECT verfuegbare_ausbilderpunkte, vergebene_ausbilderpunkte FROM chars WHERE charid=14030" )[0] ) );
			Assert.True( Logged( 14030, CharLogType.AusbildungLehrerErfolgreich ) && Logged( 14031, CharLogType.AusbildungStudentErfolgreich ) );
		}

		[Fact]
		public void InvitationIsRefusedToTheRecentlyTaughtTheEqualAndOneself()
		{
			ConsoleClient[] c = TeacherAndStudent( 14032 );
			// Same profession and level as the teacher, so he cannot be taught by him.
			ConsoleClient equal = Login( 14034, "Kollege", charsUpdate: "profession_1=2, professionsstufe_1=2, letzter_ausbildungszeitpunkt='2000-01-01'" );
			ConsoleClient recent = Login( 14035, "Streber", charsUpdate: "letzter_ausbildungszeitpunkt=NOW()" );
			// Without teaching points no lesson can be offered at all.
			ConsoleClient poor = Login( 14036, "Habenichts", charsUpdate: "verfuegbare_ausbilderpunkte=0" );

			Assert.Contains( "Ihr könnt derzeit keine Ausbildung geben", ServerFixture.Run( poor, "[Ausbildung" ) );
			ServerFixture.Run( c[0], "[Ausbildung" );
			// Button 1 followed by a target is refused for the teacher himself, a recently taught
			// player and an equal; none of them receives an invitation.
			Assert.Contains( "Es können nur andere Mitspieler ausgewählt werden.", ServerFixture.Run( c[0], "/gump 1", Target( c[0] ) ) );
			Assert.Contains( "Dieser Spieler wurde erst vor kurzem ausgebildet", ServerFixture.Run( c[0], "/gump 1", Target( recent ) ) );
			Assert.Contains( "die eine geringere Ausbildung haben als Ihr", ServerFixture.Run( c[0], "/gump 1", Target( equal ) ) );
			Assert.DoesNotContain( "EducationInvitationGump", recent.State.Output.ToString() + equal.State.Output );
			// Ends the teacher's open lesson.
			ServerFixture.Run( c[0], "[AusbildungStop" );
		}

		[Fact]
		public void StudentWhoWalksAwayOrLogsOutEndsTheLesson()
		{
			ConsoleClient[] c = TeacherAndStudent( 14037 );
			ConsoleClient other = Login( 14039, "Zweiter", charsUpdate: "letzter_ausbildungszeitpunkt='2000-01-01'" );
			Invite( c[0], c[1] );
			// One teacher invites two students at once before starting the lesson.
			Invite( c[0], other );
			ServerFixture.Run( c[0], "/gump 2" );

			// Two tiles away is already too far: the next EducationTimer tick drops this student
			// from the lesson and tells the teacher.
			other.State.Mobile.MoveToWorld( new Point3D( other.State.Mobile.X + 2, other.State.Mobile.Y, other.State.Mobile.Z ), other.State.Mobile.Map );
			Tick( "EducationTimer" );
			Assert.Contains( "Unbekannt hat sich zu weit entfernt", c[0].State.Output.ToString() );
			Assert.Null( other.State.Mobile.LearningHandler );

			// The other student's logout breaks off the whole lesson and ends the teacher's
			// handler.
			c[1].State.Dispose();
			Assert.Contains( "Die Ausbildung wurde unterbrochen", c[0].State.Output.ToString() );
			Assert.Null( c[0].State.Mobile.TeachingHandler );
			Assert.True( Logged( 14038, CharLogType.AusbildungStudentEntfernt ) && Logged( 14037, CharLogType.AusbildungLehrerAbbruch ) );
		}
		#endregion

		#region Help system
		private static long CallOf( int charid, string text )
		{
			// MAX(callid) picks the newest call of this character with exactly this message text.
			return Convert.ToInt64( Value( "SELECT MAX(callid) FROM calls WHERE charid={0} AND message='{1}'", charid, text ) );
		}

		/// <summary>
		/// Waits for the (asynchronously built) list gump and opens the row that matches the pattern.
		/// </summary>
		private static string OpenRow( ConsoleClient staff, string command, string gump, string row )
		{
			// Only output after this point is searched, so rows of an earlier list in the same
			// client do not match.
			int start = staff.State.Output.ToString().Length;
			ServerFixture.Run( staff, command );
			WaitFor( staff, gump, start );
			// The lazy pattern takes the first button after the row's text, i.e. the button on
			// that row.
			Match m = Regex.Match( staff.State.Output.ToString().Substring( start ), row + @".*?\(btn (\d+)\)" );
			return ServerFixture.Run( staff, "/gump " + m.Groups[1].Value );
		}

		[Fact]
		public void PlayerReadsTheFaqAndChangesAndDeletesHisCalls()
		{
			ConsoleClient player = Login( 14070, "Fragesteller" );
			// Three open calls are the most a player may have, so the new question below is
			// refused.
			Sql( "DELETE FROM calls WHERE charid=14070" );
			for ( int i = 0; i < 3; i++ )
				Sql( "INSERT INTO calls SET charid=14070, call_type='Q', call_time=NOW(), message='Frage {0}', status=1, visible=1", i );

			// Button 1 of [Hilfe opens the FAQ page in the browser.
			Assert.Contains( "[browser] http://www.shard.example/faq.php", ServerFixture.Run( player, "[Hilfe", "/gump 1" ) );
			// The refusal comes with the list gump, which is built asynchronously; WaitFor waits
			// for the first call in it.
			ServerFixture.Run( player, "/gump 3 12 5=Noch eine Frage" );
			Assert.Contains( "Du darfst nicht mehr als 3 Rufe gleichzeitig aktiv haben", WaitFor( player, "(entry 7 \"Frage 0\")" ) );

			// Button 2 with entry 7 changes the call's text; the number of calls stays three.
			Assert.Contains( "(entry 7 \"Frage 9\")", ServerFixture.Run( player, "/gump 2 7=Frage 9" ) );
			Assert.Equal( 3L, Value( "SELECT COUNT(*) FROM calls WHERE charid=14070 AND message LIKE 'Frage %'" ) );
			// These buttons leave no active call, and both the edit and the player's delete are
			// logged.
			ServerFixture.Run( player, "/gump 1", "/gump 3", "/gump 1" );
			Assert.Contains( "Es liegen keine Aktiven Rufe vor.", ServerFixture.Run( player, "[Hilfe", "/gump 4" ) );
			Assert.True( Logged( 14070, CharLogType.BUSScallEdit ) && Logged( 14070, CharLogType.BUSScallDeletePlayer ) );
		}

		[Fact]
		public void ComplaintIsFiledByCommandGumpAndContextMenu()
		{
			ConsoleClient staff = Staff( 14071, "Ombudsmann" );
			ConsoleClient player = Login( 14072, "Beschwerdefuehrer" );
			ConsoleClient rude = Login( 14073, "Rupel" );
			// Complaints are counted below by accused character, so old ones against him are
			// removed first.
			Sql( "DELETE FROM calls WHERE charid=14073" );

			// The complaint is filed three ways: by command and prompt, by help gump button 6 with
			// a target, and by the context menu.
			ServerFixture.Run( player, "[Beschwerde", Target( rude ), "/prompt Er hat mich beleidigt" );
			ServerFixture.Run( player, "[Hilfe", "/gump 6 5=Er hat mich bestohlen", Target( rude ) );
			// The context menu entry is found by its label; Substring(8) drops "/target " and
			// keeps the serial for /menu.
			Match entry = Regex.Match( ServerFixture.Run( player, "/menu " + Target( rude ).Substring( 8 ) ), @"\[menu\] (\d+): Beschweren" );
			ServerFixture.Run( player, "/menu " + entry.Groups[1].Value, "/prompt Er hat mich geschubst" );

			// All three ways store a call of type B against the rude player, naming the
			// complainant as accusator.
			Assert.Equal( 3L, Value( "SELECT COUNT(*) FROM calls WHERE charid=14073 AND charid_accusator=14072 AND call_type='B'" ) );
			Assert.Contains( "Beschwerdefuehrer hat sich über Rupel beschwert", staff.State.Output.ToString() );
			Assert.True( Logged( 14072, CharLogType.BUSSaccusation ) && Logged( 14073, CharLogType.CharBUSSaccused ) );

			// A complaint about oneself is refused, and an empty prompt cancels it, so the count
			// stays at three.
			Assert.Contains( "Du kannst dich nicht über dich selber beschweren.", ServerFixture.Run( player, "[Beschwerde", Target( player ) ) );
			Assert.Contains( "Du hast deine Beschwerde abgebrochen", ServerFixture.Run( player, "[Beschwerde", Target( rude ), "/prompt " ) );
			Assert.Equal( 3L, Value( "SELECT COUNT(*) FROM calls WHERE call_type='B' AND charid_accusator=14072" ) );
		}

		[Fact]
		public void StaffTakesACallFetchesThePlayerAndWritesToHim()
		{
			ConsoleClient staff = Staff( 14074, "Nothelfer" );
			ConsoleClient player = Login( 14075, "Festgesteckter" );
			PlayerMobile pm = player.State.Mobile;
			Sql( "DELETE FROM calls WHERE charid=14075" );
			// Button 3 of the help gump sends the text of entry 5 as a new call, which staff
			// online are shown.
			ServerFixture.Run( player, "[Hilfe", "/gump 3 10 5=Ich stecke im Felsen fest" );
			WaitFor( staff, "Ich stecke im Felsen fest" );
			long call = CallOf( 14075, "Ich stecke im Felsen fest" );
			pm.MoveToWorld( new Point3D( 1400, 1400, 0 ), Map.Mittelerde );
			Point3D place = pm.Location;
			// a call without its map shows where the player is now
			Sql( "UPDATE calls SET map=NULL WHERE callid={0}", call );

			string detail = OpenRow( staff, "[rl", "[gump GMPG]", @"\| " + call + @" \| " );
			Assert.Contains( "(1400/1400/Mittelerde), von Homepage", detail );
			Assert.Contains( "| Technik |", detail );
			Assert.Contains( "Ich stecke im Felsen fest", detail );
			// Opening a call in the staff list marks it as taken: visible turns 0.
			Assert.Equal( (sbyte)0, Value( "SELECT visible FROM calls WHERE callid={0}", call ) );

			// Button 10 stores entry 13 as the comment and makes the staff member responsible;
			// button 3 fetches the player to the staff member.
			ServerFixture.Run( staff, "/gump 10 13=Bin unterwegs", "/gump 3" );
			Assert.Equal( "Bin unterwegs", Value( "SELECT comment FROM calls WHERE callid={0}", call ) );
			Assert.Equal( staff.State.Mobile.Serial.Value, Value( "SELECT responsible FROM calls WHERE callid={0}", call ) );
			Assert.Equal( staff.State.Mobile.Location, pm.Location );
			// Button 4 sends the player back to where he was fetched from.
			ServerFixture.Run( staff, "/gump 4" );
			Assert.Equal( place, pm.Location );

			// The staff member writes to the player; the player reads it with button 1 and
			// answers, which the staff member is shown.
			ServerFixture.Run( staff, "/gump 11", "/gump 2 10=Bist du wieder frei?" );
			Assert.Contains( "Bist du wieder frei?", ServerFixture.Run( player, "/gump 1" ) );
			ServerFixture.Run( player, "/gump 1", "/gump 2 10=Ja, danke!" );
			Assert.Contains( "[gump SpielernachrichtAnkGump] Antwort von Festgesteckter", staff.State.Output.ToString() );
			Assert.True( Logged( 14075, CharLogType.MsgRead ) );

			// Button 7 deletes the call from the database.
			Assert.Contains( "Der Ruf wurde gelöscht.", ServerFixture.Run( staff, "/gump 0", "/gump 7" ) );
			Assert.Null( Value( "SELECT callid FROM calls WHERE callid={0}", call ) );
			Assert.True( Logged( 14074, CharLogType.BUSScallDeleteGm ) );
		}

		[Fact]
		public void StaffJailsAndReleasesFromTheComplaintList()
		{
			ConsoleClient staff = Staff( 14076, "Friedensrichter" );
			ConsoleClient victim = Login( 14077, "Geschaedigter" );
			ConsoleClient accused = Login( 14078, "Draengler" );
			PlayerMobile pm = accused.State.Mobile;
			Point3D before = pm.Location;
			Sql( "DELETE FROM calls WHERE charid=14078" );
			Sql( "INSERT INTO calls SET charid=14078, charid_accusator=14077, call_type='B', call_time=NOW(), message='Er hat gedraengelt', visible=1" );
			// a newer complaint by a blocked character is not listed and is deleted with the list
			Login( 14079, "Gesperrter" );
			Sql( "UPDATE chars SET block=1 WHERE charid=14079" );
			Sql( "INSERT INTO calls SET charid=14078, charid_accusator=14079, call_type='B', call_time=NOW() + INTERVAL 1 MINUTE, message='Er hat geschubst', visible=1" );

			// Button 3 of /help opens a search page in the browser.
			Assert.Contains( "[browser] http://board.example/search.php", ServerFixture.Run( staff, "/help", "/gump 3" ) );
			// The row is matched by the accusator (14077) and the accused (14078) ids.
			string detail = OpenRow( staff, "/gump 2", "[gump CasePG]", @"\(14077\) \| [^|]*\(14078\) \| " );
			Assert.Contains( "Geschaedigter beschwerte sich über Draengler", detail );
			Assert.Contains( "Er hat gedraengelt", detail );
			Assert.Null( Value( "SELECT callid FROM calls WHERE charid_accusator=14079" ) );

			// Button 3 jails the accused at this fixed point; button 6 with button 10 releases him
			// to his earlier place and stores entry 19 as the comment.
			ServerFixture.Run( staff, "/gump 3" );
			Assert.True( pm.Jailed );
			Assert.Equal( new Point3D( 5187, 479, 1 ), pm.Location );
			ServerFixture.Run( staff, "/gump 6", "/gump 10 19=Verwarnt" );
			Assert.False( pm.Jailed );
			Assert.Equal( before, pm.Location );
			Assert.Equal( "Verwarnt", Value( "SELECT comment FROM calls WHERE charid=14078" ) );
			Assert.True( Logged( 14078, CharLogType.BUSSjailed ) && Logged( 14078, CharLogType.BUSScaseReleased ) );
			// closing the window lists the complaint again
			ServerFixture.Run( staff, "/gump 0" );
			// The closed case shows again as visible, so it can be opened once more and deleted
			// with button 13.
			Assert.Equal( (sbyte)1, Value( "SELECT visible FROM calls WHERE charid=14078" ) );
			ServerFixture.Run( staff, "/help" );
			OpenRow( staff, "/gump 2", "[gump CasePG]", @"\(14077\) \| [^|]*\(14078\) \| " );

			ServerFixture.Run( staff, "/gump 13" );
			Assert.Null( Value( "SELECT callid FROM calls WHERE charid=14078" ) );
			Assert.True( Logged( 14076, CharLogType.BUSScaseDelete ) );
		}
		#endregion

		#region Homepage link
		[Fact]
		public void OnlineCharactersAndServerStatusAreExportedForTheHomepage()
		{
			ConsoleClient player = Login( 14100, "Zaungast" );
			player.State.Mobile.MoveToWorld( new Point3D( 1410, 1420, 0 ), Map.Mittelerde );

			// The character thread writes the online list and the communication thread the server
			// status, which the homepage then reads.
			Tick( "HPCharUpdateThread.Loop" );
			Tick( "HPCommunicationThread.Loop" );

			string shown = Homepage.Run( "online" );
			Assert.Contains( "online 14100 Zaungast (Account 14100) 1410 1420 0 Karte 0 Region 1", shown );
			// Status 0 is the number of connections the server holds.
			Assert.Contains( "status 0 = " + NetState.Instances.Count, shown );
			Assert.Contains( "status 1 = 1", shown );
			player.State.Dispose();
			// After logout the next tick drops the character from the online list.
			Tick( "HPCharUpdateThread.Loop" );
			Assert.DoesNotContain( "Zaungast", Homepage.Run( "online" ) );
		}

		[Fact]
		public void HomepageCommandsRunFromTheQueue()
		{
			ConsoleClient player = Login( 14101, "Abgeglichener", charsUpdate: "verfuegbare_ausbilderpunkte=0" );
			Sql( "DELETE FROM calls WHERE charid=14101" );
			Homepage.Run( "ruf", "14101", "Mein Passwort geht nicht" );
			// The call is hidden and the title changed only in the database; the commands below
			// are to bring them back into the game.
			Sql( "UPDATE calls SET visible=0 WHERE charid=14101" );
			Sql( "UPDATE chars SET titel='Ritter' WHERE charid=14101" );

			// The queued commands run on the next tick of the communication thread, the unknown
			// one included, and none of them stays due in the queue.
			Homepage.Run( "befehl", "charupdate", player.State.Mobile.Serial.Value.ToString() );
			Homepage.Run( "befehl", "worldsave" );
			Homepage.Run( "befehl", "gibtsnicht" );
			Tick( "HPCommunicationThread.Loop" );

			Assert.Contains( "Der Charakter wurde mit der Datenbank synchronisiert", player.State.Output.ToString() );
			Assert.Equal( "Ritter", player.State.Mobile.Title );
			Assert.True( System.IO.File.Exists( "Saves/World.bin" ) );
			Assert.Equal( (sbyte)1, Value( "SELECT visible FROM calls WHERE charid=14101" ) );
			Assert.Null( Value( "SELECT id FROM hp_commands WHERE befehl IN ('charupdate', 'worldsave', 'gibtsnicht') AND ausfuehrungszeitpunkt <= NOW()" ) );

			// The daily XP command sets available teaching points to 100, is logged, and leaves a
			// row in the queue with a future time.
			Homepage.Run( "befehl", "dailyxpsystemupdate" );
			Tick( "HPCommunicationThread.Loop" );
			Assert.Contains( "Tägliche Kalkulationen für XP-System beendet", player.State.Output.ToString() );
			Assert.Equal( "100", Value( "SELECT verfuegbare_ausbilderpunkte FROM chars WHERE charid=14101" ).ToString() );
			Assert.True( Logged( 14101, CharLogType.xp_rpfaktor_update ) );
			Assert.NotNull( Value( "SELECT id FROM hp_commands WHERE befehl='dailyxpsystemupdate' AND ausfuehrungszeitpunkt > NOW()" ) );
			// The rescheduled daily command is removed so it does not run in later tests.
			Sql( "DELETE FROM hp_commands WHERE befehl='dailyxpsystemupdate'" );
		}
		#endregion

		#region Hunger
		[Fact]
		public void HungerGrowsPerTickByPeople()
		{
			PlayerMobile hobbit = Login( 14120, "Vielfrass", people: PeopleID.Hobbit ).State.Mobile;
			PlayerMobile elf = Login( 14121, "Genuegsam", people: PeopleID.Noldo ).State.Mobile;
			PlayerMobile human = Login( 14122, "Normalo" ).State.Mobile;
			PlayerMobile staff = Staff( 14123, "Fastender" ).State.Mobile;
			// One HungerTimer tick adds 6 for the hobbit, 4 for the Noldo elf, 5 for the human and
			// nothing for the staff character.
			int[] before = { hobbit.Hunger, elf.Hunger, human.Hunger, staff.Hunger };

			Tick( "HungerTimer.Loop" );

			Assert.Equal( new int[] { before[0] + 6, before[1] + 4, before[2] + 5, before[3] }, new int[] { hobbit.Hunger, elf.Hunger, human.Hunger, staff.Hunger } );
		}
		#endregion

		#region XP
		[Fact]
		public void XPFromTheSourcesStopsAtTheDayAndWeekLimits()
		{
			ConsoleClient player = Login( 14170, "Streber" );
			XPHandler xp = player.State.Mobile.XPHandler;
			// Only the weekly limits are reset here; the online tick and the 50 engine XP both hit
			// limits, so nothing is added and all three limits are logged.
			xp.ResetWeeklyLimits();

			Tick( "XPOnlineTimer.Loop" );
			xp.TryAddXP( 50, XPType.Engine );

			Assert.Equal( 0u, xp.GesamtXP );
			Assert.True( Logged( 14170, CharLogType.xp_tageslimit ) && Logged( 14170, CharLogType.xp_wochenlimit ) && Logged( 14170, CharLogType.xp_tageslimit_zeit ) );
			// The pair at the end turns from True, True to False, True once the daily limits are
			// reset.
			Assert.Contains( "Gesamt: (0/0), (0/0) => (True, True)", ServerFixture.Run( Staff( 14171, "Zaehler" ), "[XPHandlerInfo", Target( player ) ) );
			xp.ResetDailyLimits();
			Assert.Contains( "Gesamt: (0/0), (0/0) => (False, True)", ServerFixture.Run( Staff( 14172, "Nachzaehler" ), "[XPHandlerInfo", Target( player ) ) );
		}

		[Fact]
		public void CharacterWithEnoughXPIsToldItCanRiseALevelOnce()
		{
			// 2600 XP at level 2 are enough for level 3 and give the message at login; 999 XP at
			// level 1 are not enough for level 2.
			Assert.Contains( "Ihr koennt Euren Charakter nun auf Level 3 steigern", Login( 14173, "Aufsteiger", charsUpdate: "xp=2600, level=2" ).State.Output.ToString() );
			Assert.True( Logged( 14173, CharLogType.xp_levelgain ) );
			Assert.DoesNotContain( "Level 2 steigern", Login( 14174, "Stehenbleiber", charsUpdate: "xp=999, level=1" ).State.Output.ToString() );
		}
		#endregion

		#region Fighting
		[Fact]
		public void PlayerBeatsAPlayerUnconsciousWithHitsOnTheChosenZone()
		{
			ConsoleClient attacker = Login( 14050, "Schlaeger" );
			ConsoleClient victim = Login( 14051, "Opfer" );
			PlayerMobile pm = attacker.State.Mobile, other = victim.State.Mobile;
			// Weapon class row 0 and the rebuilt check cache are needed before any swing is
			// rolled.
			Sql( "INSERT IGNORE INTO waffengattungen SET id=0, waffenklasse=0" );
			ME.Misc.WeaponSkillStatCache.UpdateCache();
			// The attacker starts rested; the victim is out of breath with a single hit point
			// left, and head is the chosen zone.
			pm.Ausdauer = pm.AusdauerMax;
			other.Ausdauer = 0;
			other.Trefferpunkte = 1;
			pm.FightingHandler.Trefferzone = Trefferzone.Kopf;

			// the attack request on oneself or on what is no mobile changes nothing
			ServerFixture.Run( attacker, "/attack " + Hex( pm ), "/attack " + Hex( pm.Backpack ) );
			Assert.False( pm.Warmode || pm.FightingHandler.Opponent != null );
			ServerFixture.Run( attacker, "/attack " + Hex( other ) );
			// every tick of the fight timer is a swing (its delay passes at once) while the victim stays out of breath:
			// a swing misses by chance, so the swings, not the seconds, are what the wait counts on
			for ( int i = 0; i < 1500 && !other.Unconscious; ++i, Thread.Sleep( 10 ) )
			{
				// Setting the next fight action to now lets the next timer tick swing again at
				// once.
				pm.FightingHandler.NextFightAction = DateTime.Now;
				pm.Ausdauer = pm.AusdauerMax;
				other.Ausdauer = 0;
				Timer.Slice();
			}

			Assert.True( other.Unconscious );
			// The attacker's client received this packet during the fight.
			Assert.Contains( "[packet 0xF5] 7 bytes: 09 03", attacker.State.Output.ToString() );
			Assert.True( Logged( 14050, CharLogType.HatPlayerBewusstlosGemacht ) && Logged( 14051, CharLogType.WurdeVonPlayerVerletzt ) );
			// After the victim falls unconscious the fight winds down on its own and the
			// attacker's opponent is cleared.
			for ( int i = 0; i < 3000 && pm.FightingHandler.Opponent != null; ++i, Thread.Sleep( 10 ) )
				Timer.Slice();
			Assert.Null( pm.FightingHandler.Opponent );
		}

		[Fact]
		public void FightExpiresAfterItsDurationAndWoundsOnlyAboveTheZoneThreshold()
		{
			ConsoleClient attacker = Login( 14052, "Drohender" );
			PlayerMobile pm = attacker.State.Mobile;
			PlayerMobile other = Login( 14053, "Ausweicher" ).State.Mobile;
			// Five tiles away: the attack only threatens, and the fight runs out after the
			// shortened duration.
			other.MoveToWorld( new Point3D( pm.X + 5, pm.Y, pm.Z ), pm.Map );
			TimeSpan duration = Config.FightExpireDuration;

			Config.FightExpireDuration = TimeSpan.FromMilliseconds( 50 );
			ServerFixture.Run( attacker, "/attack " + Hex( other ) );
			Config.FightExpireDuration = duration;
			Assert.Equal( other, pm.FightingHandler.Opponent );
			for ( int i = 0; i < 3000 && pm.FightingHandler.Opponent != null; ++i, Thread.Sleep( 10 ) )
				Timer.Slice();
			Assert.Null( pm.FightingHandler.Opponent );

			// The wound count of a hit zone is private, so reflection reads it.
			System.Reflection.FieldInfo wounds = typeof( TrefferzonenInfo ).GetField( "m_TotalWounds", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance );
			other.Trefferpunkte = other.TrefferpunkteMax;
			// Hits of 5 on the head and 8 on the shield leave the head without wounds; 8 more on
			// the head give it 3 wounds and 11 on the torso give 1.
			other.Damage( 5, pm, Trefferzone.Kopf );
			other.Damage( 8, pm, Trefferzone.Schild );
			Assert.Equal( 0, wounds.GetValue( other.Trefferzonen[(int)Trefferzone.Kopf] ) );
			other.Damage( 8, pm, Trefferzone.Kopf );
			other.Damage( 11, pm, Trefferzone.Torso );
			Assert.Equal( 3, wounds.GetValue( other.Trefferzonen[(int)Trefferzone.Kopf] ) );
			Assert.Equal( 1, wounds.GetValue( other.Trefferzonen[(int)Trefferzone.Torso] ) );
			// Every hit counts against the hit points, wound or not: the maximum less 32.
			Assert.Equal( other.TrefferpunkteMax - 5 - 8 - 8 - 11, other.Trefferpunkte );
		}
		#endregion

		#region Manufacture, resources and quests
		private static void AddProduct( int id, string name, string columns )
		{
			Sql( "DELETE FROM herstellung WHERE her_herstellungsid={0}", id );
			Sql( "DELETE FROM herstellung_profession WHERE herstellungsid={0}", id );
			Sql( "DELETE FROM herstellung_voelker WHERE hv_herstellungsid={0}", id );
			// Every product starts from these defaults, tool and container type 4 among them, the
			// type VirtualTool uses for the bare hands; the UPDATE then overrides what the test
			// passes in columns.
			Sql( "INSERT INTO herstellung SET her_herstellungsid={0}, name='{1}', beschreibung='{1}', ist_endprodukt=0, ist_werkzeug=0, anzahl=1, rezeptid=0, bildid_1=3873, geschlecht='m', geldwert=1, dauer=1, xp_klasse=14, werkzeug=4, container=4, freigeschalten=1, ressourcen='', kategorie=9414", id, name );
			Sql( "UPDATE herstellung SET {1} WHERE her_herstellungsid={0}", id, columns );
			// Profession 1 at level 0 and people 0, the same gate as in the crafting gump tests.
			Sql( "INSERT INTO herstellung_profession SET herstellungsid={0}, profession=1, stufe=0", id );
			Sql( "INSERT INTO herstellung_voelker SET hv_herstellungsid={0}, hv_volkid=0", id );
		}

		/// <summary>
		/// Wood, a carving knife (tool type 14) and a spoon carved from two pieces of wood with it (an end
		/// product); the crafter has three pieces of wood and the knife.
		/// </summary>
		private Item[] Workshop( ConsoleClient crafter, int duration )
		{
			// The category 9414 shows in the browser as button 9514, the spoon 14131 as button
			// 24131.
			Sql( "REPLACE INTO herstellung_kategorie SET id=9414, bezeichnung='Schnitzerei', ebene_1=9414" );
			Sql( "REPLACE INTO xp_klassen SET id=14, min_xp=10, max_xp=10, einmalbonus_min=0, einmalbonus_max=0" );
			Sql( "REPLACE INTO werkzeuge SET wer_herstellungsid=14132, typ=14" );
			Sql( "REPLACE INTO werkzeug_typen SET typ=14, anim_id=9" );
			Sql( "REPLACE INTO endprodukte SET end_herstellungsid=14131, klassenname='SchneiderEndprodukt'" );
			AddProduct( 14130, "Birkenholz", "dauer=1" );
			// The spoon is an end product made with tool type 14 from two pieces of wood
			// (14130(2)), taking the given duration.
			AddProduct( 14131, "Birkenloeffel", "ist_endprodukt=1, werkzeug=14, ressourcen='14130(2)', dauer=" + duration );
			AddProduct( 14132, "Schnitzmesser", "ist_werkzeug=1" );
			PlayerMobile pm = crafter.State.Mobile;
			// Three pieces of wood leave one spare after a spoon takes two.
			for ( int i = 0; i < 3; i++ )
				pm.AddToBackpack( ME.Commands.MEAddCommand.GetItem( 14130, ItemLogType.NeuCommand ) );
			Item tool = ME.Commands.MEAddCommand.GetItem( 14132, ItemLogType.NeuCommand );
			pm.AddToBackpack( tool );
			return new Item[] { tool };
		}

		/// <summary>
		/// Searches the spoon, picks the knife and the spot at the crafter's feet and starts.
		/// </summary>
		private static string StartCarving( ConsoleClient crafter, Item tool )
		{
			// The waits below only look at output after this point.
			int from = crafter.State.Output.ToString().Length;
			ServerFixture.Run( crafter, "[H Birkenloeffel" );
			WaitFor( crafter, "(btn 9514 ", from );
			ServerFixture.Run( crafter, "/gump 9514" );
			WaitFor( crafter, "(btn 24131 Birkenloeffel)", from );
			// Button 14 picks the knife, button 13 with the crafter as target prepares at his
			// feet, and button 11 with entry 0 = 1 starts.
			ServerFixture.Run( crafter, "/gump 24131", "/gump 14", ServerFixture.Target( tool.Serial ), "/gump 13 0=1", Target( crafter ) );
			return ServerFixture.Run( crafter, "/gump 11 0=1" );
		}

		private static int Count( ushort manufactureID, Mobile carrier )
		{
			int count = 0;
			foreach ( Item item in World.Items.Values )
				if ( item.ManufactureID == manufactureID && !item.Deleted && ( carrier == null ? item.Parent == null : item.RootParent == carrier ) )
					count += item.Amount;
			return count;
		}

		[Fact]
		public void CarvingFromTheCommandLeavesTheProductAtTheFeet()
		{
			ConsoleClient crafter = Login( 14130, "Loeffelschnitzer" );
			Item[] workshop = Workshop( crafter, 1 );
			// A staff member reloads the categories so the browser knows category 9414.
			ServerFixture.Run( Staff( 14133, "Archivar" ), "[ReloadCategories" );
			int spoons = Count( 14131, null );

			Assert.Contains( "Ihr beginnt mit der Herstellung.", StartCarving( crafter, workshop[0] ) );
			WaitFor( crafter, "Die Herstellung verlief erfolgreich" );

			// One more spoon on the ground, and 3 − 2 = 1 piece of wood left with the crafter.
			Assert.Equal( spoons + 1, Count( 14131, null ) );
			Assert.Equal( 1, Count( 14130, crafter.State.Mobile ) );
			Assert.True( Logged( 14130, CharLogType.HerstellungStart ) && Logged( 14130, CharLogType.ItemErstellt ) );
		}

		[Fact]
		public void CarvingEndsOnStopAndGivesTheWoodBackOnLogout()
		{
			ConsoleClient crafter = Login( 14135, "Abbrecher" );
			PlayerMobile pm = crafter.State.Mobile;
			// 60 keeps the work running long enough to be stopped.
			Item[] workshop = Workshop( crafter, 60 );
			ServerFixture.Run( Staff( 14134, "Archivarin" ), "[ReloadCategories" );

			StartCarving( crafter, workshop[0] );
			Assert.Contains( "Die Herstellung wurde erfolgreich abgebrochen", ServerFixture.Run( crafter, "[HStop" ) );
			Assert.Equal( ME.Engines.Manufacture.ManufactureState.None, pm.ManufactureHandler.State );
			// The stop does not return the two pieces taken at the start: one piece is left.
			Assert.Equal( 1, Count( 14130, pm ) );

			pm.AddToBackpack( ME.Commands.MEAddCommand.GetItem( 14130, ItemLogType.NeuCommand ) );
			StartCarving( crafter, workshop[0] );
			// The start takes both pieces of the pack; the logout gives them back and logs the
			// abort.
			Assert.Equal( 0, Count( 14130, pm ) );
			crafter.State.Dispose();
			Assert.Equal( 2, Count( 14130, pm ) );
			Assert.True( Logged( 14135, CharLogType.HerstellungAbbruch ) );
		}

		[Fact]
		public void CleanupRemovesTheExpiredDepletionRecords()
		{
			Sql( "DELETE FROM rohstoffabbau WHERE herstellungsid=14140" );
			// One record's expiry lies in the past and one far ahead; the cleanup keeps only the
			// second (x = 2).
			Sql( "INSERT INTO rohstoffabbau (x, y, z, map, herstellungsid, rohstoffklasse, verfuegbare_menge, verfaellt, letzter_abbau) VALUES (1, 1, 0, 1, 14140, 1, 0, '2000-01-01', NOW()), (2, 1, 0, 1, 14140, 1, 0, '2100-01-01', NOW())" );

			Tick( "DynamicDataRemoveThread.RemoveDynamicData" );

			Assert.Equal( "2", String.Join( " ", Array.ConvertAll( ME.Database.Database.ExecuteQuery( "SELECT x FROM rohstoffabbau WHERE herstellungsid=14140" ), r => r[0].ToString() ) ) );
			Sql( "DELETE FROM rohstoffabbau WHERE herstellungsid=14140" );
		}

		[Fact]
		public void VendorGivesTheTaskAndTakesTheProductOnlyInTheQuestsOrder()
		{
			ConsoleClient player = Login( 14150, "Laufbursche" );
			PlayerMobile pm = player.State.Mobile;
			AddProduct( 14150, "Brief", "dauer=1" );
			Sql( "DELETE FROM npc_type WHERE id=14150" );
			Sql( "INSERT INTO npc_type SET id=14150, name_interface='Postmeister', freigeschalten=1, xp_klassen=1, kis_id=6, name='Postmeister', bodyid=400, skill_rest=0, kann_schwimmen=0, lebensenergie_max=50, lebensenergie_min=40, ausdauer_max=50, ausdauer_min=40, geschwindigkeit_normal=400, geschwindigkeit_max=200, sichtweite=10, hoerweite=10, virtueller_ruestungswert=0, animation_hoehe=1, animation_breite=1, schaden_min=1, schaden_max=3, reitbar=0, delay_gehen=400, delay_rennen=200" );
			Sql( "DELETE FROM vendoren WHERE id=14150" );
			// The vendor stands one tile east of the player with the new npc type.
			Sql( "INSERT INTO vendoren SET id=14150, serial=0, name='Postmeister', titel='', profil='', startx={0}, starty={1}, startz={2}, startmap=0, max_distanz_zu_start=5, npc_type_id=14150, kis_override_id=6", pm.X + 1, pm.Y, pm.Z );
			Sql( "DELETE FROM questbausteine WHERE id IN (14149, 14150, 14151)" );
			// Step 14150 gives the letter on "arbeit", 14149 follows it on "hafen", and 14151
			// follows 14149 and takes the letter back on "brief".
			Sql( "INSERT INTO questbausteine SET id=14150, aktion='GibItems', `trigger`='arbeit', trigger_satz='Bringt diesen Brief zurueck'" );
			// the last step follows a step of a smaller id, so the vendor reads it before its predecessor
			Sql( "INSERT INTO questbausteine SET id=14149, vorgaenger=14150, aktion='NurSprache', `trigger`='hafen', trigger_satz='Dann zurueck mit dem Brief'" );
			Sql( "INSERT INTO questbausteine SET id=14151, vorgaenger=14149, aktion='NimmItems', `trigger`='brief', trigger_satz='Danke fuer den Brief', vorgaenger_nicht_erfuellt_satz='Welcher Brief?', gib_items_nicht_vorhanden_satz='Wo ist der Brief?'" );
			Sql( "DELETE FROM questbausteine_herstellung WHERE questbausteine_id IN (14150, 14151)" );
			// nimm 0 gives the product to the player, nimm 1 takes it from him.
			Sql( "INSERT INTO questbausteine_herstellung (questbausteine_id, herstellungsid, amount, nimm) VALUES (14150, 14150, 1, 0), (14151, 14150, 1, 1)" );
			Sql( "DELETE FROM vendoren_questbausteine WHERE vendoren_ID=14150" );
			Sql( "INSERT INTO vendoren_questbausteine (questbausteine_id, vendoren_ID) VALUES (14149, 14150), (14150, 14150), (14151, 14150)" );
			// The vendor is built from row 14150, which is removed again at once.
			ME.Mobiles.MEVendor vendor = new ME.Mobiles.MEVendor( 14150 );
			Sql( "DELETE FROM vendoren WHERE id=14150" );

			// Before the first step is done the last step answers with its text for an unfulfilled
			// predecessor.
			Assert.Contains( "[say Postmeister] Welcher Brief?", ServerFixture.Run( player, "hier ist der brief" ) );
			Assert.Contains( "[say Postmeister] Bringt diesen Brief zurueck", ServerFixture.Run( player, "habt ihr arbeit?" ) );
			// The first step has put the letter into the pack; after the last step it is gone.
			Assert.Equal( 1, Count( 14150, pm ) );
			Assert.Contains( "[say Postmeister] Dann zurueck mit dem Brief", ServerFixture.Run( player, "war ich am hafen?" ) );
			Assert.Contains( "[say Postmeister] Danke fuer den Brief", ServerFixture.Run( player, "hier ist der brief" ) );
			Assert.Equal( 0, Count( 14150, pm ) );
			vendor.Delete();
		}
		#endregion

		#region World save and load
		/// <summary>
		/// Server.exe started in a working directory of its own, played through its console client.
		/// </summary>
		private class ServerProcess
		{
			private Process m_Process;
			private StringBuilder m_Output = new StringBuilder();

			public ServerProcess( string dir )
			{
				// Server.exe runs under mono with the given folder as working directory, so its
				// saves stay apart from other runs.
				ProcessStartInfo info = new ProcessStartInfo( "mono", Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "Server.exe" ) );
				info.WorkingDirectory = dir;
				info.UseShellExecute = false;
				info.RedirectStandardInput = info.RedirectStandardOutput = info.RedirectStandardError = true;
				info.StandardOutputEncoding = Encoding.UTF8;
				m_Process = Process.Start( info );
				// The handlers run on other threads, so every access to the collected output takes
				// its lock.
				m_Process.OutputDataReceived += delegate( object sender, DataReceivedEventArgs e ) { lock ( m_Output ) m_Output.AppendLine( e.Data ); };
				m_Process.ErrorDataReceived += delegate( object sender, DataReceivedEventArgs e ) { lock ( m_Output ) m_Output.AppendLine( e.Data ); };
				m_Process.BeginOutputReadLine();
				m_Process.BeginErrorReadLine();
			}

			/// <summary>
			/// Sends the line and returns what the client was shown until the text appeared (at most 30 s).
			/// </summary>
			public string Send( string line, string waitFor )
			{
				int start;
				lock ( m_Output )
					start = m_Output.Length;
				m_Process.StandardInput.WriteLine( line );
				m_Process.StandardInput.Flush();
				// Polls every 100 ms up to 300 times (30 s); on timeout it returns whatever came,
				// and the caller's assertion decides.
				for ( int i = 0; i < 300; ++i, Thread.Sleep( 100 ) )
				{
					lock ( m_Output )
						if ( m_Output.ToString().IndexOf( waitFor, start ) >= 0 )
							return m_Output.ToString().Substring( start );
				}
				lock ( m_Output )
					return m_Output.ToString().Substring( start );
			}

			public static string Serial( string shown, string name )
			{
				// Takes the hex serial written before the name, with or without a colon: "0x1A2B:
				// Werkler" gives 0x1A2B.
				return Regex.Match( shown, @"(0x[0-9A-F]+):? " + name ).Groups[1].Value;
			}

			/// <summary>
			/// Stops the server at once, as a crash would: nobody logs out and nothing is saved.
			/// </summary>
			public void Kill()
			{
				m_Process.Kill();
				m_Process.WaitForExit( 30000 );
			}

			public void Quit()
			{
				// /quit ends the session; the process is then given up to 30 s to exit.
				Send( "/quit", "[disconnected]" );
				m_Process.WaitForExit( 30000 );
			}
		}

		[Fact]
		public void WorldSaveKeepsTheDreamWorldAndTheStartEndsUnfinishedCrafting()
		{
			string dir = NewFolder( "server-save" );
			Directory.CreateDirectory( Path.Combine( dir, "misc_output" ) );
			Directory.CreateDirectory( Path.Combine( dir, "e:/www/staff" ) );
			for ( int id = 1; id <= Config.DeathItemPositionCount; id++ )
				Sql( "INSERT IGNORE INTO tod_item_positionen SET id={0}, x=100, y=100, z=0", id );
			// Workshop writes the wood, knife and spoon rows into the database, which the separate
			// server reads; the items it gives in this process play no part.
			Workshop( Login( 14190, "Wiedergaenger" ), 600 );
			// A second character on the same account (accountid 14190), both with staff flags and
			// serial 0.
			AddCharacter( 14191, "acct14191", "Werkler", (int)PeopleID.Mensch, 0 );
			Sql( "UPDATE chars SET accessflags={0}, serial=0, accountid=14190 WHERE charid IN (14190, 14191)", (ulong)AccessFlag.TechAdmin );
			// Earlier log rows of this character are removed so the final check sees this run's
			// abort.
			Sql( "DELETE FROM logdb.me_logs WHERE charid=14191" );

			ServerProcess server = new ServerProcess( dir );
			string shown = server.Send( "/login acct14190 geheim", "B.Z." );
			// The first character sends himself to the dream world by targeting his own serial.
			Assert.Contains( "[gump DeathPlayerGump]", server.Send( "[Traumwelt", "[target]" ) + server.Send( "/target " + ServerProcess.Serial( shown, "Wiedergaenger" ), "DeathPlayerGump" ) );
			server.Send( "/play Werkler", "B.Z." );
			// [MEAddT puts three pieces of wood and the knife into the pack.
			for ( int i = 0; i < 3; i++ )
				server.Send( "[MEAddT 14130", "Backpack gedroppt" );
			server.Send( "[MEAddT 14132", "Backpack gedroppt" );
			string tool = ServerProcess.Serial( server.Send( "/look", "Schnitzmesser" ), "Schnitzmesser" );
			// Same steps as StartCarving, run through the process's input with a 600 duration so
			// the work is still running at the save.
			server.Send( "[H Birkenloeffel", "(btn 9514 " );
			server.Send( "/gump 9514", "(btn 24131 " );
			server.Send( "/gump 24131", "OOCInfoGump" );
			server.Send( "/gump 14", "[target]" );
			server.Send( "/target " + tool, "OOCInfoGump" );
			server.Send( "/gump 13 0=1", "[target]" );
			server.Send( "/target " + ServerProcess.Serial( shown, "Werkler" ), "Die Herstellung ist vorbereitet" );
			Assert.Contains( "Ihr beginnt mit der Herstellung.", server.Send( "/gump 11 0=1", "Herstellung." ) );
			server.Send( "[Save", "gespeichert" );
			server.Send( "/look", "Schnitzmesser" );
			// The server is killed without logout or further save, so only the saved world is
			// loaded again.
			server.Kill();

			server = new ServerProcess( dir );
			// The dream world task survives the save and new start and is given again at login.
			Assert.Contains( "[gump DeathPlayerGump] Folgendes ist Eure Aufgabe:", server.Send( "/login acct14190 geheim", "B.Z." ) );
			server.Send( "/play Werkler", "B.Z." );
			// The new start ended the unfinished carving and gave back the wood: three pieces
			// again, with the abort logged.
			Assert.Equal( 3, Regex.Matches( server.Send( "/look", "Schnitzmesser" ), "Birkenholz" ).Count );
			server.Quit();
			Assert.True( Logged( 14191, CharLogType.HerstellungAbbruch ) );
			Sql( "DELETE FROM chars WHERE charid=14191" );
		}
		#endregion
	}
}
