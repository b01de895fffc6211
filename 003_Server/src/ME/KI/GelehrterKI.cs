/*
 * Makes an NPC copy instructions. The dictation and copy keywords only get spoken replies. An
 * Instruction dropped on the NPC opens a yes/no box that carries the item as its user data. On yes
 * the price is taken, and after a three-second timer a new Instruction with the same InstructionID
 * goes into the customer's backpack.
 */
using System;
using Server.ME.Gumps;
using Server.ME.Items.Manufacture;
using Server.ME.Mobiles;
using Server.Network;

namespace Server.ME.KI
{
	public class GelehrterKI : BasisKI
	{
		public GelehrterKI( BaseNPC mobile ) : base( mobile )
		{
			m_KIType = KIType.Gelehrter;
		}

		public override void OnSpeech( SpeechEventArgs e )
		{
			string speech = e.Speech.ToLower();

			if( speech.IndexOf("ansagen") >= 0 || speech.IndexOf("diktieren") >= 0 )
			{
				Mobile.Say("");
				Mobile.Say("Beginnt einfach zu diktieren sobald ihr so weit seid, ich habe meine Feder bereits bei der Hand");
			}
			else
			if (speech.IndexOf("abschreiben") >= 0 || speech.IndexOf("kopieren") >= 0)
			{
				Mobile.Say("Bitte reicht mir die zu kopierende Anleitung");
			}
			else
			{
				base.OnSpeech(e);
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
			if( dropped is Instruction )
			{
				RequestCopyOK(((Instruction)dropped), from);
			}
			else
			{
				Mobile.Say("Ich kann für Euch nur Anleitungen kopieren");
			}

			// Returns false in both cases, so the drop is never reported as accepted; the dropped
			// item is only passed on as the source for the copy.
			return false;
		}

		public void RequestCopyOK( Instruction instruction, Mobile from )
		{
			from.SendGump( new MessageBoxGumpYesNo(string.Format("Wollt ihr diese Anleitung wirklich für {0} Kupferstücke kopieren?", 0),
								 "Anleitung kopieren",
								 new MessageGumpCallback(Request_YesCB),
								 new MessageGumpCallback(Request_NoCB),
								 instruction) );
		}

		private void Request_YesCB( NetState sender, object userData )
		{
			if( sender.Mobile.TryConsumeMoney(0) )
			{
				// The array order, customer first and instruction second, must match how
				// GiveCopiedInstructionTo unpacks it.
				Timer.DelayCall( TimeSpan.FromSeconds(3), new TimerStateCallback(GiveCopiedInstructionTo), new object[] { sender.Mobile, userData } );
				Mobile.Emote("*Beginnt murmelnd etwas auf ein Pergament zu schreiben*");
			}
			else
				Mobile.Say("Ihr habt leider nicht genug Geld bei euch");
		}

		private void Request_NoCB( NetState sender, object userData )
		{
		}

		private void GiveCopiedInstructionTo( object data )
		{
			object[] state = (object[])data;
			Mobile from = (Mobile)state[0];
			Instruction source = (Instruction)state[1];

			// Only the InstructionID is carried over from the source item.
			Instruction instruction = new Instruction(source.InstructionID);

			Mobile.Emote("*Reicht ihm die Anleitung*");
			from.AddToBackpack(instruction);
		}
	}
}
