using System;
using Server;
using Server.ME.Database;
using Server.Network;

namespace Server.ME.Logging
{
	/// <summary>
	/// This abstract class hooks into the EventSink to log crashes and world saves.
	/// </summary>
	public abstract class EventSink_Logging
	{
		/// <summary>
		/// Hooks crash and world save events so that each one leaves a row in the log database.
		/// </summary>
		public static void Initialize()
		{
			EventSink.Crashed += new CrashedEventHandler(EventSink_Crashed);
			EventSink.WorldSave += new WorldSaveEventHandler(EventSink_WorldSave);
		}

		private static void EventSink_Crashed(CrashedEventArgs e)
		{
			// Crashes are logged as errors with the full exception text.
			ErrorLog.Log(LoggingService.server, ErrorLogType.Crash, e.Exception);
		}

		private static void EventSink_WorldSave(WorldSaveEventArgs e)
		{
			OtherLog.Log(OtherLogType.WorldSave);
		}
	}
}
