/*
 * Writes a VS2K5-style project: the header constants for Scripts or Core, then a Compile Include
 * line for every .cs file found recursively under the chosen root, then the end constants.
 * Failures during writing surface only as a message box.
 */
using System;
using System.IO;
using ProjectTool.Constants.Core;
using ProjectTool.Constants.Scripts;

namespace ProjectTool.Projects
{
	public class VS2K5
	{
		public static void WriteProject( string filename, bool scripts )
		{
			FileStream fs = new FileStream( filename, FileMode.Create, FileAccess.Write );
			StreamWriter sw = new StreamWriter( fs );
			try
			{
				if ( scripts == true )
				{
					foreach ( string str in ProjectTool.Constants.Scripts.VS2K5.projectHeader)
						sw.WriteLine( str );

					AddFiles( sw, ".\\Scripts\\" );

					foreach (string str in ProjectTool.Constants.Scripts.VS2K5.projectEnd)
						sw.WriteLine( str );

					sw.Close();
					fs.Close();
				}
				else
				{
					foreach ( string str in ProjectTool.Constants.Core.VS2K5.projectHeader )
						sw.WriteLine( str );

					AddFiles( sw, ".\\" );

					foreach (string str in ProjectTool.Constants.Core.VS2K5.projectEnd)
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

		/// <summary>
		/// Recurses depth-first, writing the files of a folder before descending into its
		/// subfolders, and flushes after each line so the written lines reach the file as the walk
		/// goes on.
		/// </summary>
		private static void AddFiles( StreamWriter sw, string directory )
		{
			DirectoryInfo d = new DirectoryInfo(directory);
			DirectoryInfo[] directories = d.GetDirectories();
			FileInfo[] files = d.GetFiles("*.cs");

			foreach(FileInfo file in files)
			{
				// For the root .\ and X.cs this yields .\\X.cs, which the Replace calls reduce to
				// X.cs.
				string filePath = (d+@"\"+file.Name);
				sw.WriteLine( "    <Compile Include=\"" + filePath.Replace(@"\\",@"\").Replace(@".\","") + "\" />" );
				sw.Flush();
			}

			foreach(DirectoryInfo dir in directories)
			{
				AddFiles( sw, directory + dir.Name + "\\" );
			}
		}
	}
}
