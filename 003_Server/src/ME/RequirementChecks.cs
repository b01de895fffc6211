using System;

namespace Server.ME
{
	public enum SkillType
	{
		Ausweichen
	}

	public class SkillCheckInfo
	{
	}

	public class StatCheckInfo
	{
	}

	public class RequirementChecks
	{
	}

	public class VirtualTool
	{
	}
}
