/*
 * Writes error rows to logdb.me_errors through Database.ExecuteNonQuery, with text cleaned by
 * CoreLog.RemoveQuotes and EscapeSql. Unlike CharLog it also writes on test servers and records
 * the server type in the testserver column. Database itself reports failed statements here.
 */
using System;
using Server.ME.Database;

namespace Server.ME.Logging
{
	public abstract class ErrorLog
	{
		#region Log
		/// <summary>
		/// The exception message goes to meldung and its stack trace to spezial, so e must be
		/// non-null.
		/// </summary>
		public static void Log( LoggingService service, ErrorLogType type, Exception e )
		{
			string msg = CoreLog.EscapeSql(CoreLog.RemoveQuotes(e.Message));
			string special = CoreLog.EscapeSql(CoreLog.RemoveQuotes(e.StackTrace));
			Database.Database.ExecuteNonQuery( "INSERT DELAYED INTO logdb.me_errors(service, testserver, zeit, typ, meldung, spezial) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}')", service, (int)Config.ServerType, Database.Database.GetTimeStamp14(), (int)type, msg, special );
		}

		public static void Log( LoggingService service, ErrorLogType type, string message, string special )
		{
			message = CoreLog.EscapeSql(CoreLog.RemoveQuotes(message));
			special = CoreLog.EscapeSql(CoreLog.RemoveQuotes(special));
			Database.Database.ExecuteNonQuery( "INSERT DELAYED INTO logdb.me_errors(service, testserver, zeit, typ, meldung, spezial) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}')", service, (int)Config.ServerType, Database.Database.GetTimeStamp14(), (int)type, message, special );
		}

		/// <summary>
		/// Same insert as the four-argument form, but without the spezial column.
		/// </summary>
		public static void Log( LoggingService service, ErrorLogType type, string message )
		{
			message = CoreLog.EscapeSql(CoreLog.RemoveQuotes(message));
			Database.Database.ExecuteNonQuery( "INSERT DELAYED INTO logdb.me_errors(service, testserver, zeit, typ, meldung) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}')", service, (int)Config.ServerType, Database.Database.GetTimeStamp14(), (int)type, message );
		}
		#endregion
	}
}
