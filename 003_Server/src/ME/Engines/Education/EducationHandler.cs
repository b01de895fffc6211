/*
 * Runs one teaching session in which a player teaches a profession to a group of students.
 * OfferEducationTo sends an invitation, AddStudent enrols a student and gives them a
 * LearningHandler, and Start launches an EducationTimer. Each tick, the timer removes students who
 * are no longer next to the teacher; after ten ticks it calls Finish. Every path that removes a
 * student reopens the teacher's management gump. When the list becomes empty, TeacherInterrupt
 * cancels the session. The session state is shared through the owner's TeachingHandler property
 * and each student's LearningHandler, and both end paths clear the owner's reference.
 */
using System;
using System.Collections;
using Server;
using Server.Mobiles;
using Server.Gumps;
using Server.Network;
using Server.ME;
using Server.ME.Logging;
using Server.ME.Engines.XP;
using Server.Items;

namespace Server.ME.Engines.Education
{
    public class TeachingHandler
    {
        /// <summary>
        /// Holds PlayerMobile entries in enrolment order; RemoveStudent addresses them by index,
        /// and AddStudent caps the count at 10.
        /// </summary>
        private ArrayList m_Students;
		private PlayerMobile m_Owner;
		private ProfessionID m_ProfessionID;
		
		/// <summary>
		/// Stays null until Start; while it is running, no students can be offered or added.
		/// </summary>
		private EducationTimer m_Timer;
		
		public ArrayList Students { get { return m_Students; } }
		public PlayerMobile Owner { get { return m_Owner; } }
		public ProfessionID ProfessionID { get { return m_ProfessionID; } }
		
		public EducationTimer Timer { get { return m_Timer; } }
		
		
		/// <summary>
		/// Opens the management gump right away; a null owner skips the gump and the log entry.
		/// </summary>
		public TeachingHandler(PlayerMobile _owner, ProfessionID _professionid)
		{
			m_Owner = _owner;
			m_ProfessionID = _professionid;
			
			m_Students = new ArrayList();
			
			if (m_Owner != null)
			{
				m_Owner.SendGump(new EducationManagementGump(this));
                CharLog.Log(LoggingService.server, CharLogType.AusbildungInitialisiert, m_Owner, ProfessionID.ToString());
			}
		}

		/// <summary>
		/// Called by EducationTimer on its tenth tick, after which the timer stops itself.
		/// </summary>
		public void Finish()
		{
			foreach (PlayerMobile student in m_Students)
			{
				if (student != null && student.LearningHandler != null)
				{
					student.LearningHandler.Finish();
					// Each student who still has a LearningHandler counts as one point given.
					m_Owner.VergebeneAusbilderpunkte++;
					
				}
                m_Owner.XPHandler.TryAddXP(0, XPType.Spezial);
			}
			CharLog.Log(LoggingService.server, CharLogType.AusbildungLehrerErfolgreich, m_Owner, ProfessionID.ToString());
			// Only one available point is used per session, whatever the class size: with 3
			// students, given points rise by 3 and available points fall by 1.
			m_Owner.VerfuegbareAusbilderpunkte--;
			// Clearing the reference lets the owner start a new session.
			m_Owner.TeachingHandler = null;
			m_Owner.CloseGump(typeof(EducationManagementGump));
			m_Owner.SendMessage(33, "Die Ausbildungseinheit wurde erfolgreich beendet");
			
		}
		
		public void TeacherInterrupt()
		{
			foreach (PlayerMobile student in m_Students)
			{
				if (student != null && student.LearningHandler != null)
				{
					student.LearningHandler.TeacherInterrupt();
				}
			}
			CharLog.Log(LoggingService.server, CharLogType.AusbildungLehrerAbbruch, m_Owner, "-");
			m_Owner.SendMessage(33, "Die Ausbildung wurde unterbrochen");
			
			// Stopping the timer prevents further ticks from calling Finish on a cancelled
			// session.
			if (m_Timer != null && m_Timer.Running) m_Timer.Stop();
			
			m_Owner.CloseGump(typeof(EducationManagementGump));
			m_Owner.TeachingHandler = null;
		}
		
		/// <summary>
		/// The gump is closed and resent so the teacher sees the updated list; if this was the last
		/// student, the whole session is cancelled.
		/// </summary>
		public void StudentInterrupt(PlayerMobile student)
		{
			if (m_Students.Contains(student)) m_Students.Remove(student);
			
			m_Owner.SendMessage(33, student.GetNameFor(m_Owner) + " hat den unterricht verlassen");
			
			m_Owner.CloseGump(typeof(EducationManagementGump));
			m_Owner.SendGump(new EducationManagementGump(this));
			
			if (m_Students.Count == 0) TeacherInterrupt();
		}
		
