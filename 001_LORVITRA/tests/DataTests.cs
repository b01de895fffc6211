/*
 * Tests SqlBatch against a live MySQL database, and tests the connection string builder and the
 * CSV writers without one. Batch texts are split on a delimiter line into statements that run in
 * one transaction, so a failing statement rolls back the statements before it.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using LORVITRA.Data;
using LORVITRA.IO.ImportExport;
using LORVITRA.Text;
using MySql.Data.MySqlClient;
using Xunit;

namespace LORVITRA.Tests
{
	public class DataTests
	{
		/// <summary>
		/// Creates the test database and its user through the mysql client (root logs in through
		/// the unix socket) and opens a connection with the library's connection string.
		/// </summary>
		private static MySqlConnection Connect()
		{
			// Needs a mysql client on the PATH. The exit code is asserted, so a failed setup stops
			// the test here rather than at Open.
			Process mysql = Process.Start(new ProcessStartInfo("mysql", "-e \"CREATE DATABASE IF NOT EXISTS lorvitra_test; "
				+ "CREATE USER IF NOT EXISTS 'lorvitra'@'localhost' IDENTIFIED BY 'lorvitra'; "
				+ "GRANT ALL ON lorvitra_test.* TO 'lorvitra'@'localhost';\"") { UseShellExecute = false });
			mysql.WaitForExit();
			Assert.Equal(0, mysql.ExitCode);

			// Server and password are passed encrypted; Build decrypts them into the string that
			// the MySqlConnection opens.
			string connectionString = SqlConnectionStringBuilder.Build(SimpleEncryption.Encrypt("localhost"), "lorvitra_test", "lorvitra", SimpleEncryption.Encrypt("lorvitra"));
			MySqlConnection connection = new MySqlConnection(connectionString);
			connection.Open();
			return connection;
		}

		[Fact]
		public void BatchRunsOnADatabaseInOneTransaction()
		{
			using (MySqlConnection connection = Connect())
			{
				// GO and go both split by default, while 'go' as a quoted value does not, because
				// it is not alone on its line.
				SqlBatch.FromString("DROP TABLE IF EXISTS batch_test\nGO\nCREATE TABLE batch_test (id INT PRIMARY KEY, name VARCHAR(20)) ENGINE=InnoDB\ngo\n"
					+ "INSERT INTO batch_test VALUES (1, 'go'), (2, 'b')").ExecuteNoQueries(connection);

				// ExecuteQueries returns one DataTable per statement.
				DataTable[] tables = SqlBatch.FromString("SELECT name FROM batch_test ORDER BY id\nGO\nSELECT COUNT(*) AS n FROM batch_test").ExecuteQueries(connection);
				Assert.Equal(2, tables.Length);
				Assert.Equal("go", tables[0].Rows[0]["name"]);
				// Convert.ToInt64 accepts whatever integer type the driver returns for COUNT(*).
				Assert.Equal(2L, Convert.ToInt64(tables[1].Rows[0]["n"]));

				// The second statement fails, so the first one is rolled back.
				SqlBatch failing = SqlBatch.FromString("INSERT INTO batch_test VALUES (3, 'c')\nGO\nINSERT INTO no_such_table VALUES (1)");
				Assert.Throws<MySqlException>(() => failing.ExecuteNoQueries(connection));
				// Still 2 rows: the insert of row 3 was undone along with the failed batch.
				Assert.Equal(2L, Convert.ToInt64(SqlBatch.FromString("SELECT COUNT(*) AS n FROM batch_test").ExecuteQueries(connection)[0].Rows[0][0]));

				IDbTransaction foreign;
				using (MySqlConnection other = Connect())
				{
					foreign = other.BeginTransaction();
					// A transaction from another connection is rejected with ArgumentException.
					ArgumentException e = Assert.Throws<ArgumentException>(() => failing.ExecuteNoQueries(connection, foreign));
					Assert.Equal("The transaction does not belong to the connection.", e.Message);
				}

				connection.Close();
				// The message names the method and the connection's current state.
				InvalidOperationException closed = Assert.Throws<InvalidOperationException>(() => failing.ExecuteQueries(connection));
				Assert.Equal("ExecuteQueries needs an open connection, but the connection is Closed.", closed.Message);
			}
		}

		[Fact]
		public void BatchSplitsOnlyOnAStandaloneDelimiter()
		{
			string text = "SELECT 'GO' AS [GO]\r\nGO\r\n-- GO\r\n/* GO */ SELECT \"go\"\r\n  go  \r\ngo1\r\nGO\r\nGO\r\n";

			SqlBatch batch = SqlBatch.FromString(text);
			Assert.Equal(new string[] { "SELECT 'GO' AS [GO]", "-- GO\r\n/* GO */ SELECT \"go\"\r\n  ", "  \r\ngo1" }, batch.Statements.Cast<string>().ToArray());

			// With SqlBatchOptions.None the match is case-sensitive, so the lowercase go line
			// stays inside the first statement.
			SqlBatch caseSensitive = SqlBatch.FromString("SELECT 1\ngo\nSELECT 2\nGO\nSELECT 3", "GO", SqlBatchOptions.None);
			Assert.Equal(new string[] { "SELECT 1\ngo\nSELECT 2", "SELECT 3" }, caseSensitive.Statements.Cast<string>().ToArray());
		}

		[Fact]
		public void MissingBatchResourceIsReported()
		{
			ArgumentException e = Assert.Throws<ArgumentException>(() => SqlBatch.FromResource(typeof(DataTests), "missing.sql"));
			Assert.Equal("The resource \"missing.sql\" was not found beside the type LORVITRA.Tests.DataTests.", e.Message);
		}

		[Fact]
		public void ConnectionStringDecryptsItsParts()
		{
			string twice = SimpleEncryption.Encrypt(SimpleEncryption.Encrypt("db.local"));

			Assert.Equal("Server=db.local;Database=shard;User ID=user;Password=secret",
				SqlConnectionStringBuilder.Build(twice, "shard", SimpleEncryption.Encrypt("user"), SimpleEncryption.Encrypt("secret")));
			// With only a server given, the string uses integrated security.
			Assert.Equal("Server=db.local;Integrated Security=true", SqlConnectionStringBuilder.Build(twice));
			Assert.Throws<ArgumentNullException>(() => SqlConnectionStringBuilder.Build("host", "user", null));
		}

		[Fact]
		public void DataTableIsWrittenAsCSV()
		{
			DataTable source = new DataTable();
			source.Columns.Add("Name", typeof(string));
			source.Columns.Add("Count", typeof(int));
			source.Rows.Add("Käse", 3);
			source.Rows.Add(null, 4);

			// Passing the table through a data reader keeps the column types, here int for Count.
			DataTable table = DataUtils.DataReaderToDataTable(source.CreateDataReader());
			Assert.Equal(2, table.Rows.Count);
			Assert.Equal(typeof(int), table.Columns["Count"].DataType);

			MemoryStream csv = new MemoryStream();
			// Passing true writes the header line; the return value counts the 2 data rows, not
			// the header.
			Assert.Equal(2, DataUtils.DataTableToCSV(table, csv, true));
			// The null Name is written as an empty, unquoted field.
			Assert.Equal("\"Name\";\"Count\"" + Environment.NewLine + "\"Käse\";\"3\"" + Environment.NewLine + ";\"4\"" + Environment.NewLine,
				LORVITRA.Text.Encoding.ISO_8859_1.GetString(csv.ToArray()));

			// a quote inside a value is doubled, so the value stays one field
			csv = new MemoryStream();
			table.Rows[0][0] = "Fass \"Alt\"";
			// Without the header, the output starts at the first data row.
			DataUtils.DataTableToCSV(table, csv, false);
			Assert.StartsWith("\"Fass \"\"Alt\"\"\";\"3\"", LORVITRA.Text.Encoding.ISO_8859_1.GetString(csv.ToArray()));
		}

		[Fact]
		public void CSVLineQuotesTextButNotNumbers()
		{
			// Text and booleans are quoted and numbers are not; null becomes an empty quoted
			// field.
			Assert.Equal("\"a\",1,\"True\",\"\"", CSVFormatter.Format(false, "a", 1, true, null));
			// With true every value is quoted, here with the given quote char.
			Assert.Equal("'a','1'", CSVFormatter.Format(true, '\'', "a", 1));
			Assert.Equal("\"a\"\"b\"\"\",1", CSVFormatter.Format(false, "a\"b\"", 1));
			Assert.Equal("\"a\",1", CSVFormatter.Format("\" ", "a", 1));
			// A one-char string is rejected, while the two-char string above is accepted.
			Assert.Throws<ArgumentOutOfRangeException>(() => CSVFormatter.Format("\"", "a", 1));
		}
	}
}
