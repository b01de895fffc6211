using System;

namespace Server.ME.Engines.Fighting
{
	/// <summary>
	/// The first seven zones index the PlayerMobile's Trefferzonen array.
	/// </summary>
	public enum Trefferzone : byte
	{
		Kopf = 0,
		Torso = 1,
		Beine = 2,
		RechterArm = 3,
		LinkerArm = 4,
		LinkeHand = 5,
		RechteHand = 6,
		Schild = 7,
		Keine = 0xFF
	}

	/// <summary>
	/// The values are the ids of the waffengattungen table.
	/// </summary>
	public enum Waffengattung : ushort
	{
		Äxte,
		Keulen,
		Zweihänder,
		Stabwaffen,
		Spieße,
		Speere,
		Langbögen,
		Kurzbögen,
		Blasrohre,
		Wurfwaffen,
		Linkshandwaffen,
		Schlangenschilde,
		Rundschilde,
		Kleinschilde,
		Turmschilde
	}

	public enum Waffenklasse : byte
	{
	}

	public enum WaffenHandtyp
	{
	}
}
