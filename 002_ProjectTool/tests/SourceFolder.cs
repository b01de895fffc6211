using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace ProjectTool.Tests
{
	/// <summary>
	/// A temporary working directory holding a few .cs files (one beside the Scripts folder, the rest
	/// in Scripts and below) and one other file; the tool writes its project files here.
	/// </summary>
	public class SourceFolder : IDisposable
	{
		public static readonly string[] ScriptFiles = { @"Scripts\A.cs", @"Scripts\B.cs", @"Scripts\Sub\C.cs", @"Scripts\Sub\Deep\D.cs" };
		public static readonly string[] CoreFiles = { @"Top.cs", @"Scripts\A.cs", @"Scripts\B.cs", @"Scripts\Sub\C.cs", @"Scripts\Sub\Deep\D.cs" };

		private readonly string oldDirectory = Environment.CurrentDirectory;
		private readonly string path = System.IO.Path.Combine( System.IO.Path.GetTempPath(), "projecttool-" + Guid.NewGuid().ToString( "N" ) );

		public SourceFolder()
		{
			foreach ( string file in CoreFiles )
			{
				string full = System.IO.Path.Combine( path, file.Replace( '\\', '/' ) );
				Directory.CreateDirectory( System.IO.Path.GetDirectoryName( full ) );
				File.WriteAllText( full, "class X {}" );
			}
			File.WriteAllText( System.IO.Path.Combine( path, "Scripts/readme.txt" ), "not a source file" );
			Environment.CurrentDirectory = path;
		}

		/// <summary>
		/// Runs a step that writes project files. A write error shows a message box that waits for a
		/// click, so a step that has not ended after 30 seconds fails the test.
		/// </summary>
		public static void Run( Action step )
		{
			Assert.True( Task.Run( step ).Wait( 30000 ), "the step did not end: an error message box is showing" );
		}

		public void Dispose()
		{
			Environment.CurrentDirectory = oldDirectory;
			Directory.Delete( path, true );
		}
	}

	/// <summary>
	/// The tests change the process's working directory, so they do not run side by side.
	/// </summary>
	[CollectionDefinition( "Working directory" )]
	public class WorkingDirectoryCollection
	{
	}
}
