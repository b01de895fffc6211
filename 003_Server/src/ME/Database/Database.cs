/*
 * Static access layer to a MySQL server. ExecuteQuery and ExecuteNonQuery each get a new
 * connection from GetConnection, run one command and close the connection again, and query rows
 * are copied into a jagged object array. The static m_Alive flag gates all work. When three
 * connection attempts fail and DatabaseAliveThread is not already running, the flag is cleared and
 * DisconnectAndSave is scheduled, which drops all clients, saves the world and starts that
 * checker. Errors go to ErrorLog and reach callers as null, and BeginExecuteQuery and
 * EndExecuteQuery run ExecuteQuery on an AsyncThread.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;
using MySql.Data.Types;
using System.Collections;
using Server.ME.Logging;

namespace Server.ME.Database
{
	public class Database
	{
		#region Member
		private static bool m_Alive = true;
		private static string m_ConnectionString = String.Format("server={0};Uid={1};pwd={2};Database={3};Max Pool Size={4}", "localhost", "user", "password", "server", 10);
		#endregion

		#region Properties
		public static bool Alive
		{
			get{ return m_Alive; }
			set{ m_Alive = value; }
		}

		public static string ConnectionString
		{
			get{ return m_ConnectionString; }
		}
		#endregion

		#region Test
		public static bool Test()
		{
			// SELECT 1 yields one row when the server answers, so null or zero rows mean failure;
			// that includes the null returned while Alive is false.
			object[][] result = Database.ExecuteQuery( "SELECT 1" );
			return !Database.IsEmptyResult( result );
		}
		#endregion

		#region GetConnection
		private static MySqlConnection GetConnection()
		{
			// Only the exception from the third attempt is printed; the first two failures are
			// retried silently.
			for( int i = 0; i < 3; ++i )
			{
				try
				{
					MySqlConnection conn = new MySqlConnection( ConnectionString );
					if ( conn.State == ConnectionState.Closed || !conn.Ping() )
						conn.Open();

					return conn;
				}
				catch(Exception e)
				{
					if( i == 2 )
						Console.WriteLine(e);
				}
			}

			// While the checker is already polling, further failures only return null and do not
			// schedule another disconnect.
			if(DatabaseAliveThread.Active == false)
			{
				Console.WriteLine("Verbindung mit DB kann nicht aufgebaut werden");
				m_Alive = false;
				// A zero delay through the timer moves the disconnect and save out of the failing
				// caller, which may be an AsyncThread worker.
				Timer.DelayCall( TimeSpan.Zero, new TimerCallback( DisconnectAndSave ) );
			}

			return null;
		}

		private static void DisconnectAndSave()
		{
			World.Broadcast(0x21,"Datenbank-Server nicht erreichbar. Alle Clients werden disconnected");
			for(int i = 0; i < Server.Network.NetState.Instances.Count; ++i)
			{
				Server.Network.NetState item = (Server.Network.NetState)Server.Network.NetState.Instances[i];
				item.Dispose(true);
			}

			World.Save();

			DatabaseAliveThread.Start();
		}
		#endregion

		#region BeginExecuteQuery
		public static IAsyncResult BeginExecuteQuery(AsyncCallback callback, object userData, string sqlCommand)
		{
			AsyncThread thd = new AsyncThread( new DatabaseDelegate(ExecuteQuery), sqlCommand, callback, userData );
			thd.Start();

			return thd;
		}

		public static IAsyncResult BeginExecuteQuery(AsyncCallback callback, object userData, string cmdFormat, params object[] args)
		{
			return BeginExecuteQuery(callback, userData, String.Format(cmdFormat, args));
		}
		#endregion

		#region EndExecuteQuery
		public static object[][] EndExecuteQuery(IAsyncResult ares)
		{
			AsyncThread thd = (AsyncThread)ares;
			// Blocks until ReadyCB has stored the rows; a failed or skipped query yields null
			// here, just as it would from ExecuteQuery.
			thd.AsyncWaitHandle.WaitOne();
			thd.complSync = true;
			
			return (object[][])thd.AsyncResult;
		}
		#endregion

		#region ExecuteQuery
		public static object[][] ExecuteQuery(string sqlCommand)
		{
			// Null means the statement did not run (database marked down, no connection or a
			// failed command), while a zero-length array means it ran and returned no rows.
			if(!m_Alive)
				return null;

			MySqlDataReader reader = null;
			MySqlConnection conn = GetConnection();
			MySqlCommand command = null;

			if(conn == null)
				return null;

			try
			{
				command = new MySqlCommand(sqlCommand,conn);
				reader = command.ExecuteReader();
			}
			catch(MySqlException e)
			{
				conn.Close();
				ErrorLog.Log( LoggingService.core, ErrorLogType.SQLQuery, sqlCommand, e.ToString() );

				return null;
			}
			catch(Exception e)
			{
				conn.Close();
				ErrorLog.Log( LoggingService.core, ErrorLogType.Error, sqlCommand, e.ToString() );

				return null;
			}

			ArrayList al = new ArrayList();

			try
			{
				// A statement without result columns leaves the list empty, which gives a
				// zero-length array rather than null.
				if( reader != null && reader.FieldCount != 0 )
				{
					while( reader.Read() )
					{
						object[] temp = new object[reader.FieldCount];

						for(int i = 0; i < reader.FieldCount; ++i)
						{
							try
							{
								temp[i] = reader.GetValue(i);
							}
							catch(MySqlConversionException)
							{
								// Any cell the connector cannot convert is stored as this value,
								// so the row is kept instead of lost.
								temp[i] = DateTime.MinValue;
							}
						}

						al.Add( temp );
					}
				}
			}
			catch(Exception e)
			{
				// A read error keeps the rows read so far, and they are still returned below as a
				// normal result.
				ErrorLog.Log( LoggingService.core, ErrorLogType.Error, e.ToString() );
			}
			finally
			{
				conn.Close();
			}

			object[][] result = new object[al.Count][];
			for(int i = 0; i < al.Count; ++i)
				result[i] = al[i] as object[];

			return result;
		}

		public static object[][] ExecuteQuery( string cmdFormat, params object[] args )
		{
			return ExecuteQuery( String.Format(cmdFormat, args) );
		}
		#endregion

		#region ExecuteNonQuery
		public static void ExecuteNonQuery(string sqlCommand)
		{
			if(!m_Alive)
				return;

			MySqlConnection conn = GetConnection();
			MySqlCommand command = null;
			if(conn == null)
				return;

			try
			{
				command = new MySqlCommand(sqlCommand,conn);
				command.ExecuteNonQuery();
			}
			catch(MySqlException e)
			{
				conn.Close();
				ErrorLog.Log( LoggingService.core, ErrorLogType.SQLQuery, sqlCommand, e.ToString() );
			}
			catch(Exception e)
			{
				conn.Close();
				ErrorLog.Log( LoggingService.core, ErrorLogType.Error, sqlCommand, e.ToString() );
			}
			finally
			{
				conn.Close();
			}
		}

		public static void ExecuteNonQuery( string cmdFormat, params object[] args )
		{
			ExecuteNonQuery( String.Format(cmdFormat, args) );
		}
		#endregion

		#region TimeStamp
		/// <summary>
		/// Produces a fourteen-digit yyyyMMddHHmmss string by zero-padding each part; every logger
		/// here writes this form into the zeit column.
		/// </summary>
		public static string GetTimeStamp14(DateTime time)
		{
			return String.Format("{0}{1}{2}{3}{4}{5}", FormatNumber(time.Year, 4), FormatNumber(time.Month, 2),
									FormatNumber(time.Day, 2), FormatNumber(time.Hour, 2),
									FormatNumber(time.Minute, 2), FormatNumber(time.Second, 2)
				);
		}

		public static string GetTimeStamp14()
		{
			return GetTimeStamp14( DateTime.Now );
		}

		/// <summary>
		/// Pads on the left only and never truncates: 7 with length 2 gives 07, while 123 stays
		/// 123.
		/// </summary>
		private static string FormatNumber(int num, int length)
		{
			string str = num.ToString();

			while(str.Length < length)
				str = "0" + str;

			return str;
		}
		#endregion

		#region IsEmptyResult
		public static bool IsEmptyResult( object[][] result )
		{
			return result == null || result.Length == 0;
		}
		#endregion
	}
}
