/*
 * Writes each project format for both the Core and the Scripts project into a fresh temporary
 * folder, loads the result as XML, and checks the project name and the set of listed files. A load
 * failure means the constant header, the file entries and the end did not form one well-formed
 * document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Xunit;

namespace ProjectTool.Tests
{
	[Collection( "Working directory" )]
	public class ProjectFileTests
	{
		/// <summary>
		/// Maps each format name in the test data to the writer under test. The string argument is
		/// the output file name, and true selects the Scripts project instead of the Core one.
		/// </summary>
		private static readonly Dictionary<string, Action<string, bool>> writers = new Dictionary<string, Action<string, bool>>
		{
			{ "VS2K2", ProjectTool.Projects.VS2K2.WriteProject },
			{ "VS2K3", ProjectTool.Projects.VS2K3.WriteProject },
			{ "VS2K5", ProjectTool.Projects.VS2K5.WriteProject },
			{ "SharpDevelop", ProjectTool.Projects.SharpDevelop.WriteProject },
		};

		// Per format: the XPath of the project's name and of each listed file's path.
		private static readonly Dictionary<string, string[]> paths = new Dictionary<string, string[]>
		{
			{ "VS2K2", new[] { "/VisualStudioProject/CSHARP/Build/Settings/@AssemblyName", "/VisualStudioProject/CSHARP/Files/Include/File/@RelPath" } },
			{ "VS2K3", new[] { "/VisualStudioProject/CSHARP/Build/Settings/@AssemblyName", "/VisualStudioProject/CSHARP/Files/Include/File/@RelPath" } },
			{ "VS2K5", new[] { "/*[local-name()='Project']/*[local-name()='PropertyGroup']/*[local-name()='AssemblyName']", "/*[local-name()='Project']/*[local-name()='ItemGroup']/*[local-name()='Compile']/@Include" } },
			{ "SharpDevelop", new[] { "/Project/@name", "/Project/Contents/File/@name" } },
		};

		/// <summary>
		/// Each format runs once with the Scripts project and once with the Core project, eight
		/// cases in all.
		/// </summary>
		[Theory]
		[InlineData( "VS2K2", true )]
		[InlineData( "VS2K2", false )]
		[InlineData( "VS2K3", true )]
		[InlineData( "VS2K3", false )]
		[InlineData( "VS2K5", true )]
		[InlineData( "VS2K5", false )]
		[InlineData( "SharpDevelop", true )]
		[InlineData( "SharpDevelop", false )]
		public void WrittenProjectIsWellFormedAndListsEveryFile( string format, bool scripts )
		{
			using ( new SourceFolder() )
			{
				// Out.proj is written into the temporary folder that the SourceFolder constructor
				// made the working directory.
				SourceFolder.Run( () => writers[format]( "Out.proj", scripts ) );

				XmlDocument doc = new XmlDocument();
				doc.Load( "Out.proj" );
				// Takes the first match of the name path: the AssemblyName element's text for
				// VS2K5, and an attribute value for the other formats.
				Assert.Equal( scripts ? "Scripts" : "Server", doc.SelectSingleNode( paths[format][0] ).InnerText );
				// Strips one leading .\ so that entries written with or without it compare alike.
				// For example, .\Top.cs becomes Top.cs.
				string[] listed = doc.SelectNodes( paths[format][1] ).Cast<XmlNode>().Select( n => n.Value.StartsWith( @".\" ) ? n.Value.Substring( 2 ) : n.Value ).ToArray();
				// Both sides are sorted, so order in the file does not matter, but any extra entry
				// such as Scripts\readme.txt, any duplicate or any missing file fails. For the
				// Scripts project, Top.cs must be absent.
				Assert.Equal( ( scripts ? SourceFolder.ScriptFiles : SourceFolder.CoreFiles ).OrderBy( f => f ), listed.OrderBy( f => f ) );
			}
		}
	}
}
