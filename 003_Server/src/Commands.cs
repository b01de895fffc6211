using System;
using System.Collections;

namespace Server
{
	public class Commands
	{
	}

	public class CommandEntry
	{
	}

	public class CommandEventArgs : EventArgs
	{
	}

	public class UsageAttribute : Attribute
	{
		private string m_Usage;

		public string Usage{ get{ return m_Usage; } }

		public UsageAttribute( string usage )
		{
			m_Usage = usage;
		}
	}

	public class DescriptionAttribute : Attribute
	{
		private string m_Description;

		public string Description{ get{ return m_Description; } }

		public DescriptionAttribute( string description )
		{
			m_Description = description;
		}
	}
}
