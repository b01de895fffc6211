/*
 * Tracks one player's experience points: a lifetime total, a level, daily and weekly counters per
 * source with matching reached flags, and a rolling role-play factor. TryAddXP is the entry point.
 * CheckLimits refuses the amount or trims it against the shared static caps, the counters for that
 * source are raised, and TryLevelGain tells the player once the total crosses the next threshold
 * from Config.Levelgrenzen. The level itself is only assigned by the constructor, the Level
 * setter, Deserialize and DBSync; this class never raises it. ResetDailyLimits and
 * ResetWeeklyLimits clear counters and flags, and Serialize and Deserialize keep the state in a
 * versioned layout.
 */
using System;
using Server;
using Server.Mobiles;
using Server.ME.Logging;

namespace Server.ME.Engines.XP
{
    public class XPHandler
    {
        /// <summary>
        /// Caps shared by every handler, one per source and period. Initialize sets all eight to
        /// zero. Because they are static, any later assignment changes the caps for all players at
        /// once.
        /// </summary>
        public static uint TagEngineLimit;
        public static uint TagRollenspielLimit;
        public static uint TagZeitLimit;
        public static uint TagBewegungLimit;

        public static uint WocheEngineLimit;
        public static uint WocheRollenspielLimit;
        public static uint WocheZeitLimit;
        public static uint WocheBewegungLimit;


        private PlayerMobile m_Owner;
        /// <summary>
        /// Daily counters per source. Each accepted gain raises them together with the weekly ones.
        /// ResetDailyLimits sets them to zero, and so does DBSync when the database disagrees with
        /// memory.
        /// </summary>
        private uint m_TagEngineXP;
        private uint m_TagRollenspielXP;
        private uint m_TagZeitXP;
        private uint m_TagBewegungXP;
        /// <summary>
        /// Daily sum of the four capped sources; Spezial gains are not added to it.
        /// </summary>
        private uint m_TagGesamtXP;
        private uint m_WocheEngineXP;
        private uint m_WocheRollenspielXP;
        private uint m_WocheZeitXP;
        private uint m_WocheBewegungXP;
        private uint m_WocheGesamtXP;
        /// <summary>
        /// Reached flags. Once a source flag is set, CheckLimits refuses further gains of that
        /// source; once a Gesamt flag is set, it refuses gains of every source. This lasts until
        /// the matching reset clears them.
        /// </summary>
        private bool m_TagEngineErreicht;
        private bool m_TagRollenspielErreicht;
        private bool m_TagZeitErreicht;
        private bool m_TagBewegungErreicht;
        private bool m_TagGesamtErreicht;
        private bool m_WocheEngineErreicht;
        private bool m_WocheRollenspielErreicht;
        private bool m_WocheZeitErreicht;
        private bool m_WocheBewegungErreicht;
        private bool m_WocheGesamtErreicht;
        /// <summary>
        /// Keeps the level-gain log to one entry; unlike the message flag it is saved.
        /// </summary>
        private bool m_LevelGainLogged;
        /// <summary>
        /// Limits the level-gain chat message to one per login; it is not saved and OnOwnerLogin
        /// clears it.
        /// </summary>
        private bool m_LevelGainMessageSent;

        private uint m_GesamtXP;
        private byte m_Level;
        /// <summary>
        /// Sliding window of the last 14 role-play ratios; AktuellerRPFaktor holds their mean.
        /// </summary>
        private float[] m_RPFaktoren;
        private float m_AktuellerRPFaktor;

        public PlayerMobile Owner { get { return m_Owner; } }
        public bool LevelGainMessageSent { get { return m_LevelGainMessageSent; } set { m_LevelGainMessageSent = value; } }
        /// <summary>
        /// Setting the total directly skips the caps, the level-gain check and the client update
        /// that TryAddXP performs.
        /// </summary>
        public uint GesamtXP
        {
            get
            {
                return m_GesamtXP;
            }
            set
            {
                m_GesamtXP = value;
            }
        }
        public byte Level
        {
            get
            {
                return m_Level;
            }
            set
            {
                m_Level = value;
            }
        }
        public float[] RPFaktoren
        {
            get { return m_RPFaktoren; }
        }
        public float AktuellerRPFaktor
        {
            get { return m_AktuellerRPFaktor; }
        }

