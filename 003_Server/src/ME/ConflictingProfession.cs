using System;
using Server.Mobiles;

namespace Server.ME
{
	/// <summary>
	/// Two professions a character may not learn both (Config.ConflictingProfessions).
	/// </summary>
	public class ConflictingProfession
	{
		private ProfessionID m_First;
		private ProfessionID m_Second;

		public ConflictingProfession( ProfessionID first, ProfessionID second )
		{
			m_First = first;
			m_Second = second;
		}

		/// <summary>
		/// True when the profession to learn is one of the pair and the character has the other.
		/// </summary>
		public bool CheckConflictingProfession( ProfessionID tocheck, PlayerMobile pm )
		{
			if ( tocheck == m_First )
				return pm.GetProfessionByProfessionID( m_Second ) != null;

			if ( tocheck == m_Second )
				return pm.GetProfessionByProfessionID( m_First ) != null;

			return false;
		}
	}
}
