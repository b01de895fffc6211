/*
 * Every Config.HPCharUpdateIntveral, rebuilds this server's rows in the charsonline table from the
 * connected clients. Each run first deletes the old rows for this server type. It then inserts one
 * row for each running connection that has a mobile, using a single multi-row INSERT, and writes a
 * serverstatus entry after that.
 */
using MySql.Data.MySqlClient;
using Server;
using Server.Gumps;
using Server.Network;
using Server.Targeting;
using Server.Accounting;
using Server.ME.Logging;
using Server.ME.Database;
using Server.Mobiles;

namespace Server.ME.Engines.HPCommunication
{
	//Bietet dem Player-System einen Überblick, welche Charaktere/Accounts auf dem Server online sind
	//Dient bis jetzt aber nur zum ausgeben im Homepageinterface ("Wer ist online")
	public abstract class HPCharUpdateThread
	{
		[CallPriority(5)]
		public static void Initialize()
		{
			// The first run happens one interval after startup, and later runs repeat at the same
			// interval.
			Timer t = Timer.DelayCall(Config.HPCharUpdateIntveral, Config.HPCharUpdateIntveral, new TimerCallback( Loop ));
			t.Priority = TimerPriority.FiveSeconds;
		}
		
		private static void Loop()
		{
			// Bisherige Inhalte löschen
			Database.Database.ExecuteNonQuery("DELETE FROM `charsonline` WHERE `server` = {0}", (int)Config.ServerType);
			
			//Keine anzufügenden Charaktere?
			if ( NetState.Instances.Count == 0 ) { return; }
			
			bool done = false;
			string query = "INSERT INTO `charsonline` (`charid`, `charname`, `accountid`, `server`, `x`, `y`, `z`, `map`, `region_id`) VALUES ";
			foreach( NetState o in NetState.Instances )
			{
				if ( o != null && o.Running == true && o.Mobile != null )
				{
					done = true;
					PlayerMobile mob = o.Mobile as PlayerMobile;
					// EscapeString is applied because the name is placed inside single quotes in
					// the SQL text.
					string name = mob.Name == null ? null : MySqlHelper.EscapeString( mob.Name );
					query = query + string.Format( "({0}, '{1}', {2}, {3}, {4}, {5}, {6}, {7}, {8}),", mob.CharID, name, mob.Account.AccountID, (int)Config.ServerType, mob.X, mob.Y, mob.Z, mob.Map.MapIndex, mob.Region.UId);
				}
			}
			
			// If no connection qualified, the method returns here, so neither the INSERT nor the
			// serverstatus update runs.
			if ( !done ) { return; }
			
			// Each row ends with a comma, so the last one is cut off; with two players,
			// "…(a),(b)," becomes "…(a),(b)".
			query = query.Substring( 0, query.Length-1 );
			Database.Database.ExecuteNonQuery( query );
			
			Database.Database.ExecuteNonQuery("REPLACE INTO serverstatus SET `statusvariable` = {0}, server = {1}, value = {0}", 0x01, (int)Config.ServerType);
		}
	}
}
