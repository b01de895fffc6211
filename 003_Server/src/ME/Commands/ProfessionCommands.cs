/*
 * Sets one of a player's three professions and its stage. Profession_OnCommand lists the
 * profession names for list, or parses number, name and stage, checks their ranges and opens a
 * target cursor carrying them. ProfessionTarget then writes the chosen slot on the clicked player,
 * tells both sides and writes two character-log entries. Wrong argument counts, failed parsing and
 * out-of-range values all end in the usage text.
 */
using System;
using Server;
using Server.Mobiles;
using Server.Targeting;
using Server.ME.Logging; 
using Server.Network;

namespace Server.ME.Commands
{
	public class ProfessionCommands
	{
		[Description( "Ändert die Profession <Nummer> auf <Name> (<Stufe>)" )]
		[Usage( "Profession <Nummer> <Name> <Stufe>" )]	
		public static void Profession_OnCommand( CommandEventArgs args )
		{		
			if ( args.Arguments.Length == 1 )
			{
				if ( args.Arguments[0] == "list" )
				{
					args.Mobile.SendMessage("Liste der Professionen:");
					// These ProfessionID names are the ones accepted as the second argument.
					string[] names = Enum.GetNames(typeof(ProfessionID));
					for (int i = 0; i < names.Length; i++)
					{
						args.Mobile.SendMessage(names[i]);
					}
					args.Mobile.SendMessage("Stufen von 1 bis 4 möglich");
					return;
				}
				else
				{
					args.Mobile.SendMessage("Usage: #Profession <Nummer | Name | Stufe>");
					args.Mobile.SendMessage("Usage: #Profession List");
				}
			}
			else if ( args.Arguments.Length == 3 )
			{
				// The starting profid of -1 and the catch below make any parse failure show the
				// usage text instead of opening a cursor.
				int profnumber = 0;
				string profname = "";
				int profid = -1;
				int profstufe = 1;
	
				try
				{
					profnumber = Int32.Parse(args.Arguments[0]);
					profname = args.Arguments[1];
					// Enum.Parse takes a case-sensitive name or a number, so 3 works too; profname
					// keeps the raw text, so messages and logs would then show 3.
					profid = (int)Enum.Parse(typeof(ProfessionID), args.Arguments[1]);

					// The stage is read only for an id above 0; for id 0 it stays 1 and the third
					// argument is not parsed at all.
					if (profid > 0)
					{
						profstufe = Int32.Parse(args.Arguments[2]);
					}
	
					// The slot must be 1 to 3 and the stage 0 to 4, and slot 1 may not be set to
					// id 0.
					if (profnumber <= 3 && profnumber >=1 && profname != null && profstufe <= 4 && profstufe >= 0 && profid > -1)
					{
						if (profid == 0 && profnumber == 1)
						{
							args.Mobile.SendMessage("Du darfst die erste Profession nicht auf Keine stellen");
							return;
						}
	
						args.Mobile.Target = new ProfessionTarget(profnumber, profname, profid, profstufe);
					}
					else
					{
						args.Mobile.SendMessage("Usage: #Profession <Nummer | Name | Stufe>");
						args.Mobile.SendMessage("Usage: #Profession List");
					}
				}
				catch
				{
					args.Mobile.SendMessage("Usage: #Profession <Nummer | Name | Stufe>");
					args.Mobile.SendMessage("Usage: #Profession List");
				}
			}
			else
			{
				args.Mobile.SendMessage("Usage: #Profession <Nummer | Name | Stufe>");
				args.Mobile.SendMessage("Usage: #Profession List");
			}
		}
		
		/// <summary>
		/// Carries the checked slot, name text, id and stage from the command to the click.
		/// </summary>
		public class ProfessionTarget : Target 
		{
			private int m_ProfNumber;
			private string m_ProfName;
			private int m_ProfID;
			private int m_ProfStufe;