        /// <summary>
        /// Clears the message flag so the next level-gain check that passes tells the player again
        /// in this session.
        /// </summary>
        public void OnOwnerLogin()
        {
            m_LevelGainMessageSent = false;
        }

        public static void Initialize()
        {
            TagEngineLimit = 0;
            TagRollenspielLimit = 0;
            TagZeitLimit = 0;
            TagBewegungLimit = 0;
            WocheEngineLimit = 0;
            WocheRollenspielLimit = 0;
            WocheZeitLimit = 0;
            WocheBewegungLimit = 0;
        }

        public XPHandler(PlayerMobile _mob)
        {
            m_Owner = _mob;

            m_TagBewegungXP = 0;
            m_TagEngineXP = 0;
            m_TagRollenspielXP = 0;
            m_TagZeitXP = 0;
            m_TagGesamtXP = 0;

            m_WocheBewegungXP = 0;
            m_WocheEngineXP = 0;
            m_WocheRollenspielXP = 0;
            m_WocheZeitXP = 0;
            m_WocheGesamtXP = 0;

            // The 14 slots all start at 1f, so the averaged factor starts at 1. Deserialize uses
            // this same length to know how many floats to read.
            m_RPFaktoren = new float[14];
            for (int i = 0; i < m_RPFaktoren.Length; i++)
                m_RPFaktoren[i] = 1f;

            m_AktuellerRPFaktor = 1f;

            this.m_GesamtXP = 0;
            this.m_Level = 1;

            m_TagEngineErreicht = false;
            m_TagRollenspielErreicht = false;
            m_TagZeitErreicht = false;
            m_TagBewegungErreicht = false;
            m_TagGesamtErreicht = false;

            m_WocheEngineErreicht = false;
            m_WocheRollenspielErreicht = false;
            m_WocheZeitErreicht = false;
            m_WocheBewegungErreicht = false;
            m_WocheGesamtErreicht = false;
        }

        /// <summary>
        /// Writes version 2. The fields go out in exactly the order Deserialize reads them, with
        /// the version 1 and version 2 fields added after the version 0 block. A new field has to
        /// go at the end under a higher version number. The daily reached flags per source and the
        /// message flag are not written.
        /// </summary>
        public void Serialize(GenericWriter writer)
        {
            // Current version.
            writer.Write((int)2);

            // version 0
            writer.Write((Mobile)m_Owner);

            writer.Write((uint)m_TagBewegungXP);
            writer.Write((uint)m_TagEngineXP);
            writer.Write((uint)m_TagRollenspielXP);
            writer.Write((uint)m_TagZeitXP);

            writer.Write((uint)m_WocheBewegungXP);
            writer.Write((uint)m_WocheEngineXP);
            writer.Write((uint)m_WocheRollenspielXP);
            writer.Write((uint)m_WocheZeitXP);

            writer.Write((byte)m_Level);
            writer.Write((uint)m_GesamtXP);

            // Writes as many floats as the array holds, and the reader reads back the
            // constructor's 14. The length cannot change without a version bump.
            for (int i = 0; i < m_RPFaktoren.Length; i++)
                writer.Write((float)m_RPFaktoren[i]);

            writer.Write((float)m_AktuellerRPFaktor);

            // version 1
            writer.Write((bool)m_WocheBewegungErreicht);
            writer.Write((bool)m_WocheEngineErreicht);
            writer.Write((bool)m_WocheRollenspielErreicht);
            writer.Write((bool)m_WocheZeitErreicht);

            writer.Write((bool)m_LevelGainLogged);

            writer.Write((bool)m_TagGesamtErreicht);
            writer.Write((bool)m_WocheGesamtErreicht);

            writer.Write((uint)m_TagGesamtXP);
            writer.Write((uint)m_WocheGesamtXP);
        }

