/*
 * Shows ToastPopup windows on a live X display and clicks them through xdotool, pumping the
 * Windows Forms message loop while waiting. Show opens a pop-up and waits until its form has slid
 * up to the full height of its control; Click moves the pointer, lets the pop-up react, then
 * presses the button. The tests check where MSN-style pop-ups stack, that clicks on the text or
 * close box raise their events and close the pop-up, that a duration ends it, and that a
 * region-based control reports clicks in control coordinates.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using LORVITRA.UI;
using Xunit;

namespace LORVITRA.Tests
{
	public class ToastPopupTests
	{
		/// <summary>
		/// Runs the message loop until done, for ten seconds at most.
		/// </summary>
		private static bool Until(Func<bool> done)
		{
			// 1000 rounds of 10 ms give about ten seconds; done is checked once more after the
			// loop, so the result reflects the last state.
			for (int i = 0; i < 1000 && !done(); i++)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			return done();
		}

		/// <summary>
		/// Moves the X server's pointer to the screen point and clicks there, as a user does.
		/// </summary>
		private static void Click(int x, int y)
		{
			Process.Start("xdotool", String.Format("mousemove {0} {1}", x, y)).WaitForExit();
			// About 200 ms of message pumping between move and click lets the pop-up handle the
			// pointer entering before the press arrives.
			for (int i = 0; i < 20; i++)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			Process.Start("xdotool", "click 1").WaitForExit();
		}

		/// <summary>
		/// Shows a pop-up and waits until it has slid up to its full height.
		/// </summary>
		private static Form Show(ToastPopup popup)
		{
			popup.Show();
			// The pop-up's window is the form that hosts its Control.
			Form form = popup.Control.FindForm();
			// The form's height grows while it slides in; once it equals the control's height the
			// pop-up is fully shown and clicks hit their target.
			Assert.True(Until(delegate { return form.Height == popup.Control.Height; }));
			return form;
		}

		[Fact]
		public void MsnPopupsStackInTheCornerAndCloseOnClick()
		{
			MSNPopupWindowControl control = new MSNPopupWindowControl();
			control.Title = "LORVITRA";
			control.Text = "Neue Nachricht\nvon Tester";
			bool clicked = false, closed = false;
			control.Click += delegate { clicked = true; };
			ToastPopup popup = new ToastPopup();
			popup.Control = control;
			popup.PopupClosed += delegate { closed = true; };
			ToastPopup second = new ToastPopup();
			second.Control = new MSNPopupWindowControl();
			Form form = Show(popup), secondForm = Show(second);

			Rectangle screen = Screen.PrimaryScreen.Bounds, area = Screen.PrimaryScreen.WorkingArea;
			// Pop-ups are 181 by 116 pixels, 25 pixels in from the screen's right edge; the first
			// ends at the bottom of the working area and the second stacks 116 pixels above it.
			Assert.Equal(new Rectangle(screen.Width - 25 - 181, area.Bottom - 116, 181, 116), form.Bounds);
			Assert.Equal(new Rectangle(screen.Width - 25 - 181, area.Bottom - 2 * 116, 181, 116), secondForm.Bounds);

			// The text region covers 13..168 and 35..103 of the control.
			Click(form.Left + 60, form.Top + 60);
			// Clicking the text raises the control's Click and closes that pop-up, raising
			// PopupClosed, while the second stays open.
			Assert.True(Until(delegate { return clicked && closed; }));
			Assert.False(popup.Visible);
			Assert.True(second.Visible);
			second.Close();
		}

		[Fact]
		public void CloseBoxAndTimeout()
		{
			bool closed = false, timedOut = false, popupClosed = false;
			ToastPopup popup = new ToastPopup();
			popup.Control = new MSNPopupWindowControl();
			popup.Closed += delegate { closed = true; };
			Form form = Show(popup);
			// The close box lies at 163..175 and 7..19.
			Click(form.Left + 168, form.Top + 12);
			// Closing through the close box raises Closed.
			Assert.True(Until(delegate { return closed; }));
			Assert.False(popup.Visible);

			// The same pop-up is shown again; with Duration set to 1 it closes by itself, raising
			// both Timeout and PopupClosed.
			popup.Duration = 1;
			popup.Timeout += delegate { timedOut = true; };
			popup.PopupClosed += delegate { popupClosed = true; };
			Show(popup);
			Assert.True(Until(delegate { return popupClosed; }));
			Assert.True(timedOut);
		}

		[Fact]
		public void RegionBasedControlReportsItsRegions()
		{
			RegionBasedToastPopupControl control = new RegionBasedToastPopupControl();
			// The click at 25,35 below falls inside this region, whose corner is at 20,30.
			ClickableRegion region = new ClickableRegion(20, 30, 40, 50);
			RegionEventArgs entered = null;
			RegionMouseEventArgs down = null;
			region.MouseEnter += delegate(object sender, RegionEventArgs e) { entered = e; };
			region.MouseDown += delegate(object sender, RegionMouseEventArgs e) { down = e; };
			control.Regions.Add(region);
			ToastPopup popup = new ToastPopup();
			popup.Control = control;
			Form form = Show(popup);

			Click(form.Left + 25, form.Top + 35);
			Assert.True(Until(delegate { return down != null; }));
			Assert.Same(region, entered.Region);
			Assert.Same(popup, down.Popup);
			Assert.Equal(MouseButtons.Left, down.Button);
			// X and Y are in control coordinates: the click at form.Left + 25 and form.Top + 35
			// arrives as 25,35.
			Assert.Equal(new Point(25, 35), new Point(down.X, down.Y));
			popup.Close();
			Assert.False(popup.Visible);
		}
	}
}
