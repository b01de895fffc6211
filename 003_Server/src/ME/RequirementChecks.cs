using System;
using Server.Mobiles;
using Server.ME.Database;

namespace Server.ME
{
	/// <summary>
	/// Checks that are not skills of the skill table (Skill.cs). A character has no value for them,
	/// so RequirementChecks leaves them out and the stat checks beside them decide alone.
	/// </summary>
	public enum SkillType
	{
		Ausweichen = 50
	}

	/// <summary>
	/// One skill requirement: the skill id (SkillName value), the height asked for and its weight
	/// among all requirements of the check.
	/// </summary>
	public class SkillCheckInfo
	{
		private int m_SkillID;
		private int m_Height;
		private double m_Weight;

		public int SkillID{ get{ return m_SkillID; } }
		public int Height{ get{ return m_Height; } }
		public double Weight{ get{ return m_Weight; } }

		public SkillCheckInfo( int skillID, int height, double weight )
		{
			m_SkillID = skillID;
			m_Height = height;
			m_Weight = weight;
		}

		public SkillCheckInfo( SkillName skill, int height, double weight ) : this( (int)skill, height, weight )
		{
		}

		public SkillCheckInfo( SkillType skill, int height, double weight ) : this( (int)skill, height, weight )
		{
		}
	}

	/// <summary>
	/// One stat requirement: the stat, the height asked for and its weight.
	/// </summary>
	public class StatCheckInfo
	{
		private StatType m_Stat;
		private int m_Height;
		private double m_Weight;

		public StatType Stat{ get{ return m_Stat; } }
		public int Height{ get{ return m_Height; } }
		public double Weight{ get{ return m_Weight; } }

		public StatCheckInfo( StatType stat, int height, double weight )
		{
			m_Stat = stat;
			m_Height = height;
			m_Weight = weight;
		}
	}

	/// <summary>
	/// Success rolls and the profession, recipe and people gates of crafting, gathering, learning
	/// and fighting.
	/// </summary>
	public class RequirementChecks
	{
		/// <summary>
		/// A value at twice the height asked for is the most that counts.
		/// </summary>
		private const double MaxRatio = 2.0;

		public static bool CheckSuccess( Mobile m, SkillCheckInfo[] skills, StatCheckInfo[] stats, ref double quality, Item tool )
		{
			return CheckSuccess( m, skills, stats, null, ref quality, tool );
		}

		/// <summary>
		/// The ability is the weighted mean of value / height over all requirements, at most 2 (twice
		/// the height asked for); a height of 0 counts as mastered. The check succeeds when a roll of
		/// 0..1 stays below the ability, so meeting every requirement always succeeds. The quality
		/// (0..1, also set on failure) is the ability's share of mastery times a roll of 0.5..1.
		/// Example: Schmieden 30 asked 60 (weight 1) and KK 50 asked 50 (weight 1) give
		/// (0.5 + 1) / 2 = 0.75, a 75% chance and a quality of 0.19..0.375.
		/// </summary>
		public static bool CheckSuccess( Mobile m, SkillCheckInfo[] skills, StatCheckInfo[] stats, Item[] resources, ref double quality, Item tool )
		{
			double sum = 0, weights = 0;

			if ( skills != null )
			{
				foreach ( SkillCheckInfo info in skills )
				{
					Skill skill = m.Skills[info.SkillID];

					// Checks outside the skill table (SkillType) are left out.
					if ( skill == null )
						continue;

					sum += info.Weight * GetRatio( skill.Value, info.Height );
					weights += info.Weight;
				}
			}

			if ( stats != null )
			{
				foreach ( StatCheckInfo info in stats )
				{
					sum += info.Weight * GetRatio( GetStatValue( m, info.Stat ), info.Height );
					weights += info.Weight;
				}
			}

			double ability = weights > 0 ? sum / weights : MaxRatio;

			quality = ability / MaxRatio * ( 0.5 + Utility.RandomDouble() * 0.5 );

			return Utility.RandomDouble() < ability;
		}

