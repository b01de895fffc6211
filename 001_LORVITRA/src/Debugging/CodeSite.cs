/*
 * Sends debug log messages to an external dispatcher over TCP, by default to localhost on port
 * 3434. The public Send, Enter, Exit and Write methods turn their arguments into text and pass
 * them to InternalSend. InternalSend packs a binary record with a header, a timestamp, process and
 * thread ids and fixed-width name fields, then queues the bytes. A background thread, started
 * lazily on the first send, takes records from the queue, registers once with the dispatcher under
 * a per-instance GUID and writes each record on a fresh TCP connection. Changing the host, port or
 * destination stops and restarts that thread, and disposing or disabling stops it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.IO;
using System.Diagnostics;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using LORVITRA.Threading;

namespace LORVITRA.Debugging
{
	/// <summary>
	/// Derives from Component so it can sit on a designer; the designer defaults on the properties
	/// below match the values the constructor sets.
	/// </summary>
	public class CodeSite : Component
	{
		const int DefaultCodeSitePort = 3434;

        /// <summary>
        /// Shared instance returned by Global; it is built with the parameterless constructor, so
        /// its category is empty and it targets localhost on the default port.
        /// </summary>
        private static CodeSite _Global = new CodeSite();
        /// <summary>
        /// When false, the private SendMessage overloads drop text messages; Connect also sets it
        /// to false when it cannot reach a dispatcher, which silences later text messages from this
        /// instance.
        /// </summary>
        private bool _Enabled = true;
	    public CodeSite()
		{
            // Every string, in records and in the registration lines, is encoded in ISO-8859-1 at
            // one byte per character, so the fixed-width field sizes used later are also character
            // counts.
            _Encoding = Encoding.GetEncoding("ISO-8859-1");
            // A fresh GUID per instance identifies this sender; it is sent at registration and
            // repeated in every record.
            _DispatchID = Guid.NewGuid();
            // GetEntryAssembly returns null when there is no managed entry point, and placeholder
            // names are then used instead of the machine and assembly names.
            if (DesignMode || System.Reflection.Assembly.GetEntryAssembly() == null) {
                _ComputerName = "DevelopmentMachine";
                _ApplicationName = "DevelopmentApplication";
            } else {
                _ComputerName = Environment.MachineName;
                _ApplicationName = System.Reflection.Assembly.GetEntryAssembly().GetName().Name;
            }
            _Category = String.Empty;
            _CategoryColor = SystemColors.Window;
            _DestinationDetails = String.Empty;
            _HostName = "localhost";
            _Port = DefaultCodeSitePort;
            _MessageQueue = new SynchronizedQueue(csmUser);
		}

		public CodeSite(string category) : this()
		{
            // Null is rejected, but an empty string is accepted and equals the default category.
            if (category == null)
                throw new ArgumentNullException("category");
			_Category = category;
		}

		public CodeSite(string category, System.Drawing.Color categoryColor) : this(category)
		{
			_CategoryColor = categoryColor;
		}

		/// <summary>
		/// True from a successful registration in InternalConnect until a failed send or
		/// Disconnect; only the background thread changes it during sending.
		/// </summary>
		private Guid _DispatchID;
		private bool _Connected;
		private string _ComputerName;
		private string _ApplicationName;
		private string _Category;

		private bool _Disposed;
		private System.Drawing.Color _CategoryColor;
		private string _DestinationDetails;
        private System.Text.Encoding _Encoding;
        private const int csmFirst = 0;
		private string _HostName;
        private int _Port;

		/// <summary>
		/// Carries finished record byte arrays, plus null as the stop signal that AbortThread
		/// enqueues.
		/// </summary>
		private SynchronizedQueue _MessageQueue;
		private Thread _BackgroundThread;
		
		/// <summary>
		/// Message type codes; each record carries one in its header and again in its fixed data.
		/// </summary>
		private const int csmInfo = 0;
		private const int csmWarning = 1;
		private const int csmError = 2;
		private const int csmCheckpoint = 3;
		private const int csmObject = 4;
		private const int csmStream = 5;
		private const int csmStringList = 6;
		private const int csmProperty = 7;
		private const int csmNote = 8;
		private const int csmEnterMethod = 9;
		private const int csmExitMethod = 10;
		private const int csmSeparator = 11;
		private const int csmInactiveSeparator = 12;
		private const int csmClear = 13;
		private const int csmScratchPad = 14;
		private const int csmSaveLogFile = 15;
		private const int csmBitmap = 16;
		private const int csmTextFile = 17;
		private const int csmWindow = 18;
		private const int csmMemory = 19;
		private const int csmMemoryStatus = 20;
		private const int csmCustomStringList = 21;
		private const int csmCustomGrid = 22;
		private const int csmReminder = 23;
		private const int csmLevel1 = 24;
		private const int csmLevel2 = 25;
		private const int csmLevel3 = 26;
		private const int csmLevel4 = 27;
		private const int csmLevel5 = 28;
		private const int csmLevel6 = 29;
		private const int csmLevel7 = 30;
		/// <summary>
		/// The colour codes reuse the values 24 to 30 of the level codes, so csmLevel1 and csmRed,
		/// for example, are the same code.
		/// </summary>
		private const int csmRed = 24;
		private const int csmOrange = 25;
		private const int csmYellow = 26;
		private const int csmGreen = 27;
		private const int csmBlue = 28;
		private const int csmIndigo = 29;
		private const int csmViolet = 30;
		private const int csmColor = 31;
		private const int csmRegistry = 32;
		private const int csmLast = 32;

		private const int csmDispatcherBase = 40;
        /// <summary>
        /// Control codes for the dispatcher: 41 registers this instance's GUID in InternalConnect,
        /// and 42 unregisters it in Disconnect.
        /// </summary>
        private const int csmRegisterDispatchID = 41;
        private const int csmUnregisterDispatchID = 42;
    
		
		private const int csmCustom = 100;

        private const int csmReserved = 100;
        private const int csmUser = 1000;
        private const int csmPublic = 33000;

		/// <summary>
		/// Stops the background thread: the null item makes BackgroundCode leave its loop, Join
		/// waits for that, and any items still queued are then cleared. With no thread running, it
		/// does nothing.
		/// </summary>
		private void AbortThread()
		{
			if (_BackgroundThread != null)
			{
				_MessageQueue.Enqueue(null);
				_BackgroundThread.Join();
				_BackgroundThread = null;
				_MessageQueue.Clear(false);
			}
		}

		private void StartThread()
		{
			// Marked as a background thread so it does not keep the process alive.
			_BackgroundThread = new Thread(new ThreadStart(this.BackgroundCode));
			_BackgroundThread.Name = "CodeSite Message Dispatcher";
			_BackgroundThread.Priority = ThreadPriority.BelowNormal;
		    _BackgroundThread.IsBackground = true;
			_BackgroundThread.Start();
		}

		/// <summary>
		/// Runs on the dispatcher thread until it dequeues null. Registration is lazy: it happens
		/// before the first record and again after any send failure, because a failure clears
		/// _Connected.
		/// </summary>
		private void BackgroundCode()
		{
            try {
                while (true) {
                    byte[] message;
                    object messageData = _MessageQueue.Dequeue();
                    if (messageData == null)
					break;
                    // Connect leaves _Connected false when registration fails, and may then also
                    // clear _Enabled so that text messages stop being queued.
                    if (!_Connected)
                        Connect();
                    // Without a dispatcher the registration failed, and the message is dropped.
                    if (!_Connected)
                        continue;
                    message = (byte[]) messageData;
                    try {
                        // Each record uses its own TCP connection: it writes the bytes, then
                        // blocks until one line comes back, which is read and ignored as an
                        // acknowledgement.
                        using (TcpClient peer = new TcpClient(_HostName, _Port)) {
                            using (System.IO.Stream stream = peer.GetStream()) {
                                stream.Write(message, 0, message.Length);
                                using (StreamReader reader = new StreamReader(stream, _Encoding)) {
                                    reader.ReadLine();
                                }
                            }
                        }
                    } catch (SocketException) {
                        // The dispatcher has gone away: the message is dropped, and the next one
                        // registers again.
                        _Connected = false;
                    } catch (IOException) {
                        // An IOException from the stream, such as the peer closing it during the
                        // write, is handled the same way as a socket failure.
                        _Connected = false;
                    }
                }
            } finally {
                // On exit an unregister record is queued through Disconnect, but only if this
                // instance is still registered.
                if (_Connected)
                    Disconnect();
            }
        }

        /// <summary>
        /// Registers this instance by sending a 4-byte header that holds 41 as a big-endian int
        /// (only the last byte is set), then the GUID in upper-case parenthesised "P" form and the
        /// destination, each on its own line. Socket failures propagate and leave _Connected
        /// unchanged.
        /// </summary>
        private void InternalConnect() {
            using (TcpClient peer = new TcpClient(_HostName, _Port)) {
                using (System.IO.Stream stream = peer.GetStream()) {
                    byte[] dispatcherHeader = new byte[4];
                    dispatcherHeader[3] = ((Byte)(csmRegisterDispatchID));
                    stream.Write(dispatcherHeader, 0, 4);
                    using (StreamWriter writer = new StreamWriter(stream, _Encoding)) {
                        writer.WriteLine(_DispatchID.ToString("P").ToUpper()); // dispatcher ID
      
                        // An empty DestinationDetails sends the literal destination Viewer.
                        if (_DestinationDetails.Length > 0)
                            writer.WriteLine(_DestinationDetails); // destination
                        else
                            writer.WriteLine("Viewer");
                    }
                }
            }
            // Reached only if the writes above did not throw; disposing the StreamWriter flushes
            // both lines before the connection closes.
            _Connected = true;
        }
        /// <summary>
        /// Reads an executable path from the local machine registry and launches it so that Connect
        /// can retry. Returns false if the key or the value is missing, or if Process.Start fails
        /// with the one error code tested below; any other start failure is rethrown.
        /// </summary>
        private bool StartDispatcher() {
            RegistryKey regkey;
            regkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Raize\\CodeSite\\2.0");
            if (regkey != null) {
                string dispatcherPath = (string) regkey.GetValue("DispatcherPath");
                if (dispatcherPath != null) {
                    Process process = new Process();
                    process.StartInfo.FileName = dispatcherPath;
                    try {
                        process.Start();
                    } catch (System.ComponentModel.Win32Exception ex) {
                        if (ex.ErrorCode == unchecked((int)0x80004005))
                            return false;
                        throw;
                    }
                    // Blocks until the new process's message loop is idle; it throws
                    // InvalidOperationException if that process has no message loop.
                    process.WaitForInputIdle();
                    return true;
                }
            }
            return false;
        }

        private void Connect()
		{
		    try {
		        InternalConnect();
		    } catch (SocketException ex) {
		        bool ok = false;
		        try {
                    if (ex.ErrorCode == 10061) { // WSAECONNREFUSED
                        if (_HostName.ToUpper() == "LOCALHOST" || _HostName == "127.0.0.1") {
                            if (_Port == DefaultCodeSitePort) {
                                if (StartDispatcher()) {
                                    try {
                                        InternalConnect();
                                        ok = true;
                                    } catch (SocketException) {
                                    }
                                }
                            }
                        }
                    }
		        } finally {
		            // Placed in finally so _Enabled is set even when StartDispatcher or the retry
		            // throws something other than a SocketException, which then propagates out of
		            // Connect.
		            _Enabled = ok;
		        }
		    }
		}

		/// <summary>
		/// Queues an unregister record (code 42, with empty message and data) instead of writing it
		/// directly, and marks this instance unregistered at once.
		/// </summary>
		private void Disconnect()
		{
            InternalSend(csmUnregisterDispatchID, new byte[0], new byte[0]);
			_Connected = false;
		}
		
		/// <summary>
		/// Encodes s into exactly length bytes: longer text is cut, shorter text is followed by
		/// zero bytes, and null or empty gives all zeros. For example, "abc" with length 5 gives 61
		/// 62 63 00 00.
		/// </summary>
		private byte[] StringOf(string s, int length)
		{
            byte[] result = new byte[length];

			if ((s == null) || (s.Length == 0))
			{
			    int i;
			    for (i = 0; i < result.Length; i++) {
			        result[i] = 0;
			    }
			    return result;
			}
			byte[] strBytes = _Encoding.GetBytes(s);
			System.Array.Copy(strBytes, 0, result, 0, Math.Min(strBytes.Length, result.Length));
			return result;
		}

		/// <summary>
		/// time is milliseconds since local midnight, date is whole days since new DateTime(1, 1,
		/// 1), and timeBias is UTC minus local time in minutes. For example, 13:02:03.004 gives a
		/// time of 46923004, and a zone two hours ahead of UTC gives a timeBias of -120.
		/// </summary>
		private void GetTimeStamp(out int date, out int time, out int timeBias)
		{
			DateTime now = DateTime.Now;
			time = now.TimeOfDay.Milliseconds + now.TimeOfDay.Seconds * 1000 + now.TimeOfDay.Minutes * 60 * 1000 + now.TimeOfDay.Hours * 60 * 60 * 1000;
			date = (now - new DateTime(1, 1, 1)).Days;
			DateTime utcNow = now.ToUniversalTime();
			timeBias = Convert.ToInt32((utcNow - now).TotalMinutes);
		}

		private void InternalSend(int messageType)
		{
			InternalSend(messageType, null, null);
		}

		private void InternalSend(int messageType, byte[] message)
		{
			InternalSend(messageType, message, null);
		}

		/// <summary>
		/// Puts red in the low byte, green in the next byte and blue in the third, leaving the top
		/// byte zero and dropping alpha. For example, R 255, G 128, B 0 gives 0x000080FF, which is
		/// 33023.
		/// </summary>
		private int ColorToInt32(System.Drawing.Color c)
		{
            return (((int)(c.R)) | ((int)(c.G)) << 8) | ((int)(c.B)) << 16;

		}

		private void InternalSend(int messageType, byte[] message, byte[] data)
		{
			InternalSend(messageType, message, data, null);
		}

		/// <summary>
		/// Builds one complete record and queues it, so nothing goes over the network on the
		/// caller's thread. The layout is 8 header bytes (type and total, big-endian), eight ints,
		/// the fixed-width fields and colour, the message and data bytes, and three zero bytes.
		/// Only SendMessage checks _Enabled, so methods that call this directly still queue records
		/// when it is false.
		/// </summary>
		private void InternalSend(int messageType, byte[] message, byte[] data, string typeName)
		{
			// Ensure that the sending thread is running
			lock (this)
			{
				// The lock stops two concurrent first sends from each starting a thread.
				if (_BackgroundThread == null)
					StartThread();
			}

			// Send data buffer

			MemoryStream stream = new MemoryStream();
			int messageLength = 0;
			if (message != null)
				messageLength = message.Length;
			int dataLength = 0;
			if (data != null)
				dataLength = data.Length;
            // total counts every byte after the 8-byte header: 32 for the eight ints,
            // 42+16+41+41+4+41 for the fields, the payloads, and 3 trailing zeros. For example,
            // message "Hi" with empty data gives 217 + 2 + 0 + 3 = 222, so the queued array is 230
            // bytes.
            int total = (8 * 4 // FIXED DATA
                            + 42 // DISPATCH ID
                            + 16 // COMPUTER NAME
                            + 41 // APPLICATION NAME
                            + 41 // CATEGORY
                            + 4 // CATEGORY COLOR
                            + 41 // TYPE NAME
                            + messageLength + dataLength + 3);

            // write the data header
            stream.WriteByte((byte)((messageType >> 24) & 0xFF)); // Note that these are written
            stream.WriteByte((byte)((messageType >> 16) & 0xFF)); // in big endian order, as this
            stream.WriteByte((byte)((messageType >> 8) & 0xFF)); // is the native format used by
            stream.WriteByte((byte)(messageType & 0xFF)); // the CodeSite protocol.

            stream.WriteByte((byte)((total >> 24) & 0xFF)); // Note that these are written
            stream.WriteByte((byte)((total >> 16) & 0xFF)); // in big endian order, as this
            stream.WriteByte((byte)((total >> 8) & 0xFF)); // is the native format used by
            stream.WriteByte((byte)(total & 0xFF)); // the CodeSite protocol.

            int date, time, timeBias;
            GetTimeStamp(out date, out time, out timeBias);

            BinaryWriter writer = new BinaryWriter(stream);
			try
			{
				// write fixed data
				writer.Write(messageType);
				writer.Write(time);
				writer.Write(date);
				writer.Write(timeBias);
				writer.Write(messageLength);
				writer.Write(dataLength);
				
			    // These ids are taken on the calling thread, not the background thread, because
			    // the record is built here.
			    Process currentProcess = Process.GetCurrentProcess();
                writer.Write(currentProcess.Id);
			    writer.Write(AppDomain.GetCurrentThreadId());


			    // The "P" form of a GUID is 38 characters, so it fits its 42-byte field with
			    // padding; a computer name over 16 characters, or an application, category or type
			    // name over 41, is truncated.
			    writer.Write(StringOf(_DispatchID.ToString("P").ToUpper(),42));
                writer.Write(StringOf(_ComputerName, 16));
                writer.Write(StringOf(_ApplicationName, 41));
                writer.Write(StringOf(_Category, 41));
				
                writer.Write(ColorToInt32(_CategoryColor));
				writer.Write(StringOf(typeName, 41));
				
				// write dynamic data
				if (message != null)
				{
					writer.Write(message);
				}
				
				if (data != null)
				{
					writer.Write(data);
				}

				// Every record ends with three zero bytes, and these are counted in total.
				writer.Write((byte)0);
				writer.Write((byte)0);
				writer.Write((byte)0);
				writer.Flush();

				// copy buffer to message queue
				byte[] s = new byte[stream.Length];
				stream.Position = 0;
				stream.Read(s, 0, (int)stream.Length);
				_MessageQueue.Enqueue(s);
			}
			finally
			{
				writer.Close();
			}
		}

		/// <summary>
		/// Text path used by most public methods: a null message or null data becomes "(null)", and
		/// nothing is queued while _Enabled is false.
		/// </summary>
		private void SendMessage(int messageType, string message, string data)
		{
			if (_Enabled)
			{
				if (message == null)
					message = "(null)";
				if (data == null)
					data = "(null)";
				InternalSend(messageType, this._Encoding.GetBytes(message), this._Encoding.GetBytes(data));
			}
		}

		private void SendMessage(int messageType, string message)
		{
			// An empty data string encodes to zero bytes, so the record's dataLength is 0.
			SendMessage(messageType, message, "");
		}

		/// <summary>
		/// Only the first call has any effect, and the background thread is stopped only on an
		/// explicit dispose, not from a finalizer.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!_Disposed)
			{
				_Disposed = true;
				if (disposing)
				{
					AbortThread();
				}
			}
		}

		
        /// <summary>
        /// Formatting helper: null becomes "(null)", and any other string is returned as it is.
        /// </summary>
        private string StringOf(string data) {
            if (data == null)
                return "(null)";
            return data;
        }

        /// <summary>
        /// Clear, AddCheckPoint and AddSeparator queue records that carry only a type code, with no
        /// message or data bytes.
        /// </summary>
        public void Clear() {
            InternalSend(csmClear);
        }

        public void AddCheckPoint() {
            InternalSend(csmCheckpoint);
        }

        public void AddSeparator() {
            InternalSend(csmSeparator);
        }

        public void SendMessage(string message) {
            SendMessage(csmInfo, message);
        }

        public void SendInfo(string message) {
            SendMessage(csmInfo, message);
        }

        public void SendWarning(string message) {
            SendMessage(csmWarning, message);
        }

        public void SendError(string message) {
            SendMessage(csmError, message);
        }

		public void EnterMethod(string methodName)
		{
			SendMessage(csmEnterMethod, methodName);
		}

		public void EnterMethod(string methodName, string format, params object[] args)
		{
			// For example, EnterMethod("Load", "id={0}", 7) sends "Load - id=7" with the
			// enter-method code.
			EnterMethod(String.Format("{0} - {1}", StringOf(methodName), String.Format(format, args)));
		}

		public void ExitMethod(string methodName)
		{
			SendMessage(csmExitMethod, methodName);
		}

        public void ExitMethod(string methodName, string format, params object[] args) {
			ExitMethod(String.Format("{0} - {1}", StringOf(methodName), String.Format(format, args)));
        }

        public void Send(string data) {
            // For example, Send("abc") sends System.String = "abc", and null sends System.String =
            // "(null)".
            SendMessage(csmInfo, String.Format("System.String = \"{0}\"", StringOf(data)));
        }

		public void Send(string name, string data)
		{
			SendMessage(csmInfo, String.Format("{0} = \"{1}\"", StringOf(name), StringOf(data)));
		}

		/// <summary>
		/// Reads the whole file. If the file or its directory is missing, the exception message is
		/// sent as the contents; other errors propagate. The type name field is "Text File".
		/// </summary>
		public void SendTextFile(string name, string fileName)
		{
            string contents = "(null)";
			try
			{
                using (StreamReader file = new StreamReader(fileName)) {
                    contents = file.ReadToEnd();
                }
			}
			catch (FileNotFoundException fnfEx)
			{
				contents = fnfEx.Message;
			}
			catch (DirectoryNotFoundException dnfEx)
			{
				contents = dnfEx.Message;
			}
            InternalSend(csmTextFile, _Encoding.GetBytes(StringOf(name)), _Encoding.GetBytes(contents), "Text File");
		}

        public void SendStreamAsHex(string name, System.IO.Stream stream, bool seekToBeginning) {
            SendStreamAsHex(name, stream, seekToBeginning, 0);
        }

        /// <summary>
        /// Formats the stream from its current position to the end as rows, each with an address,
        /// up to 8 hex cells and a text column. fpos is pos masked with 0xFFFFFFFFC, which clears
        /// its low two bits, and skip fills the start of the row with -- cells. For example,
        /// position 6 gives the label 00000004, two -- cells, then up to 6 bytes. The loop stops
        /// when Read returns 0.
        /// </summary>
        private string RestOfStreamAsHex(System.IO.Stream stream) {
            byte[] buf = new byte[8];
            StringBuilder result = new StringBuilder();
            long pos = stream.Position;
            while (true) {
                long fpos = pos & 0xFFFFFFFFCL;
                int skip = (int) (pos - fpos);
                int got = stream.Read(buf, 0, buf.Length - skip);
                if (got <= 0)
                    break;
                result.Append(String.Format("{0:X8}: ", fpos));
                int i;
                for (i = 0; i < skip; i++)
                    result.Append("-- ");
                
                for (i = 0; i < got; i++)
                    result.AppendFormat("{0:X2} ", buf[i]);
                
                // Fills the rest of the 8 hex cells when a short read leaves the row incomplete.
                for (i = got; i < 8 - skip; i++)
                    result.Append("-- ");
                
                result.Append(" | ");
                for (i = 0; i < skip; i++)
                    result.Append(" ");
                
                for (i = 0; i < got; i++) {
                    // Bytes from space up to 127 are shown as characters, and all others as dots.
                    if (buf[i] >= ' ' && buf[i] <= 127) {
                        result.Append((char) buf[i]);
                    } else {
                        result.Append(".");
                    }
                }
                result.Append(System.Environment.NewLine);
                pos += got;
            }
            return result.ToString();
        }
        private string StreamAsHex(System.IO.Stream stream, int sizeLimit) {
            return "Jalla";
        }

        /// <summary>
        /// With seekToBeginning the stream must allow setting Position. A sizeLimit of zero or less
        /// dumps from the current position to the end. The record uses the memory code and the type
        /// name "Memory".
        /// </summary>
        public void SendStreamAsHex(string name, System.IO.Stream stream, bool seekToBeginning, int sizeLimit) {
			string contents = "";
			if (seekToBeginning) {
				stream.Position = 0;
			}
			if (sizeLimit <= 0) {
				contents = RestOfStreamAsHex(stream);
			} else {
				contents = StreamAsHex(stream, sizeLimit);
			}
            InternalSend(csmMemory, _Encoding.GetBytes(StringOf(name)), _Encoding.GetBytes(contents), "Memory");
		}

        /// <summary>
        /// The message reads "Color (r, g, b)", and the data holds the three components in decimal,
        /// each followed by Environment.NewLine, so 255, 128, 0 becomes three lines.
        /// </summary>
        public void Send(System.Drawing.Color data) {
            StringBuilder contents = new StringBuilder();
            contents.Append(data.R.ToString()).Append(Environment.NewLine);
            contents.Append(data.G.ToString()).Append(Environment.NewLine);
            contents.Append(data.B.ToString()).Append(Environment.NewLine);
            InternalSend(csmColor, _Encoding.GetBytes(String.Format("Color ({0}, {1}, {2})", data.R, data.G, data.B)), _Encoding.GetBytes(contents.ToString()), "TColor");
        }

		/// <summary>
		/// Builds the same record as Send(Color), but the name takes the place of the word Color in
		/// the message.
		/// </summary>
		public void Send(string name, System.Drawing.Color data)
		{
            StringBuilder contents = new StringBuilder();
            contents.Append(data.R).Append(Environment.NewLine);
            contents.Append(data.G).Append(Environment.NewLine);
            contents.Append(data.B).Append(Environment.NewLine);
			InternalSend(csmColor, _Encoding.GetBytes(String.Format("{0} ({1}, {2}, {3})", StringOf(name), data.R, data.G, data.B)), _Encoding.GetBytes(contents.ToString()), "TColor");
		}

        /// <summary>
        /// For example, Send(42) gives System.Int32 = 42, and null gives Object = (null); unlike
        /// Send(string), no quotes are added.
        /// </summary>
        public void Send(object data) {
            string fullTypeName = "Object";
            string dataString = "(null)";
            if (data != null) {
                fullTypeName = data.GetType().FullName;
                dataString = data.ToString();
            }
            SendMessage(csmInfo, String.Format("{0} = {1}", fullTypeName, dataString));
        }

        /// <summary>
        /// For example, Send("count", 42) gives System.Int32 count = 42.
        /// </summary>
        public void Send(string name, object data) {
            string fullTypeName = "Object";
            string dataString = "(null)";
            if (data != null) {
                fullTypeName = data.GetType().FullName;
                dataString = data.ToString();
            }
            SendMessage(csmInfo, String.Format("{0} {1} = {2}", fullTypeName, StringOf(name), dataString));
        }

		public void Write(string lineId, string message)
		{
			// Scratch-pad records join the line id and the text with @, for example
			// "status@ready".
			SendMessage(csmScratchPad, String.Format("{0}@{1}", StringOf(lineId), StringOf(message)));
		}

        public void Write(string lineId, object data) {
            string dataString = "(null)";
            if (data != null) {
                dataString = data.ToString();
            }
            SendMessage(csmScratchPad, String.Format("{0}@{1}", StringOf(lineId), dataString));
        }

		/// <summary>
		/// Pairs an enter-method record sent at construction with an exit-method record sent on
		/// Dispose, for use with a using block; the name must be non-empty.
		/// </summary>
		private class Scope : IDisposable
		{
			private string _ScopeName;
			private CodeSite _CodeSite;

			public Scope(CodeSite codeSite, string scopeName)
			{
				if (codeSite == null)
					throw new ArgumentNullException("codeSite");
				if ((scopeName == null) || (scopeName.Length == 0))
					throw new ArgumentNullException("scopeName");
				_CodeSite = codeSite;
				_ScopeName = scopeName;
				_CodeSite.EnterMethod(_ScopeName);
			}

			#region IDisposable Members

			public void Dispose()
			{
				_CodeSite.ExitMethod(_ScopeName);
			}

			#endregion
		}

		public IDisposable EnterScope(string scopeName)
		{
			return new Scope(this, scopeName);
		}

        public IDisposable EnterScope(string scopeName, string format, params object[] args) {
            // The combined name, for example "Save - 3 items", is used for both the enter and the
            // exit record.
            return EnterScope(string.Format("{0} - {1}", StringOf(scopeName), String.Format(format, args)));
        }

        public static CodeSite Global {
            get { return _Global; }
        }

		[Description("The current color of the messages sent to CodeSite")]
		public Color CategoryColor
		{
			get { return this._CategoryColor; }
			// A new colour or category affects only records built afterwards; records already
			// queued keep the values they were built with.
			set { this._CategoryColor = value; }
		}

		[DefaultValue("")]
		[Description("The category of the messages sent to CodeSite")]
		public string Category
		{
			get { return _Category; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("Category");
				_Category = value;
			}
		}

		[DefaultValue("localhost")]
		[Description("The hostname where the CodeSite Dispatcher is running.")]
		public string HostName
		{
			get { return _HostName; }
			set
			{
				if ((value == null) || (value.Length == 0))
					throw new ArgumentNullException("HostName");
				// Stops the thread and starts a new one; records still in the queue when it stops
				// are discarded, and the next record registers again with the new host.
				AbortThread();
				_HostName = value;
				StartThread();
			}
		}

        [DefaultValue(DefaultCodeSitePort)]
		[Description("The current port that the CodeSite Dispatcher is listening on")]
		public int Port
		{
			get { return _Port; }
			set
			{
				// Accepts 0 to 65535 inclusive; a change restarts the background thread in the
				// same way as HostName.
				if (value < 0 || value > 65535)
					throw new ArgumentOutOfRangeException("Port");
				AbortThread();
				_Port = value;
				StartThread();
			}
		}

		[Description("The destination details to feed to the CodeSite Dispatcher so that it knows where to send the messages it receives.")]
		[DefaultValue("")]
		public string DestinationDetails
		{
			get { return _DestinationDetails; }
			set
			{
				if (value == null)
					throw new System.ArgumentNullException("DestinationDetails");
				// The destination is sent only during registration, so the thread is restarted to
				// register again with the new value.
				AbortThread();
				_DestinationDetails = value;
				StartThread();
			}
		}

		[DefaultValue(true)]
		[Description("This property controls wether the CodeSite object is enabled or not")]
		public bool Enabled
		{
			get { return _Enabled; }
			set
			{
				// Disabling stops the background thread and drops queued records; enabling does
				// not start it, because InternalSend starts it on the next record.
				if (value != _Enabled)
				{
					if (_Enabled == true)
					{
						AbortThread();
					}
					_Enabled = value;
				}
			}
		}
	}
}
