/*
 * Builds the server's command table in one static pass. Initialize calls Server.Commands.Register
 * once per command name and passes three things: the name typed by the user, an AccessFlag mask,
 * and a CommandEventHandler delegate bound to a static method on another class. The class keeps no
 * state of its own, so the registry behind Register holds everything that results. Aliases are
 * ordinary extra calls that point at a handler already used, and some names carry
 * AccessFlag.Deactivated. A few further commands are added only when Config.ServerType is Bau or
 * Test. The using directives let handler classes from many namespaces be named without
 * qualification.
 */
using Server.Engines.PartySystem;
using Server.Misc;
using Server.Scripts.Commands;
using Server.Scripts.Export;
using System;
using Server.Gumps;
using Server.Items;
using Server.Mobiles;
using Server.ME.Misc;
using Server.ME.Items;
using Server.ME.Gumps;
using Server.ME.Engines.Help;
using Server.ME.Engines.Education;

namespace Server.ME.Commands
{
    /// <summary>
    /// Has no fields and is never instantiated here. Its only member is the static Initialize
    /// method, so the class exists to hold the registration list and nothing else.
    /// </summary>
    public class HandlerDefinition
    {
        /// <summary>
        /// Runs top to bottom with no branching until the two ServerType checks at the end. Each
        /// statement is a self-contained Register call, so a command becomes available only once
        /// this method has reached its line. Every handler is given as a method group wrapped in
        /// CommandEventHandler. If any bound method's parameter list stops matching that delegate,
        /// this file no longer compiles, even for a command whose mask is Deactivated.
        /// </summary>
        public static void Initialize()
        {
            // Each call has the shape name, access mask, handler. Props passes a single flag,
            // while later calls build a mask by OR-ing several AccessFlag members. The mask a
            // command receives is therefore the union of every member listed in its expression.
            Server.Commands.Register("Props", AccessFlag.AccessibleForCounsi, new CommandEventHandler(Properties.Props_OnCommand));
            // Go, Who, WhoList, GoSelf, SelfHide, SelfUnhide, SHide, SUnhide, Tele and Teleport
            // all pass the same seven-member mask: EGM, Admin, DEV, TechAdmin, TechGM,
            // TechAdminSub and Counsi. The expression is repeated inline in each call rather than
            // shared, so changing access for one of these commands means editing that call alone,
            // and the others keep the old mask.
            Server.Commands.Register("Go", AccessFlag.AccessibleForEGM | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM | AccessFlag.TechAdminSub | AccessFlag.AccessibleForCounsi, new CommandEventHandler(CommandHandlers.Go_OnCommand));
            Server.Commands.Register("DropHolding", AccessFlag.AccessibleForCounsi, new CommandEventHandler(CommandHandlers.DropHolding_OnCommand));
            // GetFollowers is the first call with a fourth argument, true. The same trailing true
            // is also passed for Save, Restart, Profession, VendorReset, RemoveItemFlags,
            // Traumwelt, Leb, Bewusstlos, SetSkill, SetAllSkills, Anleitung, GlobalLight and Ban.
            // Every other call uses the three-argument form, so adding or removing that argument
            // is a per-command choice made here.
            Server.Commands.Register("GetFollowers", AccessFlag.AccessibleForEGM, new CommandEventHandler(CommandHandlers.GetFollowers_OnCommand), true);
            Server.Commands.Register("ClearFacet", AccessFlag.AccessibleForAdmin, new CommandEventHandler(CommandHandlers.ClearFacet_OnCommand));

            // ShaveHair and ShaveBeard use AccessFlag.Deactivated as their whole mask. The same
            // value is given to WayPointSeq, ConvertPlayers, TownCriers, Path, AddDeathItem,
            // FixTimer, AddDeathGate, StartItemFixer, FolgenStop and AddMenu. Their handlers are
            // still bound, so those methods must keep their CommandEventHandler signature.
            Server.Commands.Register("ShaveHair", AccessFlag.Deactivated, new CommandEventHandler(CommandHandlers.ShaveHair_OnCommand));
            Server.Commands.Register("ShaveBeard", AccessFlag.Deactivated, new CommandEventHandler(CommandHandlers.ShaveBeard_OnCommand));
            // Where passes AccessFlag.None, the same mask given to Echo and to the long run of
            // registrations that starts at Ausbildung. What None permits is decided by the
            // registry. All of these calls depend on that meaning being the same for each of them.
            Server.Commands.Register("Where", AccessFlag.None, new CommandEventHandler(CommandHandlers.Where_OnCommand));
            // Animate uses GM, Counsi, Admin and DEV, the same mask as AktionX and EventChar
            // further down. Sound, sx and ex use that mask with QuestCounsi added, so those three
            // reach one more group than Animate.
            Server.Commands.Register("Animate", AccessFlag.AccessibleForGM | AccessFlag.AccessibleForCounsi | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV, new CommandEventHandler(CommandHandlers.Animate_OnCommand));
            // Save and Restart both take AccessibleForDEV alone plus the trailing true.
            // GlobalLight, SetSkill and SetAllSkills share that same combination.
            Server.Commands.Register("Save", AccessFlag.AccessibleForDEV, new CommandEventHandler(CommandHandlers.Save_OnCommand), true);
            Server.Commands.Register("Move", AccessFlag.AccessibleForCounsi, new CommandEventHandler(CommandHandlers.Move_OnCommand));
            Server.Commands.Register("Client", AccessFlag.AccessibleForGM, new CommandEventHandler(CommandHandlers.Client_OnCommand));
            // SMsg, SM and S are three names for one handler, StaffMessage_OnCommand, each with
            // the same single-flag mask. To rename this command or restrict it, all three lines
            // have to change together. Otherwise one alias keeps the old access.
            Server.Commands.Register("SMsg", AccessFlag.AccessibleForCounsi, new CommandEventHandler(CommandHandlers.StaffMessage_OnCommand));
            Server.Commands.Register("SM", AccessFlag.AccessibleForCounsi, new CommandEventHandler(CommandHandlers.StaffMessage_OnCommand));
            Server.Commands.Register("S", AccessFlag.AccessibleForCounsi, new CommandEventHandler(CommandHandlers.StaffMessage_OnCommand));
            // BCast and B are aliases bound to BroadcastMessage_OnCommand. Both are limited to
            // AccessibleForGM, which is narrower than the Counsi mask used by the staff message
            // aliases just above.
            Server.Commands.Register("BCast", AccessFlag.AccessibleForGM, new CommandEventHandler(CommandHandlers.BroadcastMessage_OnCommand));
            Server.Commands.Register("B", AccessFlag.AccessibleForGM, new CommandEventHandler(CommandHandlers.BroadcastMessage_OnCommand));
            Server.Commands.Register("Echo", AccessFlag.None, new CommandEventHandler(CommandHandlers.Echo_OnCommand));
            Server.Commands.Register("Sound", AccessFlag.AccessibleForGM | AccessFlag.AccessibleForCounsi | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV | AccessFlag.QuestCounsi, new CommandEventHandler(CommandHandlers.Sound_OnCommand));
            Server.Commands.Register("ViewEquip", AccessFlag.AccessibleForCounsi, new CommandEventHandler(CommandHandlers.ViewEquip_OnCommand));
            // DumpTimers through SetProfiles form a run of seven commands that each take
            // AccessibleForTechAdmin alone. Each one is bound to its own method on
            // CommandHandlers, so no alias sharing happens inside this group.
            Server.Commands.Register("DumpTimers", AccessFlag.AccessibleForTechAdmin, new CommandEventHandler(CommandHandlers.DumpTimers_OnCommand));
            Server.Commands.Register("CountObjects", AccessFlag.AccessibleForTechAdmin, new CommandEventHandler(CommandHandlers.CountObjects_OnCommand));
            Server.Commands.Register("ProfileWorld", AccessFlag.AccessibleForTechAdmin, new CommandEventHandler(CommandHandlers.ProfileWorld_OnCommand));
            Server.Commands.Register("TraceInternal", AccessFlag.AccessibleForTechAdmin, new CommandEventHandler(CommandHandlers.TraceInternal_OnCommand));
            Server.Commands.Register("PacketProfiles", AccessFlag.AccessibleForTechAdmin, new CommandEventHandler(CommandHandlers.PacketProfiles_OnCommand));
            Server.Commands.Register("TimerProfiles", AccessFlag.AccessibleForTechAdmin, new CommandEventHandler(CommandHandlers.TimerProfiles_OnCommand));
            Server.Commands.Register("SetProfiles", AccessFlag.AccessibleForTechAdmin, new CommandEventHandler(CommandHandlers.SetProfiles_OnCommand));
            // Light is bound to CommandHandlers.Light_OnCommand. GlobalLight further down is a
            // separate name bound to LightCycle.Light_OnCommand, so the two commands run different
            // methods despite the similar method name.
            Server.Commands.Register("Light", AccessFlag.AccessibleForCounsi, new CommandEventHandler(CommandHandlers.Light_OnCommand));
            Server.Commands.Register("Stats", AccessFlag.AccessibleForCounsi, new CommandEventHandler(CommandHandlers.Stats_OnCommand));

            // The freeze commands bind to static methods of Statics. The single, plain, test-only
            // and forced variants plus Unfreeze use AccessibleForAdmin. FreezeMap, FreezeWorld,
            // UnfreezeMap and UnfreezeWorld instead use AccessFlag.TechAdmin, a different enum
            // member from the AccessibleForTechAdmin passed to the profiling commands above, so
            // replacing one with the other changes the mask these commands carry.
            Server.Commands.Register("FreezeSingle", AccessFlag.AccessibleForAdmin, new CommandEventHandler(Statics.FreezeSingle_OnCommand));
            Server.Commands.Register("Freeze", AccessFlag.AccessibleForAdmin, new CommandEventHandler(Statics.Freeze_OnCommand));
            Server.Commands.Register("FreezeTestOnlyNoFreeze", AccessFlag.AccessibleForAdmin, new CommandEventHandler(Statics.FreezeTestOnlyNoFreeze_OnCommand));
            Server.Commands.Register("ForceFreeze", AccessFlag.AccessibleForAdmin, new CommandEventHandler(Statics.ForceFreeze_OnCommand));
            Server.Commands.Register("FreezeMap", AccessFlag.TechAdmin, new CommandEventHandler(Statics.FreezeMap_OnCommand));
            Server.Commands.Register("FreezeWorld", AccessFlag.TechAdmin, new CommandEventHandler(Statics.FreezeWorld_OnCommand));
            Server.Commands.Register("Unfreeze", AccessFlag.AccessibleForAdmin, new CommandEventHandler(Statics.Unfreeze_OnCommand));
            Server.Commands.Register("UnfreezeMap", AccessFlag.TechAdmin, new CommandEventHandler(Statics.UnfreezeMap_OnCommand));
            Server.Commands.Register("UnfreezeWorld", AccessFlag.TechAdmin, new CommandEventHandler(Statics.UnfreezeWorld_OnCommand));
            // Party is reached through the Server.Engines.PartySystem using directive at the top.
            // Removing that directive would leave this line unresolved.
            Server.Commands.Register("ListenToParty", AccessFlag.AccessibleForCounsi, new CommandEventHandler(Party.ListenToParty_OnCommand));
            Server.Commands.Register("WayPointSeq", AccessFlag.Deactivated, new CommandEventHandler(WayPoint.WayPointSeq_OnCommand));

            // Who and WhoList both call WhoGump.WhoList_OnCommand with the shared seven-member
            // mask. Either name produces the same result.
            Server.Commands.Register("Who", AccessFlag.AccessibleForEGM | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM | AccessFlag.TechAdminSub | AccessFlag.AccessibleForCounsi, new CommandEventHandler(WhoGump.WhoList_OnCommand));
            Server.Commands.Register("WhoList", AccessFlag.AccessibleForEGM | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM | AccessFlag.TechAdminSub | AccessFlag.AccessibleForCounsi, new CommandEventHandler(WhoGump.WhoList_OnCommand));
            // ConvertPlayers is registered with its handler bound but with the Deactivated mask.
            Server.Commands.Register("ConvertPlayers", AccessFlag.Deactivated, new CommandEventHandler(ConvertPlayers.Convert_OnCommand));
            Server.Commands.Register("Vis", AccessFlag.AccessibleForCounsi, new CommandEventHandler(VisibilityList.Vis_OnCommand));
            Server.Commands.Register("VisList", AccessFlag.AccessibleForCounsi, new CommandEventHandler(VisibilityList.VisList_OnCommand));
            Server.Commands.Register("VisClear", AccessFlag.AccessibleForCounsi, new CommandEventHandler(VisibilityList.VisClear_OnCommand));
            // AutoSave is written with its full Server.Misc namespace. A bare Misc prefix inside
            // this namespace would resolve outward from Server.ME.Commands and could bind to
            // Server.ME.Misc instead.
            Server.Commands.Register("SetSaves", AccessFlag.AccessibleForTechAdmin, new CommandEventHandler(Server.Misc.AutoSave.SetSaves_OnCommand));
            Server.Commands.Register("Restart", AccessFlag.AccessibleForDEV, new CommandEventHandler(AutoRestart.Restart_OnCommand), true);
            Server.Commands.Register("Admin", AccessFlag.AccessibleForAdmin, new CommandEventHandler(AdminGump.Admin_OnCommand));
            Server.Commands.Register("TownCriers", AccessFlag.Deactivated, new CommandEventHandler(GlobalTownCrierEntryList.TownCriers_OnCommand));
            // FindByName is qualified the same way as AutoSave and is restricted to
            // AccessibleForTechAdmin.
            Server.Commands.Register("FindByName", AccessFlag.AccessibleForTechAdmin, new CommandEventHandler(Server.Misc.FindByName.FindByName_OnCommand));
            // Batch is named with its full namespace, so this line does not depend on which using
            // directives are present.
            Server.Commands.Register("Batch", AccessFlag.AccessibleForCounsi, new CommandEventHandler(Server.Scripts.Commands.Batch.Batch_OnCommand));
            Server.Commands.Register("Path", AccessFlag.Deactivated, new CommandEventHandler(MovementPath.Path_OnCommand));
            Server.Commands.Register("Bank", AccessFlag.AccessibleForGM, new CommandEventHandler(Bank.Bank_OnCommand));
            Server.Commands.Register("GoSelf", AccessFlag.AccessibleForEGM | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM | AccessFlag.TechAdminSub | AccessFlag.AccessibleForCounsi, new CommandEventHandler(GoSelf.GoSelf_OnCommand));
            // RTile uses DEV, TechAdmin, TechGM and Admin, the same four-member mask as Wipe,
            // WipeItems, WipeNPCs, WipeMultis and Nuke.
            Server.Commands.Register("RTile", AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM | AccessFlag.AccessibleForAdmin, new CommandEventHandler(RTile.RTile_OnCommand));

            // Profession is limited to AccessibleForEGM and passes the trailing true. Professionen
            // near the end is a different name with a different handler.
            Server.Commands.Register("Profession",AccessFlag.AccessibleForEGM, new CommandEventHandler(ProfessionCommands.Profession_OnCommand), true);
            Server.Commands.Register("ItemFix", AccessFlag.AccessibleForAdmin, new CommandEventHandler(ItemFix.ItemFix_OnCommand));
            Server.Commands.Register("VendorReset", AccessFlag.AccessibleForAdmin, new CommandEventHandler(VendorManager.VendorReset_OnCommand),true);
            // Besprechung uses EGM, Admin, DEV and DevCandidate, the same mask as Freilassen and
            // Forgive. Those three are the registrations here that include DevCandidate.
            Server.Commands.Register("Besprechung", AccessFlag.AccessibleForEGM | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV | AccessFlag.DevCandidate, new CommandEventHandler(ConferenceCommand.Conference_OnCommand));
            // sx and ex are two separate names bound to two different methods on Sxundex, both
            // with the Sound mask.
            Server.Commands.Register("sx", AccessFlag.AccessibleForGM | AccessFlag.AccessibleForCounsi | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV | AccessFlag.QuestCounsi, new CommandEventHandler(Sxundex.Sx_OnCommand));
            Server.Commands.Register("ex", AccessFlag.AccessibleForGM | AccessFlag.AccessibleForCounsi | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV | AccessFlag.QuestCounsi, new CommandEventHandler(Sxundex.Ex_OnCommand));
            // Rucksack uses EGM, DEV, TechAdmin, TechGM and Admin, the same five-member mask
            // passed to BesitzerInfo and RemoveItemFlags. Only RemoveItemFlags of the three adds
            // the trailing true.
            Server.Commands.Register("Rucksack", AccessFlag.AccessibleForEGM | AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM | AccessFlag.AccessibleForAdmin, new CommandEventHandler(RucksackCommand.rucksack_onCommand));
            Server.Commands.Register("EventlerListe", AccessFlag.AccessibleForGM | AccessFlag.AccessibleForAdmin, new CommandEventHandler(EventMemberList.EventlerListe_OnCommand));
            Server.Commands.Register("SucheItemType", AccessFlag.AccessibleForTechAdmin, new CommandEventHandler(DynamicItemSearchType.suche_OnCommand));
            Server.Commands.Register("KIChange", AccessFlag.AccessibleForTechAdmin, new CommandEventHandler(KIChangeCommand.KIChange_OnCommand));
            // MerkenLöschen contains a non-ASCII letter in its command string. KnownByCommands
            // also supplies the handlers for merken and verkleiden further down, but this one
            // needs Counsi while those two use None.
            Server.Commands.Register("MerkenLöschen",AccessFlag.AccessibleForCounsi, new CommandEventHandler(KnownByCommands.Command_DeleteKnownBy));
            Server.Commands.Register("BesitzerInfo", AccessFlag.AccessibleForEGM | AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM | AccessFlag.AccessibleForAdmin, new CommandEventHandler(Besitzerinfo.Besitzerinfo_OnCommand));
            Server.Commands.Register("RemoveItemFlags", AccessFlag.AccessibleForEGM | AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM | AccessFlag.AccessibleForAdmin, new CommandEventHandler(RemoveItemFlagsCommand.RemoveItemFlags_OnCommand), true);
            // The short prefix Misc is looked up from the enclosing namespace Server.ME.Commands
            // outward. It binds to the nearest namespace called Misc rather than to Server.Misc,
            // which is why AutoSave and FindByName above spell out Server.Misc in full.
            Server.Commands.Register("UpdateWeaponCheckCache", AccessFlag.AccessibleForAdmin, new CommandEventHandler(Misc.WeaponSkillStatCache.UpdateWeaponCheckCache_OnCommand));
            Server.Commands.Register("AddDeathItem", AccessFlag.Deactivated, new CommandEventHandler(AddDeathItem.AddDeathItem_OnCommand));
            // The three MEAdd commands share MEAddCommand but bind different methods, and each
            // gets a single flag of its own. MEAddQ uses AccessibleForQuestGMCounsi, MEAddS uses
            // AccessibleForSupportGMCounsi and MEAddT uses AccessibleForTechGM.
            Server.Commands.Register("MEAddQ", AccessFlag.AccessibleForQuestGMCounsi, new CommandEventHandler(MEAddCommand.MEAddQ_OnCommand));
            Server.Commands.Register("MEAddS", AccessFlag.AccessibleForSupportGMCounsi, new CommandEventHandler(MEAddCommand.MEAddS_OnCommand));
            Server.Commands.Register("MEAddT", AccessFlag.AccessibleForTechGM, new CommandEventHandler(MEAddCommand.MEAddT_OnCommand));
            Server.Commands.Register("Message", AccessFlag.AccessibleForCounsi, new CommandEventHandler(Message.M_OnCommand));
            Server.Commands.Register("FixTimer", AccessFlag.Deactivated, new CommandEventHandler(ResourceRepairCommand.FixTimer_OnCommand));
            Server.Commands.Register("TodEffekt", AccessFlag.AccessibleForGM, new CommandEventHandler(TodEffektCommand.TodEffektCommand_OnCommand));
            // rl uses EGM, TechAdmin, Admin and TechGM, the same mask as Einsperren, Jail and
            // DeathHandlerInfo.
            Server.Commands.Register("rl", AccessFlag.AccessibleForEGM | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForTechGM, new CommandEventHandler(GMPageVerwaltung.GMGump_OnCommand));
            // CheckBackpack combines Counsi with QuestGM and SupportGM, a mask no other command
            // here uses.
            Server.Commands.Register("CheckBackpack", AccessFlag.AccessibleForCounsi | AccessFlag.AccessibleForQuestGM | AccessFlag.AccessibleForSupportGM, new CommandEventHandler(BackpackCheckCommand.CheckBackpack_OnCommand));
            Server.Commands.Register("Flip", AccessFlag.AccessibleForCounsi, new CommandEventHandler(FlipCommandHandlers.Flip_OnCommand));
            // ExportCommand comes from the Server.Scripts.Export using directive.
            Server.Commands.Register("ExportWSC", AccessFlag.AccessibleForAdmin, new CommandEventHandler(ExportCommand.Export_OnCommand));
            Server.Commands.Register("SelfHide", AccessFlag.AccessibleForEGM | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM | AccessFlag.TechAdminSub | AccessFlag.AccessibleForCounsi, new CommandEventHandler(SelfHideCommand.SelfHide_OnCommand));
            Server.Commands.Register("SelfUnhide", AccessFlag.AccessibleForEGM | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM | AccessFlag.TechAdminSub | AccessFlag.AccessibleForCounsi, new CommandEventHandler(SelfHideCommand.SelfUnhide_OnCommand));
            Server.Commands.Register("SHide", AccessFlag.AccessibleForEGM | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM | AccessFlag.TechAdminSub | AccessFlag.AccessibleForCounsi, new CommandEventHandler(SelfHideCommand.SelfHide_OnCommand));
            Server.Commands.Register("SUnhide", AccessFlag.AccessibleForEGM | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM | AccessFlag.TechAdminSub | AccessFlag.AccessibleForCounsi, new CommandEventHandler(SelfHideCommand.SelfUnhide_OnCommand));
            // Einsperren and Jail are aliases for JailCommand.Jail_OnCommand and have identical
            // masks.
            Server.Commands.Register("Einsperren", AccessFlag.AccessibleForEGM | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForTechGM, new CommandEventHandler(JailCommand.Jail_OnCommand));
            Server.Commands.Register("Jail", AccessFlag.AccessibleForEGM | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForTechGM, new CommandEventHandler(JailCommand.Jail_OnCommand));
            // Tele and Teleport share TeleportCommands.Tele_OnCommand and the seven-member mask.
            // TeleX and TeleportX below share a separate method and pass only AccessibleForCounsi.
            Server.Commands.Register("Tele", AccessFlag.AccessibleForEGM | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM | AccessFlag.TechAdminSub | AccessFlag.AccessibleForCounsi, new CommandEventHandler(TeleportCommands.Tele_OnCommand));
            Server.Commands.Register("Teleport", AccessFlag.AccessibleForEGM | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM | AccessFlag.TechAdminSub | AccessFlag.AccessibleForCounsi, new CommandEventHandler(TeleportCommands.Tele_OnCommand));
            Server.Commands.Register("TeleX", AccessFlag.AccessibleForCounsi, new CommandEventHandler(TeleportCommands.TeleX_OnCommand));
            Server.Commands.Register("TeleportX", AccessFlag.AccessibleForCounsi, new CommandEventHandler(TeleportCommands.TeleX_OnCommand));
            // The four Wipe names bind four different methods on Wipe, all with the same DEV,
            // TechAdmin, TechGM and Admin mask.
            Server.Commands.Register("Wipe", AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM | AccessFlag.AccessibleForAdmin, new CommandEventHandler(Wipe.WipeAll_OnCommand));
            Server.Commands.Register("WipeItems", AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM | AccessFlag.AccessibleForAdmin, new CommandEventHandler(Wipe.WipeItems_OnCommand));
            Server.Commands.Register("WipeNPCs", AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM | AccessFlag.AccessibleForAdmin, new CommandEventHandler(Wipe.WipeNPCs_OnCommand));
            Server.Commands.Register("WipeMultis", AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM | AccessFlag.AccessibleForAdmin, new CommandEventHandler(Wipe.WipeMultis_OnCommand));

            // NudgeSelfDown and NudgeSelfUp come from ClientCommands and need only
            // AccessibleForCounsi.
            Server.Commands.Register("NudgeSelfDown", AccessFlag.AccessibleForCounsi, new CommandEventHandler(ClientCommands.NudgeSelfDown_OnCommand));
            Server.Commands.Register("NudgeSelfUp", AccessFlag.AccessibleForCounsi, new CommandEventHandler(ClientCommands.NudgeSelfUp_OnCommand));
            // Tile, TileRXYZ, TileXYZ and TileZ are bound to four separate methods on Add and
            // share the Admin, DEV, TechAdmin and TechGM mask.
            Server.Commands.Register("Tile", AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM, new CommandEventHandler(Add.Tile_OnCommand));
            Server.Commands.Register("TileRXYZ", AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM, new CommandEventHandler(Add.TileRXYZ_OnCommand));
            Server.Commands.Register("TileXYZ", AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM, new CommandEventHandler(Add.TileXYZ_OnCommand));
            Server.Commands.Register("TileZ", AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM, new CommandEventHandler(Add.TileZ_OnCommand));

            // Traumwelt, Leb and Bewusstlos write the mask as Server.AccessFlag.AccessibleForGM,
            // with the namespace spelled out. All three bind methods on Tot and pass the trailing
            // true.
            Server.Commands.Register("Traumwelt", Server.AccessFlag.AccessibleForGM, new CommandEventHandler(Tot.Traumwelt_OnCommand), true);
            Server.Commands.Register("Leb", Server.AccessFlag.AccessibleForGM, new CommandEventHandler(Tot.Leb_OnCommand), true);
            Server.Commands.Register("Bewusstlos", Server.AccessFlag.AccessibleForGM, new CommandEventHandler(Tot.Bewusstlos_OnCommand), true);

            // Strip and Strip2 share StripCommand but differ in mask. Strip takes
            // AccessibleForCounsi and Strip2 takes AccessibleForGM. Stripme near the end uses a
            // different class, PlayerStripCommand.
            Server.Commands.Register("Strip", AccessFlag.AccessibleForCounsi, new CommandEventHandler(StripCommand.Strip_OnCommand));
            Server.Commands.Register("Strip2", AccessFlag.AccessibleForGM, new CommandEventHandler(StripCommand.Strip2_OnCommand));
            // Haar and Bart take AccessibleForGMCounsi, while their Self variants below take only
            // AccessibleForCounsi. All four are bound to methods of HairChangeCommand.
            Server.Commands.Register("Haar", AccessFlag.AccessibleForGMCounsi, new CommandEventHandler(HairChangeCommand.Haar_OnCommand));
            Server.Commands.Register("Bart", AccessFlag.AccessibleForGMCounsi, new CommandEventHandler(HairChangeCommand.Bart_OnCommand));
            Server.Commands.Register("SelfHaar", AccessFlag.AccessibleForCounsi, new CommandEventHandler(HairChangeCommand.SelfHaar_OnCommand));
            Server.Commands.Register("SelfBart", AccessFlag.AccessibleForCounsi, new CommandEventHandler(HairChangeCommand.SelfBart_OnCommand));

            // Link and ChainLink are static methods on BaseDoor. Like the map-wide freeze
            // commands, their mask includes AccessFlag.TechAdmin rather than
            // AccessibleForTechAdmin.
            Server.Commands.Register("Link", AccessFlag.AccessibleForCounsi | AccessFlag.TechAdmin | AccessFlag.AccessibleForTechGM | AccessFlag.TechAdminSub, new CommandEventHandler(BaseDoor.Link_OnCommand));
            Server.Commands.Register("ChainLink", AccessFlag.AccessibleForCounsi | AccessFlag.TechAdmin | AccessFlag.AccessibleForTechGM | AccessFlag.TechAdminSub, new CommandEventHandler(BaseDoor.ChainLink_OnCommand));
            // SetSkill and SetAllSkills take AccessibleForDEV plus the trailing true. GetSkill
            // between them takes only AccessibleForCounsi and the three-argument form.
            Server.Commands.Register("SetSkill", AccessFlag.AccessibleForDEV, new CommandEventHandler(SkillsCommand.SetSkill_OnCommand), true);
            Server.Commands.Register("GetSkill", AccessFlag.AccessibleForCounsi, new CommandEventHandler(SkillsCommand.GetSkill_OnCommand));
            Server.Commands.Register("SetAllSkills", AccessFlag.AccessibleForDEV, new CommandEventHandler(SkillsCommand.SetAllSkills_OnCommand), true);

            // bl uses Admin and EGM, the same two-member mask as AV.
            Server.Commands.Register("bl", AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForEGM, new CommandEventHandler(GMCaseVerwaltung.CaseGump_OnCommand));
            Server.Commands.Register("XPHandlerInfo", AccessFlag.AccessibleForAdmin, new CommandEventHandler(XPHandlerInfoCommand.XPHandlerInfo_OnCommand));
            // EM uses AccessFlag.QuestCounsiI, a member distinct from the QuestCounsi used in the
            // Sound mask.
            Server.Commands.Register("EM",AccessFlag.QuestCounsiI, new CommandEventHandler(EventTeamChat.EM_OnCommand));

            // AktionX and Aktion both live on the Aktion class. AktionX is bound with the Animate
            // mask and Aktion near the end with None.
            Server.Commands.Register("AktionX", AccessFlag.AccessibleForGM | AccessFlag.AccessibleForCounsi | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV, new CommandEventHandler(Aktion.AktionX_OnCommand));
            Server.Commands.Register("Freilassen", AccessFlag.AccessibleForEGM | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV | AccessFlag.DevCandidate, new CommandEventHandler(ReleaseCommand.Release_OnCommand));
            Server.Commands.Register("Forgive", AccessFlag.AccessibleForEGM | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV | AccessFlag.DevCandidate, new CommandEventHandler(ReleaseCommand.Release_OnCommand));
            Server.Commands.Register("AV", AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForEGM, new CommandEventHandler(AVCommand.AV_OnCommand));
            Server.Commands.Register("EventChar", AccessFlag.AccessibleForGM | AccessFlag.AccessibleForCounsi | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV, new CommandEventHandler(EventChar.EventChar_OnCommand));
            Server.Commands.Register("XMove", AccessFlag.AccessibleForGM, new CommandEventHandler(XMove.XMove_OnCommand));
            Server.Commands.Register("n", AccessFlag.AccessibleForCounsi, new CommandEventHandler(NCommand.N_OnCommand));
            Server.Commands.Register("ManufactureTest", AccessFlag.AccessibleForTechGM, new CommandEventHandler(ManufactureTestCommand.ManufactureTest_OnCommand));
            Server.Commands.Register("AddDeathGate", AccessFlag.Deactivated, new CommandEventHandler(AddDeathGate.AddDeathGate_OnCommand));
            Server.Commands.Register("StartItemFixer", AccessFlag.Deactivated, new CommandEventHandler(StartItemFixer.StartItemFixer_OnCommand));
            // AddStatic pairs Counsi with Admin, DEV, TechAdmin and TechGM. Dupe and DupeInBag
            // below use the same five members.
            Server.Commands.Register("AddStatic", AccessFlag.AccessibleForCounsi | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM, new CommandEventHandler(AddStatic.AddStatic_OnCommand));
            Server.Commands.Register("MakeQI", AccessFlag.AccessibleForGM, new CommandEventHandler(MakeQI.MakeQI_OnCommand));

            Server.Commands.Register("CleanItems", AccessFlag.AccessibleForAdmin, new CommandEventHandler(ItemCleaner.CleanItems_OnCommand));
            Server.Commands.Register("Anleitung", AccessFlag.AccessibleForEGM | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV, new CommandEventHandler(AnleitungCommand.Anleitung_OnCommand),true);

            Server.Commands.Register("DeathHandlerInfo", AccessFlag.AccessibleForEGM | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForTechGM, new CommandEventHandler(DeathHandlerInfoCommand.DeathHandlerInfo_OnCommand));
            // AddNPC uses Counsi, DEV, TechAdmin and TechAdminSub, a combination no other command
            // here uses.
            Server.Commands.Register("AddNPC", AccessFlag.AccessibleForCounsi | AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.TechAdminSub, new CommandEventHandler(AddNPCCommand.AddNPC_OnCommand));
            Server.Commands.Register("Dupe", AccessFlag.AccessibleForCounsi | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM, new CommandEventHandler(Dupe.Dupe_OnCommand));
            Server.Commands.Register("DupeInBag", AccessFlag.AccessibleForCounsi | AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM, new CommandEventHandler(Dupe.DupeInBag_OnCommand));
            Server.Commands.Register("Popup", AccessFlag.AccessibleForCounsi, new CommandEventHandler(Popup.Popup_OnCommand));
            // ClientGump is named with Server.Gumps in full even though that namespace is
            // imported, so Server.ME.Gumps is not consulted for this name.
            Server.Commands.Register("FolgenStop", AccessFlag.Deactivated, new CommandEventHandler(Server.Gumps.ClientGump.FolgenStop_OnCommand));
            Server.Commands.Register("ShowGMItems", AccessFlag.AccessibleForCounsi, new CommandEventHandler(SwitchShowMEAddedHue.ShowGMItems_OnCommand));
            Server.Commands.Register("Nuke", AccessFlag.AccessibleForDEV | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForTechGM | AccessFlag.AccessibleForAdmin, new CommandEventHandler(Nuke.Nuke_OnCommand));
            Server.Commands.Register("DynamicCompile", AccessFlag.AccessibleForTechAdmin, new CommandEventHandler(DynamicCompileCommand.DynamicCompile_OnCommand));
            // GlobalLight passes AccessibleForDEV with the trailing true and runs LightCycle's
            // handler, not the CommandHandlers one behind Light.
            Server.Commands.Register("GlobalLight", AccessFlag.AccessibleForDEV, new CommandEventHandler(LightCycle.Light_OnCommand), true);
            Server.Commands.Register("AddMenu",AccessFlag.Deactivated, new CommandEventHandler(AddGump.AddMenu_OnCommand));
            Server.Commands.Register("ValidateName", AccessFlag.AccessibleForCounsi, new CommandEventHandler(NameVerification.ValidateName_OnCommand));
            Server.Commands.Register("TempContainerFix", AccessFlag.AccessibleForAdmin, new CommandEventHandler(TempContainerFix.TempContainerFix_OnCommand));
            Server.Commands.Register("DiskInformation", AccessFlag.AccessibleForAdmin, new CommandEventHandler(DiskInformation.DiskInformation_OnCommand));
            Server.Commands.Register("CopyColor", AccessFlag.AccessibleForGM, new CommandEventHandler(CopyColor.CopyColor_OnCommand));
            // Ban combines AccessibleForCounsi with AccessFlag.Candidates and passes the trailing
            // true. It is the only registration here that uses Candidates.
            Server.Commands.Register("Ban", AccessFlag.AccessibleForCounsi | AccessFlag.Candidates, new CommandEventHandler(BanCommand.Ban_onCommand), true);
            // Support and SupM both take AccessFlag.SupportCounsiI but bind different classes,
            // SupportGUMPCommand and SupportTeamChat.
            Server.Commands.Register("Support", AccessFlag.SupportCounsiI, new CommandEventHandler(SupportGUMPCommand.SupportGump_OnCommand));
            Server.Commands.Register("DocGen", AccessFlag.AccessibleForTechAdmin, new CommandEventHandler(Docs.DocGen_OnCommand));

            Server.Commands.Register("SupM", AccessFlag.SupportCounsiI, new CommandEventHandler(SupportTeamChat.SupM_OnCommand));
            Server.Commands.Register("AusbildungInfo", AccessFlag.AccessibleForCounsi, new CommandEventHandler(AusbildungInfoCommand.AusbildungInfo_OnCommand));
            Server.Commands.Register("AlleAnleitungen", AccessFlag.AccessibleForEGM, new CommandEventHandler(AlleAnleitungenCommand.AlleAnleitungen_OnCommand));
            Server.Commands.Register("ClearNPCCache", AccessFlag.AccessibleForDEV, new CommandEventHandler(BaseNPCDBSyncBooster.ClearNPCCache_OnCommand));
            Server.Commands.Register("FixContainer", AccessFlag.AccessibleForTechGM, new CommandEventHandler(FixContainerCommand.FixContainer_OnCommand));
            // The handler sits on CategoryDataCache, a type nested inside CategorizedItemGump, so
            // the full dotted path is needed to reach it.
            Server.Commands.Register("ReloadCategories", AccessFlag.AccessibleForTechAdmin, new CommandEventHandler(Server.ME.Gumps.CategorizedItemGump.CategoryDataCache.ReloadCategories_OnCommand));
            
            // Spawnstein and Storyplatte are each bound to a method of a class with the same name
            // and both require AccessibleForCounsi.
            Server.Commands.Register("Spawnstein", AccessFlag.AccessibleForCounsi, new CommandEventHandler(Spawnstein.Spawnstein_OnCommand));
            Server.Commands.Register("Storyplatte", AccessFlag.AccessibleForCounsi, new CommandEventHandler(Storyplatte.Storyplatte_OnCommand));
            
            // TeleporterSync is restricted to AccessibleForTechAdmin.
            Server.Commands.Register("TeleporterSync", AccessFlag.AccessibleForTechAdmin, new CommandEventHandler(TeleporterSync.TeleporterSync_OnCommand));

            // From here to the ServerType checks, every call passes AccessFlag.None. Ausbildung
            // and AusbildungStop are two methods on EducationManagementGump, the type this file
            // reaches through the Server.ME.Engines.Education using directive.
            Server.Commands.Register("Ausbildung", AccessFlag.None, new CommandEventHandler(EducationManagementGump.Ausbildung_OnCommand));
            Server.Commands.Register("AusbildungStop", AccessFlag.None, new CommandEventHandler(EducationManagementGump.AusbildungStop_OnCommand));
            // Hilfe and Beschwerde both bind methods of SpielerGump.
            Server.Commands.Register("Hilfe", AccessFlag.None, new CommandEventHandler(SpielerGump.Hilfe_OnCommand));
            Server.Commands.Register("Beschwerde", AccessFlag.None, new CommandEventHandler(SpielerGump.Beschwerde_OnCommand));
            Server.Commands.Register("werkzeug", AccessFlag.None, new CommandEventHandler(WerkzeugCommand.werkzeug_OnCommand));
            // The three Mark commands share the MarkMapError class and bind three different
            // methods.
            Server.Commands.Register("MarkMapError", AccessFlag.None, new CommandEventHandler(MarkMapError.MarkMapError_OnCommand));
            Server.Commands.Register("MarkStaticError", AccessFlag.None, new CommandEventHandler(MarkMapError.MarkStaticError_OnCommand));
            Server.Commands.Register("MarkBuildingError", AccessFlag.None, new CommandEventHandler(MarkMapError.MarkBuildingError_OnCommand));
            Server.Commands.Register("merken", AccessFlag.None, new CommandEventHandler(KnownByCommands.Command_Introduce));
            Server.Commands.Register("verkleiden", AccessFlag.None, new CommandEventHandler(KnownByCommands.Command_DressUp));
            Server.Commands.Register("Professionen", AccessFlag.None, new CommandEventHandler(ProfessionOverviewGump.Professionen_OnCommand));
            // Befehle and ? are aliases for CommandHandlers.Befehle_OnCommand, and a one-character
            // punctuation name is registered like any other string.
            Server.Commands.Register("Befehle", AccessFlag.None, new CommandEventHandler(CommandHandlers.Befehle_OnCommand));
            Server.Commands.Register("?", AccessFlag.None, new CommandEventHandler(CommandHandlers.Befehle_OnCommand));
            // Twelve language commands follow: six short names and six P-suffixed variants. Each
            // name is bound to its own LanguageCommands method rather than to a shared handler.
            Server.Commands.Register("Sin", AccessFlag.None, new CommandEventHandler(LanguageCommands.Sin_OnCommand));
            Server.Commands.Register("Khu", AccessFlag.None, new CommandEventHandler(LanguageCommands.Khu_OnCommand));
            Server.Commands.Register("Dun", AccessFlag.None, new CommandEventHandler(LanguageCommands.Dun_OnCommand));
            Server.Commands.Register("Que", AccessFlag.None, new CommandEventHandler(LanguageCommands.Que_OnCommand));
            Server.Commands.Register("Roh", AccessFlag.None, new CommandEventHandler(LanguageCommands.Roh_OnCommand));
            Server.Commands.Register("Nor", AccessFlag.None, new CommandEventHandler(LanguageCommands.Nor_OnCommand));
            Server.Commands.Register("SinP", AccessFlag.None, new CommandEventHandler(LanguageCommands.SinP_OnCommand));
            Server.Commands.Register("KhuP", AccessFlag.None, new CommandEventHandler(LanguageCommands.KhuP_OnCommand));
            Server.Commands.Register("DunP", AccessFlag.None, new CommandEventHandler(LanguageCommands.DunP_OnCommand));
            Server.Commands.Register("QueP", AccessFlag.None, new CommandEventHandler(LanguageCommands.QueP_OnCommand));
            Server.Commands.Register("RohP", AccessFlag.None, new CommandEventHandler(LanguageCommands.RohP_OnCommand));
            Server.Commands.Register("NorP", AccessFlag.None, new CommandEventHandler(LanguageCommands.NorP_OnCommand));
            // Identifizieren and i are aliases for the same IdentifizierenCommand method.
            Server.Commands.Register("Identifizieren", AccessFlag.None, new CommandEventHandler(IdentifizierenCommand.Identifizieren_OnCommand));
            Server.Commands.Register("i", AccessFlag.None, new CommandEventHandler(IdentifizierenCommand.Identifizieren_OnCommand));
            Server.Commands.Register("Stripme", AccessFlag.None, new CommandEventHandler(PlayerStripCommand.PlayerStrip_OnCommand));
            Server.Commands.Register("Zeit", AccessFlag.None, new CommandEventHandler(ZeitCommand.Zeit_OnCommand));
            Server.Commands.Register("Aktion", AccessFlag.None, new CommandEventHandler(Aktion.Aktion_OnCommand));
            Server.Commands.Register("Version", AccessFlag.None, new CommandEventHandler(Version.Version_OnCommand));
            Server.Commands.Register("Startpunkt", AccessFlag.None, new CommandEventHandler(DirectionArrowCommand.DirectionArrow_OnCommand));
            Server.Commands.Register("Charbogen", AccessFlag.None, new CommandEventHandler(CharSheet.CharSheet_OnCommand));
            Server.Commands.Register("TodInfo", AccessFlag.None, new CommandEventHandler(DeathPlayerGump.TodInfo_OnCommand));
            // H and Herstellung are aliases for Manufacture.Manufacture_OnCommand, while HStop
            // binds a separate method on the same class.
            Server.Commands.Register("H", AccessFlag.None, new CommandEventHandler(Manufacture.Manufacture_OnCommand));
            Server.Commands.Register("Herstellung", AccessFlag.None, new CommandEventHandler(Manufacture.Manufacture_OnCommand));
            Server.Commands.Register("HStop", AccessFlag.None, new CommandEventHandler(Manufacture.HStop_OnCommand));
            Server.Commands.Register("CharUpdate", AccessFlag.None, new CommandEventHandler(CharUpdateCommand.CharUpdate_OnCommand));
            Server.Commands.Register("Hunger", AccessFlag.None, new CommandEventHandler(HungerCommand.Hunger_OnCommand));

            // The two if statements compare one Config.ServerType value against different members.
            // At most one block runs per call, and a server of any other type gets neither set of
            // commands.
            if (Config.ServerType == ServerType.Bau)
            {
                // OnlineTime binds OnlineTime.ShowOT with None, while ResetOTs in the same
                // Bau-only block requires AccessibleForDEV.
                Server.Commands.Register("OnlineTime", AccessFlag.None, new CommandEventHandler(OnlineTime.ShowOT));
                Server.Commands.Register("ResetOTs", AccessFlag.AccessibleForDEV, new CommandEventHandler(ResetOTs.ResetOTs_OnCommand));
            }

            // These three commands exist only when ServerType is Test. On any other server type, a
            // name such as AccessLevel is never registered here.
            if (Config.ServerType == ServerType.Test)
            {
                // AccessLevel, Sprache and SpawnPunkt all pass AccessFlag.None and bind methods of
                // their own classes.
                Server.Commands.Register("AccessLevel", AccessFlag.None, new CommandEventHandler(AccessLevelCommand.AccessLevel_OnCommand));
                Server.Commands.Register("Sprache", AccessFlag.None, new CommandEventHandler(Sprache.Sprache_OnCommand));
                Server.Commands.Register("SpawnPunkt", AccessFlag.None, new CommandEventHandler(SpawnPunktCommand.SpawnPunkt_OnCommand));
            }

        }
    }
}