		private static double GetRatio( int value, int height )
		{
			if ( height <= 0 )
				return MaxRatio;

			return Math.Min( MaxRatio, (double)value / height );
		}

		public static int GetStatValue( Mobile m, StatType stat )
		{
			switch ( stat )
			{
				case StatType.KL: return m.Klugheit;
				case StatType.IN: return m.Intuition;
				case StatType.FF: return m.Fingerfertigkeit;
				case StatType.GE: return m.Gewandtheit;
				case StatType.KO: return m.Konstitution;
				case StatType.KK: return m.Koerperkraft;
			}

			return 0;
		}

		/// <summary>
		/// Staff pass. Others need a herstellung_profession row for the product within the level of
		/// one of their three professions.
		/// </summary>
		public static bool CheckProfession( PlayerMobile pm, ushort manufactureID )
		{
			if ( pm.CharType == CharType.Staff )
				return true;

			return !Database.Database.IsEmptyResult( Database.Database.ExecuteQuery(
				"SELECT 1 FROM herstellung_profession WHERE herstellungsid={0} AND ((profession={1} AND stufe<={2}) OR (profession={3} AND stufe<={4}) OR (profession={5} AND stufe<={6})) LIMIT 1",
				manufactureID,
				(int)pm.FirstProfession.ID, (int)pm.FirstProfession.Stufe,
				(int)pm.SecondProfession.ID, (int)pm.SecondProfession.Stufe,
				(int)pm.ThirdProfession.ID, (int)pm.ThirdProfession.Stufe ) );
		}

		/// <summary>
		/// Recipe id 0 (and ushort.MaxValue, no recipe) needs no recipe; staff pass; others must have
		/// learned the recipe (chars_rezepte).
		/// </summary>
		public static bool CheckInstruction( PlayerMobile pm, ushort instructionID )
		{
			if ( instructionID == 0 || instructionID == ushort.MaxValue || pm.CharType == CharType.Staff )
				return true;

			return !Database.Database.IsEmptyResult( Database.Database.ExecuteQuery(
				"SELECT 1 FROM chars_rezepte WHERE charid={0} AND rezeptid={1} LIMIT 1", pm.CharID, instructionID ) );
		}

		/// <summary>
		/// Staff pass. Others need a herstellung_voelker row for the product and their people.
		/// </summary>
		public static bool CheckPeople( PlayerMobile pm, ushort manufactureID )
		{
			if ( pm.CharType == CharType.Staff )
				return true;

			return !Database.Database.IsEmptyResult( Database.Database.ExecuteQuery(
				"SELECT 1 FROM herstellung_voelker WHERE hv_herstellungsid={0} AND hv_volkid={1} LIMIT 1", manufactureID, (int)pm.People.ID ) );
		}
	}

	/// <summary>
	/// The bare hands as a tool (werkzeug typ 4). Its ManufactureID is the werkzeuge row of that
	/// type, so the crafting queries find the recipes made by hand. It lives on the internal map
	/// and is made anew at each start; a saved copy removes itself after loading.
	/// </summary>
	public class VirtualTool : Item
	{
		private static VirtualTool m_Instance;

		public static Item Instance
		{
			get
			{
				if ( m_Instance == null || m_Instance.Deleted )
					m_Instance = new VirtualTool();

				return m_Instance;
			}
		}

		private VirtualTool() : base( 0 )
		{
			Name = "Hände";
			Movable = false;
			IsTool = true;
			Map = Map.Internal;

			object[][] result = Database.Database.ExecuteQuery( "SELECT wer_herstellungsid FROM werkzeuge WHERE typ=4 LIMIT 1" );
			if ( !Database.Database.IsEmptyResult( result ) )
				ManufactureID = (ushort)result[0][0];
		}

		public VirtualTool( Serial serial ) : base( serial )
		{
		}

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );

			writer.Write( (int)0 ); // version
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );

			int version = reader.ReadInt();

			Timer.DelayCall( TimeSpan.Zero, new TimerCallback( Delete ) );
		}
	}
}
