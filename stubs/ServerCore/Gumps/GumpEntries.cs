// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// the entries of a gump with their values; ToText gives what the console client shows of each (null: nothing).
using System;
using Server.Network;

namespace Server.Gumps
{
	/// <summary>
	/// Unlike the engine's gump entries, which also write themselves into the layout that is sent
	/// to the game client, the entries in this stub only hold their values and give text through
	/// ToText.
	/// </summary>
	public abstract class GumpEntry
	{
		public int X, Y;

		public virtual string ToText()
		{
			return null;
		}
	}

	public class GumpPage : GumpEntry
	{
		public int Page;

		public GumpPage( int page ){ Page = page; }

		public override string ToText(){ return Page > 0 ? String.Format( "(page {0})", Page ) : null; }
	}

	public class GumpAlphaRegion : GumpEntry
	{
		public int Width, Height;

		public GumpAlphaRegion( int x, int y, int width, int height ){ X = x; Y = y; Width = width; Height = height; }
	}

	public class GumpBackground : GumpEntry
	{
		public int Width, Height, GumpID;

		public GumpBackground( int x, int y, int width, int height, int gumpID ){ X = x; Y = y; Width = width; Height = height; GumpID = gumpID; }
	}

	public class GumpImage : GumpEntry
	{
		public int GumpID, Hue;

		public GumpImage( int x, int y, int gumpID, int hue ){ X = x; Y = y; GumpID = gumpID; Hue = hue; }
	}

	public class GumpImageTiled : GumpEntry
	{
		public int Width, Height, GumpID;

		public GumpImageTiled( int x, int y, int width, int height, int gumpID ){ X = x; Y = y; Width = width; Height = height; GumpID = gumpID; }
	}

	public class GumpItem : GumpEntry
	{
		public int ItemID, Hue;

		public GumpItem( int x, int y, int itemID, int hue ){ X = x; Y = y; ItemID = itemID; Hue = hue; }
	}

	public class GumpLabel : GumpEntry
	{
		public int Hue;
		public string Text;

		public GumpLabel( int x, int y, int hue, string text ){ X = x; Y = y; Hue = hue; Text = text; }

		public override string ToText(){ return Text; }
	}

	public class GumpLabelCropped : GumpEntry
	{
		public int Width, Height, Hue;
		public string Text;

		public GumpLabelCropped( int x, int y, int width, int height, int hue, string text ){ X = x; Y = y; Width = width; Height = height; Hue = hue; Text = text; }

		public override string ToText(){ return Text; }
	}

	public class GumpHtml : GumpEntry
	{
		public int Width, Height;
		public string Text;
		public bool Background, Scrollbar;

		public GumpHtml( int x, int y, int width, int height, string text, bool background, bool scrollbar ){ X = x; Y = y; Width = width; Height = height; Text = text; Background = background; Scrollbar = scrollbar; }

		public override string ToText(){ return NetState.StripHtml( Text ); }
	}

	public class GumpHtmlLocalized : GumpEntry
	{
		public int Width, Height, Number, Color;
		public bool Background, Scrollbar;

		public GumpHtmlLocalized( int x, int y, int width, int height, int number, int color, bool background, bool scrollbar ){ X = x; Y = y; Width = width; Height = height; Number = number; Color = color; Background = background; Scrollbar = scrollbar; }

		public override string ToText(){ return "#" + Number; }
	}

	public class GumpCheck : GumpEntry
	{
		public int InactiveID, ActiveID, SwitchID;
		public bool InitialState;

		public GumpCheck( int x, int y, int inactiveID, int activeID, bool initialState, int switchID ){ X = x; Y = y; InactiveID = inactiveID; ActiveID = activeID; InitialState = initialState; SwitchID = switchID; }

		public override string ToText(){ return String.Format( "(check {0}{1})", SwitchID, InitialState ? " on" : "" ); }
	}

	public class GumpRadio : GumpEntry
	{
		public int InactiveID, ActiveID, SwitchID;
		public bool InitialState;

		public GumpRadio( int x, int y, int inactiveID, int activeID, bool initialState, int switchID ){ X = x; Y = y; InactiveID = inactiveID; ActiveID = activeID; InitialState = initialState; SwitchID = switchID; }

		public override string ToText(){ return String.Format( "(radio {0}{1})", SwitchID, InitialState ? " on" : "" ); }
	}

	/// <summary>
	/// A Page button turns the client's page and sends nothing, so only Reply buttons are shown.
	/// </summary>
	public class GumpButton : GumpEntry
	{
		public int NormalID, PressedID, ButtonID, Param;
		public GumpButtonType Type;
		public bool Option;

		public GumpButton( int x, int y, int normalID, int pressedID, int buttonID, GumpButtonType type, int param, bool option ){ X = x; Y = y; NormalID = normalID; PressedID = pressedID; ButtonID = buttonID; Type = type; Param = param; Option = option; }

		public override string ToText(){ return Type == GumpButtonType.Reply ? String.Format( "(btn {0})", ButtonID ) : null; }
	}

	/// <summary>
	/// The shard's button with its own text and colours.
	/// </summary>
	public class GumpTextButton : GumpEntry
	{
		public int Hoehe, Breite, ReturnNumber, Font, UpHue, DownHue, MoveOverHue, Param;
		public int BackgroundUpID, BackgroundDownID, BackgroundMoveOverID, BackgroundUpHue, BackgroundDownHue, BackgroundMoveOverHue;
		public string Text;
		public GumpButtonType Type;

		public override string ToText(){ return Type == GumpButtonType.Reply ? String.Format( "(btn {0} {1})", ReturnNumber, Text ) : null; }
	}

	public class GumpTextEntry : GumpEntry
	{
		public int Width, Height, Hue, EntryID;
		public string InitialText;
		public bool NumbersOnly, HiddenText, Option;
		public ushort FontType;

		public GumpTextEntry( int x, int y, int width, int height, int hue, int entryID, string initialText, bool numbersOnly, bool hiddenText, ushort fontType, bool option ){ X = x; Y = y; Width = width; Height = height; Hue = hue; EntryID = entryID; InitialText = initialText; NumbersOnly = numbersOnly; HiddenText = hiddenText; FontType = fontType; Option = option; }

		public override string ToText(){ return String.Format( "(entry {0} \"{1}\")", EntryID, HiddenText ? "" : InitialText ); }
	}

	/// <summary>
	/// Start and end of a scrolling region of the shard's game client; the entries between them are shown as usual.
	/// </summary>
	public class ScrollboxStartEntry : GumpEntry
	{
		public int Width, Height;
		public bool Horizontal, Vertical;
		public int[] ArtIDs;

		public ScrollboxStartEntry( int x, int y, int width, int height, bool horizontal, bool vertical, int art1, int art2, int art3, int art4, int art5, int art6, int art7, int art8 )
		{
			X = x; Y = y; Width = width; Height = height; Horizontal = horizontal; Vertical = vertical;
			ArtIDs = new int[]{ art1, art2, art3, art4, art5, art6, art7, art8 };
		}
	}

	public class ScrollboxEndEntry : GumpEntry
	{
	}
}
