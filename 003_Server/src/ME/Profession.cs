using System;
using Server.Mobiles;

namespace Server.ME
{
	public enum ProfessionID
	{
		Leer = 0,
		Keine = 0,
		Bergmann,
		Holzfäller,
		Fischer,
		Waffenschmied,
		Feinschmied,
		Schneider,
		Schreiner,
		Koch,
		Jaeger,
		Bauer,
		Gelehrter
	}

	public enum ProfessionsStufe : byte
	{
		Anfaenger = 0,
		Lehrling,
		Geselle,
		Meister,
		Großmeister
	}

	/// <summary>
	/// One of the three profession slots of a player: which profession at which level.
	/// </summary>
	public class Profession
	{
		private ProfessionID m_ID;
		private ProfessionsStufe m_Stufe;

		public ProfessionID ID{ get{ return m_ID; } }
		public ProfessionsStufe Stufe{ get{ return m_Stufe; } set{ m_Stufe = value; } }

		/// <summary>
		/// An empty slot.
		/// </summary>
		public Profession( PlayerMobile owner ) : this( ProfessionID.Leer, ProfessionsStufe.Anfaenger, owner )
		{
		}

		public Profession( ProfessionID id, ProfessionsStufe stufe, PlayerMobile owner )
		{
			m_ID = id;
			m_Stufe = stufe;
		}
	}
}
