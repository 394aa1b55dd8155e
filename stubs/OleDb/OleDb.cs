// Replacement for System.Data.OleDb, compiled into the add-in when it is not built on Windows:
// Mono's OleDb is not implemented, and the IBMDA400 provider and the AS400 server can't be had here.
// It holds only the members the add-in calls and hands on to SQLite (Mono.Data.Sqlite). "Data Source"
// names the SQLite file that stands for the AS400 server, and the file must exist. Provider, User Id,
// Password and Default Collection are accepted and not used: SQLite has no users or collections.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public sealed class OleDbConnection
	{
		internal readonly SqliteConnection mInner;

		/// <summary>
		/// A malformed connection string throws ArgumentException.
		/// </summary>
		public OleDbConnection(string connectionString)
		{
			DbConnectionStringBuilder parsed = new DbConnectionStringBuilder();
			parsed.ConnectionString = connectionString;
			object dataSource;
			parsed.TryGetValue("Data Source", out dataSource);
			SqliteConnectionStringBuilder sqlite = new SqliteConnectionStringBuilder();
			sqlite.DataSource = (string)dataSource;
			sqlite.FailIfMissing = true;
			mInner = new SqliteConnection(sqlite.ConnectionString);
		}

		public void Open()
		{
			try
			{
				mInner.Open();
			}
			catch (Exception exc)
			{
				throw new OleDbException(exc.Message, exc);
			}
		}

		public void Close()
		{
			mInner.Close();
		}

		/// <summary>
		/// Runs a database call, turning its errors into OleDbException; others pass through as they are.
		/// </summary>
		internal static T Run<T>(Func<T> call)
		{
			try
			{
				return call();
			}
			catch (SqliteException exc)
			{
				throw new OleDbException(exc.Message, exc);
			}
		}
	}

	public sealed class OleDbCommand
	{
		internal readonly SqliteCommand mInner;

		public OleDbCommand(string cmdText, OleDbConnection connection)
		{
			mInner = new SqliteCommand(cmdText, connection.mInner);
		}

		internal OleDbCommand(SqliteCommand inner)
		{
			mInner = inner;
		}

		public CommandType CommandType
		{
			get { return mInner.CommandType; }
			set { mInner.CommandType = value; }
		}

		public object ExecuteScalar()
		{
			return OleDbConnection.Run(mInner.ExecuteScalar);
		}
	}

	public sealed class OleDbDataAdapter
	{
		internal readonly SqliteDataAdapter mInner = new SqliteDataAdapter();

		public OleDbCommand SelectCommand
		{
			set { mInner.SelectCommand = value.mInner; }
		}

		public OleDbCommand InsertCommand
		{
			set { mInner.InsertCommand = value.mInner; }
		}

		public int Fill(DataTable dataTable)
		{
			return OleDbConnection.Run(() => mInner.Fill(dataTable));
		}

		public int Fill(DataSet dataSet, string srcTable)
		{
			return OleDbConnection.Run(() => mInner.Fill(dataSet, srcTable));
		}

		public int Update(DataTable dataTable)
		{
			return OleDbConnection.Run(() => mInner.Update(dataTable));
		}
	}

	public sealed class OleDbCommandBuilder
	{
		private readonly OleDbDataAdapter mAdapter;

		public OleDbCommandBuilder(OleDbDataAdapter adapter)
		{
			mAdapter = adapter;
		}

		/// <summary>
		/// Derives the INSERT from the adapter's select command as it stands at this call.
		/// </summary>
		public OleDbCommand GetInsertCommand()
		{
			return new OleDbCommand(new SqliteCommandBuilder(mAdapter.mInner).GetInsertCommand());
		}
	}

	public sealed class OleDbException : DbException
	{
		internal OleDbException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
