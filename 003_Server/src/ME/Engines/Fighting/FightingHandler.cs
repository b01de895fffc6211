/*
 * Runs one mobile's side of a fight. Setting Opponent starts an ExpireFightingTimer and a
 * NextFightActionTimer. The NextFightActionTimer ticks every 0.1 seconds and calls PerformAction,
 * which does nothing until NextFightAction has passed. Each due action checks the target, range,
 * line of sight and stamina, and picks a Trefferzone for player targets. It then rolls the hit
 * with CheckHit and lets the opponent try to avoid or parry. Last, it computes damage against the
 * opponent's armor for that zone and schedules the next swing. The regulator values and the
 * preselected zone are saved in a versioned format, and TrefferzonenInfo saves a zone and its
 * wound list for players.
 */
using System;
using Server;
using Server.ME;
using Server.ME.Items;
using Server.Network;
using Server.Mobiles;
using Server.ME.Mobiles;
using Server.ME.Items.Manufacture;
using Server.ME.Engines.XP;
using Server.Items;

namespace Server.ME.Engines.Fighting
{
	public class FightingHandler
	{
		#region Mechanics - Fields

		/// <summary>
		/// When true, each step of an attack sends trace messages to the owner and, in AddWound, to
		/// the wounded player.
		/// </summary>
		public static readonly bool DebugFighting = false;

		/// <summary>
		/// Offensive regulator, 0 to 100. It raises the owner's hit value in CheckHit and, when
		/// this mobile defends, lowers its avoid and parry values through the 2 - MapValue(...)
		/// terms.
		/// </summary>
		private byte m_OffensiveReg;

		/// <summary>
		/// Speed regulator. A higher value shortens the swing delay in GetNextAttackTime but lowers
		/// damage in CalculateDamage, from ×1.2 at 0 to ×0.6 at 100.
		/// </summary>
		private byte m_SpeedReg;

		/// <summary>
		/// Chance that this mobile, when defending, tries to avoid instead of parry. PerformAction
		/// avoids when Random(100) &lt;= value, so 50 gives 51 of 100 outcomes and even 0 avoids
		/// one time in 100.
		/// </summary>
		private byte m_AvoidParryReg;

		private Mobile m_Owner;

		/// <summary>
		/// Zone preselected by the owner. Keine means a random zone is drawn on each swing against
		/// a player.
		/// </summary>
		private Trefferzone m_Trefferzone;

		private Mobile m_Opponent;

		/// <summary>
		/// Earliest time PerformAction may attack again. It is not serialized; Deserialize resets
		/// it to the current time.
		/// </summary>
		private DateTime m_NextFightAction;

		private ExpireFightingTimer m_ExpireFightingTimer;

		private NextFightActionTimer m_NextFightActionTimer;

		#endregion

		#region Eigenschaften - public

		public byte OffensiveReg
		{
			get
			{
				return m_OffensiveReg;
			}
			set
			{
				// Values above 100 are clamped to 100.
				if (value > 100)
					value = 100;
				if (value < 0)
					value = 0;

				m_OffensiveReg = value;
			}
		}

		public byte SpeedReg
		{
			get
			{
				return m_SpeedReg;
			}
			set
			{
				if (value > 100)
					value = 100;
				if (value < 0)
					value = 0;

				m_SpeedReg = value;
			}
		}

		public byte AvoidParryReg
		{
			get
			{
				return m_AvoidParryReg;
			}
			set
			{
				if (value > 100)
					value = 100;
				if (value < 0)
					value = 0;

				m_AvoidParryReg = value;
			}
		}

		public Trefferzone Trefferzone
		{
			get
			{
				return m_Trefferzone;
			}
			set
			{
				m_Trefferzone = value;
			}
		}

