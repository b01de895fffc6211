/*
 * Applies temporary after-death effects to a player as soon as it is constructed. These are
 * invulnerability, protection from NPC attacks, low stamina and hit points, and capped
 * regeneration. Two delayed callbacks lift the protection and the caps. A dreamworld death uses 30
 * seconds and one hour at 50 percent. Any other death uses 20 seconds and thirty minutes at 75
 * percent.
 */
using System;
using Server.Mobiles;

namespace Server.ME.Misc
{
	public class EngineDeadEffects
	{
		private PlayerMobile m_to;
		private bool m_dream;
		
		public EngineDeadEffects(PlayerMobile to, bool dreamworld)
		{
			m_to = to;
			m_dream = dreamworld;
			
			StartEffects();

		}

		private void StartEffects()
		{
			m_to.Invul = true;
			m_to.CannotBeAttackedByNpc = true;
			if( m_dream )
			{
				Timer.DelayCall( TimeSpan.FromSeconds(30), new TimerCallback( StopShortTimeEffects ) );
				Timer.DelayCall( TimeSpan.FromHours(1), new TimerCallback( StopLongTimeEffects ) );
				m_to.TrefferpunkteRegenPercentMax = 50;
				m_to.AusdauerRegenPercentMax = 50;
			}
			else
			{
				Timer.DelayCall( TimeSpan.FromSeconds(20), new TimerCallback( StopShortTimeEffects ) );
				Timer.DelayCall( TimeSpan.FromMinutes(30), new TimerCallback( StopLongTimeEffects ) );
				m_to.AusdauerRegenPercentMax = 75;
				m_to.TrefferpunkteRegenPercentMax = 75;
			}
			// Both branches leave the player with 20 stamina and 5 hit points.
			m_to.Ausdauer = 20;
			m_to.Trefferpunkte = 5;
		}

		private void StopLongTimeEffects()
		{
			m_to.AusdauerRegenPercentMax = 100;
			m_to.TrefferpunkteRegenPercentMax = 100;
		}

		private void StopShortTimeEffects()
		{
			m_to.CannotBeAttackedByNpc = false;
			m_to.Invul = false;
		}
	}
}
