using System;
using Server;
using Server.ME.Engines.Fighting;

namespace Server.ME.Items
{
	/// <summary>
	/// The weapon of every BaseNPC without one; the damage comes from the NPC's own
	/// MinDamage/MaxDamage (FightingHandler), so only reach and speed matter here.
	/// </summary>
	public partial class NPCWeapon : Kriegsgeraet
	{
		public NPCWeapon() : base( new string[0], new int[] { (int)Waffengattung.Waffenlos, (int)WaffenHandtyp.Beidhändig, 0, 0, -1, 1, 0, 0, 1, 3, 10 }, new float[0] )
		{
			Name = "Natürliche Waffen";
			Movable = false;
			Map = Map.Internal;
		}
	}
}