		public Mobile Opponent
		{
			get
			{
				return m_Opponent;
			}
			set
			{
				// Order matters: the new opponent is stored before the region check, so in a
				// no-fighting region the opponent is kept and any running timers are stopped.
				if (m_Owner.Deleted)
					return;

				// Assigning the same opponent again, or the owner itself, is ignored, so the
				// timers are not restarted.
				if (m_Opponent != value && value != m_Owner)
				{
					m_Opponent = value;

					if (value != null && !(m_Owner.Region.AllowFighting))
					{
						if (m_ExpireFightingTimer != null)
							m_ExpireFightingTimer.Stop();
						if (m_NextFightActionTimer != null)
							m_NextFightActionTimer.Stop();
						return;
					}

					// Clearing the opponent, or any dead or unconscious party, stops and drops
					// both timers and forgets the opponent, so a later assignment creates new
					// timers.
					if (m_Opponent == null || ((m_Owner is PlayerMobile) && ((PlayerMobile)m_Owner).Unconscious) || !m_Owner.Alive || !m_Opponent.Alive)
					{
						if (m_ExpireFightingTimer != null)
							m_ExpireFightingTimer.Stop();
						if (m_NextFightActionTimer != null)
							m_NextFightActionTimer.Stop();

						m_ExpireFightingTimer = null;
						m_NextFightActionTimer = null;
						m_Opponent = null;
						return;
					}

					// Only a connected owner in war mode is sent the fight gump for the new
					// target.
					if (m_Owner.NetState != null && m_Owner.Warmode)
						m_Owner.Send(new MEOpenFightGump(m_Owner, value, true, false, false, false));

					if (m_Opponent != null)
					{
						// Existing timers are reused and restarted. NextFightActionTimer has no
						// initial delay, so a swing can happen on the first tick if
						// NextFightAction has already passed.
						if (m_ExpireFightingTimer == null)
							m_ExpireFightingTimer = new ExpireFightingTimer(m_Owner);
						m_ExpireFightingTimer.Start();

						if (m_NextFightActionTimer == null)
							m_NextFightActionTimer = new NextFightActionTimer(m_Owner);
						m_NextFightActionTimer.Start();
					}
				}
			}
		}

		public DateTime NextFightAction
		{
			get
			{
				return m_NextFightAction;
			}
			set
			{
				m_NextFightAction = value;
			}
		}
		#endregion

		/// <summary>
		/// All three regulators start at the midpoint 50 with no preselected zone. No timers exist
		/// until an opponent is set.
		/// </summary>
		public FightingHandler(Mobile owner)
		{
			m_Owner = owner;
			m_AvoidParryReg = 50;
			m_OffensiveReg = 50;
			m_SpeedReg = 50;
			m_Trefferzone = Trefferzone.Keine;
		}

		#region Serialization
		/// <summary>
		/// Writes version 1: AvoidParryReg first, then the version-0 fields. Deserialize must read
		/// them in this same order.
		/// </summary>
		public void Serialize(GenericWriter writer)
		{
			writer.Write((int)1); // version

			// Version 1
			writer.Write((byte)m_AvoidParryReg);

			// Version 0
			writer.Write((byte)m_OffensiveReg);
			writer.Write((byte)m_SpeedReg);
			writer.Write((byte)m_Trefferzone);
		}

		/// <summary>
		/// Version 0 data has no AvoidParryReg, so it keeps the constructor's 50. Version 1 reads
		/// it and then falls through to the shared fields. An unknown version reads nothing and
		/// keeps the defaults.
		/// </summary>
		public static FightingHandler Deserialize(Mobile owner, GenericReader reader)
		{
			FightingHandler fh = new FightingHandler(owner);

			fh.m_NextFightAction = DateTime.Now;

			int version = reader.ReadInt();

			switch (version)
			{
				case 1:
					fh.m_AvoidParryReg = reader.ReadByte();
					goto case 0;
				case 0:
					fh.m_OffensiveReg = reader.ReadByte();
					fh.m_SpeedReg = reader.ReadByte();
					fh.m_Trefferzone = (Trefferzone)reader.ReadByte();
					break;
			}

			return fh;
		}
		#endregion

		/// <summary>
		/// Stops and drops both timers but leaves the opponent field as it is.
		/// </summary>
		public void Dispose()
		{
			if (m_NextFightActionTimer != null)
				m_NextFightActionTimer.Stop();

			if (m_ExpireFightingTimer != null)
				m_ExpireFightingTimer.Stop();

			m_NextFightActionTimer = null;
			m_ExpireFightingTimer = null;
		}

