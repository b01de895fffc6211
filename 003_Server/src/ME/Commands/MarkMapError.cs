using System;
using System.IO;
using System.Text;
using Server.Gumps;
using Server.Targeting;
using Server.Prompts;
using Server.ME.Logging;
using Server.ME.Items;

namespace Server.ME.Commands
{
	/*
	 * Commands zum Melden von Fehlern (MarkMapError, MarkStaticError, MarkBuildingError)
	 */
	public class MarkMapError
	{
		/// <summary>
		/// These are absolute paths, so Path.Combine in OnResponse returns them unchanged and
		/// Core.BaseDirectory has no effect.
		/// </summary>
		private const String MapErrorFile = "e:\\www\\staff\\maperrors.txt"; // Pfad zur MapErrorLog - Datei
		private const String StaticErrorFile = "e:\\www\\staff\\staticerrors.txt"; // Pfad zur StaticErrorLog - Datei
		private const String BuildingErrorFile = "e:\\www\\staff\\buildingerrors.txt"; // Pfad zur BuildingErrorLog - Datei
		
		/// <summary>
		/// Selects which of the three log files a report is appended to.
		/// </summary>
		private enum ErrorType
		{
			MapError,
			StaticError,
			BuildingError
		}
		
		/*
		 * ME: Zeigt auf der Karte einen Fehler an und öffnet ein Prompt und schreibt im erfolgreichen Fall den Fehler in die generierte Fehlertext-Datei MapErrorFile
		 */
		[Usage( "MarkMapError" )]
		[Description( "Markiert eine bestimmte Stelle auf der Karte als fehlerhaft." )]
		public static void MarkMapError_OnCommand( CommandEventArgs arg )
		{
			arg.Mobile.SendMessage("Bitte fehlerhafte Stelle auswählen...");
			arg.Mobile.Target = new MapErrorTarget(ErrorType.MapError);
		}

		/*
		 * ME: Zeigt auf der Karte einen Fehler an und öffnet ein Prompt und schreibt im erfolgreichen Fall den Fehler in die generierte Fehlertext-Datei StaticErrorFile
		 */
		[Usage("MarkStaticError")]
		[Description("Markiert eine bestimmte Stelle der Statics als fehlerhaft.")]
		public static void MarkStaticError_OnCommand(CommandEventArgs arg)
		{
			arg.Mobile.SendMessage("Bitte fehlerhafte Stelle auswählen...");
			arg.Mobile.Target = new MapErrorTarget(ErrorType.StaticError);
		}

		/*
		 * ME: Zeigt auf der Karte einen Fehler an und öffnet ein Prompt und schreibt im erfolgreichen Fall den Fehler in die generierte Fehlertext-Datei BuildingErrorFile
		 */
		[Usage( "MarkBuildingError" )]
		[Description( "Markiert eine bestimmte Stelle als bautechnisch fehlerhaft." )]
		public static void MarkBuildingError_OnCommand( CommandEventArgs arg )
		{
			arg.Mobile.SendMessage("Bitte fehlerhafte Stelle auswählen...");
			arg.Mobile.Target = new MapErrorTarget(ErrorType.BuildingError);
		}
		
		/// <summary>
		/// Collects the spot for a report and then hands the report over to MapErrorPrompt together
		/// with the error type.
		/// </summary>
		private class MapErrorTarget : Target
		{
			private ErrorType m_ErrorType;
			
			/// <summary>
			/// A range of -1 means no range limit, and true lets the staff member target ground
			/// tiles as well as objects.
			/// </summary>
			public MapErrorTarget(ErrorType type)
				: base(-1, true)
			{
				m_ErrorType = type;
			}
			
			protected override void OnTarget(Mobile from, object o)
			{
				String spot;
				
				// An item, static or land tile gives "x y z map" without commas, using the map of
				// the reporting staff member, not of the target.
				if (o is Item)
				{
					spot = ((Item)o).Location.NoCommaString()+" "+from.Map.ToString();
				}
				else if (o is StaticTarget)
				{
					spot = ((StaticTarget)o).Location.NoCommaString()+" "+from.Map.ToString();
				}
				else if (o is LandTarget)
				{
					spot = ((LandTarget)o).Location.NoCommaString()+" "+from.Map.ToString();
				}
				else
				{
					// Any other target, such as a mobile, is still reported, but with "-null-" in
					// place of a location.
					spot = "-null-";
				}
				from.SendMessage("Bitte Beschreibung für den Fehler eingeben...");
				
				from.Prompt = new MapErrorPrompt(spot, m_ErrorType);
			}
		}
		
		/// <summary>
		/// Receives the free-text description and appends one line per report to the file for its
		/// error type.
		/// </summary>
		private class MapErrorPrompt : Prompt
		{
			private String m_Loc;
			private ErrorType m_ErrorType;
			
			public MapErrorPrompt(String loc, ErrorType type)
			{
				m_Loc = loc;
				m_ErrorType = type;
			}
			
			public override void OnResponse(Mobile from, String text)
			{
				StreamWriter wr;
				
				switch(m_ErrorType)
				{
					case ErrorType.MapError: 
						// Opening with append set to true keeps earlier reports and creates the
						// file if it is missing.
						wr = new StreamWriter(Path.Combine(Core.BaseDirectory, MapErrorFile), true, Encoding.Default);
						break;
					case ErrorType.StaticError: 
						wr = new StreamWriter(Path.Combine(Core.BaseDirectory, StaticErrorFile), true, Encoding.Default);
						break;
					// BuildingError is the only value left, so it falls through to the default
					// branch.
					default: 
						wr = new StreamWriter(Path.Combine(Core.BaseDirectory, BuildingErrorFile), true, Encoding.Default);
						break;
				}
				
				// One line per report, e.g. "1234 567 0 Felucca - Baum schwebt, gemeldet von Name
				// um <Zeitpunkt>".
				wr.WriteLine("{0} - {1}, gemeldet von {2} um {3}", m_Loc, text, from.Name, DateTime.Now);
				wr.Close();
				
				from.SendMessage("Danke für den Fehlerbericht :-)");
			}
		}
	}
}
