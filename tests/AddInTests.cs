/*
 * These tests check the add-in's catalogue, its single aux type and the provider pieces it
 * supplies, each reached through the entry points the host uses. NewTier is shared with the
 * connection and data source tests.
 */
using System.Collections;
using SelsaZa.Data;
using Sherpa.BSTierInterface;
using Sherpa.SherpaBSTier;
using Topos.BSTierTypes;
using Topos.DatabaseTypes;
using Welbeto.SherpaExceptions;
using Welbeto.SherpaTypes;
using Xunit;

namespace ToposTableExportAS400DB.Tests
{
	public class AddInTests
	{
		/// <summary>
		/// The add-in's tier, got from its manager as the host gets it.
		/// </summary>
		internal static BSTier NewTier(string dataTypeName = "TableExportAS400AuxClient")
		{
			BSTierInfo info = new BSTierInfo();
			info.DataTypeName = dataTypeName;
			info.AddInName = "ToposTableExportAS400DB";
			return new AddInManager().GetBSTier(info);
		}

		[Fact]
		public void CatalogueServesTheExportTierAndRefusesOtherNames()
		{
			Assert.Equal(new ArrayList { "TableExportAS400AuxClient" }, new AddInManager().GetDataTypeList());
			Assert.IsType<BSTExportAS400>(NewTier());

			// The data type name is matched case-sensitively, so changing only the first letter's
			// case is refused. The expected message ends with a space.
			AddInException exc = Assert.Throws<AddInException>(() => NewTier("tableExportAS400AuxClient"));
			Assert.Equal("Data Type 'tableExportAS400AuxClient' could not be found in Add In 'ToposTableExportAS400DB' ", exc.Message);
		}

		[Fact]
		public void AuxTypesOfferTheTableExport()
		{
			BSTier tier = NewTier();
			AuxType auxType = (AuxType)Assert.Single(((IAux)tier).GetAuxTypes(null));

			Assert.Equal(new[] { "Table Export", "Export to AS400", "Export Table to AS400 Database", "ToposTableExportAS400DB" },
				new[] { auxType.Category, auxType.Name, auxType.Description, auxType.AssemblyName });
			// The aux type's owner is the tier itself, not a separate object.
			Assert.Same(tier, auxType.Owner);
		}

		[Fact]
		public void TierSuppliesTheAS400ConnectionAndItsEditor()
		{
			BSTier tier = NewTier();
			IBstAddInProviderSupplied supplied = (IBstAddInProviderSupplied)tier;

			// IBMDA400 is the only provider listed.
			Assert.Equal(new[] { ProviderType.IBMDA400 }, tier.GetProviderList());
			Assert.IsType<DBConAS400>(supplied.GetNewConnection());
			Assert.Equal(typeof(DBConAS400), supplied.GetConnectionType());
			Assert.Equal("AS400 Data Source", supplied.GetAddInProviderInfo().AddInSuppliedPageTitle);
			Assert.IsType<AS400DataSourceUC>(supplied.GetDataSourceUser());
		}
	}
}
