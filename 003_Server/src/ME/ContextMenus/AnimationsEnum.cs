/*
 * Each value is passed on as the raw action id, not as a position in the list. The ids have gaps,
 * such as 2, 4, 18 and 19, so renumbering or reordering an entry changes which animation plays.
 */
namespace Server.ME
{
	/// <summary>
	/// The action ids of the human body that Mobile.Animate plays (AnimateContextMenuEntry).
	/// </summary>
	public enum AnimationsEnum
	{
		BewaffnetGehen = 1,
		BewaffnetRennen = 3,
		Umsehen = 5,
		AufDenBodenSchauen = 6,
		Angriffshaltung = 7,
		Angriffshaltung2 = 8,
		Angriff = 9,
		Stoßen = 10,
		Herstellen = 11,
		AngriffNachUnten2H = 12,
		AngriffSeitlich2H = 13,
		AngriffStoßen2H = 14,
		AngriffshaltungGehen = 15,
		Zaubern = 16,
		Herstellen2 = 17,
		GetroffenWerden = 20,
		SterbenRücken = 21,
		SterbenBauch = 22,
		ReitenAngreifen = 26,
		ReitenHerstellen = 28,
		PferdAnspornen = 29,
		Drehen = 30,
		UnbewaffneterAngriff = 31,
		Verbeugen = 32,
		Salutieren = 33,
		Essen = 34,
		UnbewaffneterAngriff2 = 35
	}
}
