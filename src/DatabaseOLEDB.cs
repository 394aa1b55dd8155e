using System;
using System.Data;
using System.Data.OleDb;

using Sherpa.BusinessServicesInterface;
using Topos.TPDataTier;

namespace SelsaZa
{
	/// <summary>
	/// OLE DB Database Access base class working on a supplied connection
	/// </summary>
	public abstract class DatabaseOLEDB : DataTier
	{
		private OleDbConnection mConnection;

		/// <summary>If true then OpenConnection's database connection error information will not be passed through
		/// to the error message sent to the client</summary>
		private bool mRestrictConnErrorMsg;

		/// <summary>Constructor that uses the given database connection</summary>
		/// <param name="connection">Connection Object</param>
		public DatabaseOLEDB(OleDbConnection connection)
		{
			// The connection is held, not owned: every operation below opens it and closes it
			// again in its finally block, so it is never left open between calls.
			mConnection = connection;
		}

		/// <summary>
		/// Provides access to raw connection object - use only if absolutely neccessary 
		/// </summary>
		protected OleDbConnection Connection
		{
			get{return mConnection;}
			set{mConnection = value;}
		}

		/// <summary>
		/// If true then OpenConnection's database connection error information will not be passed through
		/// to the error message sent to the client
		/// </summary>
		public bool RestrictConnectionErrorMsg
		{
			get {return mRestrictConnErrorMsg;}
			set {mRestrictConnErrorMsg = value;}
		}

		/// <summary>Adds a row filled by iRowFill to the table and returns the new identity value.</summary>
		/// <param name="iRowFill">Object that fills the new DataRow.</param>
		/// <param name="cmdInsert">Insert command used to write the row.</param>
		protected int AddRow(IRowFill iRowFill, OleDbCommand cmdInsert)
		{
			// Stays -1 when the schema query returns rows, so callers can tell that no insert was
			// attempted.
			int primaryKeyId = -1;
			OleDbDataAdapter dataAdapter = new OleDbDataAdapter();
			DataTable dataTable = new DataTable(TableName);

			cmdInsert.CommandType = CommandType.Text;
			dataAdapter.InsertCommand = cmdInsert;

			try
			{
				// The connection is opened here so that the schema fill and the identity query
				// below share one open session.
				OpenConnection();
				//Retrieve the DataSet schema
				if (GetEmptyDataTable(dataAdapter, dataTable) == 0)
				{
					DataRow dataRow = dataTable.NewRow();
					iRowFill.FillRow(dataRow);

					dataTable.Rows.Add(dataRow);
					dataAdapter.Update(dataTable);
					// The identity query must run on the same open connection as the Update,
					// because the identity value is scoped to the session.
					OleDbCommand cmdPrimary = new OleDbCommand("SELECT @@IDENTITY", Connection);  
					// The cast throws if the scalar is not a boxed int; that error is rewrapped as
					// a DataTierException by the general catch below.
					primaryKeyId = (int)cmdPrimary.ExecuteScalar();  
				}
			}
			catch(OleDbException exc)
			{
				throw new DataTierException(exc.Message);
			}
			catch(DataTierException exc)
			{
				throw exc;
			}
			catch(Exception exc)
			{
				throw new DataTierException(exc.Message);
			}
			finally
			{
				Connection.Close();
			}
			return primaryKeyId;
		}

		/// <summary>Returns the PK of the row that matches the where clase</summary>
		protected int FindRow(OleDbCommand cmdSelect)
		{
			
			int returnValue = -1;
			DataTable data;
			OleDbDataAdapter dataAdapter;

			// Create Table and load it with Existing Value
			data = new DataTable(TableName);
			dataAdapter = new OleDbDataAdapter();
			
			try
			{
				//Setup for open connection
				cmdSelect.CommandType = CommandType.Text;
				dataAdapter.SelectCommand = cmdSelect;
				OpenConnection();

				int rowsAffected = dataAdapter.Fill(data);
				// Only the first matching row is used; further matches are ignored.
				if (rowsAffected > 0)
				{
					DataRow row = data.Rows[0];
					// PrimaryKey must name a column returned by cmdSelect, otherwise the indexer
					// throws and the error is rewrapped.
					returnValue = (int)row[PrimaryKey];
				}
			}
			catch(OleDbException exc)
			{
				throw new DataTierException(exc.Message);
			}
			catch(DataTierException exc)
			{
				throw exc;
			}
			catch(Exception exc)
			{
				throw new DataTierException(exc.Message);
			}
			finally
			{
				Connection.Close();
			}

			//Return result set
			return returnValue;
		}

		/// <summary>
		/// Fill a data table with the fields and schema info required to update the
		/// underlying table - generally used prior to performing a row insert
		/// </summary>
		/// <param name="dataTable"></param>
		protected long GetEmptyDataTable(OleDbDataAdapter dataAdapter, DataTable dataTable)
		{
			/* Build an empty sql statement */
			string sql = "";
			long rowsAffected = -1;

			// TableName is concatenated into the SQL text, so it must be a plain table name; WHERE
			// 1=0 returns the columns and no rows.
			sql = "SELECT * FROM " + TableName + " WHERE 1=0";
			OleDbCommand cmdSelect = new OleDbCommand(sql, Connection);
			cmdSelect.CommandType = CommandType.Text;
			dataAdapter.SelectCommand = cmdSelect;

			//Fill empty table 
			rowsAffected = dataAdapter.Fill(dataTable);

			return rowsAffected;
		}

