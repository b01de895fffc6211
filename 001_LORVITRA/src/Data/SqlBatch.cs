using System;
using System.Collections;
using System.IO;
using System.Resources;
using System.Text;
using LORVITRA.Exceptions;
using System.Data.SqlClient;
using System.Collections.Specialized;
using System.Data;
using LORVITRA.Text;

namespace LORVITRA.Data
{
	/// <summary>
	/// Represents an SQL batch (read from file, resource, string, etc.)
	/// </summary>
	public class SqlBatch
	{
		/// <summary>
		/// The default batch statement delimiter
		/// </summary>
		public const string DefaultDelimiter = "GO";


		/// <summary>
		/// Statements are kept in parse order and run in that order.
		/// </summary>
		private StringCollection	_Statements;
		private string				_Delimiter;
		private SqlBatchOptions		_Options;


		/// <summary>
		/// Constructs a new, empty SqlBatch object
		/// </summary>
		public SqlBatch() : this(DefaultDelimiter) {}


		/// <summary>
		/// Constructs a new, empty SqlBatch object with a custom delimiter
		/// </summary>
		/// <param name="delimiter">The batch statement delimiter</param>
		public SqlBatch(string delimiter) : this(delimiter, SqlBatchOptions.Default) {}


		/// <summary>
		/// Constructs a new, empty SqlBatch object with custom options
		/// </summary>
		/// <param name="delimiter">The batch statement delimiter</param>
		/// <param name="options">SqlBatch options</param>
		public SqlBatch(string delimiter, SqlBatchOptions options)
		{
			// The delimiter is stored trimmed, so padding around it is ignored when tokens are
			// compared; a null or blank delimiter is rejected.
			if (delimiter == null || delimiter.Trim().Length == 0)
				throw new ArgumentNullException("delimiter");

			_Statements = new StringCollection();
			_Delimiter = delimiter.Trim();
			_Options = options;
		}



		/// <summary>
		/// Gets the parsed SQL statements
		/// </summary>
		public StringCollection Statements
		{
			// The live collection is returned, so callers can add or remove statements before the
			// batch is saved or run.
			get { return _Statements; }
		}


		/// <summary>
		/// Gets the batch statement delimiter
		/// </summary>
		public string Delimiter
		{
			get { return _Delimiter; }
		}


		/// <summary>
		/// Gets the batch options
		/// </summary>
		public SqlBatchOptions Options
		{
			get { return _Options; }
		}



		/// <summary>
		/// Returns the text of the batch, using the specified statement delimiter
		/// </summary>
		/// <param name="delimiter">The delimiter to use</param>
		/// <returns>A string representing the batch</returns>
		private string GetAsString(string delimiter)
		{
			StringBuilder buf = new StringBuilder();
			bool isFirst = true;
			foreach (string statement in Statements)
			{
				if (isFirst == false)
					buf.Append(delimiter).Append(Environment.NewLine).Append(Environment.NewLine);
				// Statements are re-emitted line by line so every line ends with
				// Environment.NewLine whatever line endings the source had.
				foreach (string line in StringHelper.SplitLines(statement))
					buf.Append(line).Append(Environment.NewLine);
				isFirst = false;
			}
			return buf.ToString();
		}



		/// <summary>
		/// Executes the batch using the specified connection and transaction
		/// </summary>
		/// <param name="methodName">
		/// The method name to display in exceptions thrown
		/// </param>
		/// <param name="connection">The database connection to use</param>
		/// <param name="transaction">The transaction to use</param>
		/// <param name="returnTables">Whether to return DataTables</param>
		/// <returns>A DataTable array with the result, or null</returns>
		private DataTable[] InternalExecute(string methodName, IDbConnection connection, IDbTransaction transaction, bool returnTables)
		{
			// Result tables are collected across all statements, so the returned array holds the
			// tables of the whole batch in execution order.
			ArrayList list = new ArrayList();

			foreach (string statement in _Statements)
			{

				// Every statement gets its own command, all enlisted in the same transaction, so a
				// failing statement lets the caller roll back the earlier ones.
				using (IDbCommand cmd = connection.CreateCommand())
				{
					cmd.Transaction = transaction;
					cmd.CommandText = statement;

					if (returnTables == true)
					{
						using (IDataReader reader = cmd.ExecuteReader())
						{
							// A do/while is needed because the reader starts on the first result
							// set; NextResult advances to each further one.
							do
							{
								DataTable table = reader.GetSchemaTable();
								// Result sets without columns, such as the output of an INSERT or
								// UPDATE, have no schema rows and are skipped instead of making
								// DataReaderToDataTable throw.
								if (table != null && table.Rows.Count > 0)
									list.Add(DataUtils.DataReaderToDataTable(reader));
							} while (reader.NextResult());
						}
					}
					else
					{
						cmd.ExecuteNonQuery();
					}
				} // using (cmd)

			} // foreach (statement)

			// An empty array, never null, is returned when no statement yields a table, and also
			// for ExecuteNoQueries.
			DataTable[] ret = new DataTable[list.Count];
			list.CopyTo(ret);
			return ret;
		}



