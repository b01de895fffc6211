/*
 * Models a mobile's skills as a collection that is created lazily, saved and loaded, alongside a
 * static table of skill definitions whose attribute modifiers are loaded from the database.
 * SkillInfo.Table is the shared catalogue, and a skill's ID is both its position in that table and
 * its slot in each Skills array. Skills owns one array per mobile and creates Skill entries on
 * first access through its integer indexer. Skill keeps a byte base value and works out its
 * effective Value from the owning mobile's skill mods. Saving writes every slot in order, and
 * loading reads them back in the same order, keeping only non-zero bases.
 */
using System;
using System.Collections;
using Server.ME.Logging;
using Server.ME.Database;

namespace Server
{
    /// <summary>
    /// One skill of one mobile: a back reference to the owning Skills collection, its static
    /// definition and a stored base value from 0 to 255.
    /// </summary>
    [PropertyObject]
    public class Skill
    {
        #region ClassData
        /// <summary>
        /// The owning collection, through which Value reaches the mobile and its skill mods.
        /// </summary>
        private Skills m_Owner;
        /// <summary>
        /// Shared definition from SkillInfo.Table, giving the ID and name; it is null only for the
        /// entries that the Skills loader reads past the end of the table and discards.
        /// </summary>
        private SkillInfo m_Info;
        /// <summary>
        /// Stored base value, written and read as a single byte in format version 1.
        /// </summary>
        private byte m_Base;
        #endregion

        /// <summary>
        /// Yields text such as "[Taktik: 40]", built from the definition's name and the stored
        /// base.
        /// </summary>
        public override string ToString()
        {
            return String.Format("[{0}: {1}]", Name, Base);
        }

        #region constructor
        /// <summary>
        /// Reads one skill record whose layout depends on the leading version int.
        /// </summary>
        public Skill(Skills owner, SkillInfo info, GenericReader reader)
        {
            m_Owner = owner;
            m_Info = info;

            // Any version other than 0 or 1 reads nothing more and leaves m_Base at its default of
            // 0.
            int version = reader.ReadInt();

            switch (version)
            {
                // Version 0 records hold a ushort that is read only to move the reader past it,
                // and the base becomes 0; Skills.Serialize writes exactly this shape for empty
                // slots.
                case 0:
                    {
                        reader.ReadUShort();
                        m_Base = 0;
                        break;
                    }
                // Version 1 is the layout that Skill.Serialize writes: a single base byte.
                case 1:
                    {
                        m_Base = reader.ReadByte();
                        break;
                    }
            }
        }

        /// <summary>
        /// Used by the Skills indexer to create a missing skill with base 0.
        /// </summary>
        public Skill(Skills owner, SkillInfo info, int baseValue)
        {
            m_Owner = owner;
            m_Info = info;

            // The byte cast keeps only the low 8 bits in an unchecked context, so 300 is stored as
            // 44.
            m_Base = (byte)baseValue;
        }
        #endregion

        /// <summary>
        /// Writes the version 1 layout that the reader constructor expects.
        /// </summary>
        public void Serialize(GenericWriter writer)
        {
            writer.Write((int)1); // version

            // The record is exactly an int followed by one byte, so the reader must take the same
            // two values in the same order.
            writer.Write((byte)m_Base);
        }
        #region properties
        public Skills Owner
        {
            get { return m_Owner; }
        }

        /// <summary>
        /// Casts the ID to the enum, so SkillName values must equal the table positions for this
        /// property and the Skills indexer to agree.
        /// </summary>
        public SkillName SkillName
        {
            get { return (SkillName)m_Info.SkillID; }
        }

        public int SkillID
        {
            get { return m_Info.SkillID; }
        }

        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public string Name
        {
            get { return m_Info.Name; }
        }

        public SkillInfo Info
        {
            get { return m_Info; }
        }

        /// <summary>
        /// Writes the raw stored value; skill mods are not applied here but in Value.
        /// </summary>
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public byte Base
        {
            get { return  m_Base; }

            set
            {
                // Assignments go straight to the field with no range or mod handling.
                m_Base = (byte)value;
            }
        }

