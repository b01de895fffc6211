/*
 * An NPC whose stats, speeds, looks, skills and mount settings come from a database row loaded by
 * DBSync. DBSync runs whenever NPCId gets a new value, through the constructor or Deserialize.
 * Behaviour is handed to a BasisKI object: speech, attacks, drag and drop, sector activation and
 * changes to order or speed are forwarded to it. Control fields (master, target, order) support
 * pet commands picked through targeting. A MountItem and a Rider link the NPC to the mobile riding
 * it, and the NPC is internalized while it is ridden.
 */
using System;
using System.Collections;
using Server;
using Server.Items;
using Server.Network;
using Server.Accounting;
using Server.Gumps;
using Server.Targeting;
using Server.ME.KI;
using Server.ME.Items;
using Server.ME.Misc;
using Server.ME.Mobiles;
using Server.ME.Database;
using Server.ME.Logging;
using Server.ME.Commands;
using Server.Mobiles;
using Server.ME.Loot;
using Server.ME.Targeting;
using Server.ME.Kleidungsset;

namespace Server.ME.Mobiles
{
	public class BaseNPC : Mobile
	{
		#region Private


		/// <summary>
		/// Filled by DBSync from column 2, or -1 when that column is null; KleidungLaden skips any
		/// value below 1.
		/// </summary>
		private int m_KleidungssetID;
		private bool m_ShowDebugMesages;

		/// <summary>
		/// Behaviour object. Most overrides below fall back to base behaviour, or do nothing, while
		/// this is null.
		/// </summary>
		private BasisKI m_KI;
		private Mobile m_FocusMob;

		private int m_ViewRange;
		private int m_HearRange;

		private double m_ActiveSpeedMillis;
		private double m_PassiveSpeedMillis;
		/// <summary>
		/// DBSync starts this at the passive value. The setter notifies the KI only when the value
		/// actually changes.
		/// </summary>
		private double m_CurrentSpeedMillis;

		private int m_RangeHome = 10;
		private Point3D m_Home;

		private Region m_ParentSpawnRegion;

		/// <summary>
		/// These control fields are kept in step by the ControlMaster setter, which sets or clears
		/// all of them together.
		/// </summary>
		private bool m_Controled;
		private Mobile m_ControlMaster;
		private Mobile m_ControlTarget;
		private Point3D m_ControlDest;
		private NPCOrderType m_ControlOrder;

		private bool m_IsStabled;

		/// <summary>
		/// Set at the end of GenerateLoot so that OnBeforeDeath does not add a second round of
		/// loot.
		/// </summary>
		private bool m_HasGeneratedLoot;

		/// <summary>
		/// -1 means no override, so the getters return the base Mobile value instead.
		/// </summary>
		private short m_TrefferpunkteMax = -1;
		private short m_AusdauerMax = -1;

		/// <summary>
		/// -1 means the range is taken from the current weapon's Reichweite.
		/// </summary>
		private int m_FightRange = -1;

		/// <summary>
		/// Stays -1 unless DBSync reads a non-zero rate from the row.
		/// </summary>
		private int m_TrefferpunkteRegenRateMillis = -1;
		private int m_AusdauerRegenRateMillis = -1;

		/// <summary>
		/// DateTime.MinValue means the NPC is not fleeing; CheckFlee and StopFlee depend on this.
		/// </summary>
		private DateTime m_EndFlee;

		private ushort m_NPCId;

		/// <summary>
		/// DateTime.MinValue means no idle period is running; see CheckIdle.
		/// </summary>
		private DateTime m_IdleReleaseTime;

		private DateTime m_NextReaquireTime;

		private byte m_XPKlasse;

		private int m_VirtualArmor;
		private byte m_MinDamage;
		private byte m_MaxDamage;
		/// <summary>
		/// Static, so one default weapon is shared by every BaseNPC.
		/// </summary>
		private static Kriegsgeraet m_NPCDefaultWeapon;

		/// <summary>
		/// 255 in either threshold makes Zaehmbar false; DBSync stores 255 when the column is null
		/// or 0.
		/// </summary>
		private byte m_ZaehmenMinZaehmenSkill;
		private byte m_ZaehmenMinTierkundeSkill;
		private ushort m_ZaehmenRezept;

		private Mobile m_Rider = null;

		private int m_ReitItemID;
		/// <summary>
		/// Reitbar is derived from this being non-null, so clearing it makes the NPC unrideable.
		/// </summary>
		private MountItem m_ReitItem;

		#endregion

