/*
 * Writes error and crash rows into logdb.me_logs, except on a test server. The shorter overloads
 * fill the missing fields with empty strings, IPAddress.None and zeros, then pass everything to
 * the full overload, which escapes the text and inserts one row.
 */
using System;
using System.Net;
using MySql.Data.MySqlClient;
using Server;
using Server.ME.Database;
using Server.Network;

namespace Server.ME.Logging
{
	public abstract class ErrorLog
	{
		/// <summary>
		/// Quotes are removed first and the result is then escaped for MySQL; a null result stays
		/// null.
		/// </summary>
		private static string Escape(string text)
		{
			text = CoreLog.RemoveQuotes(text);
			return text == null ? null : MySqlHelper.EscapeString(text);
		}

		public static void Log(LoggingService service, ErrorLogType type)
		{
			Log(service, type, String.Empty, String.Empty, IPAddress.None, IPAddress.None, 0, 0, 0);
		}

		public static void Log(LoggingService service, ErrorLogType type, string message)
		{
			Log(service, type, message, String.Empty, IPAddress.None, IPAddress.None, 0, 0, 0);
		}

		public static void Log(LoggingService service, ErrorLogType type, string message, string special)
		{
			Log(service, type, message, special, IPAddress.None, IPAddress.None, 0, 0, 0);
		}

		/// <summary>
		/// Both addresses are converted with ToString, so callers of this overload must pass
		/// non-null IPAddress values.
		/// </summary>
		public static void Log(LoggingService service, ErrorLogType type, string message, string special, IPAddress ipExt, IPAddress ipInt, int port, int map, int deathcount)
		{
			if (Config.ServerType == ServerType.Test)
				return;

			message = Escape(message);
			special = Escape(special);

			Database.Database.ExecuteNonQuery(
				"INSERT DELAYED INTO logdb.me_logs(testserver, zeit, service, typ, ipext, ipint, port, map, meldung, spezial) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}')",
				(int) Config.ServerType,
				Database.Database.GetTimeStamp14(),
				(int) service,
				(int)type,
				ipExt.ToString(),
				ipInt.ToString(),
				port,
				map,
				message,
				special);
		}

		/// <summary>
		/// Quotes are removed from the exception text here, and the full overload then runs Escape
		/// on it again before the insert.
		/// </summary>
		public static void Log(LoggingService service, ErrorLogType type, Exception e)
		{
			Log(service, type, CoreLog.RemoveQuotes(e.ToString()), String.Empty);
		}
	}
}
