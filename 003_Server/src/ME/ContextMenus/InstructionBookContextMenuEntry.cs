/*
 * Adds a "Gedächtnisbuch" menu entry that opens the first InstructionBook found in the clicking
 * player's backpack. A single shared instance exists alongside a public constructor.
 */
using Server.ContextMenus;
using Server.Mobiles;
using Server.ME.Items.Manufacture;

namespace Server.ME.ContextMenus
{
	public class InstructionBookContextMenuEntry : ContextMenuEntry
	{
		private static InstructionBookContextMenuEntry m_Singleton = new InstructionBookContextMenuEntry();

		public static InstructionBookContextMenuEntry Singleton
		{
			get
			{
				return m_Singleton;
			}
		}

		public InstructionBookContextMenuEntry() : base( "Gedächtnisbuch", -1 )
		{
		}
		
		public override void OnClick()
		{
			// FindItemByType returns the first match only, so a player carrying several books
			// always sees the same one. When there is none, the cast gives null and the click
			// silently does nothing.
			InstructionBook book = Owner.From.Backpack.FindItemByType( typeof( InstructionBook ) ) as InstructionBook;
						
			if ( book != null )
				book.ShowBookTo( Owner.From ); 
		}
	}
}
