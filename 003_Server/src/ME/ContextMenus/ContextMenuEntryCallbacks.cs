/*
 * These are the callback shapes for context menu entries: the acting player alone, an item, or a
 * target mobile.
 */
using Server.Mobiles;

namespace Server.ME.ContextMenus
{
	public delegate void CallbackContextMenuEntryCallback( PlayerMobile from );
	public delegate void ItemContextMenuEntryCallback( Mobile from, Item item );
	public delegate void MobileCallbackContextMenuEntryCallback( Mobile from, Mobile target );
}
