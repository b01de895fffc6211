/*
 * Holds the fixed text of a Server project file in the MSBuild format as two line arrays. The
 * header sets Debug and AnyCPU as defaults when the build names none, then adds the properties for
 * each configuration and the framework references. It ends by opening the ItemGroup that holds the
 * file entries.
 */
namespace ProjectTool.Constants.Core
{
	/// <summary>
	/// Visual Studio 2005 (MSBuild) project named Server: the whole working directory, built as Server.exe.
	/// projectHeader comes before the file list, projectEnd after it.
	/// </summary>
	public class VS2K5
	{
		/// <summary>
		/// Every element is in the MSBuild namespace, so the project file tests find AssemblyName
		/// by local name rather than by a plain path. Release has no DebugSymbols element, only
		/// DebugType pdbonly. The last line opens the ItemGroup that projectEnd's first line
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
			"    <ProjectGuid>{42A30184-8A60-4A78-A474-572D2ED299EB}</ProjectGuid>",
			"    <OutputType>Exe</OutputType>",
			"    <RootNamespace>Server</RootNamespace>",
			"    <AssemblyName>Server</AssemblyName>",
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
			"  </ItemGroup>",
			"  <ItemGroup>",
		};

		/// <summary>
		/// Closes the file ItemGroup and then imports the C# targets from the MSBuild bin path.
		/// Those targets supply the Build target that the header names as the default, so without
		/// the import there is no Build target to run.
		/// </summary>
		public static string[] projectEnd = new string[]
		{
			"  </ItemGroup>",
			"  <Import Project=\"$(MSBuildBinPath)\\Microsoft.CSharp.targets\" />",
			"</Project>",
		};
	}
}
