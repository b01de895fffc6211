using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LORVITRA.Tests
{
	/// <summary>
	/// A server on 127.0.0.1 that a test class starts for itself (vsftpd, lighttpd or a stand-in
	/// of stubs/) and ends when it is done, removing its folder. What the server prints is kept.
	/// </summary>
	public class LocalServer : IDisposable
	{
		private Process _Process;
		private StringBuilder _Output = new StringBuilder();
		private int _Port;
		private string _Folder;

		public LocalServer(string fileName, string arguments, int port) : this(fileName, arguments, port, null)
		{
		}

		public LocalServer(string fileName, string arguments, int port, string folder)
		{
			_Port = port;
			_Folder = folder;
			ProcessStartInfo info = new ProcessStartInfo(fileName, arguments);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			_Process = Process.Start(info);
			_Process.OutputDataReceived += Received;
			_Process.ErrorDataReceived += Received;
			_Process.BeginOutputReadLine();
			_Process.BeginErrorReadLine();
			for (int tries = 0; !Accepts(port); tries++)
			{
				if (tries == 100 || _Process.HasExited)
					throw new InvalidOperationException(fileName + " did not start: " + Output);
				Thread.Sleep(100);
			}
		}

		/// <summary>
		/// A port on 127.0.0.1 that nothing listens on now.
		/// </summary>
		public static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>
		/// A new empty folder below the temporary folder.
		/// </summary>
		public static string NewFolder(string name)
		{
			string folder = Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		public int Port
		{
			get { return _Port; }
		}

		public string Folder
		{
			get { return _Folder; }
		}

		public string Output
		{
			get
			{
				lock (_Output)
					return _Output.ToString();
			}
		}

		/// <summary>
		/// Waits up to ten seconds until the server has printed text.
		/// </summary>
		public bool WaitFor(string text)
		{
			for (int tries = 0; tries < 200; tries++)
			{
				if (Output.Contains(text))
					return true;
				Thread.Sleep(50);
			}
			return false;
		}

		public void Dispose()
		{
			if (!_Process.HasExited)
				_Process.Kill();
			_Process.WaitForExit();
			_Process.Dispose();
			if (_Folder != null)
				Directory.Delete(_Folder, true);
		}

		private static bool Accepts(int port)
		{
			try
			{
				using (new TcpClient("127.0.0.1", port))
					return true;
			}
			catch (SocketException)
			{
				return false;
			}
		}

		private void Received(object sender, DataReceivedEventArgs e)
		{
			if (e.Data != null)
			{
				lock (_Output)
					_Output.AppendLine(e.Data);
			}
		}
	}
}
