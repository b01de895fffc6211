/*
 * Writes a VS2K2-style project: the header lines for Scripts or Core, a RelPath File entry for
 * each .cs file found recursively under .\Scripts\ or the working directory, then the matching end
 * lines. Exceptions raised while writing are shown in a message box and not rethrown.
 */
using System;
using System.IO;
using ProjectTool.Constants.Core;
using ProjectTool.Constants.Scripts;

namespace ProjectTool.Projects
{
	public class VS2K2
	{
		public static void WriteProject( string filename, bool scripts )
		{
			FileStream fs = new FileStream( filename, FileMode.Create, FileAccess.Write );
			StreamWriter sw = new StreamWriter( fs );
			try
			{
				if (scripts == true)
				{
					foreach (string str in ProjectTool.Constants.Scripts.VS2K2.projectHeader)
						sw.WriteLine( str );

					AddFiles( sw, ".\\Scripts\\" );

					foreach (string str1 in ProjectTool.Constants.Scripts.VS2K2.projectEnd)
						sw.WriteLine( str1 );

					sw.Close();
					fs.Close();
				}
				else
				{
					foreach ( string str in ProjectTool.Constants.Core.VS2K2.projectHeader )
						sw.WriteLine( str );

					AddFiles( sw, ".\\" );

					foreach (string str1 in ProjectTool.Constants.Core.VS2K2.projectEnd)
						sw.WriteLine( str1 );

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
				// For the core root .\ and Main.cs this builds .\\Main.cs. The first Replace gives
				// .\Main.cs, and the second strips .\ to leave Main.cs.
				string filePath = (d+@"\"+file.Name);
				sw.WriteLine( "        <File RelPath=\"" + filePath.Replace(@"\\",@"\").Replace(@".\","") + "\" SubType=\"Code\" BuildAction=\"Compile\" />" );
				sw.Flush();
			}

			// The files of a folder are listed before its subfolders. Each subfolder recurses with
			// its name appended, for example .\Scripts\Items\.
			foreach(DirectoryInfo dir in directories)
			{
				AddFiles( sw, directory + dir.Name + "\\" );
			}
		}
	}
}
