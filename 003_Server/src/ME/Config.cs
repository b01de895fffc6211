using System;

namespace Server.ME
{
	public enum ServerType
	{
		OT = 0,
		Bau = 1,
		Test = 2
	}

	/// <summary>
	/// Static settings of the shard.
	/// </summary>
	public class Config
	{
		#region Server
		/// <summary>
		/// What this process runs as: the first command-line argument that names a ServerType
		/// (e.g. "Server.exe Bau"), else OT. Written as a number into the testserver columns.
		/// </summary>
		public static ServerType ServerType = ServerType.OT;

		/// <summary>
		/// The real time at which the game's calendars (MEZeitBase) stood at 22 September 3001, 06:00.
		/// </summary>
		public static DateTime RLStartTime = new DateTime( 2024, 1, 1 );

		public static void Configure()
		{
			foreach ( string arg in Core.Arguments )
			{
				if ( Enum.IsDefined( typeof( ServerType ), arg ) )
				{
					ServerType = (ServerType)Enum.Parse( typeof( ServerType ), arg );
					break;
				}
			}
		}
		#endregion



		#region Engines and items
		// Death and dream world: five item and gate colours with their names, the rows of
		// tod_item_positionen (ids 1..DeathItemPositionCount), and the timers.
		public static int[] DeathItemColors = new int[] { 33, 68, 88, 53, 1153 };
		public static string[] DeathItemColorNames = new string[] { "Rot", "Grün", "Blau", "Gelb", "Weiß" };
		public static int DeathItemPositionCount = 20;
		public static TimeSpan DeathItemsUpdateInterval = TimeSpan.FromMinutes( 30.0 );
		public static TimeSpan DeathMaxTime = TimeSpan.FromMinutes( 30.0 );
		public static TimeSpan UnconsciousDelay = TimeSpan.FromMinutes( 2.0 );

		// Education: a lesson is ten checks of EducationIntervalCheckTime; a student waits
		// EducationMinPause between lessons.
		public static TimeSpan EducationIntervalCheckTime = TimeSpan.FromMinutes( 1.0 );
		public static TimeSpan EducationMinPause = TimeSpan.FromHours( 24.0 );
		// A character learns only one kind of smithing.
		public static ConflictingProfession[] ConflictingProfessions = new ConflictingProfession[] { new ConflictingProfession( ProfessionID.Waffenschmied, ProfessionID.Feinschmied ) };

		// Fighting: an opponent is dropped after FightExpireDuration without action. The zone tables
		// are indexed by Trefferzone (Kopf, Torso, Beine, RechterArm, LinkerArm, LinkeHand,
		// RechteHand): damage above the threshold wounds the zone, the multipliers scale the zone's
		// share of the hit points, and the chances of being hit add up to 1.
		public static TimeSpan FightExpireDuration = TimeSpan.FromSeconds( 30.0 );
		public static int[] TrefferzonenSchwellenwerte = new int[] { 5, 10, 8, 6, 6, 4, 4 };
		public static double[] TrefferzonenMaxTrefferpunkteMultiplikatoren = new double[] { 0.3, 1.0, 0.6, 0.4, 0.4, 0.2, 0.2 };
		public static double[] TrefferzonenRandomChance = new double[] { 0.1, 0.35, 0.2, 0.1, 0.1, 0.075, 0.075 };

		// Homepage link and timers of the players.
		public static TimeSpan HPCharUpdateIntveral = TimeSpan.FromMinutes( 1.0 );
		public static TimeSpan HPCommunicationIntveral = TimeSpan.FromSeconds( 30.0 );
		public static TimeSpan HungerUpdateInterval = TimeSpan.FromMinutes( 15.0 );
		public static TimeSpan XPOnlineTimerInterval = TimeSpan.FromMinutes( 10.0 );

		// XP needed for each level, indexed by level (characters start at level 1).
		public static uint[] Levelgrenzen = new uint[] { 0, 0, 1000, 2500, 5000, 10000, 20000, 35000, 55000, 80000 };

		// Crafting and gathering: the duration when a recipe gives none, and how long a depleted
		// spot stays empty.
		public static TimeSpan DefaultResourceTime = TimeSpan.FromSeconds( 5.0 );
		public static TimeSpan MiningRespawnTime = TimeSpan.FromHours( 2.0 );
		public static TimeSpan FishingRespawnTime = TimeSpan.FromHours( 1.0 );
		public static TimeSpan TreeRespawnTime = TimeSpan.FromHours( 6.0 );
		public static TimeSpan HerbalRespawnTime = TimeSpan.FromHours( 1.0 );
		public static TimeSpan InstructionCopyTime = TimeSpan.FromSeconds( 10.0 );
		#endregion
	}
}