        /// <summary>
        /// Builds the handler through the constructor, so any field an older version did not write
        /// keeps its constructor default. For example, a version 0 save loads with every reached
        /// flag false and zero daily and weekly totals. The stored mobile is cast with as, so the
        /// owner is null if it is not a PlayerMobile.
        /// </summary>
        public static XPHandler Deserialize(GenericReader reader)
        {
            // Version
            int version = reader.ReadInt();

            // version 0
            XPHandler o = new XPHandler(reader.ReadMobile() as PlayerMobile);

            o.m_TagBewegungXP = reader.ReadUInt();
            o.m_TagEngineXP = reader.ReadUInt();
            o.m_TagRollenspielXP = reader.ReadUInt();
            o.m_TagZeitXP = reader.ReadUInt();

            o.m_WocheBewegungXP = reader.ReadUInt();
            o.m_WocheEngineXP = reader.ReadUInt();
            o.m_WocheRollenspielXP = reader.ReadUInt();
            o.m_WocheZeitXP = reader.ReadUInt();

            o.m_Level = reader.ReadByte();
            o.m_GesamtXP = reader.ReadUInt();

            for (int i = 0; i < o.m_RPFaktoren.Length; i++)
                o.m_RPFaktoren[i] = reader.ReadFloat();

            o.m_AktuellerRPFaktor = reader.ReadFloat();

            if (version >= 1)
            {
                o.m_WocheBewegungErreicht = reader.ReadBool();
                o.m_WocheEngineErreicht = reader.ReadBool();
                o.m_WocheRollenspielErreicht = reader.ReadBool();
                o.m_WocheZeitErreicht = reader.ReadBool();

                o.m_LevelGainLogged = reader.ReadBool();

                // Daily flags per source are not stored, so they are cleared on load. The daily
                // counters are still restored, and CheckLimits sets a flag again on the next gain
                // that reaches its cap.
                o.m_TagBewegungErreicht = false;
                o.m_TagEngineErreicht = false;
                o.m_TagRollenspielErreicht = false;
                o.m_TagZeitErreicht = false;

                o.m_LevelGainMessageSent = false;
            }

            if (version >= 2)
            {
                o.m_TagGesamtErreicht = reader.ReadBool();
                o.m_WocheGesamtErreicht = reader.ReadBool();

                o.m_TagGesamtXP = reader.ReadUInt();
                o.m_WocheGesamtXP = reader.ReadUInt();
            }

            return o;
        }

        /// <summary>
        /// Adds value XP of the given source after CheckLimits has approved it and possibly trimmed
        /// it. A capped source raises its own daily and weekly counter plus the daily, weekly and
        /// lifetime totals; Spezial only raises the lifetime total. A refused call changes nothing.
        /// An accepted call always runs the level-gain check, even when trimming left zero XP.
        /// </summary>
        public void TryAddXP(uint value, XPType type)
        {
            // The old total is used to detect a real change and is passed as the previous value to
            // the database hook.
            uint l = m_GesamtXP;

            if (CheckLimits(ref value, type))
            {
                switch (type)
                {
                    case XPType.Bewegung:
                        {
                            m_TagBewegungXP = m_TagBewegungXP + value;
                            m_WocheBewegungXP = m_WocheBewegungXP + value;
                            m_TagGesamtXP += value;
                            m_WocheGesamtXP += value;
                            m_GesamtXP += value;
                            break;
                        }
                    case XPType.Engine:
                        {
                            m_TagEngineXP = m_TagEngineXP + value;
                            m_WocheEngineXP = m_WocheEngineXP + value;
                            m_TagGesamtXP += value;
                            m_WocheGesamtXP += value;
                            m_GesamtXP += value;
                            break;
                        }
                    case XPType.Spezial:
                        {
                            m_GesamtXP += value;
                            break;
                        }
                    case XPType.Rollenspiel:
                        {
                            m_TagRollenspielXP = m_TagRollenspielXP + value;
                            m_WocheRollenspielXP = m_WocheRollenspielXP + value;
                            m_TagGesamtXP += value;
                            m_WocheGesamtXP += value;
                            m_GesamtXP += value;
                            break;
                        }
                    case XPType.Zeit:
                        {
                            m_TagZeitXP = m_TagZeitXP + value;
                            m_WocheZeitXP = m_WocheZeitXP + value;
                            m_TagGesamtXP += value;
                            m_WocheGesamtXP += value;
                            m_GesamtXP += value;
                            break;
                        }
                }

                TryLevelGain();

                if (l != m_GesamtXP)
                {
                    // The client update goes out only when the total actually moved, so a gain
                    // trimmed to zero sends nothing. The database write below happens at random,
                    // so the stored value can lag behind the in-memory total.
                    m_Owner.Delta(MobileDelta.XPUpdate);

                    //nur jede 5. mal oder so schreiben
                    if (Utility.Random(5) == 2)
                        m_Owner.OnDatabaseAttributeChanged("xp", l, m_GesamtXP);
                }
            }
        }

