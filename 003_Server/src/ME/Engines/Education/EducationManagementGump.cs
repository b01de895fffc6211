/*
 * Runs a lesson through two commands and two gumps. "[Ausbildung" reopens the teacher's management
 * gump for an existing TeachingHandler, or creates a handler for a chosen or the first teachable
 * profession slot. From the management gump the teacher invites students by target, starts the
 * handler, removes students or cancels the lesson. The invitation gump reads the teacher's handler
 * only when answered and joins the student only if that handler still teaches the invited
 * profession. The management gump acts only while the sender's handler is still the one it was
 * built for.
 */
using System;
using Server;
using Server.Gumps;
using Server.Mobiles;
using Server.Network;

namespace Server.ME.Engines.Education
{
	/// <summary>
	/// The teacher's view of a lesson: the students with a button to send each away, and before
	/// the start "Schüler einladen" (target) and "Ausbildung starten"; "Ausbildung abbrechen"
	/// always.
	/// </summary>
	public class EducationManagementGump : Gump
	{
		/// <summary>
		/// A student's remove button id is Entfernen plus the student's index. The default branch
		/// of OnResponse subtracts the offset again, and an offset of 100 keeps these ids clear of
		/// the fixed ids 0 to 3.
		/// </summary>
		private enum Buttons { Schliessen = 0, Einladen = 1, Starten = 2, Abbrechen = 3, Entfernen = 100 }

		private TeachingHandler m_Handler;

		/// <summary>
		/// "[Ausbildung [1-3]": opens the running lesson, or starts one in the given profession
		/// slot (without a number the first slot the character may teach in).
		/// </summary>
		[Usage( "Ausbildung [1-3]" )]
		[Description( "Startet eine Ausbildung in einer eurer Professionen" )]
		public static void Ausbildung_OnCommand( CommandEventArgs e )
		{
			PlayerMobile pm = e.Mobile as PlayerMobile;

			if ( pm == null )
				return;

			// A player who already teaches gets the gump of that lesson instead of a new one. The
			// old gump is closed first, so only one stays open.
			if ( pm.TeachingHandler != null )
			{
				pm.CloseGump( typeof( EducationManagementGump ) );
				pm.SendGump( new EducationManagementGump( pm.TeachingHandler ) );
				return;
			}

			int index = -1;

			if ( e.Arguments.Length > 0 )
			{
				// Slots are counted from 1 by the player, so "[Ausbildung 2" means index 1.
				// Out-of-range, empty and non-teachable slots all get the same refusal.
				index = e.GetInt32( 0 ) - 1;

				if ( index < 0 || index >= pm.Professions.Length || pm.Professions[index] == null || !pm.CanStartEducation( index ) )
				{
					pm.SendMessage( "In dieser Profession könnt ihr derzeit nicht ausbilden" );
					return;
				}
			}
			else
			{
				// The loop stops at the first slot that holds a profession and may teach. If none
				// does, index stays -1 and the command refuses.
				for ( int i = 0; i < pm.Professions.Length && index == -1; i++ )
					if ( pm.Professions[i] != null && pm.CanStartEducation( i ) )
						index = i;

				if ( index == -1 )
				{
					pm.SendMessage( "Ihr könnt derzeit keine Ausbildung geben" );
					return;
				}
			}

			// The handler is stored on the player, and that is what the commands and the
			// management gump check later.
			pm.TeachingHandler = new TeachingHandler( pm, pm.Professions[index].ID );
		}

		[Usage( "AusbildungStop" )]
		[Description( "Bricht die Ausbildung ab, die ihr gebt oder an der ihr teilnehmt" )]
		public static void AusbildungStop_OnCommand( CommandEventArgs e )
		{
			PlayerMobile pm = e.Mobile as PlayerMobile;

			if ( pm == null )
				return;

			// Teaching is checked first, so a player with both handlers only stops the lesson they
			// teach.
			if ( pm.TeachingHandler != null )
				pm.TeachingHandler.TeacherInterrupt();
			else if ( pm.LearningHandler != null )
			{
				pm.LearningHandler.StudentInterrupt();
				pm.SendMessage( "Ihr habt die Ausbildung verlassen" );
			}
			else
				pm.SendMessage( "Ihr nehmt an keiner Ausbildung teil" );
		}