		/// <summary>
		/// Picks a swing animation from the body type and weapon class. A value of 0 means no
		/// animation is sent.
		/// </summary>
		public void PlaySwingAnimation()
		{
			int swinganim = 0;

			if (m_Owner.Body.IsSea || m_Owner.Body.IsAnimal)
				swinganim = Utility.Random(5, 2);
			else if (m_Owner.Body.IsMonster)
			{
				switch (m_Owner.Weapon.Waffengattung)
				{
					case Waffengattung.Kurzbögen:
					case Waffengattung.Langbögen:
					case Waffengattung.Schlangenschilde:
					case Waffengattung.Rundschilde:
					case Waffengattung.Kleinschilde:
					case Waffengattung.Turmschilde:
						// Bows and shields leave swinganim at 0, so monsters with them play no
						// swing.
						break;
					default:
						swinganim = Utility.Random(4, 3);
						break;
				}
			}
			else if (m_Owner.Body.IsHuman)
			{
				if (!m_Owner.Mounted)
				{
					switch (m_Owner.Weapon.Waffengattung)
					{
						case Waffengattung.Äxte:
						case Waffengattung.Keulen:
							swinganim = Utility.RandomList(new int[] { 9, 11, 31 });
							break;
						case Waffengattung.Zweihänder:
						case Waffengattung.Stabwaffen:
							swinganim = Utility.RandomList(new int[] { 12, 13 });
							break;
						case Waffengattung.Spieße:
						case Waffengattung.Speere:
							swinganim = 14;
							break;
						case Waffengattung.Langbögen:
						case Waffengattung.Kurzbögen:
							swinganim = 18;
							break;
						case Waffengattung.Blasrohre:
							swinganim = 34;
							break;
						case Waffengattung.Wurfwaffen:
							swinganim = 31;
							break;
						default:
							swinganim = Utility.RandomList(new int[] { 9, 11, 31, 10 });
							break;
					}
				}
				else
				{
					switch (m_Owner.Weapon.Waffengattung)
					{
						case Waffengattung.Speere:
						case Waffengattung.Spieße:
						case Waffengattung.Stabwaffen:
						case Waffengattung.Zweihänder:
							swinganim = 29;
							break;
						case Waffengattung.Kurzbögen:
						case Waffengattung.Langbögen:
							swinganim = 27;
							break;
						case Waffengattung.Schlangenschilde:
						case Waffengattung.Rundschilde:
						case Waffengattung.Kleinschilde:
						case Waffengattung.Turmschilde:
							break;
						default:
							swinganim = 26;
							break;
					}
				}
			}

			if (swinganim != 0)
				m_Owner.Animate(swinganim, 7, 1, true, false, 0);
		}

		/// <summary>
		/// Mounted mobiles never play a hurt animation. Bodies of no listed type keep -1 and are
		/// skipped as well.
		/// </summary>
		public virtual void PlayHurtAnimation()
		{
			int hurtanim = -1;
			int animduration = 0;
			if (m_Owner.Body.IsSea || m_Owner.Body.IsAnimal)
			{
				hurtanim = 7;
				animduration = 5;
			}
			else if (m_Owner.Body.IsMonster)
			{
				hurtanim = 10;
				animduration = 4;
			}
			else if (m_Owner.Body.IsHuman)
			{
				hurtanim = 20;
				animduration = 5;
			}

			if (m_Owner.Mounted)
				return;

			if (hurtanim != -1)
				m_Owner.Animate(hurtanim, animduration, 1, true, false, 0);
		}

		/// <summary>
		/// Linear map used as a multiplier, where 0 maps to 0.8. With factor 0.004, a value of 50
		/// gives 1.0 and 100 gives 1.2. Callers write 2 - MapValue(...) to invert it, so 0 gives
		/// 1.2 and 100 gives 0.8.
		/// </summary>
		private double MapValue(double value, double factor)
		{
			return (value * factor + 0.8);
		}

		#region Actions - public

		#region 0. ChecksAndCalculations

		/// <summary>
		/// Returns the attack quality, or double.MinValue when the requirement check fails.
		/// PerformAction always treats that as a miss because it is below any RandomDouble. On
		/// success the base value is scaled by three factors: the weapon's hit modifier, the
		/// inverted armor handicap and OffensiveReg. With a modifier of 500, a handicap of 100 and
		/// OffensiveReg 50, each factor is exactly 1.0.
		/// </summary>
		public double CheckHit()
		{
			Kriegsgeraet weapon = m_Owner.Weapon;

			double successvalue = 0;

			bool success = RequirementChecks.CheckSuccess(m_Owner,
				weapon.AttackSkillCheckInfo, weapon.AttackStatCheckInfo,
				ref successvalue, weapon);

			if (success)
			{
				successvalue *= MapValue(weapon.Treffermodifikator, 0.0004);
				successvalue *= 2 - MapValue(m_Owner.GetArmorHandicapSum(), 0.002);
				successvalue *= MapValue(OffensiveReg, 0.004);
				return successvalue;
			}
			else
				return double.MinValue;
		}

