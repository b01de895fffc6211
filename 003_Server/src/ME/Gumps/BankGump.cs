/*
 * A banker's dialog for withdrawing and depositing coins against a player's per-region bank
 * balance, which is held as a single copper count where one silver is 100 copper and one gold is
 * 1000. The constructor shows that balance split into gold, silver and copper and adds three
 * amount fields and three buttons. OnResponse parses the fields, then either pays out new coin
 * stacks and lowers the balance, or takes coins from the backpack and credits the balance. Any
 * parse or overflow error ends in the banker's generic complaint.
 */
using System;
using Server;
using Server.Items;
using Server.Gumps;
using Server.Network;
using Server.Mobiles;
using Server.ME.Items;

namespace Server.ME.Gumps
{
	public class BankGump : Gump
	{
		/// <summary>
		/// Buttons 1 to 3 are the reply IDs of withdraw, deposit and cancel, and the next three
		/// values are the text entry IDs.
		/// </summary>
		public enum Buttons
		{
			Button2 = 1,
			Button3,
			Button4,
			TextEntry1,
			TextEntry2,
			TextEntry3
		}

		

		private const int LabelColor32 = 0xFFFFFF;
		/// <summary>
		/// Balance in copper passed in for display; the withdraw path overwrites it with a fresh
		/// read before checking.
		/// </summary>
		private int Max_Kupfer;
		private Region BankRegion;
		private Mobile Banker;