		public EducationManagementGump( TeachingHandler handler ) : base( 100, 100 )
		{
			m_Handler = handler;

			// This decides the layout: before the start the invite and start buttons show, and
			// after it the label shows the tick count out of ten.
			bool running = handler.Timer != null && handler.Timer.Running;

			Closable = true;
			Disposable = true;
			Dragable = true;
			Resizable = false;
			AddPage( 0 );
			// The height grows by 25 per student; for example, 3 students give 140 + 75 = 215.
			AddBackground( 0, 0, 320, 140 + 25 * handler.Students.Count, 9300 );
			AddLabel( 20, 15, 0, String.Format( "Ausbildung: {0}", handler.ProfessionID ) );
			AddLabel( 20, 35, 0, running ? String.Format( "Läuft ({0}/10)", handler.Timer.TickCount ) : "Noch nicht begonnen" );

			for ( int i = 0; i < handler.Students.Count; i++ )
			{
				// The cast requires every entry of Students to be a PlayerMobile.
				PlayerMobile student = (PlayerMobile)handler.Students[i];

				AddButton( 20, 60 + 25 * i, 4017, 4019, (int)Buttons.Entfernen + i, GumpButtonType.Reply, 0 );
				AddLabel( 55, 62 + 25 * i, 0, student.GetNameFor( handler.Owner ) );
			}

			// The buttons start below the student rows; for example, 2 students put y at 120 and
			// the cancel button at 150.
			int y = 70 + 25 * handler.Students.Count;

			if ( !running )
			{
				AddButton( 20, y, 4005, 4007, (int)Buttons.Einladen, GumpButtonType.Reply, 0 );
				AddLabel( 55, y + 2, 0, "Schüler einladen" );
				AddButton( 170, y, 4005, 4007, (int)Buttons.Starten, GumpButtonType.Reply, 0 );
				AddLabel( 205, y + 2, 0, "Ausbildung starten" );
			}

			AddButton( 20, y + 30, 4017, 4019, (int)Buttons.Abbrechen, GumpButtonType.Reply, 0 );
			AddLabel( 55, y + 32, 0, "Ausbildung abbrechen" );
		}

		public override void OnResponse( NetState sender, RelayInfo info )
		{
			// The lesson may have ended while the gump was open.
			if ( sender.Mobile.TeachingHandler != m_Handler )
				return;

			switch ( info.ButtonID )
			{
				case (int)Buttons.Schliessen:
					break;
				case (int)Buttons.Einladen:
					sender.Mobile.SendMessage( "Wen wollt ihr zur Ausbildung einladen?" );
					sender.Mobile.Target = new EducationInvitationTarget();
					break;
				case (int)Buttons.Starten:
					m_Handler.Start();
					break;
				case (int)Buttons.Abbrechen:
					m_Handler.TeacherInterrupt();
					break;
				default:
					// Any other id is a remove button; for example, 102 removes the student at
					// index 2.
					m_Handler.RemoveStudent( info.ButtonID - (int)Buttons.Entfernen );
					break;
			}
		}
	}

	/// <summary>
	/// A student's invitation to a teacher's lesson; "Annehmen" joins it.
	/// </summary>
	public class EducationInvitationGump : Gump
	{
		private PlayerMobile m_Teacher;
		private PlayerMobile m_Student;
		private ProfessionID m_ProfessionID;

		public EducationInvitationGump( PlayerMobile teacher, PlayerMobile student, ProfessionID professionID ) : base( 100, 100 )
		{
			m_Teacher = teacher;
			m_Student = student;
			m_ProfessionID = professionID;

			Closable = true;
			Disposable = true;
			Dragable = true;
			Resizable = false;
			AddPage( 0 );
			AddBackground( 0, 0, 300, 130, 9300 );
			AddHtml( 20, 15, 260, 60, String.Format( "{0} lädt euch zu einer Ausbildung in der Profession {1} ein.", teacher.GetNameFor( student ), professionID ), false, false );
			AddButton( 20, 90, 4005, 4007, 1, GumpButtonType.Reply, 0 );
			AddLabel( 55, 92, 0, "Annehmen" );
			AddButton( 160, 90, 4017, 4019, 0, GumpButtonType.Reply, 0 );
			AddLabel( 195, 92, 0, "Ablehnen" );
		}

		public override void OnResponse( NetState sender, RelayInfo info )
		{
			// The handler is read when the invitation is answered, not when it was sent, so a
			// lesson that has ended or changed profession in the meantime is caught below.
			TeachingHandler handler = m_Teacher.TeachingHandler;

			// Any button but 1, including closing the gump, counts as a refusal and is reported to
			// the teacher.
			if ( info.ButtonID != 1 )
			{
				m_Teacher.SendMessage( "{0} hat die Einladung abgelehnt", m_Student.GetNameFor( m_Teacher ) );
				return;
			}

			if ( handler == null || handler.ProfessionID != m_ProfessionID )
				m_Student.SendMessage( "Diese Ausbildung findet nicht mehr statt" );
			else
				handler.AddStudent( m_Student );
		}
	}
}
