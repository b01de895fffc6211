/*
 * A context-menu entry that hands the clicking mobile to a caller-supplied delegate, so menus can
 * run arbitrary code without a new subclass.
 */
using Server.ContextMenus;
using Server.Mobiles;

namespace Server.ME.ContextMenus
{
	public class CallbackContextMenuEntry : ContextMenuEntry
	{
		private CallbackContextMenuEntryCallback m_Callback;

		public CallbackContextMenuEntry( CallbackContextMenuEntryCallback callback, string text, int range ) : base( text, range )
		{
			m_Callback = callback;
		}

		public override void OnClick()
		{
			// The delegate receives only the player who clicked; any other context must be
			// captured by the delegate itself.
			m_Callback.Invoke( Owner.From );
		}
	}
}
