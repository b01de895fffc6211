namespace Server
{
	/// <summary>
	/// Rank values are unions of the AccessibleFor bits they grant. For example, QuestGM 15 =
	/// 1|2|4|8 and SupportGM 480 = 32|64|128|256.
	/// </summary>
	public enum AccessFlag : ulong
	{
		None = 0,
		/// <summary>
		/// None, Spieler and AccessibleForAll all share 0. Quest equals QuestCounsiI. With equal
		/// values, ToString may print any of the aliased names.
		/// </summary>
		Spieler = 0,
		QuestCounsiI = 1,
		QuestCounsiII = 3,
		QuestGMCounsi = 7,
		QuestGM = 15,
		QuestTeamleiter = 31,
		Quest = 1,
		SupportCounsiI = 32,
		SupportCounsiII = 96,
		SupportGMCounsi = 224,
		SupportGM = 480,
		Support = 32,
		EGM = 11263,
		DEV = 12287,
		RassenGM = 2048,
		TechGM = 4129,
		BauGM = 8225,
		Admin = 163839,
		Deactivated = 32768,
		TechAdmin = 262143,
		AccessibleForAll = 0,
		AccessibleForQuestCounsiI = 1,
		AccessibleForQuestCounsiII = 2,
		AccessibleForQuestGMCounsi = 4,
		AccessibleForQuestGM = 8,
		AccessibleForQuestTeamleiter = 16,
		AccessibleForQuest = 1,
		AccessibleForSupportCounsiI = 32,
		AccessibleForSupportCounsiII = 64,
		AccessibleForSupportGMCounsi = 128,
		AccessibleForSupportGM = 256,
		AccessibleForSupport = 32,
		AccessibleForEGM = 512,
		AccessibleForDEV = 1024,
		AccessibleForRassenGM = 2048,
		AccessibleForTechGM = 4096,
		AccessibleForBauGM = 8192,
		AccessibleForAdmin = 16384,
		AccessibleForDeactivated = 32768,
		AccessibleForTechAdmin = 65536,
		AddPrivilege = 131072,
		AccessibleForCounsi = 33,
		AccessibleForCounsiII = 66,
		AccessibleForGMCounsi = 132,
		AccessibleForGM = 12552,
		/// <summary>
		/// Older names still used by some files, each the flag its use implies: Internal (only the
		/// TechAdmin holds that bit), God = TechAdmin, Editable adds nothing, Administrator,
		/// GameMaster, Gast = a player, and the candidate and sub ranks of the command lists.
		/// </summary>
		Internal = AccessibleForDeactivated,
		AccessibleForGod = AccessibleForTechAdmin,
		Editable = AccessibleForAll,
		Administrator = AccessibleForAdmin,
		GameMaster = AccessibleForGM,
		Gast = Spieler,
		QuestCounsi = AccessibleForQuestCounsiI,
		TechAdminSub = AccessibleForTechAdmin,
		Candidates = AccessibleForCounsi,
		DevCandidate = AccessibleForDEV
	}

	public enum AccessLevel
	{
		Player = 0,
		Counselor = 1,
		GameMaster = 2,
		ElderGameMaster = 3,
		Developer = 4,
		Administrator = 5
	}
}