		public override void OnResponse( NetState state, RelayInfo info )
		{
			Mobile from = state.Mobile;
			try 
			{
				int Kupfer	= 0;	
				int Silber	= 0;	
				int Gold	= 0;	

				// Fields are read by array position rather than entry ID: index 0 is taken as
				// gold, 1 as silver, 2 as copper, and an empty field counts as zero.
				if ( info.TextEntries[0].Text.Length > 0 )
					Gold = Convert.ToInt32( info.TextEntries[0].Text );

				if ( info.TextEntries[1].Text.Length > 0 )
					Silber = Convert.ToInt32( info.TextEntries[1].Text );
				
				if ( info.TextEntries[2].Text.Length > 0 )
					Kupfer = Convert.ToInt32( info.TextEntries[2].Text );

				// The total in copper, e.g. 2 gold, 5 silver, 30 copper gives 30 + 500 + 2000 =
				// 2530. The checked block throws on overflow, and Convert.ToInt32 throws on
				// non-numeric text, so both land in the catch below.
				int GuthabenNeu = checked( Kupfer + ( 100 * Silber ) + ( 1000 * Gold ) );


				switch ( (Buttons) info.ButtonID )
				{
					case Buttons.Button2:	// --> Auszahlen
					{
                        if ( !(from is PlayerMobile) )
                            return;
						// the balance as it is now, not as the gump showed it
						Max_Kupfer = ((PlayerMobile)from).GetBankKupfer(BankRegion);
						// Negative amounts are rejected here, before the sum is compared, so a
						// negative field cannot offset a larger one.
						if ( Kupfer < 0 || Silber < 0 || Gold < 0 )
						{
							Banker.SayTo( from, "Für sowas hab ich einfach keine Zeit!");
							return;
						}
						if ( GuthabenNeu > Max_Kupfer )
						{
							Banker.SayTo( from, "Das ist mehr als sie bei mir besitzen!");
							return;
						}
						// The player must stand within 3 tiles of the banker.
						if (Banker.InRange(from.Location, 3))
						{
							if (GuthabenNeu > 0)
							{
								if ( from.Female )
								{
									Banker.Emote("*Reicht ihr einen klimpernden Beutel*");	
									Banker.Say("Wünsche noch einen angenehmen Tag, die Dame!");
								}
								else
								{
									Banker.Emote("*Reicht ihm einen klimpernden Beutel*");
									Banker.Say("Wünsche noch einen angenehmen Tag, der Herr!");
								}
								// Each coin type becomes its own new stack with Amount set to the
								// requested count; zero counts add nothing.
								from.PlaySound(740);
								
								if ( Kupfer > 0 )
								{
									MEKupfer mekupfer = new MEKupfer();
									mekupfer.Amount = Kupfer;
									from.AddToBackpack(mekupfer);
								}

								if ( Silber > 0 )
								{
									MESilber mesilber = new MESilber();
									mesilber.Amount = Silber;
									from.AddToBackpack(mesilber);
								}
								
								if ( Gold > 0 )
								{
									MEGold megold = new MEGold();
									megold.Amount = Gold;
									from.AddToBackpack(megold);
								}
								
								PlayerMobile pm = from as PlayerMobile;
								// Balance is lowered only after the coins are handed out, e.g.
								// 5000 minus 2530 leaves 2470.
								pm.SetBankKupfer(BankRegion, Max_Kupfer - GuthabenNeu);
							}
							else
							{
								Banker.SayTo( from, "Für sowas hab ich einfach keine Zeit!");
							}
						}
						else
						{
							Banker.Say( "Sie müssen schon herkommen. Ich hab besseres zu tun als immer hin und her zu rennen!");
						}
					}
					break;
					case Buttons.Button3:	// --> Einzahlen
						{
                            if ( !(from is PlayerMobile) )
                                return;
							bool hasKupfer 	= true;
							bool hasSilber	= true;
							bool hasGold 	= true;

							string text;
							
							// Only the one stack of each type that the search returns is checked
							// and reduced, so coins split over several stacks can fail the amount
							// check.
							Item K = from.Backpack.FindItemByType( typeof( MEKupfer ) );
							Item S = from.Backpack.FindItemByType( typeof( MESilber ) );
							Item G = from.Backpack.FindItemByType( typeof( MEGold ) );

							if ( K == null )
								hasKupfer = false;

							if ( S == null )
								hasSilber = false;

							if ( G == null )
								hasGold = false;

							// A missing stack is looked at only when an amount was asked for, and
							// the short-circuit in the inner test keeps a null stack's Amount from
							// being read.
							if ( (hasKupfer == true) || (!hasKupfer && Kupfer > 0) )
							{
								if ( (!hasKupfer && Kupfer > 0) || Kupfer > K.Amount )
								{
									Banker.SayTo( from, "Es tut mir Leid, aber sie haben nicht soviel geld wie sie mir geben wollten.");
									return;
								}
							}

							if ( (hasSilber == true) || (!hasSilber && Silber > 0) )
							{
								if ( (!hasSilber && Silber > 0) || Silber > S.Amount )
								{
									Banker.SayTo( from, "Es tut mir Leid, aber sie haben nicht soviel geld wie sie mir geben wollten.");
									return;
								}
							}
							
							if ( (hasGold == true) || (!hasGold && Gold > 0) )
							{
								if ( (!hasGold && Gold > 0) || Gold > G.Amount )
								{
									Banker.SayTo( from, "Es tut mir Leid, aber sie haben nicht soviel geld wie sie mir geben wollten.");
									return;
								}
							}

							// A request of zero for all three types is refused before anything is
							// taken.
							if ( (Kupfer == 0) && (Silber == 0) && (Gold == 0) )
							{
								Banker.SayTo( from, "Für sowas hab ich einfach keine Zeit!");
								return;
							}
							
							
							PlayerMobile pm = from as PlayerMobile;

							text = "Es wurde eingezahlt: ";

							if ( hasKupfer && Kupfer > 0)
							{	
								// An emptied stack is deleted so no zero-amount item stays in the
								// backpack.
								K.Amount -= Kupfer;
								if ( K.Amount == 0 )
									K.Delete();

								// Deposits credit the banker's current region, each coin converted
								// to copper at the same 1/100/1000 rates.
								pm.AddBankKupfer(Banker.Region, Kupfer);
								

								text = text + Kupfer.ToString() + " Kupfermünzen, ";
							}


							if ( hasSilber && Silber > 0 )
							{
								S.Amount -= Silber;
								if ( S.Amount == 0 )
									S.Delete();

								pm.AddBankKupfer(Banker.Region, Silber * 100);
								
								text = text + Silber.ToString() + " Silbermünzen, ";
							}

							if ( hasGold && Gold > 0 )
							{
								G.Amount -= Gold;
								if ( G.Amount == 0 )
									G.Delete();

								pm.AddBankKupfer(Banker.Region, Gold * 1000);
								
								text = text + Gold.ToString() + " Goldmünzen, ";
							}

							// Every appended part ends in ", ", so the last two characters are
							// swapped for a period, e.g. "Es wurde eingezahlt: 5 Kupfermünzen, 2
							// Goldmünzen."
							string result = text.Remove(text.Length - 2, 2);
							result += ".";
							pm.SendMessage( result );

							Banker.Emote("*Nimmt die Münzen entgegen, zählt sie sorgfältig durch und schreibt etwas in ein Buch*");
							Banker.Say("Nirgendswo ist Ihr Gold sicherer aufgehoben als bei mir!");
							from.PlaySound(740);
						
						}
					break;
					case Buttons.Button4:	// --> Abbruch
						Banker.Say( "Dann vielleicht ein nächstes mal... Auf Bald.");

						break;
				}

			}
			catch
			{
				// Any exception from parsing, overflow or the steps above ends here, and the
				// balance is left unchanged when it comes before the balance update.
				Banker.SayTo( from, "Bitte sprechen Sie deutlicher. Meine Ohren sind nicht mehr die Besten!");
			}
		}

