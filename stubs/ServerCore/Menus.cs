// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
namespace Server.Menus
{
	public interface IMenu
	{
	}
}
