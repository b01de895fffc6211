/*
 * Holds the fixed text of a Scripts project file in the VS2K2 format as two line arrays. It is a
 * Library named Scripts with a ProjectGuid different from the Server projects', and its references
 * add Server to the framework assemblies.
 */
namespace ProjectTool.Constants.Scripts
{
	/// <summary>
	/// Visual Studio .NET 2002 project named Scripts: the Scripts folder, a library built against Server.exe.
	/// projectHeader comes before the file list, projectEnd after it.
	/// </summary>
	public class VS2K2
	{
		/// <summary>
		/// Compared with the Core header, OutputType is Library and RootNamespace is Scripts. A
		/// seventh reference names the Server assembly with HintPath Server.exe, which is resolved
		/// relative to the project file. The last two lines open Files and Include, which
		/// projectEnd closes.
		/// </summary>
		public static string[] projectHeader = new string[]
		{
			"<VisualStudioProject>",
			"    <CSHARP ProjectType = \"Local\" ProductVersion = \"7.0.9466\" SchemaVersion = \"1.0\" ProjectGuid = \"{0F1E8B70-AACF-48C1-AE9E-F7BA11DC744A}\">",
			"        <Build>",
			"            <Settings AssemblyName = \"Scripts\" OutputType = \"Library\" RootNamespace = \"Scripts\">",
			"                <Config Name = \"Debug\" DebugSymbols = \"true\" DefineConstants = \"DEBUG;TRACE\" Optimize = \"false\" OutputPath = \"bin\\Debug\\\" WarningLevel = \"4\" />",
			"                <Config Name = \"Release\" DebugSymbols = \"false\" DefineConstants = \"TRACE\" Optimize = \"true\" OutputPath = \"bin\\Release\\\" WarningLevel = \"4\" />",
			"            </Settings>",
			"            <References>",
			"                <Reference Name = \"System\" AssemblyName = \"System\" />",
			"                <Reference Name = \"System.Data\" AssemblyName = \"System.Data\" />",
			"                <Reference Name = \"System.Drawing\" AssemblyName = \"System.Drawing\" />",
			"                <Reference Name = \"System.Web\" AssemblyName = \"System.Web\" />",
			"                <Reference Name = \"System.Windows.Forms\" AssemblyName = \"System.Windows.Forms\" />",
			"                <Reference Name = \"System.Xml\" AssemblyName = \"System.Xml\" />",
			"                <Reference Name = \"Server\" AssemblyName = \"Server\" HintPath = \"Server.exe\" />",
			"            </References>",
			"        </Build>",
			"        <Files>",
			"            <Include>",
		};

		/// <summary>
		/// Identical to the Core VS2K2 end: closes Include, Files, CSHARP and VisualStudioProject,
		/// the four elements the header leaves open.
		/// </summary>
		public static string[] projectEnd = new string[]
		{
			"            </Include>",
			"        </Files>",
			"    </CSHARP>",
			"</VisualStudioProject>",
		};
	}
}
