/*
 * Draws a fixed 181x116 toast popup onto a bitmap that becomes the control's BackgroundImage. It
 * also registers three hit areas, for the options link, the message text and the close box, with
 * the base class's region hit-testing. Every property setter redraws through Render. Render also
 * recomputes the options region from the measured options text, so that hit area follows its
 * string and font. Hovering the text or options region swaps in an underlined font, and leaving
 * restores the regular style. A mouse-down closes the ToastPopup, then raises Click, Options or
 * the popup's closed notification.
 */
#region Using statements

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace LORVITRA.UI
{
	public class MSNPopupWindowControl : RegionBasedToastPopupControl
	{
		#region Public events
		
		/// <summary>
		/// Raised after the popup has closed, when the message text area is pressed.
		/// </summary>
		public event EventHandler Click;
		/// <summary>
		/// Raised after the popup has closed, when the options text is pressed.
		/// </summary>
		public event EventHandler Options;
		
		#endregion
		
		#region Private fields
		
		private Icon _Icon = null;
		
		private Font _TitleFont = new Font("Arial", 8);
		private String _Title = String.Empty;
		private Color _TitleColor = Color.FromArgb(31, 51, 107);
		
		private Font _TextFont = new Font("Arial", 8);
		private String _Text = String.Empty;
		private Color _TextColor = Color.FromArgb(31, 51, 107);
		
		private Font _OptionsFont = new Font("Arial", 8);
		private String _OptionsText = "Options";
		private Color _OptionsColor = Color.FromArgb(31, 51, 107);
		
		private System.ComponentModel.Container components = null;
		
		#endregion
		
		#region Private regions
		
		private ClickableRegion _OptionsRegion;
		private ClickableRegion _TextRegion;
		private ClickableRegion _CloseRegion;
		
		#endregion
		
		#region Constructor
		
		public MSNPopupWindowControl()
		{
			InitializeComponent();
			
			// Starts as an empty rectangle at (-1,-1), and Render fills in its real bounds from
			// the measured options text.
			_OptionsRegion = new ClickableRegion(-1, -1, 0, 0);
			_OptionsRegion.MouseEnter += new RegionEventHandler(Region_MouseEnter);
			_OptionsRegion.MouseLeave += new RegionEventHandler(Region_MouseLeave);
			_OptionsRegion.MouseDown += new RegionMouseEventHandler(OptionsRegion_MouseDown);
			Regions.Add(_OptionsRegion);
			
			// Fixed hit areas in bitmap pixels: the text area is 155x68 from (13,35) and the close
			// box is 12x12 at (163,7).
			_TextRegion = new ClickableRegion(13, 35, 155, 68);
			_TextRegion.MouseEnter += new RegionEventHandler(Region_MouseEnter);
			_TextRegion.MouseLeave += new RegionEventHandler(Region_MouseLeave);
			_TextRegion.MouseDown += new RegionMouseEventHandler(TextRegion_MouseDown);
			Regions.Add(_TextRegion);

			_CloseRegion = new ClickableRegion(163, 7, 12, 12);
			_CloseRegion.MouseEnter += new RegionEventHandler(Region_MouseEnter);
			_CloseRegion.MouseLeave += new RegionEventHandler(Region_MouseLeave);
			_CloseRegion.MouseDown += new RegionMouseEventHandler(CloseRegion_MouseDown);
			Regions.Add(_CloseRegion);
			
			// Must come after the regions are created, because Render writes to _OptionsRegion.
			Render();
		}
		
		#endregion
		
		#region Protected methods

		/// <summary>
		/// Loads the skin as a resource located through ToastPopupForm's type, and Render scales it
		/// to 181x116; overriding this swaps the skin.
		/// </summary>
		protected virtual Bitmap GetBackgroundImage()
		{
			return new Bitmap(typeof(ToastPopupForm), "MSNPopupWindowControl.bmp");
		}
		
		protected virtual void Render()
		{
			Bitmap bitmap = new Bitmap(181, 116);
			
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				Bitmap outlookBackgroundImage = GetBackgroundImage();
				
				g.DrawImage(outlookBackgroundImage, 0, 0, 181, 116);
				
				if (_Icon!=null)
				{
					g.DrawIcon(_Icon, new Rectangle(6, 4, 16, 16));
				}
				
				if (_Title.Length>0)
				{
					// Centres the title in a 20-pixel band starting at y=2, so a 14-pixel-tall
					// title gets top = 2 + 3 = 5.
					int height = Convert.ToInt32(g.MeasureString(_Title, _TitleFont).Height);
					int top = 2 + (20 - height)/2;
					g.DrawString(_Title, _TitleFont, new SolidBrush(_TitleColor), 24, top);
				}
				
				if (_Text.Length>0)
				{
					// The whole text block is centred in an 88-pixel band from y=25, so a height
					// of 30 gives top = 25 + 29 = 54.
					int height = Convert.ToInt32(g.MeasureString(_Text, _TextFont).Height);
					int top = 25 + (88 - height)/2;
					string[] strings = _Text.Split('\n');
					foreach (string t in strings)
					{
						// Each '\n'-separated line is centred across 175 pixels from x=3, so a
						// 75-wide line gets left = 53; the next line moves down by this line's
						// measured height.
						SizeF size = g.MeasureString(t, _TextFont);
						int left = Convert.ToInt32(3 + (175 - size.Width)/2);
						g.DrawString(t, _TextFont, new SolidBrush(_TextColor), left, top);
						top += Convert.ToInt32(size.Height);
					}
				}
				
				if (_OptionsText.Length>0)
				{
					SizeF size = g.MeasureString(_OptionsText, _OptionsFont);
					// Right-aligns the options text to x=177 at y=26, so a 40-wide string starts
					// at 137. The region matches the drawn text, so hover and clicks follow it.
					_OptionsRegion.Region = new Rectangle(Convert.ToInt32(177 - size.Width), 26, Convert.ToInt32(size.Width), Convert.ToInt32(size.Height));
					_OptionsRegion.Enabled = true;
					g.DrawString(_OptionsText, _OptionsFont, new SolidBrush(_OptionsColor), _OptionsRegion.Region.Left, _OptionsRegion.Region.Top);
				}
				else
				{
					// Disabling the region makes the base hit test skip it while the options text
					// is empty.
					_OptionsRegion.Enabled = false;
					_OptionsRegion.Region = new Rectangle(-1, -1, 0, 0);
				};
			}
			
			// Each redraw replaces the previous background bitmap with a new one.
			BackgroundImage = bitmap;
		}
		
		#endregion
		
		#region Dispose
		
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		#endregion
		
		#region Designer generated code
		
		private void InitializeComponent()
		{
			this.Name = "MSNPopupWindowControl";
		}
		
		#endregion
		
		#region Public event methods
		
		/// <summary>
		/// Raises Click with this control as sender, only when a handler is attached.
		/// </summary>
		public void OnClick(EventArgs e)
		{
			if (Click!=null)
			{
				Click(this, e);
			}
		}

		public void OnOptions(EventArgs e)
		{
			if (Options!=null)
			{
				Options(this, e);
			}
		}
		
		#endregion
		
		#region Public properties
		
		/// <summary>
		/// Null is rejected, while an empty string is allowed and simply draws no title.
		/// </summary>
		public String Title
		{
			get
			{
				return _Title;
			}
			set
			{
				if (value==null)
				{
					throw new ArgumentNullException("Title");
				}
				
				_Title = value;
				Render();
			}
		}
		
		public Font TitleFont
		{
			get
			{
				return _TitleFont;
			}
			set
			{
				if (value==null)
				{
					throw new ArgumentNullException("TitleFont");
				}
				
				_TitleFont = value;
				Render();
			}
		}

		public Color TitleColor
		{
			get
			{
				return _TitleColor;
			}
			set
			{
				_TitleColor = value;
				Render();
			}
		}

		/// <summary>
		/// Line breaks are written as '\n'; Render centres each line separately.
		/// </summary>
		public String Text
		{
			get
			{
				return _Text;
			}
			set
			{
				if (value==null)
				{
					throw new ArgumentNullException("Text");
				}
				
				_Text = value;
				Render();
			}
		}
		
		public Font TextFont
		{
			get
			{
				return _TextFont;
			}
			set
			{
				if (value==null)
				{
					throw new ArgumentNullException("TextFont");
				}
				
				_TextFont = value;
				Render();
			}
		}

		public Color TextColor
		{
			get
			{
				return _TextColor;
			}
			set
			{
				_TextColor = value;
				Render();
			}
		}

		public String OptionsText
		{
			get
			{
				return _OptionsText;
			}
			set
			{
				if (value==null)
				{
					throw new ArgumentNullException("OptionsText");
				}
				
				_OptionsText = value;
				Render();
			}
		}
		
		public Font OptionsFont
		{
			get
			{
				return _OptionsFont;
			}
			set
			{
				if (value==null)
				{
					throw new ArgumentNullException("OptionsFont");
				}
				
				_OptionsFont = value;
				Render();
			}
		}

		public Color OptionsColor
		{
			get
			{
				return _OptionsColor;
			}
			set
			{
				_OptionsColor = value;
				Render();
			}
		}

		/// <summary>
		/// Null is allowed and draws no icon; otherwise the icon is drawn at 16x16 from (6,4).
		/// </summary>
		public Icon Icon
		{
			get
			{
				return _Icon;
			}
			set
			{
				_Icon = value;
				Render();
			}
		}
		#endregion
		
		#region Event indirections
		
		/// <summary>
		/// Any region shows the hand cursor. The font is replaced through the property, so Render
		/// runs and the options region is re-measured with the underlined font.
		/// </summary>
		private void Region_MouseEnter(object sender, RegionEventArgs e)
		{
			Cursor = Cursors.Hand;
			
			if (e.Region==_TextRegion)
			{
				TextFont = new Font(TextFont, FontStyle.Underline);
			}
			else if (e.Region==_OptionsRegion)
			{
				OptionsFont = new Font(OptionsFont, FontStyle.Underline);
			}
		}
		
		/// <summary>
		/// Restores the default cursor and swaps the underlined font back to Regular, which redraws
		/// through the setters.
		/// </summary>
		private void Region_MouseLeave(object sender, RegionEventArgs e)
		{
			Cursor = Cursors.Default;
			
			if (e.Region==_TextRegion)
			{
				TextFont = new Font(TextFont, FontStyle.Regular);
			}
			else if (e.Region==_OptionsRegion)
			{
				OptionsFont = new Font(OptionsFont, FontStyle.Regular);
			}
		}
		
		/// <summary>
		/// Closes the popup first, then raises Click.
		/// </summary>
		private void TextRegion_MouseDown(object sender, RegionMouseEventArgs e)
		{
			ToastPopup.Close();
			OnClick(EventArgs.Empty);
		}
		
		/// <summary>
		/// Raises the popup's closed notification directly, right after Close.
		/// </summary>
		private void CloseRegion_MouseDown(object sender, RegionMouseEventArgs e)
		{
			ToastPopup.Close();
			ToastPopup.OnClosed(EventArgs.Empty);
		}
		
		private void OptionsRegion_MouseDown(object sender, RegionMouseEventArgs e)
		{
			ToastPopup.Close();
			OnOptions(EventArgs.Empty);
		}
		
		#endregion
	}
}
