/*
 * Declares DeathRegion, a class with only an empty constructor.
 */
using Server;

namespace Server.ME.Regions
{
    public class DeathRegion
    {
        public DeathRegion()
        {
        }
    }
}
