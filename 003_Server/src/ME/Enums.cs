/*
 * Small shared enums. Languages is a bit set, so one value can combine several languages.
 */
using System;

namespace Server.ME
{
	public enum CharType
	{
		Player,
		Staff
	}

	[Flags]
	public enum Languages
	{
		CommonLanguage = 0x01,
		Sindarin = 0x02,
		Dark = 0x04,
		Khuzdul = 0x08,
		Quenya = 0x10,
		Rohirrim = 0x20,
		Text = 0x40
	}

	public enum RegionType
	{
		Keine,
		WetterregionDungeon
	}
}
