/*
 * Plays a generated WAV file through Sound and checks its errors. A missing file gives
 * FileNotFoundException carrying the path, and a loop that is also synchronous is refused.
 */
using System;
using System.IO;
using System.Text;
using LORVITRA.IO;
using Xunit;

namespace LORVITRA.Tests
{
	public class SoundTests
	{
		/// <summary>
		/// A tenth of a second of silence as a WAV file.
		/// </summary>
		private static string WaveFile()
		{
			string file = Path.GetTempFileName();
			using (BinaryWriter writer = new BinaryWriter(File.Create(file)))
			{
				writer.Write(Encoding.ASCII.GetBytes("RIFF"));
				// The RIFF size counts everything after this field: 36 bytes for "WAVE", the
				// 24-byte fmt chunk and the data chunk's 8-byte header, plus the 800 data bytes.
				writer.Write(36 + 800);
				writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
				writer.Write(16);
				writer.Write((short)1);
				writer.Write((short)1);
				// 8000 samples a second in one channel of 8 bits, so the byte rate is 8000 and
				// each block is 1 byte; the 800 data bytes last a tenth of a second.
				writer.Write(8000);
				writer.Write(8000);
				writer.Write((short)1);
				writer.Write((short)8);
				writer.Write(Encoding.ASCII.GetBytes("data"));
				writer.Write(800);
				writer.Write(new byte[800]);
			}
			return file;
		}

		[Fact]
		public void PlayAndStop()
		{
			string file = WaveFile();
			// Each Play returns true; the looped play is ended by Stop.
			Assert.True(Sound.Play(file));
			Assert.True(Sound.Play(file, PlaySoundOptions.Loop));
			Assert.True(Sound.Stop());
			File.Delete(file);
		}

		[Fact]
		public void MissingFileAndSynchronousLoop()
		{
			string missing = Path.Combine(Path.GetTempPath(), "fehlt.wav");
			FileNotFoundException notFound = Assert.Throws<FileNotFoundException>(delegate { Sound.Play(missing); });
			Assert.Equal("The sound file \"" + missing + "\" was not found.", notFound.Message);
			Assert.Equal(missing, notFound.FileName);

			// A synchronous loop would never return.
			string file = WaveFile();
			Assert.Throws<InvalidOperationException>(delegate { Sound.Play(file, PlaySoundOptions.Loop | PlaySoundOptions.Synchronous); });
			File.Delete(file);
		}
	}
}