		#region FromX()

		/// <summary>
		/// Constructs a new SqlBatch object from the specified input stream
		/// </summary>
		/// <param name="stream">The stream to read from</param>
		/// <returns>A new SqlBatch instance with the batch statements</returns>
		public static SqlBatch FromStream(Stream stream)
		{
			return FromStream(stream, DefaultDelimiter, SqlBatchOptions.Default);
		}


		/// <summary>
		/// Constructs a new SqlBatch object from the specified input stream
		/// </summary>
		/// <param name="stream">The stream to read from</param>
		/// <param name="delimiter">The delimiter</param>
		/// <returns>A new SqlBatch instance with the batch statements</returns>
		public static SqlBatch FromStream(Stream stream, string delimiter)
		{
			return FromStream(stream, delimiter, SqlBatchOptions.Default);
		}


		/// <summary>
		/// Constructs a new SqlBatch object from the specified input stream
		/// </summary>
		/// <param name="stream">The stream to read from</param>
		/// <param name="delimiter">The delimiter</param>
		/// <param name="options">SqlBatch parsing and compilation options</param>
		/// <returns>A new SqlBatch instance with the batch statements</returns>
		public static SqlBatch FromStream(Stream stream, string delimiter, SqlBatchOptions options)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			// Unlike the constructor, this check does not reject a delimiter made only of
			// whitespace; the constructor does that later.
			if (delimiter == null || delimiter.Length == 0)
				throw new ArgumentNullException("delimiter");

			// read batch text from stream
			string batchText;
			// Disposing the reader also closes the caller's stream, so the stream cannot be reused
			// after this call.
			using (StreamReader reader = new StreamReader(stream))
				batchText = reader.ReadToEnd();

			// create and execute parser
			return SqlBatch.FromString(batchText, delimiter, options);
		}



		/// <summary>
		/// Constructs a new SqlBatch object from the specified assembly resource
		/// </summary>
		/// <param name="type">A type declared in the assembly containing the resource</param>
		/// <param name="resource">The resource to load</param>
		/// <returns>A new SqlBatch instance with the batch statements</returns>
		public static SqlBatch FromResource(Type type, string resource)
		{
			return FromResource(type, resource, DefaultDelimiter, SqlBatchOptions.Default);
		}


		/// <summary>
		/// Constructs a new SqlBatch object from the specified assembly resource
		/// </summary>
		/// <param name="type">A type declared in the assembly containing the resource</param>
		/// <param name="resource">The resource to load</param>
		/// <param name="delimiter">The delimiter</param>
		/// <returns>A new SqlBatch instance with the batch statements</returns>
		public static SqlBatch FromResource(Type type, string resource, string delimiter)
		{
			return FromResource(type, resource, delimiter, SqlBatchOptions.Default);
		}


		/// <summary>
		/// Constructs a new SqlBatch object from the specified assembly resource
		/// </summary>
		/// <param name="type">A type declared in the assembly containing the resource</param>
		/// <param name="resource">The resource to load</param>
		/// <param name="delimiter">The delimiter</param>
		/// <param name="options">SqlBatch parsing and compilation options</param>
		/// <returns>A new SqlBatch instance with the batch statements</returns>
		public static SqlBatch FromResource(Type type, string resource, string delimiter, SqlBatchOptions options)
		{
			if (type == null)
				throw new ArgumentNullException("type");

			if (resource == null || resource.Length == 0)
				throw new ArgumentNullException("resource");

			if (delimiter == null || delimiter.Length == 0)
				throw new ArgumentNullException("delimiter");

			SqlBatch batch;
			// GetManifestResourceStream scopes the name by the type's namespace, so the resource
			// name is relative to that namespace.
			using (Stream st = type.Module.Assembly.GetManifestResourceStream(type, resource))
			{
				if (st == null)
				{
					// The message comes from the SqlBatch resources and is formatted with the type
					// and resource name.
					string text = new ResourceManager(typeof (SqlBatch)).GetString("ResourceNotFound");
					throw new ArgumentException(string.Format(text, type, resource));
				}

				batch = SqlBatch.FromStream(st, delimiter, options);
			}
			return batch;
		}