        /// <summary>
        /// Decides whether a gain may happen, and trims value through the ref parameter to the room
        /// left under each cap. It refuses when the owner or their region disallows XP, when either
        /// total flag is set, when the source's own daily or weekly flag is set, or when the type
        /// is unknown. Spezial returns after the total checks and skips the caps per source.
        /// Reaching a cap still admits the trimmed amount, but sets the flag that refuses the next
        /// call.
        /// </summary>
        private bool CheckLimits(ref uint value, XPType type)
        {
            if (!m_Owner.AllowXPGain || !m_Owner.Region.AllowXPGain)
                return false;

            if (m_TagGesamtErreicht || m_WocheGesamtErreicht)
                return false;

            if (m_TagGesamtXP + value >= 0u)
            {
                m_TagGesamtErreicht = true;

                CharLog.Log(LoggingService.server, CharLogType.xp_tageslimit, m_Owner);
                value = (uint)Math.Min(value, 0u - m_TagGesamtXP);
            }

            if (m_WocheGesamtXP + value >= 0u)
            {
                m_WocheGesamtErreicht = true;

                CharLog.Log(LoggingService.server, CharLogType.xp_wochenlimit, m_Owner);
                value = (uint)Math.Min(value, 0u - m_WocheGesamtXP);
            }

            switch (type)
            {
                case XPType.Bewegung:
                    {
                        if (m_TagBewegungErreicht || m_WocheBewegungErreicht)
                            return false;

                        // The weekly cap is checked before the daily one, so the daily check sees
                        // the already trimmed value. Example: WocheBewegungLimit 100,
                        // m_WocheBewegungXP 90 and value 20 give 110 >= 100, so the flag is set,
                        // the log entry is written and value becomes min(20, 10) = 10. Landing
                        // exactly on the cap also sets the flag.
                        if (m_WocheBewegungXP + value >= WocheBewegungLimit)
                        {
                            m_WocheBewegungErreicht = true;

                            CharLog.Log(LoggingService.server, CharLogType.xp_wochenlimit_reisen, m_Owner);
                            value = (uint)Math.Min(value, WocheBewegungLimit - m_WocheBewegungXP);
                        }

                        // Works on the value already trimmed by the weekly check, so the final
                        // amount is the smaller of the two remaining rooms.
                        if (m_TagBewegungXP + value >= TagBewegungLimit)
                        {
                            m_TagBewegungErreicht = true;

                            CharLog.Log(LoggingService.server, CharLogType.xp_tageslimit_reisen, m_Owner);
                            value = (uint)Math.Min(value, TagBewegungLimit - m_TagBewegungXP);
                        }

                        break;
                    }
                case XPType.Engine:
                    {
                        if (m_TagEngineErreicht || m_WocheEngineErreicht)
                            return false;

                        // Uses the same week-then-day trimming as Bewegung, against the Engine
                        // limits.
                        if (m_WocheEngineXP + value >= WocheEngineLimit)
                        {
                            m_WocheEngineErreicht = true;

                            CharLog.Log(LoggingService.server, CharLogType.xp_wochenlimit_engine, m_Owner);
                            value = (uint)Math.Min(value, WocheEngineLimit - m_WocheEngineXP);
                        }

                        if (m_TagEngineXP + value >= TagEngineLimit)
                        {
                            m_TagEngineErreicht = true;

                            CharLog.Log(LoggingService.server, CharLogType.xp_tageslimit_engine, m_Owner);
                            value = (uint)Math.Min(value, TagEngineLimit - m_TagEngineXP);
                        }

                        break;
                    }
                case XPType.Spezial:
                    {
                        // Spezial is bound only by the permission checks and the total caps above.
                        return true;
                    }
                case XPType.Rollenspiel:
                    {
                        if (m_TagRollenspielErreicht || m_WocheRollenspielErreicht)
                            return false;

                        // Uses the same week-then-day trimming, against the Rollenspiel limits.
                        if (m_WocheRollenspielXP + value >= WocheRollenspielLimit)
                        {
                            m_WocheRollenspielErreicht = true;

                            CharLog.Log(LoggingService.server, CharLogType.xp_wochenlimit_rollenspiel, m_Owner);
                            value = (uint)Math.Min(value, WocheRollenspielLimit - m_WocheRollenspielXP);
                        }

                        if (m_TagRollenspielXP + value >= TagRollenspielLimit)
                        {
                            m_TagRollenspielErreicht = true;

                            CharLog.Log(LoggingService.server, CharLogType.xp_tageslimit_rollenspiel, m_Owner);
                            value = (uint)Math.Min(value, TagRollenspielLimit - m_TagRollenspielXP);
                        }

                        break;
                    }
                case XPType.Zeit:
                    {
                        if (m_TagZeitErreicht || m_WocheZeitErreicht)
                            return false;

                        // Uses the same week-then-day trimming, against the Zeit limits.
                        if (m_WocheZeitXP + value >= WocheZeitLimit)
                        {
                            m_WocheZeitErreicht = true;

                            CharLog.Log(LoggingService.server, CharLogType.xp_wochenlimit_zeit, m_Owner);
                            value = (uint)Math.Min(value, WocheZeitLimit - m_WocheZeitXP);
                        }

                        if (m_TagZeitXP + value >= TagZeitLimit)
                        {
                            m_TagZeitErreicht = true;

                            CharLog.Log(LoggingService.server, CharLogType.xp_tageslimit_zeit, m_Owner);
                            value = (uint)Math.Min(value, TagZeitLimit - m_TagZeitXP);
                        }

                        break;
                    }
                // Any other XPType is refused, so TryAddXP adds nothing for it.
                default:
                    {
                        return false;
                    }
            }

            return true;
        }

