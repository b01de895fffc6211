// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
using System;
using System.Collections;

namespace Server
{
	public class Item : IEntity
	{
		public Serial Serial{ get{ return new Serial(); } }
		public Point3D Location{ get{ return new Point3D(); } }
		public Map Map{ get{ return null; } }
		public int X{ get{ return 0; } }
		public int Y{ get{ return 0; } }
		public int Z{ get{ return 0; } }
	}

	public class BounceInfo
	{
	}
}
