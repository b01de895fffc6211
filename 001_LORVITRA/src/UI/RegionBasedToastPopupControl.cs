/*
 * Adds hit-testing of ClickableRegion rectangles on top of the base toast control. On each mouse
 * move it picks the first enabled region containing the pointer and fires leave/enter when that
 * region changes. It then forwards the move with coordinates relative to the region. Down and up
 * go only to the region found at the last move.
 */
#region Using statements

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace LORVITRA.UI
{
	public class RegionBasedToastPopupControl : BaseToastPopupControl
	{
		#region Private fields
		
		private ClickableRegionCollection _Regions;
		
		#endregion
		
		#region Private fields
		
		/// <summary>
		/// The region under the pointer at the last move, or null; mouse down and up rely on it.
		/// </summary>
		private ClickableRegion _CurrentRegion = null;
		
		#endregion
		
		public RegionBasedToastPopupControl()
		{
			_Regions = new ClickableRegionCollection();
		}
		
		private void InitializeComponent()
		{
			this.Name = "RegionBasedToastPopupControl";
		}
		
		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseMove(e);
			
			ClickableRegion newRegion = null;
			// Collection order settles overlaps, so the earlier of two overlapping regions wins.
			foreach (ClickableRegion region in _Regions)
			{
				if (region.Enabled)
				{
					if (region.Region.Contains(e.X, e.Y))
					{
						newRegion = region;
						break;
					}
				}
			}
			
			if (newRegion!=_CurrentRegion)
			{
				if (_CurrentRegion!=null)
				{
					_CurrentRegion.OnMouseLeave(new RegionEventArgs(_CurrentRegion, this.ToastPopup));
				}
				_CurrentRegion = newRegion;
				if (_CurrentRegion!=null)
				{
					_CurrentRegion.OnMouseEnter(new RegionEventArgs(_CurrentRegion, this.ToastPopup));
				}
			}
			
			if (_CurrentRegion!=null)
			{
				// Pointer (20,40) over a region at (13,35) is passed on as (7,5).
				_CurrentRegion.OnMouseMove(new RegionMouseEventArgs(_CurrentRegion, this.ToastPopup, e.Button, e.X-_CurrentRegion.Region.Left, e.Y-_CurrentRegion.Region.Top));
			}
		}
		
		/// <summary>
		/// Clearing the current region means a later press outside every region reaches none.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (_CurrentRegion!=null)
			{
				_CurrentRegion.OnMouseLeave(new RegionEventArgs(_CurrentRegion, this.ToastPopup));
				_CurrentRegion = null;
			}
		}
		
		protected internal override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (_CurrentRegion!=null)
			{
				// Unlike moves, these coordinates are relative to the control, not to the region.
				_CurrentRegion.OnMouseDown(new RegionMouseEventArgs(_CurrentRegion, this.ToastPopup, e.Button, e.X, e.Y));
			}
		}
		
		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (_CurrentRegion!=null)
			{
				_CurrentRegion.OnMouseUp(new RegionMouseEventArgs(_CurrentRegion, this.ToastPopup, e.Button, e.X, e.Y));
			}
		}
		
		#region Public properties
		
		public ClickableRegionCollection Regions
		{
			get
			{
				return _Regions;
			}
		}
		
		#endregion
	}
}