		/// <summary>
		/// Stores the banker, balance and region for OnResponse, then lays out the balance display,
		/// the three entry fields and the buttons.
		/// </summary>
		public BankGump(Region region, int MaxKupfer, Mobile banker) : base(100, 100)
		{
			this.Banker = banker;
			this.Max_Kupfer = MaxKupfer;
			this.BankRegion = region;

			this.Closable=true;
			this.Disposable=false;
			this.Dragable=true;
			this.Resizable=true;
			this.AddPage(0);
			this.AddBackground(30, 29, 400, 300, 3500);
			this.AddLabel(140, 112, 903, "Wieviel wollt Ihr abheben/einzahlen?");
			this.AddLabel(190, 43, 903, "Euer Guthaben: ");
			this.AddBackground(150, 140, 128, 42, 3500);
			this.AddTextEntry(175, 150, 86, 20, 1401, (int)Buttons.TextEntry3, "", true, false, (ushort)0);
			this.AddBackground(150, 175, 128, 42, 3500);
			this.AddTextEntry(175, 185, 86, 20, 1401, (int)Buttons.TextEntry2, "", true, false, (ushort)0);
			this.AddBackground(150, 210, 128, 42, 3500);
			this.AddTextEntry(175, 220, 86, 20, 1401, (int)Buttons.TextEntry1, "", true, false, (ushort)0);
			this.AddLabel(280, 150, 247, "Gold");
			this.AddLabel(280, 185, 1401, "Silber");
			this.AddLabel(280, 220, 1532, "Kupfer");

			// Balance split into whole coins, e.g. 12345 copper shows 12 gold; singular or plural
			// labels follow each count.
			this.AddLabel(70, 70, 247, String.Format("{0:D}", Max_Kupfer / 1000 ));
			if (Max_Kupfer / 1000 == 1)
				this.AddLabel(90, 70, 247, "Goldstück" );
			else
				this.AddLabel(90, 70, 247, "Goldstücke" );

			// Silver is what remains after whole gold, divided by 100: 12345 - 12000 = 345, giving
			// 3.
			this.AddLabel(180, 70, 1401, String.Format( "{0:D}", ((Max_Kupfer - (Max_Kupfer / 1000 * 1000)) / 100) ));

			if ( ((Max_Kupfer - (Max_Kupfer / 1000 * 1000)) / 100) == 1 )
				this.AddLabel(200, 70, 1401, "Silberstück" );
			else
				this.AddLabel(200, 70, 1401, "Silberstücke" );
			
			// Copper is the remainder below 100: 12345 - 12300 = 45.
			this.AddLabel(300, 70, 1532, String.Format( "{0:D}", ( Max_Kupfer - ( Max_Kupfer / 100 * 100 ))));
			if (( Max_Kupfer - ( Max_Kupfer / 100 * 100 )) == 1)
				this.AddLabel(320, 70, 1532, "Kupferstück");
			else
				this.AddLabel(320, 70, 1532, "Kupferstücke");
			
			this.AddTextButton(130, 275, 23, 60, (int)Buttons.Button2, "Abheben", 903, 903, 154, 0, 9350, 9350, 9300, 0, 154, 63, GumpButtonType.Reply, (int)Buttons.Button4 );
			this.AddTextButton(240, 275, 23, 75, (int)Buttons.Button3, "Einzahlen", 903, 903, 154, 0, 9350, 9350, 9300, 0, 154, 63, GumpButtonType.Reply, (int)Buttons.Button4 );
			this.AddTextButton(345, 285, 23, 60, (int)Buttons.Button4, "Abbruch", 32, 32, 154, 1401, 9350, 9350, 9300, 0, 154, 32, GumpButtonType.Reply, (int)Buttons.Button4 );
		}
	}
}