		/// <summary>
		/// Fills the data set with the rows returned by the select command into a table named after TableName
		/// </summary>
		/// <param name="dataSet">DataSet where the table will be created or rows added to an existing table</param>
		/// <param name="cmdSelect">Select command used to retrieve the data</param>
		/// <returns>Number of rows added</returns>
		protected int LoadDataSet(DataSet dataSet, OleDbCommand cmdSelect)
		{
			OleDbDataAdapter dataAdapter = new OleDbDataAdapter();
			return LoadDataSet(dataSet, cmdSelect, dataAdapter);
		}

		protected int LoadDataSet(DataSet dataSet, OleDbCommand cmdSelect, OleDbDataAdapter dataAdapter)
		{
			
			int rowsAdded = 0;

			try
			{
				//Setup for open connection
				cmdSelect.CommandType = CommandType.Text;
				dataAdapter.SelectCommand = cmdSelect;
				OpenConnection();

				// Rows go into the table named TableName inside the data set, and that table is
				// created if it is absent.
				rowsAdded = dataAdapter.Fill(dataSet, TableName);   
			}
			catch(OleDbException exc)
			{
				throw new DataTierException(exc.Message);
			}
			catch(DataTierException exc)
			{
				throw exc;
			}
			catch(Exception exc)
			{
				throw new DataTierException(exc.Message);
			}
			finally
			{
				Connection.Close();
			}

			return rowsAdded;
		}

		protected int LoadDataTable(DataTable dataTbl, OleDbCommand cmdSelect)
		{
			OleDbDataAdapter dataAdapter = new OleDbDataAdapter();
			return LoadDataTable(dataTbl, cmdSelect, dataAdapter);
		}

		protected int LoadDataTable(DataTable dataTbl, OleDbCommand cmdSelect, OleDbDataAdapter dataAdapter)
		{
			int rowsReturned = 0;

			try
			{
				//Setup for open connection
				cmdSelect.CommandType = CommandType.Text;
				dataAdapter.SelectCommand = cmdSelect;
				OpenConnection();

				rowsReturned = dataAdapter.Fill(dataTbl);   
			}
			catch(OleDbException exc)
			{
				throw new DataTierException(exc.Message);
			}
			catch(Exception exc)
			{
				throw new DataTierException(exc.Message);
			}
			finally
			{
				Connection.Close();
			}

			return rowsReturned;
		}

		/// <summary>
		/// Writes the changed rows of the data table to the database
		/// </summary>
		/// <param name="dataAdapter">Current database dataAdapter dealing with the object's DataSet</param>
		/// <param name="dataTable"></param>
		protected void UpdateTableRows(OleDbDataAdapter dataAdapter,DataTable dataTable)
		{
			try
			{
				OpenConnection();
				// Only rows whose state is Added, Modified or Deleted are sent; the adapter must
				// have the matching commands set.
				dataAdapter.Update(dataTable);   
			}
			catch(OleDbException exc)
			{
				throw new DataTierException(exc.Message);
			}
			catch(DBConcurrencyException exc)
			{
				// A concurrency failure is kept as its own exception type so callers can tell it
				// apart from other failures.
				throw new DataTierConcurrencyException(exc.Message);
			}
			catch(DataTierException exc)
			{
				throw exc;
			}
			catch(Exception exc)
			{
				throw new DataTierException(exc.Message);
			}
			finally
			{
				Connection.Close();
			}
		}

		/// <summary>Open the database connection</summary>
		protected void OpenConnection()
		{
			try
			{
				Connection.Open();
			}
			catch(OleDbException exc)
			{
				// When restricted, the provider text is replaced because it may echo connection
				// parameters.
				if (!mRestrictConnErrorMsg)
					throw new DataTierException(exc.Message);
				else 
					throw new DataTierException("Access Databse connection failure. " + 
						"Unable to display connection failure information because to do so would " +
						"expose encrypted connection parameters");
			}
			catch(Exception exc)
			{
				if (!mRestrictConnErrorMsg)
					throw new DataTierException(exc.Message);
				else 
					throw new DataTierException("Access Databse connection failure. " + 
						"Unable to display connection failure information because to do so would " +
						"expose encrypted connection parameters");
			}
		}

		/// <summary>
		/// Opens and immediately closes the connection; success only means the connection string
		/// was accepted.
		/// </summary>
		protected void DBTestConnection()
		{
			try
			{
				OpenConnection();
			}
			catch(OleDbException exc)
			{
				throw new DataTierException(exc.Message);
			}
			catch(DataTierException exc)
			{
				throw exc;
			}
			catch(Exception exc)
			{
				throw new DataTierException(exc.Message);
			}
			finally
			{
				Connection.Close();
			}
		}
	}
}