        /// <summary>
        /// Runs after every accepted gain. As long as the total stays at or above the threshold,
        /// each call repeats the notification steps.
        /// </summary>
        public void TryLevelGain()
        {
            if (CheckLevelGain())
                InitializeLevelGain();
        }

        public bool CheckLevelGain()
        {
            if (!Owner.AllowLevelGain)
                return false;

            // Compares the lifetime total, not the progress within the current level, against the
            // next level's threshold.
            return (m_GesamtXP >= GetXPForNextLevel());
        }

        /// <summary>
        /// Runs every time CheckLevelGain passes and writes the owner's XP attribute each time. It
        /// logs the target level once per handler, because that flag is saved. It sends the chat
        /// message once per login and only to a connected player.
        /// </summary>
        private void InitializeLevelGain()
        {
            m_Owner.OnDatabaseAttributeChanged("xp", 0, m_Owner.XP);

            if (!m_LevelGainLogged)
            {
                // Logs the level to be reached, one above the current one; at level 4 the entry
                // records 5.
                CharLog.Log(LoggingService.server, CharLogType.xp_levelgain, m_Owner, (m_Level + 1).ToString());
                m_LevelGainLogged = true;
            }

            if (m_LevelGainMessageSent)
                return;

            // The sent flag is set only after a real send. A missing or stopped connection leaves
            // it false, so a later check while the player is online sends the message.
            if (m_Owner.NetState != null && m_Owner.NetState.Running)
            {
                m_Owner.SendMessage(33, "Ihr koennt Euren Charakter nun auf Level {0} steigern", m_Level + 1);
                m_LevelGainMessageSent = true;
            }
        }

