// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
// A gump keeps its entries; the console client prints its texts, labels, html and buttons on one line.
using System;
using System.Collections;
using System.Text;
using Server.Network;

namespace Server.Gumps
{
	public class Gump
	{
		private ArrayList m_Entries = new ArrayList();
		private int m_X, m_Y;
		private bool m_Closable = true, m_Disposable = true, m_Dragable = true, m_Resizable = true;

		public ArrayList Entries{ get{ return m_Entries; } }
		public int X{ get{ return m_X; } set{ m_X = value; } }
		public int Y{ get{ return m_Y; } set{ m_Y = value; } }
		public bool Closable{ get{ return m_Closable; } set{ m_Closable = value; } }
		public bool Disposable{ get{ return m_Disposable; } set{ m_Disposable = value; } }
		public bool Dragable{ get{ return m_Dragable; } set{ m_Dragable = value; } }
		public bool Resizable{ get{ return m_Resizable; } set{ m_Resizable = value; } }

		public Gump( int x, int y )
		{
			m_X = x;
			m_Y = y;
		}

		public void Add( GumpEntry e )
		{
			m_Entries.Add( e );
		}

		public void AddPage( int page ){ Add( new GumpPage( page ) ); }
		public void AddAlphaRegion( int x, int y, int width, int height ){ Add( new GumpAlphaRegion( x, y, width, height ) ); }
		public void AddBackground( int x, int y, int width, int height, int gumpID ){ Add( new GumpBackground( x, y, width, height, gumpID ) ); }
		public void AddImage( int x, int y, int gumpID ){ AddImage( x, y, gumpID, 0 ); }
		public void AddImage( int x, int y, int gumpID, int hue ){ Add( new GumpImage( x, y, gumpID, hue ) ); }
		public void AddImageTiled( int x, int y, int width, int height, int gumpID ){ Add( new GumpImageTiled( x, y, width, height, gumpID ) ); }
		public void AddItem( int x, int y, int itemID, int hue ){ Add( new GumpItem( x, y, itemID, hue ) ); }
		public void AddLabel( int x, int y, int hue, string text ){ Add( new GumpLabel( x, y, hue, text ) ); }
		public void AddLabelCropped( int x, int y, int width, int height, int hue, string text ){ Add( new GumpLabelCropped( x, y, width, height, hue, text ) ); }
		public void AddHtml( int x, int y, int width, int height, string text, bool background, bool scrollbar ){ Add( new GumpHtml( x, y, width, height, text, background, scrollbar ) ); }
		public void AddHtmlLocalized( int x, int y, int width, int height, int number, int color, bool background, bool scrollbar ){ Add( new GumpHtmlLocalized( x, y, width, height, number, color, background, scrollbar ) ); }
		public void AddCheck( int x, int y, int inactiveID, int activeID, bool initialState, int switchID ){ Add( new GumpCheck( x, y, inactiveID, activeID, initialState, switchID ) ); }
		public void AddRadio( int x, int y, int inactiveID, int activeID, bool initialState, int switchID ){ Add( new GumpRadio( x, y, inactiveID, activeID, initialState, switchID ) ); }
		public void AddButton( int x, int y, int normalID, int pressedID, int buttonID, GumpButtonType type, int param ){ AddButton( x, y, normalID, pressedID, buttonID, type, param, false ); }
		public void AddButton( int x, int y, int normalID, int pressedID, int buttonID, GumpButtonType type, int param, bool option ){ Add( new GumpButton( x, y, normalID, pressedID, buttonID, type, param, option ) ); }
		public void AddTextEntry( int x, int y, int width, int height, int hue, int entryID, string initialText ){ AddTextEntry( x, y, width, height, hue, entryID, initialText, false, false, 0, false ); }
		public void AddTextEntry( int x, int y, int width, int height, int hue, int entryID, string initialText, bool numbersOnly ){ AddTextEntry( x, y, width, height, hue, entryID, initialText, numbersOnly, false, 0, false ); }
		public void AddTextEntry( int x, int y, int width, int height, int hue, int entryID, string initialText, bool numbersOnly, bool hiddenText, ushort fontType ){ AddTextEntry( x, y, width, height, hue, entryID, initialText, numbersOnly, hiddenText, fontType, false ); }
		public void AddTextEntry( int x, int y, int width, int height, int hue, int entryID, string initialText, bool numbersOnly, bool hiddenText, ushort fontType, bool option ){ Add( new GumpTextEntry( x, y, width, height, hue, entryID, initialText, numbersOnly, hiddenText, fontType, option ) ); }

