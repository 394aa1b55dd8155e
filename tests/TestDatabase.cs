using System;
using System.Collections.Generic;
using System.IO;
using Mono.Data.Sqlite;
using SelsaZa.Data;
using Topos.TPDBConnection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ToposTableExportAS400DB.Tests
{
	/// <summary>
	/// A SQLite file standing for the AS400 server, holding an empty RESULTS table.
	/// </summary>
	public sealed class TestDatabase : IDisposable
	{
		public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".db");

		public TestDatabase()
		{
			Execute("CREATE TABLE RESULTS ([SMPL ID] TEXT, RESULT REAL, NOTE TEXT)");
		}

		public void Execute(string sql)
		{
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + Path))
			using (SqliteCommand command = new SqliteCommand(sql, connection))
			{
				connection.Open();
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Every row of RESULTS, its columns joined with '|'.
		/// </summary>
		public List<string> Rows()
		{
			List<string> rows = new List<string>();
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + Path))
			using (SqliteCommand command = new SqliteCommand("SELECT [SMPL ID], RESULT, NOTE FROM RESULTS", connection))
			{
				connection.Open();
				using (SqliteDataReader reader = command.ExecuteReader())
					while (reader.Read())
						rows.Add(string.Format("{0}|{1}|{2}", reader[0], reader[1], reader[2]));
			}
			return rows;
		}

		/// <summary>
		/// A plain connection to this database, as the data source editor leaves it.
		/// </summary>
		public DBConAS400 Connection()
		{
			DBConAS400 connection = new DBConAS400();
			connection.ConnectionHandler = SourceHandler.EditorReplaceable;
			connection.Server = Path;
			connection.Username = "qsecofr";
			connection.PW = "secret";
			connection.IsPWEncrypt = false;
			return connection;
		}

		public void Dispose()
		{
			File.Delete(Path);
		}
	}
}
