// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
using System;
using System.Collections;

namespace Server.Network
{
	public class NetState
	{
	}

	public enum MessageType
	{
		Regular,
		System,
		Emote,
		Label,
		Whisper,
		Yell
	}

	public enum AffixType
	{
	}

	public enum ALRReason : byte
	{
		InUse,
		Invalid,
		BadPass,
		Blocked,
		DatabaseDown,
		NoChars
	}

	public class ServerInfo
	{
	}
}