		public void AddTextButton( int x, int y, int hoehe, int breite, int returnNumber, string text, int font, int upHue, int downHue, int moveOverHue, int backgroundUpID, int backgroundDownID, int backgroundMoveOverID, int backgroundUpHue, int backgroundDownHue, int backgroundMoveOverHue, GumpButtonType type, int param )
		{
			GumpTextButton b = new GumpTextButton();
			b.X = x; b.Y = y; b.Hoehe = hoehe; b.Breite = breite; b.ReturnNumber = returnNumber; b.Text = text; b.Font = font;
			b.UpHue = upHue; b.DownHue = downHue; b.MoveOverHue = moveOverHue;
			b.BackgroundUpID = backgroundUpID; b.BackgroundDownID = backgroundDownID; b.BackgroundMoveOverID = backgroundMoveOverID;
			b.BackgroundUpHue = backgroundUpHue; b.BackgroundDownHue = backgroundDownHue; b.BackgroundMoveOverHue = backgroundMoveOverHue;
			b.Type = type; b.Param = param;
			Add( b );
		}

		public virtual void OnResponse( NetState sender, RelayInfo info )
		{
		}

		/// <summary>
		/// Runs when the server closes the gump before the client answered it.
		/// </summary>
		public virtual void SecureClose()
		{
		}

		/// <summary>
		/// The readable entries page by page in reading order (top to bottom, left to right), separated by " | ";
		/// a button, radio or check takes the label to its right on its row: "(btn 3 Ruf senden)".
		/// </summary>
		public string ToText()
		{
			// The engine compiles a gump into a layout packet for the game client and has no text
			// form; this stub renders the gump as text for the console client instead.
			StringBuilder sb = new StringBuilder();
			ArrayList page = new ArrayList();

			foreach ( GumpEntry e in m_Entries )
			{
				if ( e is GumpPage )
				{
					AppendPage( sb, page );
					page.Clear();
				}

				page.Add( e );
			}

			AppendPage( sb, page );
			return sb.ToString();
		}

		private static void AppendPage( StringBuilder sb, ArrayList page )
		{
			GumpEntry[] entries = (GumpEntry[])page.ToArray( typeof( GumpEntry ) );
			long[] keys = new long[entries.Length];

			// The key sorts by Y, then X, then insertion order. An entry at x 20, y 40 that was
			// added third gets (40 << 40) + ((20 + 0x8000) << 20) + 2. The 0x8000 offset keeps any
			// X from -32768 up non-negative, so a negative X cannot pull the key down into the
			// range of a smaller Y.
			for ( int i = 0; i < entries.Length; ++i )
				keys[i] = ((long)entries[i].Y << 40) + ((long)(entries[i].X + 0x8000) << 20) + i;

			Array.Sort( keys, entries );

			ArrayList used = new ArrayList();

			foreach ( GumpEntry e in entries )
			{
				string text = used.Contains( e ) ? null : e.ToText();

				if ( text != null && (e is GumpButton || e is GumpRadio || e is GumpCheck) )
				{
					GumpEntry label = null;

					foreach ( GumpEntry l in entries )
					{
						if ( (l is GumpLabel || l is GumpLabelCropped) && !used.Contains( l ) && l.Y - e.Y >= -5 && l.Y - e.Y <= 15 && l.X > e.X && l.X - e.X <= 300 && (label == null || l.X < label.X) )
							label = l;
					}

					if ( label != null )
					{
						used.Add( label );
						string[] parts = text.Trim( '(', ')' ).Split( new char[]{ ' ' }, 3 );
						text = String.Format( "({0} {1} {2}{3})", parts[0], parts[1], label.ToText(), parts.Length > 2 ? " " + parts[2] : "" );
					}
				}

				if ( text != null )
					sb.Append( sb.Length > 0 ? " | " : "" ).Append( text );
			}
		}
	}

	public class RelayInfo
	{
		private int m_ButtonID;
		private int[] m_Switches;
		private TextRelay[] m_TextEntries;

		public int ButtonID{ get{ return m_ButtonID; } }
		public int[] Switches{ get{ return m_Switches; } }
		public TextRelay[] TextEntries{ get{ return m_TextEntries; } }

		public RelayInfo( int buttonID, int[] switches, TextRelay[] textEntries )
		{
			m_ButtonID = buttonID;
			m_Switches = switches;
			m_TextEntries = textEntries;
		}

		public bool IsSwitched( int switchID )
		{
			return Array.IndexOf( m_Switches, switchID ) >= 0;
		}

		public TextRelay GetTextEntry( int entryID )
		{
			foreach ( TextRelay te in m_TextEntries )
			{
				if ( te.EntryID == entryID )
					return te;
			}

			return null;
		}
	}

	public class TextRelay
	{
		private int m_EntryID;
		private string m_Text;

		public int EntryID{ get{ return m_EntryID; } }
		public string Text{ get{ return m_Text; } }

		public TextRelay( int entryID, string text )
		{
			m_EntryID = entryID;
			m_Text = text;
		}
	}

	public enum GumpButtonType
	{
		Page = 0,
		Reply = 1
	}
}
