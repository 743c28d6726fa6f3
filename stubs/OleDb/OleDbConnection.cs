// Stands in for the Jet/OleDb provider (System.Data.OleDb, "Provider=Microsoft.Jet.OLEDB.4.0"):
// the connection hands the SQL on to SQLite through Mono.Data.Sqlite. The "Data Source" of the
// connection string is the database file (an SQLite file); the other keys are not used.
using System;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	internal class OleDbConnection : IDisposable
	{
		private string connectionString;
		internal SqliteConnection sqlite;

		public OleDbConnection()
		{
		}

		public OleDbConnection(string connectionString)
		{
			this.connectionString = connectionString;
		}

		public string ConnectionString
		{
			get { return connectionString; }
			set { connectionString = value; }
		}

		public void Open()
		{
			if (sqlite != null)
				throw new InvalidOperationException("The connection is already Open (state=Open).");
			DbConnectionStringBuilder b = new DbConnectionStringBuilder();
			b.ConnectionString = connectionString;
			SqliteConnectionStringBuilder s = new SqliteConnectionStringBuilder();
			s.DataSource = (string)b["Data Source"];
			s.FailIfMissing = true;
			SqliteConnection c = new SqliteConnection(s.ConnectionString);
			c.Open();
			sqlite = c;
		}

		public void Close()
		{
			if (sqlite == null)
				return;
			sqlite.Close();
			sqlite.Dispose();
			sqlite = null;
		}

		public void Dispose()
		{
			Close();
		}
	}
}
