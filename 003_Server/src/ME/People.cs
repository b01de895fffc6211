using System;

namespace Server.ME
{
	public enum PeopleID : byte
	{
		Mensch,
		Dunadan,
		Rohirrim,
		Haradrim,
		Ostling,
		Hobbit,
		Zwerg,
		Noldo,
		Sinda,
		Nando,
		Snaga,
		UrukHai
	}

	public class People
	{
	}
}
