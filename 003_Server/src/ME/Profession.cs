using System;
using Server.Mobiles;

namespace Server.ME
{
	public enum ProfessionID : ushort
	{
		Leer = 0,
		Keine = 0,
		Bergmann,
		Holzfäller,
		Fischer,
		Waffenschmied,
		Feinschmied,
		Schneider,
		Schreiner,
		Koch,
		Jaeger,
		Bauer,
		Gelehrter
	}

	public enum ProfessionsStufe : byte
	{
		Anfaenger = 0,
		Lehrling,
		Geselle,
		Meister,
		Großmeister
	}

	public class Profession
	{
	}
}
