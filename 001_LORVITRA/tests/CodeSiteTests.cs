/*
 * Starts a dispatcher process under mono on a free port as a shared xUnit class fixture, then
 * checks what the dispatcher prints for CodeSite calls. The first test sends one message of each
 * kind and finds the expected texts in the captured output in the order they were sent. The second
 * test shows that tracing turns itself off, both when nothing listens on the port and when a
 * dispatcher exits.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using LORVITRA.Debugging;
using Xunit;

namespace LORVITRA.Tests
{
	/// <summary>
	/// The CodeSite dispatcher stand-in of stubs/, started with mono on a free port.
	/// </summary>
	public class CodeSiteDispatcherServer : LocalServer
	{
		public CodeSiteDispatcherServer() : this(FreePort())
		{
		}

		/// <summary>
		/// The port goes both into the command line and to the base, so Port names the port the
		/// process was told to listen on.
		/// </summary>
		private CodeSiteDispatcherServer(int port) : base("mono", Arguments(port), port)
		{
		}

		/// <summary>
		/// Another dispatcher, on port.
		/// </summary>
		public static LocalServer Start(int port)
		{
			// Returns a plain LocalServer that the caller owns and must dispose, unlike the
			// fixture that xUnit disposes.
			return new LocalServer("mono", Arguments(port), port);
		}

		private static string Arguments(int port)
		{
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CodeSiteDispatcher.exe") + " " + port;
		}
	}

	public class CodeSiteTests : IClassFixture<CodeSiteDispatcherServer>
	{
		private CodeSiteDispatcherServer _Dispatcher;

		public CodeSiteTests(CodeSiteDispatcherServer dispatcher)
		{
			_Dispatcher = dispatcher;
		}

		[Fact]
		public void MessagesCheckpointsSeparatorsObjectsAndFilesReachTheDispatcher()
		{
			string file = Path.GetTempFileName();
			File.WriteAllText(file, "Zeile 1\nZeile 2\n");
			// Dispose sends what is queued before it returns.
			using (CodeSite codeSite = new CodeSite("Tests", Color.Red))
			{
				codeSite.Port = _Dispatcher.Port;
				codeSite.SendInfo("Hallo");
				codeSite.SendWarning("Achtung");
				codeSite.AddCheckPoint();
				codeSite.AddSeparator();
				codeSite.Send("Anzahl", (object)42);
				using (codeSite.EnterScope("Laden"))
					codeSite.SendError("Fehler");
				codeSite.SendTextFile("Datei", file);
				// The ten bytes of "ABCDEFGHIJ" fill one row of eight, so the expected second row
				// at offset 00000008 holds only 49 4A, followed by six "--" placeholders.
				codeSite.SendStreamAsHex("Daten", new MemoryStream(Encoding.ASCII.GetBytes("ABCDEFGHIJ")), true);
			}
			File.Delete(file);

			Assert.True(_Dispatcher.WaitFor("Memory (Memory): Daten"), _Dispatcher.Output);
			string[] expected = {
				"for Viewer",
				"[Tests #0000FF] Info: Hallo",
				"Warning: Achtung",
				"Checkpoint: Checkpoint #1",
				"Separator\n",
				"Info: System.Int32 Anzahl = 42",
				"EnterMethod: Laden\n",
				"Error: Fehler",
				"ExitMethod: Laden",
				"TextFile (Text File): Datei\n    | Zeile 1\n    | Zeile 2",
				"Memory (Memory): Daten\n    | 00000000: 41 42 43 44 45 46 47 48  | ABCDEFGH\n    | 00000008: 49 4A -- -- -- -- -- --  | IJ" };
			// Expected texts use "\n", so the output's platform line endings are turned into "\n"
			// before searching.
			string output = _Dispatcher.Output.Replace(Environment.NewLine, "\n");
			int at = 0;
			foreach (string text in expected)
			{
				// In the order sent.
				Assert.True(output.IndexOf(text, at) >= 0, text + " in " + output);
				// Each search starts where the previous text began, so two texts sent out of order
				// fail the assert.
				at = output.IndexOf(text, at);
			}
		}

		[Fact]
		public void WithoutDispatcherTracingTurnsItselfOff()
		{
			int port = LocalServer.FreePort();
			CodeSite codeSite = new CodeSite("Später");
			codeSite.Port = port;
			codeSite.SendInfo("ins Leere");
			// Polls at most 100 times, 50 ms apart, which allows about five seconds for the first
			// failed send to clear Enabled.
			for (int tries = 0; tries < 100 && codeSite.Enabled; tries++)
				System.Threading.Thread.Sleep(50);
			Assert.False(codeSite.Enabled);

			// Text messages stay off; checkpoints are still sent once a dispatcher is there.
			using (LocalServer late = CodeSiteDispatcherServer.Start(port))
			{
				codeSite.SendInfo("abgeschaltet");
				codeSite.AddCheckPoint();
				codeSite.Dispose();
				Assert.True(late.WaitFor("[Später #"), late.Output);
				Assert.DoesNotContain("Info", late.Output);
			}

			// A dispatcher that goes away turns tracing off as well, and the program goes on.
			CodeSite lost = new CodeSite("Verloren");
			using (LocalServer gone = CodeSiteDispatcherServer.Start(LocalServer.FreePort()))
			{
				lost.Port = gone.Port;
				lost.SendInfo("da");
				Assert.True(gone.WaitFor("Info: da"), gone.Output);
			}
			// Sends again on each pass until Enabled turns false after the dispatcher has exited,
			// with the same limit of 100 passes of 50 ms.
			for (int tries = 0; tries < 100 && lost.Enabled; tries++)
			{
				lost.SendInfo("weg");
				System.Threading.Thread.Sleep(50);
			}
			Assert.False(lost.Enabled);
			lost.Dispose();
		}
	}
}
