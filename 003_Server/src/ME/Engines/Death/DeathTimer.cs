
/*
 * A timer that calls the handler's OnDeathTimerTick once Config.DeathMaxTime has passed after
 * Start.
 */
namespace Server.ME.Engines.Death
{
    public class DeathTimer : Timer
    {
        private DeathHandler m_Handler;

        public DeathTimer(DeathHandler _handler)
            : base(Config.DeathMaxTime)
        {
            m_Handler = _handler;
        }

        protected override void OnTick()
        {
            m_Handler.OnDeathTimerTick();
        }
    }
}
