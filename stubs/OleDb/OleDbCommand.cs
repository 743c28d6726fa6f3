// Stands in for the Jet/OleDb provider (System.Data.OleDb): the command runs its SQL as written
// on the connection's SQLite database (Mono.Data.Sqlite), binding the `?` parameters by position.
using System;
using System.Data;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	internal class OleDbCommand : IDisposable
	{
		private string commandText;
		private OleDbConnection connection;
		private OleDbParameterCollection parameters = new OleDbParameterCollection();

		public OleDbCommand(string cmdText, OleDbConnection connection)
		{
			this.commandText = cmdText;
			this.connection = connection;
		}

		public OleDbParameterCollection Parameters
		{
			get { return parameters; }
		}

		private SqliteCommand Prepare(string method)
		{
			if (connection == null || connection.sqlite == null)
				throw new InvalidOperationException(method + " requires an open and available Connection.");
			SqliteCommand cmd = connection.sqlite.CreateCommand();
			cmd.CommandText = commandText;
			foreach (OleDbParameter p in parameters.list)
			{
				// Unnamed, so that SQLite binds them to the `?` marks in the order they were added.
				SqliteParameter sp = new SqliteParameter();
				if (p.OleDbType == OleDbType.LongVarBinary)
					sp.DbType = DbType.Binary;
				sp.Value = p.Value == null ? DBNull.Value : p.Value;
				cmd.Parameters.Add(sp);
			}
			return cmd;
		}

		public int ExecuteNonQuery()
		{
			using (SqliteCommand cmd = Prepare("ExecuteNonQuery"))
				return cmd.ExecuteNonQuery();
		}

		public object ExecuteScalar()
		{
			using (SqliteCommand cmd = Prepare("ExecuteScalar"))
			using (SqliteDataReader r = cmd.ExecuteReader())
			{
				if (!r.Read() || r.FieldCount == 0)
					return null;
				return OleDbDataReader.JetValue(r, 0);
			}
		}

		public OleDbDataReader ExecuteReader(CommandBehavior behavior)
		{
			SqliteCommand cmd = Prepare("ExecuteReader");
			return new OleDbDataReader(cmd, cmd.ExecuteReader());
		}

		public void Dispose()
		{
			connection = null;
		}
	}
}
