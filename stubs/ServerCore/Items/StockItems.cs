// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
using System;

namespace Server.Items
{
	public class Static : Item
	{
	}

	public class Corpse : Container
	{
	}

	public class SecureTradeContainer : Container
	{
	}

	public class BaseSuit : Item
	{
	}

	public abstract class BaseDoor : Item
	{
	}

	public abstract class BaseLight : Item
	{
	}

	public abstract class BaseEquipableLight : BaseLight
	{
	}
}

namespace Server.Multis
{
	public class BaseMulti : Item
	{
	}
}
