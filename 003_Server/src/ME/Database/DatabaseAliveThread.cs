/*
 * Polls the database during an outage. Each failed check clears Database.Alive and reschedules Run
 * three seconds later through the timer. While polling, m_Active keeps Database.GetConnection from
 * starting a second outage sequence, and a successful check clears m_Active and sets Alive again.
 */
using System;
using System.Threading;
using MySql.Data.MySqlClient;
using Server.ME.Logging;

namespace Server.ME.Database
{
	public class DatabaseAliveThread
	{
		#region Member
		private static bool m_Active = false;
		#endregion

		#region Properties
		public static bool Active
		{
			get{ return m_Active; }
		}
		#endregion

		#region Start
		public static void Start()
		{
			Console.WriteLine("DataBaseAliveThread gestartet");
			if( m_Active == false )
				Run();
		}
		#endregion

		#region Run
		private static void Run()
		{
			m_Active = true;

			MySqlDataReader reader = null;
			MySqlConnection conn = new MySqlConnection(Database.ConnectionString);
			MySqlCommand command = null;
			try
			{
				conn.Open();
				conn.Ping();
				command = new MySqlCommand( "SELECT * from stats", conn );
				reader = command.ExecuteReader();
				// An empty stats table counts the same as an unreachable server and is retried.
				bool hasRows = reader.HasRows;
				conn.Close();
			
				if(hasRows == true)
				{
					// ExecuteQuery returns null while Database.Alive is false, so unless something
					// else has set Alive by now, this branch kills the process instead of
					// resuming.
					if(Database.IsEmptyResult(Database.ExecuteQuery( "SELECT * from stats" )) == false)
					{
						Database.Alive = true;
						m_Active = false;
						Console.WriteLine("Database is active again");
						return;
					}
					else
					{
						Console.WriteLine("Database available - Restart");
						Core.Process.Kill();
					}
				}
			}
			catch
			{
				try{ reader.Close(); }
				catch{}
				conn.Close();
			}
			
			Database.Alive = false;
			Timer.DelayCall( TimeSpan.FromSeconds( 3.0 ), new TimerCallback( Run ) );
		}
		#endregion
	}
}
