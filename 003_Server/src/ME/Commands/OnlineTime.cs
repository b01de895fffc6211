/*
 * Sends the caller their own account's weekly online time as the TimeSpan's text.
 */
using Server;

namespace Server.ME.Commands
{
	public class OnlineTime
	{
		[Description("Zeigt die Onlinezeit der letzten Woche an")]
		[Usage("OnlineTime")]
		public static void ShowOT(CommandEventArgs args)
		{
			args.Mobile.SendMessage(args.Mobile.Account.OTWeek.ToString());
		}
	}
}
