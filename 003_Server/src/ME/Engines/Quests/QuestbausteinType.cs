/*
 * Five kinds of quest step, numbered 0 to 4 in declared order.
 */
namespace Server.ME.Engines.Quests
{
	public enum QuestbausteinType
	{
		GibItems,
		NimmItems,
		GibUndNimmItems,
		NurSprache,
		Sentence
	}
}
