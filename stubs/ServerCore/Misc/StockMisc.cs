// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
using System;

namespace Server.Misc
{
	public class AccountAttackLimiter
	{
	}

	public class SkillCheck
	{
	}

	public class LightCycle
	{
	}
}

namespace Server.Engines.PartySystem
{
	public class AddPartyTarget
	{
	}
}
