using System;
using System.Collections;

namespace Server.ME.Loot
{
	public class Loot
	{
	}
}
