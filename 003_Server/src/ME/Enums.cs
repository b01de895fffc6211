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

	public enum AnimationsEnum
	{
		Angriff,
		AngriffNachUnten2H,
		AngriffSeitlich2H,
		AngriffStoßen2H,
		Angriffshaltung,
		Angriffshaltung2,
		AngriffshaltungGehen,
		AufDenBodenSchauen,
		BewaffnetGehen,
		BewaffnetRennen,
		Drehen,
		Essen,
		GetroffenWerden,
		Herstellen,
		Herstellen2,
		PferdAnspornen,
		ReitenAngreifen,
		ReitenHerstellen,
		Salutieren,
		SterbenBauch,
		SterbenRücken,
		Stoßen,
		Umsehen,
		UnbewaffneterAngriff,
		UnbewaffneterAngriff2,
		Verbeugen,
		Zaubern
	}

	public enum NPCOrderType
	{
		None,
		Stay,
		Follow,
		Transfert
	}

	public enum RegionType
	{
		WetterregionDungeon
	}
}