		/// <summary>
		/// Constructs a new SqlBatch object from the specified string
		/// </summary>
		/// <param name="batchText">The batch text</param>
		/// <returns>A new SqlBatch instance with the batch statements</returns>
		public static SqlBatch FromString(string batchText)
		{
			return FromString(batchText, DefaultDelimiter, SqlBatchOptions.Default);
		}


		/// <summary>
		/// Constructs a new SqlBatch object from the specified string
		/// </summary>
		/// <param name="batchText">The batch text</param>
		/// <param name="delimiter">The delimiter</param>
		/// <returns>A new SqlBatch instance with the batch statements</returns>
		public static SqlBatch FromString(string batchText, string delimiter)
		{
			return FromString(batchText, delimiter, SqlBatchOptions.Default);
		}


		/// <summary>
		/// Constructs a new SqlBatch object from the specified string
		/// </summary>
		/// <param name="batchText">The batch text</param>
		/// <param name="delimiter">The delimiter</param>
		/// <param name="options">SqlBatch parsing and compilation options</param>
		/// <returns>A new SqlBatch instance with the batch statements</returns>
		public static SqlBatch FromString(string batchText, string delimiter, SqlBatchOptions options)
		{
			// Empty text is rejected here, so a batch built from text always had at least one
			// character to parse, though it can still end up with no statements.
			if (batchText == null || batchText.Length == 0)
				throw new ArgumentNullException("batchText");

			if (delimiter == null || delimiter.Length == 0)
				throw new ArgumentNullException("delimiter");

			SqlBatch batch = new SqlBatch(delimiter, options);
			SqlBatchParser.Parse(batch, batchText);

			return batch;
		}


		
		/// <summary>
		/// Constructs a new SqlBatch object from the specified file
		/// </summary>
		/// <param name="filename">The file to open</param>
		/// <returns>A new SqlBatch instance with the batch statements</returns>
		public static SqlBatch FromFile(string filename)
		{
			return FromFile(filename, DefaultDelimiter, SqlBatchOptions.Default);
		}


		/// <summary>
		/// Constructs a new SqlBatch object from the specified file
		/// </summary>
		/// <param name="filename">The file to open</param>
		/// <param name="delimiter">The delimiter</param>
		/// <returns>A new SqlBatch instance with the batch statements</returns>
		public static SqlBatch FromFile(string filename, string delimiter)
		{
			return FromFile(filename, delimiter, SqlBatchOptions.Default);
		}


