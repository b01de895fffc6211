/*
 * Base class for prompts that are answered with text or cancelled. Each instance gets its serial
 * from a shared static counter.
 */
using System.Net.Sockets;

using Server;

namespace Server.Prompts
{
	public abstract class Prompt
	{
		private int m_Serial;
		private static int m_Serials;

		public int Serial{ get{ return m_Serial; } }

		public Prompt()
		{
			// Zero is skipped if the counter wraps around.
			do
			{
				m_Serial = ++m_Serials;
			}
			while ( m_Serial == 0 ); // bad!
		}

		public virtual void OnCancel( Mobile from )
		{
		}

		public virtual void OnResponse( Mobile from, string text )
		{
		}
	}
}
