/*
 * Three staff commands share one target cursor, TotCmdTarget, and differ only in the flag they
 * hand it. The click applies that action to a player character after checking the player's state.
 * When a check fails, the caller gets a reason instead of the action.
 */
using Server.ME.Gumps;
using Server.ME.Misc;
using Server.Targeting;

namespace Server.ME.Commands
{
	/// <summary>
	/// Diese Commands werden zur Regulierung der Spieltode benötigt. Für den Moment sind 
	/// Commands zu besserem Überschreiten der Traumweltgrenze sowie zum bewusstlos machen nötig
	/// </summary>
	public abstract class Tot
	{
		[Usage("Traumwelt")]
		[Description("Schickt einen Spieler in die Traumwelt")]
		public static void Traumwelt_OnCommand( CommandEventArgs args )
		{	
			args.Mobile.SendMessage("Wen wollt Ihr in die Traumwelt schicken?");
			
			args.Mobile.Target = new TotCmdTarget(TotCmdFlags.Traumwelt);
		}
		
		[Description("Holt einen Spieler aus der Traumwelt zurück")]
		[Usage("Leb")]
		public static void Leb_OnCommand( CommandEventArgs args )
		{
			args.Mobile.SendMessage("Wen wollt Ihr aus der Traumwelt zurückholen?");
			
			args.Mobile.Target = new TotCmdTarget(TotCmdFlags.Leb);
		}
		
		[Description("Macht einen Spieler bewusstlos")]
		[Usage("Bewusstlos")]
		public static void Bewusstlos_OnCommand( CommandEventArgs args )
		{
			args.Mobile.SendMessage("Wen wollt Ihr bewusstlos machen?");
			
			args.Mobile.Target = new TotCmdTarget(TotCmdFlags.Bewusstlos);
		}
	}
	
	public class TotCmdTarget : Target
	{
		TotCmdFlags m_Flags;
		public TotCmdTarget(TotCmdFlags flags) : base (-1, false)
		{
			m_Flags = flags;			
		}
		
		protected override void OnTarget( Mobile from, object targeted )
		{
			if (targeted is Server.Mobiles.PlayerMobile)
			{
				Server.Mobiles.PlayerMobile pm = targeted as Server.Mobiles.PlayerMobile;
				switch (m_Flags)
				{
					// Sending to the dream world is done by killing the player, so it works only
					// on living ones.
					case TotCmdFlags.Traumwelt:
						if (pm.Alive)
							pm.Kill();
						else
							from.SendMessage("Der Spieler ist bereits tot");
						break;
					case TotCmdFlags.Leb:
						// Returning needs a dead player and leaves the work to the player's
						// DeathHandler.
						if (!pm.Alive)
							pm.DeathHandler.DeactivateDreamworld();
						else
							from.SendMessage("Der Spieler ist nicht tot");
						break;
					case TotCmdFlags.Bewusstlos:
						// Unconsciousness needs a living player who is not already unconscious.
						if (pm.Alive && !pm.Unconscious)
							pm.LoseConsciousness();
						else
							from.SendMessage("Der Spieler ist entweder tot oder bereits bewusstlos");
						break;
					// An unknown flag ends silently without a message.
					default:
						return;
				}
			}
			else
				from.SendMessage("Dieses Command ist nur auf Spielercharaktere anwendbar");
		}
	}
}
