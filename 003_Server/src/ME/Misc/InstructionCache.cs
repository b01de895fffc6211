/*
 * Lazily creates one Instruction per id and returns that same object on every later call.
 * Initialize must run before Get.
 */
using System;
using Server;
using Server.ME.Items.Manufacture;
using System.Collections;
using MySql.Data.MySqlClient;

namespace Server.ME.Misc
{
	public class InstructionCache
	{
		private static Hashtable m_Table;

		public static void Initialize()
		{
			m_Table = new Hashtable();
		}

		public static Instruction Get( ushort id )
		{
			if( m_Table.Contains(id) )
			{
				return (Instruction)m_Table[id];
			}
			else
			{
				Instruction instruction = new Instruction( id );
				m_Table.Add( id, instruction );
				return instruction;
			}
		}
	}
}