		/// <summary>
		/// id is a position in Students; ids at or beyond Count are ignored.
		/// </summary>
		public void RemoveStudent(int id)
		{
			if (m_Students.Count > id)
			{
				PlayerMobile student = (PlayerMobile)m_Students[id];
				m_Students.RemoveAt(id);
				
				// Ends the student's side of the session as well, not only the teacher's list
				// entry.
				if (student.LearningHandler != null) student.LearningHandler.StudentInterrupt();
				
				student.SendMessage(33, "Ihr wurdet aus dem Unterricht ausgeschlossen");
				m_Owner.SendMessage(33, "Ihr habt " + student.GetNameFor(m_Owner) + " aus dem Unterricht ausgeschlossen");
				m_Owner.CloseGump(typeof(EducationManagementGump));
				m_Owner.SendGump(new EducationManagementGump(this));
				
				if (m_Students.Count == 0) TeacherInterrupt();
			}
		}
		
		/// <summary>
		/// Called by CheckDistances for each student found out of range while the timer runs.
		/// </summary>
		public void StudentMaxDistance(PlayerMobile student)
		{
			if (m_Students.Contains(student)) m_Students.Remove(student);
			
			if (student.LearningHandler != null) student.LearningHandler.StudentInterrupt();
			
			student.SendMessage(33, "Ihr habt euch zu weit von eurem Lehrer entfernt, die Ausbildung wurde abgebrochen");
			m_Owner.SendMessage(33, student.GetNameFor(m_Owner) + " hat sich zu weit entfernt");
			m_Owner.CloseGump(typeof(EducationManagementGump));
			m_Owner.SendGump(new EducationManagementGump(this));
			
			if (m_Students.Count == 0) TeacherInterrupt();
		}
		
		public void OfferEducationTo(PlayerMobile student)
		{
			if (m_Timer == null || !m_Timer.Running)
			{
				// Rejects students whose last education plus the configured minimum pause still
				// lies in the future.
				if (student.LetzterAusbildungszeitpunkt + Config.EducationMinPause > DateTime.Now)
				{
					m_Owner.SendMessage("Dieser Spieler wurde erst vor kurzem ausgebildet");
					return;
				}
					
				Profession prof = student.GetProfessionByProfessionID(m_ProfessionID);
				Profession ownerprof = m_Owner.GetProfessionByProfessionID(m_ProfessionID);

				// A student without the profession always qualifies; otherwise their level must be
				// lower: teacher Stufe 3 and student Stufe 2 passes, student Stufe 3 is refused.
				if (prof == null || prof.Stufe < ownerprof.Stufe)
				{
					if (student.CanBeEducated(m_ProfessionID))
 					{
							// Only sends the invitation; the student is enrolled later through
							// AddStudent.
							student.SendGump(new EducationInvitationGump(this.m_Owner, student, m_ProfessionID));
							m_Owner.SendMessage("An {0} wurde eine Ausbildungseinladung verschickt, warte auf Akzeptanz.", student.GetNameFor(m_Owner));
					}
					else
 					{
						m_Owner.SendMessage("Diesen Charakter kann derzeit keine Ausbildung dieser Profession annehmen");
						m_Owner.SendGump(new EducationManagementGump(this));
 					}
				}
				else
				{
					m_Owner.SendMessage("Ihr koennt nur Mitspielern etwas lernen, die eine geringere Ausbildung haben als Ihr");
				}
			}
			else
			{
				m_Owner.SendMessage("Ihr koennt keine neuen Schueler waehrend der Ausbildung hinzufuegen");
			}
		}
		public void AddStudent(PlayerMobile student)
		{
			if (m_Timer == null || !m_Timer.Running)
			{
				#region Managementprüfungen
				
				// Checks run in order (capacity, duplicate, already learning, already teaching),
				// and the first failure returns with messages to both sides.
				if (m_Students.Count >= 10)
				{
					m_Owner.SendMessage(33, student.GetNameFor(m_Owner) + " konnte wegen Teilnehmerbegrenzung nicht teilnehmen (max. 10 Schueler gleichzeitig");
					student.SendMessage(33, "Alle freien Plaetze für die Ausbildung sind bereits belegt");
					return;
				}	
				if (m_Students.Contains(student))
				{
					student.SendMessage("Ihr nehmt bereits an der Ausbildung teil");
					m_Owner.SendMessage("Diser Charakter nimmt bereits an der Ausbildung teil");
					return;
				}
				if (student.LearningHandler != null)
				{
					student.SendMessage("Ihr könnt nicht an 2 Ausbildungen gleichzeitig teilnehmen");
					m_Owner.SendMessage("{0} nimmt bereits an einer anderen Ausbildung teil", student.GetNameFor(m_Owner));
					return;
				}
				if (student.TeachingHandler != null)
				{
					student.SendMessage("Ihr könnt nicht gleichzeitig ausgebildet werden und ausbilden");
					m_Owner.SendMessage("{0} gibt bereits jemand anders Unterricht", student.GetNameFor(m_Owner));
					return;
				}
				
				#endregion

				m_Students.Add(student);
				m_Owner.SendMessage(student.GetNameFor(m_Owner) + " nimmt an der Ausbildung Teil");
				student.SendMessage("Ihr nehmt nun an der Ausbildung von " + m_Owner.GetNameFor(student) + " teil");
				CharLog.Log(LoggingService.server, CharLogType.AusbildungStudentDazu, student, ProfessionID.ToString(), m_Owner.CharID.ToString());
				m_Owner.CloseGump(typeof(EducationManagementGump));
				m_Owner.SendGump(new EducationManagementGump(this));
				
				// The LearningHandler is created last, so a rejected student never gets one.
				student.LearningHandler = new LearningHandler(student, m_Owner, m_ProfessionID);

			}
			else
			{
				m_Owner.SendMessage("Ihr koennt keine neuen Schueler waehrend der Ausbildung hinzufuegen");
				student.SendMessage("Die Ausbildung hat bereits begonnen, ihr seid zu spaet");
			}
		}
		
