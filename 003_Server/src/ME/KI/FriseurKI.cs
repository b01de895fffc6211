/*
 * Adds a barber to a vendor NPC. Speech containing "haare" or "bart" gets a spoken price and a
 * yes/no box, and a yes opens a hair or beard selection gump bound to this KI. Each gump subclass
 * runs the base response first and then passes its changed flag to Bezahlen, which takes the 10
 * copper only when something actually changed. Other speech goes to the vendor behaviour.
 */
using System;
using static Server.ME.Commands.HairChangeCommand;
using Server.ME.Gumps;
using Server.ME.Mobiles;
using Server.Network;

namespace Server.ME.KI
{
	class FriseurKI : VendorKI
	{
		public FriseurKI( BaseNPC npc ) : base( npc )
		{
			m_KIType = KIType.Friseur;
		}

		public override void OnSpeech( SpeechEventArgs e )
		{
			// Hair is checked before beard, so a sentence containing both words only offers the
			// haircut.
			string speech = e.Speech.ToLower();

			if( speech.IndexOf("haare") >= 0 )
			{
				if( e.Mobile != null )
				{
					Mobile.SayTo(e.Mobile, "Ah, ein neuer Haarschnitt! Selbstverständlich. Bedenkt, das wird euch 10 Kupfer kosten.");
					e.Mobile.SendGump(new MessageBoxGumpYesNo("Wollt ihr eure Haare tatsächlich für 10 Kupfer ändern?", "Friseur", new MessageGumpCallback(Haar_Request_YesCB), new MessageGumpCallback(Request_NoCB), null) );
				}
			}
			else
			if( speech.IndexOf("bart") >= 0 )
			{
				if( e.Mobile != null )
				{
					Mobile.SayTo(e.Mobile, "Natürlich, ich werde mich sogleich um euren Bart kümmern. Bedenkt, das wird euch 10 Kupfer kosten.");
					e.Mobile.SendGump(new MessageBoxGumpYesNo("Wollt ihr euren Bart tatsächlich für 10 Kupfer ändern?", "Friseur", new MessageGumpCallback(Bart_Request_YesCB), new MessageGumpCallback(Request_NoCB), null) );
				}
			}
			else
			{
				base.OnSpeech( e );
			}
		}

		private void Haar_Request_YesCB( NetState sender, object userData )
		{
			// Passing this KI lets the gump charge the fee through Bezahlen once the choice is
			// made.
			sender.Mobile.SendGump( new FriseurHaarGump( this, sender.Mobile ) );
		}

		private void Bart_Request_YesCB( NetState sender, object userData )
		{
			sender.Mobile.SendGump( new FriseurBartGump( this, sender.Mobile ) );
		}

		/// <summary>
		/// The selection gumps report a change only once they are answered, so the 10 copper are
		/// taken then. If payment fails, the customer only hears a refusal.
		/// </summary>
		private void Bezahlen( Server.Mobiles.PlayerMobile from, bool changed, string emote )
		{
			// An unchanged choice costs nothing and gets no reply.
			if( changed )
			{
				if( from.TryConsumeMoney(10) )
					Mobile.Emote( emote );
				else
					Mobile.Say("Ihr habt leider nicht genug Geld bei euch.");
			}
		}

		private class FriseurHaarGump : HairChangeGump
		{
			private FriseurKI m_KI;

			public FriseurHaarGump( FriseurKI ki, Mobile m ) : base( m, m )
			{
				m_KI = ki;
			}

			public override void OnResponse( NetState state, Server.Gumps.RelayInfo info )
			{
				// The base response must run first because it sets HairChanged, which is read
				// right after.
				base.OnResponse( state, info );
				m_KI.Bezahlen( state.Mobile, HairChanged, "*macht sich fachmännisch an Euren Haaren zu schaffen*" );
			}
		}

		private class FriseurBartGump : BartChangeGump
		{
			private FriseurKI m_KI;

			public FriseurBartGump( FriseurKI ki, Mobile m ) : base( m, m )
			{
				m_KI = ki;
			}

			public override void OnResponse( NetState state, Server.Gumps.RelayInfo info )
			{
				// Same order as the hair gump: BartChanged is only known after the base response
				// has run.
				base.OnResponse( state, info );
				m_KI.Bezahlen( state.Mobile, BartChanged, "*macht sich fachmännisch an Eurem Bart zu schaffen*" );
			}
		}

		/// <summary>
		/// Declining closes the box with no reply and no charge.
		/// </summary>
		private void Request_NoCB( NetState sender, object userData )
		{
		}
	}
}
