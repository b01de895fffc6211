/*
 * Tests the LORVITRA.IO helpers on in-memory data and on the INI file beside the test program. The
 * Settings subclasses expose public properties with defaults; Save writes them under a section,
 * named after the type unless one is given, and Load reads them back. WideSettings and
 * NarrowSettings share the section "Levels" to show what happens when a stored value doesn't fit
 * the narrower type. Numbers builds a stream whose byte at each position equals that position, so
 * reads can be checked by value.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using LORVITRA.IO;
using LORVITRA.IO.Patcher;
using LORVITRA.IO.Patcher.Simple;
using Xunit;

namespace LORVITRA.Tests
{
	public class IOTests
	{
		/// <summary>
		/// Covers a string, an int, a bool and an enum; the enum is stored by name, as
		/// "Access=ReadWrite" below shows.
		/// </summary>
		public class ShardSettings : Settings
		{
			private string _Name = "Mittelerde";
			private int _Port = 2593;
			private bool _Logging = true;
			private FileAccess _Access = FileAccess.Read;

			public string Name { get { return _Name; } set { _Name = value; } }
			public int Port { get { return _Port; } set { _Port = value; } }
			public bool Logging { get { return _Logging; } set { _Logging = value; } }
			public FileAccess Access { get { return _Access; } set { _Access = value; } }
		}

		public class WideSettings : Settings
		{
			private int _Level;

			/// <summary>
			/// Both this class and NarrowSettings pass "Levels" to the base, so they read and write
			/// the same section and key despite their different property types.
			/// </summary>
			public WideSettings() : base("Levels") { }
			public int Level { get { return _Level; } set { _Level = value; } }
		}

		public class NarrowSettings : Settings
		{
			private byte _Level;

			public NarrowSettings() : base("Levels") { }
			public byte Level { get { return _Level; } set { _Level = value; } }
		}

		/// <summary>
		/// The INI file IniFile uses: named after the program, beside it.
		/// </summary>
		private static string IniFilename()
		{
			// GetEntryAssembly can be null when no managed executable started the process; the
			// name then comes from the app domain's base folder and friendly name.
			Assembly program = Assembly.GetEntryAssembly();
			if (program != null)
				return Path.ChangeExtension(program.Location, ".ini");
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.FriendlyName + ".ini");
		}

		[Fact]
		public void SettingsAreSavedToTheIniFileAndLoadedBack()
		{
			// Starting without the file means only this test's save can have put values into it.
			File.Delete(IniFilename());
			ShardSettings saved = new ShardSettings();
			saved.Name = "Bree";
			saved.Port = 5000;
			saved.Logging = false;
			saved.Access = FileAccess.ReadWrite;
			saved.Save();

			string ini = File.ReadAllText(IniFilename());
			Assert.Contains("[LORVITRA.Tests.IOTests+ShardSettings]", ini);
			Assert.Contains("Access=ReadWrite", ini);

			ShardSettings loaded = new ShardSettings();
			loaded.Load();
			Assert.Equal("Bree", loaded.Name);
			Assert.Equal(5000, loaded.Port);
			Assert.False(loaded.Logging);
			Assert.Equal(FileAccess.ReadWrite, loaded.Access);

			// A second save replaces the values in place.
			loaded.Port = 6000;
			loaded.Save();
			ini = File.ReadAllText(IniFilename());
			// The first and last index agree only if "Port=" occurs once, so the second save
			// replaced the key rather than appending another.
			Assert.Equal(ini.IndexOf("Port="), ini.LastIndexOf("Port="));
			Assert.Contains("Port=6000", ini);
		}

		[Fact]
		public void SettingsSharingASectionRejectValuesOutOfRange()
		{
			WideSettings wide = new WideSettings();
			// 300 fits an int but not a byte (0..255), so NarrowSettings fails to load it with
			// OverflowException; 20 fits both.
			wide.Level = 300;
			wide.Save();

			Assert.Throws<OverflowException>(() => new NarrowSettings().Load());
			wide.Level = 20;
			wide.Save();
			NarrowSettings narrow = new NarrowSettings();
			narrow.Load();
			Assert.Equal(20, narrow.Level);
		}

		private static MemoryStream Numbers(int count)
		{
			byte[] data = new byte[count];
			for (int i = 0; i < count; i++)
				data[i] = (byte)i;
			return new MemoryStream(data);
		}

		[Fact]
		public void PartialStreamShowsASliceOfItsInnerStream()
		{
			MemoryStream inner = Numbers(100);
			// A 10-byte slice starting at inner byte 90; its positions are relative, so slice
			// position 0 reads inner byte 90.
			PartialStream slice = new PartialStream(inner, false, 90, 10);
			byte[] buffer = new byte[20];

			Assert.Equal(0, slice.Position);
			// Asks for 20 bytes but gets 10, because reads stop at the end of the slice.
			Assert.Equal(10, slice.Read(buffer, 0, 20));
			Assert.Equal(90, buffer[0]);
			// Seeking from the end gives 10 - 3 = 7, so the next read returns inner bytes 97 to
			// 99, three bytes.
			Assert.Equal(7, slice.Seek(-3, SeekOrigin.End));
			Assert.Equal(3, slice.Read(buffer, 0, 20));
			Assert.Equal(97, buffer[0]);
			slice.Position = 10;
			Assert.Equal(0, slice.Read(buffer, 0, 20));
			Assert.Equal(10, slice.Seek(0, SeekOrigin.End));
			// Position may equal the length, 10, but not exceed it; likewise a slice from 90 of 11
			// bytes would run past the inner stream's 100 bytes and is refused.
			Assert.Throws<ArgumentOutOfRangeException>(() => slice.Position = 11);
			Assert.Throws<IOException>(() => { slice.Position = 8; slice.Write(buffer, 0, 3); });
			Assert.Throws<ArgumentOutOfRangeException>(() => new PartialStream(inner, false, 90, 11));

			// The second constructor argument decides whether closing the slice closes the inner
			// stream: false leaves it readable, true closes it.
			slice.Close();
			Assert.True(inner.CanRead);
			new PartialStream(inner, true, 0, 1).Close();
			Assert.False(inner.CanRead);
		}

		[Fact]
		public void DisposableWrapperLeavesItsStreamOpen()
		{
			MemoryStream inner = new MemoryStream();
			DisposableStreamWrapper wrapper;
			// Disposing the wrapper cuts it off without closing the inner stream: the written byte
			// stays, the inner stream stays writable, and further use of the wrapper throws.
			using (wrapper = new DisposableStreamWrapper(inner))
			{
				wrapper.WriteByte(7);
			}

			Assert.Equal(new byte[] { 7 }, inner.ToArray());
			Assert.True(inner.CanWrite);
			Assert.Throws<ObjectDisposedException>(() => wrapper.WriteByte(8));
		}

		[Fact]
		public void StreamUtilsCopyAllOrTheRest()
		{
			MemoryStream source = Numbers(10);
			source.Position = 4;
			MemoryStream rest = new MemoryStream();
			// RestOfStream copies from the current position, 10 - 4 = 6 bytes starting with the
			// value 4; the default method copies all 10 bytes whatever the position.
			Assert.Equal(6, StreamUtils.Copy(source, rest, StreamCopyMethod.RestOfStream));
			Assert.Equal(4, rest.ToArray()[0]);

			source.Position = 4;
			Assert.Equal(10, StreamUtils.Copy(source, new MemoryStream()));

			source.Position = 8;
			// From position 8 only 2 bytes remain, so asking for 3 fails, and the failed calls
			// leave the position at 8.
			Assert.Throws<ArgumentOutOfRangeException>(() => StreamUtils.Copy(source, 3, new MemoryStream()));
			Assert.Throws<IOException>(() => StreamUtils.Read(source, 3));
			Assert.Equal(8, source.Position);
		}

		[Fact]
		public void SimplePatchRebuildsTheNewFile()
		{
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < 400; i++)
				text.AppendFormat("Zeile {0}: Mellon\n", i);
			byte[] oldData = Encoding.ASCII.GetBytes(text.ToString());
			text.Replace("Zeile 17: Mellon\n", "Zeile 17 geändert\nund eingefügt\n").Remove(3000, 500).Insert(0, "Kopf\n");
			byte[] newData = Encoding.UTF8.GetBytes(text.ToString() + new string('x', 700));

			MemoryStream oldStream = new MemoryStream(oldData);
			MemoryStream newStream = new MemoryStream(newData);
			MemoryStream patchFile = new MemoryStream();
			SimplePatch.Build(oldStream, newStream).Save(newStream, patchFile);
			// The patch must be less than half the new file's size, which holds only if the
			// unchanged parts are not stored in full.
			Assert.True(patchFile.Length < newData.Length / 2);

			patchFile.Position = 0;
			SimplePatch patch = SimplePatch.FromStream(patchFile);
			MemoryStream output = new MemoryStream();
			// The old stream is rewound before each Apply so it is read from its start.
			oldStream.Position = 0;
			patch.Apply(patchFile, oldStream, output);
			Assert.Equal(newData, output.ToArray());

			oldStream.Position = 0;
			// A progress callback that sets Cancel stops Apply with
			// PatchApplicationCancelledException.
			Assert.Throws<PatchApplicationCancelledException>(() => patch.Apply(patchFile, oldStream, new MemoryStream(), delegate(PatchProgressEventArgs e) { e.Cancel = true; }));
			// Plain old data is not a patch, so reading it as one throws
			// InvalidOperationException.
			Assert.Throws<InvalidOperationException>(() => SimplePatch.FromStream(new MemoryStream(oldData)));
		}
	}
}