        /// <summary>
        /// Effective skill value: the base, replaced by any absolute mod and then shifted by the
        /// sum of relative mods aimed at this skill ID.
        /// </summary>
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public byte Value
        {
            get
            {
                // Calculation runs in signed 8-bit values so that relative mods can lower the
                // result as well as raise it.
                sbyte init = (sbyte)m_Base;

                // Called on every read, before the owner's SkillMods list is scanned.
                m_Owner.Owner.ValidateSkillMods();

                ArrayList mods = m_Owner.Owner.SkillMods;
                sbyte bonus = 0;

                // Every mod in the list is checked; mods aimed at other skill IDs are skipped.
                for (int i = 0; i < mods.Count; ++i)
                {
                    SkillMod mod = (SkillMod)mods[i];

                    if ((int)mod.Skill == m_Info.SkillID)
                    {
                        // Relative mods add up, while an absolute mod replaces the starting value,
                        // so with several absolute mods the last one in the list wins. Example:
                        // base 40 with mods +5 and −3 gives a bonus of 2; an absolute 60 in the
                        // list makes it 60.
                        if (mod.Relative)
                            bonus += (sbyte)mod.Value;
                        else
                            init = (sbyte)mod.Value;
                    }
                }

                // Relative bonuses are applied after the scan, so they stack on top of an absolute
                // value: base 40, absolute 60 and relative +2 result in 62.
                init += (sbyte)bonus;

                return (byte)Math.Max((byte)init, (byte)0);
            }
        }
        #endregion
    }

    /// <summary>
    /// Static definition of one skill: ID, display name, optional use callback and six attribute
    /// modifiers that are loaded from the database.
    /// </summary>
    public class SkillInfo
    {
        /// <summary>
        /// Equals this definition's index in Table; the indexers and UseSkill rely on that.
        /// </summary>
        private int m_SkillID;
        private string m_Name;
        /// <summary>
        /// Handler invoked by Skills.UseSkill; its result is added to DateTime.Now to set the next
        /// allowed use time.
        /// </summary>
        private SkillUseCallback m_Callback;
        /// <summary>
        /// The six modifiers start at 0 and keep that value unless the database lookup finds a row.
        /// </summary>
        private double m_KLMod = 0;
        private double m_KOMod = 0;
        private double m_KKMod = 0;
        private double m_FFMod = 0;
        private double m_GEMod = 0;
        private double m_INMod = 0;
        public double KLMod { get { return m_KLMod; } }
        public double KOMod { get { return m_KOMod; } }
        public double KKMod { get { return m_KKMod; } }
        public double INMod{ get{ return m_INMod; } }
        public double FFMod { get { return m_FFMod; } }
        public double GEMod { get { return m_GEMod; } }

        /// <summary>
        /// Runs one database query per definition, which for the static table means one query per
        /// table entry when the table is initialized.
        /// </summary>
        public SkillInfo(int skillID, string name, SkillUseCallback callback)
        {
            m_Name = name;
            m_SkillID = skillID;
            m_Callback = callback;

            // Reads the six modifier columns for this ID; the {0} placeholder is filled with
            // m_SkillID.
            object[][] result = Database.ExecuteQuery("SELECT kl_mod, ko_mod, kk_mod, in_mod, ff_mod, ge_mod " +
                                                          "FROM skills WHERE id={0} LIMIT 1", m_SkillID);

            // Columns are taken in query order, so result[0][3] is in_mod even though the fields
            // are declared in a different order.
            if (!Database.IsEmptyResult(result))
            {
                m_KLMod = (double) result[0][0];
                m_KOMod = (double) result[0][1];
                m_KKMod = (double) result[0][2];
                m_INMod = (double) result[0][3];
                m_FFMod = (double) result[0][4];
                m_GEMod = (double) result[0][5];
            }
            else
            {
                // When no row comes back, every modifier stays 0 and the definition remains
                // usable; the failure is only logged.
                m_FFMod = 0; //Fingerfertigkeit  FFMod
                m_GEMod = 0; //Geschicklichkeit  GEMod
                m_INMod = 0; //Intelligenz        INMod
                m_KKMod = 0; //Koerperkraft       KKMod
                m_KLMod = 0; //Klugheit           KLMod
                m_KOMod = 0; //Konstitution       KOMod

                // Logged as critical with the skill ID so the missing row can be found.
                ErrorLog.Log(LoggingService.core, ErrorLogType.Critical, "Fehler beim Abfragen der Skillmodifikatoren für Skill #" + m_SkillID.ToString());
            }
        }

        /// <summary>
        /// Has a public setter, so a handler can be attached to a table entry after construction;
        /// until then UseSkill refuses direct use of that skill.
        /// </summary>
        public SkillUseCallback Callback
        {
            get { return m_Callback; }
            set { m_Callback = value; }
        }

