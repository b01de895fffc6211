/*
 * Starts a FogBugz endpoint process under mono as a shared class fixture, at the host and port of
 * the test configuration's fogbugzurl setting. It reads back the reports that the endpoint writes
 * into its own folder. Submissions that depend on app settings run in a new application domain
 * that is given a configuration file. The tests check the status text that each submission returns
 * and the content of the stored reports.
 */
using System;
using System.Configuration;
using System.IO;
using LORVITRA.Debugging.FogBUGZ;
using Xunit;

namespace LORVITRA.Tests
{
	/// <summary>
	/// The FogBugz endpoint stand-in of stubs/, started with mono at the fogbugzurl of App.config;
	/// Reports gives what it kept.
	/// </summary>
	public class FogBugzServer : LocalServer
	{
		public FogBugzServer() : this(new Uri(Url), NewFolder("lorvitra-fogbugz"))
		{
		}

		/// <summary>
		/// The fogbugzurl of the test assembly's App.config.
		/// </summary>
		public static string Url
		{
			get
			{
				ExeConfigurationFileMap map = new ExeConfigurationFileMap();
				map.ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
				return ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None).AppSettings.Settings["fogbugzurl"].Value;
			}
		}

		private FogBugzServer(Uri url, string folder) : base("mono", String.Format("{0} http://{1}:{2}/ {3}", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FogBugzEndpoint.exe"), url.Host, url.Port, folder), url.Port, folder)
		{
		}

		/// <summary>
		/// All reports kept so far.
		/// </summary>
		public string Reports
		{
			// Joins the text of every file in the folder, in the order Directory.GetFiles returns
			// them, so assertions search with Contains rather than at fixed positions.
			get { return String.Concat(Array.ConvertAll(Directory.GetFiles(Folder), File.ReadAllText)); }
		}
	}

	public class FogBugzTests : IClassFixture<FogBugzServer>
	{
		private FogBugzServer _Server;

		public FogBugzTests(FogBugzServer server)
		{
			_Server = server;
		}

		/// <summary>
		/// An application domain with its own configuration file, as a program of its own has. In
		/// the test runner's domain Mono stops reading the app settings once System.Web has been
		/// used (by HttpTests).
		/// </summary>
		private static AppDomain NewProgramDomain(string configurationFile)
		{
			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
			setup.ConfigurationFile = configurationFile;
			return AppDomain.CreateDomain("FogBugzTests", null, setup);
		}

		[Fact]
		public void SubmitDescriptionWithTheAppSettings()
		{
			// Gives the new domain the runner's own configuration file, so it sees the same
			// fogbugzurl as the fixture.
			AppDomain program = NewProgramDomain(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
			try
			{
				// Results come back through SetData and GetData, because the callback runs in the
				// other domain.
				program.DoCallBack(SubmitDescription);
				Assert.StartsWith("New case ", (string)program.GetData("first"));
				// Without ForceNewBug the tracker adds a known bug to its case.
				Assert.StartsWith("Report added to case ", (string)program.GetData("second"));
			}
			finally
			{
				AppDomain.Unload(program);
			}
			// Stored reports may contain "\r\n", so every "\r" is removed before the multi-line
			// text is matched.
			Assert.Contains("Description: Speichern schlägt fehl\nUser: LORVITRA Tests, Project: LORVITRA, Area: Tests, Email: tester@localhost\nNach dem Öffnen", _Server.Reports.Replace("\r", ""));
		}

		private static void SubmitDescription()
		{
			BugReport report = new BugReport();
			report.Description = "Speichern schlägt fehl";
			report.ExtraInformation = "Nach dem Öffnen";
			report.Email = "tester@localhost";
			AppDomain.CurrentDomain.SetData("first", report.Submit());
			// Sends the same description as the first report, so the endpoint treats it as a known
			// bug.
			AppDomain.CurrentDomain.SetData("second", BugReport.Submit("LORVITRA", "Tests", "Speichern schlägt fehl", null, null, false));
		}

		[Fact]
		public void SubmitException()
		{
			string url = FogBugzServer.Url;
			// Submits the same exception twice, and each answer must still begin with "New case ".
			for (int i = 0; i < 2; i++)
			{
				try
				{
					throw new InvalidOperationException("kaputt", new IOException("Platte voll"));
				}
				catch (Exception ex)
				{
					Assert.StartsWith("New case ", BugReport.Submit(url, "Tester", "LORVITRA", "Tests", null, ex, false, true, true));
				}
			}
			string reports = _Server.Reports.Replace("\r", "");
			Assert.Contains("Description: InvalidOperationException HResult=-2146233079 (LORVITRA.Tests.FogBugzTests.SubmitException", reports);
			Assert.Contains("Stack trace:\nat LORVITRA.Tests.FogBugzTests.SubmitException ()", reports);
			Assert.Contains("Message=kaputt", reports);
			Assert.Contains("Inner exception: Message=Platte voll", reports);
			Assert.Contains("Assemblies:", reports);
		}

		[Fact]
		public void MissingUrlSetting()
		{
			string config = Path.GetTempFileName();
			// The configuration has a user name but no fogbugzurl, which is the setting whose
			// absence this test checks.
			File.WriteAllText(config, "<configuration><appSettings><add key=\"fogbugzusername\" value=\"Tester\" /></appSettings></configuration>");
			AppDomain program = NewProgramDomain(config);
			try
			{
				// The exception thrown by the constructor in the other domain comes back out of
				// DoCallBack, where Assert.Throws catches it.
				ConfigurationException e = Assert.Throws<ConfigurationException>(delegate { program.DoCallBack(NewBugReport); });
				Assert.Equal("The application setting \"fogbugzurl\" is missing or empty.", e.Message);
			}
			finally
			{
				// The domain is unloaded before its configuration file is deleted.
				AppDomain.Unload(program);
				File.Delete(config);
			}
		}

		private static void NewBugReport()
		{
			new BugReport();
		}
	}
}
