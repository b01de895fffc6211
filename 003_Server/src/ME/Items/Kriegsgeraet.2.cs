using System;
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
		public Faeuste() : base( new string[0], new int[] { (int)Waffengattung.Waffenlos, (int)WaffenHandtyp.Beidhändig, 0, 0, -1, 1, 0, 0, 1, 3, 10 }, new float[0] )
		{
			Name = "Fäuste";
			Movable = false;
			Map = Map.Internal;
		}
	}
}