		/// <summary>
		/// Divides the hit value by the opponent's inverted armor and offensive terms and by 0.8.
		/// The result sets the difficulty of an Ausweichen skill check and GE/IN stat checks on the
		/// opponent. For example, checkhit 0.8 with handicap 50 and OffensiveReg 50 gives 1.0, so
		/// skill difficulty 20 and stat difficulty 100. PerformAction counts an avoid only when the
		/// result is above 0.
		/// </summary>
		private double CheckAvoidHit(double checkhit)
		{
			checkhit /= 2 - MapValue(m_Opponent.GetArmorHandicapSum(), 0.004);
			checkhit /= 2 - MapValue(m_Opponent.FightingHandler.OffensiveReg, 0.004);
			checkhit /= 0.8;

			byte var1 = (byte)(checkhit * 20);
			int var2 = (int)(checkhit * 100);
			double successvalue = 0;

			bool success = RequirementChecks.CheckSuccess(m_Opponent, new SkillCheckInfo[] { new SkillCheckInfo(SkillType.Ausweichen, var1, 1) }, new StatCheckInfo[] { new StatCheckInfo(StatType.GE, var2, .5), new StatCheckInfo(StatType.IN, var2, .5) }, ref successvalue, VirtualTool.Instance);
			if (success)
				return successvalue;
			else
				return double.MinValue;

		}

		/// <summary>
		/// Parry check against the opponent's shield. On success the value is scaled by the
		/// shield's parry modifier and by the opponent's inverted armor and offensive terms. The
		/// attacker's hit value is then subtracted, so the parry counts only when the defender
		/// beats the hit (result above 0). Failure returns double.MinValue.
		/// </summary>
		public double CheckParry(double checkhit)
		{
			Kriegsgeraet weapon = m_Opponent.Shield;

			double successvalue = 0;

			bool success = RequirementChecks.CheckSuccess(m_Opponent,
				weapon.ParrySkillCheckInfo, weapon.ParryStatCheckInfo,
				ref successvalue, weapon);

			if (success)
			{
				successvalue *= MapValue(weapon.Pariermodifikator, 0.0004);
				successvalue *= 2 - MapValue(m_Opponent.GetArmorHandicapSum(), 0.002);
				successvalue *= 2 - MapValue(m_Opponent.FightingHandler.OffensiveReg, 0.004);
				successvalue -= checkhit;
				return successvalue;
			}
			else
				return double.MinValue;
		}

		/// <summary>
		/// Cumulative draw over RandomChance, whose index must match the Trefferzone values. With
		/// chances 0.2, 0.3, 0.5 and a roll of 0.45, the sums are 0.2 (not reached) then 0.5
		/// (reached), giving index 1. If the chances add up to less than the roll, Keine is
		/// returned.
		/// </summary>
		private Trefferzone RandomTrefferzone()
		{
			double randomvalue = Utility.RandomDouble();
			double probnumber = 0;

			for (int i = 0; i < TrefferzonenInfo.RandomChance.Length; i++)
			{
				probnumber += TrefferzonenInfo.RandomChance[i];
				if (probnumber >= randomvalue)
				{
					return (Trefferzone)i;
				}
			}

			return Trefferzone.Keine;
		}

		/// <summary>
		/// True when the preselected zone is hit. The roll is stretched by half the zone's chance
		/// and must exceed 1 minus half that chance. With chance 0.2 the roll spans 0 to 1.1 and
		/// must beat 0.9, which is about 18 percent.
		/// </summary>
		private bool RandomTrefferzone(Trefferzone bonus)
		{
			double randomvalue = Utility.RandomDouble() * (1 + (0.5 * TrefferzonenInfo.RandomChance[(int)bonus]));
			return randomvalue > (1 - (0.5 * TrefferzonenInfo.RandomChance[(int)bonus]));
		}

		/// <summary>
		/// Fallback after missing the preselected zone. The first roll spans 0 to 1.5×(1−chance)
		/// and returns Keine above (1−chance), which happens one time in three. Otherwise the
		/// cumulative draw skips the preselected zone, so a different zone is chosen.
		/// </summary>
		private Trefferzone RandomTrefferzoneLastChance(Trefferzone bonus)
		{
			double randomvalue = Utility.RandomDouble() * (1 - TrefferzonenInfo.RandomChance[(int)bonus]) * 1.5;
			if (randomvalue > (1 - TrefferzonenInfo.RandomChance[(int)bonus]))
				return Trefferzone.Keine;

			double probnumber = 0;

			for (int i = 0; i < TrefferzonenInfo.RandomChance.Length; i++)
			{
				if (i != (int)bonus)
				{
					probnumber += TrefferzonenInfo.RandomChance[i];
					if (probnumber >= randomvalue)
					{
						return (Trefferzone)i;

					}
				}
			}

			return Trefferzone.Keine;
		}

