/*
 * Represents a player character on top of the server's Mobile base class. It keeps in-memory state
 * such as names known to other players, bank copper per region, hit-zone wounds, three profession
 * slots, storage boxes, and handlers for XP, death and manufacture. Most persistent attributes are
 * mirrored to the chars table: DBSync pulls the row at login, and property setters push each
 * change through OnDatabaseAttributeChanged. World saves go through Serialize and Deserialize,
 * whose field order must match. Speech, click labels and overhead messages route the speaker's
 * name through GetNameFor, so each listener sees the real name, an alias or m_Unknown.
 */
using System;
using System.Collections;
using Server;
using Server.Accounting;
using Server.Engines.PartySystem;
using Server.Items;
using Server.Misc;
using Server.Network;
using Server.Targeting;
using Server.ME;
using Server.Scripts.Commands;
using Server.Gumps;
using Server.ContextMenus;
using Server.Mobiles;
using Server.ME.Misc;
using Server.ME.Logging;
using Server.ME.Mobiles;
using Server.ME.Items;
using Server.ME.Items.Misc;
using Server.ME.Database;
using Server.ME.Engines;
using Server.ME.Engines.XP;
using Server.ME.Engines.Fighting;
using Server.ME.Engines.Manufacture;
using Server.ME.Engines.Education;
using Server.ME.Engines.Weather;
using Server.ME.Engines.Death;
using Server.ME.Engines.Help;
using Server.ME.ContextMenus;
using Server.ME.Commands;
using LORVITRA.Collections;

namespace Server.Mobiles
{
    public class PlayerMobile : Mobile
    {
        /// <summary>
        /// Label texts used by ShowNameTo. They are the two gender words, the placeholder shown to
        /// viewers who do not know the character, and the brackets wrapped around each click-label
        /// line.
        /// </summary>
        private static string m_GenderFemale = "weiblich";
		private static string m_GenderMale = "männlich";
		private static string m_Unknown = "Unbekannt";
		private static string m_ClickStartTag = "[- ";
		private static string m_ClickEndTag = " -]";


        private int m_StepsTaken;

        /// <summary>
        /// Mobiles listed here may see the owner. CanSee on a viewer returns true as soon as the
        /// viewed PlayerMobile's list contains that viewer, before the base visibility rules are
        /// asked.
        /// </summary>
        private ArrayList m_VisList;
        /// <summary>
        /// Maps each Skill to a Hashtable keyed by the object the skill was used on, whose values
        /// are CountAndTimeStamp entries. AntiMacroCheck reads and grows it, Serialize prunes
        /// expired entries, and the table itself is never written to the save.
        /// </summary>
        private Hashtable m_AntiMacroTable;

        /// <summary>
        /// Play time from finished sessions only. EventSink_Disconnected adds each session's
        /// length, and the GameTime property adds the running session while a client is attached.
        /// </summary>
        private TimeSpan m_GameTime;
        /// <summary>
        /// Set by EventSink_Connected. It is the start point both for the running part of GameTime
        /// and for the amounts added to the totals at disconnect.
        /// </summary>
        private DateTime m_SessionStart;

        /// <summary>
        /// Key of this character's row in the chars table. Every database write and query in this
        /// class filters on it, so it must be set before any persistent property is changed.
        /// </summary>
        private ushort m_CharID;
        private ME.People m_People;

		private Point3D m_LastLocation;
		private Map m_LastMap;

		private bool m_Jailed;
		private bool m_Catched;

		/// <summary>
		/// Follows worn items that carry VermummtBenutzer. While set and not dressed up, GetNameFor
		/// returns m_Unknown to ordinary players, and the player click label shows only the masked
		/// text.
		/// </summary>
		private bool m_Disguised;

		/// <summary>
		/// When set, name lookups use m_DressedUpKnownBy instead of m_KnownBy, and click labels add
		/// the dressed-up marker.
		/// </summary>
		private bool m_DressedUp;

        /// <summary>
        /// Maps an observer's serial value to how that observer knows this character. An empty
        /// string means the real name, any other string is the alias shown to them, and a missing
        /// key means unknown.
        /// </summary>
        private AVLBinaryTree m_KnownBy;
        /// <summary>
        /// Same mapping as m_KnownBy, consulted in its place while DressedUp is set, so a
        /// dressed-up character can be known under a separate set of names.
        /// </summary>
        private AVLBinaryTree m_DressedUpKnownBy;

        /// <summary>
        /// BankEntry values. SetBankKupfer and AddBankKupfer remove the first entry for a region
        /// before appending the new one, which keeps one entry per region when only they add.
        /// </summary>
        private ArrayList m_BankKupfer;

		private ushort m_RPAlter;

		private byte m_Forschungspunkte;

		private byte m_VerfuegbareAusbilderpunkte;
		private ushort m_VergebeneAusbilderpunkte;
		private DateTime m_LetzerAusbildungszeitpunkt;

		/// <summary>
		/// Exactly three slots. InitMembers fills them with empty Profession objects and DBSync
		/// replaces them from the row. FirstProfession, SecondProfession and ThirdProfession map to
		/// indices 0 to 2 and to the profession_1 to profession_3 columns.
		/// </summary>
		private Profession[] m_Professions;

        /// <summary>
        /// Together with the two handler fields below, this is created by the charID constructor or
        /// read back by Deserialize. The Serial constructor leaves all three null until Deserialize
        /// has run.
        /// </summary>
        private ManufactureHandler m_ManufactureHandler;

        private DeathHandler m_DeathHandler;

        private XPHandler m_XPHandler;

		/// <summary>
		/// Language that DoSpeech adds to ordinary speech. CommonLanguage means no prefix, and
		/// listeners then hear the text as spoken.
		/// </summary>
		private Languages m_PermaLanguage = Languages.CommonLanguage;

        private string m_DynProfile;

        private CharType m_CharType;

        /// <summary>
        /// Non-null while the character is a student, just as m_TeachingHandler below marks a
        /// teacher. CanStartEducation requires both to be null, and login and logout interrupt
        /// whichever is set.
        /// </summary>
        private LearningHandler m_LearningHandler;

        private TeachingHandler m_TeachingHandler;

        private byte m_ProfessionsSteigerungsPunkte;


        #region Memberdeclarations B0 (Anfang)
        /// <summary>
        /// When set, CanBeDamaged returns false. That refuses zone damage, LoseConsciousness and
        /// Kill alike, not only attacks from NPCs.
        /// </summary>
        private bool m_CannotBeAttackedByNpc;
        #endregion

        #region Memberdeclarationen B0 (Ende)
		private bool m_Invul;
		#endregion

        /// <summary>
        /// Seven slots indexed by Trefferzone values, each holding one body zone's wound state.
        /// They are saved and loaded in index order, so the enum values used here must stay below
        /// 7.
        /// </summary>
        private TrefferzonenInfo[] m_Trefferzonen;

        private byte m_RemainingDeaths;

#region Memberdeclarations: Lagerarbeiter
        private ArrayList m_LagerarbeiterKisten;
        /// <summary>
        /// Storage box the character has open. OnMove and OnLogout close it, so it stays open only
        /// until the next step or logout.
        /// </summary>
        private LagerarbeiterKiste m_OpenedLagerarbeiterKiste;
#endregion
        /// <summary>
        /// Bit set of PlayerMobileFlags. It is exposed raw through MEFlags and tested with
        /// CheckPlayerMobileFlags.
        /// </summary>
        private int m_PlayerMobileFlags;
		#region Wetter (Anfang) (Membervariablen)
		/// <summary>
		/// Region the weather was last applied for. The WeatherRegion setter calls
		/// WeatherCycle.UpdateWeather only when this changes.
		/// </summary>
		private Region m_WeatherRegion;
		#endregion Wetter (Ende) (Membervariablen)

        /// <summary>
        /// Time by which the next step is expected under fastwalk prevention. Move pushes it
        /// forward by each accepted step's delay, and MovementThrottle_Callback compares it with
        /// the clock.
        /// </summary>
        private DateTime m_NextMovementTime;

        public int StepsTaken { get { return m_StepsTaken; } set { m_StepsTaken = value; } }

        public ArrayList VisibilityList { get { return m_VisList; } }

        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public DateTime SessionStart { get { return m_SessionStart; } }

		/// <summary>
		/// Adds the running session only while a NetState exists. For example, 2 hours saved plus a
		/// session started 30 minutes ago reads as 2.5 hours online and 2 hours offline.
		/// </summary>
		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public TimeSpan GameTime { get { if (NetState != null) return m_GameTime + (DateTime.Now - m_SessionStart); else return m_GameTime; } }

        #region Stat Getters/Setters (Anfang)
		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public override double ArmorRating { get { return 5.0; } }

        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public override bool CanRegenAusdauer { get { return true; } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public override bool CanRegenTrefferpunkte { get { return true; } }

        [PropertyAccessFlag(AccessFlag.AccessibleForCounsi)]
		public bool Invul { get { return m_Invul; }	set { m_Invul = value; } }

        /// <summary>
        /// Writes are capped rather than rejected. The cap starts at AusdauerMax, is scaled by
        /// AusdauerRegenPercentMax, then halved when Hunger exceeds 40 or cut to three quarters
        /// above 20, and is never below 5. Example: max 100 at 80 percent gives 80, hunger 30 gives
        /// 60, so setting 70 stores 60.
        /// </summary>
        [PropertyAccessFlag(AccessFlag.AccessibleForCounsi | AccessFlag.AccessibleForTechAdmin, AccessFlag.AccessibleForCounsi | AccessFlag.AccessibleForTechAdmin, AccessFlag.AccessibleForDEV)]
        public override short Ausdauer
        {
            get
            {
                return base.Ausdauer;
            }
            set
            {
                short maxAusdauer = this.AusdauerMax;
                // Dividing by 100f keeps the fraction before the short cast. A percentage of
                // exactly 100 skips the scaling so the unrounded maximum is used.
                if (m_AusdauerRegenPercentMax != 100)
                    maxAusdauer = (short)((this.AusdauerMax / 100f) * m_AusdauerRegenPercentMax);

                if (this.Hunger > 40)
                    maxAusdauer = (short)(maxAusdauer * 0.50);
                else if (this.Hunger > 20)
                    maxAusdauer = (short)(maxAusdauer * 0.75);

                // The floor keeps the cap at 5 or more even when scaling and hunger together push
                // it lower, for example max 8 at 50 percent with hunger 45.
                if (maxAusdauer < 5) maxAusdauer = 5;

                if (value > maxAusdauer)
                    value = maxAusdauer;

                base.Ausdauer = value;
            }
        }

        /// <summary>
        /// Percentage of AusdauerMax that the Ausdauer setter allows. 100 means no scaling, and
        /// values above 100 raise the cap beyond the maximum.
        /// </summary>
        private int m_AusdauerRegenPercentMax = 100;

		[PropertyAccessFlag(AccessFlag.AccessibleForDEV)]
        public int AusdauerRegenPercentMax
        {
            get { return m_AusdauerRegenPercentMax; }
            set { m_AusdauerRegenPercentMax = value; }
        }
        #endregion (Ende)
        #region Trefferpunkte (Anfang)
        /// <summary>
        /// Caps writes exactly like Ausdauer, but from TrefferpunkteMax and
        /// TrefferpunkteRegenPercentMax. Example: max 40 at 100 percent with hunger 45 halves the
        /// cap to 20, so Damage, Kill and LoseConsciousness can never store more than that.
        /// </summary>
        [PropertyAccessFlag(AccessFlag.AccessibleForCounsi | AccessFlag.AccessibleForTechAdmin, AccessFlag.AccessibleForCounsi | AccessFlag.AccessibleForTechAdmin, AccessFlag.AccessibleForDEV)]
        public override short Trefferpunkte
        {
            get
            {
                return base.Trefferpunkte;
            }
            set
            {

                short maxTrefferPunkte = this.TrefferpunkteMax;
                if (m_TrefferpunkteRegenPercentMax != 100)
                    maxTrefferPunkte = (short)((this.TrefferpunkteMax / 100f) * m_TrefferpunkteRegenPercentMax);

                if (this.Hunger > 40)
                    maxTrefferPunkte = (short)(maxTrefferPunkte * 0.50);
                else if (this.Hunger > 20)
                    maxTrefferPunkte = (short)(maxTrefferPunkte * 0.75);

                if (maxTrefferPunkte < 5) maxTrefferPunkte = 5;

                if (value > maxTrefferPunkte)
                    value = maxTrefferPunkte;

                base.Trefferpunkte = value;
            }
        }

        /// <summary>
        /// Percentage of TrefferpunkteMax allowed by the Trefferpunkte setter. 100 means the plain
        /// maximum.
        /// </summary>
        private int m_TrefferpunkteRegenPercentMax = 100;

		[PropertyAccessFlag(AccessFlag.AccessibleForDEV)]
        public int TrefferpunkteRegenPercentMax
        {
            get { return m_TrefferpunkteRegenPercentMax; }
            set { m_TrefferpunkteRegenPercentMax = value; }
        }

        #endregion

		#region CannotBeAttackedByNpc
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForDEV)]
        public bool CannotBeAttackedByNpc { get { return m_CannotBeAttackedByNpc; } set { m_CannotBeAttackedByNpc = value; } }
		#endregion

        #region CharID (Anfang)
        [PropertyAccessFlag(AccessFlag.AccessibleForCounsi, AccessFlag.AccessibleForTechAdmin)]
        public ushort CharID { get { return m_CharID; } }
        #endregion (Ende)

        #region Alive (Anfang)
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public override bool Alive { get { return (m_DeathHandler == null || m_DeathHandler.Active == false || m_Unconscious); } }
        #endregion (Ende)

		#region LastLocation (Anfang)
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public Point3D LastLocation
		{
			get
			{
				return m_LastLocation;
			}
			set
			{
				m_LastLocation = value;
			}
		}
        #endregion (Ende)

		#region LastMap (Anfang)
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public Map LastMap
		{
			get
			{
				return m_LastMap;
			}
			set
			{
				m_LastMap = value;
			}
		}
        #endregion (Ende)

		#region Jailed (Anfang)
		/// <summary>
		/// Returns early on an unchanged value. A change is written to the jailed column as 1 or 0
		/// before the field is updated, so the old value is still available for the call.
		/// </summary>
		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public bool Jailed
		{
			get
			{
				return m_Jailed;
			}
			set
			{
				if (m_Jailed == value) return;	//nix zu tun!
				else
				{
					OnDatabaseAttributeChanged("jailed", (m_Jailed ? (byte)1 : (byte)0), (value ? (byte)1 : (byte)0));
					m_Jailed = value;
				}
			}
		}
		#endregion (Ende)

		#region Catched (Anfang)
		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public bool Catched
		{
			get
			{
				return m_Catched;
			}
			set
			{
				m_Catched = value;
			}
		}
		#endregion (Ende)

        #region People (Anfang)
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public ME.People People
        {
            get
            {
                return m_People;
            }
            set
            {
                m_People = value;
            }
        }
        #endregion (Ende)
		
		#region Disguised (Anfang)
        /// <summary>
        /// Logs a disguise or undisguise entry on every assignment, even when the value does not
        /// change. OnItemAdded and OnItemRemoved assign it from worn items.
        /// </summary>
        [PropertyAccessFlag(AccessFlag.AccessibleForCounsi | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForDEV)]
		public bool Disguised
		{
			get
			{
				return m_Disguised;
			}
			set
			{
                if (value)
                {
                    CharLog.Log(LoggingService.server, CharLogType.vermummen, this);
                }
                else
                {
                    CharLog.Log(LoggingService.server, CharLogType.vermummen_aufheben, this);
                }
				m_Disguised = value;
			}
		}
        #endregion (Ende)

		#region DressedUp (Anfang)
        [PropertyAccessFlag(AccessFlag.AccessibleForCounsi | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForDEV)]
		public bool DressedUp
		{
			get
			{
				return m_DressedUp;
			}
			set
			{
				m_DressedUp = value;
			}
		}
        #endregion (Ende)
		
		#region IsGM (Anfang)
		public bool IsGM
		{
			get
			{
                // True only for staff above Player who also wear a BaseSuit on the outer torso
                // layer. Staff without the suit are treated like players by name display, speech
                // and CanBeDamaged.
                return (AccessLevel > AccessLevel.Player && FindItemOnLayer(Layer.OuterTorso) is BaseSuit);
			}
		}
        #endregion (Ende)

		#region KnownBy (Anfang)
		public AVLBinaryTree KnownBy
		{
			get
			{
				return m_KnownBy;
			}
		}
        #endregion (Ende)

        #region DressedUpKnownBy (Anfang)
        public AVLBinaryTree DressedUpKnownBy
        {
            get
            {
                return m_DressedUpKnownBy;
            }
        }
        #endregion (Ende)

		#region RPAlter (Anfang)
		/// <summary>
		/// Writes to rp_alter only when the value changes, before storing it.
		/// </summary>
		[PropertyAccessFlag(AccessFlag.AccessibleForCounsi | AccessFlag.AccessibleForTechAdmin | AccessFlag.AccessibleForDEV)]
		public ushort RPAlter
		{
			get
			{
				return m_RPAlter;
			}
			set
			{
				if (m_RPAlter == value) return;
				OnDatabaseAttributeChanged("rp_alter", m_RPAlter, value);
				m_RPAlter = value;
			}
		}
		#endregion (Ende)

