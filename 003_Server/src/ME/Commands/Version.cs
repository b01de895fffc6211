/*
 * Keeps one version string, which Initialize prints to the console and the Version command sends
 * to the caller.
 */
using System;

namespace Server.ME.Commands
{
	public abstract class Version
	{
		private const string THE_VERSION = "0.4.5-1-devel";
		
		public static void Initialize()
		{
			Console.WriteLine("Server-Version: {0}", THE_VERSION);
		}
		
		[Description("Zeigt die aktuelle Serverversion an")]
		[Usage("Version")]
		public static void Version_OnCommand( CommandEventArgs args )
		{
			args.Mobile.SendMessage("Server-Version: " + THE_VERSION);
		}
	}
}
