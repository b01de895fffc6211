/*
 * Tracks one training session in which a student learns a profession from a teacher, and applies
 * the result when it ends. The student's LearningHandler property points at this object while
 * training runs. Finish, StudentInterrupt and TeacherInterrupt each clear that property, ending
 * the session. On success, one training unit is recorded in the database, and the student may then
 * gain the profession or its next level.
 */
using System;
using Server.ME.Logging;
using Server.Mobiles;
using Server.ME.Database;

namespace Server.ME.Engines.Education
{
	public class LearningHandler
	{
		private PlayerMobile m_Owner;
		private PlayerMobile m_Teacher;
		private ProfessionID m_ProfessionID;

		public PlayerMobile Owner
		{
			get
			{
				return m_Owner;
			}
		}

		public PlayerMobile Teacher
		{
			get
			{
				return m_Teacher;
			}
		}

		public ProfessionID ProfessionID
		{
			get
			{
				return m_ProfessionID;
			}
		}

		public LearningHandler( PlayerMobile _owner, PlayerMobile _teacher, ProfessionID _professionid )
		{
			m_Owner = _owner;
			m_Teacher = _teacher;
			m_ProfessionID = _professionid;
		}

		/// <summary>
		/// Order matters: the unit is recorded before the level check runs. The training timestamp
		/// and cleared handler are set after any profession change.
		/// </summary>
		public void Finish()
		{
			CharLog.Log( LoggingService.server, CharLogType.AusbildungStudentErfolgreich, Owner, ProfessionID.ToString(), Teacher.CharID.ToString() );
			IncreaseEducationUnits();
			TryGainProfessionLevel();
			Owner.LetzterAusbildungszeitpunkt = DateTime.Now;
			Owner.LearningHandler = null;
			Owner.SendMessage( 33, "Die Ausbildungseinheit wurde erfolgreich beendet." );
		}

		private void IncreaseEducationUnits()
		{
			// The query looks up the row for this profession and character. Note the argument
			// order here is profession then charid, while the INSERT below takes charid then
			// profession; each call's arguments match its own placeholders.
			object[][] results = Database.Database.ExecuteQuery( "SELECT `lerneinheiten` FROM `ausbildungseinheiten` WHERE profession='{0}' AND charid='{1}' LIMIT 1", (int)m_ProfessionID, m_Owner.CharID );
			// Keeps one row per character and profession: the first unit inserts the row with a
			// count of 1, and later units add 1 to it.
			if( Database.Database.IsEmptyResult( results ) )
			{
				Database.Database.ExecuteNonQuery(
					"INSERT INTO `ausbildungseinheiten` ( `charid` , `profession` , `lerneinheiten` )" +
					"\tVALUES ('{0}', '{1}', 1)",
					m_Owner.CharID, (int)m_ProfessionID );
			}
			else
			{
				Database.Database.ExecuteNonQuery(
					"UPDATE `ausbildungseinheiten` SET `lerneinheiten`=`lerneinheiten`+1 WHERE `charid`= '{0}' AND `profession` = '{1}'",
					m_Owner.CharID, (int)m_ProfessionID );
			}
		}

		private void TryGainProfessionLevel()
		{
			// A profession that conflicts with one the student already has is never granted or
			// raised.
			if( m_Owner.CheckConflictingProfessions( m_ProfessionID ) )
				return;
			Profession existingprof = m_Owner.GetProfessionByProfessionID( m_ProfessionID );
			if( existingprof == null )
			{
				// An unknown profession can only be taken while the third slot is empty (ID 0).
				// For example, with both slots empty the first new profession goes to the second
				// slot as Lehrling and the next to the third; once the third is filled, new
				// professions are refused.
				if( (m_Owner.GetEducationUnitCountFor( m_ProfessionID ) >= 1) && (m_Owner.ProfessionsSteigerungsPunkte >= 0) && ((int)m_Owner.ThirdProfession.ID == 0) )
				{
					if( (int)m_Owner.SecondProfession.ID == 0 )
					{
						m_Owner.SecondProfession = new Profession( m_ProfessionID, ProfessionsStufe.Lehrling, m_Owner );
						CharLog.Log( LoggingService.server, CharLogType.ProfessionLevelGain, m_Owner, m_Owner.SecondProfession.ID.ToString(), m_Owner.SecondProfession.Stufe.ToString() );
						m_Owner.ProfessionsSteigerungsPunkte = m_Owner.ProfessionsSteigerungsPunkte;
						m_Owner.SendMessage( 33, "Eure zweite Profession ist nun " + m_Owner.SecondProfession.ID.ToString() );
					}
					else
					{
						m_Owner.ThirdProfession = new Profession( m_ProfessionID, ProfessionsStufe.Lehrling, m_Owner );
						CharLog.Log( LoggingService.server, CharLogType.ProfessionLevelGain, m_Owner, m_Owner.ThirdProfession.ID.ToString(), m_Owner.ThirdProfession.Stufe.ToString() );
						m_Owner.ProfessionsSteigerungsPunkte = m_Owner.ProfessionsSteigerungsPunkte;
						m_Owner.SendMessage( 33, "Eure dritte Profession ist nun " + m_Owner.ThirdProfession.ID.ToString() );
					}
				}
			}
			else
			{
				bool gainlevel = false;
				// Only the Lehrling and Geselle levels can be raised here. Any other level leaves
				// gainlevel false, so higher levels are never raised through training.
				switch( existingprof.Stufe )
				{
					case ProfessionsStufe.Lehrling:
						gainlevel = (m_Owner.GetEducationUnitCountFor( m_ProfessionID ) >= 1) && (m_Owner.ProfessionsSteigerungsPunkte >= 0);
						break;
					case ProfessionsStufe.Geselle:
						gainlevel = (m_Owner.GetEducationUnitCountFor( m_ProfessionID ) >= 1) && (m_Owner.Level >= 0) && (m_Owner.ProfessionsSteigerungsPunkte >= 0);
						break;
				}
				if( gainlevel )
				{
					m_Owner.RaiseProfessionLevel( existingprof );
				}
			}
		}

		/// <summary>
		/// Called when the student leaves. The teacher's handler is told only if both the teacher
		/// and the handler still exist, and the log entry uses "kein" in the profession field. The
		/// student's handler is cleared either way.
		/// </summary>
		public void StudentInterrupt()
		{
			if( m_Teacher != null )
			{
				if( m_Teacher.TeachingHandler != null )
				{
					CharLog.Log( LoggingService.server, CharLogType.AusbildungStudentEntfernt, m_Owner, "kein", m_Teacher.CharID.ToString() );
					m_Teacher.TeachingHandler.StudentInterrupt( m_Owner );
				}
			}
			m_Owner.LearningHandler = null;
		}

		/// <summary>
		/// The teacher side ended the session, so only the student is told and unlinked; no unit or
		/// level is granted.
		/// </summary>
		public void TeacherInterrupt()
		{
			m_Owner.SendMessage( 33, "Die Ausbildung wurde durch den Lehrer abgebrochen." );
			m_Owner.LearningHandler = null;
		}

		/// <summary>
		/// Only informs the student. Linking this handler to the student's LearningHandler is left
		/// to the caller.
		/// </summary>
		public void Start()
		{
			m_Owner.SendMessage( 33, "Die Ausbildung wurde gestartet" );
		}
	}
}
