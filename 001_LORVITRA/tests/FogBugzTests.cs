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
		private static string _Folder;

		public FogBugzServer() : this(new Uri(ConfigurationManager.AppSettings["fogbugzurl"]))
		{
		}

		private FogBugzServer(Uri url) : base("mono", Arguments(url), url.Port)
		{
		}

		private static string Arguments(Uri url)
		{
			_Folder = NewFolder("lorvitra-fogbugz");
			return String.Format("{0} http://{1}:{2}/ {3}", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FogBugzEndpoint.exe"), url.Host, url.Port, _Folder);
		}

		/// <summary>
		/// All reports kept so far.
		/// </summary>
		public string Reports
		{
			get { return String.Concat(Array.ConvertAll(Directory.GetFiles(_Folder), File.ReadAllText)); }
		}

		public override void Dispose()
		{
			base.Dispose();
			Directory.Delete(_Folder, true);
		}
	}

	public class FogBugzTests : IClassFixture<FogBugzServer>
	{
		private FogBugzServer _Server;

		public FogBugzTests(FogBugzServer server)
		{
			_Server = server;
		}

		[Fact]
		public void SubmitDescriptionWithTheAppSettings()
		{
			BugReport report = new BugReport();
			report.Description = "Speichern schlägt fehl";
			report.ExtraInformation = "Nach dem Öffnen";
			report.Email = "tester@localhost";
			Assert.StartsWith("New case ", report.Submit());
			Assert.Contains("Description: Speichern schlägt fehl\nUser: LORVITRA Tests, Project: LORVITRA, Area: Tests, Email: tester@localhost\nNach dem Öffnen", _Server.Reports.Replace("\r", ""));

			// Without ForceNewBug the tracker adds a known bug to its case.
			Assert.StartsWith("Report added to case ", BugReport.Submit("LORVITRA", "Tests", "Speichern schlägt fehl", null, null, false));
		}

		[Fact]
		public void SubmitException()
		{
			string url = ConfigurationManager.AppSettings["fogbugzurl"];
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
			File.WriteAllText(config, "<configuration><appSettings><add key=\"fogbugzusername\" value=\"Tester\" /></appSettings></configuration>");
			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
			setup.ConfigurationFile = config;
			AppDomain domain = AppDomain.CreateDomain("without fogbugzurl", null, setup);
			try
			{
				ConfigurationException e = Assert.Throws<ConfigurationException>(delegate { domain.DoCallBack(NewBugReport); });
				Assert.Equal("The application setting \"fogbugzurl\" is missing or empty.", e.Message);
			}
			finally
			{
				AppDomain.Unload(domain);
				File.Delete(config);
			}
		}

		private static void NewBugReport()
		{
			new BugReport();
		}
	}
}
