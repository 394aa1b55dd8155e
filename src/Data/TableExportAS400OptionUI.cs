using System.Windows.Forms;
using Sherpa.ViewInterface;
using Topos.TPDataTier;

namespace SelsaZa.Data
{
	/// <summary>
	/// Option UI for the AS400 table export - offers no options.
	/// </summary>
	public class TableExportAS400OptionUI : ITableExportOptionUI
	{
		//Reference to base UC - in case options need to inform that something changed usually
		private TableExportBaseUC mExportBaseUC;

		public TableExportAS400OptionUI()
		{
			
		}

		/// <summary>
		/// No export file control is used, because the output goes to a database rather than a
		/// file.
		/// </summary>
		public bool UseLabSpeedExportFileUC()
		{
			return false;
		}

		public bool SupportsAdvancedButton()
		{
			return false;
		}

		public void OnAdvancedButtonClick()
		{
		}


		/// <summary>
		/// Filename extension for the export file - none for a database export
		/// </summary>
		public string GetExportFileExtension
		{
			get
			{
				// Null signals that there is no file extension for a database export.
				return null;
			}
		}

		public TableExportBaseUC TableExportUCRef
		{
			get
			{
				return mExportBaseUC;
			}

			set
			{
				mExportBaseUC = value;
			}
		}

		/// <summary>
		/// At this point saving, cancel or test button are not supported - just ignore all requests
		/// </summary>
		/// <returns></returns>
		public bool OnAcceptChanges()
		{
			// Always accepts, since the panel holds no settings to check.
			return true;
		}

		/// <summary>
		/// Revert changes if you changed cached values (typically at property sheet level)
		/// </summary>
		public void OnCancelChanges()
		{
		}

		/// <summary>
		/// Nothing can change, so the export screen never sees pending option edits.
		/// </summary>
		public bool HasChanges()
		{
			//The option UC is not really used
			return false;
		} 
	}
}
