// The host's part, and no more: loads the add-in through its AddInManager, edits and saves an AS400
// data source in the add-in's editor, tests the connection and exports a table read from a CSV file.
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using SelsaZa.Data;
using Sherpa.BSTierInterface;
using Sherpa.SherpaBSTier;
using Sherpa.ViewInterface;
using Topos.BSTierTypes;
using Topos.TPDBConnection;
using Welbeto.SherpaTypes;

namespace Example
{
	/// <summary>
	/// Console host that runs the add-in from start to finish: it loads the export tier, edits and
	/// saves the data source, tests the connection, then exports a CSV table.
	/// </summary>
	internal static class Program
	{
		/// <summary>
		/// STAThread is needed because Run shows a Windows Forms dialog. The exit code is 2 when
		/// fewer than two arguments are given and 1 when Run throws; the message is printed in that
		/// case. It is 0 otherwise, and that includes a cancelled dialog.
		/// </summary>
		[STAThread]
		private static int Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.WriteLine("Usage: Example.exe CONNECTION_FILE CSV_FILE [COLUMN=TABLE:FIELD ...] [-INACTIVE_COLUMN ...]");
				return 2;
			}

			try
			{
				Run(args);
				return 0;
			}
			catch (Exception exc)
			{
				Console.WriteLine("Failed: " + exc.Message);
				return 1;
			}
		}

		private static void Run(string[] args)
		{
			string connectionFile = args[0];

			// 1. The add-in's catalogue
			IAddInMgr manager = new AddInManager();
			// Only the first listed data type is used. An empty list throws here, and Main turns
			// that into exit code 1.
			string dataTypeName = (string)manager.GetDataTypeList()[0];
			Console.WriteLine("Data type: " + dataTypeName);
			BSTierInfo tierInfo = new BSTierInfo();
			tierInfo.DataTypeName = dataTypeName;
			tierInfo.AddInName = "ToposTableExportAS400DB";
			BSTier bsTier = manager.GetBSTier(tierInfo);

			// 2. What it offers
			foreach (AuxType auxType in ((IAux)bsTier).GetAuxTypes(null))
				Console.WriteLine("Aux type: {0} / {1} / {2} / {3}", auxType.Category, auxType.Name, auxType.Description, auxType.AssemblyName);
			Console.WriteLine("Providers: " + string.Join(", ", bsTier.GetProviderList()));
			// Each interface cast here and below expects the tier to implement that interface; if
			// it doesn't, the cast throws and Main reports the failure.
			IBstAddInProviderSupplied supplied = (IBstAddInProviderSupplied)bsTier;
			string pageTitle = supplied.GetAddInProviderInfo().AddInSuppliedPageTitle;
			Console.WriteLine("Data source page: " + pageTitle);

			// 3. The saved connection, or a new one
			DBConnection connection;
			// A file that exists is taken to be an earlier save of this program. It is read back
			// with its ciphertext and emptied plain values.
			if (File.Exists(connectionFile))
			{
				connection = ReadConnection(connectionFile);
			}
			else
			{
				connection = supplied.GetNewConnection();
				// EditorReplaceable lets the user type the values. With SourceHandler.Addin the
				// editor shows the fields as supplied by the add-in and disables them.
				connection.ConnectionHandler = SourceHandler.EditorReplaceable;
			}

			// 4. The data source dialog edits a copy; OK moves its values into the connection to save
			bsTier.EstablishProvider(connection);
			DBConnection edited = supplied.GetNewConnection();
			connection.CopyTo(edited);
			IDataSourceUser editor = supplied.GetDataSourceUser();
			editor.EditorInitialize(bsTier.CurrentProvider);
			editor.EditorInitSourceHandler(edited);
			// On Cancel the method returns before anything is written, so an existing file is left
			// unchanged.
			if (ShowDataSourceDialog(pageTitle, editor, connection) != DialogResult.OK)
			{
				Console.WriteLine("Cancelled");
				return;
			}

			// 5. Show and save the data source
			string[] prompts = editor.EditorGetDSHdrPrompts();
			string[] info = editor.EditorGetDSHdrInfo();
			// The prompts and their values are parallel arrays, one header row per prompt.
			for (int i = 0; i < prompts.Length; i++)
				Console.WriteLine("{0} {1}", prompts[i], info[i]);
			Console.WriteLine(editor.EditorGetConnectionParams(connection));
			// Encryption comes before saving so the file holds ciphertext for the flagged items,
			// with their plain values emptied. The cast below throws for a connection that is not
			// DBConAS400.
			bsTier.CurrentProvider.EncryptConParams(connection);
			using (FileStream stream = File.Create(connectionFile))
				((DBConAS400)connection).Serialize(stream);

			// 6. Connect on the saved data source
			bsTier.EstablishConnection(ReadConnection(connectionFile));
			// A failed test is only reported; the export below still runs.
			try
			{
				bsTier.TestConnection();
				Console.WriteLine("Test connection: OK");
			}
			catch (Exception exc)
			{
				Console.WriteLine("Test connection: " + exc.Message);
			}

			// 7. Export the CSV table
			ArrayList inactive = new ArrayList();
			Hashtable map = new Hashtable();
			// An argument starting with "-" names an inactive column. Any other argument is split
			// at its first '=', so "Qty=ORDERS:QTY" maps Qty to "ORDERS:QTY". A later duplicate
			// overwrites an earlier one. An argument without '=' makes entry[1] throw.
			for (int i = 2; i < args.Length; i++)
			{
				if (args[i].StartsWith("-"))
					inactive.Add(args[i].Substring(1));
				else
				{
					string[] entry = args[i].Split(new char[] { '=' }, 2);
					map[entry[0]] = entry[1];
				}
			}
			ITableExport export = (ITableExport)((IAuxProvider)bsTier).GetAuxProvider();
			// Export's boolean result is printed, then the status text the export keeps.
			Console.WriteLine("Export: " + export.Export(ReadCsv(args[1]), inactive, map));
			Console.WriteLine(export.GetExportStatus());
		}

		/// <summary>
		/// BinaryFormatter rebuilds whatever type was serialized; the cast only requires that type
		/// to be a DBConnection.
		/// </summary>
		private static DBConnection ReadConnection(string path)
		{
			using (FileStream stream = File.OpenRead(path))
				return (DBConnection)new BinaryFormatter().Deserialize(stream);
		}

		/// <summary>
		/// The editor is shown as a page of a plain form. The editor must be a Control for the cast
		/// below to work.
		/// </summary>
		private static DialogResult ShowDataSourceDialog(string title, IDataSourceUser editor, DBConnection connection)
		{
			using (Form dialog = new Form())
			{
				Control page = (Control)editor;
				FlowLayoutPanel buttons = new FlowLayoutPanel();
				Button ok = new Button();
				Button cancel = new Button();
				Button help = new Button();
				ok.Text = "OK";
				cancel.Text = "Cancel";
				cancel.DialogResult = DialogResult.Cancel;
				help.Text = "Help";
				// The OK button has no DialogResult of its own, so the dialog closes only when
				// EditorTestInitialize returns null. Any other result is shown as an error and the
				// dialog stays open. Enter runs this same handler through AcceptButton.
				ok.Click += delegate
				{
					string error = editor.EditorTestInitialize(connection);
					if (error == null)
						dialog.DialogResult = DialogResult.OK;
					else
						MessageBox.Show(dialog, error, title);
				};
				help.Click += delegate
				{
					using (TableExportHelpDlg helpDlg = new TableExportHelpDlg())
						helpDlg.ShowDialog(dialog);
				};
				buttons.Controls.AddRange(new Control[] { ok, cancel, help });
				buttons.Dock = DockStyle.Bottom;
				buttons.Height = 36;
				page.Dock = DockStyle.Fill;
				dialog.Text = title;
				// The form is sized to the editor page's own size plus the 36-pixel button row.
				dialog.ClientSize = new System.Drawing.Size(page.Width, page.Height + buttons.Height);
				dialog.Controls.Add(page);
				dialog.Controls.Add(buttons);
				dialog.AcceptButton = ok;
				dialog.CancelButton = cancel;
				return dialog.ShowDialog();
			}
		}

		/// <summary>
		/// A table from a CSV file whose first line names the columns.
		/// </summary>
		private static DataTable ReadCsv(string path)
		{
			// No quoting is handled: every comma splits. Header names are trimmed, row values are
			// not, so the header "a, b" gives columns "a" and "b" and the row "1, 2" gives "1" and
			// " 2". Blank lines are skipped. A row with more fields than columns throws. An empty
			// file fails at lines[0].
			DataTable table = new DataTable();
			string[] lines = File.ReadAllLines(path);
			foreach (string column in lines[0].Split(','))
				table.Columns.Add(column.Trim());
			for (int i = 1; i < lines.Length; i++)
				if (lines[i].Trim().Length > 0)
					table.Rows.Add(lines[i].Split(','));
			return table;
		}
	}
}