        public int SkillID
        {
            get { return m_SkillID; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        #region table
        /// <summary>
        /// Each entry's ID equals its index (0 to 49) and every callback is null; Skills arrays are
        /// sized from this table's length.
        /// </summary>
        private static SkillInfo[] m_Table = new SkillInfo[]
                                                 {
                                                     new SkillInfo(   0, "Kein", null),
                                                     new SkillInfo(   1, "Stangenwaffen", null),
                                                     new SkillInfo(   2, "Fernkampf", null),
                                                     new SkillInfo(   3, "Ruestungskunde", null),
                                                     new SkillInfo(   4, "Taktik", null),
                                                     new SkillInfo(   5, "Parieren", null),
                                                     new SkillInfo(   6, "Waffenkunde", null),
                                                     new SkillInfo(   7, "Klingenwaffen", null),
                                                     new SkillInfo(   8, "Schaftwaffen", null),
                                                     new SkillInfo(   9, "Giftkunde", null),
                                                     new SkillInfo(  10, "Lebensmittelkunde", null),
                                                     new SkillInfo(  11, "Pflanzen- und Kraeuterkunde", null),
                                                     new SkillInfo(  12, "Stoff- und Lederkunde", null),
                                                     new SkillInfo(  13, "Werkzeugkunde", null),
                                                     new SkillInfo(  14, "Identifizieren", null),
                                                     new SkillInfo(  15, "Anatomie", null),
                                                     new SkillInfo(  16, "Forstwirtschaft", null),
                                                     new SkillInfo(  17, "Spezialfertigkeit", null),
                                                     new SkillInfo(  18, "Spuren lesen", null),
                                                     new SkillInfo(  19, "Naturkunde", null),
                                                     new SkillInfo(  20, "Finden", null),
                                                     new SkillInfo(  21, "Ackerbau", null),
                                                     new SkillInfo(  22, "Orientierung", null),
                                                     new SkillInfo(  23, "Verstecken", null),
                                                     new SkillInfo(  24, "Tiere Hueten", null),
                                                     new SkillInfo(  25, "Fischen", null),
                                                     new SkillInfo(  26, "Schleichen", null),
                                                     new SkillInfo(  27, "Tiere Zaehmen", null),
                                                     new SkillInfo(  28, "Entschaerfen", null),
                                                     new SkillInfo(  29, "Bergbau", null),
                                                     new SkillInfo(  30, "Holzfaellen", null),
                                                     new SkillInfo(  31, "Schneidern", null),
                                                     new SkillInfo(  32, "Gravieren", null),
                                                     new SkillInfo(  33, "Feinwerken", null),
                                                     new SkillInfo(  34, "Kochen und Backen", null),
                                                     new SkillInfo(  35, "Holzbearbeitung", null),
                                                     new SkillInfo(  36, "Steinbearbeitung", null),
                                                     new SkillInfo(  37, "Schmieden", null),
                                                     new SkillInfo(  38, "Heilen", null),
                                                     new SkillInfo(  39, "Kunstfertigkeit", null),
                                                     new SkillInfo(  40, "Kartographie", null),
                                                     new SkillInfo(  41, "Taschendiebstahl", null),
                                                     new SkillInfo(  42, "Schloesser knacken", null),
                                                     new SkillInfo(  43, "TiereHeilen", null),
                                                     new SkillInfo(  44, "Durchsuchen", null),
                                                     new SkillInfo(  45, "Musizieren", null),
                                                     new SkillInfo(  46, "Schmecken", null),
                                                     new SkillInfo(  47, "Schreiben und Zeichnen", null),
                                                     new SkillInfo(  48, "Waffenlos", null),
                                                     new SkillInfo(  49, "Alchemie", null)
                                                 };
        #endregion

        /// <summary>
        /// Replacing the table affects only Skills instances that are created or loaded afterwards,
        /// because each instance sizes its array when it is constructed.
        /// </summary>
        public static SkillInfo[] Table { get { return m_Table; } set { m_Table = value; } }
    }

    /// <summary>
    /// A mobile's skill set, kept as a sparse array indexed by skill ID together with a running
    /// total of base values.
    /// </summary>
    [PropertyObject]
    public class Skills
    {
        #region ClassData
        /// <summary>
        /// The mobile whose SkillMods are consulted when a Skill computes its Value.
        /// </summary>
        private Mobile m_Owner;
        /// <summary>
        /// Slots stay null until they are accessed through the indexer or loaded with a non-zero
        /// base.
        /// </summary>
        private Skill[] m_Skills;
        /// <summary>
        /// Sum of base values, recomputed by Serialize and built up while loading; the public
        /// setter can override it in between.
        /// </summary>
        private int m_Total;
        #endregion

        #region properties
        /// <summary>
        /// Named accessors that each route through the SkillName indexer, so reading one creates
        /// that skill if it is missing.
        /// </summary>
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Ackerbau { get { return this[SkillName.Ackerbau]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Alchemie { get { return this[SkillName.Alchemie]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Anatomie { get { return this[SkillName.Anatomie]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Bergbau { get { return this[SkillName.Bergbau]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Durchsuchen { get { return this[SkillName.Durchsuchen]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Entschaerfen { get { return this[SkillName.Entschaerfen]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Feinwerken { get { return this[SkillName.Feinwerken]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Fernkampf { get { return this[SkillName.Fernkampf]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Finden { get { return this[SkillName.Finden]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Fischen { get { return this[SkillName.Fischen]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Forstwirtschaft { get { return this[SkillName.Forstwirtschaft]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Giftkunde { get { return this[SkillName.Giftkunde]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Gravieren { get { return this[SkillName.Gravieren]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Heilen { get { return this[SkillName.Heilen]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Holzbearbeitung { get { return this[SkillName.Holzbearbeitung]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Holzfaellen { get { return this[SkillName.Holzfaellen]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Identifizieren { get { return this[SkillName.Identifizieren]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Kartographie { get { return this[SkillName.Kartographie]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Klingenwaffen { get { return this[SkillName.Klingenwaffen]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill KochenBacken { get { return this[SkillName.KochenBacken]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Kunstfertigkeit { get { return this[SkillName.Kunstfertigkeit]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Lebensmittelkunde { get { return this[SkillName.Lebensmittelkunde]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Musizieren { get { return this[SkillName.Musizieren]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Naturkunde { get { return this[SkillName.Naturkunde]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Orientierung { get { return this[SkillName.Orientierung]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Parieren { get { return this[SkillName.Parieren]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill PflanzenKraeuterkunde { get { return this[SkillName.PflanzenKraeuterkunde]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Ruestungskunde { get { return this[SkillName.Ruestungskunde]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Schleichen { get { return this[SkillName.Schleichen]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Schloesserknacken { get { return this[SkillName.SchloesserKnacken]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Schmecken { get { return this[SkillName.Schmecken]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Schmieden { get { return this[SkillName.Schmieden]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Schneidern { get { return this[SkillName.Schneidern]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill SchreibenZeichnen { get { return this[SkillName.SchreibenZeichnen]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Spezialfertigkeit { get { return this[SkillName.Spezialfertigkeit]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Spurenlesen { get { return this[SkillName.SpurenLesen]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Steinbearbeitung { get { return this[SkillName.Steinbearbeitung]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Stangenwaffen { get { return this[SkillName.Stangenwaffen]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill StoffLederkunde { get { return this[SkillName.StoffLederkunde]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Schaftwaffen { get { return this[SkillName.Schaftwaffen]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Taktik { get { return this[SkillName.Taktik]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Taschendiebstahl { get { return this[SkillName.Taschendiebstahl]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill TiereHeilen { get { return this[SkillName.TiereHeilen]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill TiereHueten { get { return this[SkillName.TiereHueten]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill TiereZaehmen { get { return this[SkillName.TiereZaehmen]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Verstecken { get { return this[SkillName.Verstecken]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Waffenkunde { get { return this[SkillName.Waffenkunde]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Waffenlos { get { return this[SkillName.Waffenlos]; } set { } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)] public Skill Werkzeugkunde { get { return this[SkillName.Werkzeugkunde]; } set { } }

        public int Total
        {
            get { return m_Total; }
            set { m_Total = value; }
        }

        public Mobile Owner { get { return m_Owner; } }

        /// <summary>
        /// Number of slots, fixed from the table length when the collection is constructed or
        /// loaded.
        /// </summary>
        public int Length { get { return m_Skills.Length; } }

        /// <summary>
        /// Enum overload: it casts to int and depends on enum values equal to table indices.
        /// </summary>
        public Skill this[SkillName name]
        {
            get
            {
                return this[(int)name];
            }
        }

        /// <summary>
        /// Returns null for IDs outside the array and never for an ID inside it.
        /// </summary>
        public Skill this[int skillID]
        {
            get
            {
                // Bounds are checked against this instance's array, not against the current table.
                if (skillID < 0 || skillID >= m_Skills.Length)
                    return null;

                Skill skill = m_Skills[skillID];

                // Lazily creates a base-0 skill and stores it, so later reads return the same
                // instance and Serialize then writes it as a real record.
                if (skill == null)
                    m_Skills[skillID] = skill = new Skill(this, SkillInfo.Table[skillID], 0);

                return skill;
            }
        }
        #endregion

        /// <summary>
        /// Returns a fixed placeholder rather than listing the skills.
        /// </summary>
        public override string ToString()
        {
            return "...";
        }

        #region static methods
        public static bool UseSkill(Mobile from, SkillName name)
        {
            return UseSkill(from, (int)name);
        }

        /// <summary>
        /// Order of checks: region veto, mobile veto, ID range, callback present, cooldown elapsed;
        /// only a call that passes all of them returns true.
        /// </summary>
        public static bool UseSkill(Mobile from, int skillID)
        {
            // The region is asked first, so it sees every attempt, including IDs that are out of
            // range.
            if (!from.Region.OnSkillUse(from, skillID))
                return false;

            if (!from.AllowSkillUse((SkillName)skillID))
                return false;

            // An out-of-range ID that both vetoes allowed returns false with no message.
            if (skillID >= 0 && skillID < SkillInfo.Table.Length)
            {
                SkillInfo info = SkillInfo.Table[skillID];

                if (info.Callback != null)
                {
                    // Cooldown gate: use is allowed once the current time has reached
                    // NextSkillTime.
                    if (from.NextSkillTime <= DateTime.Now)
                    {
                        // Called before the callback runs, on every use that is accepted.
                        from.DisruptiveAction();

                        // The callback's return value is the cooldown length: a result of 10
                        // seconds blocks the next use until 10 seconds from now.
                        from.NextSkillTime = DateTime.Now + info.Callback(from);

                        return true;
                    }
                    else
                    {
                        // Use during the cooldown only sends a message and returns false, leaving
                        // NextSkillTime unchanged.
                        from.SendSkillMessage();
                    }
                }
                else
                {
                    from.SendLocalizedMessage(500014); // That skill cannot be used by direct command.
                }
            }

            return false;
        }
        #endregion

        #region constructor
        /// <summary>
        /// Creates an empty collection; every slot starts null and is filled on demand by the
        /// indexer.
        /// </summary>
        public Skills(Mobile owner)
        {
            m_Owner = owner;

            SkillInfo[] info = SkillInfo.Table;

            // The array length is taken from the table at this moment.
            m_Skills = new Skill[info.Length];

        }
        #endregion
        /// <summary>
        /// Writes version 0, the slot count, and then one record per slot in index order, so a
        /// record's position in the stream is its skill ID.
        /// </summary>
        public void Serialize(GenericWriter writer)
        {
            // Total is rebuilt here from the bases being written: slots with bases 30 and 45 give
            // 75.
            m_Total = 0;
            writer.Write((int)0); // version

            // Writes the count of slots, not of non-null skills, so the loader reads one record
            // for every slot.
            writer.Write((int)m_Skills.Length);

            for (int i = 0; i < m_Skills.Length; i++)
            {
                Skill skill = m_Skills[i];

                // An empty slot is written as a version 0 Skill record, an int 0 followed by a
                // ushort 0, which the Skill reader consumes and turns into base 0.
                if (skill == null)
                {
                    writer.Write((int)0);
                    writer.Write((ushort)0);
                }
                else
                {
                    // Lazily created base-0 skills are written as full version 1 records.
                    skill.Serialize(writer);

                    m_Total += skill.Base;
                }
            }
        }

        /// <summary>
        /// Loads the layout written by Serialize, sizing the array from the current table rather
        /// than from the saved count.
        /// </summary>
        public Skills(Mobile owner, GenericReader reader)
        {
            m_Owner = owner;

            // Versions other than 0 leave m_Skills null, which makes Length and the indexer fail
            // on later access.
            int version = reader.ReadInt();

            switch (version)
            {
                case 0:
                    {
                        SkillInfo[] info = SkillInfo.Table;

                        m_Skills = new Skill[info.Length];

                        // The saved count can differ from the current table length when the table
                        // has grown or shrunk since the data was saved.
                        int count = reader.ReadInt();

                        for (int i = 0; i < count; i++)
                        {
                            // Saved entries past the end of the current table are still read so
                            // that the reader stays aligned.
                            if (i < info.Length)
                            {
                                Skill skill = new Skill(this, info[i], reader);

                                // Zero-base entries, including the empty-slot records, are dropped
                                // and left for the indexer to recreate, so only non-zero bases
                                // count toward Total.
                                if (skill.Base != 0)
                                {
                                    m_Skills[i] = skill;
                                    m_Total += skill.Base;
                                }
                            }
                            else
                            {
                                // Reads and discards one surplus record; the null definition is
                                // never touched because the object is not kept.
                                new Skill(this, null, reader);
                            }
                        }

                        break;
                    }
            }
        }
    }
}
