namespace SelsaZa.Data
{
	/// <summary>
	/// Interface for objects that write exported table data to a database.
	/// </summary>
	public interface IExportData
	{
		/// <summary>
		/// Only used by export data object to determine whether or not error messages should filter through or not 
		/// Property allows exceptions for database conenction failures to be filtered with a more friendly message
		/// on the way through to middle tier - this only affects information passed through to
		/// the middle tier allowing the underlying core source error message be sent to
		/// the server console still - Default: False
		/// </summary>
		bool RestrictConnectionErrorMsg
		{
			// The default is false, so the provider's full connection error text is passed
			// through.
			get;
			set;
		}

		void SaveData(System.Data.DataSet ds, string tableName, string fields, System.Collections.ArrayList dbColNamesWSpace);
	}
}
