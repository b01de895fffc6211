
/*
 * A timer that calls the handler's OnConsciousnessTimerTick once Config.UnconsciousDelay has
 * passed after Start, ending the unconscious phase.
 */
namespace Server.ME.Engines.Death
{
    internal class UnconsciousTimer : Timer
    {
        private DeathHandler m_Handler;

        public UnconsciousTimer(DeathHandler handler)
            : base(Config.UnconsciousDelay)
        {
            m_Handler = handler;
        }

        protected override void OnTick()
        {
            m_Handler.OnConsciousnessTimerTick();
        }
    }
}
