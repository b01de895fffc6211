using System;
using System.Drawing;
using System.Windows.Forms;
using LORVITRA.IO;
using Xunit;

namespace LORVITRA.Tests
{
	public class FormSettingsTests
	{
		private static readonly Rectangle Saved = new Rectangle(100, 120, 300, 200);

		private static Form NewForm(Rectangle bounds)
		{
			Form form = new Form();
			form.StartPosition = FormStartPosition.Manual;
			form.Bounds = bounds;
			return form;
		}

		/// <summary>
		/// Shows a form that loads its settings when it loads, as a program does.
		/// </summary>
		private static Form ShowLoaded(string section, FormSettingsOptions options)
		{
			Form form = NewForm(new Rectangle(10, 20, 150, 100));
			form.Load += delegate { new FormSettings(form, options, section).Load(); };
			form.Show();
			Application.DoEvents();
			return form;
		}

		/// <summary>
		/// Saves a form placed at Saved (shown, as a program does) under a new section.
		/// </summary>
		private static string SaveShown()
		{
			string section = "FormSettingsTests" + Guid.NewGuid().ToString("N");
			using (Form form = NewForm(Saved))
			{
				form.Show();
				Application.DoEvents();
				new FormSettings(form, section).Save();
			}
			return section;
		}

		[Fact]
		public void SaveAndLoadPositionSizeAndState()
		{
			string section = SaveShown();
			using (Form form = ShowLoaded(section, FormSettingsOptions.PositionSizeAndWindowState))
			{
				Assert.Equal(Saved, form.Bounds);
				Assert.Equal(FormWindowState.Normal, form.WindowState);
			}

			// Without a window manager only a form not shown yet keeps another state.
			using (Form form = NewForm(Saved))
			{
				form.WindowState = FormWindowState.Maximized;
				new FormSettings(form, section).Save();
			}
			using (Form form = new Form())
			{
				new FormSettings(form, section).Load();
				Assert.Equal(FormWindowState.Maximized, form.WindowState);
			}
		}

		[Fact]
		public void OptionsChooseWhatIsApplied()
		{
			string section = SaveShown();
			using (Form form = ShowLoaded(section, FormSettingsOptions.Size))
				Assert.Equal(new Rectangle(10, 20, 300, 200), form.Bounds);
			using (Form form = ShowLoaded(section, FormSettingsOptions.Position))
				Assert.Equal(new Rectangle(100, 120, 150, 100), form.Bounds);
			using (Form form = new Form())
				Assert.Throws<ArgumentOutOfRangeException>(delegate { new FormSettings(form, (FormSettingsOptions)0); });
		}
	}
}
