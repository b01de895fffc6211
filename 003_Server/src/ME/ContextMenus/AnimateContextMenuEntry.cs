/*
 * Adds an "Animationen" context-menu entry whose sub-entries each make the clicking player play
 * one fixed animation. Two shared instances are built once: one lists 24 on-foot animations and
 * the other lists 3 riding animations, so the caller picks one by whether the player is mounted. A
 * sub-entry stores only the animation id. It reads the player from Owner when clicked, so the same
 * objects can be added to any player's menu.
 */
using Server.ContextMenus;
using Server.Mobiles;
using Server.Misc;

namespace Server.ME.ContextMenus
{
	public class AnimateContextMenuEntry : ContextMenuEntry
	{
		/// <summary>
		/// Built with false, so it holds the 24 on-foot animation sub-entries.
		/// </summary>
		private static AnimateContextMenuEntry m_NoMountEntry = new AnimateContextMenuEntry( false );

		public static AnimateContextMenuEntry NoMountEntry
		{
			get
			{
				return m_NoMountEntry;
			}
		}

		/// <summary>
		/// Built with true, so it holds only the three riding animations.
		/// </summary>
		private static AnimateContextMenuEntry m_MountEntry = new AnimateContextMenuEntry( true );

		public static AnimateContextMenuEntry MountEntry
		{
			get
			{
				return m_MountEntry;
			}
		}

		/// <summary>
		/// The constructor is private, so only the two static instances above exist. The range of
		/// -1 is passed to the base entry unchanged, as every entry in these menus does.
		/// </summary>
		private AnimateContextMenuEntry( bool ismounted ) : base( "Animationen", -1 )
		{
			if( !ismounted )
			{
				// The array size must match the highest index filled below plus one. Adding an
				// animation means growing this count as well, or the extra assignment throws.
				SubEntries = new ContextMenuEntry[ 24 ];
				SubEntries[ 0 ] = new AnimateContextMenuSubEntry( AnimationsEnum.Angriff, "Angriff" );
				SubEntries[ 1 ] = new AnimateContextMenuSubEntry( AnimationsEnum.Angriffshaltung, "Angriffshaltung" );
				SubEntries[ 2 ] = new AnimateContextMenuSubEntry( AnimationsEnum.Angriffshaltung2, "Angriffshaltung2" );
				SubEntries[ 3 ] = new AnimateContextMenuSubEntry( AnimationsEnum.AngriffshaltungGehen, "Angriffshaltung (gehen" );
				SubEntries[ 4 ] = new AnimateContextMenuSubEntry( AnimationsEnum.AngriffNachUnten2H, "Angriff nach unten (2H)" );
				SubEntries[ 5 ] = new AnimateContextMenuSubEntry( AnimationsEnum.AngriffSeitlich2H, "Angriff seitlich (2H)" );
				SubEntries[ 6 ] = new AnimateContextMenuSubEntry( AnimationsEnum.AngriffStoßen2H, "Angriff stoßen (2H)" );
				SubEntries[ 7 ] = new AnimateContextMenuSubEntry( AnimationsEnum.AufDenBodenSchauen, "Auf den Boden schauen" );
				SubEntries[ 8 ] = new AnimateContextMenuSubEntry( AnimationsEnum.BewaffnetGehen, "Bewaffnet gehen" );
				SubEntries[ 9 ] = new AnimateContextMenuSubEntry( AnimationsEnum.BewaffnetRennen, "Bewaffnet rennen" );
				SubEntries[ 10 ] = new AnimateContextMenuSubEntry( AnimationsEnum.Drehen, "Drehen" );
				SubEntries[ 11 ] = new AnimateContextMenuSubEntry( AnimationsEnum.Essen, "Essen" );
				SubEntries[ 12 ] = new AnimateContextMenuSubEntry( AnimationsEnum.GetroffenWerden, "Getroffen werden" );
				SubEntries[ 13 ] = new AnimateContextMenuSubEntry( AnimationsEnum.SterbenBauch, "Umfallen (Bauch)" );
				SubEntries[ 14 ] = new AnimateContextMenuSubEntry( AnimationsEnum.SterbenRücken, "Umfallen (Rücken)" );
				SubEntries[ 15 ] = new AnimateContextMenuSubEntry( AnimationsEnum.Herstellen, "Herstellen" );
				SubEntries[ 16 ] = new AnimateContextMenuSubEntry( AnimationsEnum.Herstellen2, "Herstellen 2" );
				SubEntries[ 17 ] = new AnimateContextMenuSubEntry( AnimationsEnum.Salutieren, "Salutieren" );
				SubEntries[ 18 ] = new AnimateContextMenuSubEntry( AnimationsEnum.Stoßen, "Stoßen" );
				SubEntries[ 19 ] = new AnimateContextMenuSubEntry( AnimationsEnum.Umsehen, "Umsehen" );
				SubEntries[ 20 ] = new AnimateContextMenuSubEntry( AnimationsEnum.UnbewaffneterAngriff, "Unbewaffneter Angriff" );
				SubEntries[ 21 ] = new AnimateContextMenuSubEntry( AnimationsEnum.UnbewaffneterAngriff2, "Unbewaffneter Angriff 2" );
				SubEntries[ 22 ] = new AnimateContextMenuSubEntry( AnimationsEnum.Verbeugen, "Verbeugen" );
				SubEntries[ 23 ] = new AnimateContextMenuSubEntry( AnimationsEnum.Zaubern, "Zaubern" );
			}
			else
			{
				// Mounted players get a separate, shorter list. The ReitenHerstellen entry reuses
				// the label "Herstellen" that the on-foot list also has.
				SubEntries = new ContextMenuEntry[ 3 ];
				SubEntries[ 0 ] = new AnimateContextMenuSubEntry( AnimationsEnum.PferdAnspornen, "Pferd anspornen" );
				SubEntries[ 1 ] = new AnimateContextMenuSubEntry( AnimationsEnum.ReitenAngreifen, "Angreifen" );
				SubEntries[ 2 ] = new AnimateContextMenuSubEntry( AnimationsEnum.ReitenHerstellen, "Herstellen" );
			}
		}

		/// <summary>
		/// Each item of the submenu maps one label to one AnimationsEnum value.
		/// </summary>
		private class AnimateContextMenuSubEntry : ContextMenuEntry
		{
			private int m_AnimID;

			public AnimateContextMenuSubEntry( AnimationsEnum animid, string name ) : base( name, -1 )
			{
				// The enum is cast to int once here, because Animate takes a plain action number.
				m_AnimID = (int)animid;
			}

			public override void OnClick()
			{
				// Plays the stored action on whoever opened the menu. The remaining arguments are
				// the same for every entry, so all animations share the same timing and repeat
				// settings.
				Owner.From.Animate( m_AnimID, 6, 1, true, false, 0 );
			}
		}
	}
}
