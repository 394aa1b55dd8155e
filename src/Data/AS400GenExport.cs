using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Collections;
using Topos.TPDataTier;

namespace SelsaZa.Data
{
	/// <summary>
	/// Writes exported table data to an AS400 database table.
	/// </summary>
	public class AS400GenExport : DatabaseOLEDB, IExportData
	{
		protected OleDbCommand mCmdSelect;
		protected OleDbDataAdapter mDataAdapter;
		protected OleDbCommandBuilder mCmdBldr;
		protected OleDbCommand mInsertCmd;
		private string mPrevFieldList = "";

		public AS400GenExport(OleDbConnection connection)
			:base(connection)
		{
			TableName = "";
			PrimaryKey = "";

			mDataAdapter = new OleDbDataAdapter();
			mCmdBldr = new OleDbCommandBuilder(mDataAdapter);
		}

		#region IExportdDataImplementation

		/// <summary>
		/// Insert the added rows of the named table in the data set using the set of fields specified in a comma delimited list
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="tableName"></param>
		/// <param name="fields"></param>
		/// <param name="dbColNamesWSpace"></param>
		public void SaveData (DataSet ds, string tableName, string fields, ArrayList dbColNamesWSpace)
		{
	
			// Check to determine whether the table or fields in the list have changed from the last call to
			// SaveData to determine whether or not the insert command needs rebuilding. 
			bool rebuildCommandNeeded = false;

			// The insert command is cached and rebuilt only when the table name or the field list
			// text changes.
			if (TableName != tableName)
			{
				rebuildCommandNeeded = true;
				TableName = tableName;
			}

			// The comparison is on the exact string, so reordering or respacing the same fields
			// forces a rebuild.
			if (fields != mPrevFieldList)
			{
				rebuildCommandNeeded = true;
				mPrevFieldList = fields;
			}

			if (rebuildCommandNeeded)
			{
				DataSet dataSet = new DataSet();

				StringBuilder sqlBldr = new StringBuilder();
				// The field list and table name go into the SQL text verbatim; WHERE 1=0 loads the
				// schema without rows.
				sqlBldr.AppendFormat("SELECT {0} FROM {1} WHERE 1=0 ", fields, TableName);
				mCmdSelect = new OleDbCommand(sqlBldr.ToString(), Connection);
				try
				{
					//Load an empty dataset with the rows from the current database in order to determined the schema 
					LoadDataSet(dataSet, mCmdSelect, mDataAdapter);
					// The command builder derives the INSERT from the select command just loaded
					// into mDataAdapter.
					mInsertCmd = mCmdBldr.GetInsertCommand();
				}
				catch (DataTierException exc)
				{
					// Clearing the list makes the next call rebuild even if it passes the same
					// table and fields.
					mPrevFieldList = ""; //Ensure schema will get reevaluated and correct saves are attempted on next call
					throw new DataTierException(String.Format(
						"Failed to validate database table or fields with requested database table - {0}\n or Fields - {1}",tableName, fields),exc);
				}
				finally
				{
					// Runs on every path, so a build that produced no command always forces a
					// rebuild next time.
					if (mInsertCmd == null)
						mPrevFieldList = "";
				}
			}
			
			if (mInsertCmd != null)
			{
				// The data set table must have the same name as the database table; if none
				// exists, nothing is written.
				DataTable detailDataTable = ds.Tables[TableName];
				OleDbDataAdapter dataAdapter = new OleDbDataAdapter();
				dataAdapter.InsertCommand = mInsertCmd;

				// Insert new rows only - updating existing rows is not supported here
				if ((detailDataTable != null) && (ds.HasChanges(DataRowState.Added)))
				{
					try
					{
						UpdateTableRows(dataAdapter,detailDataTable);
					}
					catch (DataTierException exc)
					{
						throw new DataTierException(String.Format(
							"Failed writing to database table - {0}\n Fields - {1}",tableName, fields),exc);
					}
				}
			}
		}

		#endregion
	}
}
