/*
 * Models a recipe item keyed by InstructionID. Construction loads its name, text and required
 * identification skill from rezepte, and its per-profession minimum Stufen from herstellung.
 * Saving stores only the ID and an optional fake name, and loading reloads the rest from the
 * database. Whether a player can identify the item decides its click label and whether
 * double-click opens InstructionGump. Learning runs an asynchronous requirement query, checks
 * skills and stats in TryLearn_CB, records a success in chars_rezepte and deletes the item either
 * way. Copying checks the Gelehrter Stufe, consumes a material item and, after a delay, delivers a
 * new Instruction or a failure message.
 */
#region Namespaces
using System;
using System.Collections;
using Server.ME.Database;
using Server.Targeting;
using Server.Network;
using Server.Mobiles;
using Server.Items;
using Server.ME;
using Server.ME.Logging;
using Server.ME.Engines.Manufacture;
#endregion

namespace Server.ME.Items.Manufacture
{
    public class Instruction : Item, ICopyable
    {
        #region strings
        /// <summary>
        /// Label shown to players who cannot identify the instruction when no fake name is set.
        /// </summary>
        public const string UnknownString = "Anleitung";
        #endregion

        #region properties
        #region property implementations

        private ushort m_InstructionID;
        /// <summary>
        /// m_ProfessionIDs and m_MinimumProfessionsStufen are parallel lists: entry j of the second
        /// is the lowest Stufe at which profession j of the first is linked to this recipe.
        /// </summary>
        private ArrayList m_ProfessionIDs;
        private ArrayList m_MinimumProfessionsStufen;
        /// <summary>
        /// Lowest Stufe in m_MinimumProfessionsStufen. A value of 0 is treated by CanBeLearnedBy
        /// and TryLearn as a recipe open to every character.
        /// </summary>
        public ProfessionsStufe m_MinimumGelehrterStufe;
        private byte m_RequiredIdentificationSkill;
        /// <summary>
        /// Optional alternative name. Serialize stores it only when it is non-empty.
        /// </summary>
        private string m_NameFake;
        private string m_Text;

        [PropertyAccessFlag(AccessFlag.AccessibleForCounsi, AccessFlag.AccessibleForTechAdmin)]
        public ushort InstructionID
        {
            get { return m_InstructionID; }
        }

        public ArrayList ProfessionIDs
        {
            get { return m_ProfessionIDs; }
        }

        public ArrayList MinimumProfessionsStufen
        {
            get { return m_MinimumProfessionsStufen; }
        }

        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public ProfessionsStufe MinimumGelehrterStufe
        {
            get { return m_MinimumGelehrterStufe; }
        }

        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public byte RequiredIdentificationSkill
        {
            get { return m_RequiredIdentificationSkill; }
        }

        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public string NameFake
        {
            get { return m_NameFake; }
            set { m_NameFake = value; }
        }

        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public string Text
        {
            get { return m_Text; }
        }

        #endregion
        #endregion

        #region constructors
        /// <summary>
        /// Erstellt eine Instance aus den GumpData
        /// </summary>
        public Instruction(string[] strings, int[] ints, float[] floats)
            :this((ushort)ints[0])
        {
        }

        /// <summary>
        /// Erstellt eine Instance mit gegebener ManufactureID
        /// </summary>
        public Instruction(ushort _id)
            : base(3636)
        {
            // Both loads query by m_InstructionID, so it must be set before them.
            m_InstructionID = _id;
            UpdateProperties();
            UpdateProfessions();
            m_NameFake = null;
        }
        #endregion

        #region property methods
        private void UpdateProperties()
        {
            // LIMIT 0,1 takes at most the first matching row.
            string query = "SELECT text, id_skill, name FROM rezepte WHERE rezeptid={0} LIMIT 0,1";
            object[][] queryResult = Database.Database.ExecuteQuery(query, new object[] { m_InstructionID });
            if (!Database.Database.IsEmptyResult(queryResult))
            {
                // Values are unboxed with direct casts, so the columns must come back as exactly
                // string, byte and string, or the cast throws.
                m_Text = (string)queryResult[0][0];
                m_RequiredIdentificationSkill = (byte)queryResult[0][1];
                Name = (string)queryResult[0][2];
            }
            else
            {
                // With no row, the item stays usable with a placeholder name and text and a
                // required identification skill of 50.
                ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "Keine Daten für Rezept " + m_InstructionID);
                Name = "Fehler";
                m_RequiredIdentificationSkill = 50;
                m_Text = "Fehler bei Erzeugen der Anleitung. Bitte Bugbericht posten und Item erneut herstellen";
            }
        }

