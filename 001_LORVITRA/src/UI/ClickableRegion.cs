using System;
using System.Drawing;

namespace LORVITRA.UI
{
	/// <summary>
	/// Class to represent a clickable region on a control.
	/// </summary>
	public class ClickableRegion
	{
		/// <summary>
		/// Events fire only when an owner calls the On* methods. This class hooks no control, and
		/// nothing here checks Enabled before raising them.
		/// </summary>
		public event RegionMouseEventHandler MouseDown;
		public event RegionMouseEventHandler MouseUp;
		public event RegionMouseEventHandler MouseMove;
		public event RegionEventHandler MouseEnter;
		public event RegionEventHandler MouseLeave;

		/// <summary>
		/// Initializes a new instance of the <see cref="ClickableRegion"/> class.
		/// </summary>
		/// <param name="region">The <see cref="Rectangle" /> representing the region.</param>
		public ClickableRegion(Rectangle region)
		{
			// Rectangle is a struct, so later changes to the caller's rectangle do not affect the
			// region.
			_Region = region;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ClickableRegion"/> class.
		/// </summary>
		public ClickableRegion(int x, int y, int width, int height)
			: this(new Rectangle(x, y, width, height))
		{
		}

		/// <summary>
		/// Raises the MouseMove event
		/// </summary>
		/// <param name="e">Event args.</param>
		public virtual void OnMouseMove(RegionMouseEventArgs e)
		{
			if (MouseMove != null)
			{
				MouseMove(this, e);
			}
		}
		
		/// <summary>
		/// Raises the MouseEnter event
		/// </summary>
		/// <param name="e">Event args.</param>
		public virtual void OnMouseEnter(RegionEventArgs e)
		{
			if (MouseEnter != null)
			{
				MouseEnter(this, e);
			}
		}

		/// <summary>
		/// Raises the MouseLeave event
		/// </summary>
		/// <param name="e">Event args.</param>
		public virtual void OnMouseLeave(RegionEventArgs e)
		{
			if (MouseLeave != null)
			{
				MouseLeave(this, e);
			}
		}

		/// <summary>
		/// Raises the MouseDown event
		/// </summary>
		/// <param name="e">Event args.</param>
		public virtual void OnMouseDown(RegionMouseEventArgs e)
		{
			// Overrides must call the base method, or these handlers are never invoked.
			if(MouseDown != null)
			{
				MouseDown(this, e);
			}		
		}

		/// <summary>
		/// Raises the MouseUp event
		/// </summary>
		/// <param name="e">Event args.</param>
		public virtual void OnMouseUp(RegionMouseEventArgs e)
		{
			if (MouseUp != null)
			{
				MouseUp(this, e);
			}		
		}

		/// <summary>
		/// Gets or sets a value indicating whether this region is enabled.
		/// </summary>
		/// <value><c>true</c> if this region is enabled; otherwise, <c>false</c>.</value>
		public bool Enabled
		{
			get { return _Enabled; }
			set { _Enabled = value; }
		}

		/// <summary>
		/// Gets or sets the <see cref="Rectangle" /> representing the region.
		/// </summary>
		/// <value>A <see cref="Rectangle" /> representing the region.</value>
		public Rectangle Region
		{
			get { return _Region; }
			// Rectangle is a struct, so change the region by assigning a whole new rectangle, not
			// by editing the returned copy.
			set { _Region = value; }
		}

		/// <summary>
		/// Gets or sets the data object for the region.
		/// </summary>
		/// <value>Object containing data for the region.</value>
		public object Data
		{
			get { return _Data; }
			set { _Data = value; }
		}

		private Rectangle _Region;
		/// <summary>
		/// Opaque to this class and set by the caller.
		/// </summary>
		private object _Data = null;
		/// <summary>
		/// Regions start enabled.
		/// </summary>
		private bool _Enabled = true;
	}
}
