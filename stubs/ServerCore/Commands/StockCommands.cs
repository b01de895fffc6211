// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
using System;

namespace Server.Scripts.Commands
{
	public class CommandHandlers
	{
	}
}

namespace Server.Scripts.Export
{
	public class ExportCommand
	{
	}
}
