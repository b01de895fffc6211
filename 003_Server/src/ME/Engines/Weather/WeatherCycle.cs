using System;

namespace Server.ME.Engines.Weather
{
	public enum WeatherType
	{
	}

	public class WeatherCycle
	{
	}
}
