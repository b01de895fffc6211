/*
 * Shows an instruction with a learn button and a copy button, each added only if its condition
 * holds when the gump is built. OnResponse tests the same condition again before acting, because
 * the reader's state may change while the gump is open. Nothing happens once the instruction is
 * deleted.
 */
using System;
using Server;
using Server.Gumps;
using Server.Mobiles;
using Server.Network;
using Server.ME.Items.Manufacture;

namespace Server.ME.Gumps
{
	/// <summary>
	/// Reads an instruction: its name and text, "Lernen" while the reader can learn it and
	/// "Kopieren" while the reader carries the copy material (manufacture id 65015).
	/// </summary>
	public class InstructionGump : Gump
	{
		private enum Buttons { Schliessen = 0, Lernen = 1, Kopieren = 2 }

		private Instruction m_Instruction;

		public InstructionGump( PlayerMobile mob, Instruction instruction ) : base( 100, 100 )
		{
			m_Instruction = instruction;

			Closable = true;
			Disposable = true;
			Dragable = true;
			Resizable = false;
			AddPage( 0 );
			AddBackground( 0, 0, 340, 300, 9300 );
			AddLabel( 20, 15, 0, String.Format( "Anleitung: {0}", instruction.Name ) );
			AddHtml( 20, 40, 300, 200, instruction.Text, false, true );

			// The same call with the same arguments guards the learn action in OnResponse, so the
			// button and the check agree.
			if ( instruction.CanBeLearnedBy( mob, true ) )
			{
				AddButton( 20, 260, 4005, 4007, (int)Buttons.Lernen, GumpButtonType.Reply, 0 );
				AddLabel( 55, 262, 0, "Lernen" );
			}

			// Copying needs an item with manufacture id 65015 found by this backpack lookup, and
			// OnResponse repeats the same lookup.
			if ( mob.Backpack != null && mob.Backpack.FindItemByManufactureID( 65015 ) != null )
			{
				AddButton( 180, 260, 4005, 4007, (int)Buttons.Kopieren, GumpButtonType.Reply, 0 );
				AddLabel( 215, 262, 0, "Kopieren" );
			}
		}

		public override void OnResponse( NetState sender, RelayInfo info )
		{
			PlayerMobile mob = sender.Mobile;

			if ( m_Instruction.Deleted || mob == null )
				return;

			// Closing the gump gives button 0, which matches no case and does nothing.
			switch ( info.ButtonID )
			{
				case (int)Buttons.Lernen:
				{
					if ( m_Instruction.CanBeLearnedBy( mob, true ) )
						m_Instruction.TryLearn( mob );
					else
						mob.SendMessage( "Ihr könnt diese Anleitung nicht lernen" );

					break;
				}
				case (int)Buttons.Kopieren:
				{
					if ( mob.Backpack != null && mob.Backpack.FindItemByManufactureID( 65015 ) != null )
						m_Instruction.TryCopy( mob );
					else
						mob.SendMessage( "Ihr habt nichts, worauf ihr die Anleitung kopieren könntet" );

					break;
				}
			}
		}
	}
}
