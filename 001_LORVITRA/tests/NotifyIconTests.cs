/*
 * Drives the LORVITRA NotifyIcon, which the using alias puts in place of the Windows Forms class
 * of the same name. One test shows the icon, raises and hides a balloon tip, hides a form to the
 * tray and restores it, then hides the icon and checks that both balloon calls now throw. The
 * other checks the limits on tooltip length and balloon timeout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LORVITRA.UI;
using Xunit;
using NotifyIcon = LORVITRA.UI.NotifyIcon;

namespace LORVITRA.Tests
{
	public class NotifyIconTests
	{
		[Fact]
		public void ShowBalloonTipTrayAndHide()
		{
			using (NotifyIcon icon = new NotifyIcon())
			using (Form form = new Form())
			{
				icon.Text = "LORVITRA";
				icon.Icon = SystemIcons.Information;
				icon.Show();
				Assert.True(icon.Visible);
				icon.ShowBalloonTip("Titel", "Nachricht", BalloonTipIcon.Warning, 10000, BalloonTipOptions.NoSound);
				icon.HideBalloonTip();

				form.Show();
				icon.HideToTray(form);
				Assert.False(form.Visible);
				icon.RestoreFromTray(form);
				Assert.True(form.Visible);

				icon.Hide();
				Assert.False(icon.Visible);
				Assert.Equal("A balloon tip can only be shown while the icon is visible.", Assert.Throws<InvalidOperationException>(delegate { icon.ShowBalloonTip("Titel", "Nachricht"); }).Message);
				Assert.Throws<InvalidOperationException>(delegate { icon.HideBalloonTip(); });
			}
		}

		[Fact]
		public void TooLongTextAndTimeoutOutOfRange()
		{
			using (NotifyIcon icon = new NotifyIcon())
			{
				icon.Text = new string('x', 63);
				// Tooltip text of 63 characters is accepted and 64 rejected.
				Assert.Throws<ArgumentException>(delegate { icon.Text = new string('x', 64); });
				icon.Show();
				// 10000 is accepted in the first test; 9999 and 30001 fall just outside the
				// allowed timeout range.
				Assert.Throws<ArgumentOutOfRangeException>(delegate { icon.ShowBalloonTip("Titel", "Nachricht", BalloonTipIcon.None, 9999); });
				Assert.Throws<ArgumentOutOfRangeException>(delegate { icon.ShowBalloonTip("Titel", "Nachricht", BalloonTipIcon.None, 30001); });
			}
		}
	}
}