        /// <summary>
        /// Threshold for the level above m_Level, read from Config.Levelgrenzen by index. With 10
        /// entries, level 8 reads index 9. Level 9 asks for index 10, which is out of range, so it
        /// gets the constant below.
        /// </summary>
        public uint GetXPForNextLevel()
        {
            if (m_Level + 1 < Config.Levelgrenzen.Length)
                return Config.Levelgrenzen[m_Level + 1];

            return 100000;      // falsche Level-XP obwohl maximales Level
        }

        /// <summary>
        /// Threshold of the current level itself, or 0 when m_Level is past the end of the table.
        /// </summary>
        public uint GetXPForThisLevel()
        {
            if (m_Level >= 0 && m_Level < Config.Levelgrenzen.Length)
                return Config.Levelgrenzen[m_Level];

            return 0;
        }

        public void RemoveXP(int value)
        {
        }

        public void RemoveXP(int value, XPType type)
        {
        }

        /// <summary>
        /// Replaces level and lifetime XP with the first row of a database result, taking level
        /// from column 20 and XP from column 21. The unboxing casts need those cells to hold
        /// exactly a byte and a uint, or an InvalidCastException is thrown. If either value differs
        /// from memory, the four daily counters per source are cleared first; the daily total, the
        /// weekly counters and all flags keep their values.
        /// </summary>
        public void DBSync(object[][] data)
        {
            byte dblevel = (byte)data[0][20];
            uint dbxp = (uint)data[0][21];

            if (dblevel != m_Level || dbxp != m_GesamtXP)
            {
                m_TagRollenspielXP = 0;
                m_TagBewegungXP = 0;
                m_TagEngineXP = 0;
                m_TagZeitXP = 0;
            }

            m_Level = dblevel;
            m_GesamtXP = dbxp;
        }

        /// <summary>
        /// Shifts the window one slot toward index 0, which drops the oldest ratio. It then stores
        /// the role-play to engine ratio from the daily counters in the last slot and sets the
        /// current factor to the mean of all 14 slots. It has to run before ResetDailyLimits zeroes
        /// those counters.
        /// </summary>
        public void UpdateRPFaktor()
        {
            int i;

            for (i = 1; i < m_RPFaktoren.Length; i++)
                m_RPFaktoren[i - 1] = m_RPFaktoren[i];

            // The division is done on uint values and truncates before the float conversion, and
            // the +1 keeps it defined when no engine XP was earned. So 30 role-play and 9 engine
            // XP give 30 / 10 = 3, while 5 and 9 give 0.
            m_RPFaktoren[m_RPFaktoren.Length - 1] = Math.Max((float)(m_TagRollenspielXP / (m_TagEngineXP + 1)), 0f);
            m_RPFaktoren[m_RPFaktoren.Length - 1] = Math.Min(m_RPFaktoren[m_RPFaktoren.Length - 1], 0f);

            float sum = 0.0f;

            for (int j = 0; j < m_RPFaktoren.Length; j++)
                sum += m_RPFaktoren[j];

            // Each slot weighs 1/14, so one new ratio moves the factor by a fourteenth of its
            // difference from the slot it replaced.
            m_AktuellerRPFaktor = sum / m_RPFaktoren.Length;

            CharLog.Log(LoggingService.core, CharLogType.xp_rpfaktor_update, m_Owner, m_AktuellerRPFaktor.ToString(), m_RPFaktoren[m_RPFaktoren.Length - 1].ToString());
        }

