/*
 * Holds the fixed text of a Scripts project file in the MSBuild format as two line arrays. It
 * matches the Core MSBuild header except for the Library output, the Scripts names and the extra
 * Server reference, and it leaves an ItemGroup open for the file entries.
 */
namespace ProjectTool.Constants.Scripts
{
	/// <summary>
	/// Visual Studio 2005 (MSBuild) project named Scripts: the Scripts folder, a library built against Server.exe.
	/// projectHeader comes before the file list, projectEnd after it.
	/// </summary>
	public class VS2K5
	{
		/// <summary>
		/// The Server reference is the only one with a child element: its HintPath Server.exe is
		/// resolved relative to the project file. Everything is in the MSBuild namespace, so the
		/// tests match elements by local name. The last line opens the ItemGroup that projectEnd
		/// closes.
		/// </summary>
		public static string[] projectHeader = new string[]
		{
			"<Project DefaultTargets=\"Build\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">",
			"  <PropertyGroup>",
			"    <Configuration Condition=\" '$(Configuration)' == '' \">Debug</Configuration>",
			"    <Platform Condition=\" '$(Platform)' == '' \">AnyCPU</Platform>",
			"    <ProductVersion>8.0.50727</ProductVersion>",
			"    <SchemaVersion>2.0</SchemaVersion>",
			"    <ProjectGuid>{0F1E8B70-AACF-48C1-AE9E-F7BA11DC744A}</ProjectGuid>",
			"    <OutputType>Library</OutputType>",
			"    <RootNamespace>Scripts</RootNamespace>",
			"    <AssemblyName>Scripts</AssemblyName>",
			"  </PropertyGroup>",
			"  <PropertyGroup Condition=\" '$(Configuration)|$(Platform)' == 'Debug|AnyCPU' \">",
			"    <DebugSymbols>true</DebugSymbols>",
			"    <DebugType>full</DebugType>",
			"    <Optimize>false</Optimize>",
			"    <OutputPath>bin\\Debug\\</OutputPath>",
			"    <DefineConstants>DEBUG;TRACE</DefineConstants>",
			"  </PropertyGroup>",
			"  <PropertyGroup Condition=\" '$(Configuration)|$(Platform)' == 'Release|AnyCPU' \">",
			"    <DebugType>pdbonly</DebugType>",
			"    <Optimize>true</Optimize>",
			"    <OutputPath>bin\\Release\\</OutputPath>",
			"    <DefineConstants>TRACE</DefineConstants>",
			"  </PropertyGroup>",
			"  <ItemGroup>",
			"    <Reference Include=\"System\" />",
			"    <Reference Include=\"System.Data\" />",
			"    <Reference Include=\"System.Drawing\" />",
			"    <Reference Include=\"System.Web\" />",
			"    <Reference Include=\"System.Windows.Forms\" />",
			"    <Reference Include=\"System.Xml\" />",
			"    <Reference Include=\"Server\">",
			"      <HintPath>Server.exe</HintPath>",
			"    </Reference>",
			"  </ItemGroup>",
			"  <ItemGroup>",
		};

		/// <summary>
		/// Closes the file ItemGroup and imports the C# targets from the MSBuild bin path. Those
		/// targets provide the default Build target named in the header.
		/// </summary>
		public static string[] projectEnd = new string[]
		{
			"  </ItemGroup>",
			"  <Import Project=\"$(MSBuildBinPath)\\Microsoft.CSharp.targets\" />",
			"</Project>",
		};
	}
}
