using System;
using Server.Network;
using Server.Mobiles;

namespace Server.ME.Commands
{
	/*
	 * ME: Führt beim Benutzen einen Warp zum nächsten Spieler durch
	 */	
	public class NCommand
	{
		/// <summary>
		/// Maps a staff member's serial to the NetState they last jumped to, so that repeated use
		/// steps through the list.
		/// </summary>
		private static System.Collections.Hashtable m_Table = new System.Collections.Hashtable();
		
		public static void Initialize()
		{
			// The logout handler removes the entry so that a stale NetState is not kept for a
			// returning staff member.
			EventSink.Logout += new LogoutEventHandler(EventSink_Logout);
		}

		private static void EventSink_Logout(LogoutEventArgs e)
		{
			if (m_Table.ContainsKey(e.Mobile.Serial))
			{
				m_Table.Remove(e.Mobile.Serial);
			}
		}
	
		[Description("Springt zum nächsten Spieler, der gerade Online ist")]
		[Usage("n")]
		public static void N_OnCommand(CommandEventArgs args)
		{
			PlayerMobile pm = args.Mobile as PlayerMobile;
			
			// A count of 1 means only the caller's own connection is online.
			if (NetState.Instances.Count == 1)
			{
				pm.SendMessage("Du bist alleine auf dem Server");
			}
			else
			{
				if (m_Table.ContainsKey(pm.Serial))
				{
					NetState state = (NetState)m_Table[pm.Serial];
					
					if (state != null && state.Running && NetState.Instances.Contains(state) && state.Mobile != null)
					{
						int index = NetState.Instances.IndexOf(state);
						
						// For example, with 5 connections, indices 0 to 3 move on to the next
						// entry, while index 4 wraps to index 0.
						if (index < NetState.Instances.Count-1)
						{ //springe zum nächsten Spieler
							NetState next = (NetState)NetState.Instances[index+1];
							m_Table[pm.Serial] = next;
							
							MoveToNetState(pm, next);
						}
						else
						{//springe zum ersten
							NetState first = (NetState)NetState.Instances[0];
							m_Table[pm.Serial] = first;
							
							MoveToNetState(pm, first);
						}
					}
					else
					{//springe zu einem zufälligen Spieler neu
						// Any connection can be chosen here, the caller's own too.
						NetState next = (NetState)NetState.Instances[Utility.Random(NetState.Instances.Count)];
						m_Table[pm.Serial] = next;
						
						MoveToNetState(pm, next);
					}
				}
				else
				{//springe zu einem zufälligen Spieler neu
					NetState next = (NetState)NetState.Instances[Utility.Random(NetState.Instances.Count)];
					m_Table.Add(pm.Serial, next);
					
					MoveToNetState(pm, next);
				}
			}
		}
		
		/// <summary>
		/// Moves to the target's location and map only while its connection is running and has a
		/// mobile, and otherwise reports failure to the caller.
		/// </summary>
		private static void MoveToNetState(PlayerMobile mob, NetState target)
		{
			if (target != null && target.Running && target.Mobile != null)
			{
				mob.MoveToWorld(target.Mobile.Location, target.Mobile.Map);
			}
			else
			{
				mob.SendMessage("Fehler beim Springen zum nächsten Spieler. Sollte dieser Fehler schon mehrmals aufgetreten sein bitte einem Techniker melden");
			}
		}
	}
}