        #region VerfuegbareAusbilderpunkte (Anfang)
        /// <summary>
        /// Writes to verfuegbare_ausbilderpunkte only on change. DBSync assigns through this
        /// property, so a loaded value that differs from the in-memory one is written back.
        /// </summary>
        [PropertyAccessFlag(AccessFlag.AccessibleForEGM)]
        public byte VerfuegbareAusbilderpunkte
        {
            get
            {
                return m_VerfuegbareAusbilderpunkte;
            }
            set
            {
                if (m_VerfuegbareAusbilderpunkte == value) return;
                OnDatabaseAttributeChanged("verfuegbare_ausbilderpunkte", m_VerfuegbareAusbilderpunkte, value);
                m_VerfuegbareAusbilderpunkte = value;
            }
        }
        #endregion (Ende)

        #region VergebeneAusbilderpunkte (Anfang)
        /// <summary>
        /// Writes to vergebene_ausbilderpunkte only on change. DBSync sets the field directly,
        /// which skips the write.
        /// </summary>
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public ushort VergebeneAusbilderpunkte
        {
            get
            {
                return m_VergebeneAusbilderpunkte;
            }
            set
            {
                if (m_VergebeneAusbilderpunkte == value) return;
                OnDatabaseAttributeChanged("vergebene_ausbilderpunkte", m_VergebeneAusbilderpunkte, value);
                m_VergebeneAusbilderpunkte = value;
            }
        }
        #endregion (Ende)

        #region LetzterAusbildungszeitpunkt (Anfang)
        [PropertyAccessFlag(AccessFlag.AccessibleForDEV)]
        public DateTime LetzterAusbildungszeitpunkt
        {
            get
            {
                return m_LetzerAusbildungszeitpunkt;
            }
            set
            {
                OnDatabaseAttributeChanged("letzter_ausbildungszeitpunkt", ME.Database.Database.GetTimeStamp14(m_LetzerAusbildungszeitpunkt), ME.Database.Database.GetTimeStamp14());
                m_LetzerAusbildungszeitpunkt = DateTime.Now;
            }
        }
        #endregion (Ende)

		#region Forschungspunkte (Anfang)
		/// <summary>
		/// Writes to forschungspunkte only on change, and stores the new value afterwards.
		/// </summary>
		[PropertyAccessFlag(AccessFlag.AccessibleForDEV)]
		public byte Forschungspunkte
		{
			get
			{
				return m_Forschungspunkte;
			}
			set
			{
				if (m_Forschungspunkte == value)
				{
					return;
				}
				OnDatabaseAttributeChanged("forschungspunkte", m_Forschungspunkte, value);
				m_Forschungspunkte = value;
			}
		}
		#endregion (Ende)

        #region Professions (Anfang)
		#region Professions[] (Anfang)
        public Profession[] Professions
        {
			get { return m_Professions; }
        }
		#endregion (Ende)

		#region FirstProfession (Anfang)
		/// <summary>
		/// The setter writes the new profession's ID and Stufe to profession_1 and
		/// professionsstufe_1, using 0 for whichever side is null. It then stores the value, and
		/// nothing is written when old and new are both null. SecondProfession and ThirdProfession
		/// repeat this for slots 1 and 2.
		/// </summary>
		public Profession FirstProfession
		{
			get { return m_Professions[0]; }
			set
			{
				if (Professions[0] != null)
				{
					if (value != null)
					{
						OnDatabaseAttributeChanged("profession_1", (int)m_Professions[0].ID, (int)value.ID);
						OnDatabaseAttributeChanged("professionsstufe_1", (int)m_Professions[0].Stufe, (int)value.Stufe);
					}
					else
					{
						OnDatabaseAttributeChanged("profession_1", (int)m_Professions[0].ID, 0);
						OnDatabaseAttributeChanged("professionsstufe_1", (int)m_Professions[0].Stufe, 0);
					}
				}
				else if (value != null)
				{
					OnDatabaseAttributeChanged("profession_1", 0, (int)value.ID);
					OnDatabaseAttributeChanged("professionsstufe_1", 0, (int)value.Stufe);
				}

				m_Professions[0] = value;
			}
		}
		#endregion (Ende)

		#region SecondProfession (Anfang)
		/// <summary>
		/// Same write pattern as FirstProfession, for the profession_2 and professionsstufe_2
		/// columns.
		/// </summary>
		public Profession SecondProfession
		{
			get { return m_Professions[1]; }
			set
			{
				if (Professions[1] != null)
				{
					if (value != null)
					{
						OnDatabaseAttributeChanged("profession_2", (int)m_Professions[1].ID, (int)value.ID);
						OnDatabaseAttributeChanged("professionsstufe_2", (int)m_Professions[1].Stufe, (int)value.Stufe);
					}
					else
					{
						OnDatabaseAttributeChanged("profession_2", (int)m_Professions[1].ID, 0);
						OnDatabaseAttributeChanged("professionsstufe_2", (int)m_Professions[1].Stufe, 0);
					}
				}
				else if (value != null)
				{
					OnDatabaseAttributeChanged("profession_2", 0, (int)value.ID);
					OnDatabaseAttributeChanged("professionsstufe_2", 0, (int)value.Stufe);
				}

				m_Professions[1] = value;
			}
		}
		#endregion (Ende)

		#region ThirdProfession (Anfang)
		/// <summary>
		/// Same write pattern as FirstProfession, for the profession_3 and professionsstufe_3
		/// columns.
		/// </summary>
		public Profession ThirdProfession
		{
			get { return m_Professions[2]; }
			set
			{
				if (Professions[2] != null)
				{
					if (value != null)
					{
						OnDatabaseAttributeChanged("profession_3", (int)m_Professions[2].ID, (int)value.ID);
						OnDatabaseAttributeChanged("professionsstufe_3", (int)m_Professions[2].Stufe, (int)value.Stufe);
					}
					else
					{
						OnDatabaseAttributeChanged("profession_3", (int)m_Professions[2].ID, 0);
						OnDatabaseAttributeChanged("professionsstufe_3", (int)m_Professions[2].Stufe, 0);
					}
				}
				else if (value != null)
				{
					OnDatabaseAttributeChanged("profession_3", 0, (int)value.ID);
					OnDatabaseAttributeChanged("professionsstufe_3", 0, (int)value.Stufe);
				}

				m_Professions[2] = value;
			}
		}
		#endregion (Ende)
        #endregion (Ende)

        #region ManufactureHandler (Anfang)
        public ManufactureHandler ManufactureHandler { get { return m_ManufactureHandler; } }
        #endregion (Ende)

        #region DeathHandler (Anfang)
        public DeathHandler DeathHandler { get { return m_DeathHandler; } }
        #endregion (Ende)

        #region XPHandler (Anfang)
        public XPHandler XPHandler { get { return m_XPHandler; } }
        #endregion (Ende)

        #region PermaLanguage (Anfang)
        public Languages PermaLanguage 
        { 
            get 
            {
                return m_PermaLanguage;
            } 
            set 
            { 
                m_PermaLanguage = value;
            } 
        }
        #endregion (Ende)

        #region AllowXPGain (Anfang)
        /// <summary>
        /// Requires both a Player access level and CharType Player, so staff and other character
        /// types gain no XP.
        /// </summary>
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public bool AllowXPGain
        {
            get
            {
                return AccessLevel == AccessLevel.Player && CharType == CharType.Player;
            }
        }
        #endregion (Ende)

        #region AllowLevelGain
        /// <summary>
        /// Unlike AllowXPGain, this does not check CharType, so any Player-level character may
        /// level.
        /// </summary>
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public bool AllowLevelGain
        {
            get
            {
                return AccessLevel == AccessLevel.Player;
            }
        }
        #endregion

        #region XP (Anfang)
        /// <summary>
        /// XP, Level and RPFaktor pass straight through to m_XPHandler and need it to exist.
        /// </summary>
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public uint XP { get { return m_XPHandler.GesamtXP; } }
        #endregion (Ende)

        #region Level (Anfang)
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public byte Level { get { return m_XPHandler.Level; } }
        #endregion (Ende)

        #region RPFaktor (Anfang)
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public float RPFaktor { get { return m_XPHandler.AktuellerRPFaktor; } }
        #endregion (Ende)

        #region DynProfile (Anfang)
        /// <summary>
        /// Skips the write when the text is unchanged. Otherwise it goes to dyn_profil through
        /// OnDatabaseAttributeChanged, which calls ToString on the new value and so needs it to be
        /// non-null.
        /// </summary>
        [PropertyAccessFlag(AccessFlag.AccessibleForGMCounsi | AccessFlag.AccessibleForDEV)]
        public string DynProfile
        {
            get
            {
                return m_DynProfile;
            }
            set
            {
                if (value == m_DynProfile)
                    return;
                OnDatabaseAttributeChanged("dyn_profil", m_DynProfile, value);
                m_DynProfile = value;
            }
        }
        #endregion (Ende)

        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public CharType CharType { get { return m_CharType; } }

        #region LearningHandler (Anfang)
        public LearningHandler LearningHandler
        {
            get { return m_LearningHandler; }
            set { m_LearningHandler = value; }
        }
        #endregion (Ende)

        #region TeachingHandler (Anfang)
        public TeachingHandler TeachingHandler
        {
            get { return m_TeachingHandler; }
            set { m_TeachingHandler = value; }
        }
        #endregion (Ende)
		
		#region ProfessionsSteigerungsPunkte (Anfang)
        /// <summary>
        /// Writes to professionssteigerungspunkte only when the value differs from the current one.
        /// </summary>
        [PropertyAccessFlag(AccessFlag.AccessibleForAdmin)]
		public byte ProfessionsSteigerungsPunkte {
			get {
				return m_ProfessionsSteigerungsPunkte;
			}
			set {
				if (value == ProfessionsSteigerungsPunkte)
				{
					return;
				}
				OnDatabaseAttributeChanged("professionssteigerungspunkte", m_ProfessionsSteigerungsPunkte, value);
				m_ProfessionsSteigerungsPunkte = value;
			}
		}
		#endregion (Ende)

        #region Treffferzonen (Anfang)
        public TrefferzonenInfo[] Trefferzonen
        {
            get
            {
                return m_Trefferzonen;
            }
        }


        #region Kopf
        /// <summary>
        /// Each zone getter indexes m_Trefferzonen by its enum value. The slots are null on a
        /// freshly constructed Serial object until Deserialize fills them.
        /// </summary>
        public TrefferzonenInfo TrefferzoneKopf
        {
            get
            {
                return m_Trefferzonen[(int)Trefferzone.Kopf];
            }
        }
        #endregion

        #region Torso
        public TrefferzonenInfo TrefferzoneTorso
        {
            get
            {
                return m_Trefferzonen[(int)Trefferzone.Torso];
            }
        }
        #endregion


        #region Beine
        public TrefferzonenInfo TrefferzoneBeine
        {
            get
            {
                return m_Trefferzonen[(int)Trefferzone.Beine];
            }
        }
        #endregion

        #region RechterArm
        public TrefferzonenInfo TrefferzoneRechterArm
        {
            get
            {
                return m_Trefferzonen[(int)Trefferzone.RechterArm];
            }
        }
        #endregion

        #region LinkerArm
        public TrefferzonenInfo TrefferzoneLinkerArm
        {
            get
            {
                return m_Trefferzonen[(int)Trefferzone.LinkerArm];
            }
        }
        #endregion

        #region LinkeHand
        public TrefferzonenInfo TrefferzoneLinkeHand
        {
            get
            {
                return m_Trefferzonen[(int)Trefferzone.LinkeHand];
            }
        }
        #endregion

        #region RechteHand
        public TrefferzonenInfo TrefferzoneRechteHand
        {
            get
            {
                return m_Trefferzonen[(int)Trefferzone.RechteHand];
            }
        }
        #endregion
        #endregion (Ende)
		
		#region Unconscious (Anfang)
		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public bool Unconscious
		{
			get
			{
				return m_Unconscious;
			}
		}
		#endregion (Ende)

        #region RemainingDeaths (Anfang)
		/// <summary>
		/// Writes to the leben column only when the value changes.
		/// </summary>
		[PropertyAccessFlag(AccessFlag.AccessibleForDEV)]
        public byte RemainingDeaths
        {
            get
            {
                return m_RemainingDeaths;
            }
            set
            {
                if (value != m_RemainingDeaths)
                {
                    OnDatabaseAttributeChanged("leben", m_RemainingDeaths, value);
                    m_RemainingDeaths = value;
                }
            }
        }
        #endregion (Ende)
        #region Lagerarbeiter-Kisten
        public ArrayList LagerarbeiterKisten
        {
            get
            {
                return m_LagerarbeiterKisten;
            }
        }

        public LagerarbeiterKiste OpenedLagerarbeiterKiste
        {
            get
            {
                return m_OpenedLagerarbeiterKiste;
            }
            set
            {
                m_OpenedLagerarbeiterKiste = value;
            }
        }
        #endregion

        #region BankKupfer (Anfang)
        public ArrayList BankKupfer
        {
            get
            {
                return m_BankKupfer;
            }
        }
        #endregion (Ende)

        #region HairHue (Anfang)
        /// <summary>
        /// Reads 0 and ignores writes when no hair item is worn. A write logs the change to
        /// haarfarbe and then recolors the item.
        /// </summary>
        [PropertyAccessFlag(AccessFlag.AccessibleForCounsi, AccessFlag.AccessibleForCounsi, AccessFlag.AccessibleForCounsi, AccessFlag.AccessibleForGMCounsi, AccessFlag.AccessibleForCounsi, AccessFlag.AccessibleForEGM | AccessFlag.AccessibleForDEV)]
		[Hue]
		public int HairHue
		{
			get
			{
				if (Hair != null)
					return Hair.Hue;

				return 0;
			}
			set
			{
				if (Hair != null)
				{
					OnDatabaseAttributeChanged("haarfarbe", Hair.Hue, value);
					Hair.Hue = value;
				}
			}
		}
        #endregion (Ende)
        #region BeardHue (Anfang)
        /// <summary>
        /// Same rules as HairHue, for the beard item and the bartfarbe column.
        /// </summary>
        [Hue]
		[PropertyAccessFlag(AccessFlag.AccessibleForCounsi, AccessFlag.AccessibleForCounsi, AccessFlag.AccessibleForCounsi, AccessFlag.AccessibleForGMCounsi, AccessFlag.AccessibleForCounsi, AccessFlag.AccessibleForEGM | AccessFlag.AccessibleForDEV)]
		public int BeardHue
		{
			get
			{
				if (Beard != null)
					return Beard.Hue;

				return 0;
			}
			set
			{
				if (Beard != null)
				{
					OnDatabaseAttributeChanged("bartfarbe", Beard.Hue, value);
					Beard.Hue = value;
				}
			}
		}
        #endregion (Ende)
		#region MEFlags (Anfang)
        /// <summary>
        /// Raw access to the flag bits. Assigning it sends nothing to the client, unlike
        /// ShowMEAddedItemsColored.
        /// </summary>
        [PropertyAccessFlag(AccessFlag.AccessibleForAdmin)]
        public int MEFlags
        {
            get
            {
                return m_PlayerMobileFlags;
            }
            set
            {
                m_PlayerMobileFlags = value;
            }
        }
        /// <summary>
        /// Sets or clears one flag bit and then calls SendEverything, so the client receives the
        /// view again with the new coloring. InitMembers also runs this setter.
        /// </summary>
        public bool ShowMEAddedItemsColored
        {
            get
            {
				return CheckPlayerMobileFlags(PlayerMobileFlags.ShowMEAddedItemsColored);
            }
            set
            {
				if (value)
				{
					m_PlayerMobileFlags |= (int)PlayerMobileFlags.ShowMEAddedItemsColored;
				}
				else
				{
					m_PlayerMobileFlags &= ~(int)PlayerMobileFlags.ShowMEAddedItemsColored;
				}
				SendEverything();
            }
        }
		public bool CheckPlayerMobileFlags(Server.PlayerMobileFlags flags)
		{
			return CheckPlayerMobileFlags(flags, m_PlayerMobileFlags);
		}
		/// <summary>
		/// Returns true when any bit of flags is set in value. Passing a combination of flags
		/// therefore tests for at least one, not for all of them.
		/// </summary>
		public static bool CheckPlayerMobileFlags(Server.PlayerMobileFlags flags, int value)
		{
			return ((value & (int)flags) != 0);
		}
		#endregion (Ende)

		#region BekommtHunger (Anfang)
		public override bool BekommtHunger { get { return true; } }
		#endregion (Ende)

		#region Wetter (Anfang) (Eigenschaftsdeklaration)
		/// <summary>
		/// Only a different region is stored and triggers WeatherCycle.UpdateWeather.
		/// OnLocationChange assigns on every move, so weather updates happen only on region
		/// changes.
		/// </summary>
		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public Region WeatherRegion
		{
			get
			{
				return m_WeatherRegion;
			}
			set
			{
				if (m_WeatherRegion != value)
				{
					m_WeatherRegion = value;
					WeatherCycle.UpdateWeather(this);
				}
			}
		}
		#endregion Wetter (Ende) (Eigenschaftsdeklaration)

		/// <summary>
		/// Light levels last sent to the client. -1 marks that nothing has been sent yet, and
		/// OnNetStateChanged resets both to it so a new client is sent levels on the next check.
		/// </summary>
		private int m_LastGlobalLight = -1, m_LastPersonalLight = -1;

        /// <summary>
        /// True from LoseConsciousness until GainConsciousness, OnDeath or OnAfterResurrect clear
        /// it. It is saved with the character.
        /// </summary>
        private bool m_Unconscious = false;

