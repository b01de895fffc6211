// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
using System;
using System.Collections;

namespace Server
{
	public delegate void WorldSaveEventHandler( WorldSaveEventArgs e );

	public class EventSink
	{
	}

	public class AccountLoginEventArgs : EventArgs
	{
	}

	public class AggressiveActionEventArgs : EventArgs
	{
	}

	public class AnimateRequestEventArgs : EventArgs
	{
	}

	public class ChangeProfileRequestEventArgs : EventArgs
	{
	}

	public class ChatRequestEventArgs : EventArgs
	{
	}

	public class ConnectedEventArgs : EventArgs
	{
	}

	public class CrashedEventArgs : EventArgs
	{
	}

	public class DeleteRequestEventArgs : EventArgs
	{
	}

	public class DisarmRequestEventArgs : EventArgs
	{
	}

	public class DisconnectedEventArgs : EventArgs
	{
	}

	public class FastWalkEventArgs : EventArgs
	{
	}

	public class GameLoginEventArgs : EventArgs
	{
	}

	public class HelpRequestEventArgs : EventArgs
	{
	}

	public class HungerChangedEventArgs : EventArgs
	{
	}

	public class LoginEventArgs : EventArgs
	{
	}

	public class LogoutEventArgs : EventArgs
	{
	}

	public class MovementEventArgs : EventArgs
	{
	}

	public class OpenDoorMacroEventArgs : EventArgs
	{
	}

	public class PaperdollRequestEventArgs : EventArgs
	{
	}

	public class PlayerDeathEventArgs : EventArgs
	{
	}

	public class ProfileRequestEventArgs : EventArgs
	{
	}

	public class RenameRequestEventArgs : EventArgs
	{
	}

	public class ServerListEventArgs : EventArgs
	{
	}

	public class SetAbilityEventArgs : EventArgs
	{
	}

	public class ShutdownEventArgs : EventArgs
	{
	}

	public class SpeechEventArgs : EventArgs
	{
	}

	public class WorldSaveEventArgs : EventArgs
	{
	}

}
