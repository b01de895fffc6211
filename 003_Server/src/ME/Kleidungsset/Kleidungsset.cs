using System;
using System.Collections;

namespace Server.ME.Kleidungsset
{
	public class Kleidungsset
	{
	}
}
