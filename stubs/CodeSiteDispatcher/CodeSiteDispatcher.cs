using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LORVITRA.Stubs
{
	/// <summary>
	/// Stand-in for the CodeSite dispatcher, the tracing tool's message router that cannot be had
	/// here. It listens on TCP localhost (port 3434 unless another is given) for what
	/// LORVITRA.Debugging.CodeSite sends and prints every message on standard output.
	/// Usage: CodeSiteDispatcher [port]
	/// </summary>
	public class CodeSiteDispatcher
	{
		private const int RegisterDispatchID = 41;
		private const int UnregisterDispatchID = 42;
		private const int Checkpoint = 3;

		private static readonly string[] _Kinds = {
			"Info", "Warning", "Error", "Checkpoint", "Object", "Stream", "StringList", "Property",
			"Note", "EnterMethod", "ExitMethod", "Separator", "InactiveSeparator", "Clear",
			"ScratchPad", "SaveLogFile", "Bitmap", "TextFile", "Window", "Memory", "MemoryStatus",
			"CustomStringList", "CustomGrid", "Reminder", "Level1", "Level2", "Level3", "Level4",
			"Level5", "Level6", "Level7", "Color", "Registry" };

		private static readonly Encoding _Encoding = Encoding.GetEncoding("ISO-8859-1");
		private static readonly object _Output = new object();
		private static int _Checkpoints = 0;

		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 3434;
			// "localhost" may resolve to either loopback address, so both are served.
			TcpListener[] listeners = { new TcpListener(IPAddress.Loopback, port), new TcpListener(IPAddress.IPv6Loopback, port) };
			foreach (TcpListener listener in listeners)
			{
				try
				{
					listener.Start();
					new Thread(Accept).Start(listener);
				}
				catch (SocketException)
				{
					if (listener == listeners[0])
						throw;
				}
			}
			Print("CodeSite dispatcher listening on port " + port);
		}

		/// <summary>
		/// Serves one connection after the other, so that the messages are printed in the order
		/// in which they came (a registration is not answered: the client goes on at once). A
		/// connection cut short is dropped.
		/// </summary>
		private static void Accept(object listener)
		{
			while (true)
			{
				try
				{
					Receive(((TcpListener)listener).AcceptTcpClient());
				}
				catch (IOException)
				{
				}
			}
		}

		/// <summary>
		/// A connection carries one registration (two lines, then the client closes) or one
		/// message, which is answered with one line.
		/// </summary>
		private static void Receive(TcpClient peer)
		{
			using (TcpClient client = peer)
			using (Stream stream = client.GetStream())
			{
				int type = ReadBigEndian(stream);
				if (type == RegisterDispatchID)
				{
					StreamReader reader = new StreamReader(stream, _Encoding);
					Print(String.Format("Register {0} for {1}", reader.ReadLine(), reader.ReadLine()));
					return;
				}
				BinaryReader packet = new BinaryReader(new MemoryStream(ReadExactly(stream, ReadBigEndian(stream))), _Encoding);
				int[] fixedData = new int[8];
				for (int i = 0; i < fixedData.Length; i++)
					fixedData[i] = packet.ReadInt32();
				string dispatchID = Field(packet, 42);
				string computer = Field(packet, 16);
				string application = Field(packet, 41);
				string category = Field(packet, 41);
				int color = packet.ReadInt32();
				string typeName = Field(packet, 41);
				string message = _Encoding.GetString(packet.ReadBytes(fixedData[4]));
				string data = _Encoding.GetString(packet.ReadBytes(fixedData[5]));
				Print(Describe(type, fixedData[1], computer, application, category, color, typeName, message, data));
				byte[] reply = _Encoding.GetBytes("OK\r\n");
				stream.Write(reply, 0, reply.Length);
			}
		}

		private static string Describe(int type, int time, string computer, string application, string category, int color, string typeName, string message, string data)
		{
			string kind = type == UnregisterDispatchID ? "Unregister" : type >= 0 && type < _Kinds.Length ? _Kinds[type] : "Type" + type;
			if (type == Checkpoint)
				message = "Checkpoint #" + Interlocked.Increment(ref _Checkpoints);
			StringBuilder text = new StringBuilder();
			text.AppendFormat("{0:hh\\:mm\\:ss\\.fff} {1}@{2} [{3} #{4:X6}] {5}", TimeSpan.FromMilliseconds(time), application, computer, category, color, kind);
			if (typeName.Length > 0)
				text.AppendFormat(" ({0})", typeName);
			if (message.Length > 0)
				text.Append(": ").Append(message);
			foreach (string line in data.Split('\n'))
			{
				if (line.TrimEnd('\r').Length > 0)
					text.Append(Environment.NewLine).Append("    | ").Append(line.TrimEnd('\r'));
			}
			return text.ToString();
		}

		private static string Field(BinaryReader packet, int length)
		{
			return _Encoding.GetString(packet.ReadBytes(length)).TrimEnd('\0');
		}

		private static int ReadBigEndian(Stream stream)
		{
			byte[] b = ReadExactly(stream, 4);
			return b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3];
		}

		private static byte[] ReadExactly(Stream stream, int count)
		{
			byte[] buffer = new byte[count];
			for (int done = 0, got; done < count; done += got)
			{
				got = stream.Read(buffer, done, count - done);
				if (got == 0)
					throw new EndOfStreamException();
			}
			return buffer;
		}

		private static void Print(string text)
		{
			lock (_Output)
				Console.WriteLine(text);
		}
	}
}