			public ProfessionTarget( int profNumber, string profName, int profID, int profStufe) : base ( -1, false )
			{
				m_ProfNumber = profNumber;
				m_ProfName = profName;
				m_ProfID = profID;
				m_ProfStufe = profStufe;
			}
			protected override void OnTarget( Mobile from, object targeted )
			{
				if (targeted is PlayerMobile)
				{
					PlayerMobile pm = targeted as PlayerMobile;
					PlayerMobile admin = from as PlayerMobile;
					try
					{
						// Each case rebuilds the typed id and stage from their numeric text and
						// replaces the slot with a new Profession. The stage appears in the
						// messages only when the id is above 0.
						switch (m_ProfNumber)
						{
							case 1:
							    ProfessionID unstampedProf = (ProfessionID)Enum.Parse(typeof(ProfessionID), m_ProfID.ToString());
								ProfessionsStufe unstampedPStufe = (ProfessionsStufe)Enum.Parse(typeof(ProfessionsStufe), m_ProfStufe.ToString());
								pm.FirstProfession = new Profession(unstampedProf,unstampedPStufe,pm);
								pm.SendMessage("Deine erste Profession wurde auf "+m_ProfName+" {0} gesetzt.",(int)unstampedProf>0? "mit der Stufe "+ m_ProfStufe+""  :"");
								admin.SendMessage("Du hast "+pm.Name+"s erste Profession auf "+ m_ProfName +" {0} gesetzt.",(int)unstampedProf>0? "und Stufe "+ m_ProfStufe+""  :"" );
								string stfprof = (""+ m_ProfName +" mit Stufe "+ m_ProfStufe);
								// One entry is logged under the staff member with the player's
								// CharID and one under the player with the staff member's CharID;
								// the logged text always names the stage.
								CharLog.Log( LoggingService.server, CharLogType.ProfessionSetCommand, admin, stfprof, pm.CharID.ToString() );
								CharLog.Log( LoggingService.server, CharLogType.ProfessionSetedByCommand, pm, stfprof, admin.CharID.ToString() );
								break;
							case 2:
								ProfessionID unstampedsecProf = (ProfessionID)Enum.Parse(typeof(ProfessionID), m_ProfID.ToString());
								ProfessionsStufe unstampedsecPStufe = (ProfessionsStufe)Enum.Parse(typeof(ProfessionsStufe), m_ProfStufe.ToString());
								pm.SecondProfession = new Profession(unstampedsecProf,unstampedsecPStufe,pm);
								pm.SendMessage("Deine zweite Profession wurde auf " + m_ProfName + " {0} gesetzt.", (int)unstampedsecProf > 0 ? "mit der Stufe "+ m_ProfStufe+"" : "");
								admin.SendMessage("Du hast "+pm.Name+"s zweite Profession auf "+ m_ProfName +" {0} gesetzt.", (int)unstampedsecProf > 0 ? "und Stufe "+ m_ProfStufe+""  :"" );
								string stfsecprof = (""+ m_ProfName +" mit Stufe "+ m_ProfStufe);
								CharLog.Log( LoggingService.server, CharLogType.ProfessionSetCommand, admin, stfsecprof, pm.CharID.ToString() );
								CharLog.Log( LoggingService.server, CharLogType.ProfessionSetedByCommand, pm, stfsecprof, admin.CharID.ToString() );								
								break;
							case 3:
								ProfessionID unstampedthirdProf = (ProfessionID)Enum.Parse(typeof(ProfessionID), m_ProfID.ToString());
								ProfessionsStufe unstampedthirdPStufe = (ProfessionsStufe)Enum.Parse(typeof(ProfessionsStufe), m_ProfStufe.ToString());
								pm.ThirdProfession = new Profession(unstampedthirdProf,unstampedthirdPStufe,pm);
								pm.SendMessage("Deine dritte Profession wurde auf " + m_ProfName + " {0} gesetzt.", (int)unstampedthirdProf > 0 ? "mit der Stufe "+ m_ProfStufe+"" : "");
								admin.SendMessage("Du hast "+pm.Name+"s dritte Profession auf "+ m_ProfName +" {0} gesetzt.", (int)unstampedthirdProf > 0 ? "und Stufe "+ m_ProfStufe+""  :"" );
								string stfthirdprof = (""+ m_ProfName +" mit Stufe "+ m_ProfStufe);
								CharLog.Log( LoggingService.server, CharLogType.ProfessionSetCommand, admin, stfthirdprof, pm.CharID.ToString() );
								CharLog.Log( LoggingService.server, CharLogType.ProfessionSetedByCommand, pm, stfthirdprof, admin.CharID.ToString() );
								break;
						}
					}
					catch
					{
						// Any exception while building, messaging or logging ends here with a
						// generic error message.
						admin.SendMessage("Ein Fehler ist beim setzen der Profession aufgetreten");
					}
				}
				else
				{
					from.SendMessage("Du musst einen Spieler auswählen");
				}
			}
		}
	}
}
