/*
 * Creates temporary files through PathHelper in a fresh folder and checks their names, and checks
 * that a folder which doesn't exist makes it throw Win32Exception.
 */
using System;
using System.ComponentModel;
using System.IO;
using LORVITRA.IO;
using Xunit;

namespace LORVITRA.Tests
{
	public class PathHelperTests
	{
		[Fact]
		public void TempFilesAreCreatedUnderNewNames()
		{
			string folder = LocalServer.NewFolder("lorvitra-temp");
			string first = PathHelper.GetTempFilename(folder, "lorvitra"), second = PathHelper.GetTempFilename(folder, "lorvitra");
			Assert.NotEqual(first, second);
			Assert.True(File.Exists(first) && File.Exists(second));
			Assert.Equal(folder, Path.GetDirectoryName(first));
			// Only the first three characters of the prefix are used, followed by one to four hex
			// digits and .tmp, so "lorvitra" gives names like lor1A.tmp.
			Assert.Matches("^lor[0-9A-F]{1,4}\\.tmp$", Path.GetFileName(first));
			Directory.Delete(folder, true);
		}

		[Fact]
		public void MissingFolder()
		{
			Assert.Throws<Win32Exception>(delegate { PathHelper.GetTempFilename(Path.Combine(Path.GetTempPath(), "fehlt", "auch"), "x"); });
		}
	}
}
