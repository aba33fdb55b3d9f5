// Stand-in for System.Data.OleDb, which Mono lacks (its OleDbConnection throws
// NotImplementedException and its finalizer then ends the process).
// Compiled into the library only where the platform has no OLE DB (see src/torrelio.csproj);
// on Windows the real System.Data types are used. It holds the members OleDbAccess calls and
// hands the work on to Npgsql: the connection string's "Provider=" part is dropped and the rest
// goes to Npgsql as it is.
namespace System.Data.OleDb
{
	using System.Data.Common;
	using Npgsql;

	internal sealed class OleDbConnection
	{
		internal readonly NpgsqlConnection conn = new NpgsqlConnection();

		public string ConnectionString
		{
			set
			{
				DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
				builder.ConnectionString = value;
				builder.Remove("Provider");
				conn.ConnectionString = builder.ConnectionString;
			}
		}

		public void Open()
		{
			conn.Open();
		}

		public void Close()
		{
			conn.Close();
		}

		public OleDbTransaction BeginTransaction()
		{
			return new OleDbTransaction(conn.BeginTransaction());
		}
	}

	internal sealed class OleDbTransaction
	{
		internal readonly NpgsqlTransaction tran;

		internal OleDbTransaction(NpgsqlTransaction tran)
		{
			this.tran = tran;
		}

		public void Commit()
		{
			tran.Commit();
		}

		public void Rollback()
		{
			tran.Rollback();
		}
	}

	internal sealed class OleDbCommand
	{
		internal readonly NpgsqlCommand cmd = new NpgsqlCommand();

		public OleDbConnection Connection
		{
			set { cmd.Connection = value.conn; }
		}

		public OleDbTransaction Transaction
		{
			set { cmd.Transaction = value == null ? null : value.tran; }
		}

		public string CommandText
		{
			set { cmd.CommandText = value; }
		}

		public CommandType CommandType
		{
			set { cmd.CommandType = value; }
		}

		public int CommandTimeout
		{
			set { cmd.CommandTimeout = value; }
		}

		public OleDbDataReader ExecuteReader()
		{
			return new OleDbDataReader(cmd.ExecuteReader());
		}

		public int ExecuteNonQuery()
		{
			return cmd.ExecuteNonQuery();
		}

		public void Dispose()
		{
			cmd.Dispose();
		}
	}

	internal sealed class OleDbDataReader
	{
		private readonly NpgsqlDataReader reader;

		internal OleDbDataReader(NpgsqlDataReader reader)
		{
			this.reader = reader;
		}

		public int FieldCount
		{
			get { return reader.FieldCount; }
		}

		public bool Read()
		{
			return reader.Read();
		}

		public string GetName(int i)
		{
			return reader.GetName(i);
		}

		public object GetValue(int i)
		{
			return reader.GetValue(i);
		}

		public void Close()
		{
			reader.Close();
		}
	}

	internal sealed class OleDbDataAdapter
	{
		private readonly NpgsqlDataAdapter adapter = new NpgsqlDataAdapter();

		public OleDbCommand SelectCommand
		{
			set { adapter.SelectCommand = value.cmd; }
		}

		public int Fill(DataSet dataSet, string srcTable)
		{
			return adapter.Fill(dataSet, srcTable);
		}

		public void Dispose()
		{
			adapter.Dispose();
		}
	}
}
