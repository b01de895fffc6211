namespace Server
{
	/// <summary>
	/// The values are the indices of the skill table in Skill.cs.
	/// </summary>
	public enum SkillName
	{
		Kein = 0,
		Stangenwaffen = 1,
		Fernkampf = 2,
		Ruestungskunde = 3,
		Taktik = 4,
		Parieren = 5,
		Waffenkunde = 6,
		Klingenwaffen = 7,
		Schaftwaffen = 8,
		Giftkunde = 9,
		Lebensmittelkunde = 10,
		PflanzenKraeuterkunde = 11,
		StoffLederkunde = 12,
		Werkzeugkunde = 13,
		Identifizieren = 14,
		Anatomie = 15,
		Forstwirtschaft = 16,
		Spezialfertigkeit = 17,
		SpurenLesen = 18,
		Naturkunde = 19,
		Finden = 20,
		Ackerbau = 21,
		Orientierung = 22,
		Verstecken = 23,
		TiereHueten = 24,
		Fischen = 25,
		Schleichen = 26,
		TiereZaehmen = 27,
		Entschaerfen = 28,
		Bergbau = 29,
		Holzfaellen = 30,
		Schneidern = 31,
		Gravieren = 32,
		Feinwerken = 33,
		KochenBacken = 34,
		Holzbearbeitung = 35,
		Steinbearbeitung = 36,
		Schmieden = 37,
		Heilen = 38,
		Kunstfertigkeit = 39,
		Kartographie = 40,
		Taschendiebstahl = 41,
		SchloesserKnacken = 42,
		TiereHeilen = 43,
		Durchsuchen = 44,
		Musizieren = 45,
		Schmecken = 46,
		SchreibenZeichnen = 47,
		Waffenlos = 48,
		Alchemie = 49,
		/// <summary>
		/// Copying an instruction (Instruction.cs) is checked against writing.
		/// </summary>
		Lehren = SchreibenZeichnen
	}

	/// <summary>
	/// Klugheit, Intuition, Fingerfertigkeit, Gewandtheit, Konstitution, Koerperkraft, as the bits
	/// that the weapon check cache builds (1 &lt;&lt; 1 for KL up to 1 &lt;&lt; 6 for KK).
	/// </summary>
	public enum StatType
	{
		KL = 0x02,
		IN = 0x04,
		FF = 0x08,
		GE = 0x10,
		KO = 0x20,
		KK = 0x40
	}
}
