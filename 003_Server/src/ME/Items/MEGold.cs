using System;

namespace Server.ME.Items
{
	public class MEGold : Item
	{
	}
}
