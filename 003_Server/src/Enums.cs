/*
 * Defines value sets shared across the server. BodyType, ClientType, DeathMoveResult, Geschlecht,
 * LootType, MoveResult and ParticleSupportType are plain choices. ItemDelta, ItemMEFlags,
 * MapRules, MobileDelta and PlayerMobileFlags are [Flags] sets whose members are single bits meant
 * to be OR-ed together, plus a few combined members.
 */
using System;

namespace Server
{
	public enum BodyType : byte
	{
		Empty = 0,
		Monster = 1,
		Sea = 2,
		Animal = 3,
		Human = 4,
		Equipment = 5
	}

	public enum ClientType
	{
		Regular = 0,
		UOTD = 1,
		God = 2
	}

	public enum DeathMoveResult
	{
		MoveToCorpse = 0,
		RemainEquiped = 1,
		MoveToBackpack = 2
	}

	public enum Geschlecht
	{
		undefiniert = 0,
		m = 1,
		w = 2,
		s = 3
	}

	[Flags]
	public enum ItemDelta
	{
		None = 0,
		Update = 1,
		EquipOnly = 2,
		Properties = 4
	}

	[Flags]
	public enum ItemMEFlags
	{
		None = 0,
		AddedBySupport = 1,
		AddedByQuest = 2,
		AddedByTechnik = 4,
		IsSpecialQuestItem = 8
	}

	public enum LootType : byte
	{
		Regular = 0,
		Newbied = 1,
		Blessed = 2,
		Cursed = 3
	}

	[Flags]
	public enum MapRules
	{
		None = 0,
		Internal = 1,
		FreeMovement = 2,
		BeneficialRestrictions = 4,
		HarmfulRestrictions = 8,
		/// <summary>
		/// Combines bits 2, 4 and 8 into the value 14, leaving the Internal bit unset.
		/// </summary>
		TrammelRules = FreeMovement | BeneficialRestrictions | HarmfulRestrictions,
		/// <summary>
		/// Equal to None (0), so it sets no rule bits, and a test like (rules &amp;
		/// MittelerdeRules) != 0 is never true.
		/// </summary>
		MittelerdeRules = None
	}

	[Flags]
	public enum MobileDelta
	{
		None = 0,
		Name = 1,
		Flags = 2,
		Stat = 4,
		Gold = 8,
		Weight = 16,
		Direction = 32,
		Hue = 64,
		Body = 128,
		Armor = 256,
		StatCap = 512,
		GhostUpdate = 1024,
		Followers = 2048,
		Properties = 4096,
		WeaponDamage = 8192,
		Ausdauer = 16384,
		Trefferpunkte = 32768,
		AnimationSize = 65536,
		XPUpdate = 131072,
		/// <summary>
		/// Combines 16384 + 32768 + 131072 into 180224.
		/// </summary>
		Attributes = Ausdauer | Trefferpunkte | XPUpdate
	}

	public enum MoveResult
	{
		BadState = 0,
		Blocked = 1,
		Success = 2,
		SuccessAutoTurn = 3
	}

	public enum ParticleSupportType
	{
		Full = 0,
		Detect = 1,
		None = 2
	}

	[Flags]
	public enum PlayerMobileFlags
	{
		None = 0,
		ShowMEAddedItemsColored = 1
	}
}
