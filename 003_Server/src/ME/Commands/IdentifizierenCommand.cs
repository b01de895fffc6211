using System.Xml.Serialization;

using Server.Targeting;
using Server.Mobiles;

namespace Server.ME.Commands
{
	/// <summary>
	/// Klasse für den Kommandos ##$-IdentifizierenCommand
	/// </summary>
	public class IdentifizierenCommand
	{
		/// <summary>
		/// Startet den Vorgang des Identifizierens
		/// </summary>
		/// <param name="args">Die Daten zur Ausführung des Kommandozugriffs</param>
		/// <remarks>Benutzung: Identifizieren</remarks>
        [Usage("Identifizieren")]
		[Description("Startet den Vorgang des Identifizierens")]
		public static void Identifizieren_OnCommand( CommandEventArgs args )
		{
			// The command checks nothing itself. Any targeting or restriction comes from using the
			// Identifizieren skill.
			args.Mobile.UseSkill( SkillName.Identifizieren );
		}
	}
}
