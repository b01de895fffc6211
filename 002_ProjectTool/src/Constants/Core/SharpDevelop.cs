/*
 * Holds the fixed text of a Server project file in the .prjx format as two line arrays. The
 * project's name and standard namespace are on the header's first line, and the references and
 * both build configurations are in projectEnd. Only the file entries written between the two
 * arrays change from one run to the next.
 */
namespace ProjectTool.Constants.Core
{
	/// <summary>
	/// SharpDevelop project (.prjx) named Server: the whole working directory, built as Server.exe.
	/// projectHeader comes before the file list, projectEnd after it.
	/// </summary>
	public class SharpDevelop
	{
		/// <summary>
		/// The Project element opened on the first line stays open until the last line of
		/// projectEnd. The Contents element opened here is closed by projectEnd's first line. The
		/// project file tests read back the name attribute and expect it to be Server.
		/// </summary>
		public static string[] projectHeader = new string[]
		{
			"<Project name=\"Server\" standardNamespace=\"Server\" description=\"\" newfilesearch=\"None\" enableviewstate=\"True\" version=\"1.1\" projecttype=\"C#\">",
			"  <Contents>",
		};

		/// <summary>
		/// Debug and Release differ only in debug information, optimization, the DEBUG symbol and
		/// the output folder, and both build an Exe whose assembly is named Server. The six
		/// framework references are taken from the global assembly cache, each named by its full
		/// assembly name and public key token.
		/// </summary>
		public static string[] projectEnd = new string[]
		{
			"  </Contents>",
			"  <References>",
			"    <Reference type=\"Gac\" refto=\"System, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" localcopy=\"False\" />",
			"    <Reference type=\"Gac\" refto=\"System.Data, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" localcopy=\"False\" />",
			"    <Reference type=\"Gac\" refto=\"System.Drawing, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a\" localcopy=\"False\" />",
			"    <Reference type=\"Gac\" refto=\"System.Web, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a\" localcopy=\"False\" />",
			"    <Reference type=\"Gac\" refto=\"System.Windows.Forms, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" localcopy=\"False\" />",
			"    <Reference type=\"Gac\" refto=\"System.Xml, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" localcopy=\"False\" />",
			"  </References>",
			"  <DeploymentInformation target=\"\" script=\"\" strategy=\"File\" />",
			"  <Configurations active=\"Debug\">",
			"    <Configuration runwithwarnings=\"True\" name=\"Debug\">",
			"      <CodeGeneration runtime=\"MsNet\" compiler=\"Csc\" warninglevel=\"4\" includedebuginformation=\"True\" optimize=\"False\" unsafecodeallowed=\"False\" generateoverflowchecks=\"False\" mainclass=\"\" target=\"Exe\" definesymbols=\"DEBUG;TRACE\" generatexmldocumentation=\"False\" />",
			"      <Execution commandlineparameters=\"\" consolepause=\"True\" />",
			"      <Output directory=\".\\bin\\Debug\" assembly=\"Server\" />",
			"    </Configuration>",
			"    <Configuration runwithwarnings=\"True\" name=\"Release\">",
			"      <CodeGeneration runtime=\"MsNet\" compiler=\"Csc\" warninglevel=\"4\" includedebuginformation=\"False\" optimize=\"True\" unsafecodeallowed=\"False\" generateoverflowchecks=\"False\" mainclass=\"\" target=\"Exe\" definesymbols=\"TRACE\" generatexmldocumentation=\"False\" />",
			"      <Execution commandlineparameters=\"\" consolepause=\"True\" />",
			"      <Output directory=\".\\bin\\Release\" assembly=\"Server\" />",
			"    </Configuration>",
			"  </Configurations>",
			"</Project>",
		};
	}
}
