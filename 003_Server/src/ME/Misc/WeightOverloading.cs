/*
 * Limits player movement by carried weight and stamina through the Movement event. Only living
 * PlayerMobiles at Player access level are checked. A step is blocked when TotalWeight exceeds
 * GetMaxWeight, which is 1000 per point of Koerperkraft; for example, 10 gives 10000. While
 * running, every tenth step costs 1 Ausdauer below half the maximum weight and 2 otherwise. Any
 * step taken when Ausdauer is 0 is blocked.
 */
using Server.Mobiles;
using Server.ME.Mobiles;
using Server.ME.Misc;

namespace Server.ME.Misc
{
    public class WeightOverloading
    {
        public static void Initialize ()
        {
            EventSink.Movement += new MovementEventHandler(EventSink_Movement);
        }
        
        public static int GetMaxWeight (Mobile m) 
        {
            return (5 * m.Koerperkraft * 200);
        }
        
        private static void EventSink_Movement (MovementEventArgs e) 
        {
            if (!e.Mobile.Player || !(e.Mobile is PlayerMobile) || !e.Mobile.Alive || e.Mobile.AccessLevel > AccessLevel.Player)
                return;
            PlayerMobile pm = e.Mobile as PlayerMobile;
            int weight = pm.TotalWeight - GetMaxWeight (pm);
            // Weight exactly at the maximum is still allowed, since the test is strictly greater
            // than.
            if (weight > 0)
            {
                pm.SendUnicodeMessage ("Ihr seid zu schwer beladen um weiterzugehen!");
                e.Blocked = true;
                return;
            }
            else if ((pm.Direction & Direction.Running) != 0) 
            {
                // StepsTaken counts only running steps that passed the weight check.
                if (++pm.StepsTaken % 10 == 0) 	
                {
                    if (pm.TotalWeight < GetMaxWeight (pm) / 2) 
                        pm.Ausdauer -= 1;
                    else
                        pm.Ausdauer -= 2;
                }
            }
            // This runs after the running cost, so the step that lowers Ausdauer to 0 is itself
            // blocked.
            if (pm.Ausdauer == 0) 
            {
                pm.SendUnicodeMessage ("Ihr seid zu erschoepft um weiterzugehen!");
                e.Blocked = true;
            }
        }
    }
}
