using System;

namespace Server
{
	/// <summary>
	/// Who may read and write a property through the props gump (see PropertyLister): a staff
	/// member's AccessFlag needs one bit in common with the flag. NPCReadFlag and NPCWriteFlag
	/// apply to NPCs, ReadFlag and WriteFlag to every other item and mobile.
	/// (flag): read and write; (read, write): the same on NPCs; (read, write, extra): extra may
	/// also read and write; (read, write, npcRead, npcWrite, extraRead, extraWrite).
	/// </summary>
	[AttributeUsage( AttributeTargets.Property )]
	public class PropertyAccessFlagAttribute : Attribute
	{
		private ulong m_ReadFlag, m_WriteFlag, m_NPCReadFlag, m_NPCWriteFlag;

		public ulong ReadFlag{ get{ return m_ReadFlag; } }
		public ulong WriteFlag{ get{ return m_WriteFlag; } }
		public ulong NPCReadFlag{ get{ return m_NPCReadFlag; } }
		public ulong NPCWriteFlag{ get{ return m_NPCWriteFlag; } }

		public PropertyAccessFlagAttribute( AccessFlag flag ) : this( flag, flag )
		{
		}

		public PropertyAccessFlagAttribute( AccessFlag read, AccessFlag write ) : this( read, write, read, write, AccessFlag.None, AccessFlag.None )
		{
		}

		public PropertyAccessFlagAttribute( AccessFlag read, AccessFlag write, AccessFlag extra ) : this( read, write, read, write, extra, extra )
		{
		}

		public PropertyAccessFlagAttribute( AccessFlag read, AccessFlag write, AccessFlag npcRead, AccessFlag npcWrite, AccessFlag extraRead, AccessFlag extraWrite )
		{
			m_ReadFlag = (ulong)( read | extraRead );
			m_WriteFlag = (ulong)( write | extraWrite );
			m_NPCReadFlag = (ulong)( npcRead | extraRead );
			m_NPCWriteFlag = (ulong)( npcWrite | extraWrite );
		}
	}
}
