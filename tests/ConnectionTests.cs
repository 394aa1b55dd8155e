/*
 * These tests open connections on a temporary database, both through the provider directly and
 * through the tier. They cover reading encrypted saved values, the user server override, optional
 * parameters, the plain connection-string overload, and how test-connection errors are worded.
 */
using SelsaZa.Data;
using Sherpa.SherpaBSTier;
using Topos.TPDataTier;
using Topos.TPDBConnection;
using Topos.ToposExceptions;
using Xunit;

namespace ToposTableExportAS400DB.Tests
{
	public class ConnectionTests
	{
		/// <summary>
		/// Connects the add-in's provider and opens the connection; a failure throws.
		/// </summary>
		private static void Open(DBConnection connection)
		{
			// A fresh provider per call means no connection state carries over between opens.
			ProviderExportAS400 provider = new ProviderExportAS400();
			provider.NewConnection(connection);
			provider.GetGenPurpose().TestConnection();
		}

		[Fact]
		public void ConnectionReachesTheDatabasePlainAndSavedEncrypted()
		{
			using (TestDatabase db = new TestDatabase())
			{
				DBConAS400 connection = db.Connection();
				Open(connection);

				// After encryption and a save, read.Server is empty, yet the open succeeds. The
				// server therefore comes from the stored ciphertext.
				connection.IsServerEncrypt = connection.IsUsernameEncrypt = connection.IsPWEncrypt = true;
				new ProviderExportAS400().EncryptConParams(connection);
				DBConAS400 read = DataSourceTests.SaveAndRead(connection);
				Assert.Equal("", read.Server);
				Open(read);
			}
		}

		[Fact]
		public void ConnectionStringRules()
		{
			using (TestDatabase db = new TestDatabase())
			{
				DBConAS400 connection = db.Connection();
				connection.Server = db.Path + ".missing";
				// With the override flag set, ServerUser replaces the missing Server path and the
				// open succeeds. A password containing ';' doesn't break the connection.
				connection.IsServerUserOverride = true;
				Assert.Throws<DataTierException>(() => Open(connection));
				connection.ServerUser = db.Path;
				connection.PW = "pa;ss";
				Open(connection);

				connection = db.Connection();
				// Extra "Provider=" text appended to the server value doesn't stop the open.
				connection.Server = db.Path + ";Provider=SNAOLEDB";
				connection.OptParam = "MYLIB";
				Open(connection);

				// An optional parameter with a stray leading quote is refused with a
				// BSTierException that carries a hint for the user.
				connection.OptParam = "'MYLIB";
				BSTierException exc = Assert.Throws<BSTierException>(() => Open(connection));
				Assert.Equal("Please check the Optional Parameters entered for possible formatting errors", exc.Hint);

				ProviderExportAS400 provider = new ProviderExportAS400();
				provider.NewConnection("Data Source=" + db.Path);
				provider.GetGenPurpose().TestConnection();
			}
		}

		[Fact]
		public void TestConnectionSucceedsOnAReachableDatabase()
		{
			using (TestDatabase db = new TestDatabase())
			{
				BSTier tier = AddInTests.NewTier();
				tier.EstablishConnection(db.Connection());
				tier.TestConnection();
			}
		}

		/// <summary>
		/// While every value is plain, the database library's own message reaches the user.
		/// </summary>
		[Fact]
		public void TestConnectionFailureHidesTheProviderMessageWhenCriticalValuesAreEncrypted()
		{
			using (TestDatabase db = new TestDatabase())
			{
				DBConAS400 connection = db.Connection();
				connection.Server = db.Path + ".missing";
				BSTier tier = AddInTests.NewTier();
				tier.EstablishConnection(connection);
				BSTierException exc = Assert.Throws<BSTierException>(() => tier.TestConnection());
				Assert.Equal("Unable to open the database file", exc.Message);

				// Once the user name is encrypted, the provider message is replaced by a generic
				// one.
				connection.IsUsernameEncrypt = true;
				tier.CurrentProvider.EncryptConParams(connection);
				tier.EstablishConnection(connection);
				exc = Assert.Throws<BSTierException>(() => tier.TestConnection());
				Assert.StartsWith("Access Databse connection failure. Unable to display", exc.Message);
			}
		}
	}
}
