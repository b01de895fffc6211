/*
 * Holds the text-cleaning helpers that every logger here uses, and writes core-service rows to
 * logdb.me_logs with service fixed to 'core' and no test-server check. The Log overloads fall back
 * to shorter forms: a null special drops to the message form, and a null message ends in the
 * type-only form.
 */
using System;
using Server.ME.Database;

namespace Server.ME.Logging
{
	public abstract class CoreLog
	{
		#region RemoveQuotes
		public static string RemoveQuotes( string str )
		{
			// Unlike EscapeSql it has no null check; He said "hi" becomes He said >hi>.
			return str.Replace('\"','>').Replace('\'','>');
		}
		#endregion

		#region EscapeSql
		internal static string EscapeSql( string str )
		{
			if( str == null )
				return null;

			// Doubles backslashes and puts a backslash before both quote kinds; after RemoveQuotes
			// only the backslash step still changes anything, so a\b becomes a\\b.
			return str.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\"", "\\\"");
		}
		#endregion

		#region Log
		public static void Log( CoreLogType type, string message, string special )
		{
			if(message != null)
			{
				if(special != null)
				{
					message = CoreLog.EscapeSql( CoreLog.RemoveQuotes( message ) );
					special = CoreLog.EscapeSql( CoreLog.RemoveQuotes( special ) );
					Database.Database.ExecuteNonQuery( "INSERT DELAYED INTO logdb.me_logs(service, testserver, zeit, typ, meldung, spezial) VALUES ('core', '{0}', '{1}', '{2}', '{3}', '{4}')", (int)Config.ServerType, Database.Database.GetTimeStamp14(), (int)type, message, special );
				}
				else
				{
					CoreLog.Log( type, message );
				}
			}
			else
			{
				CoreLog.Log( type, message );
			}
		}

		public static void Log( CoreLogType type, string message )
		{
			if(message != null)
			{
				message = CoreLog.EscapeSql( CoreLog.RemoveQuotes( message ) );
				Database.Database.ExecuteNonQuery( "INSERT DELAYED INTO logdb.me_logs(service, testserver, zeit, typ, meldung) VALUES ('core', '{0}', '{1}', '{2}', '{3}')", (int)Config.ServerType, Database.Database.GetTimeStamp14(), (int)type, message );
			}
			else
			{
				CoreLog.Log( type );
			}
		}

		public static void Log( CoreLogType type )
		{
			Database.Database.ExecuteNonQuery( "INSERT DELAYED INTO logdb.me_logs(service, testserver, zeit, typ) VALUES ('core', '{0}', '{1}', '{2}')", (int)Config.ServerType, Database.Database.GetTimeStamp14(), (int)type );
		}
		#endregion
	}
}
