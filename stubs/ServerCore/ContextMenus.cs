// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
// A context menu holds the entries an item or mobile offers; the console client lists them with /menu.
using System;
using System.Collections;
using Server.Mobiles;

namespace Server.ContextMenus
{
	public class ContextMenu
	{
		private PlayerMobile m_From;
		private object m_Target;
		private ContextMenuEntry[] m_Entries;

		public PlayerMobile From{ get{ return m_From; } }
		public object Target{ get{ return m_Target; } }

		/// <summary>
		/// The entries in the order the client lists them: each entry, then its sub-entries.
		/// </summary>
		public ContextMenuEntry[] Entries{ get{ return m_Entries; } }

		public ContextMenu( PlayerMobile from, object target )
		{
			m_From = from;
			m_Target = target;

			ArrayList list = new ArrayList();

			if ( target is Mobile )
				((Mobile)target).GetContextMenuEntries( from, list );
			else if ( target is Item )
				((Item)target).GetContextMenuEntries( from, list );

			ArrayList all = new ArrayList();
			Flatten( list, all );
			m_Entries = (ContextMenuEntry[])all.ToArray( typeof( ContextMenuEntry ) );
		}

		private void Flatten( IList entries, ArrayList all )
		{
			foreach ( ContextMenuEntry e in entries )
			{
				e.Owner = this;
				all.Add( e );

				if ( e.SubEntries != null )
					Flatten( e.SubEntries, all );
			}
		}
	}

	public class ContextMenuEntry
	{
		private string m_Text;
		private int m_Range;
		private bool m_Enabled = true;
		private ContextMenu m_Owner;
		private ContextMenuEntry[] m_SubEntries;

		public string Text{ get{ return m_Text; } }

		/// <summary>
		/// -1: any distance.
		/// </summary>
		public int Range{ get{ return m_Range; } }
		public bool Enabled{ get{ return m_Enabled; } set{ m_Enabled = value; } }
		public ContextMenu Owner{ get{ return m_Owner; } set{ m_Owner = value; } }
		public ContextMenuEntry[] SubEntries{ get{ return m_SubEntries; } set{ m_SubEntries = value; } }

		public ContextMenuEntry( string text, int range )
		{
			m_Text = text;
			m_Range = range;
		}

		public virtual void OnClick()
		{
		}
	}
}
