/*
 * Categories for the shard's logs, passed as plain enum values. The loot and clothing-set code,
 * for example, calls ErrorLog.Log with LoggingService.server and ErrorLogType.Error, and hands
 * ItemLogType values to MEAddCommand.GetItem. Every enum here numbers its members implicitly from
 * 0 in declaration order.
 */
using System;

namespace Server.ME.Logging
{
	/// <summary>
	/// Selects which log a message goes to; the calls shown all use server.
	/// </summary>
	public enum LoggingService
	{
		server,
		core,
		support,
		sprache
	}

	public enum ErrorLogType
	{
		Error,
		SQLQuery,
		Crash,
		Critical
	}

	public enum AccountLogType
	{
		AccountLoginAccess,
		AccountLoginReject_IPLimit,
		AccountLoginReject_BadUser,
		AccountLoginReject_BadPass,
		AccountLoginReject_Block,
		AccountLoginReject_NoChars,
		AccountLogout,
		AccountBanned
	}

	public enum OtherLogType
	{
		WorldSave,
		Debug,
		HPCommand,
		XPSystemOnlineTimer
	}

	/// <summary>
	/// Loot creation passes NeuLoot to MEAddCommand.GetItem, and clothing-set creation passes
	/// Sonstiges.
	/// </summary>
	public enum ItemLogType
	{
		Gelöscht,
		NeuCommand,
		NeuHerstellungRohstoffabbau,
		NeuLoot,
		Sonstiges
	}

	/// <summary>
	/// Has no members, so a variable of this type holds 0 unless a number is cast to it.
	/// </summary>
	public enum CoreLogType
	{
	}

	/// <summary>
	/// Members are kept in ordinal sort order, capitals before lowercase, which is why emote and
	/// the xp_ entries come last. Inserting a member shifts the number of every member after it,
	/// which matters wherever these values are kept as numbers.
	/// </summary>
	public enum CharLogType
	{
		AnleitungLernenErfolg,
		AnleitungLernenMisserfolg,
		AnleitungLernenVersuch,
		AusbildungInitialisiert,
		AusbildungLehrerAbbruch,
		AusbildungLehrerErfolgreich,
		AusbildungStart,
		AusbildungStudentDazu,
		AusbildungStudentEntfernt,
		AusbildungStudentErfolgreich,
		BUSSaccusation,
		BUSSautoDeleteCallNoMob,
		BUSSautoDeleteCallSerial,
		BUSSautoDeleteCaseNoMob,
		BUSSautoDeleteCaseSerial,
		BUSScall,
		BUSScallChangeComment,
		BUSScallDeleteComment,
		BUSScallDeleteGm,
		BUSScallDeletePlayer,
		BUSScallDeleteResponsible,
		BUSScallEdit,
		BUSScallNewComment,
		BUSScallRead,
		BUSScallSetResponsible,
		BUSScaseChangeComment,
		BUSScaseDelete,
		BUSScaseDeleteComment,
		BUSScaseDeleteResponsible,
		BUSScaseNewComment,
		BUSScaseRead,
		BUSScaseRelease,
		BUSScaseReleased,
		BUSScaseSetResponsible,
		BUSScharRelease,
		BUSScommandConference,
		BUSScommandConferenced,
		BUSScommandJail,
		BUSScommandJailed,
		BUSScommandRelease,
		BUSScommandReleased,
		BUSSjail,
		BUSSjailed,
		BUSSplayerTeleport,
		BUSSteleportBeklagter,
		BUSSteleportKlaeger,
		BUSSteleportPlace,
		BUSSteleportPlayer,
		BeklagterBUSSteleport,
		BerufMake,
		CharBUSSRelease,
		CharBUSSaccused,
		ErrorBUSSposition,
		ErrorBUSSserial,
		HatPlayerBewusstlosGemacht,
		HatPlayerVerletzt,
		HerstellungAbbruch,
		HerstellungContainerGewaehlt,
		HerstellungStart,
		ItemErstellt,
		ItemerstellungErfolg,
		ItemerstellungMisserfolg,
		KlaegerBUSSteleport,
		MsgRead,
		MsgSend,
		PlayerBUSSteleport,
		ProfessionLevelGain,
		ProfessionSetCommand,
		ProfessionSetedByCommand,
		QuestItemRegistrierung,
		RemainingDeathsZeroJail,
		TeleportBUSSplayer,
		TraumweltAuftrag,
		TraumweltBetreten,
		TraumweltVerlassen,
		WurdeVonNPCBewusstlosGemacht,
		WurdeVonPlayerBewusstlosGemacht,
		WurdeVonPlayerVerletzt,
		emote,
		mediumcharerror,
		smallcharerror,
		sprache,
		vermummen,
		vermummen_aufheben,
		xp_levelgain,
		xp_rpfaktor_update,
		xp_tageslimit,
		xp_tageslimit_engine,
		xp_tageslimit_reisen,
		xp_tageslimit_rollenspiel,
		xp_tageslimit_zeit,
		xp_wochenlimit,
		xp_wochenlimit_engine,
		xp_wochenlimit_reisen,
		xp_wochenlimit_rollenspiel,
		xp_wochenlimit_zeit
	}
}
