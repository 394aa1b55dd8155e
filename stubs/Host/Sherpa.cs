// Stand-in for the host application's framework (Sherpa.* namespaces): a plain replacement holding
// only the members that the add-in and the host's part in example/ call. The host can't be had here.
using System.Collections;
using System.Data;
using System.IO;
using Sherpa.BSTierInterface;
using Topos.BSTierTypes;
using Topos.DatabaseTypes;
using Topos.TPDataTier;
using Topos.TPDBConnection;

namespace Sherpa.SherpaBSTier
{
	/// <summary>
	/// Base of an add-in's business services tier.
	/// </summary>
	public abstract class BSTier
	{
		protected bool mDeleteEnabled;
		protected bool mRequeryEnable;
		protected bool mAppendEnable;
		protected bool mRefreshEnable;

		protected abstract Provider ProviderRef { get; }
		protected abstract void EstablishDataTiers();
		protected abstract IBSTierSetup InvokeBSTierSetup();
		protected abstract ISetupParams EstablishSetupParams();
		protected abstract ISetupParams EstablishSetupParams(Stream stream);
		protected abstract void EstablishDepSessionObjects();
		public abstract void EstablishProvider(DBConnection dbCon);
		public abstract ProviderType[] GetProviderList();
		public abstract void TestConnection();

		/// <summary>
		/// The provider the tier established, for the host's data source editor and for saving.
		/// </summary>
		public Provider CurrentProvider
		{
			get { return ProviderRef; }
		}

		/// <summary>
		/// The host's call that sets the tier going on a data source connection.
		/// </summary>
		public void EstablishConnection(DBConnection dbCon)
		{
			EstablishProvider(dbCon);
			ProviderRef.NewConnection(dbCon);
			EstablishDataTiers();
		}
	}

	/// <summary>
	/// A data source editor the host shows in its data source dialog.
	/// </summary>
	public interface IDataSourceUser
	{
		bool IsDirty { get; }
		string GetStatus();
		void EditorInitialize(Provider provider);
		void EditorInitSourceHandler(DBConnection dbCon);
		string EditorTestInitialize(DBConnection dbCon);
		string EditorGetConnectionParams(DBConnection dbCon);
		string[] EditorGetDSHdrPrompts();
		string[] EditorGetDSHdrInfo();
	}
}

namespace Sherpa.BSTierInterface
{
	public interface IAuxSession { }
	public interface IBSTierSetup { }
	public interface ISetupParams { }

	public interface IAux
	{
		ArrayList GetAuxTypes(IAuxSession iAuxSession);
	}

	public interface IAuxProvider
	{
		object GetAuxProvider();
	}

	public interface IBstAddInProviderSupplied
	{
		Sherpa.SherpaBSTier.IDataSourceUser GetDataSourceUser();
		DBConnection GetNewConnection();
		System.Type GetConnectionType();
		AddInProviderInfo GetAddInProviderInfo();
	}
}

namespace Sherpa.ViewInterface
{
	public enum ExportType { Table }
	public class ExportLabSpeedProps { }
	public interface IExternalProperties { }

	/// <summary>
	/// Base of the control an export shows in the host's export screen.
	/// </summary>
	public class TableExportBaseUC : System.Windows.Forms.UserControl { }

	public interface ITableExportOptionUI
	{
		TableExportBaseUC TableExportUCRef { get; set; }
		bool UseLabSpeedExportFileUC();
		bool SupportsAdvancedButton();
		bool OnAcceptChanges();
		bool HasChanges();
	}

	public interface ITableExport
	{
		string ExportName { get; set; }
		ITableExportOptionUI ITableExportOptionUIRef { get; set; }
		bool Export(DataTable dt, ArrayList inactiveCol, Hashtable mapHash);
		bool AutoExport(DataTable dt, ArrayList inactiveCol, Hashtable map);
		string GetExportStatus();
	}
}

namespace Sherpa.BusinessServicesInterface
{
	public interface IRowFill
	{
		void FillRow(DataRow row);
	}
}
