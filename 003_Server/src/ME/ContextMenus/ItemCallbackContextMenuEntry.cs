/*
 * A context-menu entry bound to one item that calls a delegate with the clicking player and that
 * item, letting item menus share one entry type.
 */
using Server.ContextMenus;
using Server.Mobiles;

namespace Server.ME.ContextMenus
{
	public class ItemCallbackContextMenuEntry : ContextMenuEntry
	{
		private Item m_Item;
		private ItemContextMenuEntryCallback m_Callback;

		public ItemCallbackContextMenuEntry( Item item, ItemContextMenuEntryCallback callback, int range, string text ) : base( text, range )
		{
			m_Item = item;
			m_Callback = callback;
		}

		public override void OnClick()
		{
			// The item is the one stored at construction, not re-read at click time.
			m_Callback.Invoke( Owner.From, m_Item );
		}
	}
}
