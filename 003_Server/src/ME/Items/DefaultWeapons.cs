using System;
using System.Collections;
using Server;
using Server.ME.Engines.Fighting;

namespace Server.ME.Items
{
	/// <summary>
	/// The bare fists, the default weapon of every unarmed mobile (Faeuste.Initialize).
	/// </summary>
	public partial class Faeuste : Kriegsgeraet
	{
		// Waffengattung, WaffenHandtyp, Pariermodifikator, Treffermodifikator,
		// AnwendungenBisQualitätSinkt (-1: never), Reichweite, VonPferdAttackeModifikator,
		// ReiterAttackierenModifikator, MinimalerSchaden, MaximalerSchaden, Geschwindigkeit
		internal static readonly int[] WaffenlosWerte = new int[] { (int)Waffengattung.Waffenlos, (int)WaffenHandtyp.Beidhändig, 0, 0, -1, 1, 0, 0, 1, 3, 10 };

		public Faeuste() : base( new string[0], WaffenlosWerte, new float[0] )
		{
			Name = "Fäuste";
			Movable = false;
			Map = Map.Internal;
			DeleteSavedCopies( this );
		}

		/// <summary>
		/// A default weapon is made anew at every start; the copy an earlier start saved is no
		/// longer used by anyone and goes.
		/// </summary>
		internal static void DeleteSavedCopies( Kriegsgeraet current )
		{
			foreach ( Item item in new ArrayList( World.Items.Values ) )
				if ( item.GetType() == current.GetType() && item != current )
					item.Delete();
		}
	}

	/// <summary>
	/// The weapon of every BaseNPC without one (NPCWeapon.Initialize); it fights like the fists,
	/// the damage comes from the NPC's own MinDamage/MaxDamage (FightingHandler).
	/// </summary>
	public partial class NPCWeapon : Kriegsgeraet
	{
		public NPCWeapon() : base( new string[0], Faeuste.WaffenlosWerte, new float[0] )
		{
			Name = "Natürliche Waffen";
			Movable = false;
			Map = Map.Internal;
			Faeuste.DeleteSavedCopies( this );
		}
	}
}
