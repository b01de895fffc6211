/*
 * A self-rescheduling timer. Each pass calls TryAddXP with Zeit XP for the player of every running
 * connection and writes a log entry, then schedules the next pass one Config.XPOnlineTimerInterval
 * later.
 */
using Server;
using Server.ME.Logging;
using Server.Mobiles;
using Server.Network;

namespace Server.ME.Engines.XP
{
    public abstract class XPOnlineTimer
    {
        [CallPriority(10)]
        public static void Initialize()
        {
            Timer.DelayCall(Config.XPOnlineTimerInterval, new TimerCallback(Loop));
        }

        public static void Loop()
        {
            PlayerMobile pm;

            foreach (NetState ns in NetState.Instances)
                if (ns != null && ns.Running && ns.Mobile != null)
                {
                    pm = ns.Mobile;

                    pm.XPHandler.TryAddXP((uint)(0f * pm.XPHandler.AktuellerRPFaktor), XPType.Zeit);
                }

            OtherLog.Log(OtherLogType.XPSystemOnlineTimer);
            // Scheduled after the pass, so each interval is counted from the end of the previous
            // run, and an exception earlier in the pass ends the chain.
            Timer.DelayCall(Config.XPOnlineTimerInterval, new TimerCallback(Loop));
        }
    }
}
