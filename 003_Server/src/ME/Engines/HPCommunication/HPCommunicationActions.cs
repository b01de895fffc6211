using System;
using Server;
using Server.Gumps;
using Server.Targeting;
using Server.Accounting;
using Server.ME.Logging;
using Server.ME.Database;
using Server.ME.Engines.XP;
using Server.Mobiles;
using Server.Scripts.Commands;

namespace Server.ME.Engines.HPCommunication
{
	//Dient zur Kommunikation der Homepage mit dem Gameserver
	//Hier kann man "Commands" hinzufügen, die vom Homepageinterface aufgerufen werden können
	public abstract class HPCommunicationActions
	{
		/*
		* Proto-Typ eines solchen Commands, Funktionsname toLowercase in der Datenbank eintragen!
		* 
		* Hinweise
		* 	sparams[0], ..., sparams[2] entsprechen stringparam_0, ..., stringparam_2
		* 	- Maximal 3 Parameter können übergeben werden
		* 	- Ist der Datenbankeintrag null, ist auch der Parameter null
		* 
		* 	iparams[0], ..., iparams[4] entsprechen intparam_0, ..., intparam_4
		* 	- Maximal 5 Parameter können übergeben werden
		* 	- Ist der Datenbankeintrag null, enthält der Parameter int.MaxValue
		* 	
		* 	fparam entspricht dem floatparam_0
		* 	- Ist der Datenbankeintrag null, enthält fparam float.MaxValue
		* 
		* public static bool COMMANDNAME
		* (
		*		string[] sparams, 
		*		int[] iparams, 
		*		float fparam
		*	)
		*	{
		* 		return false; 	// Wenn das Abarbeiten der Funktion fehlschlägt
		* 		return true;	// Wenn das Abarbeiten die Funktion erfolgreich war
		*	}
		*/
		
		//Hinterlegt den Worldstate
		public static bool worldsave
		(
			string[] sparams, 
			int[] iparams, 
			float fparam
		)
		{
			OtherLog.Log( OtherLogType.HPCommand, "worldsave" );	
			World.Save( true );
			return true;
		}
		
		//Berechnet die XP-Self-Limits neu
		public static bool dailyxpsystemupdate
		(
			string[] sparams, 
			int[] iparams, 
			float fparam
		)
		{
			CommandHandlers.BroadcastMessage(AccessLevel.Player, 0x21, "Tägliche Kalkulationen für XP-System. Lag möglich" );
			OtherLog.Log( OtherLogType.HPCommand, "Tägliches XP-System Update" );
			
			// Durch die Funktion die am nächsten Tag um haargenau die gleiche Zeit wieder aufrufen!
			DateTime tomorrow = DateTime.Now.AddDays( 1 );
			// Queues itself again for the same time tomorrow, so the daily run keeps going on its
			// own once started.
			Database.Database.ExecuteNonQuery( "INSERT INTO hp_commands(testserver, ausfuehrungszeitpunkt, befehl) VALUES ('{0}', '{1}', 'dailyxpsystemupdate')", (int)Config.ServerType, Database.Database.GetTimeStamp14( tomorrow ));
			
			
			// RP-Bonus/Malus Berechnung
			XP.RPFaktorUpdater.Update();
			
			//Wenn online wird alles auf den neuesten Stand gebracht
			foreach ( Mobile m in World.Mobiles.Values )
			{
				if ( m is PlayerMobile )
				{
					PlayerMobile player = m as PlayerMobile;
					
					//Für den Fall, dass unvollständige Datenbankeintrage existieren welche zu einem NRE führen könnten -> Kurzform um Player sowie welche von den Spezial Library´s geladene Items abzufangen
					if ( player.XPHandler != null )
					{
						//Grundlegende Werte wiederherstellen -> Selflimits
						player.XPHandler.ResetDailyLimits();
					}
					// Runs for every loaded player, online or not, even when XPHandler is null.
					player.VerfuegbareAusbilderpunkte = 100 ;
				}
			}

			//wöchentliche Reduzierung der Todesfaelle
			if(System.DateTime.Now.DayOfWeek == System.DayOfWeek.Sunday)
			{
				OtherLog.Log( OtherLogType.HPCommand, "Wöchentliches XP-System Update" );

				foreach (Mobile player in World.Mobiles.Values)
				{
					if( player is PlayerMobile )
					{
						PlayerMobile m_Player = player as PlayerMobile;
						if(m_Player.XPHandler != null) m_Player.XPHandler.ResetWeeklyLimits();

						// Brings RemainingDeaths up to a random 1 to 3 but never lowers it; a
						// player already at 5 keeps 5.
						m_Player.RemainingDeaths = (byte) Math.Max( (int)m_Player.RemainingDeaths, Utility.RandomMinMax(1, 3) );
					}
				}
			}
			
			CommandHandlers.BroadcastMessage(AccessLevel.Player, 0x21, "Tägliche Kalkulationen für XP-System beendet" );
			return true;
		}
		
		//Charakter wird mit der gelieferten CharacterID mit der Datenbank synchronisiert
		public static bool charupdate
		(
			string[] sparams, 
			int[] iparams, 
			float fparam
		)
		{
			// iparams[0] is taken as the character serial; a missing parameter arrives as
			// int.MaxValue and matches no player.
			PlayerMobile m = World.FindMobile( (Serial) iparams[0] ) as PlayerMobile;
			if ( m != null )
			{
				m.DBSync();
				m.SendMessage( "Der Charakter wurde mit der Datenbank synchronisiert" );
				return true;
			}
			return false;
		}
	}
}