		/// <summary>
		/// Delay in ms = Geschwindigkeit × 120 × (Gewandtheit/125 + 0.9) × ((100 − SpeedReg) ×
		/// 0.008 + 0.6) × 1.5. The SpeedReg factor is 1.4 at 0, 1.0 at 50 and 0.6 at 100. The debug
		/// message shows the value before the final ×1.5.
		/// </summary>
		private DateTime GetNextAttackTime()
		{
			double swingspeedmod = m_Owner.Weapon.Geschwindigkeit * 120;
			swingspeedmod *= (m_Owner.Gewandtheit / 125 + 0.9);
			swingspeedmod *= ((100 - SpeedReg) * 0.008 + 0.6);

			if (DebugFighting)
				m_Owner.SendMessage("NextAttackTime: " + TimeSpan.FromMilliseconds(swingspeedmod) + " ms");

			swingspeedmod *= 1.5;

			return DateTime.Now + TimeSpan.FromMilliseconds(swingspeedmod);
		}

		/// <summary>
		/// Damage is a random base (NPC min/max or weapon min/max) × (success × 0.4 + 0.8) × (1.2 −
		/// SpeedReg × 0.006) × damagemod. The damagemod is 0.1 after a parry. Ten percent of that
		/// ignores armor; armor/1.5 is subtracted from the other 90 percent, with a floor of 0.
		/// </summary>
		private int CalculateDamage(double damagemod, Trefferzone zone)
		{
			Kriegsgeraet weapon = m_Owner.Weapon;
			double successvalue = 0;
			if (DebugFighting)
				m_Owner.SendMessage("damagestart: " + successvalue);

			// The boolean result is ignored; only the success value written through ref is used.
			RequirementChecks.CheckSuccess(m_Owner,
				weapon.DamageSkillCheckInfo, weapon.DamageStatCheckInfo,
				ref successvalue, weapon);
			if (DebugFighting)
				m_Owner.SendMessage("damageaftersucess: " + successvalue);

			double damage;
			if (m_Owner is BaseNPC)
			{
				BaseNPC owner = m_Owner as BaseNPC;
				damage = Utility.RandomMinMax(owner.MinDamage, owner.MaxDamage);
			}
			else
				damage = Utility.RandomMinMax(weapon.MinimalerSchaden, weapon.MaximalerSchaden);
			if (DebugFighting)
				m_Owner.SendMessage("damageafterrandom: " + damage);

			damage *= ((successvalue * 0.4) + 0.8);
			damage *= (1.2 - (m_SpeedReg * 0.006));
			if (DebugFighting)
				m_Owner.SendMessage("damageaftermods: " + damage);

			// NPC opponents use a flat VirtualArmor. Others use the first BasisRuestung found on
			// the layers for the hit zone, checked in order: helm then neck for Kopf, and inner
			// legs, outer legs, then pants for Beine. Keine and any other unlisted zone use the
			// torso chain ending at the cloak.
			int armor = 0;
			if (m_Opponent is BaseNPC)
			{
				BaseNPC opponent = m_Opponent as BaseNPC;
				armor = opponent.VirtualArmor;
			}
			else
			{
				double holding = 0;
				int bodyqn = 0;
				Item item = null;

				switch (zone)
				{
					case Trefferzone.Kopf:
						item = m_Opponent.FindItemOnLayer(Layer.Helm);
						if (item is BasisRuestung && item != null)
						{
							armor += (item as BasisRuestung).ArmorValue;
							holding += item.Quality;
							bodyqn++;
						}
						else
						{
							item = m_Opponent.FindItemOnLayer(Layer.Neck);
							if (item is BasisRuestung && item != null)
							{
								armor += (item as BasisRuestung).ArmorValue;
								holding += item.Quality;
								bodyqn++;
							}
						}
						break;
					case Trefferzone.LinkerArm:
					case Trefferzone.RechterArm:
						item = m_Opponent.FindItemOnLayer(Layer.Arms);
						if (item is BasisRuestung && item != null)
						{
							armor += (item as BasisRuestung).ArmorValue;
							holding += item.Quality;
							bodyqn++;
						}
						break;
					case Trefferzone.LinkeHand:
					case Trefferzone.RechteHand:
						item = m_Opponent.FindItemOnLayer(Layer.Gloves);
						if (item is BasisRuestung && item != null)
						{
							armor += (item as BasisRuestung).ArmorValue;
							holding += item.Quality;
							bodyqn++;
						}
						break;
					case Trefferzone.Beine:
						item = m_Opponent.FindItemOnLayer(Layer.InnerLegs);
						if (item is BasisRuestung && item != null)
						{
							armor += (item as BasisRuestung).ArmorValue;
							holding += item.Quality;
							bodyqn++;
						}
						else
						{
							item = m_Opponent.FindItemOnLayer(Layer.OuterLegs);
							if (item is BasisRuestung && item != null)
							{
								armor += (item as BasisRuestung).ArmorValue;
								holding += item.Quality;
								bodyqn++;
							}
							else
							{
								item = m_Opponent.FindItemOnLayer(Layer.Pants);
								if (item is BasisRuestung && item != null)
								{
									armor += (item as BasisRuestung).ArmorValue;
									holding += item.Quality;
									bodyqn++;
								}
							}
						}
						break;
					default:
						item = m_Opponent.FindItemOnLayer(Layer.InnerTorso);
						if (item is BasisRuestung && item != null)
						{
							armor += (item as BasisRuestung).ArmorValue;
							holding += item.Quality;
							bodyqn++;
						}
						else
						{
							item = m_Opponent.FindItemOnLayer(Layer.OuterTorso);
							if (item is BasisRuestung && item != null)
							{
								armor += (item as BasisRuestung).ArmorValue;
								holding += item.Quality;
								bodyqn++;
							}
							else
							{
								item = m_Opponent.FindItemOnLayer(Layer.MiddleTorso);
								if (item is BasisRuestung && item != null)
								{
									armor += (item as BasisRuestung).ArmorValue;
									holding += item.Quality;
									bodyqn++;
								}
								else
								{
									item = m_Opponent.FindItemOnLayer(Layer.Cloak);
									if (item is BasisRuestung && item != null)
									{
										armor += (item as BasisRuestung).ArmorValue;
										holding += item.Quality;
										bodyqn++;
									}
								}
							}
						}
						break;
				}

				// Each chain counts at most one piece, so multifactor is that piece's Quality.
				// Armor is scaled by Quality/333 + 0.8 and rounded, so armor 30 with quality 100
				// gives 30 × 1.1003, which rounds to 33.
				double multifactor = holding / bodyqn;
				armor = (int)(0.5 + armor * (multifactor / 333 + 0.8));
			}

			if (DebugFighting)
				m_Owner.SendMessage("damagebeforearmor: " + damage);

			// For example, damage 20, damagemod 1 and armor 15 give part one 2 and part two 18 −
			// 10 = 8, for a total of 10.
			double damagepartone = (damage * (damagemod) * 0.1);
			double damageparttwo = (damage * (damagemod) * 0.9);

			if (armor > 0)
				damageparttwo = Math.Max(0, damageparttwo - (armor / 1.5));

			if (DebugFighting)
				m_Owner.SendMessage("damageafterarmor: " + (int)(damagepartone + damageparttwo));

			return (int)(damagepartone + damageparttwo);
		}
		#endregion

