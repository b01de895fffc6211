/*
 * Adds a "Merken" entry that lets a player store a chosen name for another player. Clicking asks
 * for the name in a text prompt. The prompt answer is then passed, with the clicker and the
 * remembered target, to IntroducingTarget.TryMemorizeName.
 */
using Server.Mobiles;
using Server.ContextMenus;
using Server.ME.Targeting;
using Server.Prompts;

namespace Server.ME.ContextMenus
{
	public class MerkenContextMenuEntry : ContextMenuEntry
	{
		private PlayerMobile m_Target;
		
		public MerkenContextMenuEntry( PlayerMobile targ ) : base( "Merken", -1 )
		{
			m_Target = targ;
		}

		public override void OnClick()
		{
			Owner.From.SendMessage( "Unter welchem Namen wollt ihr euch den Fremden merken?" );
			// Setting Prompt makes the player's next text reply go to InternalPrompt instead of
			// normal speech.
			Owner.From.Prompt = new InternalPrompt( this );
		}

		private class InternalPrompt : Prompt
		{
			private MerkenContextMenuEntry m_Entry;

			public InternalPrompt( MerkenContextMenuEntry entry )
			{
				m_Entry = entry;
			}

			public override void OnCancel( Mobile from )
			{
				from.SendMessage( "Ihr habt die Aktion abgebrochen" );
			}

			public override void OnResponse( Mobile from, string text )
			{
				// A null or empty reply is treated like a cancel, so no empty name is ever stored.
				if ( text == null || text.Length <= 0 )
				{
					from.SendMessage( "Ihr habt die Aktion abgebrochen" );
				}
				else
				{
					// The memorizing player is taken from the entry's Owner and the target from
					// the entry itself, so the prompt needs the entry reference it was given.
					IntroducingTarget.TryMemorizeName( m_Entry.Owner.From, m_Entry.m_Target, text );
				}
			}
		}
	}
}
