/*
 * Models a weapon or shield with its class, kind, hand type, parry, hit, reach, mounted-combat,
 * speed and damage values. Setting the weapon kind looks up the weapon class in the
 * waffengattungen table. It also moves the item onto the two-handed layer for bows, shields,
 * left-hand weapons, spears, pole arms and two-handers. Skill and stat check data for attack,
 * parry and damage come from WeaponSkillStatCache, keyed by kind and material. For a player using
 * a bow, CanAttack moves one arrow from the backpack into a cache, which OnHit, OnMiss or
 * OnWasParried then drop, hand over or delete. Faeuste is installed as Mobile.DefaultWeapon at
 * startup.
 */
using System;
using Server;
using Server.ME;
using Server.Items;
using Server.Network;
using Server.Mobiles;
using Server.Targeting;
using Server.ME.Engines.Fighting;
using Server.ME.Database;
using Server.ME.Misc;
using Server.ME.Logging;
using Server.ME.Commands;

namespace Server.ME.Items
{
	public class Kriegsgeraet : Item, IRepairable
	{
		//Welcher Klasse ist diese Waffe
		private Waffenklasse m_Waffenklasse;

		/// <summary>
		/// Written only through the Waffengattung property, so the class and layer stay in step
		/// with the kind.
		/// </summary>
		private Waffengattung m_Waffengattung;

		//Für die Waffen mit Einhandnutzen
		private WaffenHandtyp m_WaffenHandtyp;
		
		//Paraiermodifikator
		private int m_Pariermodifikator;

		//Modifikator beim Attackwurf
		private int m_Treffermodifikator;

		//Reichweite
		private int m_Reichweite;

		//Reichweitenmodifikatore für das Treffen
		private int m_VonPferdAttackeModifikator;

		private int m_ReiterAttackierenModifikator;

		//Geschwindigkeitsmod auf die Wartezeit zwischen Benutzung
		private int m_Geschwindigkeit;

		//SchadensDaten
		private int m_MinimalerSchaden,m_MaximalerSchaden;

		//Für Bögen, im Cache wird das abgespeichert
		private Item m_CachedAmmo;

		//Nach wievielen Anwendungen lässt die Qualität nach
		private int m_AnwendungenBisQualitätSinkt;
		
		#region Properties
		/// <summary>
		/// Can be set directly, but the next change of Waffengattung overwrites it from the
		/// database.
		/// </summary>
		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public Server.ME.Engines.Fighting.Waffenklasse Waffenklasse
		{
			get { return this.m_Waffenklasse; }
			set	{ this.m_Waffenklasse = value; }
		}
		
		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public Server.ME.Engines.Fighting.Waffengattung Waffengattung
		{
			get { return this.m_Waffengattung; }
			set	
			{
				// Returns early on an unchanged value, so neither the database lookup nor the
				// layer change is repeated.
				if (m_Waffengattung == value) return;
				
				this.m_Waffengattung = value;
				// The first row's waffenklasse byte becomes the weapon class; without a row the
				// old class is kept and an error is logged.
				object[][] result = Database.Database.ExecuteQuery("SELECT waffenklasse FROM waffengattungen WHERE id={0} LIMIT 0,1",(int) value);
				if (!Database.Database.IsEmptyResult(result))
					this.m_Waffenklasse = (Waffenklasse)(byte)result[0][0];
				else
					ErrorLog.Log(LoggingService.server,ErrorLogType.Error,string.Format("Keine Waffenklasse bei Waffengattung {0} zugeordnet",value));
				
				//Bestimmte Waffen müssen extra gelegt werden
				if (value == Waffengattung.Kleinschilde 			|| 
				    value == Waffengattung.Kurzbögen 				||
				    value == Waffengattung.Langbögen 				||
				    value == Waffengattung.Linkshandwaffen			||
				    value == Waffengattung.Rundschilde 				||
				    value == Waffengattung.Schlangenschilde 		||
				    value == Waffengattung.Speere 					||
				    value == Waffengattung.Spieße 					||
				    value == Waffengattung.Stabwaffen				||
				    value == Waffengattung.Turmschilde				||
				    value == Waffengattung.Zweihänder)
					this.Layer = Layer.TwoHanded;
				else
					this.Layer = Layer.FirstValid;
			}
		}
		
		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public Server.ME.Engines.Fighting.WaffenHandtyp WaffenHandtyp
		{
			get { return this.m_WaffenHandtyp; }
			set	{ this.m_WaffenHandtyp = value; }
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForDEV)]
		public int Pariermodifikator
		{
			get { return this.m_Pariermodifikator; }
			set	{ this.m_Pariermodifikator = value; }
		}
		