		/// <summary>
		/// Constructs a new SqlBatch object from the specified file
		/// </summary>
		/// <param name="filename">The file to open</param>
		/// <param name="delimiter">The delimiter</param>
		/// <param name="options">SqlBatch parsing and compilation options</param>
		/// <returns>A new SqlBatch instance with the batch statements</returns>
		public static SqlBatch FromFile(string filename, string delimiter, SqlBatchOptions options)
		{
			if (filename == null || filename.Length == 0)
				throw new ArgumentNullException("filename");

			if (delimiter == null || delimiter.Length == 0)
				throw new ArgumentNullException("delimiter");

			// FileShare.Read lets other readers keep the file open while the batch is read.
			using (FileStream fs = new FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read, FileShare.Read))
				return SqlBatch.FromStream(fs, delimiter, options);
		}
		
		#endregion

		#region Save(), ToString()

		/// <summary>
		/// Saves the SQL statements to the specified file using the current statement delimiter
		/// </summary>
		/// <param name="filename">The file to save</param>
		public void Save(string filename)
		{
			this.Save(filename, _Delimiter);
		}


		/// <summary>
		/// Saves the SQL statements to the specified file using the specified delimiter
		/// </summary>
		/// <param name="filename">The file to save</param>
		/// <param name="delimiter">The delimiter to use</param>
		public void Save(string filename, string delimiter)
		{
			if (filename == null || filename.Length == 0)
				throw new ArgumentNullException("filename");

			if (delimiter == null || delimiter.Length == 0)
				throw new ArgumentNullException("delimiter");

			// FileMode.Create with FileShare.None overwrites any existing file and locks it for
			// the write.
			using (FileStream fs = new FileStream(filename, System.IO.FileMode.Create, System.IO.FileAccess.Write, FileShare.None))
				Save(fs, delimiter);
		}


		/// <summary>
		/// Saves the SQL statements to the specified stream using the current statement delimiter
		/// </summary>
		/// <param name="stream">The stream to save</param>
		public void Save(Stream stream)
		{
			this.Save(stream, _Delimiter);
		}


		/// <summary>
		/// Saves the SQL statements to the specified stream using the specified delimiter
		/// </summary>
		/// <param name="stream">The stream to save</param>
		/// <param name="delimiter">The delimiter to use</param>
		public void Save(Stream stream, string delimiter)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			if (delimiter == null || delimiter.Length == 0)
				throw new ArgumentNullException("delimiter");

			// Disposing the writer also closes the stream passed in.
			using (StreamWriter writer = new StreamWriter(stream))
				writer.Write(GetAsString(delimiter));
		}


		/// <summary>
		/// Returns the text of the batch, using the statement delimiter
		/// </summary>
		/// <returns>A string representing the batch</returns>
		public override string ToString()
		{
			return GetAsString(_Delimiter);
		}
		
		#endregion

		#region Execute()

		/// <summary>
		/// Execute the batch against the specified database connection
		/// </summary>
		/// <param name="connection">The database connection to use</param>
		public void ExecuteNoQueries(IDbConnection connection)
		{
			if (connection == null)
				throw new ArgumentNullException("connection");

			// The connection must already be open; this method does not open it.
			if (connection.State != ConnectionState.Open)
				throw new InvalidOperationException(
					string.Format(new ResourceManager(typeof (SqlBatch)).GetString("ConnectionNotOpen"),
						"ExecuteNoQueries",
						connection.State.ToString()
					));

			// Create a database transaction
			using (IDbTransaction trans = connection.BeginTransaction(IsolationLevel.ReadCommitted))
			{
				try
				{
					ExecuteNoQueries(connection, trans);
					trans.Commit();
				}
				catch (Exception)
				{
					// Rolling back and then rethrowing keeps the original exception and stack for
					// the caller.
					trans.Rollback();
					throw;
				}
			} // using (trans)
		}


		/// <summary>
		/// Execute the batch against the specified database connection
		/// </summary>
		/// <param name="connection">The (open) database connection to use</param>
		/// <returns>A DataTable array containing the result, or null</returns>
		public DataTable[] ExecuteQueries(IDbConnection connection)
		{
			if (connection == null)
				throw new ArgumentNullException("connection");

			if (connection.State != ConnectionState.Open)
				throw new InvalidOperationException(
					string.Format(new ResourceManager(typeof(SqlBatch)).GetString("ConnectionNotOpen"),
						"ExecuteQueries",
						connection.State.ToString()
					));

			// Create a database transaction
			using (IDbTransaction trans = connection.BeginTransaction(IsolationLevel.ReadCommitted))
			{
				try
				{
					// The tables are fully loaded into memory before commit, so they stay valid
					// after the transaction ends.
					DataTable[] ret = this.ExecuteQueries(connection, trans);
					trans.Commit();
					return ret;
				}
				catch (Exception)
				{
					trans.Rollback();
					throw;
				}
			} // using (trans)
		}


		/// <summary>
		/// Execute the batch against the specified database connection
		/// </summary>
		/// <param name="connection">The database connection to use</param>
		/// <param name="transaction">The transaction to use</param>
		public void ExecuteNoQueries(IDbConnection connection, IDbTransaction transaction)
		{
			if (connection == null)
				throw new ArgumentNullException("connection");
			if (transaction == null)
				throw new ArgumentNullException("transaction");

			if (connection.State != ConnectionState.Open)
				throw new InvalidOperationException(
					string.Format(new ResourceManager(typeof (SqlBatch)).GetString("ConnectionNotOpen"),
						"ExecuteNoQueries",
						connection.State.ToString()
					));

			// A transaction from another connection is rejected before any statement runs;
			// comparison is by reference.
			if (transaction.Connection != connection)
				throw new ArgumentException(
					new ResourceManager(typeof (SqlBatch)).GetString("TransactionNotFromConnection"));

			// The caller owns the transaction; this overload never commits or rolls back.
			this.InternalExecute("ExecuteNoQueries", connection, transaction, false);
		}


		/// <summary>
		/// Execute the batch against the specified database connection
		/// </summary>
		/// <param name="connection">The database connection to use</param>
		/// <param name="transaction">The transaction to use</param>
		/// <returns>A DataTable array containing the result, or null</returns>
		public DataTable[] ExecuteQueries(IDbConnection connection, IDbTransaction transaction)
		{
			if (connection == null)
				throw new ArgumentNullException("connection");
			if (transaction == null)
				throw new ArgumentNullException("transaction");

			if (connection.State != ConnectionState.Open)
				throw new InvalidOperationException(
					string.Format(new ResourceManager(typeof(SqlBatch)).GetString("ConnectionNotOpen"),
						"ExecuteQueries",
						connection.State.ToString()
					));

			if (transaction.Connection != connection)
				throw new ArgumentException(
					new ResourceManager(typeof(SqlBatch)).GetString("TransactionNotFromConnection"));

			// As in the other overload with a transaction, committing or rolling back is left to
			// the caller.
			DataTable[] ret = this.InternalExecute("ExecuteQueries", connection, transaction, true);
			
			return ret;
		}
		
		#endregion
	}
}