		/// <summary>
		/// Called on every timer tick but acts only once NextFightAction has passed. Each outcome
		/// that spends the swing sets NextFightAction: exhaustion, an unusable weapon, a miss, an
		/// avoid or a hit. Being out of range or line of sight sets nothing, so the check repeats
		/// on the next tick.
		/// </summary>
		public void PerformAction()
		{
			Mobile opponent = m_Opponent;
			if (DateTime.Now >= NextFightAction)
			{
				if (opponent == null || opponent.Deleted || m_Owner.Deleted || opponent.Map != m_Owner.Map || !opponent.Alive || !m_Owner.Alive || !m_Owner.CanSee(opponent) || (opponent is PlayerMobile && ((PlayerMobile)opponent).Unconscious))
				{
					if (DebugFighting)
						m_Owner.SendMessage("Kampfsystem: Kein Ziel");

					// Goes through the property rather than the field so both timers are stopped
					// and dropped.
					if (Opponent != null)
						Opponent = null;

					return;
				}

				Kriegsgeraet weapon = m_Owner.Weapon;

				if (m_Owner.InRange(opponent, weapon.Reichweite) && m_Owner.InLOS(opponent))
				{
					// Each swing attempt costs the attacker 2 Ausdauer, spent before the weapon
					// and hit checks.
					if (m_Owner.Ausdauer >= 2)
					{
						m_Owner.Ausdauer -= 2;
					}
					else
					{
						NextFightAction = GetNextAttackTime();
						m_Owner.SendMessage("Ihr seid außer Atem und könnnt nicht mehr zuschlagen");
						return;
					}

					// This failure sets NextFightAction, so the check repeats only after a full
					// swing.
					if (!weapon.CanAttack(m_Owner, m_Opponent))
					{
						NextFightAction = GetNextAttackTime();
						if (DebugFighting)
							m_Owner.SendMessage("Waffe - CanAttack nicht möglich");
						m_Owner.SendMessage("Ihr koennt eure Waffe nicht mehr benutzen");
						return;
					}

					opponent.OnAttacked(m_Owner);
					m_Owner.Direction = Utility.GetDirection(m_Owner, opponent);
					PlaySwingAnimation();

					Trefferzone zone;

					// Only player opponents use hit zones. Others get Keine, which CalculateDamage
					// treats as the torso.
					if (opponent is PlayerMobile)
					{
						if (m_Trefferzone == Trefferzone.Keine)
							zone = RandomTrefferzone();
						else
						{
							zone = m_Trefferzone;

							if (!RandomTrefferzone(zone))
							{
								zone = RandomTrefferzoneLastChance(zone);

								if (zone == Trefferzone.Keine)
								{
									if (DebugFighting)
										m_Owner.SendMessage("Kampfsystem: Keine Trefferzone wegen Vorauswahl");

									NextFightAction = GetNextAttackTime();
									weapon.OnMiss(m_Owner, m_Opponent);
									m_Owner.SendMessage("Ihr habt euren Gegner nicht getroffen");
									return;
								}
							}
						}
					}
					else
					{
						zone = Trefferzone.Keine;
					}

					if (DebugFighting)
						m_Owner.SendMessage("Kampfsystem: Trefferzone: " + zone);

					double checkhit = CheckHit();

					// A hit value below a uniform roll in [0, 1) misses, so values of 1 or more
					// always hit.
					if (checkhit < Utility.RandomDouble())
					{
						if (DebugFighting)
							m_Owner.SendMessage("Kampfsystem: Daneben " + checkhit);
						NextFightAction = GetNextAttackTime();
						weapon.OnMiss(m_Owner, m_Opponent);
						m_Owner.SendMessage("Ihr habt euren Gegner nicht getroffen");
						return;
					}
					if (DebugFighting)
						m_Owner.SendMessage("Kampfsystem: CheckHit: " + checkhit);

					double damagemod = 1.0;

					// Defending costs the opponent 1 Ausdauer. Without it there is no avoid or
					// parry and the hit lands at full damage.
					if (opponent.Ausdauer >= 1)
					{
						opponent.Ausdauer -= 1;
						bool avoid = (Utility.Random(100) <= opponent.FightingHandler.AvoidParryReg);

						if (avoid)
						{
							double checkavoidhit = CheckAvoidHit(checkhit);
							if (DebugFighting)
								m_Owner.SendMessage("Kampfsystem: Ausweichen: " + checkavoidhit);
							// A failed avoid falls through to full damage, because choosing avoid
							// rules out a parry for this swing.
							if (checkavoidhit > 0)
							{
								if (DebugFighting)
									m_Owner.SendMessage("Kampfsystem: Ausgewichen " + checkavoidhit);
								m_Owner.SendMessage("Euer Gegner ist eurem Schlag ausgewichen");
								m_Opponent.SendMessage("Ihr konnntet dem Schlag ausweichen");
								weapon.OnMiss(m_Owner, m_Opponent);
								TryAddXPTo(m_Opponent, 0);
								NextFightAction = GetNextAttackTime();
								return;
							}
						}
						else
						{
							double checkparry = CheckParry(checkhit);
							if (DebugFighting)
								m_Owner.SendMessage("Kampfsystem: Parieren: " + checkparry);
							if (checkparry > 0)
							{
								// A successful parry does not stop the hit; it only cuts the
								// damage to a tenth before armor is applied.
								damagemod = 0.1;
								if (DebugFighting)
									m_Owner.SendMessage("Kampfsystem: Pariert " + checkparry);
								m_Owner.Send(new MEFightingDoDamage(Trefferzone.Schild, false));
								m_Owner.SendMessage("Euer Gegner konnte den Schlag parieren");
								m_Opponent.SendMessage("Ihr konnntet den Schlag parieren");
								weapon.OnWasParried(m_Owner, m_Opponent);
								if (m_Opponent.Weapon != null)
									m_Opponent.Weapon.OnHasParried(m_Owner, m_Opponent);
								TryAddXPTo(m_Opponent, 0);
							}
						}
					}
					else if (DebugFighting)
					{
						m_Owner.SendMessage("Kampfsystem: Gegner hat zu wenig Ausdauer für Abwehr");
						m_Opponent.SendMessage("Ihr seid außer Atem, und könnt euch nicht gegen den Schlag wehren");
					}

					int damage = CalculateDamage(damagemod, zone);
					if (DebugFighting)
						m_Owner.SendMessage("Kampfsystem: Damage: " + damage);

					if (opponent is PlayerMobile)
						(opponent as PlayerMobile).Damage(damage, m_Owner, zone);
					else
						opponent.Damage(damage, m_Owner);

					opponent.FightingHandler.PlayHurtAnimation();
					weapon.OnHit(m_Owner, m_Opponent);

					m_Owner.Send(new MEFightingDoDamage(zone, Utility.RandomBool()));

					// The attacker gets XP only for a landed hit, while avoids and parries give it
					// to the defender. The amount passed is 0 in every case.
					TryAddXPTo(m_Owner, 0);

					NextFightAction = GetNextAttackTime();
				}
				else
				{
					if (DebugFighting)
						m_Owner.SendMessage("Kampfsystem: !InRange oder !LOS");
				}
			}
		}


