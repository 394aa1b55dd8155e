/*
 * Runs the add-in's AS400 table export against a temporary SQLite database and checks what reaches
 * its RESULTS table. Each database test builds a fresh TestDatabase and gets the export through
 * Export. It then feeds the export the two-row Table with maps from column to "TABLE:FIELD", and
 * reads the rows back as "SMPL ID|RESULT|NOTE" strings. The remaining tests cover the option UI
 * and the help dialog without a database.
 */
using System.Collections;
using System.Data;
using System.Windows.Forms;
using SelsaZa.Data;
using Sherpa.BSTierInterface;
using Sherpa.SherpaBSTier;
using Sherpa.ViewInterface;
using Welbeto.WelbetoExceptions;
using Xunit;

namespace ToposTableExportAS400DB.Tests
{
	public class ExportTests
	{
		/// <summary>
		/// The add-in's export, from its tier set going on the database as the host does.
		/// </summary>
		private static ITableExport Export(TestDatabase db)
		{
			BSTier tier = AddInTests.NewTier();
			tier.EstablishConnection(db.Connection());
			return (ITableExport)((IAuxProvider)tier).GetAuxProvider();
		}

		private static DataTable Table()
		{
			DataTable table = new DataTable();
			// No map below names Unmapped, so an export must pass over columns that have no entry.
			foreach (string column in new[] { "Sample", "RESULT", "Comment", "Unmapped" })
				table.Columns.Add(column);
			table.Rows.Add("S1", "1.5", "first", "x");
			table.Rows.Add("S2", "2.5", "second", "y");
			return table;
		}

		[Fact]
		public void ExportInsertsTheTableRows()
		{
			using (TestDatabase db = new TestDatabase())
			{
				ITableExport export = Export(db);
				// The spaced RESULT entry still fills RESULTS.RESULT, as the 1.5 and 2.5 below
				// show, so spaces around table and field are accepted.
				Hashtable map = new Hashtable { { "Sample", "RESULTS:SMPL ID" }, { "RESULT", " RESULTS : RESULT " }, { "Comment", "RESULTS:NOTE" } };

				// Comment is in the list and its NOTE comes back empty, so the list names columns
				// to leave out.
				Assert.True(export.Export(Table(), new ArrayList { "Comment" }, map));
				Assert.Equal(new[] { "S1|1.5|", "S2|2.5|" }, db.Rows());
				Assert.Contains("To AS400 Table - RESULTS", export.GetExportStatus());
				Assert.IsType<TableExportAS400UC>(export.ITableExportOptionUIRef.TableExportUCRef);

				// With a null list every mapped column is written, and the rows add to the earlier
				// two.
				Assert.True(export.AutoExport(Table(), null, map));
				Assert.Equal(new[] { "S1|1.5|", "S2|2.5|", "S1|1.5|first", "S2|2.5|second" }, db.Rows());
			}
		}

		[Fact]
		public void ExportFailuresWriteNothing()
		{
			using (TestDatabase db = new TestDatabase())
			{
				ITableExport export = Export(db);

				// All three failing calls share one empty table, so the closing Assert.Empty
				// covers each of them.
				WelbetoException exc = Assert.Throws<WelbetoException>(() => export.Export(Table(), null,
					new Hashtable { { "Sample", "RESULTS:SMPL ID" }, { "RESULT", "OTHER:RESULT" } }));
				Assert.Contains("The Table Name must be the same for all Map entries", exc.Message);

				exc = Assert.Throws<WelbetoException>(() => export.Export(Table(), null, new Hashtable { { "Sample", "RESULTS:SAMPLE" } }));
				Assert.StartsWith("Export to AS400 Database FailureFailed to validate database table or fields", exc.Message);

				// One entry has no table and another has three parts; Export returns false here
				// instead of throwing.
				Assert.False(export.Export(Table(), new ArrayList { "Sample" },
					new Hashtable { { "Sample", "RESULTS:SMPL ID" }, { "RESULT", "RESULT" }, { "Comment", "RESULTS:NOTE:X" } }));
				Assert.Empty(db.Rows());
			}
		}

		[Fact]
		public void ExportOptionsOfferNothingToChange()
		{
			ITableExportOptionUI options = new TableExportAS400(null).ITableExportOptionUIRef;

			Assert.False(options.UseLabSpeedExportFileUC());
			Assert.False(options.SupportsAdvancedButton());
			Assert.True(options.OnAcceptChanges());
			Assert.False(options.HasChanges());
		}

		[Fact]
		public void HelpDialogShowsItsPictureAndClosesWithOK()
		{
			using (TableExportHelpDlg dialog = new TableExportHelpDlg())
			{
				Assert.NotNull(((PictureBox)dialog.Controls["pictureBox1"]).Image);
				// Clicking Close once the dialog is shown lets ShowDialog return instead of
				// blocking the test.
				dialog.Shown += delegate { ((Button)dialog.Controls["btnClose"]).PerformClick(); };
				Assert.Equal(DialogResult.OK, dialog.ShowDialog());
			}
		}
	}
}
