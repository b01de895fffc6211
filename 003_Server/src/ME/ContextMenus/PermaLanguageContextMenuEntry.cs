/*
 * Builds a "Sprache ändern" submenu listing only the languages a given player understands;
 * clicking one makes it that player's permanent speaking language. The six possible sub-entries
 * are static and shared across all menus. Each constructor call selects from them by asking
 * LanguageUtility about the player. A sub-entry knows only its language and reads the player from
 * Owner when clicked.
 */
using System;
using System.Collections;
using Server.ContextMenus;
using Server.Mobiles;
using Server.ME.Misc;

namespace Server.ME.ContextMenus
{
	public class PermaLanguageContextMenuEntry : ContextMenuEntry
	{
		/// <summary>
		/// These sub-entries are created once and reused in every player's menu, so they must not
		/// hold per-player state.
		/// </summary>
		private static PermaLanguageContextMenuSubEntry m_CommonLanguageEntry = new PermaLanguageContextMenuSubEntry( "Gemeinsprache", Languages.CommonLanguage );
		private static PermaLanguageContextMenuSubEntry m_DarkLanguageEntry = new PermaLanguageContextMenuSubEntry( "Dunkle Sprache", Languages.Dark );
		private static PermaLanguageContextMenuSubEntry m_KhuzdulEntry = new PermaLanguageContextMenuSubEntry( "Khuzdul", Languages.Khuzdul );
		private static PermaLanguageContextMenuSubEntry m_QuenyaEntry = new PermaLanguageContextMenuSubEntry( "Quenya", Languages.Quenya );
		private static PermaLanguageContextMenuSubEntry m_RohirrimEntry = new PermaLanguageContextMenuSubEntry( "Rohirrim", Languages.Rohirrim );
		private static PermaLanguageContextMenuSubEntry m_SindarinEntry = new PermaLanguageContextMenuSubEntry( "Sindarin", Languages.Sindarin );

		/// <summary>
		/// The constructor runs once per player, so the list reflects what that player understands
		/// at the moment the menu is built.
		/// </summary>
		public PermaLanguageContextMenuEntry( PlayerMobile mob ) : base( "Sprache ändern", -1 )
		{
			// Matches are gathered first because the final array size is not known until all six
			// checks have run.
			ArrayList entries = new ArrayList();
			// Checks run in a fixed order, which is also the menu order. For example, a player
			// understanding only the common language and Sindarin gets exactly two sub-entries,
			// "Gemeinsprache" then "Sindarin".
			if( LanguageUtility.UnderstandsLanguage( Languages.CommonLanguage, mob ) )
			{
				entries.Add( m_CommonLanguageEntry );
			}
			if( LanguageUtility.UnderstandsLanguage( Languages.Dark, mob ) )
			{
				entries.Add( m_DarkLanguageEntry );
			}
			if( LanguageUtility.UnderstandsLanguage( Languages.Khuzdul, mob ) )
			{
				entries.Add( m_KhuzdulEntry );
			}
			if( LanguageUtility.UnderstandsLanguage( Languages.Quenya, mob ) )
			{
				entries.Add( m_QuenyaEntry );
			}
			if( LanguageUtility.UnderstandsLanguage( Languages.Rohirrim, mob ) )
			{
				entries.Add( m_RohirrimEntry );
			}
			if( LanguageUtility.UnderstandsLanguage( Languages.Sindarin, mob ) )
			{
				entries.Add( m_SindarinEntry );
			}
			// When the player understands none of the six languages, this is a zero-length array
			// and the submenu has no items.
			SubEntries = new ContextMenuEntry[ entries.Count ];
			entries.CopyTo( SubEntries );
		}

		private class PermaLanguageContextMenuSubEntry : ContextMenuEntry
		{
			private Languages m_Language;
			
			public PermaLanguageContextMenuSubEntry( string str, Languages lang ) : base( str, -1 )
			{
				m_Language = lang;
			}

			public override void OnClick()
			{
				// The actual switch, including any checks on the chosen language, is left to
				// LanguageCommands.SwitchPermaLanguage.
				Commands.LanguageCommands.SwitchPermaLanguage( Owner.From, m_Language );
			}
		}
	}
}
