/*
 * Plays sound files through WinMM's PlaySound. The Play overloads check that the file exists, turn
 * PlaySoundOptions into flags with OptionsToFlags and pass the path with SND_FILENAME, while Stop
 * purges whatever is playing. Error text comes from the class's resources.
 */
using System;
using System.IO;
using System.Resources;
using LORVITRA.Interop;

namespace LORVITRA.IO {
	public sealed class Sound {
		private Sound() {
		}

		private static int OptionsToFlags(PlaySoundOptions options) {
			int flags = 0;

			// Without Synchronous the sound plays asynchronously, so Loop alone yields SND_ASYNC |
			// SND_LOOP.
			if ((options & PlaySoundOptions.Synchronous) != 0) {
				flags |= 0; // Actually zero, but this makes the code easier to follow
			} else {
				flags |= WinMM.SND_ASYNC;
			}

			if ((options & PlaySoundOptions.Loop) != 0) {
				flags |= WinMM.SND_LOOP;
			}

			return flags;
		}



		// PUBLIC INTERFACE
		public static bool Stop() {
			// A null sound with SND_PURGE halts current playback.
			return WinMM.PlaySound(IntPtr.Zero, IntPtr.Zero, WinMM.SND_PURGE);
		}

		public static bool Play(string filename) {
			if (filename == null || filename.Length == 0) {
				throw new ArgumentNullException("filename");
			}

			if (!File.Exists(filename)) {
				throw new FileNotFoundException(string.Format(new ResourceManager(typeof(Sound)).GetString("FileNotFound"), filename), filename);
			}

			return Play(filename, PlaySoundOptions.Default);
		}

		public static bool Play(string filename, PlaySoundOptions options) {
			if (filename == null || filename.Length == 0) {
				throw new ArgumentNullException("filename");
			}

			if (!File.Exists(filename)) {
				throw new FileNotFoundException(string.Format(new ResourceManager(typeof(Sound)).GetString("FileNotFound"), filename), filename);
			}

			// Loop together with Synchronous is refused here, before any flags are built.
			if ((options & PlaySoundOptions.Loop) != 0 && (options & PlaySoundOptions.Synchronous) != 0) {
				throw new InvalidOperationException(new ResourceManager(typeof(Sound)).GetString("LoopSynchronousAtTheSameTime"));
			}

			int flags = OptionsToFlags(options) | WinMM.SND_FILENAME;

			return WinMM.PlaySound(filename, IntPtr.Zero, flags);
		}
	}
}
