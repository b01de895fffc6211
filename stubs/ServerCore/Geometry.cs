// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
using System;

namespace Server
{
	public struct Serial
	{
	}

	public struct Point2D : IPoint2D
	{
		public int X{ get{ return 0; } }
		public int Y{ get{ return 0; } }
	}

	public struct Point3D : IPoint3D
	{
		public int X{ get{ return 0; } }
		public int Y{ get{ return 0; } }
		public int Z{ get{ return 0; } }
	}

	public struct Rectangle2D
	{
	}

	public enum Direction : byte
	{
		North = 0x0,
		East = 0x2,
		South = 0x4,
		West = 0x6,
		Running = 0x80
	}

	public enum Layer : byte
	{
		Invalid,
		FirstValid,
		TwoHanded,
		Shoes,
		Pants,
		Shirt,
		Helm,
		Gloves,
		Neck,
		Hair,
		InnerTorso,
		FacialHair,
		MiddleTorso,
		Arms,
		Cloak,
		Backpack,
		OuterTorso,
		OuterLegs,
		InnerLegs,
		Mount
	}

	public enum LightType
	{
		Circle150,
		Circle300
	}

	public struct Body
	{
	}

}
