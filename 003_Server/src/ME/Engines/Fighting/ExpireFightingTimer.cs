/*
 * A one-shot timer that, after the configured fight expiry duration, clears the mobile's current
 * fighting opponent and sends a debug message when fight debugging is enabled.
 */
using Server.ME.Logging;

namespace Server.ME.Engines.Fighting
{
    public class ExpireFightingTimer : Timer
    {
        private Mobile m_Mobile;

        public ExpireFightingTimer(Mobile m)
            : base (Config.FightExpireDuration)
        {
            Priority = TimerPriority.FiveSeconds;
            m_Mobile = m;
        }
        
        protected override void OnTick()
        {
            m_Mobile.FightingHandler.Opponent = null;
            
            if (FightingHandler.DebugFighting)
            {
                m_Mobile.SendMessage("Kampfsystem: ExpireTimer OnTick");
            }
        }
    }
}
