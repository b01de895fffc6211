using System;
using Server.ME.Misc;

namespace Server.ME
{
	/// <summary>
	/// The people (race) of a character, stored as chars.volk. The order is that of
	/// LanguageUtility.StartingLanguages.
	/// </summary>
	public enum PeopleID : byte
	{
		Mensch,
		Rohirrim,
		Haradrim,
		Ostling,
		Noldo,
		Sinda,
		Nando,
		Zwerg,
		Hobbit,
		Snaga,
		UrukHai,
		Dunadan
	}

	/// <summary>
	/// One instance per people: its name, the languages a new character of it speaks, the size
	/// of its animations in percent of a human's and the point where its characters start.
	/// </summary>
	public class People
	{
		/// <summary>
		/// The starting city of AccountHandler.
		/// </summary>
		private static readonly Point3D m_StartLocation = new Point3D( 1496, 1628, 10 );

		private static People[] m_Instances = new People[]
			{
				new People( PeopleID.Mensch, "Mensch", 100, 100 ),
				new People( PeopleID.Rohirrim, "Rohirrim", 100, 105 ),
				new People( PeopleID.Haradrim, "Haradrim", 100, 100 ),
				new People( PeopleID.Ostling, "Ostling", 100, 100 ),
				new People( PeopleID.Noldo, "Noldo", 95, 110 ),
				new People( PeopleID.Sinda, "Sinda", 95, 110 ),
				new People( PeopleID.Nando, "Nando", 95, 105 ),
				new People( PeopleID.Zwerg, "Zwerg", 115, 75 ),
				new People( PeopleID.Hobbit, "Hobbit", 85, 65 ),
				new People( PeopleID.Snaga, "Snaga", 90, 85 ),
				new People( PeopleID.UrukHai, "Uruk-Hai", 110, 105 ),
				new People( PeopleID.Dunadan, "Dúnadan", 100, 110 )
			};

		public static People Mensch{ get{ return GetInstance( PeopleID.Mensch ); } }
		public static People Zwerg{ get{ return GetInstance( PeopleID.Zwerg ); } }
		public static People Hobbit{ get{ return GetInstance( PeopleID.Hobbit ); } }
		public static People Snaga{ get{ return GetInstance( PeopleID.Snaga ); } }
		public static People Sindar{ get{ return GetInstance( PeopleID.Sinda ); } }

		public static People GetInstance( PeopleID id )
		{
			return m_Instances[(int)id];
		}

		private PeopleID m_ID;
		private string m_Name;
		private ushort m_AnimationWidth, m_AnimationHeight;

		private People( PeopleID id, string name, ushort animationWidth, ushort animationHeight )
		{
			m_ID = id;
			m_Name = name;
			m_AnimationWidth = animationWidth;
			m_AnimationHeight = animationHeight;
		}

		public PeopleID ID{ get{ return m_ID; } }

		/// <summary>
		/// Languages bit mask (see Languages) of a new character.
		/// </summary>
		public int StartingLanguages{ get{ return LanguageUtility.StartingLanguages[(int)m_ID]; } }

		public string GetName()
		{
			return m_Name;
		}

		public ushort GetAnimationWidth()
		{
			return m_AnimationWidth;
		}

		public ushort GetAnimationHeight()
		{
			return m_AnimationHeight;
		}

		public Point3D GetStartLocation()
		{
			return m_StartLocation;
		}

		public Point3D GetHomeLocation()
		{
			return GetStartLocation();
		}

		public override string ToString()
		{
			return m_Name;
		}
	}
}
