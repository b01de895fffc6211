/*
 * Writes character and server events as rows into logdb.me_logs through Database.ExecuteNonQuery;
 * the overloads differ only in which optional columns they fill. Every overload returns without
 * writing when Config.ServerType is Test. Message and special text pass through
 * CoreLog.RemoveQuotes and then EscapeSql before being formatted into the statement, while the
 * character name is only escaped. A null mobile, message or special is not written to me_logs; a
 * row carrying the current stack trace goes to the error log instead. INSERT DELAYED lets MySQL
 * queue the row rather than wait for the insert.
 */
using System.Diagnostics;
using Server.ME.Database;

namespace Server.ME.Logging
{
	public abstract class CharLog
	{
		#region Log
		/// <summary>
		/// Fullest form, with position, map, character id and name taken from the mobile, plus the
		/// account id when there is an account. For a mobile at x=100, y=200, z=0, the values
		/// '100', '200' and '0' are written as quoted strings.
		/// </summary>
		public static void Log( LoggingService service, CharLogType type, Server.Mobiles.PlayerMobile mob, string message, string special )
		{
			// This check runs before the null checks, so on a test server even missing arguments
			// are never reported.
			if(Config.ServerType == ServerType.Test)
				return;

			if(mob != null)
			{
				if(message != null)
				{
					if(special != null)
					{
						// RemoveQuotes first turns both quote characters into '>', so EscapeSql
						// afterwards only has backslashes left to double; a message such as it's
						// is stored as it>s.
						message = CoreLog.EscapeSql( CoreLog.RemoveQuotes( message ) );
						special = CoreLog.EscapeSql( CoreLog.RemoveQuotes( special ) );
						// The two branches differ only in the accountid column and its
						// placeholder, which is written without quotes as a number.
						if(mob.Account != null)
						{
							Database.Database.ExecuteNonQuery( "INSERT DELAYED INTO logdb.me_logs(service, testserver, zeit, typ, charid, charname, x, y, z, map, meldung, spezial, accountid) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}', '{11}', {12})", service, (int)Config.ServerType, Database.Database.GetTimeStamp14(), (int)type, mob.CharID, CoreLog.EscapeSql( mob.Name ), mob.X, mob.Y, mob.Z, mob.Map.MapIndex, message, special, mob.Account.AccountID );
						}
						else
						{
							Database.Database.ExecuteNonQuery( "INSERT DELAYED INTO logdb.me_logs(service, testserver, zeit, typ, charid, charname, x, y, z, map, meldung, spezial) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}', '{11}')", service, (int)Config.ServerType, Database.Database.GetTimeStamp14(), (int)type, mob.CharID, CoreLog.EscapeSql( mob.Name ), mob.X, mob.Y, mob.Z, mob.Map.MapIndex, message, special );
						}
					}
					else
					{
						// Null checks run in the order mobile, message, special, so only the first
						// missing argument is reported.
						ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "special bei Logging == null", new StackTrace().ToString());
					}
				}
				else
				{
					ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "message bei Logging == null", new StackTrace().ToString());
				}
			} 
			else
			{
				ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "PlayerMobile bei Logging == null", new StackTrace().ToString());
			}
		}

		/// <summary>
		/// Same as the five-argument form, but without the spezial column.
		/// </summary>
		public static void Log( LoggingService service, CharLogType type, Server.Mobiles.PlayerMobile mob, string message )
		{
			if(Config.ServerType == ServerType.Test)
				return;

			if(mob != null)
			{
				if(message != null)
				{
					message = CoreLog.EscapeSql( CoreLog.RemoveQuotes( message ) );
					if(mob.Account != null)
					{
						Database.Database.ExecuteNonQuery( "INSERT DELAYED INTO logdb.me_logs(service, testserver, zeit, typ, charid, charname, x, y, z, map, meldung, accountid) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}', {11})", service, (int)Config.ServerType, Database.Database.GetTimeStamp14(), (int)type, mob.CharID, CoreLog.EscapeSql( mob.Name ), mob.X, mob.Y, mob.Z, mob.Map.MapIndex, message, mob.Account.AccountID );
					}
					else
					{
						Database.Database.ExecuteNonQuery( "INSERT DELAYED INTO logdb.me_logs(service, testserver, zeit, typ, charid, charname, x, y, z, map, meldung) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}')", service, (int)Config.ServerType, Database.Database.GetTimeStamp14(), (int)type, mob.CharID, CoreLog.EscapeSql( mob.Name ), mob.X, mob.Y, mob.Z, mob.Map.MapIndex, message );
					}
				}
				else
				{
					ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "message bei Logging == null", new StackTrace().ToString());
				}
			} 
			else
			{
				ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "PlayerMobile bei Logging == null", new StackTrace().ToString());
			}
		}

		/// <summary>
		/// Records only who and where, with no text columns.
		/// </summary>
		public static void Log( LoggingService service, CharLogType type, Server.Mobiles.PlayerMobile mob )
		{
			if(Config.ServerType == ServerType.Test)
				return;

			if(mob != null)
			{
				if(mob.Account != null)
				{
					Database.Database.ExecuteNonQuery( "INSERT DELAYED INTO logdb.me_logs(service, testserver, zeit, typ, charid, charname, x, y, z, map, accountid) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', {10})", service, (int)Config.ServerType, Database.Database.GetTimeStamp14(), (int)type, mob.CharID, CoreLog.EscapeSql( mob.Name ), mob.X, mob.Y, mob.Z, mob.Map.MapIndex, mob.Account.AccountID );
				} 
				else
				{
					Database.Database.ExecuteNonQuery( "INSERT DELAYED INTO logdb.me_logs(service, testserver, zeit, typ, charid, charname, x, y, z, map) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}')", service, (int)Config.ServerType, Database.Database.GetTimeStamp14(), (int)type, mob.CharID, CoreLog.EscapeSql( mob.Name ), mob.X, mob.Y, mob.Z, mob.Map.MapIndex );
				}
			} 
			else
			{
				ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "PlayerMobile bei Logging == null", new StackTrace().ToString());
			}
		}

		/// <summary>
		/// No mobile is involved, so the row carries no character, position or account columns.
		/// </summary>
		public static void Log( LoggingService service, CharLogType type, string message, string special )
		{
			if(Config.ServerType == ServerType.Test)
				return;

			if(message != null)
			{
				if(special != null)
				{
					message = CoreLog.EscapeSql( CoreLog.RemoveQuotes( message ) );
					special = CoreLog.EscapeSql( CoreLog.RemoveQuotes( special ) );
					Database.Database.ExecuteNonQuery( "INSERT DELAYED INTO logdb.me_logs(service, testserver, zeit, typ, meldung, spezial) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}')", service, (int)Config.ServerType, Database.Database.GetTimeStamp14(), (int)type, message, special );
				}
				else
				{
					ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "special bei Logging == null", new StackTrace().ToString());
				}
			}
			else
			{
				ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "message bei Logging == null", new StackTrace().ToString());
			}
		}

		/// <summary>
		/// Message-only row; a null message goes to the error log instead.
		/// </summary>
		public static void Log( LoggingService service, CharLogType type, string message )
		{
			if(Config.ServerType == ServerType.Test)
				return;

			if(message != null)
			{
				message = CoreLog.EscapeSql( CoreLog.RemoveQuotes( message ) );
				Database.Database.ExecuteNonQuery( "INSERT DELAYED INTO logdb.me_logs(service, testserver, zeit, typ, meldung) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}')", service, (int)Config.ServerType, Database.Database.GetTimeStamp14(), (int)type, message );
			}
			else
			{
				ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "message bei Logging == null", new StackTrace().ToString());
			}
		}

		/// <summary>
		/// Writes only service, server type, timestamp and event type, so there is nothing to check
		/// for null.
		/// </summary>
		public static void Log( LoggingService service, CharLogType type )
		{
			if(Config.ServerType == ServerType.Test)
				return;

			Database.Database.ExecuteNonQuery( "INSERT DELAYED INTO logdb.me_logs(service, testserver, zeit, typ) VALUES ('{0}', '{1}', '{2}', '{3}')", service, (int)Config.ServerType, Database.Database.GetTimeStamp14(), (int)type );
		}
		#endregion
	}
}
