/*
 * Abstract pairing of a vendor's sell-info object with its buy list, both supplied by subclasses.
 */
using System.Collections;
using Server.Items;

namespace Server.Mobiles
{
    public abstract class SBInfo
    {
        public abstract IShopSellInfo SellInfo { get; }
        public abstract ArrayList BuyInfo { get; }

        public SBInfo()
        {
        }
    }
}
