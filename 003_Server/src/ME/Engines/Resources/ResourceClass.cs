using System;

namespace Server.ME.Engines.Resources
{
	/// <summary>
	/// The values are the rohstoffklasse ids of the database.
	/// </summary>
	public enum ResourceClass : byte
	{
		Keine = 0,
		Holz = 1,
		Fisch = 2,
		Erz = 3,
		Kraeuter = 4
	}

	public struct TreeInfo
	{
	}

	public struct ResourceExploitationInfo
	{
	}
}
