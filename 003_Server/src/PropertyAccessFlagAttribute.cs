using System;

namespace Server
{
	[AttributeUsage( AttributeTargets.Property )]
	public class PropertyAccessFlagAttribute : Attribute
	{
	}
}
