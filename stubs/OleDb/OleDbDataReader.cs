// Stands in for the Jet/OleDb provider (System.Data.OleDb): reads the rows of an SQLite query
// (Mono.Data.Sqlite) and hands each value back as Jet types it: integers as Int32 (Jet's Long and
// Count), Byte columns as Byte, date columns as DateTime (also dates stored as text such as
// "M/dd/yyyy h:mm:ss tt"), NULL as DBNull.
using System;
using System.Data;
using System.Globalization;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	internal class OleDbDataReader
	{
		private SqliteCommand cmd;
		private SqliteDataReader reader;

		internal OleDbDataReader(SqliteCommand cmd, SqliteDataReader reader)
		{
			this.cmd = cmd;
			this.reader = reader;
		}

		public bool Read()
		{
			return reader.Read();
		}

		public bool IsDBNull(int ordinal)
		{
			return reader.IsDBNull(ordinal);
		}

		public object this[int ordinal]
		{
			get { return JetValue(reader, ordinal); }
		}

		public object this[string name]
		{
			get { return JetValue(reader, reader.GetOrdinal(name)); }
		}

		public void Close()
		{
			reader.Close();
			cmd.Dispose();
		}

		internal static object JetValue(SqliteDataReader r, int i)
		{
			if (r.IsDBNull(i))
				return DBNull.Value;
			string declared = r.GetDataTypeName(i).ToUpperInvariant();
			if (declared.Contains("DATE") || declared.Contains("TIME"))
			{
				string s = r.GetString(i);
				DateTime d;
				if (DateTime.TryParseExact(s, "M/dd/yyyy h:mm:ss tt", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
					return d;
				if (DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out d))
					return d;
				return DateTime.Parse(s, CultureInfo.InvariantCulture);
			}
			object v = r.GetValue(i);
			if (declared.Contains("BYTE") || declared.Contains("TINYINT"))
				return Convert.ToByte(v);
			if (v is long && (long)v >= int.MinValue && (long)v <= int.MaxValue)
				return (int)(long)v;
			return v;
		}
	}
}
