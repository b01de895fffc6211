/*
 * Writes a project file as a header block, then one File entry for each .cs file found under a
 * root folder, then a closing block. The Scripts flag chooses both the header and end constants
 * and the root, which is .\Scripts\ or the working directory.
 */
using System;
using System.IO;
using ProjectTool.Constants.Core;
using ProjectTool.Constants.Scripts;

namespace ProjectTool.Projects
{
	public class SharpDevelop
	{
		public static void WriteProject( string filename, bool scripts )
		{
			// FileMode.Create empties any existing file. The file is opened outside the try, so a
			// failure here reaches the caller instead of the message box.
			FileStream fs = new FileStream( filename, FileMode.Create, FileAccess.Write );
			StreamWriter sw = new StreamWriter( fs );
			try
			{
				if ( scripts == true )
				{
					foreach (string str in ProjectTool.Constants.Scripts.SharpDevelop.projectHeader)
						sw.WriteLine( str );

					AddFiles( sw, ".\\Scripts\\" );

					foreach (string str1 in ProjectTool.Constants.Scripts.SharpDevelop.projectEnd)
						sw.WriteLine( str1 );
				}
				else
				{
					foreach ( string str2 in ProjectTool.Constants.Core.SharpDevelop.projectHeader )
						sw.WriteLine( str2 );

					AddFiles( sw, ".\\" );

					foreach ( string str3 in ProjectTool.Constants.Core.SharpDevelop.projectEnd )
						sw.WriteLine( str3 );
				}

				sw.Close();
				fs.Close();
			}
			catch ( Exception exc )
			{
				System.Windows.Forms.MessageBox.Show(exc.ToString());
			}

			sw.Close();
			fs.Close();
		}

		public static void AddFiles( StreamWriter sw, string directory )
		{
			DirectoryInfo d = new DirectoryInfo(directory);
			DirectoryInfo[] directories = d.GetDirectories();
			FileInfo[] files = d.GetFiles("*.cs");

			foreach(FileInfo file in files)
			{
				// For example, the root .\Scripts\ and A.cs give .\Scripts\\A.cs, which the two
				// Replace calls turn into Scripts\A.cs before .\ is put back in front.
				string filePath = (d+@"\"+file.Name);
				sw.WriteLine( "    <File name=\".\\" + filePath.Replace(@"\\",@"\").Replace(@".\","") + "\" subtype=\"Code\" buildaction=\"Compile\" dependson=\"\" data=\"\" />" );
				sw.Flush();
			}
			foreach(DirectoryInfo dir in directories)
			{
				AddFiles( sw, directory + dir.Name + "\\" );
			}
		}
	}
}
