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

		/// <summary>
		/// Hair is tested before beard, so a phrase naming both asks about hair.
		/// </summary>
		public override void OnSpeech( SpeechEventArgs e )
		{
			string speech = e.Speech.ToLower();

			if( speech.IndexOf("haare") >= 0 )
			{
				if( e.Mobile != null )
				{
					Mobile.SayTo(e.Mobile, "Ah, ein neuer Haarschnitt! Selbstverständlich. Bedenkt, das wird euch 10 Kupfer kosten.");
					// Both callbacks run on this NPC, and no user data is passed to them.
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
			HairChangeGump gump = new HairChangeGump(sender.Mobile, sender.Mobile);
			sender.Mobile.SendGump( gump );

			// The 10 copper are taken only when the gump reports a change. If payment fails, the
			// customer only hears a refusal.
			if( gump.HairChanged )
			{
				if( sender.Mobile.TryConsumeMoney(10) )
					Mobile.Emote("*macht sich fachmännisch an Euren Haaren zu schaffen*");
				else
					Mobile.Say("Ihr habt leider nicht genug Geld bei euch.");
			}
		}

		private void Bart_Request_YesCB( NetState sender, object userData )
		{
			BartChangeGump gump = new BartChangeGump(sender.Mobile, sender.Mobile);
			sender.Mobile.SendGump( gump );

			if( gump.BartChanged )
			{
				if( sender.Mobile.TryConsumeMoney(10) )
					Mobile.Emote("*macht sich fachmännisch an Eurem Bart zu schaffen*");
				else
					Mobile.Say("Ihr habt leider nicht genug Geld bei euch.");
			}
		}

		/// <summary>
		/// Declining needs no action.
		/// </summary>
		private void Request_NoCB( NetState sender, object userData )
		{
		}
	}
}
