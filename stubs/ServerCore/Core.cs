// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
using System;
using System.Collections;

namespace Server
{
	public class Core
	{
	}

	public class ScriptCompiler
	{
	}

	[AttributeUsage( AttributeTargets.Constructor )]
	public class ConstructableAttribute : Attribute
	{
	}

	[AttributeUsage( AttributeTargets.Method )]
	public class CallPriorityAttribute : Attribute
	{
		private int m_Priority;

		public int Priority{ get{ return m_Priority; } }

		public CallPriorityAttribute( int priority )
		{
			m_Priority = priority;
		}
	}

	[AttributeUsage( AttributeTargets.Class )]
	public class PropertyObjectAttribute : Attribute
	{
	}

	public class CityInfo
	{
	}

	public delegate TimeSpan SkillUseCallback( Mobile m );
}
