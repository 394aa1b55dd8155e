/*
 * Adds two factory methods on top of the inherited AS400 provider, wrapping the current Connection
 * in an export helper or a general-purpose helper. Each helper's RestrictConnectionErrorMsg is set
 * from IsCriticalEncryption, and both methods return null when no connection exists.
 */
using Topos.TPDataTier;

namespace SelsaZa.Data
{
	/// <summary>
	/// Summary description for ProviderExportAS400.
	/// </summary>
	public class ProviderExportAS400 : ProviderAS400
	{
		private IExportData mIExportData;

		public ProviderExportAS400()
		{
		}

		public IExportData GetAS400GenExport()
		{
			if (Connection != null)
			{
				// Each call creates a new export object and replaces the one previously held in
				// mIExportData.
				this.mIExportData = new AS400GenExport(Connection);
				mIExportData.RestrictConnectionErrorMsg = IsCriticalEncryption;

				return mIExportData;
			}

			return null;
		}

		public IGenPurpose GetGenPurpose()
		{
			if (Connection != null)
			{
				IGenPurpose gp = new GenPurposeAccess(Connection);
				gp.RestrictConnectionErrorMsg = IsCriticalEncryption;

				return gp;
			}

			return null;
		}

	}
}