        /// <summary>
        /// Registers the login, logout, connect and disconnect handlers. The movement throttle is
        /// attached to packet handler 0x02 only when FastwalkPrevention is true, which it is not as
        /// declared here.
        /// </summary>
        public static void Initialize()
        {
			if ( FastwalkPrevention )
			{
				PacketHandler ph = PacketHandlers.GetHandler( 0x02 );
	            ph.ThrottleCallback = new ThrottlePacketCallback( MovementThrottle_Callback );
			}

            EventSink.Login += new LoginEventHandler(OnLogin);
            EventSink.Logout += new LogoutEventHandler(OnLogout);
            EventSink.Connected += new ConnectedEventHandler(EventSink_Connected);
            EventSink.Disconnected += new DisconnectedEventHandler(EventSink_Disconnected);
		}

		#region Damage (Anfang)
		/// <summary>
		/// Invul blocks the base damage path completely. The zone-based Damage overload checks
		/// Invul through CanBeDamaged instead.
		/// </summary>
		public override void Damage(int amount)
		{
			if(!Invul)
                base.Damage(amount);
		}
		#endregion (Ende)
   
		#region OnLogin (Anfang)
		/// <summary>
		/// A mobile that is not a PlayerMobile has its connection closed. A failed DBSync stops
		/// here, because DBSync has already closed the connection.
		/// </summary>
		private static void OnLogin(LoginEventArgs e)
		{
            PlayerMobile pm = e.Mobile as PlayerMobile;

            if (pm == null)
            {
                if (e.Mobile.NetState != null)
                    e.Mobile.NetState.Dispose();
                return;
            }
            if (!pm.DBSync())
            {
                return;
            }

            // DBSync has just loaded Level and GesamtXP from the row, so the XP handler's login
            // logic and the level check work on database values.
            pm.XPHandler.OnOwnerLogin();
            pm.XPHandler.TryLevelGain();

            RPFaktorUpdater.Register(pm);

            pm.DeathHandler.OnMobileLogin();

            CommandHandlers.BroadcastMessage(AccessLevel.Counselor, 0, String.Format("{0} ({1}) hat sich eingeloggt", pm.Name, pm.AccessLevel));

            // The bad-login count is shown once and then reset, so the warning appears only at the
            // first login after failed attempts.
            Account a = (Account)pm.Account;
            if (a != null && a.BadLogins > 0)
            {
                pm.SendMessage(33, String.Format("Login-Versuche mit falschen Passwort seit letztem Login({0}): {1}", a.LastLogin, a.BadLogins));
                a.BadLogins = 0;
            }
            // Staff log in hidden and are not added to the hunger timer. OnLogout removes only
            // Player-level characters from it, matching this split.
            if (pm.AccessLevel > AccessLevel.Player)
            {
                pm.Hidden = true;
            }
            else
            {
                HungerTimer.RegisterMobile(pm);
            }
            // Education left over from an earlier session is cancelled on both the student and the
            // teacher side.
            if (pm.m_LearningHandler != null)
            {
                pm.m_LearningHandler.StudentInterrupt();
            }
            if (pm.m_TeachingHandler != null)
            {
                pm.m_TeachingHandler.TeacherInterrupt();
            }

            pm.SendMessage("Herzlich Willkommen auf Mittelerde");
            // Counts every connected NetState, and the verb switches to plural at more than one
            // connection.
            pm.SendMessage("Es {0} {1} Spieler online",NetState.Instances.Count > 1 ? "sind" : "ist", NetState.Instances.Count);

            WeatherCycle.UpdateWeather(pm);
            ZeitCommand.ShowTimeTo(pm);
		}
        #endregion (Ende)

        #region OnLogout (Anfang)
		/// <summary>
		/// Tears down what is tied to the session: the death handler, an active manufacture (logged
		/// as an abort with the reason Logout), education, the open storage box and hunger
		/// tracking.
		/// </summary>
		private static void OnLogout(LogoutEventArgs e)
		{
			PlayerMobile pm = e.Mobile as PlayerMobile;

            CommandHandlers.BroadcastMessage(AccessLevel.Counselor, 0, String.Format("{0} ({1}) hat sich ausgeloggt", pm.Name, pm.AccessLevel));

			pm.DeathHandler.OnMobileLogout();

			// Only a running manufacture is logged and interrupted. A state of None means nothing
			// is in progress.
			if (pm.ManufactureHandler.State != ManufactureState.None)
			{
				CharLog.Log(LoggingService.server, CharLogType.HerstellungAbbruch, pm, "Logout");
				pm.m_ManufactureHandler.ManufactureInterrupted();
			}

            if (pm.m_LearningHandler != null)
            {
                pm.m_LearningHandler.StudentInterrupt();
            }
            if (pm.m_TeachingHandler != null)
            {
                pm.m_TeachingHandler.TeacherInterrupt();
            }

			AccountLog.Log(AccountLogType.AccountLogout, e.Mobile.Account);

            if (pm.OpenedLagerarbeiterKiste != null)
            {
                pm.OpenedLagerarbeiterKiste.Close();
            }
            if (pm.AccessLevel == AccessLevel.Player)
            {
                HungerTimer.UnregisterMobile(pm);
            }
		}
        #endregion (Ende)

        #region EventSink_Connected (Anfang)
		/// <summary>
		/// Marks the start of a session for the play-time totals and GameTime.
		/// </summary>
		private static void EventSink_Connected( ConnectedEventArgs e )
		{
			PlayerMobile pm = e.Mobile as PlayerMobile;

			if( pm != null )
				pm.m_SessionStart = DateTime.Now;
		}
        #endregion (Ende)

        #region EventSink_Disconnected (Anfang)
		/// <summary>
		/// Adds the session length to the saved play time and to the account's weekly and total
		/// counters. Example: 10 hours saved plus a 2 hour session gives 12 hours, and the account
		/// counters grow by the same 2 hours.
		/// </summary>
		private static void EventSink_Disconnected(DisconnectedEventArgs e)
		{
			PlayerMobile pm = e.Mobile as PlayerMobile;

			if (pm != null)
			{
				pm.m_GameTime += DateTime.Now - pm.m_SessionStart;

				Account account = pm.Account as Account;

				if (account != null)
				{
					account.OTWeek += DateTime.Now - pm.SessionStart;
					account.TotalGameTime += DateTime.Now - pm.SessionStart;
				}
			}
		}
        #endregion (Ende)

        #region OnNetStateChanged (Anfang)
        /// <summary>
        /// Resetting the cached levels forces CheckLightLevels to resend them to whichever client
        /// is attached now.
        /// </summary>
        public override void OnNetStateChanged()
        {
            m_LastGlobalLight = -1;
            m_LastPersonalLight = -1;
        }
        #endregion (Ende)

        #region OnSubItemAdded (Anfang)
        public override void OnSubItemAdded(Item item)
        {
            if (AccessLevel < AccessLevel.GameMaster && item.IsChildOf(Backpack))
            {
				int str = int.MaxValue;
				int weight = Mobile.BodyWeight + TotalWeight;

                if (weight > str)
                {
					this.SendLocalizedMessage(1019035, true, string.Format(" : {0} / {1}", weight, str));
                }
            }
        }
        #endregion (Ende)

        #region OnItemAdded (Anfang)
        /// <summary>
        /// Light is rechecked after each equip change while a client is attached. Any item with
        /// VermummtBenutzer disguises the wearer.
        /// </summary>
        public override void OnItemAdded(Item item)
		{
            base.OnItemAdded(item);
			if (NetState != null)
			{
				CheckLightLevels(false);
			}
			if (item.VermummtBenutzer)
			{
				Disguised = true;
			}
		}
		#endregion (Ende)

		#region OnItemRemoved (Anfang)
		public override void OnItemRemoved(Item item)
		{
			base.OnItemRemoved(item);

			if(NetState != null)
			{
				CheckLightLevels(false);
			}

			// The disguise is lifted only when no remaining worn item has VermummtBenutzer. The
			// local flag becomes true as soon as one is found, and the scan stops there.
			if(item.VermummtBenutzer)
			{
				bool removeDisguised = false;

				for (int w = 0; w < Items.Count; w++)
				{
					if (((Item)Items[w]).VermummtBenutzer)
					{
						removeDisguised = true;
						break;
					}
				}

				if (!removeDisguised)
				{
					Disguised = false;
				}
			}
		}
		#endregion (Ende)

        #region OnDoubleClick (Anfang)
        /// <summary>
        /// Double-clicking yourself outside war mode dismounts a BaseNPC mount by clearing its
        /// rider, unless DisableDismountInWarmode is set. Every other case opens the paperdoll for
        /// the clicker.
        /// </summary>
        public override void OnDoubleClick(Mobile from)
        {
            if (this == from && !DisableDismountInWarmode && !Warmode)
            {
                BaseNPC mount = this.Mount as BaseNPC;
				
                if (mount != null)
                {
                    mount.Rider = null;
                    return;
                }
            }

			DisplayPaperdollTo(from);
        }
        #endregion (Ende)

        #region OnLocationChange (Anfang)
        /// <summary>
        /// Assigning WeatherRegion updates weather only when the region changed. Light is rechecked
        /// after every location change.
        /// </summary>
        protected override void OnLocationChange(Point3D oldLocation)
        {
            WeatherRegion = Region;
            CheckLightLevels(false);
        }
        #endregion (Ende)
		
		#region OnMoveOver (Anfang)
		/// <summary>
		/// Uncontrolled BaseNPCs cannot walk through a player. Controlled ones and all other
		/// mobiles follow the base rule.
		/// </summary>
		public override bool OnMoveOver( Mobile m )
		{
			if (m is BaseNPC && !((BaseNPC)m).Controled)
				return false;

            return base.OnMoveOver(m);
		}
		#endregion (Ende)
        #region OnDamage (Anfang)
        /// <summary>
        /// Any damage interrupts bandaging in progress on this character before the base damage
        /// handling runs.
        /// </summary>
        public override void OnDamage(int amount, Mobile from, bool willKill)
        {
            BandageContext context = BandageContext.GetContext(this);

            if (context != null)
            {
                SendMessage("Ihr wurdet beim Anlegen der Bandagen unterbrochen");
                context.StopHeal();
            }

            base.OnDamage(amount, from, willKill);
        }
        #endregion (Ende)