		public void Start()
		{
			if (m_Students.Count > 0)
			{
				// Collects character IDs for the log; every entry is prefixed with a separator, so
				// IDs 12 and 34 give ", 12, 34".
				string UID = string.Empty;
				foreach (PlayerMobile student in m_Students)
				{
					UID = string.Format("{0}, {1}", UID, student.CharID);
					student.SendMessage(33, "Eine Ausbildungseinheit hat begonnen");
				}
				m_Owner.SendMessage(33, "Ihr habt die Ausbildung gestartet");
				// A running timer blocks later enrolment and invitations until the session ends.
				m_Timer = new EducationTimer(this);
				m_Timer.Start();
				CharLog.Log(LoggingService.server, CharLogType.AusbildungStart, m_Owner, UID);
				m_Owner.CloseGump(typeof(EducationManagementGump));
				m_Owner.SendGump(new EducationManagementGump(this));
			}
			else
			{
				m_Owner.SendMessage("Ihr habt noch keine Schueler ausgewaehlt");
				m_Owner.SendGump(new EducationManagementGump(this));
			}
		}

	}

	/// <summary>
	/// Repeats every configured check interval; ten ticks make up one full session.
	/// </summary>
	public class EducationTimer : Timer
	{
		private TeachingHandler m_TeachingHandler;
		private int m_TickCount;
		public int TickCount { get { return m_TickCount; } }

		public EducationTimer(TeachingHandler _handler) : base(Config.EducationIntervalCheckTime,Config.EducationIntervalCheckTime)
		{
			m_TeachingHandler = _handler;
			m_TickCount = 0;
			this.Priority = TimerPriority.FiveSeconds;
		}
		
		protected override void OnTick()
		{
			this.CheckDistances();
			
			m_TickCount++;
			// On the tenth tick the session finishes, and Stop prevents any further ticks.
			if (m_TickCount >= 10) 
			{
				m_TeachingHandler.Finish();
				this.Stop();
			}
		}
		
		public void CheckDistances()
		{
			// Out-of-range students are gathered first, because StudentMaxDistance removes them
			// from Students, which the loop is enumerating.
			ArrayList outrange = new ArrayList();
			foreach (PlayerMobile pm in m_TeachingHandler.Students)
			{
				// Only orthogonal neighbours stay in range: a diagonal neighbour is about 1.41
				// away and is removed.
				if (m_TeachingHandler.Owner.GetDistanceToSqrt(pm)  > 1) 
				{
						outrange.Add(pm);
				}
			}
			foreach (PlayerMobile pm in outrange)
			{
				m_TeachingHandler.StudentMaxDistance(pm);
			}
		}
		
	}

}
