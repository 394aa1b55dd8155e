using System;
using System.Collections;
using System.IO;
using Sherpa.BSTierInterface;
using Sherpa.SherpaBSTier;
using Sherpa.ViewInterface;
using Topos.BSTierTypes;
using Topos.DatabaseTypes;
using Topos.TPDataTier;
using Topos.TPDBConnection;
using Topos.ToposExceptions;

namespace SelsaZa.Data
{
	/// <summary>
	/// Summary description for BSTExportAS400.
	/// </summary>
	public class BSTExportAS400 : Sherpa.SherpaBSTier.BSTier, IAux, IAuxProvider, IBstAddInProviderSupplied
	{
		// Providers
		private ProviderExportAS400 mProviderExportAS400;
		private TableExportAS400UC mExportUC;
		private AS400DataSourceUC mAS400DataSourceUC;
		protected ISetupParams mISetupParams;


		#region AppSrvMarshalByRefObject Overrides

		/// <summary>
		/// The data source control is created once here, and GetDataSourceUser always returns this
		/// same instance.
		/// </summary>
		public BSTExportAS400()
		{
			mAS400DataSourceUC = new AS400DataSourceUC();

			// Base Class (AppSrvMarshalByRefObject) Configuration Values
			// ==========================================================
			mDeleteEnabled		= false;
			// The export view offers no delete, requery, append or refresh.
			mRequeryEnable		= false;
			mAppendEnable		= false;
			mRefreshEnable		= false;
		}

		protected override Topos.TPDataTier.Provider ProviderRef
		{
			get
			{
				return mProviderExportAS400;
			}
		}

		#endregion

		#region		Methods called from Base Class

		protected override void EstablishDataTiers()
		{
			mProviderExportAS400 = ProviderRef as ProviderExportAS400;
		}

		protected override IBSTierSetup InvokeBSTierSetup()
		{
			// No setup page
			return null;
		}

		protected override ISetupParams EstablishSetupParams()
		{
			//Return Setup Parameters.  No setup page.
			return null;
		}

		protected override ISetupParams EstablishSetupParams(Stream stream)
		{
			//Don't save params.  Return null ISetupParams
			return null;
		}

		protected override void EstablishDepSessionObjects()
		{
		}

		#endregion

		#region IAux Members
		public System.Collections.ArrayList GetAuxTypes(IAuxSession iAuxSession)
		{
			ArrayList auxTypes = new ArrayList();

			auxTypes.Add(new AuxType("Table Export"
				, "Export to AS400"
				, "Export Table to AS400 Database"
				, "ToposTableExportAS400DB"
				, this));

			return auxTypes;
		}

		/// <summary>
		/// Returns null until a provider exists. The export control is created on the first call
		/// and reused by every later TableExportAS400.
		/// </summary>
		public object GetAuxProvider()
		{
			TableExportAS400 tableExportAS400 = null;

			if (mProviderExportAS400 != null)
			{
				// This is null when the provider has no connection.
				IExportData IGenEx = mProviderExportAS400.GetAS400GenExport();
				tableExportAS400 = new TableExportAS400(IGenEx);
				
				if (mExportUC == null)
					mExportUC = new TableExportAS400UC();

				tableExportAS400.ITableExportOptionUIRef.TableExportUCRef 
					= mExportUC;
			}
			
			return tableExportAS400;
		}
		#endregion

		#region BSTier Members
		public override void EstablishProvider(DBConnection dbCon)
		{
			mProviderExportAS400 = new ProviderExportAS400();

			if (mProviderExportAS400 == null)
				throw new BSTierException("Failed to get a valid database provider");
		}
		#endregion

		#region IBstAddInProviderSupplied Members

		public IDataSourceUser GetDataSourceUser()
		{
			// Return the AS400DataSourceUC to obtain the connection information to establish the Provider connection
			// This method is called only if the provider supports the IAddinConnection interface
			return mAS400DataSourceUC;
		}

		public DBConnection GetNewConnection()
		{
			// Return a DBConAS400 implementation so the AddIn can supply the connection
			return new DBConAS400();
		}

		public Type GetConnectionType()
		{
			return typeof(DBConAS400);
		}

		public AddInProviderInfo GetAddInProviderInfo()
		{
			// Provide the information necessary to mix the AddIn data source within the provider data source control
			AddInProviderInfo addinProviderInfo = new AddInProviderInfo();
			addinProviderInfo.AddInSuppliedPageTitle = "AS400 Data Source";
			
			return addinProviderInfo;
		}
		#endregion

		#region IBstSource Members

		public override ProviderType[] GetProviderList()
		{
			// Only IBMDA400 is offered, which matches the default provider named in the server
			// prompt's tooltip.
			ProviderType[] typ = new ProviderType[]{ProviderType.IBMDA400};
			return typ;
		}

		public override void TestConnection()
		{
			IGenPurpose IGp = mProviderExportAS400.GetGenPurpose();
			try 
			{
				IGp.TestConnection();
			}
			catch (DataTierException e) 
			{
				// Only the message is carried over into the BSTierException; the original
				// exception is not attached.
				throw new BSTierException(e.Message);	
			}
		}

		#endregion
	}
}
