/*
 * Holds the fixed text of a Scripts project file in the .prjx format as two line arrays. It
 * follows the Core layout, but it builds a Library named Scripts and adds Server.exe as a
 * reference. Only the file entries between header and end change.
 */
namespace ProjectTool.Constants.Scripts
{
	/// <summary>
	/// SharpDevelop project (.prjx) named Scripts: the Scripts folder, a library built against Server.exe.
	/// projectHeader comes before the file list, projectEnd after it.
	/// </summary>
	public class SharpDevelop
	{
		/// <summary>
		/// Has the same layout as the Core header, with Scripts as both the name and the standard
		/// namespace. When the Scripts project is written, the project file tests expect the name
		/// attribute to read Scripts.
		/// </summary>
		public static string[] projectHeader = new string[]
		{
			"<Project name=\"Scripts\" standardNamespace=\"Scripts\" description=\"\" newfilesearch=\"None\" enableviewstate=\"True\" version=\"1.1\" projecttype=\"C#\">",
			"  <Contents>",
		};

		/// <summary>
		/// The seventh reference, of type Assembly rather than Gac, points at the relative path
		/// .\Server.exe, so Server.exe has to be found there for the project to compile against it.
		/// Both configurations set target Library and assembly Scripts, and in every other way they
		/// match the Core end.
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
			"    <Reference type=\"Assembly\" refto=\".\\Server.exe\" localcopy=\"False\" />",
			"  </References>",
			"  <DeploymentInformation target=\"\" script=\"\" strategy=\"File\" />",
			"  <Configurations active=\"Debug\">",
			"    <Configuration runwithwarnings=\"True\" name=\"Debug\">",
			"      <CodeGeneration runtime=\"MsNet\" compiler=\"Csc\" warninglevel=\"4\" includedebuginformation=\"True\" optimize=\"False\" unsafecodeallowed=\"False\" generateoverflowchecks=\"False\" mainclass=\"\" target=\"Library\" definesymbols=\"DEBUG;TRACE\" generatexmldocumentation=\"False\" />",
			"      <Execution commandlineparameters=\"\" consolepause=\"True\" />",
			"      <Output directory=\".\\bin\\Debug\" assembly=\"Scripts\" />",
			"    </Configuration>",
			"    <Configuration runwithwarnings=\"True\" name=\"Release\">",
			"      <CodeGeneration runtime=\"MsNet\" compiler=\"Csc\" warninglevel=\"4\" includedebuginformation=\"False\" optimize=\"True\" unsafecodeallowed=\"False\" generateoverflowchecks=\"False\" mainclass=\"\" target=\"Library\" definesymbols=\"TRACE\" generatexmldocumentation=\"False\" />",
			"      <Execution commandlineparameters=\"\" consolepause=\"True\" />",
			"      <Output directory=\".\\bin\\Release\" assembly=\"Scripts\" />",
			"    </Configuration>",
			"  </Configurations>",
			"</Project>",
		};
	}
}
