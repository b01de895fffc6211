/*
 * Drives a storage-worker NPC that flees when attacked, turns toward a customer who has spoken to
 * it, and otherwise wanders. When the NPC is a BaseVendor, speech within range opens a per-player
 * storage box for "lager" or "truhe", or starts the vendor's sell or buy dialogue. Each sell or
 * buy path makes the speaker the FocusMob, so the next wander step switches to interacting. The
 * box itself is stored on the PlayerMobile, keyed by VendorID.
 */
using System;
using Server;
using Server.ME;
using Server.ME.Gumps;
using Server.ME.Items.Misc;
using Server.ME.Mobiles;
using Server.Mobiles;
using Server.Network;

namespace Server.ME.KI
{
	internal class LagerarbeiterKI : BasisKI
	{
		public LagerarbeiterKI(BaseNPC npc) : base(npc)
		{
			m_KIType = KIType.Lagerarbeiter;

			// Each NPC gets its own offensive and speed values from a random offset on bases of 50
			// and 70; parry avoidance stays at zero.
			Mobile.FightingHandler.AvoidParryReg = 0;
			Mobile.FightingHandler.OffensiveReg = (byte)(50+Utility.Random(-30, 30) );
			Mobile.FightingHandler.SpeedReg = (byte)(70+Utility.Random(-20, 20));
		}


		/// <summary>
		/// Returns true in every branch; an opponent takes priority over a waiting customer.
		/// </summary>
		public override bool DoActionWander()
		{
			Mobile.DebugSay("I'm fine");

			if( Mobile.FightingHandler.Opponent != null )
			{
				Mobile.DebugSay("{0} is attacking me", Mobile.FightingHandler.Opponent.Name);
				Mobile.Say( Utility.RandomList(1005305, 501603) ); // Guards! | Someone help me!
				Action = ActionType.Flee;
			}
			else if( Mobile.FocusMob != null )
			{
				Mobile.DebugSay("{0} has talked to me", Mobile.FocusMob.Name);
				Action = ActionType.Interact;
			}
			else
			{
				Mobile.Warmode = false;
				base.DoActionWander();
			}

			return true;
		}

		public override bool DoActionInteract()
		{
			Mobile m = Mobile.FocusMob;

			if( Mobile.FightingHandler.Opponent != null )
			{
				Mobile.DebugSay("{0} is attacking me", Mobile.FightingHandler.Opponent.Name);
				Mobile.Say( Utility.RandomList(1005305, 501603) ); // Guards! | Someone help me!

				Action = ActionType.Flee;
			}
			else if( m == null || m.Deleted || m.Map != Mobile.Map )
			{
				Mobile.DebugSay("My customer have disapeared");

				// Clearing FocusMob stops DoActionWander from switching straight back into
				// interaction.
				Mobile.FocusMob = null;
				Action = ActionType.Wander;
			}
			else if( m.InRange( Mobile, Mobile.ViewRange) )
			{
				Mobile.DebugSay("I am with {0}", m.Name);
				// The NPC keeps turning to face the customer on each step while they stay within
				// view range.
				Mobile.Direction = Mobile.GetDirectionTo(m);

			}
			else
			{
				Mobile.DebugSay("{0} is gone", m.Name);

				Mobile.FocusMob = null;
				Action = ActionType.Wander;
			}

			return true;
		}

		public override bool HandlesOnSpeech( Mobile from )
		{
			// Speech within 4 tiles is claimed here even if the base would not take it.
			if( from.InRange( Mobile, 4 ) )
				return true;

			return base.HandlesOnSpeech(from);
		}

		public override void OnSpeech( SpeechEventArgs e )
		{
			// The base runs first; if it sets Handled, none of the vendor keywords below are acted
			// on.
			base.OnSpeech(e);

			Mobile m = e.Mobile;
			string speech = e.Speech.ToLower();

			if( Mobile is BaseVendor && m.InRange( Mobile.Location, 4, 10 ) && !e.Handled )
			{
				if( speech.IndexOf("lager") >= 0 || speech.IndexOf("truhe") >= 0 )
				{
					// For body 590 or 591 both parts use the blunt wording; otherwise the greeting
					// is polite and addresses the speaker as lady or gentleman by Female.
					Mobile.Say( "{0}, {1}",
								Mobile.Body == (Body)590 || Mobile.Body == (Body)591 ? "Hier du Made" : "Bitte schön",
								Mobile.Body == (Body)590 || Mobile.Body == (Body)591 ? "deine Sachen..." : (m.Female ? "die Dame" : "der Herr") );

					OpenBoxFor(m);
				}
				else
				if( e.HasKeyword( 0x14D ) ) // VENDOR SELL
				{
					e.Handled = true;
					((BaseVendor)Mobile).VendorSell( m );
					Mobile.FocusMob = m;
				}
				else if( e.HasKeyword( 0x3C ) ) // VENDOR BUY
				{
					e.Handled = true;
					((BaseVendor)Mobile).VendorBuy( m );
					Mobile.FocusMob = m;
				}
				else if( Mobile.WasNamed( e.Speech ) )
				{
					e.Handled = true;

					// Being named alone only sets the focus; one of two further keywords also
					// opens selling or buying.
					if( e.HasKeyword( 0x177 ) )
						((BaseVendor)Mobile).VendorSell( m );
					else if( e.HasKeyword( 0x171 ) )
						((BaseVendor)Mobile).VendorBuy( m );

					Mobile.FocusMob = m;
				}
				else
				if( speech.IndexOf("verkaufen") >= 0 )
				{
					((BaseVendor)Mobile).VendorSell( m );
					// This test must stay before the "kaufen" one, since "verkaufen" contains
					// "kaufen" and every sell request would otherwise open buying.
					Mobile.FocusMob = m;
				}
				else
				if( speech.IndexOf("kaufen") >= 0 )
				{
					((BaseVendor)Mobile).VendorBuy( m );
					Mobile.FocusMob = m;
				}
			}
		}

		public void OpenBoxFor( Mobile from )
		{
			PlayerMobile player = from as PlayerMobile;
			MEVendor vendor = Mobile as MEVendor;

			if( player != null && vendor != null )
			{
				LagerarbeiterKiste box = player.GetLagerarbeiterKiste(vendor.VendorID);

				// A missing box, or one whose Owner is no longer this player, is replaced by a new
				// one for this VendorID.
				if( box == null || box.Owner != player )
				{
					box = player.AddLagerarbeiterKiste(vendor.VendorID);
				}

				// The box is recorded as opened on the player, then moved to the player's own
				// location and opened there.
				player.OpenedLagerarbeiterKiste = box;
				box.MoveToWorld(player.Location, player.Map );
				box.Open(player);
			}
		}
	}
}
