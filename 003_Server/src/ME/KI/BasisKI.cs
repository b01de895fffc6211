using System;
using Server.ME.Mobiles;

namespace Server.ME.KI
{
	public enum KIType
	{
		Banker,
		Friseur,
		Gelehrter,
		Lagerarbeiter,
		Stallmeister
	}

	public enum ActionType
	{
		Wander,
		Interact,
		Flee
	}

	public class BasisKI
	{
	}

	public class VendorKI : BasisKI
	{
	}
}