        private void UpdateProfessions()
        {
            m_ProfessionIDs = new ArrayList();
            m_MinimumProfessionsStufen = new ArrayList();
            // GROUP BY profession with MIN(stufe) yields one row per profession, holding the
            // lowest Stufe at which it is linked to this recipe.
            string query = "SELECT profession, MIN(stufe) FROM herstellung INNER JOIN herstellung_profession ON (herstellung.her_herstellungsid=herstellung_profession.herstellungsid) WHERE rezeptid={0} GROUP BY profession";
            object[][] queryResult = Database.Database.ExecuteQuery(query, new object[] { m_InstructionID });
            if (Database.Database.IsEmptyResult(queryResult))
            {
                ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "Keine Professionen bei RezeptID " + m_InstructionID);
                // With no rows, a single Keine entry at Großmeister keeps the parallel lists
                // non-empty.
                m_ProfessionIDs.Add(ProfessionID.Keine);
                m_MinimumProfessionsStufen.Add(ProfessionsStufe.Großmeister);
            }
            else
            {
                for (int i = 0; i < queryResult.Length; i++)
                {
                    m_ProfessionIDs.Add((ProfessionID)(ushort)queryResult[i][0]);
                    m_MinimumProfessionsStufen.Add((ProfessionsStufe)(byte)queryResult[i][1]);
                }
            }
            // Starts at Großmeister and keeps the smallest value seen. Example: Stufen 2 and 1
            // give 1. The empty-result case gives Großmeister.
            m_MinimumGelehrterStufe = ProfessionsStufe.Großmeister;
            for (int i = 0; i < m_MinimumProfessionsStufen.Count; i++)
            {
                ProfessionsStufe stufe = (ProfessionsStufe)m_MinimumProfessionsStufen[i];
                if (stufe < m_MinimumGelehrterStufe)
                    m_MinimumGelehrterStufe = stufe;
            }
        }
        #endregion

        #region reading of stuff
        public Instruction(Serial s)
            : base(s)
        {
        }

        public override void Deserialize(GenericReader reader)
        {
            base.Deserialize(reader);
            // An unknown version stops after the base data and leaves every field of this class at
            // its default.
            int version = reader.ReadInt();
            switch (version)
            {
                default:
                    return;
                // Version 0 stored the required skill directly and rebuilds only the profession
                // lists from the database.
                case 0:
                    m_InstructionID = reader.ReadUShort();
                    m_RequiredIdentificationSkill = reader.ReadByte();
                    if (reader.ReadBool())
                        m_NameFake = reader.ReadString();
                    UpdateProfessions();
                    break;
                // Version 1 stores only the ID and the fake name. Name, text, skill and
                // professions are reloaded, so changes to the recipe rows apply on the next load.
                case 1:
                    m_InstructionID = reader.ReadUShort();
                    if (reader.ReadBool())
                        m_NameFake = reader.ReadString();
                    this.UpdateProperties();
                    this.UpdateProfessions();
                    break;
            }
        }

        public override void Serialize(GenericWriter writer)
        {
            base.Serialize(writer);
            writer.Write((int)1);
            writer.Write(m_InstructionID);
            // Null and empty fake names are both written as absent and come back as null.
            writer.Write(m_NameFake != null && m_NameFake != String.Empty);
            if (m_NameFake != null && m_NameFake != String.Empty)
                writer.Write(m_NameFake);
        }
        #endregion

        public override void OnSingleClick(Mobile from)
        {
            PlayerMobile pm = from as PlayerMobile;
            #region Anleitung ist identifizierbar
            // When identified, the real name is shown, plus the fake name in brackets if one is
            // set. Otherwise the fake name stands in for the real one, or UnknownString is shown.
            if (CanBeIdentifiedBy(pm))
            {
                LabelTo(pm, string.Format("Anleitung: {0}", this.Name));
                if (m_NameFake != null)
                    LabelTo(pm, string.Format("[ {0} ]", m_NameFake));
                return;
            }
            #endregion
            #region Anleitung ist nicht identifizierbar
            else
            {
                if (m_NameFake != null)
                    LabelTo(pm, string.Format("Anleitung: {0}", m_NameFake));
                else
                    LabelTo(pm, UnknownString);
            }
            #endregion
        }

        public override void OnDoubleClick(Mobile from)
        {
            PlayerMobile pm = from as Server.Mobiles.PlayerMobile;
            // The gump is sent only to characters that can identify the instruction. Everyone else
            // gets a message.
            if (CanBeIdentifiedBy(pm))
            {
                pm.SendGump(new Gumps.InstructionGump(pm, this));
            }
            else
            {
                pm.SendMessage("Ihr wisst mit dieser Anleitung nichts anzufangen");
            }
        }

        #region methods
        /// <summary>
        /// Gibt zurück ob der übergebene Charakter die Anleitung lesen kann oder nicht
        /// </summary>
        public bool CanBeIdentifiedBy(PlayerMobile mob)
        {
            // Staff above Player can identify every instruction.
            if (mob.AccessLevel > AccessLevel.Player)
                return true;
            double rsk = m_RequiredIdentificationSkill;
            int hstufe = 0;
            int mstufe = 0;
            for (int i = 0; i < mob.Professions.Length; i++)
            {
                Profession prof = mob.Professions[i];
                if (prof == null || prof.ID == ProfessionID.Keine)
                    continue;
                for (int j = 0; j < m_ProfessionIDs.Count; j++)
                {
                    if ((ProfessionID)m_ProfessionIDs[j] == prof.ID)
                    {
                        int _mstufe = (int)((ProfessionsStufe)m_MinimumProfessionsStufen[j]);
                        int _hstufe = (int)prof.Stufe;
                        if (hstufe - _mstufe > mstufe - _hstufe)
                        {
                            hstufe = _mstufe;
                            mstufe = _hstufe;
                        }
                    }
                }
            }
            if (hstufe == 0 && mstufe == 0 && m_MinimumGelehrterStufe != 0)
            {
                for (int i = 0; i < mob.Professions.Length; i++)
                {
                    // Like the first loop, this one skips null entries in Professions.
                    if (mob.Professions[i] != null && mob.Professions[i].ID == ProfessionID.Gelehrter)
                    {
                        rsk += 0;
                        int _mstufe = (int)m_MinimumGelehrterStufe;
                        int _hstufe = (int)mob.Professions[i].Stufe;
                        if (_mstufe - hstufe > _hstufe - mstufe)
                        {
                            hstufe = _mstufe;
                            mstufe = _hstufe;
                        }
                    }
                }
            }
            rsk += 0;
            // The result is decided here, by comparing the Identifizieren skill value with
            // m_RequiredIdentificationSkill. Example: a requirement of 50 gives false for skill
            // 49.9 and true for 50.0.
            return mob.Skills[SkillName.Identifizieren].Value >= rsk;
        }

        /// <summary>
        /// Gibt zurück ob der übergebene Charakter das vorliegende Rezept lernen können soll oder nicht [ja, ich weiß, gehört von der Logik her nicht der Klasse an]
        /// </summary>
        public bool CanBeLearnedBy(PlayerMobile mob, bool checklearned)
        {
            // With checklearned set, a matching chars_rezepte row means the character already
            // knows the recipe, so it is refused before any profession check.
            if (checklearned)
            {
                string query = "SELECT rezeptid FROM chars_rezepte WHERE charid={0} AND rezeptid={1}";
                object[] queryargs = new object[] { mob.CharID, m_InstructionID };
                if (!Database.Database.IsEmptyResult(Database.Database.ExecuteQuery(query, queryargs)))
                    return false;
            }
            // A minimum of 0 makes the recipe learnable by any character.
            if (m_MinimumGelehrterStufe == 0)
                return true;
            // Otherwise, one of the character's professions must appear at some index j in
            // m_ProfessionIDs with a Stufe of at least m_MinimumProfessionsStufen[j]. Example: the
            // recipe lists profession A at 2. A character with A at 3 passes, and one with A at 1
            // fails.
            for (int i = 0; i < mob.Professions.Length; i++)
            {
                Profession prof = mob.Professions[i];
                if (prof == null || prof.ID == ProfessionID.Keine)
                    continue;
                for (int j = 0; j < m_ProfessionIDs.Count; j++)
                {
                    if (((ProfessionID)m_ProfessionIDs[j]) == prof.ID && ((int)prof.Stufe) >= ((int)((ProfessionsStufe)m_MinimumProfessionsStufen[j])))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Versucht die Anleitung zu lernen
        /// </summary>
        public void TryLearn(Server.Mobiles.PlayerMobile mob)
        {
            // Every attempt is logged before any check runs.
            CharLog.Log(LoggingService.server, CharLogType.AnleitungLernenVersuch, mob, InstructionID.ToString());

            if (m_MinimumGelehrterStufe == 0)// Instruction witout an aim
            {
                //do a normal learn and skillcheck
                Database.Database.BeginExecuteQuery(this.TryLearn_CB, mob, "SELECT skill_1, skill_1_hoehe, skill_1_gewichtung, skill_2, skill_2_hoehe, skill_2_gewichtung, skill_3, skill_3_hoehe, skill_3_gewichtung, stat_1, stat_1_hoehe, stat_1_gewichtung, stat_2, stat_2_hoehe, stat_2_gewichtung, profession FROM herstellung INNER JOIN herstellung_profession ON (herstellung.her_herstellungsid=herstellung_profession.herstellungsid) WHERE rezeptid={0} AND stufe=0 ORDER BY skill_1_hoehe ASC LIMIT 0,1", new object[] { m_InstructionID });

                // The callback receives the mob as AsyncState. Returning here skips the
                // profession-specific query below.
                return;
            }
            // Among the first, second and third professions the recipe lists, picks the one with
            // the highest Stufe above Anfaenger. On a tie the earlier one is kept. Example: first
            // at 2 and third at 3, both listed, gives index 2.
            ProfessionsStufe stufe = ProfessionsStufe.Anfaenger;
            int index = -1;
            if (mob.FirstProfession.Stufe > stufe && m_ProfessionIDs.Contains(mob.FirstProfession.ID))
            {
                index = 0;
                stufe = mob.FirstProfession.Stufe;
            }
            if (mob.SecondProfession.Stufe > stufe && m_ProfessionIDs.Contains(mob.SecondProfession.ID))
            {
                index = 1;
                stufe = mob.SecondProfession.Stufe;
            }
            if (mob.ThirdProfession.Stufe > stufe && m_ProfessionIDs.Contains(mob.ThirdProfession.ID))
            {
                index = 2;
                stufe = mob.ThirdProfession.Stufe;
            }
            // Columns 0–8 are three skill triples and 9–14 are two stat triples, the layout
            // GetSkillCheckInfoFrom and GetStatCheckInfoFrom read. ORDER BY skill_1_hoehe picks
            // the row with the lowest first skill height. The index 0, 1 or 2 reads
            // mob.Professions, so First, Second and ThirdProfession must sit at those positions.
            Database.Database.BeginExecuteQuery(this.TryLearn_CB, mob, "SELECT skill_1, skill_1_hoehe, skill_1_gewichtung, skill_2, skill_2_hoehe, skill_2_gewichtung, skill_3, skill_3_hoehe, skill_3_gewichtung, stat_1, stat_1_hoehe, stat_1_gewichtung, stat_2, stat_2_hoehe, stat_2_gewichtung, profession FROM herstellung INNER JOIN herstellung_profession ON (herstellung.her_herstellungsid=herstellung_profession.herstellungsid) WHERE rezeptid={0} AND profession={1} ORDER BY skill_1_hoehe ASC LIMIT 0,1", new object[] { m_InstructionID, (ushort)mob.Professions[index].ID });
        }

        public void TryLearn_CB(IAsyncResult ares)
        {
            object[][] o;
            // A completed operation already carries its rows on the AsyncThread. Otherwise
            // EndExecuteQuery is called to obtain them.
            if (ares.IsCompleted)
                o = ((AsyncThread)ares).AsyncResult as object[][];
            else
                o = Database.Database.EndExecuteQuery(ares);
            PlayerMobile mob = ((PlayerMobile)ares.AsyncState);
            // An empty result is reported and logged, but the item stays in place for another try.
            if (Database.Database.IsEmptyResult(o))
            {
                mob.SendMessage("Das Lernen der Anleitung ist wegen einem technischen Problem fehlgeschlagen. Bitte Bugreport einsenden");
                ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "Leeres DB-Resultat beim Lernen einer Anleitung mit ID " + m_InstructionID);
                CharLog.Log(LoggingService.server, CharLogType.AnleitungLernenMisserfolg, mob, InstructionID.ToString());
            }
            else
            {
                double rs = 0;
                // Only the first row's requirements are checked.
                bool success = RequirementChecks.CheckSuccess(mob, GetSkillCheckInfoFrom(o[0]), GetStatCheckInfoFrom(o[0]), ref rs, VirtualTool.Instance);
                if (success)
                {
                    // Recording the recipe in chars_rezepte is what makes CanBeLearnedBy(mob,
                    // true) refuse it from now on.
                    Database.Database.ExecuteNonQuery("INSERT INTO chars_rezepte(charid, rezeptid) VALUES({0}, {1})", new object[] { mob.CharID, m_InstructionID });
                    mob.SendMessage("Ihr habt die Anleitung erfolgreich gelernt");
                    CharLog.Log(LoggingService.server, CharLogType.AnleitungLernenErfolg, mob, InstructionID.ToString());
                }
                else
                {
                    mob.SendMessage("Ihr habt es nicht geschafft, die Anleitung zu verinnerlichen");
                    CharLog.Log(LoggingService.server, CharLogType.AnleitungLernenMisserfolg, mob, InstructionID.ToString());
                }
                // The instruction is used up on both success and failure, and its gump is closed.
                this.Delete();
                mob.CloseGump(typeof(Server.ME.Gumps.InstructionGump));
            }
        }

        public static SkillCheckInfo[] GetSkillCheckInfoFrom(object[] data)
        {
            ArrayList list = new ArrayList();
            int baseIndex = 0;
            // Each of the three triples (skill id, height, weight in percent) is used only if all
            // three values are present and not DBNull, and each value must be a boxed byte.
            // Example: 3, 40, 75 becomes SkillCheckInfo(3, 40, 0.75).
            for (int iSkillReq = 0; iSkillReq < 3; iSkillReq++)
            {
                if (data[baseIndex + iSkillReq * 3] != null
                        && !(data[baseIndex + iSkillReq * 3] is DBNull)
                        && data[baseIndex + 1 + iSkillReq * 3] != null
                        && !(data[baseIndex + 1 + iSkillReq * 3] is DBNull)
                        && data[baseIndex + 2 + iSkillReq * 3] != null
                        && !(data[baseIndex + 2 + iSkillReq * 3] is DBNull))
                {
                    SkillCheckInfo crit = new SkillCheckInfo(
                            (byte)data[baseIndex + iSkillReq * 3],
                        (int)((byte)data[baseIndex + 1 + iSkillReq * 3] * 1.0),
                      ((byte)data[baseIndex + 2 + iSkillReq * 3]) / 100.0);
                    list.Add(crit);
                }
            }

            return (SkillCheckInfo[])list.ToArray(typeof(SkillCheckInfo));
        }

        public static StatCheckInfo[] GetStatCheckInfoFrom(object[] data)
        {
            ArrayList list = new ArrayList();
            // Stat triples start at column 9, after the three skill triples. The stat id is mapped
            // through GetStatTypeFromDBID, and the weight is divided by 100, as for skills.
            int baseIndex = 9;
            for (int iStatType = 0; iStatType < 2; iStatType++)
            {
                if (data[baseIndex + iStatType * 3] != null
                    && !(data[baseIndex + iStatType * 3] is DBNull)
                    && data[baseIndex + 1 + iStatType * 3] != null
                    && !(data[baseIndex + 1 + iStatType * 3] is DBNull)
                    && data[baseIndex + 2 + iStatType * 3] != null
                    && !(data[baseIndex + 2 + iStatType * 3] is DBNull))
                {
                    StatType st = Utility.GetStatTypeFromDBID((byte)data[baseIndex + iStatType * 3]);
                    byte hoehe = (byte)data[baseIndex + 1 + iStatType * 3];
                    double gew = ((byte)data[baseIndex + 2 + iStatType * 3]) / 100.0;
                    hoehe = (byte)(hoehe * 1.0);
                    StatCheckInfo crit = new StatCheckInfo(st, hoehe, gew);
                    list.Add(crit);
                }
            }

            return (StatCheckInfo[])list.ToArray(typeof(StatCheckInfo));
        }
        /// <summary>
        /// Versucht die Anleitung zu kopieren
        /// </summary>
        /// <param name="mob"></param>
        public void TryCopy(PlayerMobile mob)
        {
            // Passes false for checklearned, so already knowing the recipe does not count against
            // the copier.
            TryCopy(this.m_InstructionID, mob, this.m_MinimumGelehrterStufe, this.CanBeLearnedBy(mob, false));
        }

        public static void TryCopy(ushort instructionid, Server.Mobiles.PlayerMobile mob, bool canbelearned)
        {
            // MIN(stufe) across all professions linked to the recipe becomes the minimum Gelehrter
            // Stufe for copying. Without a result, Geselle is used and the miss is logged.
            string query = "SELECT MIN(stufe) FROM herstellung INNER JOIN herstellung_profession ON (her_herstellungsid=herstellungsid) WHERE rezeptid={0}";
            object[][] result = Database.Database.ExecuteQuery(query, new object[] { instructionid });
            if (!Database.Database.IsEmptyResult(result))
                Server.ME.Items.Manufacture.Instruction.TryCopy(instructionid, mob, (ProfessionsStufe)(int)(byte)result[0][0], canbelearned);
            else
            {
                Server.ME.Items.Manufacture.Instruction.TryCopy(instructionid, mob, ProfessionsStufe.Geselle, canbelearned);
                ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "Keine Min-Stufe in Instruction.TryCopy");
            }
        }

        public static void TryCopy(ushort instructionid, Server.Mobiles.PlayerMobile mob, ProfessionsStufe minstufe, bool canbelearned)
        {
            // The first Gelehrter profession found gives the copier's Stufe. A character without
            // one counts as Anfaenger.
            ProfessionsStufe stufe = ProfessionsStufe.Anfaenger;
            for (int i = 0; i < mob.Professions.Length; i++)
            {
                if (mob.Professions[i] != null && mob.Professions[i].ID == ProfessionID.Gelehrter)
                {
                    stufe = mob.Professions[i].Stufe;
                    break;
                }
            }
            // A refusal returns before anything is consumed.
            if (stufe < minstufe)
            {
                mob.SendMessage("Ihr seid nicht in der Lage, diese Anleitung zu kopieren");
                return;
            }
            //consume primary copy item
            Item primaryCopyItem = mob.Backpack.FindItemByManufactureID(65015);
            primaryCopyItem.Consume();

            double rs = 0;
            bool success;
            // Learnable and non-learnable recipes use separate requirement sets, each built from
            // Lehren and the KL and IN stats.
            if (canbelearned)
            {
                success = RequirementChecks.CheckSuccess(mob, new SkillCheckInfo[] { new SkillCheckInfo((int)SkillName.Lehren, (int)(0.0 * (int)minstufe * 1.0 * 1.0), 100) }, new StatCheckInfo[] { new StatCheckInfo(StatType.KL, (int)(0.0 * (int)minstufe * 1.0 * 1.0), 50), new StatCheckInfo(StatType.IN, (int)(0.0 * (int)minstufe * 1.0 * 1.0), 50) }, ref rs, VirtualTool.Instance);
            }
            else
            {
                success = RequirementChecks.CheckSuccess(mob, new SkillCheckInfo[] { new SkillCheckInfo((int)SkillName.Lehren, (int)(0.0 * (int)minstufe * 1.0), 100) }, new StatCheckInfo[] { new StatCheckInfo(StatType.KL, (int)(0.0 * (int)minstufe * 1.0), 50), new StatCheckInfo(StatType.IN, (int)(0.0 * (int)minstufe * 1.0), 50) }, ref rs, VirtualTool.Instance);
            }

            // The new Instruction is built now, so its database loads happen immediately. DropItem
            // delivers it, or the failure message, after Config.InstructionCopyTime.
            if (success)
                Timer.DelayCall(Config.InstructionCopyTime, new TimerStateCallback(Instruction.DropItem), new object[] { mob, new Server.ME.Items.Manufacture.Instruction(instructionid) });
            else
                Timer.DelayCall(Config.InstructionCopyTime, new TimerStateCallback(Instruction.DropItem), new object[] { mob, null });
            // This message is sent right away, before the delayed outcome arrives.
            mob.SendMessage("Ihr beginnt mit dem Schreiben der Anleitung...");
        }

        /// <summary>
        /// Legt das gegebene Item im Rucksack ab
        /// </summary>
        private static void DropItem(object ostate)
        {
            // The state is the two-element array built in TryCopy: the mob, then the new
            // Instruction or null.
            object[] args = ostate as object[];
            PlayerMobile mob = args[0] as PlayerMobile;
            Instruction instr = args[1] as Instruction;
            if (instr != null)
            {
                // A null second element is the failure case, which only sends a message.
                mob.SendMessage(33, "Ihr habt die Anleitung erfolgreich kopiert");
                mob.AddToBackpack(instr);
            }
            else
                mob.SendMessage(33, "Ihr seid am Kopieren der Anleitung gescheitert");
        }
        #endregion
    }
}
