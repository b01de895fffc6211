/*
 * Writes the weekly online times of non-player accounts to a text file, then resets weekly time
 * for every account. The query runs first and the file is rewritten from it. Only then are the
 * in-memory accounts and the accounts table zeroed, so the report holds the values from before the
 * reset.
 */
using System;
using Server;
using Server.ME.Database;
using Server.ME.Logging;
using Server.Accounting;
using System.IO;
using Server.Mobiles; 

namespace Server.ME.Commands
{
	public class ResetOTs
	{
		private static string TimeFile = Path.Combine( ".\\misc_output\\", "onlinetimes.txt" );
		[Usage( "ResetOTs" )]
		[Description( "Setzt die (wöchentlichen) Onlinezeiten aller Accounts zurück." )]
		public static void ResetOTs_OnCommand (CommandEventArgs arg)
		{
			try
			{
				// For each name, the stored value divided by 3600 is written; accounts at 0 are
				// left out.
				object[][] vals = Database.Database.ExecuteQuery("SELECT name, (gs_otweek/(60*60)) FROM accounts WHERE gs_accesslevel != 'player' AND gs_otweek != 0");

				// An empty result skips both the file and the reset.
				if (!Database.Database.IsEmptyResult(vals))
				{
					FileInfo file = new FileInfo(TimeFile);
					if (file.Exists)
					{
						file.Delete();
					}
					StreamWriter writer = file.CreateText();
					for (int i = 0; i < vals.Length ;i++)
					{
						writer.WriteLine ("{0}\t\t{1}", vals[i][0].ToString(), vals[i][1].ToString());
					}
					
					foreach (Account a in Accounts.Table.Values)
					{
						a.OTWeek = new TimeSpan( 00, 00, 00, 00 );
					}
					
					writer.Close();
					Database.Database.ExecuteNonQuery("UPDATE accounts SET gs_otweek = 0");
					arg.Mobile.SendMessage("Datei mit Online-Zeiten wurde erstellt");
				}
				else
				{
					arg.Mobile.SendMessage("Scheinbar hat niemand auch nur irgendeine Onlinezeit. Bitte Bug melden");
				}
			}
			catch (Exception e)
			{
				arg.Mobile.SendMessage("Beim abfragen der Online-Zeiten ist ein Fehler aufgetreten. ErrorLog wurde erstellt. Bitte einem Techniker melden");
				ErrorLog.Log( LoggingService.server, ErrorLogType.Error, e );
			}
		}
	}
}
