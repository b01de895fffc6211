/*
 * Lets a banker NPC hold a player's money as one copper total per region. When a player within 6
 * tiles speaks, the NPC either reports that total split into gold, silver and copper, or opens the
 * bank gump for its region. Coins handed to the NPC are converted to copper and added to the same
 * regional balance. Anything else goes to the base behaviour.
 */
using System;
using Server.ME.Gumps;
using Server.ME.Items;
using Server.ME.Items.Manufacture;
using Server.ME.Items.Misc;
using Server.ME.Mobiles;
using Server.Mobiles;

namespace Server.ME.KI
{
	public class BankerKI : BasisKI
	{
		public BankerKI( BaseNPC npc ) : base( npc )
		{
			m_KIType = KIType.Banker;
		}

		public override void OnSpeech( SpeechEventArgs e )
		{
			if ( !e.Handled && e.Mobile.InRange( Mobile.Location, 6 ) && e.Mobile is PlayerMobile )
			{
				e.Speech = e.Speech.ToLower();

				// Read once per speech, before the keyword checks, so the spoken report and the
				// gump both use the same regional value.
				int bankKup = ((PlayerMobile)e.Mobile).GetBankKupfer(Mobile.Region);

				if( e.Speech.IndexOf("kontostand") >= 0 || e.Speech.IndexOf("vermögen") >= 0 )
				{
					// One gold is 1000 copper and one silver is 100: a balance of 12345 reads as
					// 12 gold, 3 silver and 45 copper.
					Mobile.SayTo(e.Mobile, "Ich bewahre für euch {0} Goldmünzen, {1} Silbermünzen und {2} Kupfermünzen auf",
											bankKup/1000,
											(bankKup - ((bankKup/1000)*1000))/100,
											bankKup - ((bankKup/100)*100) );
				}
				else
				if( e.Speech.IndexOf("gold") >= 0 || e.Speech.IndexOf("abheben") >= 0 || e.Speech.IndexOf("einzahlen") >= 0 || e.Speech.IndexOf("bank") >= 0 || e.Speech.IndexOf("kupfer") >= 0 || e.Speech.IndexOf("silber") >= 0 )
				{
					// Any bank gump already open is closed first, so the player holds only the new
					// one with the current balance.
					e.Mobile.CloseGump( typeof( BankGump ) );
					e.Mobile.SendGump( new BankGump( Mobile.Region, bankKup, Mobile ) );
				}
				else
				{
					base.OnSpeech( e );
				}
			}
			else
			{
				base.OnSpeech( e );
			}
		}

		public override bool HandlesOnDragDrop
		{
			get
			{
				return true;
			}
		}

		public override bool OnDragDrop(Mobile from, Item dropped)
		{
			if( dropped is MEGold || dropped is MESilber || dropped is MEKupfer )
			{
				// The deposit is counted in copper; the flags only pick which coin kind the
				// confirmation message names.
				int kup;
				bool bKup = false;
				bool bSilber = false;
				bool bGold = false;

				if( dropped is MEGold )
				{
					kup = ((MEGold)dropped).Amount * 1000;
					bGold = true;
				}
				else if( dropped is MESilber )
				{
					kup = ((MESilber)dropped).Amount * 100;
					bSilber = true;
				}
				else
				{
					kup = ((MEKupfer)dropped).Amount;
					bKup = true;
				}

				// Coins dropped by a non-player skip the deposit and fall through to the base
				// handling.
				if( from is PlayerMobile )
				{
					PlayerMobile player = from as PlayerMobile;

					player.AddBankKupfer(Mobile.Region, kup);

					Mobile.Emote("*Nimmt die Münzen entgegen, zählt sie sorgfältig durch und schreibt etwas in ein Buch*");
					Mobile.Say("Nirgendswo ist Ihr Gold sicherer aufgehoben als bei mir!");

					player.PlaySound(0x2E4);
					if( bKup )
						player.SendMessage("Ihr habt {0} Kupfermünzen eingezahlt.", kup);
					if( bSilber )
						player.SendMessage("Ihr habt {0} Silbermünzen eingezahlt.", kup/100);
					if( bGold )
						player.SendMessage("Ihr habt {0} Goldmünzen eingezahlt.", kup/1000);

					return true;
				}
			}

			return base.OnDragDrop(from, dropped);
		}

	}
}
