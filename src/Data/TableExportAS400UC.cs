using Sherpa.ViewInterface;

namespace SelsaZa.Data
{
	/// <summary>
	/// The add-in's control in the host's export screen. The AS400 export has no options to show.
	/// </summary>
	public class TableExportAS400UC : TableExportBaseUC
	{
	}
}
