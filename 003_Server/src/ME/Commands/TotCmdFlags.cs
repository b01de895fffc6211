/*
 * A plain enum with the values 0, 1 and 2, not combinable bit flags.
 */
namespace Server.ME.Commands
{
	public enum TotCmdFlags
	{
		Traumwelt,
		Leb,
		Bewusstlos
	}
}