		/// <summary>
		/// Mobiles that are not PlayerMobile get nothing.
		/// </summary>
		public static void TryAddXPTo(Mobile to, uint amount)
		{
			if (to is PlayerMobile)
				(to as PlayerMobile).XPHandler.TryAddXP(amount, XPType.Engine);
		}
		#endregion
	}


	public class NextFightActionTimer : Timer
	{
		private Mobile m_Mobile;

		/// <summary>
		/// Starts with no delay and repeats every 0.1 seconds until Opponent or Dispose stops it.
		/// Non-player mobiles use the 50 ms priority.
		/// </summary>
		public NextFightActionTimer(Mobile m)
			: base(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(0.1), 0)
		{
			m_Mobile = m;

			if (!m_Mobile.Player)
				this.Priority = TimerPriority.FiftyMS;
		}

		protected override void OnTick()
		{
			m_Mobile.FightingHandler.PerformAction();
		}
	}

/// <summary>
/// The static arrays come from Config and are shared by every instance. RandomChance is indexed by
/// Trefferzone value in the zone draws above.
/// </summary>
public struct TrefferzonenInfo
	{
		public static int[] Schwellenwerte = Config.TrefferzonenSchwellenwerte;

		public static double[] MaxTrefferpunkteMultiplikatoren =
			Config.TrefferzonenMaxTrefferpunkteMultiplikatoren;

