/*
 * A context-menu entry bound to a target mobile; clicking calls a delegate with the clicking
 * player and that target.
 */
using Server.ContextMenus;
using Server.Mobiles;

namespace Server.ME.ContextMenus
{
	public class MobileCallbackContextMenuEntry : ContextMenuEntry
	{
		private Mobile m_Target;
		private MobileCallbackContextMenuEntryCallback m_Callback;

		public MobileCallbackContextMenuEntry( Mobile target, MobileCallbackContextMenuEntryCallback callback, int range, string text ) : base( text, range )
		{
			m_Target = target;
			m_Callback = callback;
		}

		public override void OnClick()
		{
			// The target is the mobile captured at construction, passed along even if it has since
			// moved or changed.
			m_Callback.Invoke( Owner.From, m_Target );
		}
	}
}
