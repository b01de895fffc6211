/*
 * Writes account-related log rows into logdb.me_logs, always with the service column set to
 * 'server', and writes nothing on a test server. The overloads fall back on one another: a null
 * account or null text sends the call to an overload with fewer columns. Text is escaped before it
 * is placed into the quoted SQL placeholders.
 */
using MySql.Data.MySqlClient;
using Server;
using Server.ME.Database;

namespace Server.ME.Logging
{
	public abstract class AccountLog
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

		/// <summary>
		/// For example, with an account, message "x" and a null special, the call goes to the
		/// three-argument overload. A null message writes only the account id. A null account sends
		/// message and special to the overload that has no account.
		/// </summary>
		public static void Log(AccountLogType type, Server.Accounting.Account acct, string message, string special)
		{
			if (Config.ServerType == ServerType.Test)
				return;

			if (acct != null)
			{
				if (message != null)
				{
					if (special != null)
					{
						message = Escape(message);
						special = Escape(special);

						// The server type is written as an int into the testserver column, and the
						// current time goes into zeit.
						Database.Database.ExecuteNonQuery("INSERT DELAYED INTO logdb.me_logs(testserver, zeit, service, typ, accountid, meldung, spezial) VALUES ('{0}', '{1}', 'server', '{2}', '{3}', '{4}', '{5}')", (int) Config.ServerType, Database.Database.GetTimeStamp14(), (int) type, acct.AccountID, message, special);
					}
					else
						Log(type, acct, message);
				}
				else
					Log(type, acct);
			}
			else
				Log(type, message, special);

		}
    
		public static void Log(AccountLogType type, Server.Accounting.Account acct, string message)
		{
			if (Config.ServerType == ServerType.Test)
				return;

			if (acct != null)
			{	
				if (message != null)
				{
					message = Escape(message);
					Database.Database.ExecuteNonQuery("INSERT DELAYED INTO logdb.me_logs(testserver, zeit, service, typ, accountid, meldung) VALUES ('{0}', '{1}', 'server', '{2}', '{3}', '{4}')", (int) Config.ServerType, Database.Database.GetTimeStamp14(),(int) type, acct.AccountID, message);
				}
				else
					Log(type, acct);
			}
			else
				Log(type, message);
		}
	    
		/// <summary>
		/// Without an account this overload writes nothing.
		/// </summary>
		public static void Log(AccountLogType type, Server.Accounting.Account acct)
		{
			if (Config.ServerType == ServerType.Test)
				return;

			if (acct != null)
			{	
				Database.Database.ExecuteNonQuery("INSERT DELAYED INTO logdb.me_logs(testserver, zeit, service, typ, accountid) VALUES ('{0}', '{1}', 'server', '{2}', '{3}')", (int) Config.ServerType, Database.Database.GetTimeStamp14(),(int) type, acct.AccountID);
			}
		}
	    
		/// <summary>
		/// A null message writes nothing.
		/// </summary>
		public static void Log(AccountLogType type, string message)
		{
			if (Config.ServerType == ServerType.Test)
				return;

			if (message != null)
			{	
				message = Escape(message);
				Database.Database.ExecuteNonQuery("INSERT DELAYED INTO logdb.me_logs(testserver, zeit, service, typ, meldung) VALUES ('{0}', '{1}', 'server', '{2}', '{3}')", (int) Config.ServerType, Database.Database.GetTimeStamp14(), (int) type, message);
			}
		}
	    
		/// <summary>
		/// When special is null, the call falls back to the message-only overload. When message is
		/// null it also falls back there with null, so no row is written.
		/// </summary>
		public static void Log(AccountLogType type, string message, string special)
		{
			if (Config.ServerType == ServerType.Test)
				return;

			if (message != null)
			{	
				if (special != null)
				{
					message = Escape(message);
					special = Escape(special);

					Database.Database.ExecuteNonQuery("INSERT DELAYED INTO logdb.me_logs(testserver, zeit, service, typ, meldung, spezial) VALUES ('{0}', '{1}', 'server', '{2}', '{3}', '{4}')", (int) Config.ServerType, Database.Database.GetTimeStamp14(), (int) type, message, special);
				}
				else
					Log(type, message);
			}
			else
				Log(type, message);
		}
	}
}
