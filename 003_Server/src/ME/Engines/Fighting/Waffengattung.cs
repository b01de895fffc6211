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
	/// The values are the ids of the waffengattungen table. Waffenlos is the category of the
	/// fists and the NPC default weapon.
	/// </summary>
	public enum Waffengattung : ushort
	{
		Waffenlos = 0,
		Äxte = 1,
		Keulen = 2,
		Zweihänder = 3,
		Stabwaffen = 4,
		Spieße = 5,
		Speere = 6,
		Langbögen = 7,
		Kurzbögen = 8,
		Blasrohre = 9,
		Wurfwaffen = 10,
		Linkshandwaffen = 11,
		Schlangenschilde = 12,
		Rundschilde = 13,
		Kleinschilde = 14,
		Turmschilde = 15
	}

	/// <summary>
	/// The values are waffengattungen.waffenklasse.
	/// </summary>
	public enum Waffenklasse : byte
	{
		Keine = 0,
		Nahkampfwaffe = 1,
		Fernkampfwaffe = 2,
		Schild = 3
	}

	/// <summary>
	/// Which hand a weapon is held in (endprodukte int_1).
	/// </summary>
	public enum WaffenHandtyp
	{
		Rechtshändig = 0,
		Linkshändig = 1,
		Beidhändig = 2
	}
}
