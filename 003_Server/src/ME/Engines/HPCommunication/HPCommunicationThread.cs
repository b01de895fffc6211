using System;
using System.Collections;
using System.Reflection;
using Server;
using Server.Gumps;
using Server.Network;
using Server.Targeting;
using Server.Accounting;
using Server.ME.Logging;
using Server.ME.Database;
using Server.Mobiles;

namespace Server.ME.Engines.HPCommunication
{
	//Dient zur Kommunikation der Homepage mit dem Gameserver
	//Fragt nach Infos in der Datenbank und reagiert darauf
	public abstract class HPCommunicationThread
	{
		[CallPriority(5)]
		public static void Initialize( )
		{
			Timer.DelayCall( Config.HPCommunicationIntveral, Config.HPCommunicationIntveral, new TimerCallback( Loop ));
		}
		
		/// <summary>
		/// Each tick refreshes the player count and runs every due command queued for this server
		/// type.
		/// </summary>
		private static void Loop()
		{
			//Hier wird der Server in die Serverliste eingetragen
			Database.Database.ExecuteNonQuery("REPLACE INTO serverstatus SET `statusvariable` = 0, server = {0}, value = {1}", (int)Config.ServerType, (int) NetState.Instances.Count );
			
			//Mit der Homepage kommunizieren
			object[][] res = Database.Database.ExecuteQuery( "SELECT id, ausfuehrungszeitpunkt, befehl, stringparam_0, stringparam_1, stringparam_2, intparam_0, intparam_1, intparam_2, intparam_3, intparam_4, floatparam_0, absender_account FROM hp_commands WHERE ausfuehrungszeitpunkt <= NOW() AND testserver='{0}'", (int)Config.ServerType );
			if ( Database.Database.IsEmptyResult( res ) ) { return; }
			
			ArrayList idList = new ArrayList();
			Type type = typeof(HPCommunicationActions);
			// Looked up by name, so every public static method of HPCommunicationActions can be
			// called from the database.
			MethodInfo[] methods = type.GetMethods();
			object[] parameters = new object[3];
			string[] sparams = new string[3];
			int[] iparams = new int[5];
					
			for( int i = 0; i < res.Length; i++ )
			{
				int id = (int)res[i][0];
				DateTime timestamp = (DateTime)res[i][1];
				// Lower-cased on both sides, so the match ignores case.
				string methodname = ((string)res[i][2]).ToLower();
				
				//Methode wird gesucht
				int methodIndex = -1;
				for ( int j = 0; j < methods.Length; j++ )
				{
					if ( methods[j].Name.ToLower() == methodname )
					{
						methodIndex = j;
						break;
					}
				}
				
				//Array-Index out of Bounds verhindern
				if ( methodIndex == -1 )
				{
					ErrorLog.Log (   LoggingService.server , ErrorLogType.Error, String.Format("Falscher Methodenname in table hp_commands ('{0}')",  methodname) );	
					// Unknown command names are still marked for deletion so they do not fail
					// again on every tick.
					idList.Add( id );
					continue;
				}
				
				// Parameter wird vorbereitet (Hinweise siehe HPCommunicationActions.cs)
				for ( int j = 0; j < 3; j++ )
				{
					if ( res[i][3+j] == null || res[i][3+j] is System.DBNull )
					{
						sparams[j] = null;
					}
					else
					{
						sparams[j] = ((string) res[i][3+j]);
					}
				}
				
				// Parameter werden vorbereitet (Hinweise siehe HPCommunicationActions.cs)
				for ( int j = 0; j < 5; j++ )
				{
					//Für den Fall, dass es sich um einen NULL-WERT handelt
					if ( res[i][6+j] == null || res[i][6+j] is System.DBNull )
					{
						// int.MaxValue marks a NULL column, so an action cannot tell it apart from
						// a real stored MaxValue.
						iparams[j] = int.MaxValue;
					}
					else
					{
						iparams[j] = ((int) res[i][j+6]);
					}
				}

				// fParams werden vorbereitet (Hinweise siehe HPCommunicationActions.cs)
				// Für den Fall, dass es sich um einen NULL-WERT handelt
				float fparam = (res[i][11] is System.DBNull) ? float.MaxValue : ((float)res[i][11]);
				
				//Username zum Command holen
				ushort userid = (ushort) res[i][12];
								
				// The same arrays are reused for each row and overwritten in the loops above.
				parameters[0] = sparams;
				parameters[1] = iparams;
				parameters[2] = fparam;

				try
				{
					methods[methodIndex].Invoke(null, parameters);
					OtherLog.Log( OtherLogType.HPCommand, String.Format("{0}\tParameter: {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}\tAccount: {10}", methodname, sparams[0], sparams[1], sparams[2], iparams[0], iparams[1], iparams[2], iparams[3], iparams[4], fparam, userid) );	
				}
				catch ( Exception e )
				{
					ErrorLog.Log( LoggingService.server, ErrorLogType.Error, String.Format("Homepage-Command: {0}\tParameter: {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}\tAccount: {10}", methodname, sparams[0], sparams[1], sparams[2], iparams[0], iparams[1], iparams[2], iparams[3], iparams[4], fparam, userid), e.ToString() );
				}
				finally
				{
			 		// Every command is removed after one attempt, whether it failed or not;
			 		// nothing is retried.
			 		idList.Add( id );
				}
			}
			
			//Commands wurden ausgeführt und müssen entfernt werden
			Database.Database.ExecuteNonQuery("DELETE FROM hp_commands WHERE {0}", GetDBString ( idList ) );
		}
		
		//IDs in einem DB-Query packen
		static string GetDBString( ArrayList list )
		{
			string ret = "";
			for ( int i = 0;  i < list.Count; i++ )
			{
				ret += "id=" + list[i].ToString();
				// True for every element except the last, so no trailing OR is added.
				if ( (i+2) <= list.Count )
				{
					ret += " OR ";
				}
			}
			return ret;
		}
	}
}