        /// <summary>
        /// Clears every daily counter and flag, the daily total included; the lifetime total and
        /// the level stay as they are.
        /// </summary>
        public void ResetDailyLimits()
        {
            m_TagEngineXP = 0;
            m_TagRollenspielXP = 0;
            m_TagZeitXP = 0;
            m_TagBewegungXP = 0;
            m_TagGesamtXP = 0;

            m_TagEngineErreicht = false;
            m_TagBewegungErreicht = false;
            m_TagRollenspielErreicht = false;
            m_TagZeitErreicht = false;
            m_TagGesamtErreicht = false;
        }

        /// <summary>
        /// Clears every weekly counter and flag, the weekly total included; daily state, the
        /// lifetime total and the level stay as they are.
        /// </summary>
        public void ResetWeeklyLimits()
        {
            m_WocheBewegungXP = 0;
            m_WocheEngineXP = 0;
            m_WocheRollenspielXP = 0;
            m_WocheZeitXP = 0;
            m_WocheGesamtXP = 0;

            m_WocheEngineErreicht = false;
            m_WocheBewegungErreicht = false;
            m_WocheRollenspielErreicht = false;
            m_WocheZeitErreicht = false;
            m_WocheGesamtErreicht = false;
        }

        /// <summary>
        /// Prints the owner's XP state as chat lines to another mobile. The first five values come
        /// from the owner's PlayerMobile properties; the rest come from this handler's counters,
        /// flags and shared limits, one line per source.
        /// </summary>
        public void SendXPHandlerInfoTo(Mobile to)
        {
            to.SendMessage("XP: {0}", m_Owner.XP);
            to.SendMessage("Level: {0}", m_Owner.Level);
            to.SendMessage("XP für nächstes Level: {0}", m_Owner.XPForNextLevel);
            to.SendMessage("Kann XP gainen: {0}", m_Owner.AllowXPGain);
            to.SendMessage("Kann Level gainen: {0}", m_Owner.AllowLevelGain);
            to.SendMessage("RP-Faktor: {0}", m_AktuellerRPFaktor);

            to.SendMessage("XP-Limits (Hat (Tag)/ Limit (Tag)), (Hat (Woche)/Limit (Woche)) => (Erreicht (Tag), Erreicht (Woche)");

            to.SendMessage("Gesamt: ({0}/{1}), ({2}/{3}) => ({4}, {5})", m_TagGesamtXP, 0u, m_WocheGesamtXP, 0u, m_TagGesamtErreicht, m_WocheGesamtErreicht);
            to.SendMessage("Rollenspiel: ({0}/{1}), ({2}/{3}) => ({4}, {5})", m_TagRollenspielXP, TagRollenspielLimit, m_WocheRollenspielXP, WocheRollenspielLimit, m_TagRollenspielErreicht, m_WocheRollenspielErreicht);
            to.SendMessage("Engine: ({0}/{1}), ({2}/{3}) => ({4}, {5})", m_TagEngineXP, TagEngineLimit, m_WocheEngineXP, WocheEngineLimit, m_TagEngineErreicht, m_WocheEngineErreicht);
            to.SendMessage("Zeit: ({0}/{1}), ({2}/{3}) => ({4}, {5})", m_TagZeitXP, TagZeitLimit, m_WocheZeitXP, WocheZeitLimit, m_TagZeitErreicht, m_WocheZeitErreicht);
            to.SendMessage("Bewegung: ({0}/{1}), ({2}/{3}) => ({4}, {5})", m_TagBewegungXP, TagBewegungLimit, m_WocheBewegungXP, WocheBewegungLimit, m_TagBewegungErreicht, m_WocheBewegungErreicht);
        }
    }
}
