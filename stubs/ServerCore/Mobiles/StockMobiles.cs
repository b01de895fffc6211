// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
using System;
using System.Collections;

namespace Server.Mobiles
{
	public interface IShopSellInfo
	{
	}

	public class BuyItemState
	{
	}

	public enum VendorShoeType
	{
		Shoes,
		Sandals
	}

	public enum FightMode
	{
		Strongest,
		Weakest
	}

	public abstract class BaseVendor : Mobile
	{
	}
}