		#region Public Properties

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin, AccessFlag.AccessibleForTechAdmin)]
		public String KIInfo
		{
			get
			{
				// Placeholder {3} is filled from the fourth argument, Timer.Interval.Milliseconds.
				// That is only the millisecond part of the TimeSpan, so a 1.5 s interval shows
				// 500.
				return String.Format("{0}: {1} ({3}), {2}", new Object[] { m_KI.KIType.ToString(), (m_KI.Timer != null && m_KI.Timer.Running), m_KI.Action, m_KI.Timer.Interval.Milliseconds });
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public int KleidungssetID
		{
			get
			{
				return m_KleidungssetID;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public bool ShowDebugMessages
		{
			get
			{
				return m_ShowDebugMesages;
			}
			set
			{
				m_ShowDebugMesages = value;
			}
		}

		public BasisKI KI
		{
			get
			{
				return m_KI;
			}
			set
			{
				m_KI = value;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public Mobile FocusMob
		{
			get
			{
				return m_FocusMob;
			}
			set
			{
				m_FocusMob = value;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForGM)]
		public int ViewRange
		{
			get
			{
				return m_ViewRange;
			}
			set
			{
				m_ViewRange = value;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForGM)]
		public int HearRange
		{
			get
			{
				return m_HearRange;
			}
			set
			{
				m_HearRange = value;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechGM)]
		public double ActiveSpeedMillis
		{
			get
			{
				return m_ActiveSpeedMillis;
			}
			set
			{
				m_ActiveSpeedMillis = value;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechGM)]
		public double PassiveSpeedMillis
		{
			get
			{
				return m_PassiveSpeedMillis;
			}
			set
			{
				m_PassiveSpeedMillis = value;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechGM)]
		public double CurrentSpeedMillis
		{
			get
			{
				return m_CurrentSpeedMillis;
			}
			set
			{
				// Assigning the current value again does not call OnCurrentSpeedChanged.
				if (m_CurrentSpeedMillis != value)
				{
					m_CurrentSpeedMillis = value;

					if (m_KI != null)
						m_KI.OnCurrentSpeedChanged();
				}
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForGM)]
		public Point3D Home
		{
			get
			{
				return m_Home;
			}
			set
			{
				m_Home = value;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForGM)]
		public Region ParentSpawnRegion
		{
			get
			{
				return m_ParentSpawnRegion;
			}
			set
			{
				m_ParentSpawnRegion = value;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForGM)]
		public int RangeHome
		{
			get
			{
				return m_RangeHome;
			}
			set
			{
				m_RangeHome = value;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechGM)]
		public bool Controled { get { return m_Controled; } set { m_Controled = value; } }

		[PropertyAccessFlag(AccessFlag.AccessibleForGM)]
		public Mobile ControlMaster
		{
			get
			{
				return m_ControlMaster;
			}
			set
			{
				// Clearing the master also resets the order, the Controled flag and the target.
				// The order is written to the field, so the KI gets no order-change call in this
				// branch. A new master starts with the order Stay, set through the property so the
				// KI is notified.
				if (value == null)
				{
					m_ControlMaster = null;
					m_ControlOrder = NPCOrderType.None;
					this.Controled = false;
					this.ControlTarget = null;
				}
				else
				{
					m_ControlMaster = value;
					this.Controled = true;
					this.ControlTarget = null;
					this.ControlOrder = NPCOrderType.Stay;
				}
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForGM)]
		public Mobile ControlTarget
		{
			get
			{
				return m_ControlTarget;
			}
			set
			{
				m_ControlTarget = value;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForGM)]
		public Point3D ControlDest
		{
			get
			{
				return m_ControlDest;
			}
			set
			{
				m_ControlDest = value;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForGM)]
		public NPCOrderType ControlOrder
		{
			get
			{
				return m_ControlOrder;
			}
			set
			{
				// The KI is notified on every assignment, even when the order stays the same.
				m_ControlOrder = value;

				if (m_KI != null)
					m_KI.OnCurrentOrderChanged();
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public override short TrefferpunkteMax
		{
			get
			{
				if (m_TrefferpunkteMax == -1)
					return base.TrefferpunkteMax;

				return m_TrefferpunkteMax;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public override short AusdauerMax
		{
			get
			{
				if (m_AusdauerMax == -1)
					return base.AusdauerMax;

				return m_AusdauerMax;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public bool IsStabled
		{
			get
			{
				return m_IsStabled;
			}
			set
			{
				m_IsStabled = value;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public virtual bool CanOpenDoors
		{
			get { return (!this.Body.IsAnimal && !this.Body.IsSea); }
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public DateTime EndFleeTime
		{
			get
			{
				return m_EndFlee;
			}
			set
			{
				m_EndFlee = value;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public ushort NPCId
		{
			get
			{
				return m_NPCId;
			}
			set
			{
				// Setting the same id or ushort.MaxValue does nothing. Any other id reloads the
				// whole NPC through DBSync, which deletes it when the database has no row for that
				// id.
				if (value != m_NPCId && value != ushort.MaxValue)
				{
					m_NPCId = value;

					DBSync();
				}
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public int FightRange
		{
			get
			{
				if (m_FightRange == -1)
					return this.Weapon.Reichweite;

				return m_FightRange;
			}
			set
			{
				m_FightRange = value;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public DateTime NextReaquireTime
		{
			get
			{
				return m_NextReaquireTime;
			}
			set
			{
				m_NextReaquireTime = value;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public virtual TimeSpan ReaquireDelay
		{
			get
			{
				// Fixed 10 s by default; ForceReaquire sets NextReaquireTime to MinValue so the
				// wait is skipped.
				return TimeSpan.FromSeconds(10.0);
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public virtual bool PlayerRangeSensitive
		{
			// Do not discard them
			get { return true; }
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public byte XPKlasse
		{
			get
			{
				return m_XPKlasse;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public int TrefferpunkteRegenRateMillis
		{
			get
			{
				return m_TrefferpunkteRegenRateMillis;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public int AusdauerRegenRateMillis
		{
			get
			{
				return m_AusdauerRegenRateMillis;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForGM)]
		public int VirtualArmor
		{
			get
			{
				return m_VirtualArmor;
			}
			set
			{
				m_VirtualArmor = value;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForGM)]
		public byte MinDamage
		{
			get
			{
				return m_MinDamage;
			}
			set
			{
				m_MinDamage = value;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForGM)]
		public byte MaxDamage
		{
			get
			{
				return m_MaxDamage;
			}
			set
			{
				m_MaxDamage = value;
			}
		}

		public virtual Mobile ConstantFocus
		{
			get
			{
				return null;
			}
		}

		public static Kriegsgeraet NPCDefaultWeapon
		{
			get
			{
				return m_NPCDefaultWeapon;
			}
			set
			{
				m_NPCDefaultWeapon = value;
			}
		}

		public override Kriegsgeraet GetDefaultWeapon()
		{
			Kriegsgeraet weapon = base.GetDefaultWeapon();

			// Bare fists or no weapon are replaced by the shared static NPCDefaultWeapon, which
			// itself may be null.
			if (weapon == null || weapon is Faeuste)
				return m_NPCDefaultWeapon;

			return weapon;
		}

		[Hue]
		[PropertyAccessFlag(AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForTechAdmin, AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForTechAdmin, AccessFlag.AccessibleForDEV)]
		public override int HueMod
		{
			get
			{
				return base.HueMod;
			}
			set
			{
				// The colour is copied to the mount item so that the ridden form matches the NPC.
				if (m_ReitItem != null)
					m_ReitItem.Hue = value;
				
				base.HueMod = value;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForTechAdmin, AccessFlag.AccessibleForAdmin | AccessFlag.AccessibleForTechAdmin, AccessFlag.AccessibleForDEV)]
		[Hue]
		public override int Hue
		{
			get
			{
				return base.Hue;
			}
			set
			{
				if (m_ReitItem != null)
					m_ReitItem.Hue = value;

				base.Hue = value;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public byte ZaehmenMinZaehmenSkill
		{
			get
			{
				return m_ZaehmenMinZaehmenSkill;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public byte ZaehmenMinTierkundeSkill
		{
			get
			{
				return m_ZaehmenMinTierkundeSkill;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public ushort ZaehmenRezept
		{
			get
			{
				return m_ZaehmenRezept;
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public bool Zaehmbar
		{
			get
			{
				// Both taming thresholds must be set; either one at 255 means untameable.
				return (m_ZaehmenMinZaehmenSkill != 255) && (m_ZaehmenMinTierkundeSkill != 255);
			}
		}

		#endregion

		#region Constructors & Serial/Deserial

		/// <summary>
		/// Creates the NPC without an id, so no database load takes place.
		/// </summary>
		protected BaseNPC()
		{
		}

		/// <summary>
		/// The assignment goes through the NPCId setter and runs DBSync. An id of 0 matches the
		/// field default, so it loads nothing.
		/// </summary>
		public BaseNPC(ushort npcid)
		{
			this.NPCId = npcid;
		}

		public BaseNPC(Serial s)
			: base(s)
		{
		}

		/// <summary>
		/// Version 2 layout: id, control flag, then master, Name and stable flag only if
		/// controlled, then mount item, mount id and rider. Deserialize reads in the same order.
		/// </summary>
		public override void Serialize(GenericWriter writer)
		{
			base.Serialize(writer);

			writer.Write((int)2); // version

			writer.Write((ushort)m_NPCId);

			writer.Write((bool)m_Controled);
			if (m_Controled)
			{
				writer.Write(m_ControlMaster);
				writer.Write(this.Name);
				writer.Write((bool)m_IsStabled);
			}

			writer.Write((Item)m_ReitItem);
			writer.Write((int)m_ReitItemID);

			writer.Write(m_Rider);
		}

		public override void Deserialize(GenericReader reader)
		{
			base.Deserialize(reader);

			int version = reader.ReadInt();

			// Read for every version before the switch. The setter runs DBSync, which reloads
			// database values, possibly including a fresh mount item, before the rest of the saved
			// state is applied.
			this.NPCId = reader.ReadUShort();

			switch (version)
			{
				case 2:
					{
						if (reader.ReadBool())
						{
							// Going through the ControlMaster setter marks the NPC controlled. The
							// saved Name is applied after DBSync, so a name given by the owner
							// replaces the database name.
							this.ControlMaster = reader.ReadMobile();
							this.Name = reader.ReadString();
							m_IsStabled = reader.ReadBool();
							this.ControlOrder = NPCOrderType.Stay;
						}
						// Version 2 continues into the mount data of version 1.
						goto case 1;
					}

				case 1:
					{
						MountItem reitItem = (MountItem) reader.ReadItem();
						// DBSync may already have created a new MountItem through ReitItemID and
						// Reitbar. It is deleted unless it is the saved instance, which then takes
						// its place.
						if (m_ReitItem != null && m_ReitItem != reitItem)
							m_ReitItem.Delete();
						m_ReitItem = reitItem;
						m_ReitItemID = (int) reader.ReadInt();
						m_Rider = (Mobile) reader.ReadMobile();
						break;
					}

				case 0:
					{
						// Writes the field directly, skipping the setter, then loads explicitly
						// for every type except SpawnedNPC.
						m_NPCId = reader.ReadUShort();
						if (!(this is SpawnedNPC))
							this.DBSync();
						break;
					}
			}
		}

		#endregion

		#region Normal Methods

		/// <summary>
		/// Reads one row and copies its columns into fields and properties. An empty result deletes
		/// the NPC. Many columns treat null, DBNull or 0 as unset and fall back to a default.
		/// </summary>
		public void DBSync()
		{
			object[][] result = BaseNPCDBSyncBooster.GetNPCData(m_NPCId);

			if (Database.Database.IsEmptyResult(result))
			{
				this.Delete();
			}
			else
			{
				if (result[0][2] != null && !(result[0][2] is DBNull))
					m_KleidungssetID = (ushort)result[0][2];
				else
					m_KleidungssetID = -1;

				m_XPKlasse = (byte)result[0][4];
				// Speeds are set before the KI is replaced, so any OnCurrentSpeedChanged call goes
				// to the previous KI, if there is one.
				this.PassiveSpeedMillis = (ushort)result[0][61];
				this.ActiveSpeedMillis = (ushort)result[0][62];
				this.CurrentSpeedMillis = this.PassiveSpeedMillis;
				KI = BasisKI.GetKI((ushort)result[0][5], this);
				this.Name = (string)result[0][6];
				this.Body = (int)result[0][8];

				if (result[0][9] != null && !(result[0][9] is DBNull))
					this.Hue = (int)result[0][9];
				else
					this.Hue = 0;

				// A stored 0 counts as unset, so the NPC gets a random neutral speech hue.
				if (result[0][10] != null && !(result[0][10] is DBNull) && (int)result[0][10] != 0)
					this.SpeechHue = (int)result[0][10];
				else
					this.SpeechHue = Utility.RandomNeutralHue();

				if (result[0][11] != null && !(result[0][11] is DBNull) && (int)result[0][11] != 0)
					this.EmoteHue = (int)result[0][11];
				else
					this.EmoteHue = Utility.RandomYellowHue();

				if (result[0][12] != null && !(result[0][12] is DBNull) && (int)result[0][12] != 0)
					this.BaseSoundID = (int)result[0][12];
				else
					this.BaseSoundID = -1;

				// Attribute bounds default to 0..100. A stored 0 counts as unset, so a stored
				// maximum of 0 becomes 100.
				byte klmi = 0;
				if (result[0][13] != null && !(result[0][13] is DBNull) && (byte)result[0][13] != 0)
					klmi = (byte)result[0][13];

				byte klma = 100;
				if (result[0][14] != null && !(result[0][14] is DBNull) && (byte)result[0][14] != 0)
					klma = (byte)result[0][14];

				byte inmi = 0;
				if (result[0][15] != null && !(result[0][15] is DBNull) && (byte)result[0][15] != 0)
					inmi = (byte)result[0][15];

				byte inma = 100;
				if (result[0][16] != null && !(result[0][16] is DBNull) && (byte)result[0][16] != 0)
					inma = (byte)result[0][16];

				byte gwmi = 0;
				if (result[0][17] != null && !(result[0][17] is DBNull) && (byte)result[0][17] != 0)
					gwmi = (byte)result[0][17];

				byte gwma = 100;
				if (result[0][18] != null && !(result[0][18] is DBNull) && (byte)result[0][18] != 0)
					gwma = (byte)result[0][18];

				byte ffmi = 0;
				if (result[0][19] != null && !(result[0][19] is DBNull) && (byte)result[0][19] != 0)
					ffmi = (byte)result[0][19];

				byte ffma = 100;
				if (result[0][20] != null && !(result[0][20] is DBNull) && (byte)result[0][20] != 0)
					ffma = (byte)result[0][20];

				byte kkmi = 0;
				if (result[0][21] != null && !(result[0][21] is DBNull) && (byte)result[0][21] != 0)
					kkmi = (byte)result[0][21];

				byte kkma = 100;
				if (result[0][22] != null && !(result[0][22] is DBNull) && (byte)result[0][22] != 0)
					kkma = (byte)result[0][22];

				byte ktmi = 0;
				if (result[0][23] != null && !(result[0][23] is DBNull) && (byte)result[0][23] != 0)
					ktmi = (byte)result[0][23];

				byte ktma = 100;
				if (result[0][24] != null && !(result[0][24] is DBNull) && (byte)result[0][24] != 0)
					ktma = (byte)result[0][24];


				// Each attribute is rolled on its own within its bounds; with ffmi 20 and ffma 40,
				// OrigFingerfertigkeit lands between 20 and 40.
				this.OrigFingerfertigkeit = (short)Utility.RandomMinMax(ffmi, ffma);
				this.OrigGewandtheit = (short)Utility.RandomMinMax(gwmi, gwma);
				this.OrigIntuition = (short)Utility.RandomMinMax(inmi, inma);
				this.OrigKlugheit = (short)Utility.RandomMinMax(klmi, klma);
				this.OrigKoerperkraft = (short)Utility.RandomMinMax(kkmi, kkma);
				this.OrigKonstitution = (short)Utility.RandomMinMax(ktmi, ktma);

				ushort trpma = (ushort)result[0][57];
				ushort trpmi = (ushort)result[0][58];

				ushort ausma = (ushort)result[0][59];
				ushort ausmi = (ushort)result[0][60];

				// The rolled maximums go into the override fields. The current values below are
				// filled afterwards, so they start at the rolled maximums.
				m_TrefferpunkteMax = (short)Utility.RandomMinMax(trpma, trpmi);
				m_AusdauerMax = (short)Utility.RandomMinMax(ausma, ausmi);

				Ausdauer = AusdauerMax;
				Trefferpunkte = TrefferpunkteMax;

				// Every skill first gets the column 55 level plus a random -2..2, kept at 0 or
				// above; a level of 1 with a roll of -2 gives 0.
				for (int i = 0; i < this.Skills.Length; ++i)
					this.Skills[i].Base = (byte)Math.Max(0, (byte)result[0][55] + Utility.RandomMinMax(-2, 2));

				// Nine optional skill triples (skill id, min, max) start at column 25; set i = 2
				// uses columns 31, 32 and 33. A triple is skipped if any of its parts is null, and
				// it overrides the base level set above.
				int startPointOfSkillSets = 25;
				for (int i = 0; i < 9; i++)
				{
					if (result[0][startPointOfSkillSets + i * 3 + 0] != null && !(result[0][startPointOfSkillSets + i * 3 + 0] is DBNull) &&
						result[0][startPointOfSkillSets + i * 3 + 1] != null && !(result[0][startPointOfSkillSets + i * 3 + 1] is DBNull) &&
						result[0][startPointOfSkillSets + i * 3 + 2] != null && !(result[0][startPointOfSkillSets + i * 3 + 2] is DBNull))
					{
						byte SkillID = (byte)result[0][startPointOfSkillSets + i * 3 + 0];
						ushort MinSkill = (byte)result[0][startPointOfSkillSets + i * 3 + 1];
						ushort MaxSkill = (byte)result[0][startPointOfSkillSets + i * 3 + 2];

						this.Skills[SkillID].Base = (byte)Utility.RandomMinMax(MinSkill, MaxSkill);
					}
				}

				// Swimming is enabled only when column 56 is exactly 1.
				this.CanSwim = (((byte)result[0][56]) == 1 ? true : false);

				// A null or zero rate leaves the field as it was, which is -1 on a first load.
				if (result[0][63] != null && !(result[0][63] is System.DBNull) && (ushort)result[0][63] != 0)
					m_TrefferpunkteRegenRateMillis = (ushort)result[0][63];

				if (result[0][64] != null && !(result[0][64] is System.DBNull) && (ushort)result[0][64] != 0)
					m_AusdauerRegenRateMillis = (ushort)result[0][64];

				if (result[0][65] != null && !(result[0][65] is System.DBNull) && (byte)result[0][65] != 0)
					m_ZaehmenMinTierkundeSkill = (byte)result[0][65];
				else
					m_ZaehmenMinTierkundeSkill = 255;

				if (result[0][66] != null && !(result[0][66] is System.DBNull) && (byte)result[0][66] != 0)
					m_ZaehmenMinZaehmenSkill = (byte)result[0][66];
				else
					m_ZaehmenMinZaehmenSkill = 255;

				if (result[0][67] != null && !(result[0][67] is System.DBNull) && (ushort)result[0][67] != 0)
					m_ZaehmenRezept = (ushort)result[0][67];
				else
					m_ZaehmenRezept = ushort.MaxValue;

				// View and hear range default to 16 when unset.
				if (result[0][68] != null && !(result[0][68] is System.DBNull) && (byte)result[0][68] != 0)
					m_ViewRange = (byte)result[0][68];
				else
					m_ViewRange = 16;

				if (result[0][69] != null && !(result[0][69] is System.DBNull) && (byte)result[0][69] != 0)
					m_HearRange = (byte)result[0][69];
				else
					m_HearRange = 16;

				this.m_VirtualArmor = (ushort)result[0][70];

				AnimationHeight = (ushort)result[0][71];
				AnimationWidth = (ushort)result[0][72];

				if (result[0][73] != null && !(result[0][73] is System.DBNull))
					Profile = (string)result[0][73];

				m_MinDamage = (byte)result[0][74];
				m_MaxDamage = (byte)result[0][75];

				// ReitItemID is set before Reitbar. On a first load the id setter only stores the
				// id, and setting Reitbar to true then creates the MountItem from it.
				if (result[0][77] != null && !(result[0][77] is System.DBNull))
					ReitItemID = (int)result[0][77];
				else
					ReitItemID = 0;

				// Reitbar
				if (((byte)result[0][76]) == 0)
					this.Reitbar = false;
				else
					this.Reitbar = true;

				// Bewegungsgeschwindigkeiten
				MovementWalkingDelay = (ushort)result[0][78];
				// Current and original delays get the same values, so a later restore gives back
				// the database speeds.
				MovementOrigWalkingDelay = (ushort)result[0][78];
				MovementRunningDelay = (ushort)result[0][79];
				MovementOrigRunningDelay = (ushort)result[0][79];

				// Kleidung
				this.KleidungLaden();
			}
		}

		/// <summary>
		/// Creates the items of the clothing set. Each item is equipped if possible, otherwise put
		/// into a backpack, which is created immovable if the NPC has none.
		/// </summary>
		public void KleidungLaden()
		{
			if (KleidungssetID < 1)
				return;

			ArrayList kleidung = Kleidungsset.Kleidungsset.Instance.CalculateItems(KleidungssetID);

			foreach (Item current in kleidung)
				if (current.CanEquip(this))
					EquipItem(current);
				else
				{
					if (Backpack == null)
					{
						Backpack backpack = new Backpack();
						backpack.Movable = false;
						AddItem(backpack);
					}

					Backpack.AddItem(current);
				}
		}

		public void StripUndNeueKleidung(bool mitHaare)
		{
            // Strips the NPC, with mitHaare passed through to StripCommand, then loads the
            // clothing set again.
            StripCommand.Strip(this, mitHaare);            
			this.KleidungLaden();
		}

		public virtual void BeginFlee(TimeSpan maxDuration)
		{
			EndFleeTime = DateTime.Now + maxDuration;
		}

		public virtual void StopFlee()
		{
			EndFleeTime = DateTime.MinValue;
		}

		public virtual void Turn(int iTurnSteps)
		{
			int iDirection = (int)this.Direction;
			// The low 3 bits are rotated modulo 8 and bit 0x80 is kept; 0x86 turned by 3 gives
			// (6+3)&7 = 1, so 0x81. Turn assigns the Direction property, while TurnInternal calls
			// SetDirection.
			this.Direction = (Direction)((((iDirection & 0x7) + iTurnSteps) & 0x7) | (iDirection & 0x80));
		}

		public virtual void TurnInternal(int iTurnSteps)
		{
			int iDirection = (int)this.Direction;
			SetDirection((Direction)((((iDirection & 0x7) + iTurnSteps) & 0x7) | (iDirection & 0x80)));
		}

		public virtual void ForceReaquire()
		{
			m_NextReaquireTime = DateTime.MinValue;
		}

		/// <summary>
		/// Makes sure there is a backpack, then reads the loot lists for this NPC. Each list passes
		/// its roll when its chance is at least a random 0..10000, so 2500 passes about a quarter
		/// of the time. Lists that pass are resolved together into items for the pack.
		/// </summary>
		public virtual void GenerateLoot()
		{
			Container pack = Backpack;

			if (pack == null)
			{
				pack = new Backpack();

				pack.Movable = false;

				AddItem(pack);
			}

			string query = "SELECT lootlisten, wkeit FROM spawn_npc_lootlisten WHERE spawn_npc_id={0};";
			Object[][] result = Database.Database.ExecuteQuery(query, this.NPCId);

			if (Database.Database.IsEmptyResult(result))
			{
				ErrorLog.Log(LoggingService.server, ErrorLogType.Error, String.Format("Keine Lootlisten für NPC {0} definiert", this.NPCId));
			}
			else
			{
				ArrayList lootStrings = new ArrayList();
				for (int i = 0; i < result.Length; i++)
				{
					ushort chance = (ushort) ((ushort)result[i][1]);

					if (chance >= Utility.RandomMinMax(0, 10000))
						lootStrings.Add((ushort)result[i][0]);
				}

				if (lootStrings.Count > 0)
				{
					ArrayList loot = Loot.Loot.Instance.CalculateItems(lootStrings);

					foreach(Item i in loot)
						pack.AddItem(i);
				}
			}
			// Set even when no lists were found and an error was logged, so OnBeforeDeath does not
			// try again.
			m_HasGeneratedLoot = true;
		}

		#endregion

		#region Lauftext ueber das NPC-Haupt

		/// <summary>
		/// Shown above the NPC in hue 41, but only while ShowDebugMessages is on.
		/// </summary>
		public void DebugSay(string text)
		{
			if (m_ShowDebugMesages)
				PublicOverheadMessage(Server.Network.MessageType.Regular, 41, text);
		}

		public void DebugSay(string text, params object[] args)
		{
			if (m_ShowDebugMesages)
				PublicOverheadMessage(Server.Network.MessageType.Regular, 41, String.Format(text, args));
		}

		#endregion

		#region Idle/Flee

		/// <summary>
		/// Never idle while there is an opponent. The first call starts an idle period of 15–25 s,
		/// plays a body-type animation and the idle sound, and returns true. Later calls return
		/// true until the period ends, then reset it and return false once; the next call starts a
		/// new cycle.
		/// </summary>
		public virtual bool CheckIdle()
		{
			if (FightingHandler.Opponent != null)
				return false;

			if (m_IdleReleaseTime > DateTime.MinValue)
			{
				if (DateTime.Now >= m_IdleReleaseTime)
				{
					m_IdleReleaseTime = DateTime.MinValue;
					return false;
				}

				return true;
			}

			m_IdleReleaseTime = DateTime.Now + TimeSpan.FromSeconds(Utility.RandomMinMax(15, 25));

			#region Animationen/Sounds

			if (this.Body.IsHuman)
			{
				switch (Utility.Random(2))
				{
					case 0: Animate(5, 5, 1, true, true, 1); break; //Crossarms
					case 1: Animate(6, 5, 1, true, false, 1); break; // Stomp Animation
				}
			}
			else if (this.Body.IsAnimal)
			{
				switch (Utility.Random(3))
				{
					case 0: Animate(3, 3, 1, true, false, 1); break;
					case 1: Animate(9, 5, 1, true, false, 1); break;
					case 2: Animate(10, 5, 1, true, false, 1); break;
				}
			}
			else if (this.Body.IsMonster)
			{
				switch (Utility.Random(2))
				{
					case 0: Animate(17, 5, 1, true, false, 1); break;
					case 1: Animate(18, 5, 1, true, false, 1); break;
				}
			}

			PlaySound(this.GetIdleSound());

			#endregion
			
			return true;
		}

		public virtual bool CheckFlee()
		{
			// Once the flee time has passed, StopFlee resets it to MinValue and the method returns
			// false.
			if (m_EndFlee == DateTime.MinValue)
				return false;

			if (DateTime.Now >= m_EndFlee)
			{
				StopFlee();
				return false;
			}

			return true;
		}

		#endregion

		public bool IsHurt()
		{
			// True for any difference from the maximum, not only for lower health.
			return (this.Trefferpunkte != this.TrefferpunkteMax);
		}

		public override bool CanBeRenamedBy(Mobile from)
		{
			// The controlling master may rename its pet; anyone else goes through the base check.
			if (this.Controled && this.ControlMaster == from)
				return true;

			return base.CanBeRenamedBy(from);
		}

		public double GetHomeDistance()
		{
			return this.GetDistanceToSqrt(m_Home);
		}

		public override bool HandlesOnSpeech(Mobile from)
		{
			// Needs a KI that wants the speech and a speaker within HearRange.
			return (m_KI != null && m_KI.HandlesOnSpeech(from) && from.InRange(this, this.HearRange));
		}

		/// <summary>
		/// Returns a score for a possible opponent. Protected players, and non-players when
		/// bPlayerOnly is set, get double.MinValue. Weakest uses negative health, so a target with
		/// 30 health scores -30 and beats one with 80 health at -80. The default mode uses negative
		/// distance, so nearer mobiles score higher.
		/// </summary>
		public virtual double GetFightingValue(Mobile m, FightMode acqType, bool bPlayerOnly)
		{
			if (m is PlayerMobile && ((PlayerMobile)m).CannotBeAttackedByNpc)
				return double.MinValue;

			if ((bPlayerOnly && (m.Player)) || (!bPlayerOnly))
			{
				switch (acqType)
				{
					case FightMode.Strongest: return (m.Skills[SkillName.Taktik].Base + m.Koerperkraft);
					case FightMode.Weakest: return (-m.Trefferpunkte);
					default: return -GetDistanceToSqrt(m);
				}
			}

			return double.MinValue;
		}

		public static void TeleportPets(Mobile master, Point3D loc, Map map)
		{
			TeleportPets(master, loc, map, false);
		}

		public static void TeleportPets(Mobile master, Point3D loc, Map map, bool onlyBonded)
		{
			// Picks only pets within 3 tiles that are controlled by master and set to Follow. They
			// are collected first and moved afterwards.
			ArrayList list = new ArrayList();

			foreach (Mobile m in master.GetMobilesInRange(3))
			{
				if (m is BaseNPC)
				{
					BaseNPC pet = (BaseNPC)m;

					if (pet.Controled && pet.ControlMaster == master && pet.ControlOrder == NPCOrderType.Follow)
					{
						list.Add(pet);
					}
				}
			}

			foreach (Mobile m in list)
			{
				m.MoveToWorld(loc, map);
			}
		}

		/// <summary>
		/// Every space-separated word of the name must appear among the words of str, compared
		/// case-insensitively. With bWithAll, the word "all" anywhere in str succeeds. A str
		/// shorter than the name fails at once, so for a name "Brown Horse" the text "all follow"
		/// returns false.
		/// </summary>
		public bool FindMyName(string str, bool bWithAll)
		{
			int i;
			string name = this.Name;

			if (name == null || str.Length < name.Length)
				return false;

			string[] splits = str.Split(' ');
			string[] names = name.Split(' ');
			bool found = false;

			foreach (string s in names)
			{
				found = false;
				for (i = 0; i < splits.Length; ++i)
				{
					string checkString = splits[i];
					if (Insensitive.Equals(checkString, s))
						found = true;

					if (bWithAll && Insensitive.Equals(checkString, "all"))
						return true;
				}

				if (!found)
				{
					return false;
				}
			}

			return true;
		}

		public override void OnAttacked(Mobile attacker)
		{
			// With a KI, the KI replaces the base reaction completely.
			if (m_KI != null)
				m_KI.OnAttacked(attacker);
			else
				base.OnAttacked(attacker);
		}

		public override void OnSpeech(SpeechEventArgs e)
		{
			if (!e.Handled && m_KI != null && e.Mobile.InRange(this, this.HearRange))
				m_KI.OnSpeech(e);
		}

		public override void OnDoubleClick(Mobile from)
		{
			// Staff, or the master, within 2 tiles mounts a rideable NPC and skips the base
			// handler. Otherwise a GameMaster double-clicking a non-human NPC sees its backpack,
			// and the base handler still runs.
			if (Reitbar && InRange(from, 2) && (from.AccessLevel > AccessLevel.Player || ControlMaster == from))
			{
				Rider = from;
				return;
			}
			else if (from.AccessLevel >= AccessLevel.GameMaster)
			{
				if (!this.Body.IsHuman)
				{
					Container backpack = this.Backpack;

					if (backpack != null)
						backpack.DisplayTo(from);
				}
			}

			base.OnDoubleClick(from);
		}
		
		public override bool OnBeforeDeath()
		{
            // Loot is made at most once, before the base death handling.
            if (!m_HasGeneratedLoot)
                GenerateLoot();
			
			return base.OnBeforeDeath();
		}

		public override void OnDeath(Container c)
		{
			// Death Sound
			int deathSound = this.GetDeathSound();
			// A negative sound id means no death sound.
			if (deathSound >= 0)
				Effects.PlaySound(this, this.Map, deathSound);

			this.Warmode = false;

            this.Trefferpunkte = 0;
            this.Ausdauer = 0;

			base.OnDeath(c);
		}

		public override void OnDelete()
		{
			// Clearing the master also clears the order, the target and the Controled flag before
			// deletion.
			this.ControlMaster = null;

			base.OnDelete();
		}

		public override void OnSectorDeactivate()
		{
			// The KI is paused and resumed with its sector; PlayerRangeSensitive is true unless
			// overridden.
			if (this.PlayerRangeSensitive && m_KI != null)
				m_KI.Deactivate();

			base.OnSectorDeactivate();
		}

		public override void OnSectorActivate()
		{
			if (this.PlayerRangeSensitive && m_KI != null)
				m_KI.Activate();

			base.OnSectorActivate();
		}

		/// <summary>
		/// Empty hooks that subclasses can override.
		/// </summary>
		public virtual void OnActionWander() { }
		public virtual void OnActionCombat() { }
		public virtual void OnActionGuard() { }
		public virtual void OnActionFlee() { }
		public virtual void OnActionInteract() { }
		public virtual void OnActionBackoff() { }
		public virtual void OnThink() { }

		public override bool OnDragDrop(Mobile from, Item dropped)
		{
			// The KI takes dropped items only when it says it handles them.
			if (m_KI != null && m_KI.HandlesOnDragDrop)
				return this.KI.OnDragDrop(from, dropped);
			return base.OnDragDrop(from, dropped);
		}

		#region Pet Control

		/// <summary>
		/// Works only on a live, controlled NPC whose master is from, within 14 tiles on the same
		/// map. With no pending target a new ControlMobileTarget is started. A pending one with the
		/// same order takes this NPC too, so several pets share one pick; a different order is
		/// ignored.
		/// </summary>
		public virtual void BeginPickTarget(Mobile from, NPCOrderType order)
		{
			if (this.Deleted || !this.Controled || !from.InRange(this, 14) || from.Map != this.Map)
				return;

			bool inOwnerGuild = from == this.ControlMaster;

			if (!inOwnerGuild)
				return;

			if (from.Target == null)
			{
				if (order == NPCOrderType.Transfert)
					from.SendMessage("Wem wollt ihr die Besitzrechte über diese Kreatur übertragen?");

				from.Target = new ControlMobileTarget(this, order);
			}
			else if (from.Target is ControlMobileTarget)
			{
				ControlMobileTarget targ = (ControlMobileTarget)from.Target;

				if (targ.Order == order)
					targ.AddNPC(this);
			}
		}

		public virtual void EndPickTarget(Mobile from, Mobile target, NPCOrderType order)
		{
			// Same checks as BeginPickTarget, plus the master must be alive.
			if (this.Deleted || !this.Controled || !from.InRange(this, 14) || from.Map != this.Map || !from.Alive)
				return;
			
			bool inOwnerGuild = from == this.ControlMaster;

			if (!inOwnerGuild)
				return;

			if (this.CheckControlChance(from))
			{
				// The target is set before the order because the order setter notifies the KI.
				this.ControlTarget = target;
				this.ControlOrder = order;
			}
		}

		public virtual bool CheckControlChance(Mobile from)
		{
			// Staff above Counselor, or the master, always pass.
			return (from.AccessLevel > AccessLevel.Counselor || from == this.ControlMaster);
		}

		public virtual bool WasNamed(string speech)
		{
			string name = this.Name;
			// Matches when the speech starts with the whole name, ignoring case.
			return (name != null && Insensitive.StartsWith(speech, name));
		}

		#endregion

		#region Reiten

		[PropertyAccessFlag(AccessFlag.AccessibleForTechGM)]
		public int ReitItemID
		{
			get
			{
				return m_ReitItemID;
			}
			set
			{
				// 0 unmounts any rider and removes the mount item. When the NPC is rideable, a new
				// MountItem replaces the old one, which is non-null here because Reitbar checks
				// it, and goes to the current rider. Otherwise only the id is stored.
				if (value == 0)
				{
					if (this.Rider != null)
						this.Rider = null;
					m_ReitItem = null;
					m_ReitItemID = 0;
				}
				else if(this.Reitbar)
				{
					m_ReitItemID = value;
					MountItem item = new MountItem(this, value);
					// HueMod -1 means no override, so the normal Hue is used.
					item.Hue = HueMod != -1 ? HueMod : this.Hue;

					m_ReitItem.Delete();
					if (m_Rider != null)
						m_Rider.AddItem(item);
					
					m_ReitItem = item;
				}
				else
				{
					m_ReitItem = null;
					m_ReitItemID = value;
				}
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechGM)]
		public Mobile Rider
		{
			get
			{
				return m_Rider;
			}
			set
			{
				if (value == null)
				{
					// Unmounting with no rider does nothing.
					if (m_Rider == null)
						return;

					m_Rider.RestoreOriginalMovementDelay();

					Point3D loc = m_Rider.Location;
					Map map = m_Rider.Map;

					// A rider on no map or the internal map puts the NPC back at the rider's
					// logout location instead.
					if (map == null || map == Map.Internal)
					{
						loc = m_Rider.LogoutLocation;
						map = m_Rider.LogoutMap;
					}

					// The NPC takes the rider's place and facing, and the mount item leaves the
					// rider.
					this.Direction = m_Rider.Direction;
					this.Location = loc;
					this.Map = map;

					if (m_ReitItem != null)
						m_ReitItem.Internalize();

					m_Rider = null;
				}
				else
				{
					// Both the previous rider and the new one are unmounted first, even if
					// RiderAllowed then refuses.
					if (m_Rider != null)
						DismountMobile(m_Rider);

					DismountMobile(value);

					if (!RiderAllowed(value))
						return;

					if (m_ReitItem != null)
						value.AddItem(m_ReitItem);

					// The rider moves to the NPC's spot and takes over its movement delays; then
					// the NPC leaves the world.
					value.Map = this.Map;
					value.Location = this.Location;
					value.Direction = this.Direction;

					value.MovementRunningDelay = MovementRunningDelay;
					value.MovementWalkingDelay = MovementWalkingDelay;

					m_Rider = value;
					Internalize();
				}
			}
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechGM)]
		public bool Reitbar
		{
			get
			{
				return (m_ReitItem != null);
			}
			set
			{
				// false drops the item reference; true creates a MountItem only when a non-zero id
				// is stored.
				if (value == false)
				{
					m_ReitItem = null;

					return;
				}

				if (m_ReitItemID != 0)
					m_ReitItem = new MountItem(this, m_ReitItemID);

				if (m_ReitItem != null)
					m_ReitItem.Hue = HueMod != -1 ? HueMod : this.Hue;
			}
		}

		#endregion

		#region HelperMethoden

		public bool RiderAllowed(Mobile m)
		{
			// Riding needs a mount item, the same test that Reitbar uses.
			if (m_ReitItem == null)
				return false;

			return true;
		}

		private void DismountMobile(Mobile m)
		{
			if (m != null && m.Mount != null)
			{
				// Unmounts through the mount's Rider setter; for a BaseNPC mount that runs the
				// null branch of the Rider setter above.
				m.Mount.Rider = null;
			}
		}

		#endregion
	}
}