		[PropertyAccessFlag(AccessFlag.AccessibleForDEV)]
		public int Treffermodifikator
		{
			get { return this.m_Treffermodifikator; }
			set	{ this.m_Treffermodifikator = value; }
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForDEV)]
		public int Reichweite
		{
			get { return this.m_Reichweite; }
			set	{ this.m_Reichweite = value; }
		}
		
		[PropertyAccessFlag(AccessFlag.AccessibleForDEV)]
		public int VonPferdAttackeModifikator
		{
			get { return this.m_VonPferdAttackeModifikator; }
			set	{ this.m_VonPferdAttackeModifikator = value; }
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForDEV)]
		public int ReiterAttackierenModifikator
		{
			get { return this.m_ReiterAttackierenModifikator; }
			set	{ this.m_ReiterAttackierenModifikator = value; }
		}
		
		[PropertyAccessFlag(AccessFlag.AccessibleForDEV)]
		public int Geschwindigkeit
		{
			get { return this.m_Geschwindigkeit; }
			set	{ this.m_Geschwindigkeit = value; }
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForDEV)]
		public int MinimalerSchaden
		{
			get { return this.m_MinimalerSchaden; }
			set	{ this.m_MinimalerSchaden = value; }
		}
		
		[PropertyAccessFlag(AccessFlag.AccessibleForDEV)]
		public int MaximalerSchaden
		{
			get { return this.m_MaximalerSchaden; }
			set	{ this.m_MaximalerSchaden = value; }
		}
		
		/// <summary>
		/// Uses index 0 of the cached arrays, the attack data, and falls back to the default check
		/// info when the cache has nothing for this kind and material.
		/// </summary>
		public SkillCheckInfo[] AttackSkillCheckInfo
		{
			get 
			{
				SkillCheckInfo[][] result = WeaponSkillStatCache.GetSkillCheckInfoFor(this.Waffengattung,this.Material);
				if (result == null || result.Length == 0)
					return WeaponSkillStatCache.DefaultSkillCheckInfo;
				return result[0];
			}
		}
		
		public StatCheckInfo[] AttackStatCheckInfo
		{
			get 
			{
				StatCheckInfo[][] result = WeaponSkillStatCache.GetStatCheckInfoFor(this.Waffengattung,this.Material);
				if (result == null || result.Length == 0)
					return WeaponSkillStatCache.DefaultStatCheckInfo;
				return result[0];
			}
		}
		
		/// <summary>
		/// Index 1 of the same cached arrays holds the parry data.
		/// </summary>
		public SkillCheckInfo[] ParrySkillCheckInfo
		{
			get 
			{
				SkillCheckInfo[][] result = WeaponSkillStatCache.GetSkillCheckInfoFor(this.Waffengattung,this.Material);
				if (result == null || result.Length == 0)
					return WeaponSkillStatCache.DefaultSkillCheckInfo;
				return result[1];
			}
		}
		
		public StatCheckInfo[] ParryStatCheckInfo
		{
			get 
			{
				StatCheckInfo[][] result = WeaponSkillStatCache.GetStatCheckInfoFor(this.Waffengattung,this.Material);
				if (result == null || result.Length == 0)
					return WeaponSkillStatCache.DefaultStatCheckInfo;
				return result[1];
			}
		}

		/// <summary>
		/// Index 2 of the cached arrays holds the damage data.
		/// </summary>
		public SkillCheckInfo[] DamageSkillCheckInfo
		{
			get 
			{
				SkillCheckInfo[][] result = WeaponSkillStatCache.GetSkillCheckInfoFor(this.Waffengattung,this.Material);
				if (result == null || result.Length == 0)
					return WeaponSkillStatCache.DefaultSkillCheckInfo;
				return result[2];
			}
		}
		
		public StatCheckInfo[] DamageStatCheckInfo
		{
			get 
			{
				StatCheckInfo[][] result = WeaponSkillStatCache.GetStatCheckInfoFor(this.Waffengattung,this.Material);
				if (result == null || result.Length == 0)
					return WeaponSkillStatCache.DefaultStatCheckInfo;
				return result[2];
			}
		}
		
		/// <summary>
		/// Only bows expose the cached arrow; every other kind returns null.
		/// </summary>
		public Item Munition 
		{ 
			get 
			{
				if (m_Waffengattung == Waffengattung.Kurzbögen || Waffengattung == Waffengattung.Langbögen)
					return m_CachedAmmo;
				return null;
			} 
		}
		
		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public int AnwendungenBisQualitätSinkt
		{
			get { return this.m_AnwendungenBisQualitätSinkt; }
		}
		#endregion
		
		#region Konstruktoren
		/// <summary>
		/// Expects at least eleven integers. ints[0] goes through the Waffengattung property so
		/// class and layer are derived; the rest map directly to fields, with ints[4] as the number
		/// of uses before quality drops.
		/// </summary>
		public Kriegsgeraet(string[] strings, int[] ints, float[] floats) : base()
		{
			// Kriegsgerät auf Layer legen 
			// Folgende Itemtypen werden ausgenommen da Sie nur Enhandmäßig benutzt werden können		

			Waffengattung = (Waffengattung)ints[0];
			this.m_WaffenHandtyp = (WaffenHandtyp)ints[1];
			this.m_Pariermodifikator = ints[2];
			this.m_Treffermodifikator = ints[3];
			this.m_AnwendungenBisQualitätSinkt = ints[4];
			this.m_Reichweite = ints[5];
			this.m_VonPferdAttackeModifikator = ints[6];
			this.m_ReiterAttackierenModifikator = ints[7];
			this.m_MinimalerSchaden = ints[8];
			this.m_MaximalerSchaden = ints[9];
			this.m_Geschwindigkeit = ints[10];
		}

		public Kriegsgeraet(Serial s) : base(s)
		{
		}
		#endregion

		#region Serialisierung
		/// <summary>
		/// Version 2 writes the uses-before-quality-drop count ahead of the version-1 fields, and
		/// Deserialize relies on this order.
		/// </summary>
		public override void Serialize(GenericWriter writer)
		{
			base.Serialize(writer);

			writer.Write((int) 2); // version
			writer.Write(m_AnwendungenBisQualitätSinkt);
			writer.Write((int)this.Waffengattung);
			writer.Write((int)this.m_WaffenHandtyp);
			writer.Write(this.m_Pariermodifikator);
			writer.Write(this.m_Treffermodifikator);
			writer.Write(this.m_Reichweite);
			writer.Write(this.m_VonPferdAttackeModifikator);
			writer.Write(this.m_ReiterAttackierenModifikator);
			writer.Write(this.m_MinimalerSchaden);
			writer.Write(this.m_MaximalerSchaden);
			writer.Write(this.m_Geschwindigkeit);
		}

		public override void Deserialize(GenericReader reader)
		{
			base.Deserialize(reader);

			int version = (int) reader.ReadInt();
			switch (version)
			{
			case 2:
			{
				m_AnwendungenBisQualitätSinkt = reader.ReadInt();
				goto case 1;
			}
			case 1:
			{
				// Goes through the property, so loading also queries the database for the class
				// and sets the layer.
				this.Waffengattung = (Waffengattung)reader.ReadInt();
				this.m_WaffenHandtyp = (WaffenHandtyp)reader.ReadInt();
				this.m_Pariermodifikator = reader.ReadInt();
				this.m_Treffermodifikator = reader.ReadInt();
				this.m_Reichweite = reader.ReadInt();
				this.m_VonPferdAttackeModifikator = reader.ReadInt();
				this.m_ReiterAttackierenModifikator = reader.ReadInt();
				this.m_MinimalerSchaden = reader.ReadInt();
				this.m_MaximalerSchaden = reader.ReadInt();
				this.m_Geschwindigkeit = reader.ReadInt();

				// Version-1 data lacks the count, so it is looked up in endprodukte by
				// ManufactureID, or set to -1 when no row exists.
				if (version < 2)
				{
					object [][] res = Database.Database.ExecuteQuery("SELECT int_4 FROM server.endprodukte WHERE end_herstellungsid = {0}",ManufactureID);
					if (!Database.Database.IsEmptyResult(res))
						m_AnwendungenBisQualitätSinkt = (int) res[0][0];
					else
						m_AnwendungenBisQualitätSinkt = -1;
				}
				break;
			}
			}
		}
		#endregion

		#region virtuelle Methoden
		/// <summary>
		/// Returns false only for a player using a bow with no arrow in the backpack; in every
		/// other case it returns true.
		/// </summary>
		public virtual bool CanAttack(Mobile attacker, Mobile defender)
		{
			//Wenn es sich um Bögen handelt, die nur von Spielern benutzt werden, dann muss Muni vorhanden 
			if (Waffengattung == Waffengattung.Kurzbögen || Waffengattung == Waffengattung.Langbögen)
			{
				if (attacker is PlayerMobile)
				{
					// Takes one arrow: a single copy goes into the cache, the backpack stack is
					// reduced with Consume, and then the arrow's flight is shown as a moving
					// effect.
					BasisPfeil stack = attacker.Backpack.FindItemByType(typeof(BasisPfeil)) as BasisPfeil;
					if (stack == null || stack.Deleted)
						return false;
						
					this.m_CachedAmmo = stack.CopySingleItem();
					stack.Consume();
											
					// play moving effect
					attacker.MovingEffect(defender, (int) 0x0F42, 18, 1, false, false);
				}
			}
			return true;
		}
		
		/// <summary>
		/// Beyond the base check, a two-handed-layer item conflicts with a FirstValid item only for
		/// bows, two-handers, pole arms, spears and pikes. Shields and left-hand weapons also sit
		/// on the two-handed layer but can be held alongside a one-handed weapon.
		/// </summary>
		public override bool CheckConflictingLayer(Mobile m, Item i, Layer layer)
		{
			if (base.CheckConflictingLayer(m,i,layer))
				return true;
				
			if (this.Layer == Layer.TwoHanded && layer == Layer.FirstValid)
			{
				return (Waffengattung == Waffengattung.Kurzbögen || 
					Waffengattung == Waffengattung.Langbögen || 
					Waffengattung == Waffengattung.Zweihänder || 
					Waffengattung == Waffengattung.Stabwaffen || 
					Waffengattung == Waffengattung.Speere || 
					Waffengattung == Waffengattung.Spieße);
			}
			else if (this.Layer == Layer.FirstValid && layer == Layer.TwoHanded && i is Kriegsgeraet)
			{
				// The mirror case: a one-handed weapon being equipped next to an item on the
				// two-handed layer, judged by that item's kind.
				Kriegsgeraet item = i as Kriegsgeraet;
				return (item.Waffengattung == Waffengattung.Kurzbögen || 
					item.Waffengattung == Waffengattung.Langbögen || 
					item.Waffengattung == Waffengattung.Zweihänder || 
					item.Waffengattung == Waffengattung.Stabwaffen || 
					item.Waffengattung == Waffengattung.Speere || 
					item.Waffengattung == Waffengattung.Spieße);
			}

			return false;
		}
		
		/// <summary>
		/// When a player hits a non-player animal or monster, the arrow goes into the defender's
		/// backpack with a 40% chance; any arrow still cached afterwards is deleted and the cache
		/// cleared.
		/// </summary>
		public virtual void OnHit(Mobile attacker, Mobile defender)
		{
			// On hit lets remove from cached Munition
			if(this.m_CachedAmmo != null && attacker.Player && !defender.Player)
			{
				if(defender.Body.IsAnimal || defender.Body.IsMonster)
				{
					// 40% Chancel to get shoot item back					
					if(0.4 >= Utility.RandomDouble())
					{
						defender.AddToBackpack(m_CachedAmmo);
						this.m_CachedAmmo = null;
					}
				}
			}
			
			// an arrow not given back is used up
			if(this.m_CachedAmmo != null)
				this.m_CachedAmmo.Delete();
			this.m_CachedAmmo = null;
		}
		
		/// <summary>
		/// With an 80% chance, a player's missed arrow is dropped on a random tile within one step
		/// of the defender, e.g. at offset (-1, 1); otherwise it is deleted.
		/// </summary>
		public virtual void OnMiss(Mobile attacker, Mobile defender)
		{
			// Create Item at Target with 80% chancel
			if(this.m_CachedAmmo != null && attacker.Player)
			{
				if(0.8 >= Utility.RandomDouble())
				{
					this.m_CachedAmmo.MoveToWorld(new Point3D(defender.X + Utility.RandomMinMax(-1,1), defender.Y + Utility.RandomMinMax(-1,1),defender.Z), defender.Map);
					this.m_CachedAmmo = null;
				}
			}
			
			// an arrow that does not land is used up
			if(this.m_CachedAmmo != null)
				this.m_CachedAmmo.Delete();
			this.m_CachedAmmo = null;
		}
		
		/// <summary>
		/// A parried shot loses its arrow for good.
		/// </summary>
		public virtual void OnWasParried(Mobile attacker, Mobile defender)
		{
			// wenn man geparriert hat lösche die Munition
			if(this.m_CachedAmmo != null)
			{
				this.m_CachedAmmo.Delete();
				this.m_CachedAmmo = null;
			}
		}
		
		/// <summary>
		/// Empty hook that subclasses can override.
		/// </summary>
		public virtual void OnHasParried(Mobile attacker, Mobile defender)
		{
		}
		#endregion
		
		#region New ItemID Implementierung
		/// <summary>
		/// Appends the weapon kind and hand type to the base ID text, separated by &lt;br&gt; line
		/// breaks.
		/// </summary>
		public override string GetAdditionalIDInformation() 
		{
			return String.Format("{0}<br>Waffengattung: {1}<br>{2}",base.GetAdditionalIDInformation(),this.Waffengattung,this.WaffenHandtyp);
		}
		
		/// <summary>
		/// Staff may equip from any distance, players only within three tiles. An item already on
		/// the same layer is first moved into the backpack so that EquipItem can take the slot.
		/// </summary>
		public override void OnDoubleClick(Mobile from)
		{
			//Wenn man dazu berechtigt ist handle ab
			if (from.AccessLevel > AccessLevel.Player || from.InRange(GetWorldLocation(), 3))
			{
				//Wenn man bereits eine Waffe in der entsprechenden Hand hat muss diese erst zurück in den Backpack
				if (from.FindItemOnLayer(this.Layer) != null && from.Backpack != null)
					from.Backpack.AddItem(from.FindItemOnLayer(this.Layer));
					
				//Mache Waffe nutzbar
				from.EquipItem(this);
			}
		}
		#endregion
	}
	
	public partial class Faeuste : Kriegsgeraet
	{		
		// Defaultweapon auf Fäuste setzen
		public static void Initialize()
		{
			// Runs at server initialization and installs a fists weapon as the default weapon of
			// mobiles.
			Mobile.DefaultWeapon = new Faeuste();
		}
		
		#region Serialisierung
		public Faeuste(Serial s) : base(s)
		{
		}

		/// <summary>
		/// Adds no fields, so the saved data is exactly that of Kriegsgeraet.
		/// </summary>
		public override void Serialize(GenericWriter writer)
		{
			base.Serialize(writer);
		}

		public override void Deserialize(GenericReader reader)
		{
			base.Deserialize(reader);
		}
		#endregion
		
		#region virtuelle Methoden
		/// <summary>
		/// Fists never need ammunition, so the bow check is skipped and attacking is always
		/// allowed.
		/// </summary>
		public override bool CanAttack(Mobile owner, Mobile attacked)
		{
			return true;
		}
		#endregion		
	}
}
