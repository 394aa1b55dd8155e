using System.Data.OleDb;
using Topos.TPDataTier;

namespace SelsaZa
{
	/// <summary>
	/// General purpose database access on a supplied connection: tests that it opens.
	/// </summary>
	public class GenPurposeAccess : DatabaseOLEDB, IGenPurpose
	{
		public GenPurposeAccess(OleDbConnection connection)
			: base(connection)
		{
		}

		public void TestConnection()
		{
			DBTestConnection();
		}
	}
}
