/*
 * Writes a VS2K3-style project from a header block, a RelPath File line for every .cs file below
 * the chosen root, and an end block. The Scripts flag selects the constants and the root. If
 * .\Scripts\ is missing, the exception goes to a message box and the file keeps only what was
 * written before.
 */
using System;
using System.IO;
using ProjectTool.Constants.Core;
using ProjectTool.Constants.Scripts;

namespace ProjectTool.Projects
{
	public class VS2K3
	{
		public static void WriteProject( string filename, bool scripts )
		{
			// The file is created or emptied before any content is known, so a failed run still
			// replaces an earlier project file.
			FileStream fs = new FileStream( filename, FileMode.Create, FileAccess.Write );
			StreamWriter sw = new StreamWriter( fs );
			try
			{
				if ( scripts == true )
				{
					foreach ( string str in ProjectTool.Constants.Scripts.VS2K3.projectHeader )
						sw.WriteLine( str );

					AddFiles(sw, ".\\Scripts\\");

					foreach (string str in ProjectTool.Constants.Scripts.VS2K3.projectEnd)
						sw.WriteLine( str );

					sw.Close();
					fs.Close();
				}
				else
				{
					foreach ( string str in ProjectTool.Constants.Core.VS2K3.projectHeader )
						sw.WriteLine( str );

					AddFiles( sw, ".\\" );

					foreach (string str in ProjectTool.Constants.Core.VS2K3.projectEnd)
						sw.WriteLine( str );

					sw.Close();
					fs.Close();
				}
			}
			catch (Exception exc)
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
				// For a subfolder, the path .\Scripts\Items\ and B.cs give .\Scripts\Items\\B.cs,
				// which is written as Scripts\Items\B.cs.
				string filePath = (d+@"\"+file.Name);
				sw.WriteLine( "    <File RelPath=\"" + filePath.Replace(@"\\",@"\").Replace(@".\","") + "\" SubType=\"Code\" BuildAction=\"Compile\" />" );
				sw.Flush();
			}

			foreach(DirectoryInfo dir in directories)
			{
				AddFiles( sw, directory + dir.Name + "\\" );
			}
		}
	}
}
