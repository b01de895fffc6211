/*
 * Five XP categories, numbered 0 to 4 in declared order.
 */
namespace Server.ME.Engines.XP
{
	public enum XPType
	{
		Bewegung,
		Engine,
		Spezial,
		Rollenspiel,
		Zeit
	}
}
