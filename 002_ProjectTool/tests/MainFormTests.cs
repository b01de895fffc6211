/*
 * Drives MainForm through its controls, found by name. The first test checks that the create
 * button follows the format check boxes, and the second that a click writes each checked format
 * for the Core project into a temporary folder. Both tests are in the Working directory
 * collection, so they never run alongside other tests that change the process's working directory.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ProjectTool.Tests
{
	[Collection( "Working directory" )]
	public class MainFormTests
	{
		/// <summary>
		/// Looks among the form's top-level controls only. A control of the wrong type fails at the
		/// cast, while a missing name gives null, which fails at its first use.
		/// </summary>
		private static T Find<T>( Form form, string name ) where T : Control
		{
			return (T)form.Controls[name];
		}

		[Fact]
		public void ButtonIsEnabledOnlyWhileAFormatIsChecked()
		{
			using ( MainForm form = new MainForm() )
			{
				Button button = Find<Button>( form, "btnCreateProjects" );
				Assert.False( button.Enabled );

				// Checks each format box on its own, so the button must react to every one of the
				// four, not just to some of them.
				foreach ( string name in new[] { "chkVS2K2", "chkVS2K3", "chkVS2K5", "chkSharpDevelop" } )
				{
					CheckBox box = Find<CheckBox>( form, name );
					box.Checked = true;
					Assert.True( button.Enabled );
					box.Checked = false;
					Assert.False( button.Enabled );
				}

				// Unchecking VS2K2 while SharpDevelop stays checked must leave the button enabled.
				// This shows the button tracks whether any box is checked, not the last change
				// made.
				Find<CheckBox>( form, "chkVS2K2" ).Checked = true;
				Find<CheckBox>( form, "chkSharpDevelop" ).Checked = true;
				Find<CheckBox>( form, "chkVS2K2" ).Checked = false;
				Assert.True( button.Enabled );
			}
		}

		[Fact]
		public void CreateWritesEachCheckedFormatAndClearsTheBoxes()
		{
			using ( new SourceFolder() )
			{
				// The form is made and clicked on the step's own thread.
				SourceFolder.Run( () =>
				{
					using ( MainForm form = new MainForm() )
					{
						form.Show();
						// Radio_Core picks the Server project. The files Server.csproj and
						// Server.prjx are written and Scripts.csproj is not, which shows that only
						// the Core project of each checked format was produced.
						Find<RadioButton>( form, "Radio_Core" ).Checked = true;
						Find<CheckBox>( form, "chkVS2K5" ).Checked = true;
						Find<CheckBox>( form, "chkSharpDevelop" ).Checked = true;
						Button button = Find<Button>( form, "btnCreateProjects" );
						// PerformClick runs the click handler on this thread, so the files exist
						// when the asserts below read them.
						button.PerformClick();

						// Scripts\Sub\C.cs sits two folders down, so its presence shows the Core
						// project lists files in nested subfolders. The .prjx check expects
						// entries prefixed with .\ as in .\Top.cs.
						Assert.Contains( @"<Compile Include=""Scripts\Sub\C.cs"" />", File.ReadAllText( "Server.csproj" ) );
						Assert.Contains( @"<File name="".\Top.cs""", File.ReadAllText( "Server.prjx" ) );
						Assert.False( File.Exists( "Scripts.csproj" ) );
						// After the run, both boxes are unchecked and the button is disabled
						// again.
						Assert.False( Find<CheckBox>( form, "chkVS2K5" ).Checked );
						Assert.False( Find<CheckBox>( form, "chkSharpDevelop" ).Checked );
						Assert.False( button.Enabled );
					}
				} );
			}
		}
	}
}