		public static double[] RandomChance=
			Config.TrefferzonenRandomChance;

		private int m_TotalWounds;
		private System.Collections.ArrayList m_Wounds;

		private PlayerMobile m_Owner;
		private Trefferzone m_Trefferzone;

		public TrefferzonenInfo(PlayerMobile owner, Trefferzone trefferzone)
		{
			m_Wounds = new System.Collections.ArrayList ();
			m_TotalWounds = 0;
			m_Owner = owner;
			m_Trefferzone = trefferzone;
		}

		/// <summary>
		/// Adds only to the running total; the wound list is left untouched.
		/// </summary>
		public void AddWound(int value)
		{
			if (FightingHandler.DebugFighting)
				m_Owner.SendMessage("Kampfsystem: AddWound: " + value);
			m_TotalWounds += value;
		}

		public void HealWound(int value)
		{
			m_TotalWounds -= value;
		}

		/// <summary>
		/// Saves the zone and each wound entry. The running total is not part of this format.
		/// </summary>
		public void Serialize(GenericWriter writer)
		{
			writer.Write((int)0); // version

			writer.Write((byte)m_Trefferzone);
			writer.Write((int)m_Wounds.Count);

			for (int i = 0; i < m_Wounds.Count; i++)
				writer.Write((int)m_Wounds[i]);
		}

		/// <summary>
		/// An unknown version yields an entry for Keine with no wounds.
		/// </summary>
		public static TrefferzonenInfo Deserialize(PlayerMobile owner, GenericReader reader)
		{
			TrefferzonenInfo tri = new TrefferzonenInfo(owner, Trefferzone.Keine);

			int version = reader.ReadInt();
			switch (version)
			{
				case 0:
					{
						tri.m_Trefferzone = (Trefferzone)reader.ReadByte();

						int count = reader.ReadInt();

						for (int i = 0; i < count; i++)
							tri.m_Wounds.Add(reader.ReadInt());

						break;
					}
			}
			return tri;
		}
	}
}