        #region OnDeath (Anfang)
        /// <summary>
        /// After the base death, this ends combat, reveals the character, raises the player death
        /// event, flushes pending deltas, stops manufacture and activates the dreamworld through
        /// the DeathHandler. Clearing m_Unconscious last removes the case that kept Alive true.
        /// </summary>
        public override void OnDeath(Container c)
        {
            base.OnDeath(c);

            Warmode = false;

            FightingHandler.Opponent = null;

            Hidden = false;

			EventSink.InvokePlayerDeath(new PlayerDeathEventArgs(this));

            ProcessDeltaQueue();
            CheckStatTimers();

            ManufactureHandler.ManufactureInterrupted();

            DeathHandler.ActivateDreamworld();

            m_Unconscious = false;
        }
        #endregion (Ende)
        #region OnDroppedItemToWorld (Anfang)
        /// <summary>
        /// Applies only to item types marked with DynamicFlipingAttribute. After a drop to a
        /// different X or Y than the item's bounce origin, an item ID from FlipableAttribute is
        /// chosen by the direction of the move. A drop on the same tile, or an ID count other than
        /// 2 or 4, leaves the item unchanged.
        /// </summary>
        public override bool OnDroppedItemToWorld(Item item, Point3D location)
        {
            if (!base.OnDroppedItemToWorld(item, location))
                return false;

            BounceInfo bounce = item.GetBounce();

            if (bounce != null)
            {
                Type type = item.GetType();

                if (type.IsDefined(typeof(DynamicFlipingAttribute), true))
                {
                    object[] attrs = type.GetCustomAttributes(typeof(FlipableAttribute), true);

                    if (attrs != null && attrs.Length > 0)
                    {
                        FlipableAttribute fp = attrs[0] as FlipableAttribute;

                        if (fp != null)
                        {
                            int[] itemIDs = fp.ItemIDs;

                            Point3D old = bounce.m_WorldLoc;

                            if (old.X != location.X || old.Y != location.Y)
                            {
                                // Example: moved from (10,10) to (12,10), GetDirection4 gives
                                // East. With four IDs that picks itemIDs[1], and with two IDs also
                                // the second.
                                Direction dir = GetDirection4(old, location);

                                if (itemIDs.Length == 2)
                                {
                                    switch (dir)
                                    {
                                        case Direction.North:
                                        case Direction.South:
                                            item.ItemID = itemIDs[0];
                                            break;
										case Direction.East:
                                        case Direction.West:
                                            item.ItemID = itemIDs[1];
                                            break;
                                    }
                                }
                                else if (itemIDs.Length == 4)
                                {
                                    switch (dir)
                                    {
                                        case Direction.South:
                                            item.ItemID = itemIDs[0];
                                            break;
										case Direction.East:
                                            item.ItemID = itemIDs[1];
                                            break;
                                        case Direction.North:
                                            item.ItemID = itemIDs[2];
                                            break;
                                        case Direction.West:
                                            item.ItemID = itemIDs[3];
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }
        #endregion (Ende)

        #region OnDatabaseAttributeChanged_1 (Anfang)
        /// <summary>
        /// Short form for the chars table. The old value is passed along but not used by the write
        /// below.
        /// </summary>
        public virtual void OnDatabaseAttributeChanged(string dbfieldname, object oldvalue, object newvalue)
        {
            OnDatabaseAttributeChanged("chars", dbfieldname, oldvalue, newvalue);
        }
        #endregion (Ende)

        #region OnDatabaseAttributeChanged_2 (Anfang)
        /// <summary>
        /// Writes only the new value, as its ToString text with backslashes and single quotes
        /// escaped, into the named column of the row whose charid is CharID. newvalue must not be
        /// null. Enums arrive as their names, and callers convert bools to 1 or 0 themselves.
        /// </summary>
        public virtual void OnDatabaseAttributeChanged(string dbtable, string dbfieldname, object oldvalue, object newvalue)
        {
            string escapedValue = newvalue.ToString().Replace("\\", "\\\\").Replace("'", "\\'");
            ME.Database.Database.ExecuteNonQuery(@"UPDATE {0} SET {1}='{2}' WHERE charid='{3}'", dbtable, dbfieldname, escapedValue, CharID);
        }
        #endregion (Ende)

        #region OnOrigStatChange (Anfang)
        /// <summary>
        /// Maps each base stat to its chars column and writes the new Orig value. Stat types not
        /// listed here are not written.
        /// </summary>
        public override void OnOrigStatChange(StatType stat, int oldValue)
        {
            base.OnOrigStatChange(stat, oldValue);
            switch (stat)
            {
                case StatType.KL:
                    OnDatabaseAttributeChanged("klugheit", oldValue, OrigKlugheit);
                    break;
                case StatType.IN:
                    OnDatabaseAttributeChanged("intuition", oldValue, OrigIntuition);
                    break;
                case StatType.FF:
                    OnDatabaseAttributeChanged("fingerfertigkeit", oldValue, OrigFingerfertigkeit);
                    break;
				case StatType.GE:
                    OnDatabaseAttributeChanged("gewandtheit", oldValue, OrigGewandtheit);
                    break;
                case StatType.KO:
                    OnDatabaseAttributeChanged("konstitution", oldValue, OrigKonstitution);
                    break;
                case StatType.KK:
                    OnDatabaseAttributeChanged("koerperkraft", oldValue, OrigKoerperkraft);
                    break;
            }
        }
        #endregion (Ende)
		
		#region OnAccessLevelChanged (Anfang)
		/// <summary>
		/// The column receives the enum name, which DBSync reads back with Enum.Parse ignoring
		/// case. It is written before the base class reacts to the change.
		/// </summary>
		public override void OnAccessLevelChanged(AccessLevel oldLevel)
		{
			OnDatabaseAttributeChanged("accesslevel", oldLevel, AccessLevel);
			base.OnAccessLevelChanged(oldLevel);
		}
        #endregion (Ende)

        #region OnSingleClick (Anfang)
        public override void OnSingleClick(Mobile from)
        {
            if (Deleted)
                return;

			// Branches are tried in order: self, staff viewer, non-human body, suited staff, then
			// ordinary player. A staff viewer therefore always gets the detail label, even for a
			// non-human body.
			if ( from == this )
			{
				// A hidden player clicking themselves sees nothing when DisableHiddenSelfClick is
				// set.
				if ( AccessLevel == AccessLevel.Player && DisableHiddenSelfClick && Hidden )
					return;

				ShowNameTo(this, NameType.Detail, GetNameFor(this));
			}
			else if (from.AccessLevel > AccessLevel.Player)
			{
				ShowNameTo(from, NameType.Detail, GetNameFor(from));
			}
			else if (!this.Body.IsHuman)
			{
				ShowNameTo(from, NameType.Inhuman, Name);
			}
			else if (IsGM)
			{
				ShowNameTo(from, NameType.GM, GetNameFor(from));
			}
			else
			{
				ShowNameTo(from, NameType.Player, GetNameFor(from));
			}
        }
        #endregion (Ende)

        #region OnMove (Anfang)
        protected override bool OnMove(Direction d)
        {
            if (Utility.Random(100) < 0)
            {
                XPHandler.TryAddXP(0, XPType.Bewegung);
            }
            // Any step closes the open storage box before the base movement runs.
            if (OpenedLagerarbeiterKiste != null)
            {
                OpenedLagerarbeiterKiste.Close();
            }
            return base.OnMove(d);
        }
        #endregion (Ende)

        public virtual void OnProfessionRaised(Profession p)
        {
        }

        /// <summary>
        /// Empty hook. LoseConsciousness calls it with the new corpse, which may be null, before
        /// marking the character unconscious.
        /// </summary>
        public virtual void OnLoseConsciousness(Container corpse)
        {
        }

        #region OnAfterResurrect (Anfang)
        /// <summary>
        /// Clears unconsciousness, freezing and hiding, and plays the effects. It then returns the
        /// corpse contents: items the corpse recorded as equipped are worn again, the rest go to
        /// the backpack, and the corpse is deleted.
        /// </summary>
        public override void OnAfterResurrect()
        {
            m_Unconscious = false;

            Frozen = false;

            Hidden = false;

            new EngineDeadEffects(this, true);
            Corpse c = (base.Corpse as Corpse);
            if (c != null)
            {
                // The count is taken once and the first item is read on each pass, so the loop
                // walks the list as items leave the corpse.
                for (int i = 0, count = c.Items.Count; i < count; ++i)
                {
                    Item item = c.Items[0] as Item;
                    if (c.EquipItems.Contains(item))
                        EquipItem(item);
                    else
                        AddToBackpack(item);
                }

                c.Delete();
                Corpse = null;
            }

            base.OnAfterResurrect();
        }
        #endregion (Ende)

        #region Handel (Anfang)
        /// <summary>
        /// While a secure trade is open, non-staff may equip an item only if its bounce origin is
        /// their own backpack, a container inside it, or the character itself. Mounts are exempt.
        /// Anything else is refused with a message.
        /// </summary>
        public override bool CheckEquip(Item item)
        {
            if (!base.CheckEquip(item))
                return false;

            if (AccessLevel < AccessLevel.GameMaster && item.Layer != Layer.Mount && this.HasTrade)
            {
                BounceInfo bounce = item.GetBounce();

                if (bounce != null)
                {
                    if (bounce.m_Parent is Item)
                    {
                        Item parent = (Item)bounce.m_Parent;

                        if (parent == this.Backpack || parent.IsChildOf(this.Backpack))
                            return true;
                    }
                    else if (bounce.m_Parent == this)
                    {
                        return true;
                    }
                }

                SendLocalizedMessage(1004042);
                return false;
            }

            return true;
        }

        public override bool CheckTrade(Mobile to, Item item, SecureTradeContainer cont, bool message, bool checkItems, int plusItems, int plusWeight)
        {
            int msgNum = 0;

            // Only a new trade, where no container exists yet, checks that the other side holds
            // nothing and that neither party already trades. The first matching case sets the
            // message.
            if (cont == null)
            {
                if (to.Holding != null)
                    msgNum = 1062727;
                else if (this.HasTrade)
                    msgNum = 1062781;
                else if (to.HasTrade)
                    msgNum = 1062779;
            }

            if (msgNum == 0)
            {
                // When adding to an open trade, the trade container's current item count and
                // weight count against both backpacks, on top of the caller's extra amounts.
                if (cont != null)
                {
                    plusItems += cont.TotalItems;
                    plusWeight += cont.TotalWeight;
                }

                // The own backpack is checked first, then the partner's, then trapped contents. A
                // missing backpack on either side refuses the trade.
                if (this.Backpack == null || !this.Backpack.CheckHold(this, item, false, checkItems, plusItems, plusWeight))
                    msgNum = 1004040;
                else if (to.Backpack == null || !to.Backpack.CheckHold(to, item, false, checkItems, plusItems, plusWeight))
                    msgNum = 1004039;
                else
                    msgNum = CheckContentForTrade(item);
            }

            if (msgNum != 0)
            {
                if (message)
                    this.SendLocalizedMessage(msgNum);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Searches containers depth-first and returns the first refusal message. It returns 0 when
        /// nothing inside is a trapped TrapableContainer.
        /// </summary>
        private static int CheckContentForTrade(Item item)
        {
            if (item is TrapableContainer && ((TrapableContainer)item).TrapType != TrapType.None)
                return 1004044;

            if (item is Container)
            {
                foreach (Item subItem in item.Items)
                {
                    int msg = CheckContentForTrade(subItem);

                    if (msg != 0)
                        return msg;
                }
            }

            return 0;
        }

        /// <summary>
        /// While trading, a non-staff player dropping into their own backpack tree may only move
        /// items whose bounce origin is already in that backpack. Other drops and staff follow the
        /// base rule.
        /// </summary>
        public override bool CheckNonlocalDrop(Mobile from, Item item, Item target)
        {
            if (!base.CheckNonlocalDrop(from, item, target))
                return false;

            if (from.AccessLevel >= AccessLevel.GameMaster)
                return true;

            Container pack = this.Backpack;
            if (from == this && this.HasTrade && (target == pack || target.IsChildOf(pack)))
            {
                BounceInfo bounce = item.GetBounce();

                if (bounce != null && bounce.m_Parent is Item)
                {
                    Item parent = (Item)bounce.m_Parent;

                    if (parent == pack || parent.IsChildOf(pack))
                        return true;
                }

                SendLocalizedMessage(1004041);
                return false;
            }

            return true;
        }
        #endregion (Ende)

        #region AntiMacroCheck (Anfang)
        /// <summary>
        /// Allows up to three uses of a skill on the same object while uses keep arriving within
        /// SkillCheck.AntiMacroExpire of each other. Setting Count refreshes the stamp, so refused
        /// attempts extend the block too. Example: three quick uses pass with counts 1 to 3, and a
        /// fourth fails. After an idle gap longer than the expiry, the count restarts at 1.
        /// </summary>
        public bool AntiMacroCheck(Skill skill, object obj)
        {
            // Staff, a null object or a missing table always pass without being counted.
            if (obj == null || m_AntiMacroTable == null || this.AccessLevel != AccessLevel.Player)
                return true;

            Hashtable tbl = (Hashtable)m_AntiMacroTable[skill];
            if (tbl == null)
                m_AntiMacroTable[skill] = tbl = new Hashtable();

            CountAndTimeStamp count = (CountAndTimeStamp)tbl[obj];
            if (count != null)
            {
                if (count.TimeStamp + SkillCheck.AntiMacroExpire <= DateTime.Now)
                {
                    count.Count = 1;
                    return true;
                }
                else
                {
                    ++count.Count;
                    return count.Count <= 3;
                }
            }
            else
            {
                tbl[obj] = count = new CountAndTimeStamp();
                count.Count = 1;
                return true;
            }
        }
        #endregion (Ende)

		#region CheckLightLevels (Anfang)
		/// <summary>
		/// Sends global and personal light only when either differs from the last sent pair, or
		/// when forceResend is set. Nothing happens without a client.
		/// </summary>
		public override void CheckLightLevels(bool forceResend)
		{
			NetState ns = this.NetState;

			if (ns == null)
				return;

			int global, personal;

			ComputeLightLevels(out global, out personal);

			if (!forceResend)
				forceResend = (global != m_LastGlobalLight) || (personal != m_LastPersonalLight);

			if (!forceResend)
				return;

			m_LastGlobalLight = global;
			m_LastPersonalLight = personal;

			ns.Send(GlobalLightLevel.Instantiate(global));
			ns.Send(new PersonalLightLevel(this, personal));
		}
		#endregion (Ende)

		#region CanSee (Anfang)
		public override bool CanSee(Mobile m)
		{
			// Lets this mobile see m whenever m's visibility list contains it, before the base
			// rules are asked.
			if (m is PlayerMobile && ((PlayerMobile)m).m_VisList.Contains(this))
				return true;

			return base.CanSee(m);
		}
        #endregion (Ende)

		#region ComputeSkillTotal (Anfang)
		/// <summary>
		/// Sums every skill's Base and divides by 10 with integer division. Example: bases of 255
		/// and 300 give 555 and then 55.
		/// </summary>
		public static int ComputeSkillTotal(Mobile m)
		{
			int total = 0;
			for (int i = 0; i < m.Skills.Length; ++i)
			{
				total += m.Skills[i].Base;
			}

			return total / 10;
		}
		#endregion (Ende)
		
		#region Move (Anfang)
		/// <summary>
		/// The step delay is computed before the move but added to m_NextMovementTime only when the
		/// base move succeeds, so refused steps do not push the throttle forward.
		/// </summary>
		public override bool Move(Direction d)
		{
			NetState ns = NetState;

			TimeSpan speed = ComputeMovementSpeed(d);

			if (!base.Move(d))
				return false;

			m_NextMovementTime += speed;

			return true;
		}
        #endregion (Ende)

        #region SetLocation (Anfang)
        /// <summary>
        /// Non-teleport moves by players that drop more than 20 Z units cost hits: whole 20-unit
        /// steps times 10, minus 5. Example: a drop of 45 gives 2 times 10 minus 5, so 15 hits, and
        /// a drop of 21 costs 5.
        /// </summary>
        public override void SetLocation(Point3D loc, bool isTeleport)
        {
            if (!isTeleport && AccessLevel == AccessLevel.Player)
            {
                int zDelta = Location.Z - loc.Z;
                if (zDelta > 20)
                {
                    this.Trefferpunkte -= (short)(zDelta / 20 * 10 - 5);
                }
            }

            base.SetLocation(loc, isTeleport);
        }
        #endregion (Ende)

		#region ComputeLightLevels (Anfang)
		/// <summary>
		/// Dungeon weather regions get a fixed global level of 26, and elsewhere LightCycle
		/// decides. The personal level is the character's LightLevel. This reads WeatherRegion, so
		/// it needs a region set.
		/// </summary>
		public override void ComputeLightLevels(out int global, out int personal)
		{
            if (WeatherRegion.RegionType == RegionType.WetterregionDungeon)
			{
				global = 26;
			}
			else
			{
				global = LightCycle.ComputeLevelFor(this);
			}

			personal = LightLevel;
		}
		#endregion (Ende)

        public void ValidateEquipment()
        {
        }

        public override void Delta(MobileDelta flag)
        {
            base.Delta(flag);

            if ((flag & MobileDelta.Stat) != 0)
                ValidateEquipment();
        }

        private static void Disconnect(object state)
        {
            NetState ns = ((Mobile)state).NetState;

            if (ns != null)
                ns.Dispose();
        }

        /// <summary>
        /// Picks one of four directions from the difference rotated onto the diagonals. rx is dx
        /// minus dy and ry is dx plus dy, and their signs choose the quadrant. Example: from
        /// (10,10) to (10,12) gives dx 0 and dy -2, so rx 2 and ry -2, which is South. Equal points
        /// give West.
        /// </summary>
        public static Direction GetDirection4(Point3D from, Point3D to)
        {
            int dx = from.X - to.X;
            int dy = from.Y - to.Y;

            int rx = dx - dy;
            int ry = dx + dy;

            Direction ret;

            if (rx >= 0 && ry >= 0)
                ret = Direction.West;
            else if (rx >= 0 && ry < 0)
                ret = Direction.South;
            else if (rx < 0 && ry < 0)
                ret = Direction.East;
            else
                ret = Direction.North;

            return ret;
        }

        #region PlayerMobile(ushort charID, Account account) (Anfang)
        /// <summary>
        /// A character of the account that is not in the world yet; DBSync fills it from chars.
        /// </summary>
        public PlayerMobile(ushort charID, Account account)
            : base()
        {
            // Builds a new character object for an account: a fixed backpack, new XP, death and
            // manufacture handlers, and one TrefferzonenInfo per zone slot. Name, stats and skills
            // come later from DBSync.
            InitMembers();

            m_CharID = charID;
            Account = account;

            Backpack pack = new Backpack();
            pack.Movable = false;
            AddItem(pack);

            m_XPHandler = new XPHandler(this);
            m_DeathHandler = new DeathHandler(this);
            m_ManufactureHandler = new ManufactureHandler(this);

            for (int i = 0; i < m_Trefferzonen.Length; i++)
            {
                m_Trefferzonen[i] = new TrefferzonenInfo(this, (Trefferzone)i);
            }
        }
        #endregion (Ende)

        #region PlayerMobile(Serial s) (Anfang)
        /// <summary>
        /// Used when loading a save. Only collections and defaults are created here, and handlers
        /// and hit zones come from Deserialize.
        /// </summary>
        public PlayerMobile(Serial s)
            : base(s)
        {
            InitMembers();
        }

        /// <summary>
        /// Shared by both constructors and run before any other setup, so every collection exists
        /// before the handlers or Deserialize touch it.
        /// </summary>
        private void InitMembers()
        {
            m_VisList = new ArrayList();
            m_AntiMacroTable = new Hashtable();
            m_KnownBy = new AVLBinaryTree();

            m_BankKupfer = new ArrayList();

            m_Professions = new Profession[3];
            for (int i = 0; i < m_Professions.Length; i++)
            {
                m_Professions[i] = new Profession(this);
            }

            m_DressedUpKnownBy = new AVLBinaryTree();

            m_Trefferzonen = new TrefferzonenInfo[7];

            m_LagerarbeiterKisten = new ArrayList();
            // Goes through the property setter, which also calls SendEverything.
            this.ShowMEAddedItemsColored = true;
            this.People = ME.People.Mensch;
        }
        #endregion (Ende)

        #region Deserialize (Anfang)
        /// <summary>
        /// Reads blocks newest-first and falls through with goto case, so a save of version N reads
        /// every block from N down to 0. Example: a version 12 save starts at the unconscious flag
        /// and skips boxes, hunger and flags. Versions 15 and 16 read flags, version 14 and 15 read
        /// Hunger, and 16 does not.
        /// </summary>
        public override void Deserialize( GenericReader reader )
        {
            base.Deserialize( reader );
            // Set directly rather than through the property, so loading does not call
            // WeatherCycle.UpdateWeather.
            m_WeatherRegion = Region;

            int version = reader.ReadInt();

            switch ( version )
            {
                case 15:
                case 16:
                {
                    m_PlayerMobileFlags = reader.ReadInt();
                    goto case 14;
                }
                case 14:
                {
                    if (version < 16)
                        this.Hunger = reader.ReadInt();
                    goto case 13;
                }

                case 13:
                {
                    int amount = reader.ReadInt();
                    for (int i = 0; i < amount; i++)
                    {
                        m_LagerarbeiterKisten.Add(new LagerarbeiterEntry(reader.ReadUShort(), (LagerarbeiterKiste)reader.ReadItem()));
                    }
                    goto case 12;
                }
                case 12:
                {
                    m_Unconscious = reader.ReadBool();
                    goto case 11;
                }
                case 11:
                {
                    for (int i = 0; i < m_Trefferzonen.Length; i++)
                    {
                        m_Trefferzonen[i] = TrefferzonenInfo.Deserialize(this, reader);
                    }
                    goto case 10;
                }
                case 10:
                {
                    m_DynProfile = reader.ReadString();
                    goto case 9;
                }
                case 9:
                {
                    int amount = reader.ReadInt();
                    for (int i = 0; i < amount; i++)
                    {
                        m_DressedUpKnownBy.Add(reader.ReadInt(), reader.ReadString());
                    }
                    goto case 8;
                }
                case 8:
                {
                    m_PermaLanguage = (Languages)reader.ReadInt();
                    goto case 7;
                }
                case 7:
                {
                    m_XPHandler = XPHandler.Deserialize(reader);
                    goto case 6;
                }
                case 6:
                {
                    m_DeathHandler = DeathHandler.Deserialize(reader);
                    goto case 5;
                }
                case 5:
                {
                    m_ManufactureHandler = ManufactureHandler.Deserialize(reader);
                    goto case 4;
                }
                case 4:
                {
                    this.m_LastLocation = reader.ReadPoint3D();
                    this.m_LastMap = reader.ReadMap();
                    this.m_Jailed = reader.ReadBool();
                    this.m_Catched = reader.ReadBool();
                    goto case 3;
                }
                case 3:
                {
                    int amount = reader.ReadInt();
                    for (int i = 0; i < amount; i++)
                    {
                        m_BankKupfer.Add(new BankEntry(reader.ReadInt(), reader.ReadInt()));
                    }
                    goto case 2;
                }
                case 2:
                {
                    int amount = reader.ReadInt();
                    for (int i = 0; i < amount; i++)
                    {
                        m_KnownBy.Add(reader.ReadInt(), reader.ReadString());
                    }
                    goto case 1;
                }
                case 1:
                {
                    m_CharID = reader.ReadUShort();
                    m_Disguised = reader.ReadBool();
                    m_DressedUp = reader.ReadBool();
                    goto case 0;
                }
                case 0:
                {
                    m_GameTime = reader.ReadTimeSpan();
                    break;
                }
            }

            // Stabled pets are flagged as stabled again after load.
            foreach (object o in Stabled)
            {
                BaseNPC bn = o as BaseNPC;
                if (bn != null)
                {
                    bn.IsStabled = true;
                }
            }
        }
        #endregion (Ende)

        #region Serialize (Anfang)
        /// <summary>
        /// Writes version 16 and then the same blocks Deserialize reads, in the same order. A new
        /// field must be written right after the version number and read in a new top case that
        /// falls through to the current one.
        /// </summary>
        public override void Serialize( GenericWriter writer )
        {
            base.Serialize( writer );

            writer.Write( 16 );
            
            //Version 16
            writer.Write(m_PlayerMobileFlags);

            writer.Write(m_LagerarbeiterKisten.Count);
            for (int i = 0; i < m_LagerarbeiterKisten.Count; i++)
            {
                LagerarbeiterEntry le = (LagerarbeiterEntry)m_LagerarbeiterKisten[i];
                writer.Write(le.WorkerVendorID);
                writer.Write(le.Box);
            }
            
            writer.Write(m_Unconscious);
            
            for (int i = 0; i < m_Trefferzonen.Length; i++)
            {
                m_Trefferzonen[i].Serialize(writer);
            }

            writer.Write(m_DynProfile);
            
            writer.Write(m_DressedUpKnownBy.Count);
            // Keys are copied once so the index loop can pair each key with its value. The count
            // written first tells Deserialize how many pairs follow.
            ArrayList _dressupKeylist = new ArrayList(m_DressedUpKnownBy.Keys);
            for (int i = 0; i < m_DressedUpKnownBy.Count; i++)
            {
                writer.Write((int)_dressupKeylist[i]);
                writer.Write((string)(m_DressedUpKnownBy[_dressupKeylist[i]]));
            }
            
            writer.Write((int)m_PermaLanguage);
            
            m_XPHandler.Serialize(writer);
            
            m_DeathHandler.Serialize(writer);
            
            m_ManufactureHandler.Serialize(writer);
            
            writer.Write(m_LastLocation);
            writer.Write(m_LastMap);
            writer.Write(m_Jailed);
            writer.Write(m_Catched);
            
            writer.Write(m_BankKupfer.Count);
            for (int i = 0; i < m_BankKupfer.Count; i++)
            {
                BankEntry be = (BankEntry)(m_BankKupfer[i]);
                writer.Write(be.Kupfer);
                writer.Write(be.RegionID);
            }

            writer.Write(m_KnownBy.Count);
            ArrayList keylist = new ArrayList(m_KnownBy.Keys);
            for (int i = 0; i < m_KnownBy.Count; i++)
            {
                writer.Write((int)keylist[i]);
                writer.Write((string)(m_KnownBy[keylist[i]]));
            }

            writer.Write(m_CharID);
            writer.Write(m_Disguised);
            writer.Write(m_DressedUp);

            // Drops anti-macro entries whose timestamp is past the expiry. Keys are collected
            // first because a Hashtable cannot change while it is enumerated, and nothing from
            // this table is written.
            foreach (Hashtable _loopnamehashtable in m_AntiMacroTable.Values)
            {
                ArrayList _toremove = new ArrayList();
                foreach (DictionaryEntry _loopentry in _loopnamehashtable)
                {
                    CountAndTimeStamp _loopnames = (CountAndTimeStamp)_loopentry.Value;
                    if (_loopnames.TimeStamp + SkillCheck.AntiMacroExpire <= DateTime.Now)
                        _toremove.Add(_loopentry.Key);
                }
                for (int i = 0; i < _toremove.Count; i++)
                {
                    _loopnamehashtable.Remove(_toremove[i]);
                }
            }
    
            // Includes the running session when a client is attached.
            writer.Write(GameTime);
        }
        #endregion (Ende)
		
		#region DBSync (Anfang)
		/// <summary>
		/// Loads the character's row for the running server type and applies name, title, access
		/// level, type, people, gender, appearance, professions, points, XP, stats, skills and
		/// hair. Column indices follow the SELECT list, so a new column must be appended or every
		/// later index moved. An empty result is logged, the connection is closed, and false is
		/// returned.
		/// </summary>
		public bool DBSync()
		{
			object[][] data = ME.Database.Database.ExecuteQuery(
				"SELECT serial, charid, name, titel, accountid, accesslevel, chartype, volk, geschlecht, rp_alter, hautfarbe, profession_1, professionsstufe_1, profession_2, professionsstufe_2, profession_3, professionsstufe_3, vergebene_ausbilderpunkte, verfuegbare_ausbilderpunkte, letzter_ausbildungszeitpunkt, level, xp, leben, forschungspunkte, dyn_profil, fix_profil, klugheit, intuition, fingerfertigkeit, gewandtheit, konstitution,  koerperkraft, fernkampf,  klingenwaffen, Schaftwaffen, Stangenwaffen, waffenlos, parieren, taktik, waffenkunde, ruestungskunde, alchemie, giftkunde, pflanzenkraeuterkunde, anatomie, identifizieren, stofflederkunde, lebensmittelkunde, werkzeugkunde, forstwirtschaft, tierzucht, naturkunde, ackerbau, orientierung, fischen, tierehueten, spurenlesen, finden, verstecken, schleichen, spezialfertigkeit, kartographie, schreibenzeichnen, musizieren, kunstfertigkeit, schmecken, heilen, heilentiere, schloesserknacken, taschendiebstahl, durchsuchen, schmieden, bergbau, schneidern, steinbearbeitung, feinwerken, holzbearbeitung, kochenbacken, gravieren, holzfaellen, entschaerfen, tierezaehmen, accessflags, bodyid, professionssteigerungspunkte, haare, bart, haarfarbe, bartfarbe FROM chars WHERE charid='{1}' AND aktiviert='1' AND testserver='{0}' LIMIT 1",
				(int)Config.ServerType, this.CharID.ToString());

			if (ME.Database.Database.IsEmptyResult(data))
			{
				ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "Leeres Resultat bei DBSync() für charID " + this.m_CharID);

				NetState.Dispose();
				return false;
			}

			Name = (string)data[0][2];
			Title = (string)data[0][3];

			#region Werte aktualisieren
			///Accesslevel aus der Char-Table, geändert mit default oder ingame, Account-Level wird in Basemobile.AccessLevel.get aus Accounttabelle geholt
			try
			{
				AccessLevel accessLevel = (AccessLevel)Enum.Parse(typeof(AccessLevel), (string)data[0][5], true);

                // The character's level is taken on a test server, or when it does not exceed the
                // account level. A higher level is replaced by the account level and logged.
                // Example: an account at Counselor with a GameMaster row on a live server ends at
                // Counselor.
                if (Config.ServerType == ServerType.Test || accessLevel <= Account.AccessLevel)
                {
                    if (accessLevel != AccessLevel)
                    {
                        //verhindern, dass Account-Level von Char-Level gekillt wird
                        AccessLevel = accessLevel;
                    }
                }
                else
                {
                    AccessLevel = Account.AccessLevel;
                    CharLog.Log(LoggingService.server, CharLogType.mediumcharerror, this, "Hoeheres AccessLevel in Char-Table als in Account-Table bei CharID " + m_CharID.ToString());
                }
			}
			catch (Exception e)
			{
                
                // If parsing fails, for example on a null column, the character falls back to
                // Player and the details are logged.
                AccessLevel = AccessLevel.Player;
				ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "AccessLevel in DBSync von CharID " + m_CharID.ToString() + " nicht gesetzt", e.ToString());
                Console.WriteLine("PM-DBSync Null:");
                Console.WriteLine(e.StackTrace);
                ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "Info PM.DBsync(): data[0][5]==null: " + (data[0] [5]== null) + ", account==null: " + (Account == null));
            }
			//CharType
			try
			{
				// An unparseable type falls back to CharType.Player.
				m_CharType = (CharType)Enum.Parse(typeof(CharType), (string)data[0][6], true);
			}
			catch (Exception e)
			{
                Console.WriteLine((string)data[0][6]);
                Console.WriteLine(data[0][6].ToString());
				m_CharType = CharType.Player;
				CharLog.Log(LoggingService.core, CharLogType.mediumcharerror, "CharType in DBSync von CharID " + m_CharID.ToString() + " nicht gesetzt", e.ToString());
			}
			//Volk: ertsmal das Volk (mit Starting-Language)
            this.People = People.GetInstance((PeopleID)(byte)data[0][7]);
            //Geschlecht
            this.Female = ((string)data[0][8]).StartsWith("w");
        	//RP-Alter
			m_RPAlter = (ushort)data[0][9];
			//Hautfarbe
			Hue = (int)data[0][10];
			//erste Profession
			if (data[0][11] != null && !(data[0][11] is DBNull) && data[0][12] != null && !(data[0][12] is DBNull))
			{
				// A slot gets a real profession only when both its ID and stage columns are set.
				// Otherwise it becomes an empty Profession, so the three slots are never null
				// after DBSync.
				Professions[0] = new Profession((ProfessionID)(ushort)data[0][11], (ProfessionsStufe)(byte)data[0][12], this);
			}
			else
			{
				Professions[0] = new Profession(this);
			}
						//zweite Profession
			if (data[0][13] != null && !(data[0][13] is DBNull) && data[0][14] != null && !(data[0][14] is DBNull))
			{
				m_Professions[1] = new Profession((ProfessionID)(ushort)data[0][13], (ProfessionsStufe)(byte)data[0][14], this);
			}
			else
			{
				m_Professions[1] = new Profession(this);
			}
						//dritte Profession
			if (data[0][15] != null && !(data[0][15] is DBNull) && data[0][16] != null && !(data[0][16] is DBNull))
			{
                m_Professions[2] = new Profession((ProfessionID)(ushort)data[0][15], (ProfessionsStufe)(byte)data[0][16], this);
			}
			else
			{
                m_Professions[2] = new Profession(this);
			}
			//vergebene Ausbilderpunkte
            m_VergebeneAusbilderpunkte = (ushort)data[0][17];
			//verfügbare Ausbilderpunkte
			this.VerfuegbareAusbilderpunkte = (byte)data[0][18];
			m_LetzerAusbildungszeitpunkt = (DateTime)data[0][19];
			//Level
			m_XPHandler.Level = (byte)data[0][20];
			//XP
			m_XPHandler.GesamtXP = (uint)data[0][21];
			//Leben(Rest)
			m_RemainingDeaths = (byte)data[0][22];
			//Forschungspunkte
			m_Forschungspunkte = (byte)data[0][23];
			//profil
			m_DynProfile = (string)data[0][24];
			Profile = (string)data[0][25];
			//Attribute
			OrigKlugheit = (ushort)((byte)(data[0][26]));
			OrigIntuition = (ushort)((byte)(data[0][27]));
			OrigFingerfertigkeit = (ushort)((byte)(data[0][28]));
			OrigGewandtheit = (ushort)((byte)(data[0][29]));
			OrigKonstitution = (ushort)((byte)(data[0][30]));
			OrigKoerperkraft = (ushort)((byte)(data[0][31]));
			//Skills
			Skills.Fernkampf.Base = (byte)(data[0][32]);
			Skills.Klingenwaffen.Base = (byte)(data[0][33]);
            Skills.Schaftwaffen.Base = (byte)(data[0][34]);
            Skills.Stangenwaffen.Base = (byte)(data[0][35]);
            Skills.Waffenlos.Base = (byte)(data[0][36]);
            Skills.Parieren.Base = (byte)(data[0][37]);
            Skills.Taktik.Base = (byte)(data[0][38]);
            Skills.Waffenkunde.Base = (byte)(data[0][39]);
            Skills.Ruestungskunde.Base = (byte)(data[0][40]);
            Skills.Alchemie.Base = (byte)(data[0][41]);
            Skills.Giftkunde.Base = (byte)(data[0][42]);
            Skills.PflanzenKraeuterkunde.Base = (byte)(data[0][43]);
            Skills.Anatomie.Base = (byte)(data[0][44]);
            Skills.Identifizieren.Base = (byte)(data[0][45]);
			Skills.StoffLederkunde.Base = (byte)(data[0][46]);
			Skills.Lebensmittelkunde.Base = (byte)(data[0][47]);
			Skills.Werkzeugkunde.Base = (byte)(data[0][48]);
			Skills.Forstwirtschaft.Base = (byte)(data[0][49]);
            Skills.Naturkunde.Base = (byte)(data[0][51]);
            Skills.Ackerbau.Base = (byte)(data[0][52]);
            Skills.Orientierung.Base = (byte)(data[0][53]);
            Skills.Fischen.Base = (byte)(data[0][54]);
            Skills.TiereHueten.Base = (byte)(data[0][55]);
            Skills.Spurenlesen.Base = (byte)(data[0][56]);
            Skills.Finden.Base = (byte)(data[0][57]);
            Skills.Verstecken.Base = (byte)(data[0][58]);
            Skills.Schleichen.Base = (byte)(data[0][59]);
            Skills.Spezialfertigkeit.Base = (byte)(data[0][60]);
            Skills.Kartographie.Base = (byte)(data[0][61]);
            Skills.SchreibenZeichnen.Base = (byte)(data[0][62]);
            Skills.Musizieren.Base = (byte)(data[0][63]);
            Skills.Kunstfertigkeit.Base = (byte)(data[0][64]);
			Skills.Schmecken.Base = (byte)(data[0][65]);
            Skills.Heilen.Base = (byte)(data[0][66]);
            Skills.TiereHeilen.Base = (byte)(data[0][67]);
            Skills.Schloesserknacken.Base = (byte)(data[0][68]);
            Skills.Taschendiebstahl.Base = (byte)(data[0][69]);
            Skills.Durchsuchen.Base = (byte)(data[0][70]);
            Skills.Schmieden.Base = (byte)(data[0][71]);
            Skills.Bergbau.Base = (byte)(data[0][72]);
            Skills.Schneidern.Base = (byte)(data[0][73]);
            Skills.Steinbearbeitung.Base = (byte)(data[0][74]);
            Skills.Feinwerken.Base = (byte)(data[0][75]);
			Skills.Holzbearbeitung.Base = (byte)(data[0][76]);
            Skills.KochenBacken.Base = (byte)(data[0][77]);
            Skills.Gravieren.Base = (byte)(data[0][78]);
            Skills.Holzfaellen.Base = (byte)(data[0][79]);
            Skills.Entschaerfen.Base = (byte)(data[0][80]);
            Skills.TiereZaehmen.Base = (byte)(data[0][81]);
			//Accessflags
			AccessFlags = (ulong)(data[0][82]);
			//Volk-Aussehen
            Body = (Body)((ushort)(data[0][83]));
			//Profession-Steigerung
			m_ProfessionsSteigerungsPunkte = (byte)data[0][84];
            
			//Haare
			int hair = (int)data[0][85];
			// An existing hair item is deleted when the row has no hair (0) or a different item
			// ID. A new unmovable hair item is then added when none remains and the row names one.
			// The hue is set afterwards for whichever item is now worn.
			if (Hair != null)
				if (hair == 0 || hair != Hair.ItemID)
					Hair.Delete();
			if ((Hair == null) && (hair != 0))
			{
				Item helper = new Item(hair);
				helper.Layer = Layer.Hair;
				helper.Movable = false;
				helper.Name = "Haare";
				AddItem(helper);
			}
			//Bart
			int beard = (int)data[0][86];
			// Beard follows the same replace-then-create rule as hair, on the facial hair layer.
			if (Beard != null)
				if (beard == 0 || beard != Beard.ItemID)
					Beard.Delete();
			if ((Beard == null) && (beard != 0))
			{
				Item _hairpart = new Item(beard);
				_hairpart.Layer = Layer.FacialHair;
				_hairpart.Movable = false;
				_hairpart.Name = "Bart";
				AddItem(_hairpart);
			}
			//Haarfarbe
			if (Hair != null)
				Hair.Hue = (int)data[0][87];
			//Bartfarbe
			if (Beard != null)
				Beard.Hue = (int)data[0][88];
			#endregion
			#region neue Char-Aktionen
			//Sprachen
			if (KnownLanguages == 0)
			{
                // KnownLanguages still being 0 marks a character's first entry. It gets the
                // people's starting languages and animation size, start items and first recipes,
                // and is parked on the Internal map with its logout point set to the people's
                // start location.
                KnownLanguages = m_People.StartingLanguages;
                #region Anpassung an Völkerspezifische Breite/Höhe
				AnimationWidth = m_People.GetAnimationWidth();
				AnimationHeight = m_People.GetAnimationHeight();
                #endregion
              #region neue StartItems für Völker (Anfang)
				StartItemCreator.CreateItems(this);
            #endregion neue StartItems für Völker (Ende)
                //lernt erst einmal bestimmte Rezepte
                switch(this.FirstProfession.ID)
                {
                    #region Rundungsklammer ausblenden (Anfang)
                    // Inserts starting recipes for the first profession. Most professions get one
                    // more picked at random from a short list, Waffenschmied gets a fixed set, and
                    // Bauer gets none.
                    case ProfessionID.Bergmann :
                        ME.Database.Database.ExecuteNonQuery("INSERT INTO chars_rezepte(charid, rezeptid) VALUES ({0}, 350), ({0},349), ({0},351), ({0}, 370), ({0}, {1})", this.CharID, Utility.RandomList(new int[]{379,376,391}));
                        break;
                    case ProfessionID.Holzfäller :
                        ME.Database.Database.ExecuteNonQuery("INSERT INTO chars_rezepte(charid, rezeptid) VALUES ({0}, 335), ({0},325), ({0}, 373), ({0}, 347), ({0}, {1})", this.CharID, Utility.RandomList(new int[]{336,327,342}));
                        break;
                    case ProfessionID.Fischer :
                        ME.Database.Database.ExecuteNonQuery("INSERT INTO chars_rezepte(charid, rezeptid) VALUES ({0}, 310), ({0},319), ({0},309), ({0}, 312), ({0}, {1})", this.CharID, Utility.RandomList(new int[]{308,315,311}));
                        break;
                    case ProfessionID.Waffenschmied :
                        ME.Database.Database.ExecuteNonQuery("INSERT INTO chars_rezepte(charid, rezeptid) VALUES ({0}, 122), ({0}, 58), ({0}, 61), ({0}, 80), ({0}, 81), ({0}, 95), ({0}, 55), ({0}, 63)", this.CharID);
                        break;
                    case ProfessionID.Feinschmied :
                        ME.Database.Database.ExecuteNonQuery("INSERT INTO chars_rezepte(charid, rezeptid) VALUES ({0}, 287), ({0}, 58), ({0},132), ({0}, 60),  ({0}, 301), ({0}, {1})", this.CharID, Utility.RandomList(new int[]{122,153,154}));
                        break;
                    case ProfessionID.Schneider :
                        ME.Database.Database.ExecuteNonQuery("INSERT INTO chars_rezepte(charid, rezeptid) VALUES ({0}, 7), ({0}, 30), ({0},12), ({0}, 11),  ({0}, 10), ({0}, {1})", this.CharID, Utility.RandomList(new int[]{23,436}));
                        break;
                    case ProfessionID.Schreiner :
                        ME.Database.Database.ExecuteNonQuery("INSERT INTO chars_rezepte(charid, rezeptid) VALUES ({0}, 123), ({0}, 138), ({0}, 132), ({0}, 372), ({0}, 378), ({0}, {1})", this.CharID, Utility.RandomList(new int[]{401,411}));
                        break;
                    case ProfessionID.Koch :
                        ME.Database.Database.ExecuteNonQuery("INSERT INTO chars_rezepte(charid, rezeptid) VALUES ({0}, 285), ({0}, 284), ({0},243), ({0}, 283), ({0}, 188),  ({0}, 247), ({0}, {1})", this.CharID, Utility.RandomList(new int[] { 248, 158, 245}));
                        break;
                    case ProfessionID.Jaeger :
                        ME.Database.Database.ExecuteNonQuery("INSERT INTO chars_rezepte(charid, rezeptid) VALUES ({0}, 359), ({0},361), ({0},365), ({0}, 366), ({0}, {1})", this.CharID, Utility.RandomList(new int[] { 369, 388, 426}));
                        break;
                    case ProfessionID.Bauer :
                        //nothing for now
                        break;
                        #endregion (Ende)
                }

				LogoutLocation  = m_People.GetStartLocation();
				LogoutMap = Map.Mittelerde;

                this.Map = Map.Internal;
			}
		#endregion

            return true;
        }
        #endregion (Ende)

        #region DoSpeech (Anfang)
		/// <summary>
		/// Text taken as a command goes no further. With a permanent language set, regular, yelled
		/// or whispered text not starting with an asterisk is prefixed with the language's short
		/// name and spoken in that language. Everything else is spoken in the common language.
		/// </summary>
		public override void DoSpeech(string text, int[] keywords, MessageType type, int hue)
		{
			if (Deleted)
				return;

			if (Commands.Handle(this, text))
				return;


			if (m_PermaLanguage != Languages.CommonLanguage)
			{
				if ((type == MessageType.Regular || type == MessageType.Yell || type == MessageType.Whisper) && text[0] != '*')
				{
                    text = String.Format("({0}) {1}", LanguageUtility.GetShortName(m_PermaLanguage), text);
					DoSpeech(text, keywords, type, hue, m_PermaLanguage);
					return;
				}
			}
			DoSpeech(text, keywords, type, hue, Languages.CommonLanguage);

		}
		public void DoSpeech(string text, int[] keywords, MessageType type, int hue, Languages lang)
		{
			if (Deleted)
				return;
			
			// A leading asterisk marks an emote. Regular speech starting with it is sent as an
			// emote in the common language, so every listener understands it.
			bool needsRandomationMessage = text.StartsWith("*");
			// Hearing range in tiles: 15 for regular speech and emotes, 2 for whispers, 18 for
			// yells.
			int range = 15;
			MessageType sendType = type;

			switch (type)
			{
				case MessageType.Regular:
					if (needsRandomationMessage)
					{
						sendType = MessageType.Emote;
						lang = Languages.CommonLanguage;
                        range = 15;
						CharLog.Log(LoggingService.sprache, CharLogType.emote, this, text, lang.ToString());
                        m_XPHandler.TryAddXP(0, XPType.Rollenspiel);
					}
					else
					{
						SpeechHue = hue;
						CharLog.Log(LoggingService.sprache, CharLogType.sprache, this, text, lang.ToString());
                        m_XPHandler.TryAddXP(0, XPType.Rollenspiel);
					}
					break;
				case MessageType.Emote:
					EmoteHue = hue;
					CharLog.Log(LoggingService.sprache, CharLogType.emote, this, text, lang.ToString());
                    m_XPHandler.TryAddXP(0, XPType.Rollenspiel);
					break;
                // type becomes Regular for the event and packets, while sendType stays System.
                // That makes langSpoke false, so every player hearer gets the real text.
                case MessageType.System:
                    type = MessageType.Regular;
                    break;
				case MessageType.Whisper:
					WhisperHue = hue;
					range = 2;
					CharLog.Log(LoggingService.sprache, CharLogType.sprache, this, text, lang.ToString());
                    m_XPHandler.TryAddXP(0, XPType.Rollenspiel);
					break;
				case MessageType.Yell:
					YellHue = hue;
					range = 18;
					CharLog.Log(LoggingService.sprache, CharLogType.sprache, this, text, lang.ToString());
                    m_XPHandler.TryAddXP(0, XPType.Rollenspiel);
					break;
			}

			// Event handlers, the region and OnSaid can block the message or rewrite it. The
			// possibly changed text is what hearers receive, and empty text ends here.
			SpeechEventArgs regArgs = new SpeechEventArgs(this, text, type, hue, keywords);

			EventSink.InvokeSpeech(regArgs);
			Region.OnSpeech(regArgs);
			OnSaid(regArgs);

			if (regArgs.Blocked)
				return;

			text = regArgs.Speech;

			if (text == null || text.Length <= 0)
				return;

			// Hearers are mobiles in range that can see the speaker and have a client. itemDrops
			// collects mobiles and items, including those nested in containers, that handle
			// speech.
			ArrayList hearers = new ArrayList();
			ArrayList itemDrops = new ArrayList();
			if (this.Map != null)
			{
				IPooledEnumerable eable = this.Map.GetObjectsInRange(this.Location, range);
				foreach (object o in eable )
				{
					if (o is Mobile)
					{
						Mobile m = (Mobile)o;
						if (!m.CanSee(this))
							continue;

						if (m.NetState != null)
							hearers.Add(m);

						if (m.HandlesOnSpeech(this))
							itemDrops.Add(m);

						for (int j = 0; j < m.Items.Count; ++j)
						{
							Item item = (Item)m.Items[j];

							if (item.HandlesOnSpeech)
								itemDrops.Add(item);

							if (item is Container)
								AddSpeechItemsFrom(itemDrops, (Container)item);
						}
					}
					else if (o is Item)
					{
						if (((Item)o).HandlesOnSpeech)
							itemDrops.Add(o);

						if (o is Container)
							AddSpeechItemsFrom(itemDrops, (Container)o);
					}
				}
				ProcessDelta();
				// One garbled sentence of the same length is made per call and shared by every
				// hearer who does not understand the language.
				string randomText = LanguageUtility.GetRandomSentence(lang, text.Length);
				Packet regMessage = new UnicodeMessage(this.Serial, (int)this.Body, type, hue, 0, "", Name, text);
				Packet langMessage = new UnicodeMessage(this.Serial, (int)this.Body, type, hue, 0, "", Name, randomText);

				SpeechEventArgs langArgs = null;
                
				langArgs = new SpeechEventArgs(this, randomText, sendType, hue, null);
                bool langSpoke = (sendType == MessageType.Regular || sendType == MessageType.Whisper || sendType == MessageType.Yell);

				for (int i = 0; i < hearers.Count; ++i)
				{
					Mobile m = (Mobile)hearers[i];
                    // The speaker, staff hearers and a speaker wearing the GM suit always
                    // understand. Everyone else understands only if the language is among their
                    // KnownLanguages.
                    bool understand = (m == this || m.AccessLevel > AccessLevel.Player || IsGM || LanguageUtility.UnderstandsLanguage(lang, m.KnownLanguages));
					// Listeners that are not players get the event directly, with the real or the
					// garbled text.
					if (!(m is PlayerMobile))
					{
                        if (understand)
                            m.OnSpeech(regArgs);
                        else
                            m.OnSpeech(langArgs);
                    }

					NetState ns = m.NetState;

					if (ns != null && m is PlayerMobile)
                    {
                        PlayerMobile pm = m as PlayerMobile;
                        bool isNameKnown = IsRealNameKnownBy(pm); 
                        // Staff always get the real text under the real name. Other players get
                        // real or garbled text under the name GetNameFor resolves for them, with
                        // the real name only when isNameKnown is true.
                        if (pm.AccessLevel > AccessLevel.Player)
						{
                            ns.Send(regMessage);
                        }
						else
						{
                            if (langSpoke)
                            {
                                if (understand)
                                {
                                    if (isNameKnown)
                                        pm.Send(regMessage);
                                    else
                                        pm.Send(new UnicodeMessage(Serial, (int)Body, type, hue, 0, "", GetNameFor(pm), text));
                                }
                                else
                                {
                                    if (isNameKnown)
                                        pm.Send(langMessage);
                                    else
                                        pm.Send(new UnicodeMessage(Serial, (int)Body, type, hue, 0, "", GetNameFor(pm), randomText));
                                }
                            }
                            else
                            {
                                if (isNameKnown)
                                    pm.Send(regMessage);
                                else
                                    pm.Send(new UnicodeMessage(Serial, (int)Body, type, hue, 0, "", GetNameFor(pm), text));
                            }
                        }
                    }
				}

				// Speech-handling mobiles and items are told nearest first, and each gets the
				// original event arguments.
				if (itemDrops.Count > 1)
					itemDrops.Sort(LocationComparer.GetInstance(this.Location));

				for (int i = 0; i < itemDrops.Count; ++i)
				{
					object o = itemDrops[i];

					if (o is Mobile)
					{
						Mobile m = (Mobile)o;
						
						m.OnSpeech(regArgs);
					}
					else
					{
						Item item = (Item)o;

						item.OnSpeech(regArgs);
					}
				}
			}
		}
		#endregion (Ende)
        
		#region AddSpeechItemsFrom (Anfang)
        /// <summary>
        /// Adds speech-handling items depth-first, recursing into every nested container.
        /// </summary>
        private void AddSpeechItemsFrom(ArrayList list, Container cont)
        {
            for (int i = 0; i < cont.Items.Count; ++i)
            {
                Item item = (Item)cont.Items[i];

                if (item.HandlesOnSpeech)
                    list.Add(item);

                if (item is Container)
                    AddSpeechItemsFrom(list, (Container)item);
            }
        }
		#endregion (Ende)

        #region AddCharToKnownByList (Anfang)
		/// <summary>
		/// The key is the observer's serial. An empty name records that the observer knows the real
		/// name, so GetNameFor then returns Name.
		/// </summary>
		public void AddCharToKnownByList(Mobile charToAdd, string name)
		{
            m_KnownBy.Add(charToAdd.Serial.Value, name);
		}

        public void AddCharToKnownByList(Mobile charToAdd)
        {
            m_KnownBy.Add(charToAdd.Serial.Value, String.Empty);
        }
		#endregion (Ende)

        /// <summary>
        /// Same as AddCharToKnownByList, but for the list used while dressed up.
        /// </summary>
        public void AddCharToDressedUpKnownByList(Mobile charToAdd, string name)
        {
            m_DressedUpKnownBy.Add(charToAdd.Serial.Value, name);
        }

        public void AddCharToDressedUpKnownByList(Mobile charToAdd)
        {
            this.AddCharToDressedUpKnownByList(charToAdd, String.Empty);
        }

        public bool IsRealNameKnownBy(PlayerMobile mob)
        {
            // Staff listeners, a speaker wearing the GM suit and non-human bodies always count as
            // known.
            if (IsGM || mob.AccessLevel > AccessLevel.Player || !this.Body.IsHuman)
                return true;
            if (this.DressedUp && (m_DressedUpKnownBy[mob.Serial.Value] as string) == String.Empty)
                return true;
            return (mob.m_KnownBy[mob.Serial.Value] as string) == String.Empty;
        }

		#region GetNameFor (Anfang)
		/// <summary>
		/// Returns the real Name to itself, to non-players, when the speaker is a suited GM, and to
		/// staff. For other players it looks up the observer in the list for the current state. An
		/// empty stored name gives Name, another string gives that alias, and no entry gives
		/// m_Unknown.
		/// </summary>
		public string GetNameFor(Mobile source)
		{
            if (this == source)
            {
                return Name;
            }

            if (source is PlayerMobile == false)
            {
                return Name;
            }
            
            if (IsGM)
			{
                return Name;
			}

            if (source.AccessLevel > AccessLevel.Player)
            {
                return Name;
            }

            if (this.DressedUp)
            {
                if (m_DressedUpKnownBy.Contains(source.Serial.Value))
                {
                    string _knownname = m_DressedUpKnownBy[source.Serial.Value] as string;
                    if (_knownname == String.Empty)
                        return Name;
                    return _knownname;
                }
                return m_Unknown;
            }
            else
            {
                // While disguised and not dressed up, every ordinary player gets m_Unknown, even
                // one who is in the known list.
                if (!this.Disguised && m_KnownBy.ContainsKey(source.Serial.Value))
                {
                    string _knownname = m_KnownBy[source.Serial.Value] as string;
                    if (_knownname == String.Empty)
                        return Name;
                    return _knownname;
               
                }
                else
                {
                    return m_Unknown;
                }
            }
        }
		#endregion (Ende)

		#region ShowNameTo (Anfang)
		/// <summary>
		/// Sends two private label lines above the character, a descriptive line followed by the
		/// given name. Inhuman bodies get only the name.
		/// </summary>
		private void ShowNameTo(Mobile source, NameType actNameType, string _name)
		{
            switch (actNameType)
			{
                case NameType.GM:
                    // The GM line shows the Title in bracket tags with hue 1, above the resolved
                    // name.
                    string _gmtext = m_ClickStartTag + Title + m_ClickEndTag;

					PrivateOverheadMessage(MessageType.Label, 1, _gmtext, source.NetState);
					PrivateOverheadMessage(MessageType.Label, 1, _name, source.NetState);
					break;
				case NameType.Player:
					// Disguise wins over dressing up. A disguised character shows only the masked
					// label. A dressed-up one adds the dressed-up word after people and gender,
					// and others show people and gender in the click brackets.
					string _text = this.Disguised ? ("[- vermummt -]") :
                        (DressedUp ?
                        (String.Format("{0}{1}, {2}, verkleidet{3}",
                        m_ClickStartTag,
                        People.GetName(),
                        Female ? m_GenderFemale : m_GenderMale,
                        m_ClickEndTag))
						:	
						(String.Format("{0}{1}, {2}{3}",
                        m_ClickStartTag,
                        People.GetName(),
                        Female ? m_GenderFemale : m_GenderMale,
                        m_ClickEndTag))
                        );
					
					PrivateOverheadMessage(MessageType.Label, this.NameHue, _text, source.NetState);
					PrivateOverheadMessage(MessageType.Label, this.NameHue, _name, source.NetState);
					break;
				case NameType.Detail:
					// Shown to self and staff: an access level line, then any disguise and
					// dress-up markers with people and gender, then the name resolved for the
					// viewer.
					PrivateOverheadMessage(MessageType.Label, this.NameHue, m_ClickStartTag + AccessLevel + m_ClickEndTag, source.NetState);
					
					string _texttest = m_ClickStartTag;

					if (Disguised)
						_texttest += "vermummt, ";

					if (DressedUp)
						_texttest += "verkleidet, ";

					_texttest += String.Format("{0}, {1}{2}", People.GetName(), Female ? m_GenderFemale : m_GenderMale, m_ClickEndTag);

					PrivateOverheadMessage(MessageType.Label, NameHue, _texttest, source.NetState);
					PrivateOverheadMessage(MessageType.Label, NameHue, _name, source.NetState);
					break;
				case NameType.Inhuman:
					PrivateOverheadMessage(MessageType.Label, NameHue, _name, source.NetState);
					break;
			}
        }
        #endregion (Ende)
		
		#region PublicOverheadMessage (Anfang)
		/// <summary>
		/// Overloads without noLineOfSight pass true, so line of sight is not checked by default.
		/// Each client in range whose mobile can see the character gets the name GetNameFor
		/// resolves for that client's mobile.
		/// </summary>
		public override void PublicOverheadMessage(MessageType type, int hue, int number)
		{
			PublicOverheadMessage(type, hue, number, "", true);
		}

		public override void PublicOverheadMessage(MessageType type, int hue, string text)
		{
			PublicOverheadMessage(type, hue, text, true);
		}

		public override void PublicOverheadMessage(MessageType type, int hue, int number, string args)
		{
			PublicOverheadMessage(type, hue, number, args, true);
		}
		
		public override void PublicOverheadMessage(MessageType type, int hue, int number, string args, bool noLineOfSight)
		{

            if (this.Map != null)
            {
                IPooledEnumerable eable = this.Map.GetClientsInRange(this.Location);
                foreach (NetState state in eable)
                {
                    if (state.Mobile.CanSee(this))
                    {
                        if ((noLineOfSight) || state.Mobile.InLOS(this))
                        {
                            state.Send(new MessageLocalized(Serial, Body, type, hue, 0, number, GetNameFor(state.Mobile), args));
                        }
                    }
                }
                eable.Free();
            }
		}

		public override void PublicOverheadMessage(MessageType type, int hue, string text, bool noLineOfSight)
		{
			if (this.Map != null)
			{
				IPooledEnumerable eable = this.Map.GetClientsInRange(this.Location);
				foreach (NetState state in eable)
				{
					if (state.Mobile.CanSee(this))
					{
						if ((noLineOfSight) || state.Mobile.InLOS(this))
						{
                            state.Send(new UnicodeMessage(Serial, Body, type, hue, 0, Language, GetNameFor(state.Mobile), text));
						}
					}
				}
				eable.Free();
			}
		}

		public override void PublicOverheadMessage(MessageType type, int hue, int number, AffixType affixType, string affix, string args)
		{
			PublicOverheadMessage(type, hue, number, affixType, affix, args, true);
		}

		public override void PublicOverheadMessage(MessageType type, int hue, int number, AffixType affixType, string affix, string args, bool noLineOfSight)
		{
			if (this.Map != null)
			{
				IPooledEnumerable eable = this.Map.GetClientsInRange(this.Location);
				foreach (NetState state in eable)
				{
					if (state.Mobile.CanSee(this))
					{
						if ((noLineOfSight) || state.Mobile.InLOS(this))
						{
							state.Send(new MessageLocalizedAffix(Serial, Body, type, hue, 0, number, GetNameFor(state.Mobile), affixType, affix, args));
						}
					}
				}
				eable.Free();
			}
		}
		#endregion (Ende)

		#region NonlocalOverheadMessage (Anfang)
		public override void NonlocalOverheadMessage(MessageType type, int hue, int number)
		{
			NonlocalOverheadMessage(type, hue, number, "");
		}

		/// <summary>
		/// Skips the character's own client. Other clients in range that can see it get the text
		/// with their own resolved name, and line of sight is not checked.
		/// </summary>
		public override void NonlocalOverheadMessage(MessageType type, int hue, string text)
		{
            if (this.Map != null)
            {
                IPooledEnumerable eable = this.Map.GetClientsInRange(this.Location);
                foreach (NetState state in eable)
                {
                    if (state != this.NetState && state.Mobile.CanSee(this))
                    {
                        state.Send(new UnicodeMessage(Serial, Body, type, hue, 0, Language, GetNameFor(state.Mobile), text));
                    }
                }
                eable.Free();
            }
		}

		public override void NonlocalOverheadMessage(MessageType type, int hue, int number, string args)
		{
			if (this.Map != null)
			{
				IPooledEnumerable eable = this.Map.GetClientsInRange(this.Location);
				foreach (NetState state in eable)
				{
					if (state != this.NetState && state.Mobile.CanSee(this))
					{
						state.Send(new MessageLocalized(Serial, Body, type, hue, 0, number, GetNameFor(state.Mobile), args));
					}
				}
				eable.Free();
			}
		}
		#endregion (Ende)

		#region PrivateOverheadMessage (Anfang)
		public override void PrivateOverheadMessage(MessageType type, int hue, int number, NetState state)
		{
			PrivateOverheadMessage(type, hue, number, "", state);
		}

		/// <summary>
		/// A null state is ignored. The name in the packet is resolved for that state's mobile.
		/// </summary>
		public override void PrivateOverheadMessage(MessageType type, int hue, string text, NetState state)
		{
			if (state != null)
			{
				state.Send(new UnicodeMessage(Serial, Body, type, hue, 0, Language, GetNameFor(state.Mobile), text));
			}
		}

		public override void PrivateOverheadMessage(MessageType type, int hue, int number, string args, NetState state)
		{
			if (state != null)
			{
				state.Send(new MessageLocalized(Serial, Body, type, hue, 0, number, GetNameFor(state.Mobile), args));

			}
		}
		#endregion (Ende)

		#region GetBankKupfer/SetBankKupfer/AddBankKupfer (Anfang)
		/// <summary>
		/// Returns the balance of the first entry for the region's UId, or 0 when the region has
		/// none.
		/// </summary>
		public int GetBankKupfer(Region region)
		{
            for (int i = 0; i < this.m_BankKupfer.Count; i++)
            {
                BankEntry be = (BankEntry)this.m_BankKupfer[i];
				if (be.RegionID == region.UId)
				{
					return be.Kupfer;
				}
			}
			return 0;
		}

		/// <summary>
		/// Replaces the region's entry with a new one carrying the given amount. The new entry is
		/// appended at the end of the list.
		/// </summary>
		public void SetBankKupfer(Region region, int Kupfer)
		{
            BankEntry newbe = new BankEntry(Kupfer, region.UId);
            for (int i = 0; i < this.m_BankKupfer.Count; i++)
            {
                if (((BankEntry)this.m_BankKupfer[i]).RegionID == region.UId)
                {
                    this.m_BankKupfer.RemoveAt(i);
                    break;
                }
            }
            this.m_BankKupfer.Add(newbe);
		}

        /// <summary>
        /// Adds to the current balance and stores it like SetBankKupfer. Example: a balance of 50
        /// plus 20 stores and returns 70. A region without an entry starts from 0.
        /// </summary>
        public int AddBankKupfer(Region region, int Kupfer)
		{
            BankEntry newbe = new BankEntry(Kupfer, region.UId);
            newbe.Kupfer = this.GetBankKupfer(region) + Kupfer;
            for (int i = 0; i < this.m_BankKupfer.Count; i++)
            {
                if (((BankEntry)this.m_BankKupfer[i]).RegionID == region.UId)
                {
                    this.m_BankKupfer.RemoveAt(i);
                    break;
                }
            }
            this.m_BankKupfer.Add(newbe);
            return newbe.Kupfer;
		}

		/// <summary>
		/// Same as the region overloads, using the region the character stands in.
		/// </summary>
		public int GetBankKupfer()
		{
			return GetBankKupfer(this.Region);
		}

		public void SetBankKupfer(int Kupfer)
		{
			SetBankKupfer(this.Region, Kupfer);
		}

		public int AddBankKupfer(int Kupfer)
		{
			return AddBankKupfer(this.Region, Kupfer);
		}
		#endregion (Ende)

        #region XPForNextLevel (Anfang)
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public uint XPForNextLevel
        {
            get
            {
                return m_XPHandler.GetXPForNextLevel();
            }
        }
        #endregion (Ende)
        #region XPForThisLevel (Anfang)
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public uint XPForThisLevel
        {
            get
            {
                return m_XPHandler.GetXPForThisLevel();
            }
        }
        #endregion (Ende)

        /// <summary>
        /// Returns true only when the character knows the recipe behind this manufacture and has
        /// never used it before. Either way, a known recipe has its use count and last-use time
        /// increased. Example: a first use reads 0 and returns true, and later uses return false.
        /// </summary>
        public bool CanGetSpecialXPFor(ushort manufactureid)
        {
            object[][] data = ME.Database.Database.ExecuteQuery("SELECT benutzt FROM chars_rezepte WHERE charid='{0}' AND rezeptid=(SELECT rezeptid FROM herstellung WHERE her_herstellungsid='{1}') LIMIT 1", m_CharID, manufactureid);
    
            if (!ME.Database.Database.IsEmptyResult(data))
            {
                ME.Database.Database.ExecuteNonQuery("UPDATE chars_rezepte SET benutzt = benutzt + 1, letzte_benutzung = {0} WHERE charid={1} AND rezeptid=(SELECT rezeptid FROM herstellung WHERE her_herstellungsid={2})", ME.Database.Database.GetTimeStamp14(), this.CharID, manufactureid);
                return (uint)data[0][0] == 0;
            }
            return false;
        }

        public bool CanGetSpecialXPForNPC(ushort npcid)
        {
            return false;
        }

        #region Profession-Methoden (Anfang)
        /// <summary>
        /// Training units recorded for this profession, or 0 when no row exists.
        /// </summary>
        public byte GetEducationUnitCountFor(ME.ProfessionID id)
        {
            object[][] data = ME.Database.Database.ExecuteQuery(@"SELECT lerneinheiten FROM ausbildungseinheiten WHERE charid = '{0}' AND profession = '{1}' LIMIT 1", this.m_CharID, (int)id);
            if (!ME.Database.Database.IsEmptyResult(data))
            {
                return (byte)data[0][0];
            }
            return 0;
        }

        /// <summary>
        /// Returns the first slot whose profession has this ID, or null.
        /// GetProfessionIndexByProfessionID returns its index, or -1.
        /// </summary>
        public Profession GetProfessionByProfessionID(ME.ProfessionID id)
        {
            for (int i = 0; i < m_Professions.Length; i++)
            {
                if (m_Professions[i] != null && m_Professions[i].ID == id)
                {
                    return m_Professions[i];
                }
            }
            return null;
        }

        public int GetProfessionIndexByProfessionID(ME.ProfessionID id)
        {
            for (int i = 0; i < m_Professions.Length; i++)
            {
                if (m_Professions[i] != null && m_Professions[i].ID == id)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Stops at Meister or above. Reads the profession's upper limit for this people, skipping
        /// professions whose limit is not set. If the current stage is below it, the slot's stage
        /// is written one higher to professionsstufe_N, raised, announced and logged. A profession
        /// not found in the slots is logged and reported to the player.
        /// </summary>
        public void RaiseProfessionLevel(Profession p)
        {
            if (p.Stufe >= ProfessionsStufe.Meister)
                return;

            object[][] data = ME.Database.Database.ExecuteQuery(@"SELECT {0}_max FROM professionen WHERE id={1} AND {0}_mw IS NOT NULL LIMIT 1", (int)this.People.ID, (int)p.ID);

            if (!ME.Database.Database.IsEmptyResult(data))
            {
                if (p.Stufe < (ProfessionsStufe)((byte)data[0][0]))
                {
                    int idx = this.GetProfessionIndexByProfessionID(p.ID);
                    if (idx != -1)
                    {
                        switch (p.Stufe)
                        {
                            case ProfessionsStufe.Lehrling :
                                this.ProfessionsSteigerungsPunkte = this.ProfessionsSteigerungsPunkte;
                                break;
                            case ProfessionsStufe.Geselle :
                                this.ProfessionsSteigerungsPunkte = this.ProfessionsSteigerungsPunkte;
                                break;
                            case ProfessionsStufe.Meister :
                                this.ProfessionsSteigerungsPunkte = this.ProfessionsSteigerungsPunkte;
                                break;
                        }
                        OnDatabaseAttributeChanged(String.Format("professionsstufe_{0}", idx + 1), (int)(m_Professions[idx].Stufe), (int)(m_Professions[idx].Stufe) + 1);
                        m_Professions[idx].Stufe++;
                        SendMessage((int)MessageType.Emote, "Ihr habt soeben die Profession {0} auf den Level {1} gesteigert. Gratulation!", m_Professions[idx].ID, m_Professions[idx].Stufe);
                        CharLog.Log(LoggingService.server, CharLogType.ProfessionLevelGain, p.ID.ToString(), p.Stufe.ToString());
                    }
                    else
                    {
                        ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "Negativer Index bei PlayerMobile.RaiseProfessionLevel() bei CharID " + this.CharID);
                        this.SendMessage("Technischer Fehler beim Steigern der Profession. Bitte Beschreibung als Bugbericht posten");
                    }
                }
            }
        }

        /// <summary>
        /// Needs no active teaching or learning, a real profession in the given slot and at least
        /// one available trainer point. professionidx must be 0 to 2.
        /// </summary>
        public bool CanStartEducation(int professionidx)
        {
            return (this.m_TeachingHandler == null && this.m_LearningHandler == null && m_Professions[professionidx].ID != 0 && this.VerfuegbareAusbilderpunkte > 0);
        }

        /// <summary>
        /// A conflicting profession always refuses. An owned profession at Meister or Großmeister
        /// returns true, and stages outside the listed ones return false.
        /// </summary>
        public bool CanBeEducated(ME.ProfessionID id)
        {
            if (CheckConflictingProfessions(id))
                return false;
            Profession p = GetProfessionByProfessionID(id);
            if (p == null)
            {
                return (this.GetEducationUnitCountFor(id) != 0 || this.ProfessionsSteigerungsPunkte >= 0);
            }
            else
            {
                switch (p.Stufe)
                {
                    case ProfessionsStufe.Lehrling :
                        return (this.GetEducationUnitCountFor(id) != 0 || this.ProfessionsSteigerungsPunkte >= 0);
                    case ProfessionsStufe.Geselle :
                        return (this.GetEducationUnitCountFor(id) != 0 || (this.ProfessionsSteigerungsPunkte >= 0 && this.Level >= 0));
                    case ProfessionsStufe.Meister :
                        return true;
                    case ProfessionsStufe.Großmeister :
                        return true;
                    default :
                        return false;
                }
            }
        }

        /// <summary>
        /// True as soon as any configured conflict rule reports a conflict for this profession and
        /// character.
        /// </summary>
        public bool CheckConflictingProfessions(ME.ProfessionID tocheck)
        {
            for (int i = 0; i < Config.ConflictingProfessions.Length; i++)
            {
                if (Config.ConflictingProfessions[i].CheckConflictingProfession(tocheck, this))
                    return true;
            }
            return false;
        }
        #endregion (Ende)

        #region Fastwalk-Prevention (Anfang)
		/// <summary>
		/// Off as declared, so Initialize does not attach the throttle. FastwalkThreshold is how
		/// far ahead of the clock m_NextMovementTime may run before steps are refused.
		/// </summary>
		private static bool FastwalkPrevention = false;
		private static TimeSpan FastwalkThreshold = TimeSpan.FromSeconds(0.4);

		public virtual bool UsesFastwalkPrevention
		{
			get
			{
				return (AccessLevel < AccessLevel.GameMaster);
			}
		}

		/// <summary>
		/// The 0x80 bit of the direction marks running and selects the running delay. Any other
		/// direction value uses the walking delay.
		/// </summary>
		public virtual TimeSpan ComputeMovementSpeed(Direction dir)
		{
			if ((((byte)dir) & 0x80) != 0)
				return TimeSpan.FromMilliseconds(MovementRunningDelay);
			else
				return TimeSpan.FromMilliseconds(MovementWalkingDelay);
		}

		/// <summary>
		/// Accepts a step when m_NextMovementTime is less than FastwalkThreshold ahead of now. A
		/// past or unset time is reset to now and accepted. Example: a time 0.6 seconds ahead
		/// refuses the step, while one 0.3 seconds ahead accepts it. Staff at GameMaster or above
		/// are never throttled.
		/// </summary>
		public static bool MovementThrottle_Callback(NetState ns)
		{
			PlayerMobile pm = ns.Mobile;

			if (pm == null || !pm.UsesFastwalkPrevention)
				return true;

			if (pm.m_NextMovementTime == DateTime.MinValue)
			{
				// has not yet moved
				pm.m_NextMovementTime = DateTime.Now;
				return true;
			}

			TimeSpan ts = (pm.m_NextMovementTime - DateTime.Now);

			if (ts < TimeSpan.Zero)
			{
				pm.m_NextMovementTime = DateTime.Now;
				return true;
			}

			return ts < FastwalkThreshold;
		}
        #endregion (Ende)

        #region Combat related methods (Anfang)

        /// <summary>
        /// Wounds a hit zone by the part of the damage above that zone's threshold, for example 12
        /// damage against a threshold of 8 adds a wound of 4. Shields and no zone are exempt.
        /// OnDamage runs before hits change.
        /// </summary>
        public void Damage(int amount, Mobile from, Trefferzone zone)
        {
            if (!this.CanBeDamaged())
                return;
            if (amount > 0)
            {
                int hits = this.Trefferpunkte;
                int newHits = hits - amount;
                if (!(zone == Trefferzone.Schild || zone == Trefferzone.Keine))
                {
                    if (amount > Config.TrefferzonenSchwellenwerte[(int)zone])
                    {
                        m_Trefferzonen[(int)zone].AddWound(amount - Config.TrefferzonenSchwellenwerte[(int)zone]);
                    }
                }
                OnDamage(amount, from, newHits <= 0);

                if (from != null && from is PlayerMobile)
                {
                    PlayerMobile pm = from as PlayerMobile;
                    CharLog.Log(LoggingService.server, CharLogType.WurdeVonPlayerVerletzt, this, pm.CharID.ToString(), amount.ToString());
                    CharLog.Log(LoggingService.server, CharLogType.HatPlayerVerletzt, pm, this.CharID.ToString(), amount.ToString());
                }
                // Hits never go below 1 here. A character that had hits and was brought to 0 by a
                // player loses consciousness, while an NPC attacker kills. Without an attacker the
                // character is left at 1 hit.
                if (newHits < 1)
                {
                    Trefferpunkte = 1;
                    if (hits >= 1 && from != null)
                    {
                        if (from is PlayerMobile)
                        {
                            PlayerMobile pm = from as PlayerMobile;
                            CharLog.Log(LoggingService.server, CharLogType.WurdeVonPlayerBewusstlosGemacht, this, pm.CharID.ToString());
                            CharLog.Log(LoggingService.server, CharLogType.HatPlayerBewusstlosGemacht, pm, this.CharID.ToString());
                            LoseConsciousness();
                            return;
                        }
                        else
                        {
                            CharLog.Log(LoggingService.server, CharLogType.WurdeVonNPCBewusstlosGemacht, this, from.Serial.ToString(), from.Name);
                            Kill();
                            return;
                        }
                    }
                }
                else
                {
                    Trefferpunkte = (short)newHits;
                }
            }
        }

        /// <summary>
        /// False whenever Alive is false, for suited staff, for invulnerable characters or those
        /// flagged against NPC attacks, and whenever the base refuses.
        /// </summary>
        public override bool CanBeDamaged()
        {
            return (Alive && !this.IsGM && !m_Invul && !m_CannotBeAttackedByNpc && (base.CanBeDamaged()));
        }

        /// <summary>
        /// Runs the same guards as Kill, including the region's and OnBeforeDeath's veto. It then
        /// cancels trades and targeting, drops what is held, and makes a corpse from the items that
        /// death rules send there. The character stays alive but unconscious, frozen and hidden,
        /// and the DeathHandler is told last.
        /// </summary>
        public virtual void LoseConsciousness()
        {
            if (!this.CanBeDamaged())
                return;

            if (!this.Alive)
                return;

            if (this.Deleted)
                return;

            if (!this.Region.OnDeath(this))
                return;

            if (!OnBeforeDeath())
                return;

            if (NetState != null)
                NetState.CancelAllTrades();

            if (Target != null)
                Target.Cancel(this, TargetCancelType.Canceled);

            DropHolding();

            Warmode = false;

            // Stamina goes to 0 and hits to 3, both through the capping setters.
            this.Ausdauer = 0;
            this.Trefferpunkte = 3;

            this.FightingHandler.Opponent = null;

            if (Frozen)
            {
                this.Frozen = false;

                if (m_FrozenTimer != null)
                    m_FrozenTimer.Stop();
            }

            // Worn items other than the backpack are sorted by GetParentMoveResultFor.
            // Corpse-bound worn items go into both lists, and the second list is what the corpse
            // handler records as worn. Backpack contents go to the corpse or stay, and kept items
            // are dropped back into the pack unless RetainPackLocsOnDeath leaves them in place.
            ArrayList toCorpse = new ArrayList(), itemsToCorpse = new ArrayList(), movedToBackpack = new ArrayList();
			ArrayList copy = new ArrayList(this.Items);

			Container pack = this.Backpack;

			for (int i = 0; i < copy.Count; ++i)
			{
				Item item = (Item)copy[i];

				if (item == pack)
					continue;

				DeathMoveResult res = GetParentMoveResultFor(item);

				switch (res)
				{
					case DeathMoveResult.MoveToCorpse:
						{
                            toCorpse.Add(item);
                            itemsToCorpse.Add(item);
							continue;
						}
					case DeathMoveResult.MoveToBackpack:
						{
							movedToBackpack.Add(item);
							continue;
						}
				}
			}

			if (pack != null)
			{
				ArrayList packCopy = new ArrayList(pack.Items);

				for (int i = 0; i < packCopy.Count; ++i)
				{
					Item item = (Item)packCopy[i];

					DeathMoveResult res = GetInventoryMoveResultFor(item);

                    if (res == DeathMoveResult.MoveToCorpse)
					{
						toCorpse.Add(item);
					}
					else
					{
						movedToBackpack.Add(item);
					}
				}

				for (int i = 0; i < movedToBackpack.Count; ++i)
				{
					Item item = (Item)movedToBackpack[i];

					if (!RetainPackLocsOnDeath || item.Parent != pack)
						pack.DropItem(item);
				}
			}


			// Without a corpse handler no corpse is made, and c stays null for the animation and
			// the hook.
			Container c = CreateCorpseHandler == null ? null : CreateCorpseHandler(this, toCorpse, itemsToCorpse);

            if(Map != null)
			{
				Packet packetAfterAnimation = null;
                Packet removePacket = null;
				IPooledEnumerable nearby = Map.GetClientsInRange(Location);

				foreach (NetState state in nearby)
				{
					// Other clients in range get the death animation, built once. Those whose
					// mobile cannot see the character also get the remove packet.
					if (state != this.NetState)
					{
						if (packetAfterAnimation == null)
							packetAfterAnimation = new DeathAnimation(this, c);

						state.Send(packetAfterAnimation);

						if(!state.Mobile.CanSee(this))
						{
							if(removePacket == null)
								removePacket = RemovePacket;

							state.Send(removePacket);
						}
					}
				}

				nearby.Free();
			}

            OnLoseConsciousness(c);

            m_Unconscious = true;

            Frozen = true;

            Hidden = true;

            m_DeathHandler.LoseConsciousness();
        }

        /// <summary>
        /// Does nothing unless unconscious. A character whose death handler made Alive false only
        /// has the flag cleared. Otherwise war mode ends, items with this item ID are deleted,
        /// freezing and hiding end, and the corpse contents come back as in OnAfterResurrect.
        /// </summary>
        public void GainConsciousness()
        {
            if (!m_Unconscious)
                return;
            m_Unconscious = false;
            if (Alive)
            {
                Warmode = false;
                // Walks backwards with a bounds check because deleting an item can shrink Items
                // while the loop runs.
                for (int i = this.Items.Count - 1; i >= 0; i--)
                {
                    if (i < this.Items.Count)
                    {
                        Item item = (Item)this.Items[i];
                        if (item.ItemID == 0x204E)
                            item.Delete();
                    }
                }
                this.SendIncomingPacket();
                this.SendIncomingPacket();

                SendMessage("Ihr seid wieder bei Bewusstsein");

                Frozen = false;

                Hidden = false;

                new EngineDeadEffects(this, false);
				Corpse c = (base.Corpse as Corpse);
				if(c != null)
				{
					for(int i = 0, count = c.Items.Count; i < count; ++i)
					{
						Item item = c.Items[0] as Item;
						if(c.EquipItems.Contains(item))
							EquipItem(item);
						else
							AddToBackpack( item );
					}

					c.Delete();
					Corpse = null;
				}
            }
        }

        /// <summary>
        /// Same guards and cleanup as LoseConsciousness, then sets hits to 5 and stamina to 20 and
        /// calls OnDeath. An already unconscious character gets no second corpse, and OnDeath
        /// receives null. Otherwise items are split between a new corpse and the backpack exactly
        /// as in LoseConsciousness.
        /// </summary>
        public override void Kill()
        {
            if (!this.CanBeDamaged())
                return;

            if (!this.Alive)
                return;

            if (this.Deleted)
                return;

            if (!this.Region.OnDeath(this))
                return;

            if (!OnBeforeDeath())
                return;

            if (NetState != null)
                NetState.CancelAllTrades();

			if (Target != null)
				Target.Cancel(this, TargetCancelType.Canceled);

			DropHolding();

            Warmode = false;
            Trefferpunkte = 5;
            Ausdauer = 20;

			if (Frozen)
			{
				this.Frozen = false;

				if (m_FrozenTimer != null)
					m_FrozenTimer.Stop();
			}

			Container c = null;

			if (!m_Unconscious)
			{
				ArrayList toCorpse = new ArrayList(), itemsToCorpse = new ArrayList(), movedToBackpack = new ArrayList();
				ArrayList copy = new ArrayList(this.Items);

				Container pack = this.Backpack;

				for (int i = 0; i < copy.Count; ++i)
				{
					Item item = (Item)copy[i];

					if (item == pack)
						continue;

					DeathMoveResult res = GetParentMoveResultFor(item);

					switch (res)
					{
						case DeathMoveResult.MoveToCorpse:
							{
								toCorpse.Add(item);
								itemsToCorpse.Add(item);
								continue;
							}
						case DeathMoveResult.MoveToBackpack:
							{
								movedToBackpack.Add(item);
								continue;
							}
					}
				}

				if (pack != null)
				{
					ArrayList packCopy = new ArrayList(pack.Items);

					for (int i = 0; i < packCopy.Count; ++i)
					{
						Item item = (Item)packCopy[i];

						DeathMoveResult res = GetInventoryMoveResultFor(item);

                        if (res == DeathMoveResult.MoveToCorpse)
						{
							toCorpse.Add(item);
						}
						else
						{
							movedToBackpack.Add(item);
						}
					}

					for (int i = 0; i < movedToBackpack.Count; ++i)
					{
						Item item = (Item)movedToBackpack[i];

						if (!RetainPackLocsOnDeath || item.Parent != pack)
							pack.DropItem(item);
					}
				}

                c = CreateCorpseHandler == null ? null : CreateCorpseHandler(this, toCorpse, itemsToCorpse);
				if(Map != null)
				{
					Packet packetAfterAnimation = null;
                    Packet removePacket = null;
					IPooledEnumerable nearby = Map.GetClientsInRange(Location);

					foreach (NetState state in nearby)
					{
						if (state != this.NetState)
						{
							if (packetAfterAnimation == null)
								packetAfterAnimation = new DeathAnimation(this, c);

							state.Send(packetAfterAnimation);

							if(!state.Mobile.CanSee(this))
							{
								if(removePacket == null)
									removePacket = RemovePacket;

								state.Send(removePacket);
							}
						}
					}

					nearby.Free();
				}
			}
			OnDeath(c);
        }
        /// <summary>
        /// Unconscious characters stay hidden, because revealing actions are ignored while the flag
        /// is set.
        /// </summary>
        public override void RevealingAction()
        {
            if (m_Unconscious)
                return;

            base.RevealingAction();
        }
        #endregion

        #region Kiste vom Lagerarbeiter
        /// <summary>
        /// Returns the box of the first entry with this worker id, or null.
        /// </summary>
        public LagerarbeiterKiste GetLagerarbeiterKiste(ushort workerid)
        {
            for (int i = 0; i < m_LagerarbeiterKisten.Count; i++)
            {
                LagerarbeiterEntry entry = (LagerarbeiterEntry)m_LagerarbeiterKisten[i];
                if (entry.WorkerVendorID == workerid)
                {
                    return entry.Box;
                }
            }
            return null;
        }

        /// <summary>
        /// Appends a new box for the worker without looking for an existing entry, so callers that
        /// want one box per worker check GetLagerarbeiterKiste first.
        /// </summary>
        public LagerarbeiterKiste AddLagerarbeiterKiste(ushort workerid)
        {
            LagerarbeiterKiste box = new LagerarbeiterKiste(this);
            m_LagerarbeiterKisten.Add(new LagerarbeiterEntry(workerid, box));
            return box;
        }
        #endregion

        #region TryConsumeMoney (Anfang)
        /// <summary>
        /// Pays an amount in copper from the backpack, where gold counts 1000, silver 100 and
        /// copper 1, and returns change as coins. Suited staff pay nothing. It returns false
        /// without a backpack or when the total is short, and nothing is taken then. Copper is used
        /// first, then silver, then gold.
        /// </summary>
        public bool TryConsumeMoney(int amount)
        {
            if (IsGM)
                return true;

            Container pack = this.Backpack;

            if (pack != null)
            {
                int gold = 0;
                int silber = 0;
                int kupfer = 0;

                Item[] items = pack.FindItemsByType(typeof(MEGold));
                for (int i = 0; i < items.Length; i++)
                {
                    gold += items[i].Amount;
                }

                items = pack.FindItemsByType(typeof(MESilber));
                for (int i = 0; i < items.Length; i++)
                {
                    silber += items[i].Amount;
                }

                items = pack.FindItemsByType(typeof(MEKupfer));
                for (int i = 0; i < items.Length; i++)
                {
                    kupfer += items[i].Amount;
                }

                int total = gold * 1000 + silber * 100 + kupfer;
                if (total < amount)
                    return false;

                if (kupfer >= amount)
                {
                    pack.ConsumeTotal(typeof(MEKupfer), amount);
                    return true;
                }

                pack.ConsumeTotal(typeof(MEKupfer), kupfer);
                amount -= kupfer;

                // Silver covers the rest, rounded up to whole coins with copper back as change.
                // Example: 30 copper, 5 silver and 250 due: the 30 copper are used, 220 remains, 3
                // silver are taken and 80 copper returned.
                if (silber * 100 >= amount)
                {
                    int silberCount = amount / 100;
                    int wechselgeld = 100 - amount % 100;
                    if (wechselgeld != 100 && wechselgeld != 0)
                    {
                        silberCount++;
                        pack.ConsumeTotal(typeof(MESilber), silberCount);
                        Item kupferRueckgabe = new MEKupfer(wechselgeld);
                        pack.TryDropItem(this, kupferRueckgabe, false);
                    }
                    else
                    {
                        pack.ConsumeTotal(typeof(MESilber), silberCount);
                    }
                    return true;
                }

                pack.ConsumeTotal(typeof(MESilber), silber);
                amount -= silber * 100;

                // Gold covers what is left after all silver, rounded up, with silver and copper
                // back as change. Example: no copper, 1 silver, 1 gold and 450 due: silver leaves
                // 350, one gold is taken, and 650 comes back as 6 silver and 50 copper.
                int goldCount = amount / 1000;
                int rest = 1000 - amount % 1000;
                if (rest != 1000 && rest != 0)
                {
                    goldCount++;
                    pack.ConsumeTotal(typeof(MEGold), goldCount);
                    if (rest > 100)
                    {
                        int silberRueckgabeCount = rest / 100;
                        rest -= silberRueckgabeCount * 100;
                        Item silberRueckgabe = new MESilber(silberRueckgabeCount);
                        pack.TryDropItem(this, silberRueckgabe, false);
                    }
                    if (rest > 0)
                    {
                        Item kupferRueckgabe = new MEKupfer(rest);
                        pack.TryDropItem(this, kupferRueckgabe, false);
                    }
                }
                else
                {
                    pack.ConsumeTotal(typeof(MEGold), goldCount);
                }
                return true;
            }
            return false;
        }
        #endregion (Ende)

        /// <summary>
        /// Shared menu entries reused for every menu. The complaint and party callbacks are wrapped
        /// in a new entry per target.
        /// </summary>
        private static Server.ME.ContextMenus.CallbackContextMenuEntry m_StopManufactureEntry = new Server.ME.ContextMenus.CallbackContextMenuEntry(new CallbackContextMenuEntryCallback(Manufacture.StopManufacture), "Herstellung abbrechen", -1);
		private static MobileCallbackContextMenuEntryCallback m_BeschwerdeContextMenuEntryCallback = new MobileCallbackContextMenuEntryCallback(SpielerGump.CasePrompt.PromptReason);
		private static MobileCallbackContextMenuEntryCallback m_AddToPartyContextMenuEntryCallback = new MobileCallbackContextMenuEntryCallback(AddPartyTarget.TryInvite);

        /// <summary>
        /// Clicking yourself offers stopping a busy task, mount animation, commands, education
        /// (busy or idle), permanent language and the instruction book. Clicking another player
        /// offers a complaint, a party invite and remembering them.
        /// </summary>
        public override void GetContextMenuEntries(Mobile from, ArrayList list)
        {
            base.GetContextMenuEntries(from, list);
			if (from == this)
			{
				if (IsBusy)
				{
					list.Add(m_StopManufactureEntry);
				}
				if (this.Mount == null)
				{
					list.Add(AnimateContextMenuEntry.NoMountEntry);
				}
				else
				{
					list.Add(AnimateContextMenuEntry.MountEntry);
				}
				list.Add(BefehleContextMenuEntry.Singleton);
				if (LearningHandler != null)
				{
					list.Add(AusbildungContextMenuEntry.BusySingleton);
				}
				else
				{
					list.Add(AusbildungContextMenuEntry.NotBusySingleton);
				}
				list.Add(new PermaLanguageContextMenuEntry(this));
				list.Add(InstructionBookContextMenuEntry.Singleton);
			}
			else
			{
				list.Add(new MobileCallbackContextMenuEntry(this, m_BeschwerdeContextMenuEntryCallback, -1, "Beschweren"));
				list.Add(new MobileCallbackContextMenuEntry(this, m_AddToPartyContextMenuEntryCallback, -1, "Zur Party hinzufügen"));
				list.Add(new MerkenContextMenuEntry(this));
			}
        }

		#region IsBusy (Anfang)
        /// <summary>
        /// Busy while an item drop timer is registered for the character or a manufacture is
        /// running.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return ItemDropTimer.Instances.ContainsKey(this) || (m_ManufactureHandler != null && m_ManufactureHandler.State != ManufactureState.None);
            }
        }
		#endregion (Ende)

        /// <summary>
        /// Use counter for AntiMacroCheck. Every assignment to Count also stamps the current time,
        /// so expiry is measured from the last use.
        /// </summary>
        private class CountAndTimeStamp
        {
            private int m_Count;
            private DateTime m_Stamp;

            public CountAndTimeStamp()
            {
            }

            public DateTime TimeStamp
            {
                get { return m_Stamp; }
            }

            public int Count
            {
                get { return m_Count; }
                set
                {
                    m_Count = value;
                    m_Stamp = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Value type, so a copy read from the list does not change the stored entry. The bank
        /// methods replace entries by removing and appending.
        /// </summary>
        public struct BankEntry
        {
            public int Kupfer;
            public int RegionID;

            public BankEntry(int _kupfer, int _id)
            {
                Kupfer = _kupfer;
                RegionID = _id;
            }
        }

        /// <summary>
        /// Value type linking a worker id to the box kept for it. Its fields are saved as id then
        /// box.
        /// </summary>
        public struct LagerarbeiterEntry
        {
            public ushort WorkerVendorID;
            public LagerarbeiterKiste Box;

            public LagerarbeiterEntry(ushort _workerid, LagerarbeiterKiste _box)
            {
                WorkerVendorID = _workerid;
                Box = _box;
            }
        }

        /// <summary>
        /// Selects the label layout in ShowNameTo. OnSingleClick picks it from who clicks and what
        /// is clicked.
        /// </summary>
        public enum NameType
        {
            Player,
            Detail,
			GM,
            Inhuman
        }
    }
}
