/*
 * Checks LORVITRA.Text. SimpleEncryption output carries the "~N1~" prefix and decrypts back,
 * AutoDecrypt removes layers, the single-byte encodings convert text both ways, and SplitLines
 * accepts several styles of line break.
 */
using System;
using System.Linq;
using LORVITRA.Text;
using Xunit;

namespace LORVITRA.Tests
{
	public class TextTests
	{
		[Fact]
		public void EncryptedStringsDecryptBack()
		{
			string encrypted = SimpleEncryption.Encrypt("Mörser & Stößel");

			Assert.StartsWith("~N1~", encrypted);
			Assert.NotEqual("Mörser & Stößel", encrypted);
			Assert.Equal("Mörser & Stößel", SimpleEncryption.Decrypt(encrypted));
		}

		[Fact]
		public void AutoDecryptPassesPlainTextAndUnwrapsLayers()
		{
			// Encrypting twice gives two layers: AutoDecrypt removes one unless its second
			// argument is true, when it removes all; plain text and null pass through unchanged.
			string twice = SimpleEncryption.Encrypt(SimpleEncryption.Encrypt("pass"));

			Assert.Equal("plain", SimpleEncryption.AutoDecrypt("plain"));
			Assert.Null(SimpleEncryption.AutoDecrypt(null));
			Assert.Equal(SimpleEncryption.Encrypt("pass"), SimpleEncryption.AutoDecrypt(twice));
			Assert.Equal("pass", SimpleEncryption.AutoDecrypt(twice, true));
			// The bare prefix with nothing after it does not count as encrypted.
			Assert.False(SimpleEncryption.IsEncrypted("~N1~"));
			Assert.Throws<StringNotEncryptedException>(() => SimpleEncryption.Decrypt("plain"));
		}

		[Fact]
		public void EncodingsConvertText()
		{
			System.Text.Encoding roman8 = LORVITRA.Text.Encoding.HPRoman8;

			// A character the encoding lacks becomes "?" (0x3F) when encoding, and an unmapped
			// byte decodes to U+FFFD.
			Assert.Equal(new byte[] { 0x41, 0xCC, 0xDE, 0xAF, 0x3F }, roman8.GetBytes("Aäß₤€"));
			Assert.Equal("Aäß₤\uFFFD", roman8.GetString(new byte[] { 0x41, 0xCC, 0xDE, 0xAF, 0xFF }));
			Assert.Equal(new byte[] { 0xE4 }, LORVITRA.Text.Encoding.ISO_8859_1.GetBytes("ä"));
			Assert.Equal(new byte[] { 0x80 }, LORVITRA.Text.Encoding.Windows1252.GetBytes("€"));
			Assert.Equal(new byte[] { 0xDE }, System.Text.Encoding.Convert(LORVITRA.Text.Encoding.ISO_8859_1, roman8, new byte[] { 0xDF }));
		}

		[Fact]
		public void SplitLinesTakesEveryLineBreakStyle()
		{
			// "\n\r" counts as one break as well, a trailing break yields a last empty line, and
			// an empty string yields no lines at all.
			Assert.Equal(new string[] { "a", "b", "c", "d", "" }, StringHelper.SplitLines("a\r\nb\nc\n\rd\n").Cast<string>().ToArray());
			Assert.Equal(new string[] { "a", "", "b" }, StringHelper.SplitLines("a\n\nb").Cast<string>().ToArray());
			Assert.Empty(StringHelper.SplitLines(""));
		}
	}
}
