using System;
using System.Resources;
using System.Data;
using System.IO;
using System.Text;
using LORVITRA.Exceptions;

namespace LORVITRA.Data
{
	/// <summary>
	/// Static helper class for various data related operations
	/// </summary>
	public sealed class DataUtils
	{
		/// <summary>
		/// Private contructor to prevent instantiation of static class
		/// </summary>
		private DataUtils() {}

		
		/// <summary>
		/// Encodes an object for use with CSV format
		/// </summary>
		/// <param name="o">Object to encode</param>
		/// <returns>The encoded object</returns>
		private static string EncodeToCSV(object o)
		{
			// Null and DBNull both export as an empty, unquoted field, so a missing value can be
			// told apart from an empty string, which exports as "".
			if (o == null || o == DBNull.Value)
				return "";

			// The value is wrapped in double quotes and embedded quotes are doubled, so a
			// value holding a quote character stays a single field for a CSV reader.
			return "\"" + o.ToString().Replace("\"", "\"\"") + "\"";
		}



		/// <summary>
		/// Exports a DataTable to CSV formatted stream
		/// </summary>
		/// <param name="table">The DataTable to export</param>
		/// <param name="stream">The stream to write CSV formatted data</param>
		/// <param name="addHeader">Whether to add a header with column headers before data</param>
		/// <returns>The number of rows exported</returns>
		public static int DataTableToCSV(DataTable table, Stream stream, bool addHeader)
		{
			if (table == null) throw new ArgumentNullException("table");
			if (stream == null) throw new ArgumentNullException("stream");

			// ISO-8859-1 maps each character to one byte; characters outside Latin-1 cannot be
			// represented and come out as the encoder's replacement byte.
			Encoding encoding = Encoding.GetEncoding("iso-8859-1");


			// Write preamble bytes if the encoding has any
			byte[] pre = encoding.GetPreamble();
			// ISO-8859-1 has no preamble, so with this encoding nothing is written here; the check
			// only matters if the encoding is changed to one with a byte order mark.
			if (pre != null && pre.Length > 0)
				stream.Write(pre, 0, pre.Length);


			StringBuilder buf = new StringBuilder();

			// Write header if desired
			if (addHeader == true)
			{
				for (int i = 0; i < table.Columns.Count; ++i)
				{
					buf.Append(EncodeToCSV(table.Columns[i].ColumnName));
					// Fields are separated by semicolons, with no separator after the last column.
					if (i < table.Columns.Count - 1) buf.Append(";");
				}
				byte[] bytes = encoding.GetBytes(buf.Append(Environment.NewLine).ToString());
				stream.Write(bytes, 0, bytes.Length);
				// Resetting the length reuses the same builder for each line instead of allocating
				// a new one.
				buf.Length = 0;
			}

			// Write rows
			for (int j=0; j<table.Rows.Count; ++j)
			{
				DataRow row = table.Rows[j];

				for (int i = 0; i < table.Columns.Count; ++i)
				{
					buf.Append(EncodeToCSV(row[i]));
					if (i < table.Columns.Count - 1) buf.Append(";");
				}
				// Each row is encoded and written on its own, so memory use stays at one line
				// however many rows the table has.
				byte[] bytes = encoding.GetBytes(buf.Append(Environment.NewLine).ToString());
				stream.Write(bytes, 0, bytes.Length);
				buf.Length = 0;
			}

			// The count covers data rows only; the header line is never included, so an empty
			// table returns zero even when a header was written.
			return table.Rows.Count;
		}



		/// <summary>
		/// Exports a DataTable to CSV formatted file
		/// </summary>
		/// <param name="table">The DataTable to export</param>
		/// <param name="filename">The filename of the file to create or overwrite</param>
		/// <param name="addHeader">Whether to add a header with column headers before data</param>
		/// <returns>The number of rows exported</returns>
		public static int DataTableToCSV(DataTable table, string filename, bool addHeader)
		{
			// FileMode.Create truncates an existing file; the stream is closed when the export
			// returns or throws.
			using (FileStream fs = new FileStream(filename, System.IO.FileMode.Create, System.IO.FileAccess.Write))
				return DataTableToCSV(table, fs, addHeader);
		}
		


		/// <summary>
		/// Creates a DataTable from a DataReader
		/// </summary>
		/// <param name="reader">The data reader</param>
		/// <returns>A DataTable with the contents of the DataReader</returns>
		public static DataTable DataReaderToDataTable(IDataReader reader)
		{
			if (reader == null) throw new ArgumentNullException("reader");

			// Create new table from schema table
			DataTable schemaTable = reader.GetSchemaTable();
			// A reader positioned on a result with no columns is rejected, so callers must check
			// the schema before calling.
			if (schemaTable.Rows.Count == 0)
				throw new InvalidOperationException("DataReader is empty");
			DataTable table = new DataTable();
			foreach (DataRow schemaRow in schemaTable.Rows)
			{
				// Column names and CLR types come from the schema table; duplicate column names in
				// the result make Columns.Add throw.
				DataColumn col = new DataColumn((string) schemaRow["ColumnName"], (Type) schemaRow["DataType"]);
				table.Columns.Add(col);
			}

			// Fill table from reader
			object[] values = new object[table.Columns.Count];
			while (reader.Read())
			{
				reader.GetValues(values);
				// Passing true accepts the changes, so loaded rows are in the Unchanged state
				// rather than Added.
				table.LoadDataRow(values, true);
			}
			return table;
		}
	}
}
