using System;
using System.IO;
using System.Text;
using LORVITRA.Collections;
using LORVITRA.Collections.Filters;
using LORVITRA.Data;
using LORVITRA.IO.Compression.Zlib;
using LORVITRA.IO.ImportExport;
using LORVITRA.Text;

namespace LORVITRA.Example
{
	/// <summary>
	/// A short tour of the library's in-process calls: sorted tree and filters, zlib, CSV,
	/// string obfuscation and SQL batches.
	/// </summary>
	public class Example
	{
		public static void Main()
		{
			// A sorted dictionary: keys come back in order, and a filter picks a range of them.
			AVLBinaryTree players = new AVLBinaryTree();
			players.Add(42, "Aragorn");
			players.Add(7, "Frodo");
			players.Add(19, "Gimli");
			players.Add(3, "Sam");
			Console.WriteLine("Tree keys:");
			foreach (object key in players.Keys)
				Console.WriteLine("  {0} = {1}", key, players[key]);
			Console.Write("Keys from 5 to 20:");
			foreach (object key in players.Filter(new RangeFilter(5, 20)))
				Console.Write(" {0}", key);
			Console.WriteLine();

			// Filters also work on any collection.
			Console.Write("Names starting with G or S, not Sam:");
			IFilter filter = new AndFilter(new RegexFilter("^[GS]"), new InvertFilter(new EqualFilter("Sam")));
			foreach (object name in CollectionFilter.Filter(players.Values, filter))
				Console.Write(" {0}", name);
			Console.WriteLine();

			// zlib through the native library.
			byte[] text = LORVITRA.Text.Encoding.UTF8.GetBytes(new StringBuilder().Insert(0, "Ein Ring, sie zu knechten. ", 200).ToString());
			MemoryStream packed = new MemoryStream();
			ZlibHelper.Compress(new MemoryStream(text), packed);
			packed.Position = 0;
			MemoryStream unpacked = new MemoryStream();
			ZlibHelper.Decompress(packed, unpacked);
			Console.WriteLine("zlib: {0} bytes packed to {1}, unpacked to {2}", text.Length, packed.Length, unpacked.Length);

			// One CSV line: text is quoted, numbers are not.
			Console.WriteLine("CSV: {0}", CSVFormatter.Format(false, "Bree", 1417, "Eriador"));

			// Obfuscated strings, e.g. for passwords in settings.
			string hidden = SimpleEncryption.Encrypt("mellon");
			Console.WriteLine("Encrypted: {0} -> {1}", hidden, SimpleEncryption.AutoDecrypt(hidden));
			Console.WriteLine("Connection string: {0}", SqlConnectionStringBuilder.Build("localhost", "server", "user", hidden));

			// An SQL script split on its GO lines.
			SqlBatch batch = SqlBatch.FromString("CREATE TABLE t (id INT)\nGO\nINSERT INTO t VALUES (1)\ngo\nSELECT * FROM t");
			Console.WriteLine("SQL batch of {0} statements:", batch.Statements.Count);
			foreach (string statement in batch.Statements)
				Console.WriteLine("  {0}", statement);
		}
	}
}
